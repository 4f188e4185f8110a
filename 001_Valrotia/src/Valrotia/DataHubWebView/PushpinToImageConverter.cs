/*
 * Converts a map pushpin into the image source of the PushpinItem held in its Tag, and supports
 * only the forward direction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using Valrotia.DataHubWebView.Controls;
using WebView.Stubs.Maps.MapControl;
namespace Valrotia.DataHubWebView
{
    public class PushpinToImageConverter : IValueConverter 
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Pushpin)
            {
                // A null Tag, or a Tag that is not a PushpinItem, becomes null through the as
                // cast, so the converter returns null.
                PushpinItem pushpinItem = ((value as Pushpin).Tag) as PushpinItem;
                if (pushpinItem == null)
                    return null;
                else
                    return pushpinItem.ImageSource;
            }
            // Any value that is not a Pushpin, including null, gives null rather than an error.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
