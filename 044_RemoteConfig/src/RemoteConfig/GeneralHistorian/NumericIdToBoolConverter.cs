/*
 * A one-way WPF converter: a value counts as present when its text parses as a non-negative whole
 * number or as a date. For example "42" and "0" give true; null and "abc" give false.
 * DateTime.TryParse uses the current culture, not the culture argument. ConvertBack always throws.
 */
namespace RemoteConfig.GeneralHistorian {
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Convert a numeric ID value (e.g. PluginDbConfigurationID) to a bool isPresent flag
    /// </summary>
    public class NumericIdToBoolConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            long ID = -1;
            DateTime TS = new DateTime();
            if (value != null) {
                string text = value.ToString();
                if (long.TryParse(text, out ID) && ID >= 0) {
                    return true;
                } else if (DateTime.TryParse(text, out TS)) {
                    return true;
                }
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
