/*
 * Holds the configuration types for the tunnel historian. TunnelHistorianConfig keeps the
 * connection list and an enabled flag. TunnelHistorianConnectionConfig describes a push
 * connection; it is bound to TunnelHistorian and TunnelHistorianThread and adds tunnel settings on
 * top of the base settings, without ReadOnly. Two subclasses bind to the pull and pull-responder
 * historians and add forwarding settings. They also carry runtime-only fields that XML
 * serialization skips and that their CopyFrom overrides carry across.
 */
using Valrotia.Historian;
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using System.ComponentModel;
using Valrotia;
using Plugin_GeneralHistorian;
using Plugin_TunnelHistorian.Historian;

namespace Plugin_TunnelHistorian
{
    /// <summary>
    /// A new instance starts with an empty connection list and is enabled.
    /// </summary>
    [XmlRoot]
    public class TunnelHistorianConfig : ConnectorConfigImpl<TunnelHistorianConnectionConfig, DataPoint>, INotifyPropertyChanged, IEquatable<TunnelHistorianConfig>
    {
        public TunnelHistorianConfig()
        {
            this.Connections = new ObservableCollection<TunnelHistorianConnectionConfig>();
            this.IsEnabled = true;
        }

        #region IEquatable<TunnelHistorianConfig> Members

        /// <summary>
        /// Equality needs the same enabled flag and the same connections in the same order.
        /// SequenceEqual compares pairs with the connection's IEquatable Equals, so a reordered
        /// list is unequal.
        /// </summary>
        public bool Equals(TunnelHistorianConfig other)
        {
            return (this.IsEnabled == other.IsEnabled &&
                    this.Connections.SequenceEqual(other.Connections));
        }

        #endregion
    }

    [XmlRoot]
    [HistorianConnection(Id = "TunnelHistorianConnectionConfig", LicenseKey = "MIR")]
    public class TunnelHistorianConnectionConfig : HistorianConnection, IConnectionConfig<TunnelHistorianConnectionConfig, DataPoint>, IEquatable<TunnelHistorianConnectionConfig>, INotifyPropertyChanged
    {
        /// <summary>
        /// The type id of TunnelHistorian ties this config to the push historian.
        /// </summary>
        public override string HistorianType
        {
            get
            {
                return Valrotia.Historian.Historian.GetHistorianTypeId(typeof(TunnelHistorian));
            }
        }

        /// <summary>
        /// XmlIgnore keeps the thread type out of the serialized config.
        /// </summary>
        [XmlIgnore]
        public override Type ThreadType => typeof(TunnelHistorianThread);

        /// <summary>
        /// Each new config gets its own Id and starts enabled.
        /// </summary>
        public TunnelHistorianConnectionConfig()
        {
            Id = Guid.NewGuid();
            IsEnabled = true;
        }

        /// <summary>
        /// Base settings come first, and then the tunnel entries are placed at order 11 and 12
        /// under "Connection Settings". The "TunnelLabelKey" editor type is registered by
        /// TunnelHistorianMain with a string converter and the DataTemplates template.
        /// </summary>
        public override void InitializeSettings()
        {
            var settings = Settings;
            this.InitializeBaseSettings();

            // Adding a tunnel setting in either push or pull
            settings.AddProperty(
                new Valrotia.SettingsProperty("TunnelLabel",
                null,
                _("Tunnel connection name"),
                    "TunnelLabelKey",
                "",
                _("Connection Settings"),
                11,
                "",
                null));

            // Unlike the pull configs, the remote historian label here is added as an identifier.
            settings.AddIdentifier("RemoteHistorian", _("Remote historian label"), _("Connection Settings"), 12, "");
        }


        /// <summary>
        /// Calling base.InitializeSettings directly runs HistorianConnection's version rather than
        /// the virtual override. Because of this, subclasses that call this helper get the base
        /// settings without this class's push entries. ReadOnly is then removed from whatever the
        /// base added.
        /// </summary>
        protected void InitializeBaseSettings()
        {
            base.InitializeSettings();
            // Required write only connection
            Settings.RemoveProperty("ReadOnly");
        }

        /// <summary>
        /// The cast selects the IHistorianConnection overload of the base copy.
        /// </summary>
        public void CopyFrom(TunnelHistorianConnectionConfig other)
        {
            base.CopyFrom((IHistorianConnection)other);
        }

        /// <summary>
        /// "new" hides the inherited member, and the call goes to the same base copy.
        /// </summary>
        public new void CopyFrom(IConnectionConfig<TunnelHistorianConnectionConfig, DataPoint> other)
        {
            base.CopyFrom((IHistorianConnection)other);
        }

        #region IEquatable<TunnelHistorianConnectionConfig> Members

        /// <summary>
        /// Only the base equality is applied; this class adds no fields to compare.
        /// </summary>
        public bool Equals(TunnelHistorianConnectionConfig other)
        {
            return base.Equals((HistorianConnection)other);
        }

        #endregion
    }
    /// <summary>
    /// The pull variant reports WriteOnly and maps to TunnelPullHistorian. Its settings add a
    /// forwarding strategy, a client id and a reset control under "Remote System".
    /// </summary>
    [HistorianConnection(Id = "TunnelPullHistorianConnectionConfig", LicenseKey = "MIR")]
    public class TunnelPullHistorianConnectionConfig : TunnelHistorianConnectionConfig
    {

        public override HistorianConnectionFlags ConnectionFlags
        {
            get
            {
                return HistorianConnectionFlags.WriteOnly;
            }
        }

        public override string HistorianType
        {
            get
            {
                return Valrotia.Historian.Historian.GetHistorianTypeId(typeof(TunnelPullHistorian));
            }
        }


        // Non serialized
        [XmlIgnore]
        public DataHubCommandSender Sender;
        /// <summary>
        /// Like Sender, Args is kept out of XML; both are carried only at runtime and moved by
        /// CopyFrom.
        /// </summary>
        [XmlIgnore]
        public string[] Args;

        public override void InitializeSettings()
        {
            var settings = Settings;

            // Preserve is called on the three forwarding keys before the base settings are rebuilt
            // and re-added below.
            settings.Preserve("ForwardingStrategy");
            settings.Preserve("ForwardingId");
            settings.Preserve("ResetToId");

            this.InitializeBaseSettings();

            // Adding a tunnel setting in either push or pull
            settings.AddProperty(
                new Valrotia.SettingsProperty("TunnelLabel",
                null,
                _("Tunnel connection name"),
                    "TunnelLabelKey",
                "",
                _("Connection Settings"),
                11,
                "",
                null));

            // Here the RemoteHistorian key uses the HistorianKey editor and is labelled as the
            // local historian.
            settings.AddProperty(
                new Valrotia.SettingsProperty("RemoteHistorian",
                "",
                _("Local historian label"),
                    "HistorianKey",
                "",
                _("Connection Settings"),
                12,
                "",
                null));

            settings.AddString("ForwardingStrategy", _("Remote forwarding strategy"), _("Remote System"), 22, "");
            // The default is a fresh GUID, so each newly initialized config gets a distinct
            // forwarding client id.
            settings.AddString("ForwardingId", _("Unique forwarding client ID"), _("Remote System"), 23, Guid.NewGuid().ToString());
            // ResetToId uses the ResetControlKey editor.
            settings.AddProperty(
           new Valrotia.SettingsProperty("ResetToId",
               null,
               _("Override read location"),
                   "ResetControlKey",
               "",
               _("Remote System"),
               24,
               "",
               null));

        }

        public override IHistorianConnection Copy()
        {
            // The cast picks the IHistorianConnection overload; the virtual CopyFrom
            // below then also copies Sender and Args.
            var result = new TunnelPullHistorianConnectionConfig();
            result.CopyFrom((IHistorianConnection)this);
            return result;
        }

        /// <summary>
        /// The base copy runs first. The runtime fields are taken only when other is also a pull
        /// config; otherwise they keep their current values. Sender and Args are copied as
        /// references, so both configs share the same array.
        /// </summary>
        public override void CopyFrom(IHistorianConnection other)
        {
            var otherConfig = other as TunnelPullHistorianConnectionConfig;
            base.CopyFrom(other);
            if (otherConfig != null)
            {
                this.Sender = otherConfig.Sender;
                this.Args = otherConfig.Args;
            }
        }
    }
    /// <summary>
    /// The responder variant maps to TunnelPullResponderHistorian. TunnelHistorianMain fills its
    /// runtime-only fields from a HistorianStartTunnel command rather than from stored settings.
    /// </summary>
    [HistorianConnection(Id = "TunnelPullResponderHistorianConnectionConfig", LicenseKey = "MIR")]
    public class TunnelPullResponderHistorianConnectionConfig : TunnelHistorianConnectionConfig
    {
        // Non serialized
        [XmlIgnore]
        public DataHubCommandSender  Sender;
        [XmlIgnore]
        public string[] Args;
        [XmlIgnore]
        public string ForwardingClientId;
        /// <summary>
        /// Unlike the ForwardingStrategy setting, this field and its siblings are plain runtime
        /// values; TunnelHistorianPullThread copies them into Settings.
        /// </summary>
        [XmlIgnore]
        public string ForwardingStrategy;
        [XmlIgnore]
        public string ResetLocation;
        [XmlIgnore]
        public string DestinationLabel;

        public override string HistorianType
        {
            get
            {
                return Valrotia.Historian.Historian.GetHistorianTypeId(typeof(TunnelPullResponderHistorian));
            }
        }

        /// <summary>
        /// Same settings as the pull config, minus the Preserve calls.
        /// </summary>
        public override void InitializeSettings()
        {
            var settings = Settings;
            this.InitializeBaseSettings();

            // Adding a tunnel setting in either push or pull
            settings.AddProperty(
                new Valrotia.SettingsProperty("TunnelLabel",
                null,
                _("Tunnel connection name"),
                    "TunnelLabelKey",
                "",
                _("Connection Settings"),
                11,
                "",
                null));

            settings.AddProperty(
                new Valrotia.SettingsProperty("RemoteHistorian",
                "",
                _("Local historian label"),
                    "HistorianKey",
                "",
                _("Connection Settings"),
                12,
                "",
                null));

            settings.AddString("ForwardingStrategy", _("Remote forwarding strategy"), _("Remote System"), 22, "");
            settings.AddString("ForwardingId", _("Unique forwarding client ID"), _("Remote System"), 23, Guid.NewGuid().ToString());
            settings.AddProperty(
           new Valrotia.SettingsProperty("ResetToId",
               null,
               _("Override read location"),
                   "ResetControlKey",
               "",
               _("Remote System"),
               24,
               "",
               null));

        }

        /// <summary>
        /// Copies all six runtime-only fields when other is a responder config; array and sender
        /// references are shared, not cloned.
        /// </summary>
        public override void CopyFrom(IHistorianConnection other)
        {
            var otherConfig = other as TunnelPullResponderHistorianConnectionConfig;
            base.CopyFrom(other);
            if (otherConfig != null)
            {
                this.Sender = otherConfig.Sender;
                this.Args = otherConfig.Args;
                this.ForwardingClientId = otherConfig.ForwardingClientId;
                this.ForwardingStrategy = otherConfig.ForwardingStrategy;
                this.ResetLocation = otherConfig.ResetLocation;
                this.DestinationLabel = otherConfig.DestinationLabel;
            }
        }
    }
}
