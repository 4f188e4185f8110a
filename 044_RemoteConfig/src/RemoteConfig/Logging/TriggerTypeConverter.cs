/*
 * Converts between a string and a bool by comparing the string with the converter parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RemoteConfig.Logging
{
    public class TriggerTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var val = value as string;
            var param = parameter as string;
            // With parameter "ValueTrigger", the value "ValueTrigger" gives true and any other
            // value gives false.
            return (val == param);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var val = (bool)value;
            var param = parameter as string;
            // Unchecking returns UnsetValue, so the source keeps its current string instead of
            // being cleared.
            return val ? param : DependencyProperty.UnsetValue;
        }
    }
}
