/*
 * One-way WPF converter that lists the labels of the forwarding strategies held by a
 * GeneralHistorianConfiguration, read from a SettingsEditor's UserData. Any other value, or an
 * editor without such a configuration, yields an empty list, so a bound list shows nothing.
 * ConvertBack throws, so only one-way bindings work.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;

using Valrotia.NancyApi.Model;
using Valrotia.Wpf;

namespace RemoteConfig.GeneralHistorian
{
    public class ForwardingStrategyListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<string> items = null;
            GeneralHistorianConfiguration config = (value as SettingsEditor)?.UserData as GeneralHistorianConfiguration;
            if (config == null)
            {
                items = new List<string>();
            }
            else
            {
                items = config.ForwardingStrategies.Select(x => x.Label).ToList();
            }
            return items;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
