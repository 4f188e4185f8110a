/*
 * Picks the WPF data template for an item: a ConfigurationGroup gets GroupTemplate, and every
 * other item, null included, gets ConfigurationTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig
{
    public class ConfigurationTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ConfigurationTemplate { get; set; }
        public DataTemplate GroupTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ConfigurationGroup)
            {
                return GroupTemplate;
            }
            return ConfigurationTemplate;
        }
    }
}
