/*
 * Reports whether a value holds a usable reset point: true for text that parses as a non-negative
 * whole number or as a date and time, and false otherwise, including for null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;


namespace Plugin_GeneralHistorian
{
    public class NumericIdToBoolConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long id = -1;
            DateTime skipToTime = new DateTime();

            if (value != null)
            {
                string inString = value.ToString();
                // For example, "42" gives true through the number test, while an empty string
                // fails both tests and gives false.
                if (long.TryParse(inString, out id) && id >= 0)
                {
                    return true;
                }
                else if (DateTime.TryParse(inString, out skipToTime)) {
                    return true;
                }
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

}
