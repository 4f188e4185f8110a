/*
 * Describes the historian connection. It reports WWHistorian's type id so that the matching
 * historian is found, names WWHistorianThread as the thread type, and declares the settings that
 * WWHistorian.Initialize reads.
 */
using System;
using System.Xml.Serialization;
using Valrotia;
using Valrotia.Historian;

namespace Plugin_WWHistorian
{
    [XmlRoot]
    [HistorianConnectionAttribute(Id = "WWHistorianConnectionConfig", LicenseKey = "AHI")]
    public class WWHistorianConnectionConfig : HistorianConnection, IConnectionConfig<WWHistorianConnectionConfig, DataPoint>, IEquatable<WWHistorianConnectionConfig>
    {
        /// <summary>
        /// Derived from the WWHistorian type, so it follows that class's attribute id and never
        /// needs a separate update.
        /// </summary>
        public override string HistorianType { get { return Valrotia.Historian.Historian.GetHistorianTypeId(typeof(WWHistorian)); } }

        [XmlIgnore]
        public override Type ThreadType => typeof(WWHistorianThread);

        public WWHistorianConnectionConfig() : base() { }

        public override void InitializeSettings()
        {
            var settings = Settings;

            // Base settings are added before the historian-specific ones.
            base.InitializeSettings();
            // The keys declared here must match the strings that WWHistorian.Initialize and GetTag
            // read exactly; renaming one requires the same change there.
            settings.AddString("Address", _("Server host name"), _("Connection Settings"), 10, "localhost");
            settings.AddInteger("Port", _("Server TCP port"), _("Connection Settings"), 11, 32568);
            settings.AddString("Username", _("User name"), _("Connection Settings"), 12, "");
            settings.AddPassword("Password", _("Password"), _("Connection Settings"), 13, "");
            settings.AddEnum("TransmissionType", _("Transmission type"), typeof(EllelixTransmissionType), _("Storage Settings"), 10, EllelixTransmissionType.Streamed);
            settings.AddEnum("StorageType", _("Storage type"), typeof(ElleLix.HistorianStorageType), _("Storage Settings"), 11, ElleLix.HistorianStorageType.History);
            settings.AddInteger("MinStoreForwardDuration", _("Min store and forward duration (minutes)"), _("Storage Settings"), 12, 15);
            settings.AddInteger("StoreForwardFreeDiskSpace", _("Store and forward free disk space (MB)"), _("Storage Settings"), 13, 4096);
            settings.AddFolder("StoreForwardPath", _("Store and forward path"), _("Storage Settings"), 14, "{config}\\WWStoreForward");
        }

        /// <summary>
        /// Copies through the IHistorianConnection overload so that the base class copy is used.
        /// </summary>
        public override IHistorianConnection Copy()
        {
            var p = new WWHistorianConnectionConfig();
            p.CopyFrom((IHistorianConnection)this);
            return p;
        }

        public void CopyFrom(IConnectionConfig<WWHistorianConnectionConfig, DataPoint> iother)
        {
            // Forwards the interface copy to the same base copy used by Copy.
            CopyFrom(iother as IHistorianConnection);
        }

        public bool Equals(WWHistorianConnectionConfig other)
        {
            return base.Equals(other);
        }
    }
}
