/*
 * Turns an ODBCPointSet into one comma-separated line of its point names for display. Any other
 * value gives an empty string.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace RemoteConfig.Logging
{
    public class PointSetNamesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ODBCPointSet pSet)
                return string.Join(", ",
                    pSet.ODBCPoints.Select(x => x.Name).Where(x => !string.IsNullOrEmpty(x) && x[0] != '<').Distinct()
                        .ToArray());

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
