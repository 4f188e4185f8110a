/*
 * Returns the ProductName from the About feature's DataHub configuration and ignores the bound
 * value. A non-empty name is cached; while it is null or empty, every call repeats the lookup.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RemoteConfig
{
    public class ProductNameConverter : IValueConverter
    {
        private string m_ProductName;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (String.IsNullOrEmpty(m_ProductName))
            {
                // dynamic resolves ProductName at run time; if the About feature is missing, the
                // ?. chain yields null.
                dynamic config = RemoteConfig.UiConfig.Current.GetFeatureInstance("About")?.DataHubConfiguration;
                m_ProductName = config?.ProductName;
            }
            return m_ProductName;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
