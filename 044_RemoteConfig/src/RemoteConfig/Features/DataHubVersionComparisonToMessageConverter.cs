/*
 * Turns an integer version comparison into a translated status message for WPF bindings. Only the
 * sign of the value matters, so -3 and -1 both give the "newer version is available" text. Any
 * value that is not an int, including null, yields null, and converting back throws
 * NotSupportedException.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Windows.Data;

namespace RemoteConfig.Features
{
    public class DataHubVersionComparisonToMessageConverter : IValueConverter
    {
        string _ (string text) => RemoteConfig.UiConfig.TranslateString(text, "application");

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int ver)
                switch (Math.Sign(ver))
                {
                    case 0: return _("Installed version is current");
                    case -1: return _("Newer version is available");
                    case 1: return _("Installed version is newer than available version");
                }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotSupportedException();

    }
}
