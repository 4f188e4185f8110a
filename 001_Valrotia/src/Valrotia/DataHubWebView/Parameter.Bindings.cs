/*
 * Tears down and rebuilds the bindings behind a Parameter's Value, and writes edited values back
 * to a bound data point. ClearBindings runs four clearing steps in turn with binding updates
 * switched off. ClearBindingKeepingValue swaps a live binding for a one-way binding to a private
 * holder property, so the shown value stays while the old source is detached.
 * ProcessBindingExpression clears the old state on a rebind, checks the expression, branches on
 * BindingType and then posts warnings. An expression starting with '=' is a script whose result
 * names the point, and each run of that script rebuilds the bindings.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using System.Xml.Serialization;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
    public partial class Parameter : DependencyObject, IPageElementParameter, IXamlWriterMemberFilter
    {
        #region Indexer

        /// <summary>
        /// Holds the value that the placeholder binding from ClearBindingKeepingValue reads.
        /// </summary>
        private object m_DummyBindingTarget;

        /// <summary>
        /// Serves only as the path of the placeholder binding; XmlIgnore keeps it out of XML
        /// serialization.
        /// </summary>
        [XmlIgnore]
        public object _dummyBindingTarget
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_DummyBindingTarget;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_DummyBindingTarget = value;
            }
        }

        #endregion Indexer


        #region Data Binding

        #region Disposing

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisposeTargetPathBindings()
        {
            // Each target path binding is disposed, but the collection itself is left as it is.
            foreach (var targetPathBinding in TargetPathBindings)
                targetPathBinding.Dispose();
        }

        #endregion Disposing


        #region Clearing

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearBindingTypeChanged()
        {
            // Drops every subscriber of the event at once.
            BindingTypeChanged = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearBindings(bool disposing)
        {
            // The flag is saved and turned off so the clearing steps below run without binding
            // updates, then restored to its earlier value afterwards.
            var bindingUpdatesEnabled = m_BindingUpdatesEnabled;
            m_BindingUpdatesEnabled = false;

            ClearPropertyEditorBindings(disposing);
            ClearDataPointBinding();
            ClearScriptBinding();
            ClearSimpleBinding();

            m_BindingUpdatesEnabled = bindingUpdatesEnabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearBindingKeepingValue(DependencyProperty dp, bool disposing = false)
        {
            // Read before the binding is replaced, because replacing or clearing it would change
            // what GetValue returns.
            var currentValue = GetValue(dp);
            var syncRoot = new object();
            lock (syncRoot) {
                // The global flag is switched off for the swap and set back to its saved value
                // once the new binding or local value is in place.
                var bindingUpdatesEnabled = EditableObjectConfig.BindingUpdatesEnabledGlobally;
                EditableObjectConfig.BindingUpdatesEnabledGlobally = false;

                if (!disposing)
                {
                    // The old value is parked in _dummyBindingTarget and bound one-way, with the
                    // same value as FallbackValue, so the property keeps showing it without
                    // following its former source.
                    _dummyBindingTarget = currentValue;
                    var binding = new Binding("_dummyBindingTarget") {
                        Source = this,
                        UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
                        BindsDirectlyToSource = true,
                        FallbackValue = currentValue,
                        Mode = BindingMode.OneWay
                    };

                    BindingOperations.SetBinding(this, dp, binding);
                }
                else
                {
                    // When disposing, no placeholder binding is made: the binding is removed and
                    // the saved value is set as a plain local value.
                    ClearValue(dp);
                    SetValue(dp, currentValue);
                }

                EditableObjectConfig.BindingUpdatesEnabledGlobally = bindingUpdatesEnabled;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearPropertyEditorBindings(bool disposing = false)
        {
            // Both the Value and the BindingType properties keep their current values.
            ClearBindingKeepingValue(ValueProperty, disposing);
            ClearBindingKeepingValue(BindingTypeProperty, disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearDataPointBinding()
        {
            // The script behind an indirect point name is disposed before the data point itself.
            ClearIndirectPointBinding();

            if (DataPoint != null)
            {
                DataPoint.Dispose();
                DataPoint = null;

                // Only reached when a point was actually released; the grandparent is then told
                // about this parameter's new binding state.
                if (Parent != null)
                {
                    if (Parent.Parent != null)
                        Parent.Parent.UpdateDataBindingState(this);
                }
            }

            // Cleared even when no DataPoint was set, so a stale expression is never used for
            // writes.
            DataPointBindingExpressionBase = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearScriptBinding()
        {
            // Unsubscribing before Dispose stops the disposed script from calling back into this
            // parameter; the field is set to null, so the body runs once.
            while (m_ScriptBindingScriptExpression != null)
            {
                m_ScriptBindingScriptExpression.ResultChanged -= scriptBindingScriptExpression_ResultChanged;
                m_ScriptBindingScriptExpression.Dispose();
                m_ScriptBindingScriptExpression = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearSimpleBinding()
        {
            // Nothing to detach unless a simple binding exists; otherwise the placeholder keeps
            // the current value.
            if (SimpleBindingExpressionBase == null)
                return;
            ClearBindingKeepingValue(ValueProperty);
        }

        #endregion Clearing


        #region Processing Bindings

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateDataPointValue()
        {
            // Only a point binding with a live point, a binding expression, a non-null Value and
            // an attribute of None or DeviceWrite can write back.
            if (BindingType != ParameterBindingType.Point)
                return;
            if (DataPoint == null)
                return;
            if (DataPointBindingExpressionBase == null)
                return;
            if (Value == null)
                return;
            if (DataPointAttribute != DataHubPointAttributes.None && DataPointAttribute != DataHubPointAttributes.DeviceWrite)
                return;

            // A point that is changing counts as unchanged, so nothing is written. With
            // DeviceWrite, Value holds a VQT and only its inner Value is compared.
            bool isUnchanged;
            if (DataPoint.IsChanging)
                isUnchanged = true;
            else if (DataPointAttribute == DataHubPointAttributes.None)
                isUnchanged = Value.Equals(DataPoint.Value);
            else
                isUnchanged = (Value as VQT).Value.Equals(DataPoint.Value);

            if (isUnchanged)
            {
                // No write happens; the grandparent's binding state is refreshed with null instead
                // of this parameter.
                if (Parent != null && Parent.Parent != null)
                    Parent.Parent.UpdateDataBindingState(null);
                return;
            }

            var dataPointBinding = DataPointBindingExpressionBase as BindingExpression;
            if (dataPointBinding == null)
            {
                Trace.TraceWarning(string.Format("Unable to update DataPoint source. DataPointBindingExpressionBase is not of type 'BindingExpression' (Parameter={0}; DataPoint={1}; Type='{2}').",
                    ParameterName, DataPoint.PointName, DataPointBindingExpressionBase.GetType().Name), true);
                return;
            }

            // UpdateSource is only used through a TwoWay binding with an Explicit trigger; any
            // other setup is logged and skipped.
            if (dataPointBinding.ParentBinding == null || dataPointBinding.ParentBinding.Mode != BindingMode.TwoWay || dataPointBinding.ParentBinding.UpdateSourceTrigger != UpdateSourceTrigger.Explicit)
            {
                Trace.TraceWarning(string.Format("Unable to update DataPoint source. Invalid BindingMode and/or UpdateSourceTrigger (Parameter={0}; DataPoint={1}; Type='{2}').",
                    ParameterName, DataPoint.PointName, DataPointBindingExpressionBase.GetType().Name), true);
                return;
            }

            // Writing is allowed for internal points, or when the user holds the "WritePoint"
            // permission on the point's domain.
            var b = DataPoint.Point.IsInternal || PermissionManagement.HasDataPermission(DataPoint.Point.DomainName, "WritePoint");

            if (Valrotia.DataHubWebView.Literals.DataHub.DataPoint.Options.GlobalReadOnly || !b)
            {
                Trace.TraceVerbose("DataPoints currently flagged ReadOnly. Ignoring change and refreshing from source.", true);
                // On a refused write the shown value is restored later on the dispatcher: through
                // UpdateTarget when a converter is present, else by copying DataPoint.Value into
                // Value.
                if (dataPointBinding.ParentBinding.Converter != null)
                    StaticDispatcher.BeginInvoke(() => dataPointBinding.UpdateTarget());
                else
                    StaticDispatcher.BeginInvoke(new Action(RefreshDataPointValueFromSource));
                return;
            }

            // Pushes the edited Value to the data point through the binding.
            dataPointBinding.UpdateSource();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessBindingExpression(bool isBindingForTheFirstTime)
        {
            // On a rebind the old bindings go first, then each property editor's read-only state
            // is recomputed through the converter for its purpose.
            if (!isBindingForTheFirstTime)
            {
                ClearBindings(false);

                foreach (var pe in EnumHelper.GetNames(typeof(PropertyEditorPurposes)))
                {
                    var propertyEditor = PropertyEditorHelper.GetPropertyEditor(this, (PropertyEditorPurposes)pe);
                    if (propertyEditor == null) continue;
                    propertyEditor.IsReadOnly = (bool)new ParameterDetailsToIsReadOnlyConverter().Convert(this, typeof(bool), (PropertyEditorPurposes)pe, null);
                }
            }

            if (BindingType == ParameterBindingType.Script)
            {
                // A Script binding needs the document root and its control container; until they
                // exist, the parameterless overload is queued on the dispatcher and this call
                // stops.
                var docRoot = Parent.Parent.DynamicElement;
                if (docRoot == null || docRoot.ControlContainer == null)
                {
                    StaticDispatcher.BeginInvoke(new MethodInvokerWithNoArguments(ProcessBindingExpression), new object[0]);
                    return;
                }
            }

            var errorType = BindingTypeConverterExtensions.ToParameterErrorType(BindingType);
            // A binding type other than None with an empty expression only sets an error message
            // and binds nothing.
            if (BindingType != ParameterBindingType.None && string.IsNullOrEmpty(GetBindingExpression(BindingType)))
            {
                Helper.SetInformationString(this, ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_BindingExpressionIsNull"),
                    errorType, InformationStringType.Error);
                return;
            }

            // Reset here; only the Point and Script cases set it again below.
            CurrentScriptExpression = null;

            switch (BindingType)
            {
                default:
                    // Any BindingType outside the four handled values throws.
                    throw new Exception(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedSwitchValue"),
                        BindingType.ToString()));

                case ParameterBindingType.None:
                    RebindValueToPropertyEditor();
                    break;
                case ParameterBindingType.Simple:
                    ProcessSimpleBindingExpression();
                    break;
                case ParameterBindingType.Point:
                    ProcessPointBindingExpression();
                    CurrentScriptExpression = m_PointNameScriptExpression;
                    break;
                case ParameterBindingType.Script:
                    ProcessScriptBindingExpression();
                    CurrentScriptExpression = m_ScriptBindingScriptExpression;
                    break;
            }

            if (BindingType == ParameterBindingType.None)
                return;

            // For enumerable target members other than string, a point without TableData or a
            // string Value gets an error message.
            if (TargetPathMemberType != null && TargetPathMemberType != typeof(string) &&
                typeof(IEnumerable).IsAssignableFrom(TargetPathMemberType))
            {
                if (BindingType == ParameterBindingType.Point && m_PointBindingExpressionReferencesKnownPoint &&
                    DataPoint != null && DataPoint.TableData == null)
                {
                    Helper.SetInformationString(this,
                        string.Format(
                            "This property expects values of type {0}, but the referenced data point does not have valid TableData.",
                            TargetPathMemberType.Name), errorType, InformationStringType.Error);
                }
                else if (this.Value is string)
                {
                    Helper.SetInformationString(this,
                        string.Format(
                            "This binding returns a text string, which is not typically used as a source for this property (expected type: {0}).",
                            TargetPathMemberType.Name), errorType, InformationStringType.Error);
                }
            }

            // Event handler values are already scripts, so a Script binding on them only adds a
            // warning.
            if (IsEventHandler && BindingType == ParameterBindingType.Script)
            {
                // information string
                Helper.SetInformationString(this, string.Format("Values for event handlers are already interpreted as script expressions.\nThere is typically no need to use a Script binding.", new object[] { }), ParameterErrorType.InvalidValue, InformationStringType.Warning);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BindingExpressionBase RebindValue(Binding b)
        {
            // Returns the expression that SetBinding creates for Value.
            return BindingOperations.SetBinding(this, ValueProperty, b);
        }


        /// <summary>
        /// Shows the data point's own value again (after a write to the point was refused).
        /// </summary>
        private void RefreshDataPointValueFromSource()
        {
            // Runs on the dispatcher after a refused write and copies the point's value back into
            // Value.
            if (DataPoint != null)
                Value = DataPoint.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RebindValueToPropertyEditor()
        {
            PropertyEditor pe;

            // Used for BindingType None: both the Value and ValueExpanded editors bind Value again
            // themselves.
            pe = PropertyEditorHelper.GetPropertyEditor(this, PropertyEditorPurposes.Value);
            if (pe != null)
                pe.RequestBinding();

            var pee = PropertyEditorHelper.GetPropertyEditor(this, PropertyEditorPurposes.ValueExpanded);
            if (pee != null)
                pee.RequestBinding();
        }

        #region Indirect Point Binding

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsIndirectPointBinding(string bindingExpression)
        {
            // Only the first character is checked; an empty string makes the index throw.
            return bindingExpression[0] == '=';
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ParseIndirectPointBinding(string bindingExpression)
        {
            // For "=Name" the script "Name" is run and its result, as text, is the point name; a
            // plain "Tank1" comes back unchanged and any indirect script is disposed.
            string b = bindingExpression;
            if (IsIndirectPointBinding(bindingExpression))
            {
                var s = bindingExpression.Substring(1);
                // The script is made once and then reused; its text is replaced only when it
                // differs.
                if (m_PointNameScriptExpression == null)
                {
                    m_PointNameScriptExpression = ScriptHelper.CreateScript(GetHostingDynamicElement(), ParameterName, s, true);
                    m_PointNameScriptExpression.Executed += pointNameExpression_Executed;
                }

                if (!s.Equals(m_PointNameScriptExpression.ScriptText))
                    m_PointNameScriptExpression.ScriptText = s;

                // A null result or a compile error gives null instead of a point name.
                if (m_PointNameScriptExpression.Result == null || m_PointNameScriptExpression.CompileException != null)
                    b = null;
                else
                    b = m_PointNameScriptExpression.Result.ToString();
            }
            else
                ClearIndirectPointBinding();

            return b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearIndirectPointBinding()
        {
            // Sets the field to null after Dispose, so the body runs once.
            while (m_PointNameScriptExpression != null)
            {
                m_PointNameScriptExpression.Dispose();
                m_PointNameScriptExpression = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void pointNameExpression_Executed(object sender, System.EventArgs e)
        {
            // Each run of the point-name script rebuilds the bindings, so a changed point name
            // takes effect.
            SetBindings(true, false, false, true);
        }

        #endregion Indirect Point Binding

        #endregion Processing Bindings

        #endregion Data Binding
    }
}
