/*
 * Gives Parameter four jobs: copying configuration from another Parameter, walking a chain of
 * property names by reflection, rebuilding its bindings, and renaming an element across its
 * binding expressions. SetBindings is the main entry point. It checks several enable flags first,
 * then resets the information text, binds the target path, syncs the script event handler with
 * Value, processes the binding expression, and may refresh the host's error icon.
 * ReplaceElementNameInBindingExpressions checks the event handler script and the point, simple and
 * script expressions one at a time, and sends each match to its own rewriter.
 */
namespace Valrotia.DataHubWebView
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Net.Browser;
    using System.Security;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using Valrotia.DataHubWebView;
    using Valrotia.DataHubWebView.Controls;
    using Valrotia.DataHubWebView.Literals;
    using Valrotia.Helper;
    using Scripting.SSharp.Runtime;

    public partial class Parameter : System.Windows.DependencyObject, Valrotia.DataHubWebView.Controls.IPageElementParameter, Valrotia.Helper.IXamlWriterMemberFilter
    {
        #region Methods

        /// <summary>
        /// Copies only the configuration members listed below, including private backing fields
        /// read straight from p; Value and the binding expressions are not among them.
        /// </summary>
        public void CopyNonOverridableFrom(Parameter p)
        {
            ParameterName = p.ParameterName;
            Label = p.Label;
            ValueIsNumeric = p.ValueIsNumeric;
            ValueSupportsVQT = p.ValueSupportsVQT;
            ValueSupportsTableData = p.ValueSupportsTableData;
            ValueSupportsVectorData = p.ValueSupportsVectorData;
            Default = p.Default;
            InitializeFromTargetPath = p.InitializeFromTargetPath;
            TargetPath = p.TargetPath;
            TargetPathUsesCustomAttachedProperties = p.TargetPathUsesCustomAttachedProperties;
            InitializeOnSecondPass = p.InitializeOnSecondPass;
            InitializeEditorToReadOnly = p.InitializeEditorToReadOnly;
            ResetToDefaultWhenEditorInitializes = p.ResetToDefaultWhenEditorInitializes;
            IsCommonParameter = p.IsCommonParameter;
            WriteWhenBindingTypeIsNone = p.WriteWhenBindingTypeIsNone;
            // IsReadOnly is copied through GetValue/SetValue on its dependency property rather
            // than through the CLR property.
            SetValue(IsReadOnlyProperty, p.GetValue(IsReadOnlyProperty));
            m_IgnoreBindingErrors = p.m_IgnoreBindingErrors;
            m_IsEventHandler = p.m_IsEventHandler;
            m_EventPath = p.m_EventPath;
            m_AlwaysWrite = p.m_AlwaysWrite;
            m_NeverWrite = p.m_NeverWrite;
            EditorType = p.EditorType;
            EditorTypeClass = p.EditorTypeClass;
            EditorArgument = p.EditorArgument;
            EditorItemsSourceParameterName = p.EditorItemsSourceParameterName;
            UseExpandedEditors = p.UseExpandedEditors;
            IsBindable = p.IsBindable;
        }

        /// <summary>
        /// parts[0] is skipped and stands for control itself; each later part is looked up as a
        /// public property on the current object, and its value becomes the next object. For parts
        /// {"X","Content","Foreground"}, the walk reads control.Content and then Foreground on that
        /// result.
        /// </summary>
        private static DependencyObject FindChild(DependencyObject control, string[] parts)
        {
            DependencyObject dp = control;

            for (int i = 1; i < parts.Length; ++i) {

                // A value that was null or not a DependencyObject ends the walk, and null is
                // returned.
                if (dp == null) {
                    break;
                }

                PropertyInfo pi = dp.GetType().GetProperty(parts[i]);

                // An unknown property name leaves dp unchanged, so the next part is looked up on
                // the same object.
                if (pi != null) {

                    // Replace "control" with evaluated DependencyProperty
                    dp = pi.GetValue(dp, BindingFlags.Static | BindingFlags.GetProperty, null, null, null) as DependencyObject;
                }
            }

            return dp;
        }

        public void SetBindings(bool rebindBindingExpression, bool rebindTargetPath, bool reinitializeValueFromDefault, bool refreshParameterErrorIcon = false) {

            // Any one disabled gate stops the whole pass, including the error icon refresh: the
            // grandparent's BindingUpdatesEnabled, this parameter's own flag, the global flag, or
            // a missing hosting element.
            if (Parent != null) {
                if ((Parent.Parent != null) && !Parent.Parent.BindingUpdatesEnabled) {
                    return;
                }
            }

            if (!m_BindingUpdatesEnabled) {
                return;
            }

            if (!EditableObjectConfig.BindingUpdatesEnabledGlobally) {
                return;
            }

            if (GetHostingDynamicElement() == null) {
                return;
            }

            if (rebindBindingExpression || rebindTargetPath) {
                // Existing Information survives a rebind only when a preserve flag is set and the
                // text is non-empty.
                bool preserveInformation = (InformationPreserveOnRebind || InformationPreserveUntilValueChange) && !string.IsNullOrEmpty(Information);
                if (!preserveInformation) {
                    if (IsReadOnly) {
                        Helper.SetInformationString(this, ("ReadOnly: " + ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_ParameterIsReadOnly")), ParameterErrorType.Configuration, InformationStringType.Information, false, false);
                    } else {
                        // For a writable parameter the configuration text and error flags are
                        // cleared, then any externally set text is restored;
                        // HasError(ExternallySet) decides whether it shows as an error or as
                        // information.
                        Helper.SetInformationString(this, string.Empty, ParameterErrorType.Configuration, InformationStringType.Information, false, false);

                        ClearErrorFlags();

                        if (!string.IsNullOrEmpty(ExternallySetInformationString)) {
                            Helper.SetInformationString(this, ExternallySetInformationString, ParameterErrorType.ExternallySet, (HasError(ParameterErrorType.ExternallySet)) ? InformationStringType.Error : InformationStringType.Information, true, true);
                        }
                    }
                }
            }

            if (rebindTargetPath) {
                BindTargetPath(true);
                // Reported only right after the target path is rebound, and only for a host that
                // is not standalone.
                if (IsEventHandler && (GetHostingDynamicElement() != null) && !GetHostingDynamicElement().IsStandalone && string.IsNullOrEmpty(EventPath)) {
                    Helper.SetInformationString(this, "EventPath missing.", ParameterErrorType.Configuration, InformationStringType.Error, true, true);
                }
            }

            // Keeps script registration in line with Value on every pass. A null, empty or
            // non-string Value unregisters an existing handler; a non-empty string registers one
            // if none exists yet.
            if (IsEventHandler && !string.IsNullOrEmpty(EventPath) && (GetHostingDynamicElement() != null) && !GetHostingDynamicElement().IsStandalone) {
                if (string.IsNullOrEmpty(Value as String)) {
                    if (EventHandlerScriptExpression != null) {
                        UnregisterScriptEventHandler();
                    }
                } else if (EventHandlerScriptExpression == null) {
                    RegisterScriptEventHandler(true);
                }
            }

            if (rebindBindingExpression) {
                // Reinitialization from the default is requested only when all three flags are
                // true.
                ProcessBindingExpression(rebindBindingExpression && rebindTargetPath && reinitializeValueFromDefault);
                var editCanvas = GetParentEditCanvas();
                if (editCanvas != null) {
                    editCanvas.FireBindingExpressionChangedEvent(GetHostingDynamicElement(), this);
                }
                // Point bindings also carry the DataPoint and its attribute text; every other type
                // records just the type and expression. The same expression is then stored in
                // CurrentBindingExpression.
                if (BindingType == ParameterBindingType.Point) {
                    BindingInfo = new ParameterBindingInfo(BindingType, GetBindingExpression(BindingType), this.DataPoint, DataPointAttribute.ToString());
                } else {
                    BindingInfo = new ParameterBindingInfo(BindingType, GetBindingExpression(BindingType));
                }
                CurrentBindingExpression = GetBindingExpression(BindingType);
            }

            // When the target path was not rebound above, the data point value is refreshed first
            // and then the target path is bound with false.
            if (!rebindTargetPath) {
                UpdateDataPointValue();
                BindTargetPath(false);
            }

            // Runs on every pass that gets past the early-return gates, whatever flags were
            // passed.
            QuerySupportedBehavior();

            if (refreshParameterErrorIcon) {
                if (GetHostingDynamicElement() != null) {
                    GetHostingDynamicElement().RefreshParameterErrorIcon();
                }
            }
        }

        /// <summary>
        /// The four checks are independent, so a parameter that names the old element in several
        /// expressions has all of them rewritten in one call.
        /// </summary>
        internal void ReplaceElementNameInBindingExpressions(string oldElementName, string newElementName) {

            if (string.IsNullOrEmpty(oldElementName) || string.IsNullOrEmpty(newElementName)) {
                throw (new System.Exception("Unexpected argument: oldElementName and newElementName must both be non-null."));
            }

            if (IsEventHandler) {
                if (Value is String) {
                    if (ScriptHelper.IsElementNameReferencedInScriptExpression(Value as String, oldElementName)) {
                        ReplaceElementNameInEventHandlerScript(oldElementName, newElementName);
                    }
                }
            }
            if (ScriptHelper.IsElementNameReferencedInScriptExpression(PointBindingExpression, oldElementName)) {
                ReplaceElementNameInPointBindingExpression(oldElementName, newElementName);
            }
            // This check compares names exactly, while the rewriter compares them ignoring case.
            if (GetReferencedElementNameFromSimpleBindingExpression() == oldElementName) {
                ReplaceElementNameInSimpleBindingExpression(oldElementName, newElementName);
            }
            if (ScriptHelper.IsElementNameReferencedInScriptExpression(ScriptBindingExpression, oldElementName)) {
                ReplaceElementNameInScriptBindingExpression(oldElementName, newElementName);
            }
        }

        private void ReplaceElementNameInEventHandlerScript(string oldElementName, string newElementName) {
            if (IsEventHandler) {
                if (Value is String) {
                    Value = ScriptHelper.ReplaceElementNameInScriptExpression((Value as String), oldElementName, newElementName);
                }
            }
        }

        private void ReplaceElementNameInPointBindingExpression(string oldElementName, string newElementName) {
            // Only script-form point expressions, those starting with "=", are rewritten; any
            // other form is left as it is.
            if (PointBindingExpression.StartsWith("=")) {
                PointBindingExpression = ScriptHelper.ReplaceElementNameInScriptExpression(PointBindingExpression, oldElementName, newElementName);
            }
        }

        /// <summary>
        /// Rebuilds the expression from the new name and the old path. If it references Tank1 with
        /// path Level, renaming Tank1 to Tank2 gives Tank2.Level, or Tank2@Level when the old text
        /// held "@". A null element name or null path leaves the expression unchanged.
        /// </summary>
        private void ReplaceElementNameInSimpleBindingExpression(string oldElementName, string newElementName) {

            string potentialElementName = GetReferencedElementNameFromBindingExpression(ParameterBindingType.Simple);

            if (potentialElementName != null) {

                if (potentialElementName.ToLower() == oldElementName.ToLower()) {

                    string potentialPath = GetReferencedPathFromBindingExpression(ParameterBindingType.Simple);
                    if (potentialPath != null) {

                        // An "@" anywhere in the expression selects the attached-property
                        // separator.
                        bool attachedProperty = SimpleBindingExpression.Contains("@");

                        SimpleBindingExpression = newElementName + (attachedProperty ? "@" : ".") + potentialPath;
                    }
                }
            }
        }

        private void ReplaceElementNameInScriptBindingExpression(string oldElementName, string newElementName) {
            ScriptBindingExpression = ScriptHelper.ReplaceElementNameInScriptExpression(ScriptBindingExpression, oldElementName, newElementName);
        }

        /// <summary>
        /// This overload passes false, so it never asks for reinitialization from the default.
        /// </summary>
        private void ProcessBindingExpression() {
            ProcessBindingExpression(false);
        }
        #endregion //////////////////////////////////////////////////////////
    }
}
