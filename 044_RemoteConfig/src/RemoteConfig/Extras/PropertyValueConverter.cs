/*
 * One-way WPF converter that finds the settings property whose name is the converter parameter and
 * returns its value string for display.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Extras
{
    public class PropertyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var settings = "";
            if (value != null)
            {
                // A null value gives the empty string. A value that isn't this collection type, or
                // has no matching name, gives null instead.
                var item = (value as ObservableCollection<SettingsProperty>)?
                    .FirstOrDefault(x => x.Name == (string)parameter);
                settings = item?.Value;
            }

            return settings;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
