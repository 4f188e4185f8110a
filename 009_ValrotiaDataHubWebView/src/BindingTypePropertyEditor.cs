/*
 * Lets the user pick one name of an enum whose type name arrives through InitializationString,
 * using a ComboBox taken from the control template. The setter may run before or after
 * OnApplyTemplate, so both of them push the choices and the read-only state onto the combo box.
 * Value_Changed mirrors Value into the selection. A user selection writes back to Value and raises
 * FireValueUpdated.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using Valrotia.DataHubWebView.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("BindingType", "ParameterBindingType")]
    [PropertyEditorValueType("ParameterBindingType")]
    public class BindingTypePropertyEditor : PropertyEditor
    {
        /// <summary>
        /// Stays null until OnApplyTemplate finds the template part, so every setter checks it
        /// before touching the combo box.
        /// </summary>
        private ComboBox ValueControl;

        private string m_EnumType;
        /// <summary>
        /// Replaced by the enum names when InitializationString gets a non-empty name, and set to
        /// null when it gets null or empty.
        /// </summary>
        private ObservableCollection<object> m_Choices = null;

        private bool m_IsReadOnly;

        [SuppressMessage("Microsoft.Design", "CA1062:ValidIndexParameter", Justification = "Control Name indexed by compiler")]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ValueControl = GetTemplateChild("ValueControl") as ComboBox;
            ValueControl.ItemsSource = m_Choices;
            ValueControl.IsEnabled = !m_IsReadOnly;

            ValueControl.SelectionChanged += ValueControl_SelectionChanged;

            FireBindingRequested(this);
        }

        public override string InitializationString
        {
            get
            {
                return m_EnumType;
            }
            set
            {
                m_EnumType = value;

                if (!string.IsNullOrEmpty(m_EnumType))
                {
                    var enumValues = EnumHelper.GetNames(m_EnumType);
                    if (enumValues != null)
                    {
                        m_Choices = new ObservableCollection<object>(enumValues);
                    }
                }
                else
                {
                    Trace.TraceWarning("InitializationString is null or empty. The name of an Enum is expected.", true);
                    m_Choices = null;
                }

                // The template may not be applied yet; in that case OnApplyTemplate assigns
                // m_Choices itself.
                if (ValueControl != null)
                {
                    ValueControl.ItemsSource = m_Choices;
                }
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return m_IsReadOnly;
            }
            set
            {
                m_IsReadOnly = value;
                if (ValueControl != null)
                    ValueControl.IsEnabled = !m_IsReadOnly;
            }
        }

        public override void Value_Changed()
        {
            if (ValueControl != null)
            {
                ValueControl.SelectedValue = Value;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidIndexParameter", Justification = "Control Name indexed by compiler")]
        void ValueControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection is ignored, so Value keeps its last choice rather than becoming
            // null.
            if (null != ValueControl.SelectedValue)
            {
                Value = ValueControl.SelectedValue;
                FireValueUpdated(this, false, null);
            }
        }
    }
}
