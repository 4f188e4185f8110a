/*
 * Property callbacks, the binding-expression store and the accessors of Parameter, a WPF
 * dependency object that the XAML writer and property explorer read. A change of binding type or
 * point attribute calls SetBindings again. A value change clears stale information, calls
 * SetBindings, traces mismatches after rebinding, reflects properties, syncs the property explorer
 * editors and raises ValueChanged. Binding expressions live in BindingExpressions, at most one per
 * binding type, and are read and written only through GetBindingExpression and
 * SetBindingExpression. Several boolean settings keep a nullable backing value and fall back to a
 * default on Parent while unset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;
using Scripting.SSharp.Runtime;


namespace Valrotia.DataHubWebView
{
    #region Parameter

    public partial class Parameter : DependencyObject, IPageElementParameter, IXamlWriterMemberFilter
    { 

        #region Methods

        #region Event Handlers

        //
        // BindingType Event Handlers
        //
        private static void BindingType_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Static dependency-property callback for the binding type: it rebinds with the same
            // four flags that DataPointAttribute_Changed uses, then notifies listeners of the
            // change.
            if (sender is Parameter parameter)
            {
                parameter.SetBindings(true, false, false, true);

                if (parameter.BindingTypeChanged is not null)
                {
                    // The event is raised after SetBindings, so handlers see the new bindings; its
                    // arguments carry the row this parameter occupies in the property explorer
                    // grid.
                    parameter.BindingTypeChanged(parameter, new BindingTypeChangedEventArgs(parameter.PropertyExplorerDataGridRow));
                }
            }
        }

        //
        // DataPointAttribute Event Handlers
        //
        private static void DataPointAttribute_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is Parameter parameter)
            {
                // Only point bindings depend on the attribute, so for any other binding type a
                // change here does nothing.
                if (parameter.BindingType == ParameterBindingType.Point)
                {
                    // While m_PointBindingExpressionIsBeingProcessed is set, an attribute change
                    // does not start another rebinding on top of the one in progress.
                    if (!parameter.m_PointBindingExpressionIsBeingProcessed)
                    {
                        parameter.SetBindings(true, false, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Static callback for a value change; every step after the early checks needs a parent
        /// with its own parent, and binding updates enabled both per parameter and globally.
        /// </summary>
        private static void Value_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is Parameter parameter)
            {
                // The grandparent is the EditableObjectConfig that owns this parameter; it is null
                // when the parameter has no parent, and then the whole second half of the method
                // is skipped.
                var editableObjectConfig = (parameter.Parent is not null) ? parameter.Parent.Parent : null;

                // For a point binding with a data point, the first value that arrives once the
                // point resolves to a defined point sets
                // m_PointBindingExpressionReferencesKnownPoint and clears the information string;
                // later values skip this because the flag stays set.
                if ((parameter.BindingType == ParameterBindingType.Point) && (parameter.DataPoint is not null))
                {
                    if (!parameter.m_PointBindingExpressionReferencesKnownPoint)
                    {
                        if ( (parameter.DataPoint.Point is not null) && (!parameter.DataPoint.Point.IsUndefined) )
                        {
                            parameter.m_PointBindingExpressionReferencesKnownPoint = true;

                            Helper.SetInformationString<Parameter>(parameter, string.Empty, ParameterErrorType.Configuration, InformationStringType.Information, false, false);
                        } 
                    }
                }
                else
                {
                    // For other bindings an unchanged value returns early, but only when both
                    // values are non-null, of the same runtime type and Equals: int 5 to int 5
                    // returns, while int 5 to double 5.0 goes on because the types differ. Point
                    // bindings never take this early return.
                    if ( (e.OldValue is not null) && (e.NewValue is not null) )
                    {
                        if (e.OldValue.GetType() == e.NewValue.GetType())
                        {
                            if (object.Equals(e.OldValue, e.NewValue))
                            {
                                //
                                // No change
                                //

                                return;
                            } 
                        }
                    }
                }

                // All four conditions must hold before rebinding or notifying; with global or
                // per-parameter binding updates disabled, the value changes silently.
                if ((parameter is not null) && (editableObjectConfig is not null) && (parameter.m_BindingUpdatesEnabled) && (EditableObjectConfig.BindingUpdatesEnabledGlobally))
                {
                    // A non-empty new value on a config with a dynamic element ends information
                    // that was kept until the value changed.
                    if (
                        (editableObjectConfig.DynamicElement is not null)
                        &&
                        (e.NewValue is not null) 
                        &&
                        (!string.IsNullOrEmpty(e.NewValue.ToString()))
                    )
                    {
                        if (parameter.InformationPreserveUntilValueChange)
                        {
                            Helper.SetInformationString<Parameter>(parameter, string.Empty, ParameterErrorType.Configuration, InformationStringType.Information, false, false);
                            // The error flags are cleared together with the information string, so
                            // the icon refreshed next no longer shows the old problem.
                            parameter.ClearErrorFlags();

                            editableObjectConfig.DynamicElement.RefreshParameterErrorIcon();
                        }
                    }

                    // The value is rebound with all four SetBindings flags false, unlike the
                    // true/false/false/true used by the binding type and attribute callbacks.
                    parameter.SetBindings(false, false, false, false);

                    // After rebinding, the current Value is compared with the value that triggered
                    // this callback, and a trace is written when they differ. Nothing is compared
                    // when either is null or when one is bool and the other numeric.
                    if ((parameter.Value is not null) && (e.NewValue is not null))
                    {
                        bool booleanAgainstNumeric =
                            ((parameter.Value is bool) && e.NewValue.IsNumeric())
                            ||
                            (parameter.Value.IsNumeric() && (e.NewValue is bool));

                        if (!booleanAgainstNumeric)
                        {
                            if (parameter.Value.IsNumeric() && e.NewValue.IsNumeric())
                            {
                                // Two chars take their own branch; any other pair of numerics is
                                // compared as double, so int 3 against double 3.0 gives 3.0 == 3.0
                                // and no trace.
                                if ((parameter.Value is char) && (e.NewValue is char))
                                {
                                    if (parameter.Value != e.NewValue)
                                    {
                                        Trace.TraceInformation(string.Format("Parameter.Value ({0}) is no longer the same as e.NewValue ({1}) [Character].", parameter.Value, e.NewValue), true);
                                    }
                                }
                                else if (Convert.ToDouble(parameter.Value) != Convert.ToDouble(e.NewValue))
                                {
                                    Trace.TraceInformation(string.Format("Parameter.Value ({0}) is no longer the same as e.NewValue ({1}) [Numeric].", parameter.Value, e.NewValue), true);
                                }
                            }
                            else if (parameter.Value.ToString() != e.NewValue.ToString())
                            {
                                // Non-numeric values are compared by their string forms, so "On"
                                // against "on" is traced as different.
                                Trace.TraceInformation(string.Format("Parameter.Value ({0}) is no longer the same as e.NewValue ({1}) [String].", parameter.Value, e.NewValue), true);
                            }
                        }
                    }

                    // A reflected parameter passes the new value on to the properties listed in
                    // ReflectedProperties.
                    if (parameter.IsReflected)
                    {
                        parameter.ReflectProperties();
                    }

                    // The editors are synced only when the owning config is the control the
                    // property explorer shows at present; otherwise no editor for this parameter
                    // is on screen.
                    if (object.ReferenceEquals(editableObjectConfig, PropertyEditorHelper.PropertyExplorerCurrentControl))
                    {
                        var valueEditor = PropertyEditorHelper.GetPropertyEditor(parameter, PropertyEditorPurposes.Value);

                        if (valueEditor is not null)
                        {
                            // When both are null there is no value to assign, so the editor is
                            // told to refresh through Value_Changed; otherwise the value is
                            // assigned only when it differs, so an equal value is never written
                            // back into the editor.
                            if ((valueEditor.Value is null) && (parameter.Value is null))
                            {
                                valueEditor.Value_Changed();
                            }
                            else if (!object.Equals(valueEditor.Value, parameter.Value))
                            {
                                valueEditor.Value = parameter.Value;
                            }
                        }

                        // The expanded editor, if present, is synced with the same two rules as
                        // the plain value editor.
                        var valueExpandedEditor = PropertyEditorHelper.GetPropertyEditor(parameter, PropertyEditorPurposes.ValueExpanded);

                        if (valueExpandedEditor is not null)
                        {
                            if ((valueExpandedEditor.Value is null) && (parameter.Value is null))
                            {
                                valueExpandedEditor.Value_Changed();
                            }
                            else if (!object.Equals(valueExpandedEditor.Value, parameter.Value))
                            {
                                valueExpandedEditor.Value = parameter.Value;
                            }
                        }
                    }

                    //
                    // Event Handler
                    //
                    if (parameter.ValueChanged is not null)
                    {
                        // ValueChanged is raised last, after rebinding, reflection and editor
                        // sync, so handlers see the final state.
                        parameter.ValueChanged(parameter, EventArgs.Empty);
                    }
                }
            }
        }
        #endregion

        #region General Methods
        /// <summary>
        /// Stored in BindingTypeProperty; SetBindingExpression and ClearAllBindingExpressions both
        /// write it to force or clear rebinding.
        /// </summary>
        [Promote(true)]
        [XamlWriterMember(true, false, ParameterBindingType.None)]
        public ParameterBindingType BindingType
        {
            get { return (ParameterBindingType)GetValue(BindingTypeProperty); }
            set { SetValue(BindingTypeProperty, value); }
        }

        #region GetBindingExpression Method

        /// <summary>
        /// Returns the stored expression for the given type, or an empty string when that type has
        /// none; SetBindingExpression never stores a blank entry, so empty always means none.
        /// </summary>
        public string GetBindingExpression(ParameterBindingType bindingType)
        {
            if (BindingExpressions.ContainsKey(bindingType))
            {
                return BindingExpressions[bindingType];
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion

        #region SetBindingExpression Method

        /// <summary>
        /// Stores the trimmed expression for the type, or removes it when the expression is null,
        /// empty or only whitespace: "  A.B " is stored as "A.B", and "   " removes the entry.
        /// </summary>
        public void SetBindingExpression(ParameterBindingType bindingType, string expression)
        {
            if (!string.IsNullOrEmpty(expression))
            {
                if (expression.Trim() != string.Empty)
                {
                    if (BindingExpressions.ContainsKey(bindingType))
                    {
                        BindingExpressions[bindingType] = expression.Trim();
                    }
                    else
                    {
                        BindingExpressions.Add(bindingType, expression.Trim());
                    }
                }
                else
                {
                    if (BindingExpressions.ContainsKey(bindingType))
                    {
                        BindingExpressions.Remove(bindingType);
                    }
                }
            }
            else
            {
                if (BindingExpressions.ContainsKey(bindingType))
                {
                    BindingExpressions.Remove(bindingType);
                }
            }

            // A dependency property does not raise its change callback when set to its current
            // value, so setting the active type to None and back makes the binding type change
            // fire and rebind with the new expression. Expressions for inactive types are only
            // stored.
            if (BindingType == bindingType)
            {
                BindingType = ParameterBindingType.None;
                BindingType = bindingType;
            }
        }

        #endregion

        #region ClearAllBindingExpressions Method
        /// <summary>
        /// Removes the expression for every ParameterBindingType name from EnumHelper.GetNames,
        /// then sets BindingType to None; if it already was None, no change callback fires.
        /// </summary>
        public void ClearAllBindingExpressions()
        {
            foreach (var bindingType in EnumHelper.GetNames(typeof(ParameterBindingType)))
            {
                BindingExpressions.Remove((ParameterBindingType)bindingType);
            }

            BindingType = ParameterBindingType.None;
        }
        #endregion

        #endregion

        #region Specific Accessors

        #region SimpleBindingExpression

        /// <summary>
        /// Expression for the Simple binding type; it reads as an empty string when there is none,
        /// and assigning a blank value removes it.
        /// </summary>
        [Promote(true)]
        [XamlWriterMember(true, false, "")]
        public string SimpleBindingExpression
        {
            get
            {
                return GetBindingExpression(ParameterBindingType.Simple);
            }
            set
            {
                SetBindingExpression(ParameterBindingType.Simple, value);
            }
        }

        #endregion

        #region PointBindingExpression

        /// <summary>
        /// Expression for the Point binding type, with the same empty and blank rules as
        /// SimpleBindingExpression.
        /// </summary>
        [Promote(true)]
        [XamlWriterMember(true, false, "")]
        public string PointBindingExpression
        {
            get
            {
                return GetBindingExpression(ParameterBindingType.Point);
            }
            set
            {
                SetBindingExpression(ParameterBindingType.Point, value);
            }
        }

        #endregion

        #region ScriptBindingExpression

        /// <summary>
        /// Expression for the Script binding type, with the same empty and blank rules as
        /// SimpleBindingExpression.
        /// </summary>
        [Promote(true)]
        [XamlWriterMember(true, false, "")]
        public string ScriptBindingExpression
        {
            get
            {
                return GetBindingExpression(ParameterBindingType.Script);
            }
            set
            {
                SetBindingExpression(ParameterBindingType.Script, value);
            }
        }

        #endregion

        #endregion
        #endregion


        /// <summary>
        /// Only this class can set it, through the private setter; XmlIgnore keeps it out of XML
        /// serialization.
        /// </summary>
        [XmlIgnore]
        [Promote(true)]
        public string CurrentBindingExpression
        {
            get { return (string)GetValue(CurrentBindingExpressionProperty); }
            private set { SetValue(CurrentBindingExpressionProperty, value); }
        }

        /// <summary>
        /// Plain field-backed holder of the current script expression, not a dependency property,
        /// so setting it raises no callback.
        /// </summary>
        [XmlIgnore]
        [Promote(false)]
        public ScriptExpression CurrentScriptExpression
        {
            get { return m_CurrentScriptExpression; }
            set { m_CurrentScriptExpression = value; }
        }

        /// <summary>
        /// Field-backed like CurrentScriptExpression and also left out of XML serialization.
        /// </summary>
        [XmlIgnore]
        [Promote(false)]
        public ScriptExpression EventHandlerScriptExpression
        {
            get { return m_EventHandlerScriptExpression; }
            set { m_EventHandlerScriptExpression = value; }
        }


        /// <summary>
        /// Binding information stored in a dependency property that only this class can set.
        /// </summary>
        [XmlIgnore]
        [Promote(true)]
        public ParameterBindingInfo BindingInfo
        {
            get { return (ParameterBindingInfo)GetValue(BindingInfoProperty); }
            private set { SetValue(BindingInfoProperty, value); }
        }

        /// <summary>
        /// The value is consulted for rebinding only when BindingType is Point, as
        /// DataPointAttribute_Changed shows.
        /// </summary>
        [Promote(true)]
        [XamlWriterMember(true, false, DataHubPointAttributes.None)]
        public DataHubPointAttributes DataPointAttribute
        {
            get { return (DataHubPointAttributes)GetValue(DataPointAttributeProperty); }
            set { SetValue(DataPointAttributeProperty, value); }
        }


        /// <summary>
        /// Capability flags of the value, kept in plain fields; setting them triggers no rebinding.
        /// </summary>
        [Promote(true)]
        [XamlWriterMember(false, false, false)]
        public bool ValueIsNumeric
        {
            get { return m_ValueIsNumeric; }
            set { m_ValueIsNumeric = value; }
        }

        [Promote(true)]
        [XamlWriterMember(false, false, false)]
        public bool ValueSupportsVQT
        {
            get { return m_ValueSupportsVQT; }
            set { m_ValueSupportsVQT = value; }
        }

        [Promote(true)]
        [XamlWriterMember(false, false, false)]
        public bool ValueSupportsTableData
        {
            get { return m_ValueSupportsTableData; }
            set { m_ValueSupportsTableData = value; }
        }

        [Promote(true)]
        [XamlWriterMember(false, false, false)]
        public bool ValueSupportsVectorData
        {
            get { return m_ValueSupportsVectorData; }
            set { m_ValueSupportsVectorData = value; }
        }


        /// <summary>
        /// Flags read through plain fields; they raise no change notification.
        /// </summary>
        [Promote(false)]
        [XamlWriterMember(false, false, true)]
        public bool WriteWhenBindingTypeIsNone
        {
            get { return m_WriteWhenBindingTypeIsNone; }
            set { m_WriteWhenBindingTypeIsNone = value; }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, false)]
        public bool AlwaysWrite
        {
            get { return m_AlwaysWrite; }
            set { m_AlwaysWrite = value; }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, false)]
        public bool NeverWrite
        {
            get { return m_NeverWrite; }
            set { m_NeverWrite = value; }
        }

        

        /// <summary>
        /// Plain string field, so changing it does not reset TargetPathBindings or
        /// TargetPathMemberType.
        /// </summary>
        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_TargetPath)]
        public string TargetPath
        {
            get { return m_TargetPath; }
            set { m_TargetPath = value; }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, false)]
        public bool TargetPathUsesCustomAttachedProperties
        {
            get { return m_TargetPathUsesCustomAttachedProperties; }
            set { m_TargetPathUsesCustomAttachedProperties = value; }
        }

        /// <summary>
        /// The type of the member the target path reaches; null until the target path is bound.
        /// </summary>
        [XmlIgnore]
        public Type TargetPathMemberType
        {
            // There is no setter; the value changes only through the backing field inside the
            // class.
            get { return m_TargetPathMemberType; }
        }

        /// <summary>
        /// The links to the members of the placed control that the target path reaches.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<TargetPathBinding> TargetPathBindings
        {
            get
            {
                // The collection is created on first read, so this property never returns null.
                if (m_TargetPathBindings == null)
                    m_TargetPathBindings = new ObservableCollection<TargetPathBinding>();
                return m_TargetPathBindings;
            }
        }

        /// <summary>
        /// A nullable bool in a dependency property, so null is a third state apart from true and
        /// false.
        /// </summary>
        [XmlIgnore]
        public bool? SupportsTargetedBehavior
        {
            get { return (bool?)GetValue(SupportsTargetedBehaviorProperty); }
            set { SetValue(SupportsTargetedBehaviorProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_EditorType)]
        public string EditorType
        {
            // The editor settings below are dependency properties, except
            // EditorItemsSourceParameterName, which uses a plain field.
            get { return (string)GetValue(EditorTypeProperty); }
            set { SetValue(EditorTypeProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_EditorTypeClass)]
        public string EditorTypeClass
        {
            get { return (string)GetValue(EditorTypeClassProperty); }
            set { SetValue(EditorTypeClassProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_EditorArgument)]
        public string EditorArgument
        {
            get { return (string)GetValue(EditorArgumentProperty); }
            set { SetValue(EditorArgumentProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_UseExpandedEditors)]
        public bool UseExpandedEditors
        {
            get { return (bool)GetValue(UseExpandedEditorsProperty); }
            set { SetValue(UseExpandedEditorsProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_EditorItemsSourceParameterName)]
        public string EditorItemsSourceParameterName
        {
            get { return m_EditorItemsSourceParameterName; }
            set { m_EditorItemsSourceParameterName = value; }
        }

        [XmlIgnore]
        public object EditorBackupValue
        {
            // Kept in a dependency property and left out of XML serialization.
            get { return GetValue(EditorBackupValueProperty); }
            set { SetValue(EditorBackupValueProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_ResetToDefaultWhenEditorInitializes)]
        public bool ResetToDefaultWhenEditorInitializes
        {
            get { return m_ResetToDefaultWhenEditorInitializes; }
            set { m_ResetToDefaultWhenEditorInitializes = value; }
        }

        /// <summary>
        /// Dependency property, unlike the field-backed IsCommonParameter that follows.
        /// </summary>
        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_IsBindable)]
        public bool IsBindable
        {
            get { return (bool)GetValue(IsBindableProperty); }
            set { SetValue(IsBindableProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_IsCommonParameter)]
        public bool IsCommonParameter
        {
            get { return m_IsCommonParameter; }
            set { m_IsCommonParameter = value; }
        }

        [XmlIgnore]
        public bool IsIncludedInGroupAction
        {
            get { return (bool)GetValue(IsIncludedInGroupActionProperty); }
            set { SetValue(IsIncludedInGroupActionProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_HelpInfo)]
        public string HelpInfo
        {
            get { return (string)GetValue(HelpInfoProperty); }
            set { SetValue(HelpInfoProperty, value); }
        }

        /// <summary>
        /// The names of the properties of the element's object that this parameter represents
        /// when it is reflected, as "Name|Property" pairs.
        /// </summary>
        [Promote(false)]
        [XamlWriterMember(false, false, null)]
        public ObservableCollection<string> ReflectedProperties
        {
            // Dependency property that holds the whole collection; assigning a new collection
            // replaces it instead of editing the old one.
            get { return (ObservableCollection<string>)GetValue(ReflectedPropertiesProperty); }
            set { SetValue(ReflectedPropertiesProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, false)]
        public bool IsReflected
        {
            get { return (bool)GetValue(IsReflectedProperty); }
            set { SetValue(IsReflectedProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, "")]
        public string Default
        {
            get { return (string)GetValue(DefaultProperty); }
            set { SetValue(DefaultProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, null)]
        public bool InitializeFromTargetPath
        {
            get
            {
                // While no value has been assigned, the getter reads
                // Parent.InitializeFromTargetPathDefault, so Parent must be set before the
                // property is read; once assigned, the parameter's own value wins for good.
                if (m_InitializeFromTargetPath.HasValue)
                {
                    return m_InitializeFromTargetPath.Value;
                }
                else
                {
                    return Parent.InitializeFromTargetPathDefault;
                }
            }
            set
            {
                m_InitializeFromTargetPath = value;
            }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, null)]
        public bool IgnoreBindingErrors
        {
            // Falls back to Parent.IgnoreBindingErrorsDefault until a value is assigned; Parent
            // must be set while it is unset.
            get { return m_IgnoreBindingErrors.HasValue ? m_IgnoreBindingErrors.Value : Parent.IgnoreBindingErrorsDefault; }
            set { m_IgnoreBindingErrors = value; }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, null)]
        public bool HideParameter
        {
            // Falls back to Parent.HideParameterDefault until a value is assigned; Parent must be
            // set while it is unset.
            get { return m_HideParameter.HasValue ? m_HideParameter.Value : Parent.HideParameterDefault; }
            set { m_HideParameter = value; }
        }

        [Promote(true)]
        [XamlWriterMember(false, false, null)]
        public bool IsEventHandler
        {
            // Falls back to Parent.IsEventHandlerDefault until a value is assigned; Parent must be
            // set while it is unset.
            get { return m_IsEventHandler.HasValue ? m_IsEventHandler.Value : Parent.IsEventHandlerDefault; }
            set { m_IsEventHandler = value; }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, DEFAULT_EventPath)]
        public string EventPath
        {
            get { return m_EventPath; }
            set { m_EventPath = value; }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, false)]
        public bool InitializeOnSecondPass
        {
            get { return m_InitializeOnSecondPass; }
            set { m_InitializeOnSecondPass = value; }
        }


        [Promote(true)]
        [XamlWriterMember(false, false, null)]
        public bool IsReadOnly
        {
            get
            {
                // IsReadOnlyProperty holds a nullable bool: null means not set, and the getter
                // then uses Parent.IsReadOnlyDefault. The setter always stores a bool, so after
                // the first assignment the parent default is no longer consulted.
                var isReadOnly = (bool?)GetValue(IsReadOnlyProperty);

                if (isReadOnly.HasValue)
                {
                    return isReadOnly.Value;
                }
                else
                {
                    return Parent.IsReadOnlyDefault;
                }
            }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        [Promote(false)]
        [XamlWriterMember(false, false, false)]
        public bool InitializeEditorToReadOnly
        {
            // Plain field, separate from IsReadOnly; setting it changes neither the stored
            // read-only value nor any editor already created.
            get { return m_InitializeEditorToReadOnly; }
            set { m_InitializeEditorToReadOnly = value; }
        }

    }

    #endregion
}
