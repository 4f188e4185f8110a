/*
 * A one-way WPF converter that ignores its input and returns the labels of the "Tunnel" feature's
 * master connections, in their stored order. When the application config, the feature or its
 * configuration is missing, or the configuration is not a TcpConfiguration, it returns an empty
 * list, so bound lists show no names instead of failing. ConvertBack always throws.
 */
namespace RemoteConfig.GeneralHistorian {
    using Valrotia.NancyApi.Model;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    /// <summary>
    /// Convert a list of integers corresponding to master connections to a list of strings representing their names
    /// </summary>
    public class TunnelNameConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            List<string> masterList = null;
            TcpConfiguration tunnel = UiConfig.Current?.GetFeatureInstance("Tunnel")?.DataHubConfiguration as TcpConfiguration;
            if (tunnel == null) {
                masterList = new List<string>();
            } else {
                masterList = tunnel.MasterConnections.Select((x) => x.Label).ToList();
            }
            return masterList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
