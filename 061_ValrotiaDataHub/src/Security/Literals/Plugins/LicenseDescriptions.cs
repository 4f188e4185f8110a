namespace Valrotia.DataHub.Security.Literals.Plugins {
    /// <summary>
    /// This class defines a set of descriptions that should be used when displaying a key in a license.
    /// 
    /// IMPORTANT:
    /// The license description is determined by looking up the associated value of the license type key in the dictionary
    /// that DataHub creates when loading the ILicenseInformationProvider.
    /// 
    /// See LicenseManager::LicenseManager().
    /// </summary>
    public static class LicenseDescriptions {
        /// <summary>
        /// Each constant name must match a LicenseTypes constant with the same name, since a
        /// description is found by the licence type key. A type without a matching description has
        /// no text to display.
        /// </summary>
        public const string
            DDE = "Connect to Microsoft Excel and other DDE-enabled software",
            CORE = "Built-in support for core capabilities (e.g., Data Browser, Event Log, Connection Viewer)",
            HIS = "Incorporate high-speed storage and retrieval of data",
            MIR = "Built-in support for securely tunneling real-time data (DHTP)",
            BRG = "Zero-latency server-to-server bridging",
            RED = "Resolve identical incoming data streams to a single output",
            LOG = "Log data to, or query data from, any ODBC-enabled database",
            MAIL = "Construct email or SMS messages with embedded point values",
            OPC = "Connect and aggregate OPC DA clients and servers",
            OUA = "Connect and aggregate OPC UA clients and servers",
            OAC = "Aggregate and serve OPC UA A&C Alarms and Conditions (requires OPC UA)",
            OAE = "Track, report, acknowledge, and tunnel OPC A&E data",
            HDA = "Read and write data to an OPC Classic Historical (HDA) server",
            MB = "Integrate data from Modbus slaves into your system",
            MQC = "Connect to MQTT brokers with advanced parsing, protocol conversion and optional store-and-forward",
            MQB = "MQTT Smart Broker with robust MQTT protocol conversion",
            SLT = "Visualize data with full-featured multi-user SCADA HMI",
            CAM = "Connect to IP and USB cameras to stream live video or images",
            NOT = "Generate alarms, email, SMS and actions based on data changes",
            KIN = "Write data to Amazon Kinesis with optional store-and-forward",
            AHI = "Read and write data to MELNOVO Historian and Insight",
            IFX = "Read and write data to InfluxDB (this feature is required to enable store-and-forward)",
            PI = "Read and write data to OSIsoft PI System",
            RST = "Read and write data to the REST Historian",
            WEB = "Built-in web server (required for web applications like Remote Config and WebView)",
            MON = "Monitor performance of computers in your network (e.g., CPU usage, disk space, available memory)";
    }
}
