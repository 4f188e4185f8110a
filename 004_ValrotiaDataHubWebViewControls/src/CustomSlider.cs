/*
 * Extends the slider with a tick frequency, a tick template and an axis placement setting that
 * moves and shows or hides two LinearAxis parts from the control template. RepositionAxis applies
 * the placement both when AxisPlacement changes and after the template is applied. A change made
 * before the template exists does nothing then and is applied once OnApplyTemplate finds the
 * parts.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView.Controls
{
    public class CustomSlider: Slider
    {
        public static readonly DependencyProperty TickFrequencyProperty;
        /// <summary>
        /// Registered with Before as its default and with a change callback, so every new value
        /// runs the axis layout again.
        /// </summary>
        public static readonly DependencyProperty AxisPlacementProperty;
        public static readonly DependencyProperty TickTemplateProperty;

        public double TickFrequency
        {
            get { return (double)GetValue(TickFrequencyProperty); }
            set { SetValue(TickFrequencyProperty, value); }
        }

        public AxisPlacement AxisPlacement
        {
            get { return (AxisPlacement)GetValue(AxisPlacementProperty); }
            set { SetValue(AxisPlacementProperty, value); }
        }

        /// <summary>
        /// The cast to CustomSlider holds because this property is registered only on CustomSlider.
        /// </summary>
        public static void AxisPlacementPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CustomSlider)d).RepositionAxis();
        }

        public DataTemplate TickTemplate
        {
            get { return (DataTemplate)GetValue(TickTemplateProperty); }
            set { SetValue(TickTemplateProperty, value); }
        }

        /// <summary>
        /// Set only in OnApplyTemplate; null when the template has no part with the expected name
        /// or the part is not a LinearAxis.
        /// </summary>
        LinearAxis horizontalAxis;
        LinearAxis verticalAxis;

        public void RepositionAxis()
        {
            // Both parts are needed, so a template that supplies only one axis gets no placement
            // at all.
            if (horizontalAxis == null || verticalAxis == null)
                return;

            // Before puts the axes in row 0 and column 0 of the template's grid, and After puts
            // them in row 2 and column 2; None keeps their cells and only collapses them.
            switch (AxisPlacement)
            {
                case AxisPlacement.Before:
                    Grid.SetRow(horizontalAxis, 0);
                    Grid.SetColumn(verticalAxis, 0);
                    break;
                case AxisPlacement.After:
                    Grid.SetRow(horizontalAxis, 2);
                    Grid.SetColumn(verticalAxis, 2);
                    break;
                case AxisPlacement.None:
                    horizontalAxis.Visibility = System.Windows.Visibility.Collapsed;
                    verticalAxis.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                default:
                    break;
            }

            // Visibility is restored here rather than in the switch, so going from None back to
            // Before or After shows the collapsed axes again.
            if (AxisPlacement == Controls.AxisPlacement.Before)
            {
                horizontalAxis.Visibility = System.Windows.Visibility.Visible;
                verticalAxis.Visibility = System.Windows.Visibility.Visible;
                horizontalAxis.Alignment = System.Windows.Media.AlignmentX.Right;
                verticalAxis.Alignment = System.Windows.Media.AlignmentX.Right;
            }
            else if (AxisPlacement == Controls.AxisPlacement.After)
            {
                horizontalAxis.Visibility = System.Windows.Visibility.Visible;
                verticalAxis.Visibility = System.Windows.Visibility.Visible;
                horizontalAxis.Alignment = System.Windows.Media.AlignmentX.Left;
                verticalAxis.Alignment = System.Windows.Media.AlignmentX.Left;
            }
        }

        public override void OnApplyTemplate()
        {
            // The base call comes first so that GetTemplateChild can find the parts of the new
            // template.
            base.OnApplyTemplate();
            horizontalAxis = GetTemplateChild("HorizontalAxis") as LinearAxis;
            verticalAxis = GetTemplateChild("VerticalAxis") as LinearAxis;
            RepositionAxis();
        }

        static CustomSlider()
        {
            // TickFrequency and TickTemplate get no metadata, so they default to 0 and null and
            // have no change callback.
            TickFrequencyProperty = DependencyProperty.Register("TickFrequency", typeof(double), typeof(CustomSlider), null);
            AxisPlacementProperty = DependencyProperty.Register("AxisPlacement", typeof(AxisPlacement), typeof(CustomSlider), new PropertyMetadata(AxisPlacement.Before, new PropertyChangedCallback(AxisPlacementPropertyChangedCallback)));
            TickTemplateProperty = DependencyProperty.Register("TickTemplate", typeof(DataTemplate), typeof(CustomSlider), null);
        }
    }
}
