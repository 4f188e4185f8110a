/*
 * Value converters for bindings that turn numbers, OLE Automation dates and other objects into
 * display strings, and in some cases parse the text back. Several of them catch formatting or cast
 * failures and return a marker string such as "<error>" instead of throwing. When text can't be
 * read, the number parsers fall back to 0. FormatConverter formats with the binding's culture,
 * while the others always use invariant formats.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;

namespace Valrotia.DataHubWebView.Controls
{
    public class FormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var format = parameter as String;

                // A parameter without braces is treated as a bare format string and wrapped, so
                // "N2" becomes "{0:N2}" and 3.14159 gives "3.14". A parameter that has braces is
                // used as a full composite format.
                if (!String.IsNullOrEmpty(format))
                {
                    if(!format.Contains("{"))
                        format = "{0:" + format + "}";
                    return String.Format(culture, format, value);
                }

                
                // With no parameter, numbers get one decimal place, so 2.46 becomes "2.5", with
                // the decimal separator taken from the culture.
                return String.Format(culture, "{0:0.0}", value);
            }
            catch
            {
                // A malformed composite format ends here, and the value's plain text is shown
                // instead.
                return value.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts double to string and vice-versa (uses numberformatinfo.invariant)
    /// </summary>
    public class DoubleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                    return "<null>";

                // The cast needs a boxed double, so any other type, including int, throws and ends
                // in "<error>".
                if (parameter == null)
                    return ((double)value).ToString(NumberFormatInfo.InvariantInfo);

                return ((double)value).ToString(parameter as string, NumberFormatInfo.InvariantInfo);
            }
            catch
            {
                return "<error>";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TryParse leaves 0 when the text is null or not an invariant number. The Float style
            // allows a sign, a decimal point, an exponent and surrounding spaces, but no thousands
            // separators, so "1,5" gives 0.
            double val = 0.0;
            double.TryParse((string)value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out val);
            return val;
        }
    }

    /// <summary>
    /// Converts double to datetime and vice-versa
    /// </summary>
    public class DoubleToDateStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The number is an OLE Automation date, counted in days from 30 December 1899, so
                // 1.5 becomes noon on 31 December 1899.
                var dt = DateTime.FromOADate((double)value);

                if (parameter == null)
                    return dt.ToString(DateTimeFormatInfo.InvariantInfo);

                return dt.ToString(parameter as string, DateTimeFormatInfo.InvariantInfo);
            }
            catch
            {
                return "<error>";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime val = DateTime.Now;

            // When parsing succeeds, the text becomes an OLE Automation date number; text without
            // a time zone is read as local time.
            if (DateTime.TryParse((string)value, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal, out val))
                return val.ToOADate();

            return val;
        }
    }

  
    /// <summary>
    /// Converts double to string and vice-versa (uses numberformatinfo.invariant)
    /// </summary>
    public class StringToDoubleConverter : IValueConverter
    {
        /// <summary>
        /// Works like DoubleToStringConverter with the directions swapped: ConvertBack formats a
        /// double and Convert parses text, for bindings whose source is text and whose target is a
        /// double.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                    return "<null>";

                if (parameter == null)
                    return ((double)value).ToString(NumberFormatInfo.InvariantInfo);

                return ((double)value).ToString(parameter as string, NumberFormatInfo.InvariantInfo);
            }
            catch
            {
                return "<error>";
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double val = 0.0;
            double.TryParse((string)value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out val);
            return val;
        }
    }

    public class ObjectToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (parameter == null)
                    return value.ToString();
                else if (value is int)
                    return ((int)value).ToString(parameter as string, NumberFormatInfo.InvariantInfo);
                else if (value is double)
                    return ((double)value).ToString(parameter as string, NumberFormatInfo.InvariantInfo);
                else if (value is float)
                    return ((float)value).ToString(parameter as string, NumberFormatInfo.InvariantInfo);
                else
                    return value.ToString();
            }
            else
                return "<null>";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Passes the value back unchanged, with no parsing.
            return value;
        }
    }
}
