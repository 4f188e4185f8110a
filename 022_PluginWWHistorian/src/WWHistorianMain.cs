/*
 * Main plugin class the hub loads for the WWHistorian collector. The constructor sets the plugin
 * name, translation domain, license and icon. OnActivatePlugin loads the config file, or starts a
 * new config when none is read, initializes each connection's settings, registers the WPF setting
 * templates, and applies the result. OnInitConfig builds the WPF editor inside a WinForms
 * ElementHost, and OnApplyConfig later reads the edited copy back from that editor, applies it and
 * writes the config file. OnApplyConfig therefore depends on OnInitConfig having run first.
 */
#region Using directives

using System;

using Valrotia;
using Valrotia.Wpf;
using Plugin_GeneralHistorian;

#endregion Using directives

namespace Plugin_WWHistorian
{
    public class WWHistorianMain : ServiceConnectorMain<WWHistorianConfig, WWHistorianConnectionConfig, WWHistorianThread, Valrotia.DataPoint>
    {
        #region Private Data

        // Configuration window with user controls. The WPF window is held as an object so the
        // plugin's class and the methods the hub calls load where WPF is absent (Mono).
        private object ConfigWindow;
        #endregion Private Data

        #region Public methods

        public WWHistorianMain()
        {
            m_HaveConfig = false;
            m_PluginName = "WWHistorian";
            m_TranslationDomain = "generalhistorian";
            m_LicenseAbbrev = "AHI";
            m_IconFile = "Plugin_WWHistorian.bmp";
        }

        public override void SetConfigLabels()
        {
            m_ConfigLabel = _("MELNOVO Historian Collector Configuration");
            m_IconLabel = _("MELNOVO Historian");
        }

        public override void OnActivatePlugin()
        {
            SetConfigLabels();

            Config = ReadConfigFile<WWHistorianConfig>(m_ConfigFile);
            // ReadConfigFile can return null, and a new default config is used in that case.
            if (Config == null)
            {
                Config = new WWHistorianConfig();
            }

            // Each loaded connection needs its settings registered before the configuration is
            // applied.
            foreach (WWHistorianConnectionConfig connection in Config.Connections)
            {
                connection.InitializeSettings();
            }

            try
            {
                // Only FileNotFoundException and TypeLoadException are caught, as thrown when the
                // WPF types in AddSettingTemplates cannot load; activation then continues without
                // the templates, and any other exception propagates.
                AddSettingTemplates();
            }
            catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is TypeLoadException)
            {
                DataHubLog(LogFacility.Plugin, LogLevel.Warning, "Settings templates not registered: " + ex.Message);
            }

            ApplyConfiguration(Config);
        }

        /// <summary>
        /// The settings editor's WPF template for the Insight connection key (not where WPF is
        /// absent, as under Mono).
        /// </summary>
        private void AddSettingTemplates()
        {
            PropertyItemTemplateSelector.Add("MelnovoInsightConnectionKey", typeof(DataTemplates));
        }

        public override void OnDeactivatePlugin()
        {
            // Both historian type names are disabled before the base class deactivates the plugin.
            GeneralHistorianMain.Current.EnableHistorianType("MelnovoInsight", false);
            GeneralHistorianMain.Current.EnableHistorianType("MELNOVOHistorian", false);
            base.OnDeactivatePlugin();
        }

        public override void OnApplyConfig()
        {
            try
            {
                // If OnInitConfig has not run, ConfigWindow is null, GetConfiguration throws, and
                // the catch below only logs the error.
                WWHistorianConfig config = ((WWHistorianConfigWindow)ConfigWindow).GetConfiguration();

                ApplyConfiguration(config);

                WriteConfigFile(Config, m_ConfigFile);
            }
            catch (Exception e)
            {
                DataHubLog(string.Format("WWHistorian: Cannot load configuration: {0}", e.Message));
            }
        }

        public override System.Windows.Forms.Control OnInitConfig()
        {
            SetConfigLabels();

            System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost();

            // The window edits its own copy of Config, so nothing changes until OnApplyConfig
            // runs.
            ConfigWindow = new WWHistorianConfigWindow(this, Config);
            host.Child = (WWHistorianConfigWindow)ConfigWindow;

            return host;
        }

        #endregion Public methods
    }
}
