/*
 * Shows a boolean property as a combo box and maps the many text forms a boolean value can arrive
 * in onto the combo box's selection. Once the template is applied, the combo box is looked up, its
 * enabled state follows the read-only flag, and binding is requested against its SelectedValue
 * path. User selection changes are reported back through FireValueUpdated, while Value_Changed
 * pushes incoming values the other way.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("truefalse")]
    [PropertyEditorValueType("bool")]
    public class BooleanPropertyEditor : PropertyEditor
    {
        // Member Variables
        ComboBox ValueControl = null;
        ObservableCollection<string> m_Choices;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ValueControl = this.GetTemplateChild("ValueControl") as ComboBox;

            ValueControl.ItemsSource = m_Choices;
            // Applies any read-only flag set before the template existed, since the IsReadOnly
            // setter skips the control while it is null.
            ValueControl.IsEnabled = !m_IsReadOnly;

            ValueControl.SelectionChanged += new SelectionChangedEventHandler(ValueControl_SelectionChanged);

            // Requested only after the combo box is found and its handler attached, so the binding
            // has a target.
            this.FireBindingRequested(this);
        }

        void ValueControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FireValueUpdated(this, false, null);
        }

        #region property editor overrides

        public override string InitializationString
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        private bool m_IsReadOnly = false;

        public override bool IsReadOnly
        {
            get
            {
                return m_IsReadOnly;
            }
            set
            {
                m_IsReadOnly = value;
                // IsEnabled equal to the read-only flag means the two disagree; only then is the
                // control updated.
                if (ValueControl != null && ValueControl.IsEnabled == m_IsReadOnly)
                {
                    ValueControl.IsEnabled = !m_IsReadOnly;
                }
            }
        }

        public override void Value_Changed()
        {
            if (ValueControl != null)
            {
                // Boolean Values can come back in just about every way possible...
                bool? convertedValue = null;
                if (Value == null)
                {
                    convertedValue = false;
                }
                else
                {
                    // Text is matched case-insensitively for true and false and exactly for 1 and
                    // 0, and any other text leaves convertedValue null. For example, "1" becomes
                    // true and is selected as "True", a null Value becomes false, and "yes" clears
                    // the selection.
                    if (Value.ToString().ToLower() == "true") convertedValue = true;
                    else if (Value.ToString() == "1") convertedValue = true;
                    else if (Value.ToString().ToLower() == "false") convertedValue = false;
                    else if (Value.ToString() == "0") convertedValue = false;
                }

                if (convertedValue.HasValue)
                {
                    // Assigns only when the current selection differs from the converted text, so
                    // a matching selection is left alone.
                    if (ValueControl.SelectedValue == null || ValueControl.SelectedValue.ToString() != convertedValue.ToString())
                    {
                        ValueControl.SelectedValue = convertedValue.ToString();
                    }
                }
                else
                {
                    ValueControl.SelectedIndex = -1; // no selection
                }
            }
        }

        public override FrameworkElement GetValueControl()
        {
            return ValueControl;
        }

        public override string GetValueBindingPropertyPath()
        {
            return "SelectedValue";
        }
        #endregion
    }
}
