using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView {
    /// <summary>
    /// A type converter for RepeatBehavior without a timespan.
    /// </summary>
    public class RepeatBehaviorNoTimespanEditorTypeConverter : IValueConverter {                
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
            // The initial 1 is overwritten even when parsing fails, because TryParse sets its out
            // value to 0 on failure.
            double val = 1;

            culture = (culture == null) ? CultureInfo.InvariantCulture : culture;
            targetType = ConverterHelper.GetTrueTargetType(this, targetType, value, parameter);

            // Unlike the duration converter, null stays null instead of becoming Forever.
            if (value == null)
                return value;

            // String targets get the invariant text form so it round-trips with the parsing below.
            if (targetType == typeof(string)) {
                return value.ToStringCultureInvariant();
            } else if (targetType == typeof(RepeatBehavior)) {
                if (value.ToStringCultureInvariant() == RepeatBehavior.Forever.ToString()) {
                    return RepeatBehavior.Forever;
                } else if (value.ToStringCultureInvariant().EndsWith("x")) {
                    // interpret as iteration count
                    double val2 = 0;
                    // "2.5x" gives 2.5 iterations; fractional counts are allowed, and the sign is
                    // dropped.
                    double.TryParse(value.ToStringCultureInvariant().Substring(0, value.ToStringCultureInvariant().Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out val2);
                    return new RepeatBehavior(Math.Abs(val2));
                } else {                    
                    // Without the "x" suffix, the whole text is still read as an iteration count,
                    // never as a time span. Unparseable text gives 0 iterations.
                    double.TryParse(value.ToStringCultureInvariant(), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out val);
                    return new RepeatBehavior(Math.Abs(val));
                }
            
            } else {
                // An untyped target returns the value without a warning only when the value is
                // exactly of type object; anything else is logged before being passed through.
                if (targetType == typeof(object)) {
                    if (value.GetType() == targetType)
                        return value;
                } 
                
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
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return Convert(value, targetType, parameter, culture);
        }

        #endregion
    }
}
