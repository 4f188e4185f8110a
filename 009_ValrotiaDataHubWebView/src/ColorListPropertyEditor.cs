/*
 * Offers the fixed palette from ColorHelper.GetColorSet in a ComboBox and shows the current value
 * on a separate overlay border. Value_Changed reduces a Color, SolidColorBrush, GradientBrush (its
 * first stop) or any other object to a string and resolves it through ColorHelper.GetColorDetail.
 * It selects the result only if the palette contains it, and it paints the overlay with it.
 * Selecting a palette entry writes that entry's Color to Value and raises FireValueUpdated.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Valrotia.DataHubWebView.Diagnostics;

using Valrotia.Helper;
using System.Diagnostics.CodeAnalysis;

namespace Valrotia.DataHubWebView
{
    [PropertyEditorType("color")]
    [PropertyEditorType("brush")]
    [PropertyEditorValueType("color")]
    public class ColorListPropertyEditor : PropertyEditor
    {
        private ComboBox ValueControl;
        /// <summary>
        /// Optional template part that shows the current color, including one outside the palette;
        /// Value_Changed checks it for null.
        /// </summary>
        Border CustomColorOverlayBorder;

        bool m_IsReadOnly;

        bool m_IsExpandedEditorAvailable = false;

        [SuppressMessage("Microsoft.Design", "CA1062:ValidIndexParameter", Justification = "Control Name indexed by compiler")]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ValueControl = GetTemplateChild("ValueControl") as ComboBox;
            CustomColorOverlayBorder = GetTemplateChild("CustomColorOverlayBorder") as Border;

            ValueControl.ItemsSource = ColorHelper.GetColorSet();
            ValueControl.IsEnabled = !m_IsReadOnly;

            // With this path, SelectedValue reads the Color property of each palette item.
            ValueControl.SelectedValuePath = "Color";

            ValueControl.SelectionChanged += ValueControl_SelectionChanged;

            FireBindingRequested(this);
        }

        public override string InitializationString
        {
            get
            {
                // Takes no initialization: the getter returns null and the setter discards its
                // input.
                return null;
            }
            set
            {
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

        public override bool IsExpandedEditorAvailable
        {
            get { return m_IsExpandedEditorAvailable; }
            set { m_IsExpandedEditorAvailable = value; }
        }

        public override void Value_Changed()
        {
            if (ValueControl == null)
                return;

            if (Value == null)
                return;

            string color = null;

            if (Value is Color)
            {
                color = Value.ToString();
            }
            else if (Value is SolidColorBrush)
            {
                color = ((SolidColorBrush)Value).Color.ToString();
            }
            else if (Value is GradientBrush)
            {
                var gradientBrush = (Value as GradientBrush);
                // A gradient is shown as its first stop, so a red-to-blue brush maps to red; a
                // gradient with no stops falls back to its culture-invariant string.
                if (gradientBrush.GradientStops.Count > 0)
                    color = gradientBrush.GradientStops[0].Color.ToString();
                else
                    color = Value.ToStringCultureInvariant();
            }
            else
            {
                color = Value.ToStringCultureInvariant();
            }

            var colorChosen = ValueControl.SelectedItem as ColorDetail;
            var newColor = ColorHelper.GetColorDetail(color);
            // The selection is touched only when the resolved detail differs from the selected
            // item; a color outside the palette clears it, leaving only the overlay to show it.
            if (colorChosen != newColor)
            {
                if (ColorHelper.GetColorSet().Contains(newColor))
                    ValueControl.SelectedItem = newColor;
                else
                    ValueControl.SelectedItem = null;
            }
            // The tooltip shows the Color; when no detail resolves, both the background and the
            // tooltip are cleared.
            if (CustomColorOverlayBorder != null)
            {
                if (newColor != null)
                {
                    CustomColorOverlayBorder.Background = newColor.Brush;
                    ToolTipService.SetToolTip(CustomColorOverlayBorder, newColor.Color);
                }
                else
                {
                    CustomColorOverlayBorder.Background = null;
                    ToolTipService.SetToolTip(CustomColorOverlayBorder, null);
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidIndexParameter", Justification = "Control Name indexed by compiler")]
        public void ValueControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var colorChosen = ValueControl.SelectedItem as ColorDetail;
            if (null != colorChosen)
            {
                // Skips the write when Value is already this exact Color, so a selection made by
                // Value_Changed raises no second update; a brush value is not a Color and gets
                // replaced by the chosen Color.
                if (!(Value is Color) || (Color)Value != colorChosen.Color)
                {
                    Value = colorChosen.Color;
                    FireValueUpdated(this, false, null);
                }
            }
        }

        private void BuilderButton_Checked(object sender, RoutedEventArgs e)
        {
            FireExpandedEditorRequested(this);
        }

        private void BuilderButton_Unchecked(object sender, RoutedEventArgs e)
        {
            FireExpandedEditorDismissed(this);
        }

        public override void ExpandedEditorVisibilityChanged(System.Windows.Visibility visibility)
        {
        }
    }
}
