using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The design surface's animations and adornment brushes: an element passed over while the user
    /// picks a target fades (it is ignored for the capture) and is shown again on reset; an
    /// adornment flashes; an error adornment is hatched.
    /// </summary>
    public static class AnimationHelper
    {
        const double IgnoredOpacity = 0.35;

        public static void RunAnimation(DynamicElement element, DynamicElementAnimationType animationType)
        {
            switch (animationType)
            {
                case DynamicElementAnimationType.IgnoreHover:
                    element.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(IgnoredOpacity, new Duration(TimeSpan.FromMilliseconds(250))));
                    break;
                case DynamicElementAnimationType.ResetIgnoreHover:
                    // Removing the animation gives the element its own opacity back.
                    element.BeginAnimation(UIElement.OpacityProperty, null);
                    break;
            }
        }

        /// <summary>
        /// Animates a double property of the element from one value to the other.
        /// </summary>
        public static void RunAnimation(UIElement element, string propertyName, double from, double to, bool autoReverse, FillBehavior fillBehavior, RepeatBehavior repeatBehavior)
        {
            var animation = new DoubleAnimation(from, to, new Duration(TimeSpan.FromMilliseconds(250)))
            {
                AutoReverse = autoReverse,
                FillBehavior = fillBehavior,
                RepeatBehavior = repeatBehavior
            };
            var property = DependencyPropertyDescriptor.FromName(propertyName, element.GetType(), element.GetType());
            element.BeginAnimation(property.DependencyProperty, animation);
        }

        /// <summary>
        /// A brush of diagonal stripes: 4-pixel bands of the foreground colour over the background.
        /// </summary>
        public static Brush CreateHatchBrush(Color foreground, Color background)
        {
            var brush = new LinearGradientBrush
            {
                MappingMode = BrushMappingMode.Absolute,
                StartPoint = new Point(0, 0),
                EndPoint = new Point(8, 8),
                SpreadMethod = GradientSpreadMethod.Repeat
            };
            brush.GradientStops.Add(new GradientStop(foreground, 0));
            brush.GradientStops.Add(new GradientStop(foreground, 0.5));
            brush.GradientStops.Add(new GradientStop(background, 0.5));
            brush.GradientStops.Add(new GradientStop(background, 1));
            return brush;
        }
    }
}
