/*
 * Chooses the DataTemplate for a historian plugin type by its Id. A template cached on the
 * selector instance is used first. Failing that, a UserControl of the type registered for the Id
 * is created, and the DataTemplate in its resources under the same Id key is taken and cached. In
 * every other case DefaultTemplate is used. The rest of the file holds small helpers: a name
 * indexer over settings properties and two one-way converters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Globalization;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;

namespace RemoteConfig.GeneralHistorian
{


    public class PointSelectorItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// A per-instance cache from plugin Id to a template already pulled from a control's
        /// resources.
        /// </summary>
        public Dictionary<string, DataTemplate> additionalTemplates = new Dictionary<string, DataTemplate>();

        public PointSelectorItemTemplateSelector()
            : base()
        {
            additionalTemplates = new Dictionary<string, DataTemplate>();
        }

        public DataTemplate DefaultTemplate { get; set; }

        /// <summary>
        /// Static, so the Id-to-control-type registry is shared by every selector instance.
        /// </summary>
        public static Dictionary<string, Type> DataTemplateControlTypes = new Dictionary<string, Type>();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var retTemplate = DefaultTemplate;

            try
            {
                // An item that is not a HistorianPluginType becomes null and throws here, as does
                // a null Id. The catch then returns DefaultTemplate.
                if (additionalTemplates.ContainsKey((item as HistorianPluginType).Id))
                {
                    retTemplate = additionalTemplates[(item as HistorianPluginType).Id];
                }
                else if (DataTemplateControlTypes.Keys.Contains((item as HistorianPluginType).Id))
                {
                    // A control is instantiated just to read its resources; a type that is not a
                    // UserControl, or one that fails to construct, leaves DefaultTemplate.
                    var control = Activator.CreateInstance(DataTemplateControlTypes[(item as HistorianPluginType).Id]) as UserControl;

                    if (control != null)
                    {
                        foreach (System.Collections.DictionaryEntry res in control.Resources)
                        {
                            // Needs both a string key equal to the Id and a DataTemplate value. If
                            // none matches, nothing is cached, so the control is created again on
                            // the next call.
                            if (res.Key as string == (item as HistorianPluginType).Id && res.Value is DataTemplate)
                            {
                                retTemplate = res.Value as DataTemplate;
                                additionalTemplates.Add((item as HistorianPluginType).Id, res.Value as DataTemplate);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return retTemplate;
        }
    }

    public class SettingsList
    {
        public ObservableCollection<SettingsProperty> Properties { get; set; }

        public SettingsList(ObservableCollection<SettingsProperty> props)
        {
            Properties = props;
        }

        public SettingsProperty this[string name]
        {
            // Returns the first property with that exact name, or null when there is none or
            // Properties is null.
            get { return Properties?.FirstOrDefault(p => p.Name == name); }
        }
    }

    public class StringNotEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True only for a string with at least one non-whitespace character; null or
            // non-string values give false.
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so this converter supports one-way bindings only.
            throw new NotImplementedException();
        }
    }

    public class AlternativeNameConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects the data point view model first and the DataHubDataControl second; a missing
            // or wrongly typed value gives null.
            var datapoint = values.Length > 0 ? values[0] as Valrotia.DataHubAPI.DataPointViewModel : null;
            var datahub = values.Length > 1 ? values[1] as DataHubDataControl : null;

            string retVal = null;

            if (datapoint != null && datahub != null)
            {
                // Takes the first name returned by the mapping request; it is null when the
                // request returns null or an empty sequence.
                retVal = datahub.FireNameMappingRequired(datapoint)?.FirstOrDefault();
            }

            return retVal;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Throws, so the multi-binding must be one-way.
            throw new NotImplementedException();
        }

    }


    public static class HistorianSettingsExtension
    {

        public static SettingsProperty GetProperty(this HistorianSettings historianSettings, string index)
        {
            return null;
        }
    }
}
