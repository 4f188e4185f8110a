/*
 * Holds display labels whose values are readable text with spaces and symbols, and these often
 * differ from the member name: Logging reads "Database", ConnectionViewer reads "View Connections"
 * and Email reads "Email/SMS". Several members share names with ModuleLabels but carry other text,
 * for example OpcAc ("OPC A&C" here, "OPC AC" there), MqttClient ("MQTT Client" versus "Mqtt
 * Client") and WebView ("WebView" versus "Webview"). A label from one class therefore cannot be
 * found in the other by value.
 */
namespace Valrotia.DataHub.Security.Literals.Plugins {
    public static class ExtensionLabels {
        /// <summary>
        /// InfluxDB and InfluxDBHistorian are separate labels with different text.
        /// </summary>
        public const string
            General           = "General",
            About             = "About",
            DataBrowser       = "Data Browser",
            EventLog          = "Event Log",
            ScriptLog         = "Script Log",
            ConnectionViewer  = "View Connections",
            WebServer         = "Web Server",
            Licensing         = "Licensing",
            Historian         = "Historian",
            Scripting         = "Scripting",
            Security          = "Security",
            Dde               = "DDE",
            Features          = "Features",
            Sysmon            = "Sysmon",
            Tunnel            = "Tunnel/Mirror",
            Bridging          = "Bridging",
            Redundancy        = "Redundancy",
            Logging           = "Database",
            Email             = "Email/SMS",
            OpcDa             = "OPC DA",
            OpcUa             = "OPC UA",
            OpcAc             = "OPC A&C",
            OpcAe             = "OPC A&E",
            ClassicHda        = "Classic HDA",
            Modbus            = "Modbus",
            MqttClient        = "MQTT Client",
            MqttBroker        = "MQTT Broker",
            WebView           = "WebView",
            Camera            = "Camera",
            Notifications     = "Notifications",
            AmazonKinesis     = "Amazon Kinesis",
            MelnovoHistorian    = "MELNOVO Historian",
            InfluxDBHistorian = "InfluxDB Historian",
            OsiPiHistorian    = "OSIsoft PI System Historian",
            RestHistorian     = "REST Historian",
            InfluxDB          = "InfluxDB",
            GeneralHistorian  = "General Historian";
    }
}
