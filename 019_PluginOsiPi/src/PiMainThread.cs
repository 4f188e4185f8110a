using Valrotia;
using Valrotia.Historian;
using Plugin_GeneralHistorian;

namespace Plugin_OsiPi
{
    /// <summary>
    /// Controls all PI Historian connections and the interactions with the DataLogger.
    /// </summary>
    [HistorianPluginAttribute(Id = "PIClient", Name = "PI Client")]
    public class PiMainThread : PluginClass
    {
        //Constructor for this class
        public PiMainThread()
        {
            // No configuration dialog is offered; connection settings come from the historian
            // settings defined in PiConnectionConfig.
            m_HaveConfig = false;  // indicate to hub that there is no user interface to configure
            m_PluginName = "PiClient";
            // Translations are looked up in the general historian domain, shared with that plugin.
            m_TranslationDomain = "generalhistorian";
            m_LicenseAbbrev = "PI";
            m_IconFile = "Plugin_OsiPi.bmp";  //the icon you want to show in the lower left corner by the hub icon when the plugin is running
        }

        /// <summary>Called when the plugin is being activated by the Hub. App is running at this time
        /// But there is no UI or communication ability yet</summary>
        public override void OnActivatePlugin()
        {
            base.OnActivatePlugin();
        }

        /// <summary>   Executes the load complete action. </summary>
        /// <param name="commandline">  The commandline. </param>
        ///-------------------------------------------------------------------------------------------------
        public override void OnLoadComplete(string commandline)
        {
            base.OnLoadComplete(commandline);
        }

        /// <summary>
        /// This is where you clean up anything that you started
        /// </summary>
        public override void OnDeactivatePlugin()
        {
            // The historian type is disabled before the base deactivation runs, so it is switched
            // off while the plugin is still loaded.
            GeneralHistorianMain.Current.EnableHistorianType("PiHistorian", false);

            base.OnDeactivatePlugin();
        }

    }
}
