/*
 * Maps a bool to Visible or Collapsed for WPF bindings and maps a visibility back to a bool; a
 * value that is not a bool shows the element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.Globalization;

namespace Valrotia.DataHubWebView.Controls.Helpers
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a bool, null included, yields Visible, so an unset binding
            // leaves the element shown.
            if (value is bool)
            {
                return (bool)value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
            return System.Windows.Visibility.Visible;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null maps to false. A Visibility value is compared directly; any other non-null value
            // is cast to UIElement.
            if (value == null)
                return false;

            // Hidden, like Collapsed, maps back to false because only Visible counts as true.
            if (value is System.Windows.Visibility)
                return (System.Windows.Visibility)value == System.Windows.Visibility.Visible;

            return (value as UIElement).Visibility == System.Windows.Visibility.Visible;
        }
    }
}
