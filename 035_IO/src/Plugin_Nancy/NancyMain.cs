using System.IO;
using Valrotia;

namespace Plugin_Nancy
{
    /// <summary>
    /// The plugin that serves the REST configuration API under /config. It reads Nancy.config from
    /// the configuration folder and runs the server in a NancyThread.
    /// </summary>
    public class NancyMain : PluginClass
    {
        public static NancyMain Current { get; private set; }

        /// <summary>
        /// Nancy.config: the port and which modules local and remote clients may use.
        /// </summary>
        public NancyConfig Config { get; private set; }

        public NancyMain()
        {
            m_HaveConfig = false;
            m_PluginName = "Nancy";
            m_LicenseAbbrev = "CORE";
            Current = this;
        }

        /// <summary>
        /// A missing or unreadable Nancy.config gives the defaults: port 80 and no module settings.
        /// </summary>
        public override void OnActivatePlugin()
        {
            Config = ReadConfigFile<NancyConfig>(Path.Combine("config", "Nancy.config")) ?? new NancyConfig();
            InstantiateThread(typeof(NancyThread), null);
        }
    }
}
