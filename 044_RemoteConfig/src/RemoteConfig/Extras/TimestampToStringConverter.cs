/*
 * Turns a bound double holding an OLE Automation date into display text. The value is read as UTC,
 * converted to local time and formatted as month abbreviation, day, and 24-hour time with
 * milliseconds. A non-double value throws at the cast, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RemoteConfig.Extras
{
    public class TimestampToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DateTime.SpecifyKind(DateTime.FromOADate((double)value), DateTimeKind.Utc)
                .ToLocalTime().ToString("MMM-dd HH:mm:ss.fff");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IValueConverter Members
    }
}
