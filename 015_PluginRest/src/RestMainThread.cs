using Valrotia;
using Valrotia.Historian;

namespace Plugin_Rest
{
	/// <summary>
	/// The plugin id and name are what the host registers. The license key "RST" matches the
	/// connection and historian attributes.
	/// </summary>
	[HistorianPlugin(Id = "RESTClient", Name = "REST Client")]
	public class RestMainThread : PluginClass
	{
		public RestMainThread() : base()
		{
			// This plugin declares no configuration of its own. Connection settings come from
			// RestConnectionConfig.
			m_HaveConfig = false;
			m_PluginName = "RestClient";
			m_TranslationDomain = "generalhistorian";
			// This must stay "RST" so it agrees with the LicenseKey values on the connection and
			// historian attributes.
			m_LicenseAbbrev = "RST";  // Three letter abbreviation of the license category associated with this plugin
			m_IconFile = "Plugin_Rest.bmp"; // Specifiy the correct Icon file here, EG. Plugin_<name>.bmp
		}

		/// <summary>
		/// Standard routine if you need to perform any initialization when the plugin DLL is
		/// loaded.  That can be done here.
		/// </summary>
		public override void OnActivatePlugin()
		{
			base.OnActivatePlugin();
		}

		/// <summary>
		/// Standard routine that should be always overridden.  If there is any "custom" shutdown
		/// that needs to be performed at the Deactivate point in the plugin, include it here.
		/// </summary>
		public override void OnDeactivatePlugin()
		{
			// Disables the RestHistorian type before the base shutdown, so it is no longer offered
			// once the plugin is deactivated.
			Plugin_GeneralHistorian.GeneralHistorianMain.Current.EnableHistorianType("RestHistorian", false);
			base.OnDeactivatePlugin();
		}

		/// <summary>
		/// This is the standard routine that is used for any "custom" initialization of the plugin
		/// DLL that may need to be performed immediately after loading the DLL.  In addition, if
		/// the plugin displays any forms at its start, these forms should be displayed from this
		/// function, since the DLL is called from Historian at its startup with the commandline
		/// information passed in this function.
		/// </summary>
		public override void OnLoadComplete(string commandline)
		{
			base.OnLoadComplete(commandline);
		}
	}
}
