using System;
using System.Windows.Data;

namespace RemoteConfig
{
    /// <summary>
    /// Converts between a timestamp string and a display string. The parameter, when it is a
    /// string, is the output format.
    /// </summary>
    public class IsoTimestampToLocalTimestampConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime ts;
            string format = "G";    // If no format then default to general date/time display
            if (parameter is string)
            {
                format = parameter as string;
            }
            // A string without an offset parses as Unspecified, and ToLocalTime treats Unspecified
            // as UTC. A string with an offset or "Z" parses already converted to local time and is
            // left as is.
            if ((value is string) && DateTime.TryParse(value as string, out ts))
            {
                // Treat the provided datetime as UTC and convert to local
                return ts.ToLocalTime().ToString(format);
            }
            // UnsetValue makes the binding fall back to its FallbackValue or the property default,
            // rather than showing an empty string.
            return System.Windows.DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime ts;
            string format = "O";    // If not format then default to UTC ISO format
            if (parameter is string)
            {
                format = parameter as string;
            }
            if ((value is string) && DateTime.TryParse(value as string, out ts))
            {
                // Treat the provided datetime as local and convert to UTC
                ts = DateTime.SpecifyKind(ts, DateTimeKind.Local);
                // With the default "O" format the result carries a "Z" suffix, so Convert can read
                // it back as UTC.
                return ts.ToUniversalTime().ToString(format);
            }
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
