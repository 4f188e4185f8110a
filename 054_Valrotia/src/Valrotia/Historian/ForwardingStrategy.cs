/*
 * Holds one forwarding strategy's configuration in a SettingsList and exposes typed, read-only
 * views of its entries, such as the label, chunk size and acknowledgement flag. Every view reads
 * straight from Settings, so assigning a new list raises change notifications for all of them as
 * well as for Settings itself. InitializeSettings must run on a fresh instance to register the
 * Transfer entries before the views have anything to read. Equality looks only at the settings,
 * and Copy builds a new instance whose settings are filled through CopyFrom.
 */
namespace Valrotia.Historian {
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    #endregion

    //
    // Represents forwarding metadata for a specific forwarding strategy.
    //
    public class ForwardingStrategy : INotifyPropertyChanged, IEquatable<ForwardingStrategy> {
        private string providerPluginName;
        private SettingsList settings;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Label => Settings.GetString("Label");
        public string HistoryLabel => Settings.GetString("HistoryLabel");
        public int ChunkSize => (int)Settings.GetInt("ChunkSize");
        public string ChunkQuery => Settings.GetString("ChunkQuery");
        public int UseCount => (int)Settings.GetInt("UseCount");
        public bool NoAck => Settings.GetBool("NoAck");

        //
        // Then name of the provider plugin that can service the strategy
        // configuration.
        //
        [XmlIgnore]
        public string ProviderPluginName {
            get {
                return providerPluginName;
            } set {
                // Ordinal comparison, so a value differing only in case still counts as a change,
                // while re-assigning the same string raises no event.
                if (String.Equals(providerPluginName, value, StringComparison.Ordinal)) return;
                providerPluginName = value;
                OnPropertyChanged("ProviderPluginName");
            }
        }

        //
        // Connection Settings
        //
        public SettingsList Settings {
            get {
                return settings;
            } set {
                // Object.Equals checks reference, then null, then SettingsList equality, so an
                // equal but distinct list is not stored and raises no events.
                if (Object.Equals(settings, value)) return;
                settings = value;
                // These properties hold no state of their own and any of them may change with the
                // new list, so each is announced.
                OnPropertyChanged("Label");
                OnPropertyChanged("HistoryLabel");
                OnPropertyChanged("ChunkSize");
                OnPropertyChanged("ChunkQuery");
                OnPropertyChanged("UseCount");
                OnPropertyChanged("NoAck");
                OnPropertyChanged("Settings");
            }
        }

        public ForwardingStrategy() {
            // Going through the setter means Settings is never null after construction, but the
            // list holds no entries until InitializeSettings adds them.
            Settings = new SettingsList();
        }

        /// <summary>
        /// Looks the text up through the plugin's main thread under the "generalhistorian" domain;
        /// being virtual, a subclass can supply its own lookup.
        /// </summary>
        public virtual String _(String text) {
            return PluginClass.m_MainThread._("generalhistorian", text);
        }

        public void InitializeSettings() {
            // Historian forwarding configuration
            Settings.AddIdentifier("Label", _("Strategy label"), _("Transfer"), 1, "");
            // HistoryLabel is added as a general SettingsProperty with an "HistorianKey" type name
            // rather than through a typed helper like the other entries.
            Settings.AddProperty(new SettingsProperty("HistoryLabel", "", _("Local historian label"), "HistorianKey", "", _("Transfer"), 2, "", null));
            // ChunkSize starts at 1000 values per message.
            Settings.AddInteger("ChunkSize", _("Maximum values per message"), _("Transfer"), 4, 1000);
            Settings.AddBoolean("NoAck", _("Do not require acknowledgement"), _("Transfer"), 10, false);
        }

        /// <summary>
        /// ProviderPluginName is ignored, so two strategies for different plugins with equal
        /// settings are equal.
        /// </summary>
        public bool Equals(ForwardingStrategy other) {
            return Settings.Equals(other.Settings);
        }

        public void CopyFrom(ForwardingStrategy other) {
            ProviderPluginName = other.ProviderPluginName;
            // Copies into the existing list instead of replacing it, so the Settings setter and
            // its change notifications are not triggered here.
            Settings.CopyFrom(other.Settings);
        }

        public ForwardingStrategy Copy() {
            ForwardingStrategy copy = new ForwardingStrategy();
            copy.CopyFrom(this);
            return copy;
        }

        public virtual void OnPropertyChanged(String propertyName) {
            // Reading the delegate into a local first keeps the null check and the call on the
            // same value if a subscriber detaches in between.
            var handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
