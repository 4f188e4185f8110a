/*
 * One-way WPF converter that lists labels of the connections in a GeneralHistorianConfiguration,
 * taken from a SettingsEditor's UserData, keeping only those whose historian type is a forwarding
 * source. A non-editor value or missing configuration gives an empty list; ConvertBack throws.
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
    public class HistorianListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<string> connections = null;
            GeneralHistorianConfiguration config = (value as SettingsEditor)?.UserData as GeneralHistorianConfiguration;
            if (config == null)
            {
                connections = new List<string>();
            }
            else
            {
                // The null-conditional access compared with true drops connections whose
                // HistorianType is null as well as those not marked as a forwarding source.
                connections = config.Connections.Where(x => x.HistorianType?.IsForwardingSource == true).Select(x => x.Label).ToList();
            }
            return connections;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
