/*
 * Shows a boolean-like value as a WPF check box. Once the template is applied, the editor finds
 * the "ValueControl" check box, applies the stored read-only flag, reports every check or uncheck
 * as a value update, and then requests binding. Value_Changed turns the current value into a check
 * state, and the "IsChecked" path ties the control to the data. The read-only flag can be set
 * before the template exists and is applied once the control appears.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Valrotia.DataHubWebView;

using System.Globalization;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("boolean")]
    [PropertyEditorValueType("bool")]
    [PropertyEditorType("checkbox")]
    [PropertyEditorType("bool")]
    public class CheckBoxPropertyEditor : PropertyEditor
    {
        private CheckBox ValueControl;
        private bool m_IsReadOnly;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ValueControl = this.GetTemplateChild("ValueControl") as CheckBox;
            // The IsReadOnly setter skips the control while it is null, so the stored flag is
            // applied here.
            ValueControl.IsEnabled = !m_IsReadOnly;
            // Both events go to one handler, so toggling either way reports an update.
            ValueControl.Checked += new RoutedEventHandler(ValueControl_CheckedChanged);
            ValueControl.Unchecked += new RoutedEventHandler(ValueControl_CheckedChanged);
            // Binding is requested only after the control is found, since GetValueControl returns
            // it.
            this.FireBindingRequested(this);            
        }

        void ValueControl_CheckedChanged(object sender, RoutedEventArgs e)
        {
            FireValueUpdated(this, false, null);
        }

        public override string InitializationString
        {
            // This editor takes no initialization string, and the setter discards any value it is
            // given.
            get { return null; }
            set { }
        }

        public override bool IsReadOnly
        {
            get { return this.m_IsReadOnly; }
            set
            {
                this.m_IsReadOnly = value;
                if (ValueControl != null)
                {
                    ValueControl.IsEnabled = !m_IsReadOnly;
                }
            }
        }

        public override void Value_Changed()
        {
            if (ValueControl != null)
            {
                bool check = false;
                if (this.Value != null)
                {
                    // The text is compared in lower case, so "True" also checks the box.
                    if (this.Value.ToString().ToLower() == "true")
                    {
                        check = true;
                    }
                    else
                    {
                        double val = 0;
                        // Otherwise any nonzero number checks the box: "2.5" checks it, while "0"
                        // or "abc" leave it unchecked. Invariant culture means "0.5" parses the
                        // same in any locale.
                        if (double.TryParse(this.Value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out val))
                        {
                            if (val != 0)
                            {
                                check = true;
                            }
                        }
                    }
                }
                else
                {
                    check = false;
                }
                ValueControl.IsChecked = check;
            }
        }

        public override FrameworkElement GetValueControl()
        {
            return ValueControl;
        }

        public override string GetValueBindingPropertyPath()
        {
            // Names the check box property that the value is bound to.
            return "IsChecked";
        }
    }
}
