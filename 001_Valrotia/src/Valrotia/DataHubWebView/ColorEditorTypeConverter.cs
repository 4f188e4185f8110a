using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView {
    /// <summary>
    /// A type converter for color.
    /// </summary>
    public class ColorEditorTypeConverter : IValueConverter {
        #region IValueConverter Members

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter. OPTIONAL, defaults to invariant culture.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///   </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Convert and ConvertBack share this code, so a value goes either way through the same
            // rules: brush, string or color in, then the resolved target type decides the output
            // shape.
            Color trueColor;
            ColorDetail c;

            // Culture is normalized but not used below; every parse goes through invariant
            // formatting, so "1.5" means one and a half in any locale.
            culture = (culture == null) ? CultureInfo.InvariantCulture : culture;
            // Every type test below uses this resolved type, not the one the binding passed in.
            targetType = ConverterHelper.GetTrueTargetType(this, targetType, value, parameter);

            // handle null values
            if (value == null) {
                // A null value becomes black for color and brush targets, so editors never show an
                // empty swatch; other targets get null.
                if (targetType == typeof(Color))
                    return Colors.Black;
                else if (targetType == typeof(Brush) || targetType == typeof(SolidColorBrush))
                    return new SolidColorBrush(Colors.Black);
                else
                    return null;
            }

            // all requests must have a source; determine the color to return as a new brush
            if (value is Brush) {
                // accept brushes
                if (value is GradientBrush) {
                    // Only the first gradient stop counts. An empty gradient returns a bare black
                    // Color, not a brush, whatever the target type.
                    if (((GradientBrush)value).GradientStops.Count > 0)
                        trueColor = ((GradientBrush)value).GradientStops[0].Color;
                    else
                        return Colors.Black;
                } else if (value is SolidColorBrush) {
                    trueColor = ((SolidColorBrush)value).Color;
                } else {
                    // Brushes other than solid or gradient ones are not read; they come back as a
                    // black solid brush for every target.
                    Trace.TraceWarning("Unexpected value type ('" + value.ToString() + "' is type '" + value.GetType().Name + "')", true);
                    return new SolidColorBrush(Colors.Black);
                }
            } else if (value is string) {
                // Unparseable hex text falls back to black instead of failing.
                trueColor = Valrotia.Helper.Extensions.getColorFromHexString((string)value, Colors.Black);
            } else if (value is Color) {
                trueColor = (Color)value;
            } else if (targetType == typeof(Color)) {
                // This cast runs only when the value is not a brush, string or Color, so it throws
                // InvalidCastException rather than returning.
                return ((SolidColorBrush)value).Color;
            } else {
                Trace.TraceWarning("Unexpected targetType (value='" + value.ToString() + "', targetType='" + targetType.ToString() + "')", true);
                return value;
            }


            // convert the color to the specified type
            if (targetType == typeof(LinearGradientBrush)) {                
                // A vertical gradient whose two stops share one color, from top (0,0) to bottom
                // (0,1), so it draws as a flat fill while still being a LinearGradientBrush.
                LinearGradientBrush lgb = new LinearGradientBrush();
                lgb.StartPoint = new System.Windows.Point(0, 0);
                lgb.EndPoint = new System.Windows.Point(0, 1);

                GradientStop s1 = new GradientStop();
                GradientStop s2 = new GradientStop();
                s1.Color = s2.Color = trueColor;
                s1.Offset = 0;
                s2.Offset = 1;

                lgb.GradientStops.Add(s1);
                lgb.GradientStops.Add(s2);

                return lgb;
            } else if (targetType == typeof(SolidColorBrush)) {
                return new SolidColorBrush(trueColor);
            } else if (targetType == typeof(Color)) {                
                return trueColor;
            } else if (targetType == typeof(string)) {                
                return trueColor.ToString();
            } else if (targetType == typeof(Brush)) {
                return new SolidColorBrush(trueColor);
            } else if (targetType == typeof(object)) {
                // For an untyped target, only brushes are reduced to their color detail; strings
                // and colors are returned unchanged, not as trueColor.
                if (value is SolidColorBrush || value is GradientBrush) {
                    c = ColorHelper.GetColorDetail(value.ToString());
                    if (c != null)
                        return c.Color;
                }
                return value;
            } else {
                Trace.TraceWarning("Unexpected targetType (value='" + value.ToString() + "', targetType='" + targetType.ToString() + "')", true);
                return value;
            }
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter. OPTIONAL, defaults to invariant culture.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///   </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return Convert(value, targetType, parameter, culture);
        }

        #endregion
    }
}
