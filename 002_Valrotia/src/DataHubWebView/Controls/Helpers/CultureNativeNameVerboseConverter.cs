/*
 * Turns a CultureInfo into a display label: its native name, followed by its English name in
 * brackets when the two differ.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Valrotia.DataHubWebView.Controls.Helpers
{
    public class CultureNativeNameVerboseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CultureInfo)
            {
                CultureInfo ci = value as CultureInfo;
                // For German this gives "Deutsch  [German]", with two spaces before the bracket;
                // where both names match, only the native name is returned.
                return ci.NativeName + (!ci.NativeName.Equals(ci.EnglishName) ? "  [" + ci.EnglishName + "]" : String.Empty);
            }
            return null;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
