/*
 * Hosts one property editor for the object placed in Property. It chooses and builds that editor
 * from Property's type and PropertyPath, then wires it back to that object. Each change to
 * Property or PropertyPath runs SetEditor, which first removes the previous editor's handlers,
 * mappings and binding, then creates a new editor through PropertyEditorHelper and hooks its
 * events. When the editor later raises BindingRequested, SetBinding links the editor's value
 * control to the Parameter or page dependency property with a two-way binding, or copies the value
 * once when no binding can be made. Edits are written back by hand when no binding exists and are
 * reported through PropertyEditorPropertyChanged; picker, script builder and expanded-editor
 * requests are re-raised from this container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Controls.Helpers;
using Valrotia.DataHubWebView.Helpers;
using Valrotia.DataHubWebView.Diagnostics;
using System.Reflection;
using Valrotia.DataHubWebView.Resources;
using Valrotia.DataHubWebView.Literals;
using System.Text;



namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// ContentControl whose Content is the current editor, or null when SetEditor found nothing to
    /// edit or stopped early.
    /// </summary>
    public class PropertyEditorContainer : ContentControl
    {

        #region Fields

            /// <summary>
            /// Editor currently built for Property; it is null when there is nothing to edit or no
            /// editor could be created.
            /// </summary>
            PropertyEditor                  m_Editor;

            /// <summary>
            /// Together with the owning object, this purpose is the key under which the editor is
            /// registered with PropertyEditorHelper and converters are looked up. Only the Value
            /// purposes pass the parameter's ValueConverterParameter to the converter.
            /// </summary>
            PropertyEditorPurposes          m_EditorPurpose;

            /// <summary>
            /// Editor type name passed to CreatePropertyEditor; for page properties it also selects
            /// the converter through ConverterHelper.
            /// </summary>
            string                          m_EditorType;

            /// <summary>
            /// Handed to the editor as InitializationString and, for parameters, used as the
            /// binding's converter parameter when it is non-empty.
            /// </summary>
            string                          m_EditorTypeClass;


            /// <summary>
            /// True only while SetBinding runs, so value updates the editor raises during setup are
            /// not reported through PropertyEditorPropertyChanged.
            /// </summary>
            bool                            m_InitializingEditorBinding;

            /// <summary>
            /// Non-null once a two-way binding is in place; Editor_ValueUpdated then leaves the
            /// write to the binding and only reports the change.
            /// </summary>
            BindingExpressionBase           m_EditorBindingExpressionBase;

            /// <summary>
            /// Target object and property of the current binding, kept so the next SetEditor can
            /// clear exactly that binding before it builds a new editor.
            /// </summary>
            DependencyObject                m_EditorBindingTargetDependencyObject;

            DependencyProperty              m_EditorBindingTargetDependencyProperty;


            /// <summary>
            /// Editor type tried when a parameter's own editor type has no editor. It is non-empty,
            /// so the emptiness check made before using it always passes.
            /// </summary>
            private const string            DefaultPropertyEditorType   = "general";

        #endregion


        #region Events

            /// <summary>
            /// Raised after an edited value reaches the edited object, or after the binding moved
            /// it, but never while a binding is being set up.
            /// </summary>
            public event PropertyEditorPropertyChangedEventHandler  PropertyEditorPropertyChanged;

            /// <summary>
            /// Raised with VisibilityChangedEventArgs carrying Visible or Collapsed when the editor
            /// asks to show or dismiss its expanded form.
            /// </summary>
            public event EventHandler                               ExpandedEditorVisibilityChangeRequested;

            /// <summary>
            /// This event and the five picker and script builder events below are re-raised from
            /// the editor's events of the same names, with this container as sender. Only Parameter
            /// editors have these handlers hooked.
            /// </summary>
            public event EventHandler                               PointPickerRequested;

            public event EventHandler                               PointPickerDismissed;

            public event EventHandler                               ParameterPickerRequested;

            public event EventHandler                               ParameterPickerDismissed;

            public event EventHandler                               ScriptBuilderRequested;

            public event EventHandler                               ScriptBuilderDismissed;

            /// <summary>
            /// A mouse button went down outside the element that has captured the mouse (WPF's
            /// Mouse.PreviewMouseDownOutsideCapturedElement, on this container).
            /// </summary>
            public event System.Windows.Input.MouseButtonEventHandler PreviewMouseDownOutsideCapturedElement
            {
                add { System.Windows.Input.Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this, value); }
                remove { System.Windows.Input.Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(this, value); }
            }

        #endregion


        #region Static Properties

            private static bool _AllEditorsShouldBeReadOnly;

            /// <summary>
            /// Shared by every container and read only while SetEditor builds an editor. A change
            /// therefore affects editors built afterwards, not the ones already shown.
            /// </summary>
            public  static bool AllEditorsShouldBeReadOnly 
            {
                get {return _AllEditorsShouldBeReadOnly;}
                set {_AllEditorsShouldBeReadOnly = value;}  
            }
        
        #endregion


        #region Properties

            /// <summary>
            /// Object being edited. A Parameter, PageProperty or ScriptExpression gets an editor, a
            /// TextStrings instance is accepted silently without one, and any other type is logged
            /// as unexpected. Setting this property rebuilds the editor.
            /// </summary>
            public   Object Property 
            {
                get { return GetValue(PropertyProperty); }
                set { SetValue(PropertyProperty, value); }
            }

            /// <summary>
            /// Name of the member to edit. For a Parameter it selects the editor purpose and, with
            /// "Property" appended, the static dependency property field found by reflection:
            /// "Value" finds ValueProperty. Page properties and script expressions accept only
            /// "Value".
            /// </summary>
            public    String PropertyPath 
            {
                get { return (String)GetValue(PropertyPathProperty); }
                set { SetValue(PropertyPathProperty, (String)value); }
            }


            /// <summary>
            /// Because every change rebuilds the editor, assigning both properties runs SetEditor
            /// twice. The first run returns early while the other value is still null or the
            /// default empty path.
            /// </summary>
            private static void DependencyProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
            {
                // We're calling SetEditor() whenever Property or PropertyPath is changed because in some situations SetEditor()
                // will be called before Property and PropertyPath have been assigned.
                (sender as PropertyEditorContainer).SetEditor();
            }


            /// <summary>
            /// Selects the expanded form of the editor. This property has no change callback, so it
            /// must be set before Property and PropertyPath; changing it later leaves the current
            /// editor as it is.
            /// </summary>
            public    Boolean UseExpandedEditor
            {
                get { return (Boolean)GetValue(UseExpandedEditorProperty); }
                set { SetValue(UseExpandedEditorProperty, (Boolean)value); }
            }

        #endregion


        #region Methods

        /// <summary>
        /// Rebuilds the editor from scratch. It releases the old editor, validates the object and
        /// path, picks the purpose, type and class, creates the editor, registers it and hooks its
        /// events. Every early return leaves Content null. Binding is not made here; it waits for
        /// the editor's BindingRequested event.
        /// </summary>
        private void SetEditor()
        {
            #region ==Release Previous Editor==
            // Handlers come off before the binding is cleared, so editor events raised while the
            // binding is torn down no longer reach this container. The binding removed is the one
            // the last SetBinding recorded.
            if (m_Editor != null)
            {
                UnhookPropertyEditorEvents(m_Editor);
                if (m_EditorBindingTargetDependencyObject != null)
                {
                    // For a Parameter, the editor registered for it under the same purpose is also
                    // unhooked and unmapped. The parameter's own bindings are then put back
                    // through SetBindings.
                    if (m_EditorBindingTargetDependencyObject is Parameter)
                    {
                        (m_EditorBindingTargetDependencyObject as Parameter).ClearPropertyEditorBindings(false);
                        UnhookPropertyEditorEvents(PropertyEditorHelper.GetPropertyEditor(m_EditorBindingTargetDependencyObject as Parameter, m_EditorPurpose));
                        PropertyEditorHelper.ClearParameterPropertyEditorMapping(m_EditorBindingTargetDependencyObject as Parameter, m_EditorPurpose);
                        (m_EditorBindingTargetDependencyObject as Parameter).SetBindings(true, false, false, true);
                    }
                    else if(m_EditorBindingTargetDependencyObject is InterfaceLayout)
                    {
                        (m_EditorBindingTargetDependencyObject as InterfaceLayout).IgnoreDependencyPropertyChangedEvent = true;
                        // The layout's dependency-property change handling is switched off around
                        // ClearBinding, so removing the binding is not taken as a change on the
                        // layout.
                        m_EditorBindingTargetDependencyObject.ClearBinding(m_EditorBindingTargetDependencyProperty);
                        (m_EditorBindingTargetDependencyObject as InterfaceLayout).IgnoreDependencyPropertyChangedEvent = false;
                    }
                    else if (m_EditorBindingTargetDependencyObject is PageConfig)
                    {
                        // Page configuration targets only need their binding cleared.
                        m_EditorBindingTargetDependencyObject.ClearBinding(m_EditorBindingTargetDependencyProperty);
                    }
                    else
                    {
                        // Any other target type stops the rebuild with an exception, before the
                        // fields below are reset.
                        throw new Exception(String.Format("Unexpected DependencyObject Type ({0}). Expected Parameter or InterfaceLayout.", m_EditorBindingTargetDependencyObject.GetType().Name));
                    }
                }
                // An editor whose value control is an ItemsControl has its ItemsSource set to
                // null. Assigning this local value drops the static list or the binding that fed
                // the control.
                if (m_Editor.GetValueControl() is ItemsControl)
                {
                    (m_Editor.GetValueControl() as ItemsControl).ItemsSource = null;
                    m_Editor = null;
                }
            }
            #endregion

            // The binding fields are reset even when no binding existed. A rebuild that stops
            // early therefore never leaves a stale target for the next release.
            m_EditorBindingExpressionBase       = null;
            m_EditorBindingTargetDependencyObject         = null;	
            m_EditorBindingTargetDependencyProperty = null;
            Content = null;
            m_Editor = null;

            // There is nothing to edit until both values are present; this is the usual exit on
            // the first of the two change callbacks.
            if (Property == null || String.IsNullOrEmpty(PropertyPath))
            {
                return;
            }

            Parameter               parameter;
            PageProperty            pageProperty;
            ScriptExpression        scriptExpression; 

            // The branches below test these casts in the order parameter, page property, script
            // expression.
            parameter               = Property as Parameter;
            pageProperty            = Property as PageProperty;
            scriptExpression        = Property as ScriptExpression;

            #region ==Ownership Checks==
            // An editor is built only for objects that belong to what PropertyExplorer currently
            // shows. A page property's layout must be the current page, and a parameter's parent's
            // parent must be the current control.
            if (pageProperty != null && pageProperty.InterfaceLayoutParent != PropertyEditorHelper.PropertyExplorerCurrentPage)
            {
                Trace.TraceError("This PageProperty does not belong to the object in PropertyExplorer.", true);
                return;
            }
            if (parameter != null && parameter.Parent.Parent != PropertyEditorHelper.PropertyExplorerCurrentControl)
            {
                Trace.TraceError("This Parameter does not belong to the object in PropertyExplorer.", true);
                return;
            }
            #endregion

            #region ==EditorType Creation==
            if (parameter != null) 
            {
                // Expanded editors exist only for the Value path, so any other path with
                // UseExpandedEditor set stops here.
                if (UseExpandedEditor && PropertyPath != "Value")
                {
                    Trace.TraceError(String.Format("Unsupported Parameter PropertyPath '{0}'. Expanded editors are only supported for 'Value' PropertyPath.", PropertyPath), true);
                    return;
                }

                switch (PropertyPath)
                {
                    #region Parameter.Value
                    case "Value":
                        m_EditorPurpose = UseExpandedEditor ? PropertyEditorPurposes.ValueExpanded : PropertyEditorPurposes.Value;
                        // A "builder" editor opened expanded uses its EditorTypeClass as the
                        // editor type. For example, EditorType "builder" with EditorTypeClass "X"
                        // creates the expanded editor for type "X" with an empty initialization
                        // string. In every other case the type and class come straight from the
                        // parameter.
                        if (parameter.EditorType == "builder" && UseExpandedEditor)
                        {
                            m_EditorType           = parameter.EditorTypeClass;
                            m_EditorTypeClass      = String.Empty;
                        }
                        else
                        {
                            m_EditorType            = parameter.EditorType;
                            m_EditorTypeClass       = parameter.EditorTypeClass; 
                        }
                        break;
                    #endregion
                    #region Parameter.BindingType
                    case "BindingType":
                        // The binding type picker uses a fixed editor type, with the enum's type
                        // name as its initialization string.
                        m_EditorPurpose         = PropertyEditorPurposes.BindingType;
                        m_EditorType            = "BindingType";
                        m_EditorTypeClass       = typeof(ParameterBindingType).Name;
                        break;
                    #endregion
                    #region ==BindingExpression==  
                    case "PointBindingExpression":
                    case "SimpleBindingExpression":
                    case "ScriptBindingExpression":
                        // The path text is parsed case-sensitively as the purpose, so
                        // "ScriptBindingExpression" yields
                        // PropertyEditorPurposes.ScriptBindingExpression. The editor type is that
                        // same text.
                        m_EditorPurpose = (PropertyEditorPurposes)Enum.Parse(typeof(PropertyEditorPurposes), PropertyPath, false);
                        m_EditorType            = PropertyPath;
                        m_EditorTypeClass       = String.Empty;
                        break;
                    #endregion
                    default:
                        Trace.TraceError(String.Format("Unsupported Parameter PropertyPath '{0}'.", PropertyPath), true);
                        return;
                }

                // When no editor exists for the type, a non-expanded Value editor falls back to
                // the "general" editor unless the type is "none". An error is logged only if that
                // also yields nothing and the parameter is editable. A missing expanded editor is
                // not reported.
                m_Editor = PropertyEditorHelper.CreatePropertyEditor(m_EditorType, UseExpandedEditor);
                if (m_Editor == null)
                {
                    // Fall back to the general editor for parameter values that have an editor type.
                    if (PropertyPath == "Value" && parameter.EditorType != "none" && !UseExpandedEditor && !String.IsNullOrEmpty(DefaultPropertyEditorType))
                    {
                        m_Editor = PropertyEditorHelper.CreatePropertyEditor(DefaultPropertyEditorType, false);
                    }
                    if (m_Editor == null && parameter.EditorType != "none" && !UseExpandedEditor && !parameter.IsReadOnly)
                    {
                        Trace.TraceError(String.Format("Requested Parameter PropertyEditor does not exist (EditorType={0}; IsExpandedEditor={1}).", m_EditorType, UseExpandedEditor), true);
                    }
                }
            }
            else if (pageProperty != null)
            {
                // Page properties support only the Value path, compared against the enum member's
                // name.
                if (PropertyPath != PropertyEditorPurposes.Value.ToString())
                {
                    Trace.TraceError(String.Format("Unsupported PageProperty PropertyPath '{0}'.", PropertyPath), true);
                    return;
                }
                m_EditorPurpose         = UseExpandedEditor ? PropertyEditorPurposes.ValueExpanded : PropertyEditorPurposes.Value;
                m_EditorType            = pageProperty.EditorType;
                m_EditorTypeClass       = pageProperty.EditorTypeClass;
                m_Editor                = PropertyEditorHelper.CreatePropertyEditor(m_EditorType, UseExpandedEditor);
                // A missing non-expanded page editor is an error and ends the rebuild. A missing
                // expanded one continues with a null editor, which skips every later section.
                if (m_Editor == null && !UseExpandedEditor)
                {
                    Trace.TraceError(String.Format("Requested PageProperty PropertyEditor does not exist (EditorType={0}).", m_EditorType), true);
                    return;
                }
            }
            else if (scriptExpression != null)
            {
                if (PropertyPath != PropertyEditorPurposes.Value.ToString())
                {
                    Trace.TraceError(String.Format("Unsupported ScriptExpression PropertyPath '{0}'.", PropertyPath), true);
                    return;
                }
                // Script expressions always use the "script" editor with no initialization string.
                m_EditorPurpose         = PropertyEditorPurposes.Value;
                m_EditorType            = "script";
                m_EditorTypeClass       = null;
                m_Editor                = PropertyEditorHelper.CreatePropertyEditor(m_EditorType, UseExpandedEditor);
                if (m_Editor == null && !UseExpandedEditor)
                {
                    Trace.TraceError(String.Format("Requested PageProperty PropertyEditor does not exist (EditorType={0}).", m_EditorType), true);
                    return;
                }
            }
            else
            {
                // TextStrings objects are accepted without an editor or a message, and other types
                // are logged. Both cases return with Content left null.
                if (!typeof(TextStrings).IsAssignableFrom(Property.GetType()))
                {
                    Trace.TraceError(String.Format("Property type '{0}' is not expected.", Property.GetType().Name), true);
                }
                return;
            }
            #endregion

            #region Unsupported EditorType
            // Warns when a non-expanded editor was wanted but none exists. An editor type of
            // "none" is skipped, as it asks for no editor. For script expressions the name shown
            // is "unknown".
            if (m_Editor == null && !UseExpandedEditor && m_EditorType != "none")
            {
                Trace.TraceWarning(string.Format("No editor created for {0} {1} (EditorType={2}).", parameter != null ? parameter.ParameterName      : pageProperty != null ? pageProperty.PropertyName      : "unknown",
                                                                                        Property.GetType().Name,
                                                                                        m_EditorType), true);
            }
            #endregion

            #region ==Parameter Editor==
            if (parameter != null && m_Editor != null)
            {
                // The helper must already hold an entry for this parameter. Without one, the
                // rebuild stops before the editor is shown or hooked. Otherwise the editor is
                // registered under the parameter and purpose, where a later SetEditor finds it to
                // release it.
                if (!PropertyEditorHelper.ParameterPropertyEditorMappingContains(parameter))
                {
                    Trace.TraceError(String.Format("Parameter<->PropertyEditor dictionary entry missing for Parameter '{0}'.", parameter.ParameterName), true);
                    return;
                }
                PropertyEditorHelper.AddParameterPropertyEditorMapping(parameter, m_EditorPurpose, m_Editor);
                m_Editor.Visibility = Visibility.Visible;
                // For parameters the template is applied before the editor becomes Content and
                // before the initialization string is set.
                m_Editor.ApplyTemplate();
                Content = m_Editor;

                // Note: InitializationString Must Be Set Prior to Binding !
                m_Editor.InitializationString = m_EditorTypeClass;
                // Read-only state is layered. The converter's answer for this parameter and
                // purpose comes first; the parameter's own flag and the global override come after
                // it, and each of those can only force true.
                m_Editor.IsReadOnly = (Boolean)new ParameterDetailsToIsReadOnlyConverter().Convert(parameter, typeof(Boolean), m_EditorPurpose, null);
                if (parameter.InitializeEditorToReadOnly)
                {
                    m_Editor.IsReadOnly = true;
                }

                #region == Overrides ==
                if (AllEditorsShouldBeReadOnly)
                {
                    m_Editor.IsReadOnly = true;
                }
                #endregion

                // Hooking last routes the editor's BindingRequested to SetBinding, which by then
                // finds the initialization string already set.
                HookPropertyEditorEvents(m_Editor, parameter);
            }
            #endregion

            #region ==PageProperty Editor==
            if (pageProperty != null && m_Editor != null)
            {
                // The same registration rule as for parameters applies: an unknown page property
                // stops the rebuild before the editor is shown.
                if (!PropertyEditorHelper.PagePropertyEditorMappingContains(pageProperty))
                {
                    Trace.TraceError(String.Format("PageProperty<->PropertyEditor dictionary entry missing for PageProperty '{0}'.", pageProperty.PropertyName), true);
                    return;
                }
                PropertyEditorHelper.AddPagePropertyEditorMapping(pageProperty, m_EditorPurpose, m_Editor);
                m_Editor.Visibility = Visibility.Visible;
                Content = m_Editor;
                m_Editor.InitializationString = m_EditorTypeClass;
                // Page editors take their read-only state straight from the page property. Their
                // template is applied only after the handlers are hooked, the reverse of the
                // parameter order.
                m_Editor.IsReadOnly = pageProperty.IsReadOnly;

                #region == Overrides ==
                if (AllEditorsShouldBeReadOnly)
                {
                    m_Editor.IsReadOnly = true;
                }
                #endregion

                HookPropertyEditorEvents(m_Editor, pageProperty);
                m_Editor.ApplyTemplate();
            }
            #endregion

            #region ==ScriptExpression Editor==
            if (scriptExpression != null && m_Editor != null)
            {
                // Script expressions are shown read-only with the value assigned directly. There
                // is no mapping and no handlers, so no binding is requested and edits never flow
                // back.
                m_Editor.Visibility = Visibility.Visible;
                Content = m_Editor;
                m_Editor.InitializationString = m_EditorTypeClass;
                m_Editor.IsReadOnly = true;
                m_Editor.Value = scriptExpression;
            }
            #endregion

            // Takes the container out of the keyboard tab order while the editor inside remains;
            // the early returns above skip this.
            IsTabStop = false;
        }        
 

        /// <summary>
        /// Returns the current editor or null; the result changes whenever SetEditor rebuilds.
        /// </summary>
        public PropertyEditor GetEditor()
        {
            return m_Editor;
        }
        /// <summary>
        /// Asks the current editor to take initial focus and does nothing when there is no editor.
        /// </summary>
        public void InitializeEditorFocus()
        {
            if (m_Editor != null)
            {
                m_Editor.SetInitialFocus();
            }
        }

        /// <summary>
        /// The loop body runs at most once and serves as a null check on editor. Parameter editors
        /// get all ten handlers, page property editors only the binding, value and expanded-editor
        /// ones, and any other owner gets none.
        /// </summary>
        private void HookPropertyEditorEvents(PropertyEditor editor, object owningObject)
        {
            while (editor != null)
            {
                if (owningObject is Parameter)
                {                
                    editor.BindingRequested       += new EventHandler(Editor_BindingRequested);
                    editor.ValueUpdated           += new ValueUpdatedEventHandler(Editor_ValueUpdated);
                    editor.ExpandedEditorRequested   += new EventHandler(Editor_ExpandedEditorRequested);
                    editor.ExpandedEditorDismissed   += new EventHandler(Editor_ExpandedEditorDismissed);

                    editor.PointPickerRequested += new EventHandler(Editor_PointPickerRequested);
                    editor.PointPickerDismissed += new EventHandler(Editor_PointPickerDismissed);
                    editor.ParameterPickerRequested += new EventHandler(Editor_ParameterPickerRequested);
                    editor.ParameterPickerDismissed += new EventHandler(Editor_ParameterPickerDismissed);
                    editor.ScriptBuilderRequested += new EventHandler(Editor_ScriptBuilderRequested);
                    editor.ScriptBuilderDismissed += new EventHandler(Editor_ScriptBuilderDismissed);
                }
                else if (owningObject is PageProperty)
                {              
                    editor.BindingRequested       += new EventHandler(Editor_BindingRequested);
                    editor.ValueUpdated           += new ValueUpdatedEventHandler(Editor_ValueUpdated);
                    editor.ExpandedEditorRequested   += new EventHandler(Editor_ExpandedEditorRequested);
                    editor.ExpandedEditorDismissed   += new EventHandler(Editor_ExpandedEditorDismissed);
                }

                return;
            }
        }
        /// <summary>
        /// Removes all ten handlers whatever the owner type was. The new delegate instances match
        /// the ones added because they wrap the same method on the same target.
        /// </summary>
        private void UnhookPropertyEditorEvents(PropertyEditor editor)
        {            
            while (editor != null)
            {
                editor.BindingRequested       -= new EventHandler(Editor_BindingRequested);
                editor.ValueUpdated           -= new ValueUpdatedEventHandler(Editor_ValueUpdated);
                editor.ExpandedEditorRequested   -= new EventHandler(Editor_ExpandedEditorRequested);
                editor.ExpandedEditorDismissed   -= new EventHandler(Editor_ExpandedEditorDismissed);

                editor.PointPickerRequested -= new EventHandler(Editor_PointPickerRequested);
                editor.PointPickerDismissed -= new EventHandler(Editor_PointPickerDismissed);
                editor.ParameterPickerRequested -= new EventHandler(Editor_ParameterPickerRequested);
                editor.ParameterPickerDismissed -= new EventHandler(Editor_ParameterPickerDismissed);
                editor.ScriptBuilderRequested -= new EventHandler(Editor_ScriptBuilderRequested);
                editor.ScriptBuilderDismissed -= new EventHandler(Editor_ScriptBuilderDismissed);

                return;
            }
        }
        /// <summary>
        /// The binding is built when the editor asks for it, not in SetEditor.
        /// </summary>
        private void Editor_BindingRequested(object sender, EventArgs e)
        {
            SetBinding();
        }

        /// <summary>
        /// Pushes an edited value into the edited object when no binding does so, then reports it.
        /// Preview updates carry their value in PreviewValue instead of the editor's Value.
        /// </summary>
        private void Editor_ValueUpdated(object sender, ValueUpdatedEventArgs e)
        {
            #region BindingExpression Value Changed
            // With a binding present, the binding has already moved the value. The only work left
            // is raising the event, which stays suppressed during binding setup.
            if (m_EditorBindingExpressionBase != null) // A property binding exists for the editor
            {
                if (!m_InitializingEditorBinding && PropertyEditorPropertyChanged != null)
                {
                    PropertyEditorPropertyChanged(this, new PropertyEditorPropertyChangedEventArgs(m_Editor, Property, PropertyPath));
                }
                return;
            }
            #endregion

            #region No BindingExpression Value Changed
            // Preview updates are ignored unless the configuration allows previewing changes on
            // the selected object.
            if (e.IsPreview && !Literals.Configuration.UI.Explorer.PreviewColorChangeOnSelectedObject)
            {
                return;
            }
            if (m_Editor == null)
            {
                return;
            }

            Parameter           parameter           = Property as Parameter;
            PageProperty        pageProperty        = Property as PageProperty;
            IValueConverter     converter           = null;
            Object              converterParameter  = null;
            Object              parameterValue;

            if (parameter != null)
            {
                #region Property is Parameter
                Type outputType;

                // The converter is chosen by parameter and purpose, and the converter parameter is
                // used only for the Value and ValueExpanded purposes.
                converter = ConverterHelper.GetConverter(parameter, m_EditorPurpose);
                parameterValue = null;
                outputType     = typeof(Object);

                if (m_EditorPurpose == PropertyEditorPurposes.Value || m_EditorPurpose == PropertyEditorPurposes.ValueExpanded)
                {
                    converterParameter = parameter.ValueConverterParameter;
                }

                // The target type is Object when the converter parameter is a
                // BindingParameterHelper with a target type. Otherwise it is the editor value's
                // runtime type, or Object when that value is null.
                if (converterParameter is BindingParameterHelper && (converterParameter as BindingParameterHelper).TargetType != null)
                {
                    outputType = typeof(Object);
                }
                else if (m_Editor.Value != null)
                {
                    outputType = m_Editor.Value.GetType();
                }

                // With no converter, the raw value, preview or final, is written unchanged.
                if (converter != null)
                {
                    parameterValue = converter.Convert(e.IsPreview ? e.PreviewValue : m_Editor.Value, outputType, converterParameter, null);
                }
                else
                {
                    parameterValue = e.IsPreview ? e.PreviewValue : m_Editor.Value;
                }

                // The target dependency property is found by reflection on the parameter's runtime
                // type: PropertyPath "Value" reads its public static ValueProperty field. A
                // missing field stops the write with an error and skips the report below.
                var propertyInfoField = parameter.GetType().GetField(PropertyPath + "Property", BindingFlags.Static | BindingFlags.Public);
                if (propertyInfoField == null)
                {
                    Trace.TraceError(String.Format("Unable to access PropertyInfo for PropertyPath '{0}'.", PropertyPath), true);
                    return;
                }

                var dependencyProperty = propertyInfoField.GetValue(parameter) as DependencyProperty;
                // Object.Equals compares the current and new values, so an equal value, boxed or
                // not, is not written again.
                if (!Object.Equals(parameter.GetValue(dependencyProperty), parameterValue))
                {
                    parameter.SetValue(dependencyProperty, parameterValue);
                }
                #endregion
            }
            else if (pageProperty != null)
            {
                #region Property is PageProperty
                // Page properties look up their converter by editor type instead of by object and
                // purpose.
                converter = ConverterHelper.GetConverter(m_EditorType);

                parameterValue = null;

                // The Editor.Value needs to be converted because it is converting from a string to something else.  However,
                // straight assignments can assume that the outgoing prop type is the same as the set value type.
                if (converter != null)
                {                        
                    // The converter's target type is taken from the current value of the bound
                    // property. A null current value uses the dependency property's declared type.
                    object currentValue = pageProperty.DependencyObjectToBind.GetValue(pageProperty.DependencyPropertyToBind);
                    parameterValue = converter.Convert(e.IsPreview ? e.PreviewValue : m_Editor.Value, currentValue != null ? currentValue.GetType() : pageProperty.DependencyPropertyToBind.PropertyType, null, null);
                }
                else
                {
                    parameterValue = e.IsPreview ? e.PreviewValue : m_Editor.Value;
                }

                // Only after an actual change is the edit canvas hosting the layout told to set
                // its page properties from that layout.
                if (!Object.Equals(pageProperty.DependencyObjectToBind.GetValue(pageProperty.DependencyPropertyToBind), parameterValue))
                {                       
                    pageProperty.DependencyObjectToBind.SetValue(pageProperty.DependencyPropertyToBind, parameterValue);
                    pageProperty.InterfaceLayoutParent.HostingEditCanvas.SetPageProperties(pageProperty.InterfaceLayoutParent);
                }
                #endregion
            }
            else
            {                        
                // Any other object type is replaced wholesale by the editor's value. Assigning
                // Property goes through its change callback, so this also rebuilds the editor.
                Trace.TraceWarning(String.Format("Unexpected Property Type '{0}'.", Property == null ? "<unknown>" : Property.GetType().Name), true);
                if (!Object.Equals(Property, m_Editor.Value))
                {
                    Property = m_Editor.Value;
                }
            }

            #region Report Value Changed
            // Reached after the parameter, page property and fallback branches alike; the early
            // returns above are not reported.
            if (!m_InitializingEditorBinding && PropertyEditorPropertyChanged != null)
            {
                PropertyEditorPropertyChanged(this, new PropertyEditorPropertyChangedEventArgs(m_Editor, Property, PropertyPath));
            }
            #endregion
            #endregion
        }

        private void Editor_ExpandedEditorRequested(object sender, EventArgs e)
        {
            FireExpandedEditorVisibilityChangeRequested(Visibility.Visible);
        }

        private void Editor_ExpandedEditorDismissed(object sender, EventArgs e)
        {
            FireExpandedEditorVisibilityChangeRequested(Visibility.Collapsed);
        }

        /// <summary>
        /// Protected so derived containers can raise the same request. The requested visibility
        /// travels in VisibilityChangedEventArgs.
        /// </summary>
        protected void FireExpandedEditorVisibilityChangeRequested(Visibility visibility)
        {
            if (ExpandedEditorVisibilityChangeRequested != null)
            {
                ExpandedEditorVisibilityChangeRequested(this, new VisibilityChangedEventArgs(visibility));
            }

        }

        /// <summary>
        /// This handler and the picker and script builder handlers below only re-raise with this
        /// container as sender and empty arguments; the editor's own sender and arguments are
        /// dropped.
        /// </summary>
        private void Editor_PointPickerRequested(object sender, EventArgs e)
        {
            if (PointPickerRequested != null)
            {
                PointPickerRequested(this, EventArgs.Empty);
            }
        }

        private void Editor_PointPickerDismissed(object sender, EventArgs e)
        {
            if (PointPickerDismissed != null)
            {
                PointPickerDismissed(this, EventArgs.Empty);
            }

        }

        private void Editor_ParameterPickerRequested(object sender, EventArgs e)
        {
            if (ParameterPickerRequested != null)
            {
                ParameterPickerRequested(this, EventArgs.Empty);
            }
        }

        private void Editor_ParameterPickerDismissed(object sender, EventArgs e)
        {
            if (ParameterPickerDismissed != null)
            {
                ParameterPickerDismissed(this, EventArgs.Empty);
            }
        }

        private void Editor_ScriptBuilderRequested(object sender, EventArgs e)
        {
            if (ScriptBuilderRequested != null)
            {
                ScriptBuilderRequested(this, EventArgs.Empty);
            }
        }

        private void Editor_ScriptBuilderDismissed(object sender, EventArgs e)
        {
            if (ScriptBuilderDismissed != null)
            {
                ScriptBuilderDismissed(this, EventArgs.Empty);
            }
        }


        #region Binding and Intialization Methods

        /// <summary>
        /// Clears the recorded binding before rebinding. If no binding results, Editor_ValueUpdated
        /// falls back to writing values by hand. Property types other than Parameter and
        /// PageProperty get no binding, only the reset.
        /// </summary>
        private void SetBinding()
        {
            m_InitializingEditorBinding = true;
            m_EditorBindingExpressionBase = null;
            m_EditorBindingTargetDependencyObject = null;
            m_EditorBindingTargetDependencyProperty = null;


            if (Property is Parameter)
            {
                SetParameterBinding(Property as Parameter);
            }
            else if (Property is PageProperty)
            {
                SetPagePropertyBinding(Property as PageProperty);

            }

            m_InitializingEditorBinding = false;
        }

        /// <summary>
        /// Binds a parameter's dependency property to the editor's value control, or copies the
        /// value once when a binding is not possible.
        /// </summary>
        private void SetParameterBinding(Parameter parameter)
        {
            string              path;
            object              source;
            IValueConverter     converter;
            FieldInfo           propertyInfoField;
            DependencyProperty  dependencyProperty;
            bool                bindNormally;

            // An editor that does not exist is logged and left unbound.
            if (m_Editor == null && parameter != null)
            {
                Trace.TraceError(String.Format("Parameter does not have a defined editor (ParameterName={0}; EditorType={1}).", parameter.ParameterName, parameter.EditorType), true);
                return;
            }

            // This code is required for the editor to figure out what kind of reflected properties to bind to of an ObjectID when
            // choosing the ObjectPropertyEditor.
            bindNormally = true;
            // Editors that know about parameters receive the parameter first. They can opt out of
            // normal binding through BindNormally and then handle the value themselves.
            if (m_Editor is IPropertyEditorParameterAwareness)
            {
                (m_Editor as IPropertyEditorParameterAwareness).Parameter = parameter;
                bindNormally = (m_Editor as IPropertyEditorParameterAwareness).BindNormally;
            }

            if (parameter == null || !bindNormally)
            {
                return;
            }

            // Item lists are filled before the value is preset or bound.
            if (m_Editor is IPropertyEditorNeedsItemsSource)
            {
                SetEditorItemsSource(m_Editor, parameter);
            }

            #region Bound Parameter Values
            // A parameter whose binding type is anything other than None is not bound to the
            // editor. Its current value is copied once, converted with the value's own type as
            // target type; a null value leaves the editor untouched.
            if (PropertyPath == "Value" && parameter.BindingType != ParameterBindingType.None)
            {
                Trace.TraceVerbose("Currently unable to bind PropertyEditor. BindingType is not None. Assigning Value instead.", true);
                if (parameter.Value != null)
                {
                    converter = ConverterHelper.GetConverter(parameter, m_EditorPurpose);
                    if (converter != null)
                    {
                        m_Editor.Value = converter.Convert(parameter.Value, parameter.Value.GetType(), null, null);
                    }
                    else
                    {
                        m_Editor.Value = parameter.Value;
                    }
                }
                return;
            }
            #endregion

            // This is the same reflection lookup as in Editor_ValueUpdated: the path plus
            // "Property" names a public static field on the parameter's runtime type.
            propertyInfoField = parameter.GetType().GetField(PropertyPath + "Property", BindingFlags.Static | BindingFlags.Public);
            if (propertyInfoField == null)
            {
                Trace.TraceError(String.Format("Unable to access PropertyInfo for PropertyPath '{0}'.", PropertyPath), true);
                return;
            }

            dependencyProperty = propertyInfoField.GetValue(parameter) as DependencyProperty;
            converter = ConverterHelper.GetConverter(parameter, m_EditorPurpose);

            #region Editor Preset
            // If the property holds a value, the editor receives it, or the parameter's Default
            // when ResetToDefaultWhenEditorInitializes is set. The value is converted to the
            // editor's display type when it declares one, and to the current value's type
            // otherwise. A null current value skips this preset.
            if (parameter.GetValue(dependencyProperty) != null)
            {
                object parameterValue = parameter.ResetToDefaultWhenEditorInitializes ? parameter.Default : parameter.GetValue(dependencyProperty);

                if (converter == null)
                {
                    m_Editor.Value = parameterValue;
                }
                else if (m_Editor.GetValueDisplayType() != null)
                {
                    m_Editor.Value = converter.Convert(parameterValue, m_Editor.GetValueDisplayType(), null, null);
                }
                else
                {
                    m_Editor.Value = converter.Convert(parameterValue, parameter.GetValue(dependencyProperty).GetType(), null, null);
                }

                // Logs when the preset's culture-invariant text differs from the original's, which
                // shows the conversion altered the value.
                if (m_Editor.Value != null && parameterValue != null && m_Editor.Value.ToStringCultureInvariant() != parameterValue.ToStringCultureInvariant())
                {
                    Trace.TraceVerbose(String.Format("Parameter value was changed (from '{0}' to '{1}') when assigned to {2}.", parameterValue, m_Editor.Value, m_Editor.GetType().Name), true);     
                }
            }
            #endregion

            path   = m_Editor.GetValueBindingPropertyPath();
            source = m_Editor.GetValueControl();
            // Without a path or a value control nothing is bound: the editor's Value_Changed is
            // called and no binding is recorded, so later edits take the manual path in
            // Editor_ValueUpdated.
            if (String.IsNullOrEmpty(path) || source == null)
            {
                Trace.TraceVerbose(String.Format("Unable to bind Parameter.Value to PropertyEditor (ParameterName={0}; EditorType={1})", parameter.ParameterName, parameter.EditorType), true);
                m_Editor.Value_Changed();
                return;
            }

            // The parameter is the binding target and the editor's control is the source. TwoWay
            // carries editor changes into the parameter and parameter changes back to the editor.
            Binding binding = new Binding(path);
            binding.Source = source;
            binding.Mode   = BindingMode.TwoWay;
            binding.Converter = converter;

            // This converter parameter is used to propagate the editor type class to the converters.
            if (String.IsNullOrEmpty(m_EditorTypeClass))
            {
                // With no editor type class, the Binding object itself becomes the converter
                // parameter; otherwise the class string does.
                binding.ConverterParameter = binding;
            }
            else
            {
                binding.ConverterParameter = m_EditorTypeClass;
            }

            // When the source path yields no value, the binding supplies the parameter's Default
            // for the Value path and null for other paths.
            binding.FallbackValue           = PropertyPath == "Value" ? parameter.Default : null;
            binding.UpdateSourceTrigger     = UpdateSourceTrigger.Default;
            binding.NotifyOnValidationError = true;

            Trace.TraceVerbose(String.Format("Binding {0}.{1} to PropertyEditor (ParameterName={2}; EditorType={3})", Property.GetType().Name, PropertyPath, parameter.ParameterName, m_EditorType), true);

            // Recorded so SetEditor can clear this binding. The non-null expression also switches
            // Editor_ValueUpdated to report-only.
            m_EditorBindingTargetDependencyObject       = parameter;
            m_EditorBindingTargetDependencyProperty     = dependencyProperty;
            m_EditorBindingExpressionBase               = BindingOperations.SetBinding(parameter, dependencyProperty, binding);
        }

        /// <summary>
        /// Follows the same scheme as SetParameterBinding, for the dependency object a page
        /// property binds to. It has no opt-out, no one-time copy for bound types, no default reset
        /// and no fallback value.
        /// </summary>
        private void SetPagePropertyBinding(PageProperty pageProperty)
        {
            if (pageProperty != null)
            {
                DependencyObject        owner;
                DependencyProperty      propertyToBind;
                IValueConverter         converter;

                if (m_Editor == null)
                {
                    Trace.TraceError(String.Format("PageProperty does not have a defined editor (PageProperty={0}; EditorType={1}).", pageProperty.PropertyName, pageProperty.EditorType), true);
                    return;
                }

                // Editors that know about page properties receive the page property before item
                // lists and values are set.
                if (m_Editor is IPropertyEditorPagePropertyAwareness)
                {
                    (m_Editor as IPropertyEditorPagePropertyAwareness).PageProperty = pageProperty;
                }

                if (m_Editor is IPropertyEditorNeedsItemsSource)
                {
                    SetEditorItemsSource(m_Editor, pageProperty);
                }

                owner = pageProperty.DependencyObjectToBind;
                propertyToBind = pageProperty.DependencyPropertyToBind;
                converter = ConverterHelper.GetConverter(m_EditorType);

                // Presets the editor from the owner's current value, converted with that value's
                // runtime type as target. A null value skips the preset.
                if (owner.GetValue(propertyToBind) != null)
                {
                    if (converter != null)
                    {
                        m_Editor.Value = converter.Convert(owner.GetValue(propertyToBind), owner.GetValue(propertyToBind).GetType(), null, null);
                    }
                    else
                    {
                        m_Editor.Value = owner.GetValue(propertyToBind);
                    }

                    if (m_Editor.Value != null && owner.GetValue(propertyToBind) != null && m_Editor.Value.ToStringCultureInvariant() != owner.GetValue(propertyToBind).ToStringCultureInvariant()) // ToString added so that SNumber Display values can be compared with Editor Values
                    {
                        Trace.TraceVerbose(String.Format("PageProperty value was changed (from '{0}' to '{1}') when assigned to {2}.", owner.GetValue(propertyToBind), m_Editor.Value, m_Editor.GetType().Name), true);                    
                    }
                }

                String path = m_Editor.GetValueBindingPropertyPath();
                object source = m_Editor.GetValueControl();
                if (!String.IsNullOrEmpty(path) && source != null)
                {                   
                    Binding binding = new Binding(path);

                    binding.Source = source;
                    binding.Mode = BindingMode.TwoWay;
                    binding.Converter = converter;
                    // For page properties the Binding object itself is always the converter
                    // parameter.
                    binding.ConverterParameter = binding;
                    binding.UpdateSourceTrigger = UpdateSourceTrigger.Default;
                    Trace.TraceVerbose(String.Format("Binding {0}.{1} to PropertyEditor (Value={2}; EditorType={3})", owner.GetType().Name, pageProperty.PropertyName, owner.GetValue(propertyToBind), m_EditorType), true);

                    // Recorded for release by SetEditor and for the report-only path in
                    // Editor_ValueUpdated.
                    m_EditorBindingTargetDependencyObject = owner;
                    m_EditorBindingTargetDependencyProperty = propertyToBind;
                    m_EditorBindingExpressionBase = BindingOperations.SetBinding(owner, propertyToBind, binding);

                }
                else
                {
                    // Without a path or value control nothing is bound, and unlike the parameter
                    // path, Value_Changed is not called.
                    Trace.TraceVerbose(String.Format("Unable to bind PageProperty.Value to PropertyEditor (PropertyName={0}; EditorType={1})", pageProperty.PropertyName, pageProperty.EditorType), true);
                    return;
                }
            }
        }

        /// <summary>
        /// Fills the editor's ItemsControl from the source that GetItemsSourceType names. An empty
        /// string means a list bound from another object described by the parameter's
        /// EditorTypeClass. Images, Pages, Media or Symbols mean a static list from
        /// PropertyEditorHelper. Any other value, null included, is only logged.
        /// </summary>
        private void SetEditorItemsSource(PropertyEditor editor, object owner)
        {
            PageProperty            pageProperty;
            Parameter               parameter;               

            pageProperty = owner as PageProperty;
            parameter    = owner as Parameter;

            // Throws unless the owner is a PageProperty or a Parameter.
            if (pageProperty == null && parameter == null)
            {
                throw new ArgumentException("PageProperty or Parameter is a required argument.", "owner");
            }

            // An editor with no ItemsControl is skipped with a warning.
            if (!(editor is IPropertyEditorNeedsItemsSource) || (editor as IPropertyEditorNeedsItemsSource).GetItemsControl() == null)
            {
                Trace.TraceWarning(String.Format("{0} implements IPropertyEditorNeedsItemsSource but its ValueControl does not inherit from ItemsControl.", editor.GetType().Name), true);
                return;
            }

            var                 itemsSourceEditor           = editor as IPropertyEditorNeedsItemsSource;
            var                 itemsControl                = itemsSourceEditor.GetItemsControl();
            string              itemsSourceType             = itemsSourceEditor.GetItemsSourceType();
            bool                includeNullAsFirstItem      = itemsSourceEditor.IncludeNullAsFirstItem;
            IList<ItemPickerItem> listOfItems               = null;

            #region ==ItemsControl.ItemsSource==
            // Bound lists are built only for parameters with a non-empty EditorTypeClass; page
            // properties with an empty type get no list here.
            if (itemsSourceType != null && itemsSourceType.Length == 0)
            {
                #region Bound Lists of Items
                if (parameter != null && !string.IsNullOrEmpty(parameter.EditorTypeClass))
                {
                    string referencingProperty = parameter.EditorTypeClass;
                    // The form "@Name.Path" refers to a parameter of the same owner. For example,
                    // "@Source.Items" finds parameter "Source" through the parameter's parent's
                    // parent and binds ItemsSource to its "Items" property. The text is split at
                    // the first period and both parts are trimmed; an empty part or a missing
                    // parameter binds nothing.
                    if (referencingProperty.StartsWith("@") && referencingProperty.Contains("."))
                    {
                        int indexOfPeriod = referencingProperty.IndexOf('.');
                        string nameOfReferenceParameter = referencingProperty.Substring(1, indexOfPeriod - 1).Trim();
                        string nameOfPath = referencingProperty.Substring(indexOfPeriod + 1).Trim();

                        if (!string.IsNullOrEmpty(nameOfReferenceParameter) && !string.IsNullOrEmpty(nameOfPath) &&
                            parameter.Parent != null && parameter.Parent.Parent != null)
                        {
                            Parameter referencedParameter = parameter.Parent.Parent.GetParameter(nameOfReferenceParameter);
                            if (referencedParameter != null)
                            {
                                // Requesting ReflectedProperties, in any letter case, also sets
                                // IsReflected on the referenced parameter before the binding is
                                // made.
                                if (nameOfPath.Equals("ReflectedProperties", StringComparison.OrdinalIgnoreCase))
                                {
                                    referencedParameter.IsReflected = true;
                                }

                                Binding itemBinding = new Binding(nameOfPath);
                                itemBinding.Source = referencedParameter;
                                Trace.TraceVerbose(String.Format("Binding Editor ItemsSource to @{0}.{1}.", itemBinding.Source, itemBinding.Path.Path), true);
                                BindingOperations.SetBinding(itemsControl, ItemsControl.ItemsSourceProperty, itemBinding);
                            }
                        }
                    }
                    else if (referencingProperty.Contains("."))
                    {
                        // The form "Id.Property" without "@" looks the id up in the parameter's
                        // hosting dynamic element. For example, "List1.Items" binds to the Items
                        // property of the first element found for "List1"; no match binds nothing.
                        int indexOfPeriod = referencingProperty.IndexOf('.');
                        var referencingPropertyManagedRef = referencingProperty.Substring(0, indexOfPeriod).Trim();
                        var referencingPropertyDependencyProperty = referencingProperty.Substring(indexOfPeriod + 1).Trim();

                        if (!string.IsNullOrEmpty(referencingPropertyManagedRef) && !string.IsNullOrEmpty(referencingPropertyDependencyProperty))
                        {
                            ObservableCollection<DependencyObject> managedRefs;

                            managedRefs = parameter.GetHostingDynamicElement().LookupID(referencingPropertyManagedRef);

                            if (managedRefs != null && managedRefs.Count > 0)
                            {
                                Binding itemBinding = new Binding(referencingPropertyDependencyProperty);
                                itemBinding.Source = managedRefs[0];
                                Trace.TraceVerbose(String.Format("Binding Editor ItemsSource to {0}.{1}.", itemBinding.Source, itemBinding.Path.Path), true);
                                BindingOperations.SetBinding(itemsControl, ItemsControl.ItemsSourceProperty, itemBinding);
                            }                                                        
                        }
                    }
                }
                #endregion
            }
            #region Static Lists of Items
            else if (itemsSourceType == "Images")
            {
                listOfItems = ItemPickerItem.GetItemPickerItems(PropertyEditorHelper.ListOfImages);
            }
            else if (itemsSourceType == "Pages")
            {
                // Page items get a Key of "page:" plus their value, so value "Home" gets key
                // "page:Home".
                listOfItems = ItemPickerItem.GetItemPickerItems(PropertyEditorHelper.ListOfPages);	                       
                foreach (ItemPickerItem item in listOfItems)
                {
                    item.Key = "page:" + item.Value;
                }
            }
            else if (itemsSourceType == "Media")
            {
                listOfItems = ItemPickerItem.GetItemPickerItems(PropertyEditorHelper.ListOfMedia);
            }
            else if (itemsSourceType == "Symbols")
            {
                listOfItems = ItemPickerItem.GetItemPickerItems(PropertyEditorHelper.ListOfSymbols);
            }
            #endregion
            #region ==Unsupported==
            else
            {
                Trace.TraceWarning(String.Format("Unexpected value ({0}) returned from call to IPropertyEditorNeedsItemsSource.GetItemsSourceType().", itemsSourceType), true);
            }
            #endregion

            // Only the four static list types assign ItemsSource directly. Bound lists were set
            // through BindingOperations above, and unsupported types leave ItemsSource as it was.
            if (itemsSourceType == "Images" || itemsSourceType == "Pages" || itemsSourceType == "Media" || itemsSourceType == "Symbols")
            {
                #region Null Items Included at Top
                // When the editor asks for a null choice, an item built from an empty string is
                // placed first.
                if (includeNullAsFirstItem)
                {
                    listOfItems.Insert(0, new ItemPickerItem(string.Empty));
                }
                #endregion    

                ((ItemsControl)itemsControl).ItemsSource = listOfItems;
            }
            #endregion

            // Backup value here for places where this is required, but the editor doesn't define a backup.
            if (itemsControl.SelectedIndex < 0 && editor.Value == null && editor.CapturesBackupValue)
            { 
                // The backup applies only when nothing is selected, the editor has no value and it
                // captures backup values. The owner's EditorBackupValue is then restored, if it
                // has one.
                if (pageProperty != null && pageProperty.EditorBackupValue != null)
                {
                    editor.Value = pageProperty.EditorBackupValue;
                }
                else if (parameter != null && parameter.EditorBackupValue != null)
                {
                    editor.Value = parameter.EditorBackupValue;
                }
            }    
        }

        #endregion

        #endregion

        /// <summary>
        /// Registers the three dependency properties, with defaults null, an empty string and
        /// false. Only Property and PropertyPath get a change callback, and both lead to SetEditor.
        /// </summary>
        static PropertyEditorContainer()
        {
            PropertyProperty = DependencyProperty.Register("Property", typeof(Object), typeof(PropertyEditorContainer), new PropertyMetadata(null, DependencyProperty_Changed));
            PropertyPathProperty = DependencyProperty.Register("PropertyPath", typeof(String), typeof(PropertyEditorContainer), new PropertyMetadata(String.Empty, DependencyProperty_Changed));
            UseExpandedEditorProperty = DependencyProperty.Register("UseExpandedEditor", typeof(Boolean), typeof(PropertyEditorContainer), new PropertyMetadata(false));
        }

        #region ---- Dependency Properties ----
        public static readonly DependencyProperty PropertyProperty;

        public static readonly DependencyProperty PropertyPathProperty;

        public static readonly DependencyProperty UseExpandedEditorProperty;
        
        #endregion

    }
}
