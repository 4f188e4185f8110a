/*
 * Constant names for plugin extensions, plus two arrays that group some of them: core viewers that
 * are generally allowed, and known historian integrations. Because these are const, each string is
 * copied into every calling assembly at compile time, so changing a value means rebuilding those
 * assemblies.
 */
namespace Valrotia.DataHub.Security.Literals.Plugins
{
    public static class ExtensionNames
    {
        public const string General = "General";
        public const string About = "About";
        public const string DataBrowser = "DataBrowser";
        public const string EventLog = "EventLog";
        public const string ScriptLog = "ScriptLog";
        public const string ConnectionViewer = "ConnectionViewer";
        public const string WebServer = "WebServer";
        public const string Licensing = "Licensing";
        public const string Historian = "Historian";
        public const string Scripting = "Scripting";
        public const string Security = "Security";
        /// <summary>
        /// The value is upper-case "DDE" while the member is Dde, so compare against the value, not
        /// the member name.
        /// </summary>
        public const string Dde = "DDE";
        public const string Features = "Features";
        public const string Sysmon = "Sysmon";
        public const string Tunnel = "Tunnel";
        public const string Bridging = "Bridging";
        public const string Redundancy = "Redundancy";
        public const string Logging = "Logging";
        public const string Email = "Email";
        public const string OpcDa = "OpcDa";
        public const string OpcUa = "OpcUa";
        public const string OpcAc = "OpcAc";
        public const string OpcAe = "OpcAe";
        public const string ClassicHda = "ClassicHda";
        public const string Modbus = "Modbus";
        public const string MqttClient = "MqttClient";
        public const string MqttBroker = "MqttBroker";
        public const string WebView = "WebView";
        public const string Camera = "Camera";
        public const string Notifications = "Notifications";

        public const string AmazonKinesis = "AmazonKinesis";
        public const string MelnovoHistorian = "MelnovoHistorian";
        public const string InfluxDBHistorian = "InfluxDBHistorian";
        public const string OsiPiHistorian = "OsiPiHistorian";
        public const string RestHistorian = "RestHistorian";

        public const string InfluxDB = "InfluxDB";

        public const string GeneralHistorian = "GeneralHistorian";

        /// <summary>
        /// Holds four names: DataBrowser, EventLog, ConnectionViewer and ScriptLog.
        /// </summary>
        public static string[] KnownCoreGenerallyAllowed = new string[] { DataBrowser, EventLog, ConnectionViewer, ScriptLog };
        /// <summary>
        /// Holds the five historian names declared just above; Historian, InfluxDB and
        /// GeneralHistorian are not in it.
        /// </summary>
        public static string[] KnownHistorians = new string[] { AmazonKinesis, MelnovoHistorian, InfluxDBHistorian, OsiPiHistorian, RestHistorian };
    }
}
