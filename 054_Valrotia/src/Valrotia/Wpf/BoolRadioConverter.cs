/*
 * Maps a bool onto a radio button: Convert shows the value, flipped when Inverse is set, and
 * ConvertBack answers only for a checked button, returning true, or false when Inverse is set.
 */
using System;
using System.Windows.Data;

namespace Valrotia.Wpf
{
    public class BoolRadioConverter : IValueConverter
    {
        public bool Inverse { get; set; }

        public object Convert(object value, Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            bool b = (bool)value;
            return this.Inverse ? !b : b;
        }

        public object ConvertBack(object value, Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
        {
            bool b = (bool)value;
            if (!b)
                return null;
            return !this.Inverse;
        }
    }
}
