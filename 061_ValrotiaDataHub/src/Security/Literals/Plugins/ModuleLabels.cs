namespace Valrotia.DataHub.Security.Literals.Plugins {
    /// <summary>
    /// This class defines a set of labels that can be used by a plugin in adding additional values to the Management UI.
    /// 
    /// Note that these do not serve as labels for the actual tabs that appear, since the explicit role of these
    /// modules (in the context of the Management UI) is to accept name/value pairs from all plugins to which they
    /// may pertain. The actual tabs may be grouped according prefix matching, and may not correspond exactly with
    /// the names as used here.
    /// </summary>
    public static class ModuleLabels {
        /// <summary>
        /// OpcAc and OpcAe here read "OPC AC" and "OPC AE", while ExtensionLabels uses "OPC
        /// A&amp;C" and "OPC A&amp;E". Prefix grouping uses these exact forms.
        /// </summary>
        public const string
            General          = "General",
            OpcUa            = "OPC UA",
            OpcAc            = "OPC AC",
            OpcDa            = "OPC DA",
            OpcAe            = "OPC AE",
            ClassicHda       = "Classic HDA",
            Tunnel           = "Tunnel/Mirror",
            Bridging         = "Bridging",
            WebView          = "Webview",
            WebServer        = "Web Server",
            MqttClient       = "Mqtt Client",
            MqttBroker       = "Mqtt Broker",
            Logging          = "Logging",
            Historian        = "Historian",
            Email            = "Email",
            Redundancy       = "Redundancy",
            Camera           = "Camera",
            Modbus           = "Modbus",
            Scripting        = "Scripting",
            Security         = "Security",
            Licensing        = "Licensing",
            About            = "About",
            Application      = "Application",
            InfluxDB         = "InfluxDB",
            GeneralHistorian = "General historian",
            Notifications    = "Notifications",
            Dde              = "DDE",
            Features         = "Features",
            Sysmon           = "Sysmon";
    }
}
