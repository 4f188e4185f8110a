/*
 * Holds the settings for one Kinesis historian connection, and its type ids link it to
 * KinesisHistorian and KinesisThread. InitializeSettings declares the settings that
 * KinesisHistorian reads when it connects and writes, under generic key names: Username holds the
 * access key, Password the secret key, Address the region and Database the stream name.
 */
using System;
using System.Xml.Serialization;

using System.ComponentModel;

using Valrotia;
using Valrotia.Historian;
using Plugin_Kinesis.Historian;

namespace Plugin_Kinesis
{
	[XmlRoot]
	[HistorianConnection(Id = "KinesisConnectionConfig", LicenseKey = "KIN")]
	public class KinesisConnectionConfig : HistorianConnection, IEquatable<KinesisConnectionConfig>
	{
		public override string HistorianType
		{
			get { return Valrotia.Historian.Historian.GetHistorianTypeId(typeof(KinesisHistorian)); }
		}

		[XmlIgnore]
		public override Type ThreadType
		{
			get { return typeof(KinesisThread); }
		}

		/// <summary>
		/// Each new instance gets a fresh Guid as its Id and starts enabled.
		/// </summary>
		public KinesisConnectionConfig()
		{
			Id = Guid.NewGuid();
			IsEnabled = true;
		}

		public override void InitializeSettings()
		{
			var defs = Settings;
			base.InitializeSettings();

		// Script document tree offered by the Content editor: an empty My Templates folder plus
		// the standard point and system items.
		var root = new Valrotia.Wpf.ScriptDocItem("root");
		var templates = new Valrotia.Wpf.ScriptDocItem("My Templates");
		root.Add(templates);
		root.AddStandardPointItems();
		root.AddStandardSystemItems();

		defs.AddString("Username",   _("AWS access key"),                 _("Connection Settings"), 10, "");
		defs.AddPassword("Password", _("AWS secret key"),                 _("Connection Settings"), 11, "");
		defs.AddString("Address",    _("AWS region name"),                _("Connection Settings"), 12, "");
		defs.AddString("Database",    _("Kinesis stream name"),           _("Connection Settings"), 13, "");
		defs.AddString("Endpoint",   _("Endpoint (blank for default)"),   _("Connection Settings"), 14, "");
		defs.AddEditor("Content",    _("Message content (blank for default)"), _("Connection Settings"), 15, new AspPropertyData(root, "AspMessage", "MultiplePoints"));
		// Defaults to true, which makes Write run the Content script once per batch instead of
		// once per point.
		defs.AddBoolean("MultiplePoints", _("Message content accepts multiple points"), _("Connection Settings"), 16, true);

		defs.RemoveProperty("ReadOnly");
	}

	public bool Equals(KinesisConnectionConfig other)
	{
		return base.Equals(other);
	}

	public void CopyFrom(KinesisConnectionConfig other)
	{
		base.CopyFrom(other);
	}

	/// <summary>
	/// The cast selects the base CopyFrom overload for historian connections.
	/// </summary>
	public void CopyFrom(IConnectionConfig<KinesisConnectionConfig, DataPoint> other)
	{
		base.CopyFrom((IHistorianConnection)other);
	}
}
}
