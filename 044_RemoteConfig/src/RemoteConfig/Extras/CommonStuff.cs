/*
 * Registers named, typed settings on a forwarding strategy or on historian settings, adding or
 * updating by setting name. Each typed helper builds a SettingsProperty with a type tag, then
 * hands it to AddProperty; for non-string types the value text comes from SettingType.ToString.
 * AddProperty either appends the property or refreshes the metadata of the one that already has
 * that name, and it leaves that one's current Value untouched. So running InitializeSettings again
 * keeps values that were already set.
 */
using System;
using System.Linq;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Extras {
    static public class ForwardingStrategyExtension {
        /// <summary>
        /// Declares the four transfer settings with sort orders 1, 2, 4 and 10. Each goes through
        /// AddProperty, so running this on a strategy that already has them only refreshes labels,
        /// ordering and types.
        /// </summary>
        static public void InitializeSettings(this ForwardingStrategy strategy) {
            strategy.AddString("Label", "Strategy label", "Transfer", 1, "");
            // Built directly rather than through a typed helper because it needs the HistorianKey
            // type tag and an AspPropertyData object, which the helpers do not supply.
            strategy.AddProperty(new SettingsProperty("HistoryLabel", "Transfer", 2, "", "Local historian label", "", new AspPropertyData(), "HistorianKey",null,null));
            strategy.AddInteger("ChunkSize", "Maximum values per message", "Transfer", 4, 1000);
            strategy.AddBoolean("NoAck", "Do not require acknowledgement", "Transfer", 10, false);
        }
        static public bool AddString(this ForwardingStrategy strategy, string name, string label, string category, int sortOrder, string value) {
            SettingsProperty prop = new SettingsProperty(name, category, sortOrder, null, label, value, null, "String", string.Empty, null);
            return AddProperty(strategy, prop);
        }
        static public bool AddInteger(this ForwardingStrategy strategy, string name, string label, string category, int sortOrder, long value) {
            SettingsProperty prop = new SettingsProperty(name, category, sortOrder, null, label, string.Empty, null, "Integer", string.Empty, null);
            // The value is converted only after the property exists, because SettingType.ToString
            // takes the property itself as well as the number.
            prop.Value = SettingType.ToString(prop, value);
            return AddProperty(strategy, prop);
        }
        static public bool AddBoolean(this ForwardingStrategy strategy, string name, string label, string category, int sortOrder, bool value) {
            SettingsProperty prop = new SettingsProperty(name, category, sortOrder, null, label, string.Empty, null, "Boolean", string.Empty, null);
            prop.Value = SettingType.ToString(prop, value);
            return AddProperty(strategy, prop);
        }
        /// <summary>
        /// Returns true only when the name was new. On a match it copies over category, enum type,
        /// label, placeholder, sort order, type and data, but not Value, so an existing value
        /// survives a re-declaration even when the passed default differs.
        /// </summary>
        static public bool AddProperty(this ForwardingStrategy strategy, SettingsProperty prop) {
            bool Added = false;
            SettingsProperty Prop = strategy.FindProperty(prop.Name);
            if (Prop == null) {
                strategy.Settings.Add(prop);
                Added = true;
            } else {
                Prop.Category = prop.Category;
                Prop.EnumType = prop.EnumType;
                Prop.Label = prop.Label;
                Prop.Placeholder = prop.Placeholder;
                Prop.SortOrder = prop.SortOrder;
                Prop.Type = prop.Type;
                Prop.Data = prop.Data;
            }

            return Added;
        }

        static public SettingsProperty FindProperty(this ForwardingStrategy strategy, string name) {
            // Uses an exact, case-sensitive name match and returns the first setting with that
            // name, or null when none has it.
            return strategy.Settings.FirstOrDefault(x => x.Name == name);
        }
    }


    static public class HistorianSettingsExtension {
        static public bool AddString(this HistorianSettings Settings, string name, string label, string category, int sortOrder, string value) {
            SettingsProperty prop = new SettingsProperty(name, category, sortOrder, null, label, value, null, "String", string.Empty, null);
            return AddProperty(Settings, prop);
        }
        static public bool AddInteger(this HistorianSettings Settings, string name, string label, string category, int sortOrder, long value) {
            SettingsProperty prop = new SettingsProperty(name, category, sortOrder, null, label, string.Empty, null, "Integer", string.Empty, null);
            prop.Value = SettingType.ToString(prop, value);
            return AddProperty(Settings, prop);
        }
        /// <summary>
        /// Uses the same add-or-update rule as the strategy version, applied to the Properties
        /// list: true only when appended, otherwise the metadata is refreshed and the existing
        /// Value is kept.
        /// </summary>
        static public bool AddProperty(this HistorianSettings Settings, SettingsProperty prop) {
            bool Added = false;
            SettingsProperty Prop = Settings.Properties.FirstOrDefault(p => p.Name == prop.Name);
            if (Prop == null) {
                Settings.Properties.Add(prop);
                Added = true;
            } else {
                Prop.Category = prop.Category;
                Prop.EnumType = prop.EnumType;
                Prop.Label = prop.Label;
                Prop.Placeholder = prop.Placeholder;
                Prop.SortOrder = prop.SortOrder;
                Prop.Type = prop.Type;
                Prop.Data = prop.Data;
            }

            return Added;
        }



        static public SettingsProperty GetProperty(this HistorianSettings settings, string name) {
            return settings.Properties.FirstOrDefault(p => p.Name == name);
        }
    }
}
