using Valrotia.NancyApi.Model;
using System;
using System.Linq;

namespace RemoteConfig
{
    public static class SettingsPropertyExtensions
    {

        public static object GetEnumValue(this SettingsProperty prop)
        {
            return GetEnumValue(prop, prop.Value);
        }
        /// <summary>
        /// Returns the name only when it is one of the property's enum values. Empty names, a null
        /// EnumValues list, or names not in it give null.
        /// </summary>
        public static object GetEnumValue(this SettingsProperty prop, string name)
        {
            // Return the value as is, if it exists in the enum names collection.
            // Either it's valid to begin with (most likely) or the value was passed in and it's not valid.
            if (!string.IsNullOrEmpty(name) && prop.EnumValues != null && prop.EnumValues.Contains(name))
            {
                return name;
            }
            return null;
        }

        public static void SetValue(this SettingsProperty prop, object value)
        {
            // Stored as the string that SettingType.ToString produces for this property.
            prop.Value = SettingType.ToString(prop, value);
        }
    }
}
