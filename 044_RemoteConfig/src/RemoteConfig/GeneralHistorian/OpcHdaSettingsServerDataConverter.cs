/*
 * Maps an ObservableCollection of ClassicHdaServer to a new collection of their names in the same
 * order. Any other value, including null, returns DependencyProperty.UnsetValue, which makes the
 * binding use its fallback or default value; ConvertBack throws, so the binding is one-way.
 */
namespace RemoteConfig.GeneralHistorian
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Valrotia.NancyApi.Model;

    public class OpcHdaSettingsServerDataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ObservableCollection<ClassicHdaServer> servers = value as ObservableCollection<ClassicHdaServer>;
            if (servers != null)
            {
                ObservableCollection<string> serverNames = new ObservableCollection<string>();
                foreach (var s in servers)
                {
                    serverNames.Add(s.Name);
                }
                return serverNames;
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
