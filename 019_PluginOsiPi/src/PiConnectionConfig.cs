using System;
using System.Xml.Serialization;
using Valrotia;
using Valrotia.Historian;

namespace Plugin_OsiPi
{
    /// <summary>
    /// A collection of settings used for connecting to a Historian
    /// </summary>
    [XmlRootAttribute()]
    [HistorianConnectionAttribute(Id = "PiConnectionConfig", LicenseKey = "PI")]
    public class PiConnectionConfig : Valrotia.Historian.HistorianConnection, IConnectionConfig<PiConnectionConfig, DataPoint>, IEquatable<PiConnectionConfig>
    {

        /// <summary>
        /// The Historian Type, should match the HistorianPluginAttribute.Id for target historian
        /// </summary>
        public override string HistorianType
        {
            // The type id is derived from the PiHistorian class, so renaming or re-attributing
            // that class changes which historian this connection belongs to.
            get { 
                return Valrotia.Historian.Historian.GetHistorianTypeId(typeof(Historian.PiHistorian));
            }
        }

        [XmlIgnore]
        public override Type ThreadType
        {
            get { return typeof(PiThread); }
        }


        /// <summary>
        /// Constructor, initialize defaults
        /// </summary>
        public PiConnectionConfig()
        {
        }

        /// <summary>
        /// Defines the default settings for the Historian
        /// </summary>
        public override void InitializeSettings()
        {
            // Settings is captured before the base call; the base adds the ID and name entries to
            // the same collection before the PI-specific ones below.
            HistorianSettings c = Settings;

            base.InitializeSettings(); //adds ID and name

            c.AddString("Address", _("Base server URL"), _("Connection Settings"), 10, "https://localhost/piwebapi");
            // This category label is not passed through the translation call, unlike the others in
            // the group.
            c.AddString("DataServer", _("Data Server Name"), "Connection Settings", 12, "");
            c.AddString("Username", _("User name"), _("Connection Settings"), 13, "");
            c.AddPassword("Password", _("Password"), _("Connection Settings"), 14, "");
            // Both batch sizes default to 0 and share display order 20 within the group.
            c.AddInteger("MaxPointsPerMessage", _("Max points written per message"), _("Connection Settings"), 20,0);
            c.AddInteger("MaxPointsPerRead", _("Max points read per message"), _("Connection Settings"), 20,0);
            
        }

        /// <summary>
        /// Common interface for creating a clone of the current config
        /// </summary>
        /// <param name="other">The IConnectionConfig that is two be cloned into the current config</param>
        public void CopyFrom(IConnectionConfig<PiConnectionConfig, DataPoint> other)
        {
            // Only base connection state is copied, so any PI fields added to this class later
            // would not be carried into a clone.
            base.CopyFrom(other as IHistorianConnection);
        }

        /// <summary>
        /// Ho to create a clone of the current config
        /// </summary>
        public override IHistorianConnection Copy()
        {
            // Copying goes through CopyFrom, so a clone is a fresh config with the same Id and
            // Settings, which is what Equals compares.
            PiConnectionConfig clone = new PiConnectionConfig();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// How to check for Equality of an object to any other object
        /// </summary>
        public bool Equals(PiConnectionConfig other)
        {
            // Two configs are equal only when both the Id and every setting match; a null argument
            // is never equal.
            return other != null
                && Id.Equals(other.Id)
                && Settings.Equals(other.Settings);
        }
    }
}
