/*
 * Defines the XML-serialisable settings for one REST historian connection and links them to
 * RestHistorian and RestThread. InitializeSettings registers the address, the credentials, the
 * batch size and three template editors. The editor ids are the setting names that
 * RestHistorian.Write reads at send time. Copy and Equals work through the base settings and Id.
 */
using Valrotia.Historian;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Valrotia;
using Valrotia.Wpf;

namespace Plugin_Rest
{
	[XmlRoot]
	[HistorianConnection(Id = "RestConnectionConfig", LicenseKey = "RST")]
	public class RestConnectionConfig : HistorianConnection, IConnectionConfig<RestConnectionConfig, Valrotia.DataPoint>, IEquatable<RestConnectionConfig>, INotifyPropertyChanged
	{
		/// <summary>
		/// Resolves the historian type id from RestHistorian's type, which ties this configuration
		/// to that historian.
		/// </summary>
		public override string HistorianType => Valrotia.Historian.Historian.GetHistorianTypeId(typeof(Plugin_Rest.Historian.RestHistorian));

		/// <summary>
		/// Marked XmlIgnore so the thread type is not written into the serialised configuration.
		/// </summary>
		[XmlIgnore]
		public override Type ThreadType => typeof(RestThread);

		public RestConnectionConfig()
		{
		}

		public override void InitializeSettings()
		{
			// Settings is captured before base.InitializeSettings runs, and the Add calls below go
			// through that captured reference.
			HistorianSettings baseSettings = Settings;
			base.InitializeSettings();
			// Registers a converter for EditorDocument values that keeps null and turns anything
			// else into its string form.
			SettingType.Add("EditorDocument", (prop, value) => (value == null) ? null : value.ToString(), null);
			baseSettings.AddString("Address", _("Base server URL"), _("Connection Settings"), 10, "http://localhost:8086");
			baseSettings.AddString("Username", _("User name"), _("Connection Settings"), 13, "");
			baseSettings.AddPassword("Password", _("Password"), _("Connection Settings"), 14, "");
			// With MultiplePoints on, the default of 0 puts every point into one message, because
			// Split treats 0 as the full count.
			baseSettings.AddInteger("MaxPointsPerMessage", _("Max points per message"), _("Document Settings"), 20, 0L);

			//------------
			// Document settings
			//------------

			ScriptDocItem rootItem = new ScriptDocItem("root");
			rootItem.AddStandardPointItems();
			rootItem.AddStandardQualityItems();
			rootItem.AddStandardLogItems();
			rootItem.AddStandardMathItems();
			rootItem.AddStandardJsonItems();
			// All three template editors share this script item tree: the standard point, quality,
			// log, math and JSON items plus an empty My Templates group.
			rootItem.Add(new ScriptDocItem("My Templates", null, null, null));

			AddEditor("UrlPath", _("Relative path"), _("Document Settings"), 22, new AspPropertyData(rootItem, "AspUrl", null));
			AddEditor("HtmlHeaders", _("HTML headers"), _("Document Settings"), 24, new AspPropertyData(rootItem, "AspHeader", null));
			AddEditor("AspPage", _("Document definition"), _("Document Settings"), 26, new AspPropertyData(rootItem, "AspMessage", "MultiplePoints"));

			baseSettings.AddBoolean("MultiplePoints", _("Document contains multiple points"), _("Document Settings"), 28, true);

			// Removing ReadOnly means this connection offers no ReadOnly setting.
			baseSettings.RemoveProperty("ReadOnly");
		}

		private void AddEditor(string id, string label, string category, int sortOrder, AspPropertyData propertyData)
		{
			Settings.AddEditor(id, label, category, sortOrder, propertyData);
		}

		public void CopyFrom(IConnectionConfig<RestConnectionConfig, DataPoint> iother)
		{
			base.CopyFrom(iother as IHistorianConnection);
		}

		public override IHistorianConnection Copy()
		{
			var connection = new RestConnectionConfig();
			connection.CopyFrom(this);
			return connection;
		}

		public bool Equals(RestConnectionConfig other)
		{
			// other must not be null, since its Id is read directly. Two configurations are equal
			// only when they have the same Id and equal Settings.
			return Id.Equals(other.Id) && Settings.Equals(other.Settings);
		}
	}
}
