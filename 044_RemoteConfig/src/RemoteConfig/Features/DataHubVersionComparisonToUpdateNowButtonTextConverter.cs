/*
 * Maps the sign of an integer version comparison to translated button text: zero gives re-install,
 * a negative value gives update, and a positive one gives revert, so 7 yields "Revert Now". Values
 * that are not ints yield null, and ConvertBack always throws.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Windows.Data;

namespace RemoteConfig.Features
{
    public class DataHubVersionComparisonToUpdateNowButtonTextConverter : IValueConverter
    {
        string _(string text) => RemoteConfig.UiConfig.TranslateString(text, "application");

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int ver)
                switch (Math.Sign(ver))
                {
                    case 0: return _("Re-install Now");
                    case -1: return _("Update Now");
                    case 1: return _("Revert Now");
                }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
