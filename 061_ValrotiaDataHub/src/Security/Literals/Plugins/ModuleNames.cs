namespace Valrotia.DataHub.Security.Literals.Plugins {
    /// <summary>
    /// This class defines a set of names that can be used to reference certain modules in the Management UI.
    /// 
    /// These values are also expected to correspond to
    /// 
    /// * the managementTool/server/{ModuleName}/inputs/: container;
    /// * the managementTool/server/{ModuleName}/outputs/: container; and
    /// * the ManagementTool.Pages."{module-name}" URL slugs
    /// 
    /// ...as outlined in the Remote Configuration Perl script, since this is what services the Management UI pages.
    /// </summary>
    public static class ModuleNames {
        /// <summary>
        /// All values are lowercase with no spaces, and each constant pairs with the ModuleLabels
        /// constant of the same name. Changing one breaks the URL slugs and container paths listed
        /// in the summary above.
        /// </summary>
        public const string
            General          = "general",
            OpcUa            = "opcua",
            OpcAc            = "opcac",
            OpcDa            = "opcda",
            OpcAe            = "opcae",
            ClassicHda       = "classichda",
            Tunnel           = "tunnel",
            Bridging         = "bridging",
            WebView          = "webview",
            WebServer        = "webserver",
            MqttClient       = "mqttclient",
            MqttBroker       = "mqttbroker",
            Logging          = "logging",
            Historian        = "historian",
            Email            = "email",
            Redundancy       = "redundancy",
            Camera           = "camera",
            Modbus           = "modbus",
            Scripting        = "scripting",
            Security         = "security",
            Licensing        = "licensing",
            About            = "about",
            Application      = "application",
            InfluxDB         = "influxdb",
            GeneralHistorian = "generalhistorian",
            Notifications    = "notifications",
            Dde              = "dde",
            Features         = "features",
            Sysmon           = "sysmon";
    }
}
