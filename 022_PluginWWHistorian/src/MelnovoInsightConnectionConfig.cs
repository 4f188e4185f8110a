/*
 * Connection configuration for the Melnovo Insight historian: the XmlRoot attribute marks it for
 * XML serialization, and the properties hand the hub the historian type id taken from
 * MelnovoInsightHistorian and WWHistorianThread as the thread to run. InitializeSettings registers
 * a custom setting type and then adds the connection and storage settings with their defaults.
 * Copy and the typed CopyFrom both funnel into the base class's CopyFrom, and Equals also defers
 * to the base, so this class adds no state of its own to copying or comparison.
 */
using System;
using Valrotia.Historian;

using ElleLix;

namespace Plugin_WWHistorian
{
    [System.Xml.Serialization.XmlRoot]
    [Valrotia.Historian.HistorianConnectionAttribute(Id = "MelnovoInsightConnectionConfig", LicenseKey = "AHI")]
    public class MelnovoInsightConnectionConfig : HistorianConnection, Valrotia.IConnectionConfig<MelnovoInsightConnectionConfig, Valrotia.DataPoint>
    {
        public override string HistorianType
        {
            get { return Valrotia.Historian.Historian.GetHistorianTypeId(typeof(MelnovoInsightHistorian)); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override Type ThreadType
        {
            get { return typeof(WWHistorianThread); }
        }

        public MelnovoInsightConnectionConfig()
        {
        }

        public override void InitializeSettings()
        {
            // The Settings object is held in a local before base.InitializeSettings runs, and
            // every property below is added through that reference.
            HistorianSettings settings = Settings;

            base.InitializeSettings();

            string headerSettings = _("Connection Settings");

            // The converter turns a null value into null and any other value into its ToString()
            // text; the registered name is the same type name the ConnectionKey property declares
            // below.
            Valrotia.SettingType.Add("MelnovoInsightConnectionKey",
                (prop, value) => { if (value == null) return null; return value.ToString(); }, null);

            // ConnectionKey uses the "MelnovoInsightConnectionKey" type so the panel can pick its
            // editor template by that name.
            settings.AddProperty(new Valrotia.SettingsProperty("ConnectionKey", null,
                _("Connection key"), "MelnovoInsightConnectionKey", "", headerSettings, 10, "", null));
            settings.AddString("MelnovoInsightApiKey",
                _("API bearer key (for queries)"), headerSettings, 11, "");
            settings.AddString("MelnovoInsightDataSource",
                _("Melnovo Insight data source name"), headerSettings, 12, "");
            settings.AddString("MelnovoInsightBaseUrl",
                _("Melnovo Insight service address"), headerSettings, 13, @"https://online.wonderware.com");

            headerSettings = _("Storage Settings");

            settings.AddEnum("StorageType",
                _("Storage type"), typeof(HistorianStorageType), headerSettings, 10,
                (HistorianStorageType)2);
            // Defaults are 15 minutes for the minimum store-and-forward duration and 4096 MB of
            // free disk space.
            settings.AddInteger("MinStoreForwardDuration",
                _("Min store and forward duration (minutes)"), headerSettings, 11, 15);
            settings.AddInteger("StoreForwardFreeDiskSpace",
                _("Store and forward free disk space (MB)"), headerSettings, 12, 4096);
            settings.AddFolder("StoreForwardPath",
                _("Store and forward path"), headerSettings, 13, @"{config}\InsightStoreForward");
        }
        
        /// <summary>
        /// CopyFrom fills a new instance, so the returned config is a separate object from this
        /// one.
        /// </summary>
        public override IHistorianConnection Copy()
        {
            MelnovoInsightConnectionConfig copy = new MelnovoInsightConnectionConfig();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// The `as` cast sends the argument to the IHistorianConnection overload; an object that
        /// does not implement that interface arrives there as null.
        /// </summary>
        public void CopyFrom(Valrotia.IConnectionConfig<MelnovoInsightConnectionConfig, Valrotia.DataPoint> iother)
        {
            CopyFrom(iother as IHistorianConnection);
        }

        /// <summary>
        /// Only HistorianConnection's Equals is used, so equality is whatever the base class
        /// compares.
        /// </summary>
        public bool Equals(MelnovoInsightConnectionConfig other)
        {
            return base.Equals((HistorianConnection)other);
        }
    }
}
