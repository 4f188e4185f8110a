using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView {
    /// <summary>
    /// A type converter for Duration.
    /// </summary>
    public class DurationEditorTypeConverter : IValueConverter {                
        #region IValueConverter Members

        /// <summary>
        /// Converts a value. Duration indexes from milliseconds.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter. OPTIONAL, defaults to invariant culture.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///   </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Numbers mean seconds, and the fraction becomes milliseconds: 2.5 gives 2 s 500 ms.
            double val;
            int secs, millisecs;
            
            culture = (culture == null) ? CultureInfo.InvariantCulture : culture;
            targetType = ConverterHelper.GetTrueTargetType(this, targetType, value, parameter);

            // Null means "no limit", so it becomes Forever whatever the target type.
            if (value == null)
                return Duration.Forever;

            if (targetType == typeof(TimeSpan)) {
                if (double.TryParse(value.ToStringCultureInvariant(), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out val)) {
                    // Convert.ToInt32 rounds half to even rather than truncating, so 2.7 gives
                    // secs 3 and a fraction of -0.3, i.e. 3 s - 300 ms = 2.7 s. The TimeSpan
                    // constructor accepts the negative milliseconds.
                    secs = System.Convert.ToInt32(val);
                    return new TimeSpan(0,0,0, secs, System.Convert.ToInt32((val - secs) * 1000));
                } else {
                    TimeSpan time = TimeSpan.Zero;

                    // Text that is neither a number nor a time span leaves time at zero, so bad
                    // input gives a zero span rather than an error.
                    TimeSpan.TryParse(value.ToStringCultureInvariant(), out time);
                    return time;
                }

            } else if (targetType == typeof(Duration)) {
                // The number is tried first, so a numeric string never reaches the Automatic or
                // Forever checks.
                if (double.TryParse(value.ToStringCultureInvariant(), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out val)) {
                    secs = System.Convert.ToInt32(val);
                    millisecs = System.Convert.ToInt32((val - secs) * 1000);
                    return new Duration(new TimeSpan(0, 0, 0, secs, millisecs));
                } else if (value.ToStringCultureInvariant() == Duration.Automatic.ToString()) {
                    return Duration.Automatic;
                } else if (value.ToStringCultureInvariant() == Duration.Forever.ToString()) {
                    return Duration.Forever;
                } else {
                    TimeSpan time = TimeSpan.Zero;

                    TimeSpan.TryParse(value.ToStringCultureInvariant(), out time);
                    return new Duration(time);
                }
            } else if (targetType == typeof(RepeatBehavior)) {
                // Order matters here: Forever is checked before the "x" suffix and the number, so
                // its exact text is never parsed as a count or a duration.
                if (value.ToStringCultureInvariant() == RepeatBehavior.Forever.ToString()) {
                    return RepeatBehavior.Forever;
                } else if (value.ToStringCultureInvariant().EndsWith("x")) {
                    // interpret as iteration count
                    double val2 = 0;
                    // "3x" means three iterations. An unparseable prefix leaves val2 at 0, giving
                    // zero iterations, and the sign is dropped because a count cannot be negative.
                    double.TryParse(value.ToStringCultureInvariant().Substring(0, value.ToStringCultureInvariant().Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out val2);
                    return new RepeatBehavior(Math.Abs(val2));                      
                } else if (double.TryParse(value.ToStringCultureInvariant(), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out val)) {
                    // interpret as number of seconds
                    secs = System.Convert.ToInt32(val);                    
                    // return as seconds if nonfractional otherwise interpret fract portion of seconds as milliseconds
                    return new RepeatBehavior(new TimeSpan(0,0,0, secs, System.Convert.ToInt32((val - secs) * 1000)));
                } else {
                    TimeSpan time = TimeSpan.Zero;

                    TimeSpan.TryParse(value.ToStringCultureInvariant(), out time);
                    return new RepeatBehavior(time);
                }                    
            } else { 
                // An untyped target passes the value through unchanged without a warning; both
                // branches return the same thing.
                if (targetType == typeof(object)) {
                    if (value.GetType() == targetType)
                        return value;
                    else
                        return value;
                } else {
                    Trace.TraceWarning("Unexpected targetType (value='" + value.ToString() + "', targetType='" + targetType.ToString() + "')", true);
                    return value;
                }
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
