using System.Collections.ObjectModel;
using System.Linq;
using Valrotia.NancyApi.Model;

namespace RemoteConfig
{
    /// <summary>
    /// Convenience extension methods for the DataHub settings list
    /// </summary>
    public static class CollectionExtension
    {
        /// <summary>
        /// Return the string from the specified setting
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetString(this ObservableCollection<SettingsProperty> collection, string name)
        {
            string value = null;
            // Names match exactly, including case. With duplicate names, only the first entry is
            // read.
            var settings = collection.FirstOrDefault(p => p.Name == name);
            if (settings != null)
            {
                // The result is null both when the setting is missing and when its value is null.
                value = settings.Value;
            }
            return value;
        }

        /// <summary>
        /// Update the value of the specified setting.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="value"></param>
        public static void Set(this ObservableCollection<SettingsProperty> collection, string name, object value)
        {
            // Only the first entry with the name is updated. A missing name throws instead of
            // adding a new setting.
            var setting = collection.FirstOrDefault(p => p.Name == name);
            if (setting != null)
            {
                setting.SetValue(value);
            }
            else
            {
                throw new System.ArgumentOutOfRangeException("SettingsList contains no property named '" + name + "'");
            }
        }
    }
}
