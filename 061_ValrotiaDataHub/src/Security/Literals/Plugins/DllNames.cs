namespace Valrotia.DataHub.Security.Literals.Plugins {
    /// <summary>
    /// Each value is a file name with a "plugin_" prefix and a ".dll" extension. Several file names
    /// differ from the constant names, for example MelnovoHistorian maps to plugin_WWHistorian.dll
    /// and Features to plugin_AutoUpdate.dll.
    /// </summary>
    public static class DllNames {
        public const string
            TCP                        = "plugin_TCP.dll",

            TunnelHistorian            = "plugin_TunnelHistorian.dll",
            Redundancy                 = "plugin_Redundancy.dll",

            Logging                    = "plugin_Logging.dll",
            Historian                  = "plugin_Historian.dll",
            Email                      = "plugin_Email.dll",
            
            Silverlight                = "plugin_Silverlight.dll",
            Camera                     = "plugin_Camera.dll",

            Security                   = "plugin_Security.dll",
            Notification               = "plugin_Notification.dll",

            OpcClient                  = "plugin_OPCClient.dll",

            OpcUa                      = "plugin_OPCUA.dll",
            OpcAe                      = "plugin_OPCAE.dll",
            ClassicHda                 = "plugin_ClassicHDA.dll",
            Modbus                     = "plugin_Modbus.dll",

            Mqtt                       = "plugin_Mqtt.dll",
            MqttBroker                 = "plugin_MqttBroker.dll",
                                       
            GeneralHistorian           = "plugin_GeneralHistorian.dll",
            AmazonKinesis              = "plugin_Kinesis.dll",
            MelnovoHistorian             = "plugin_WWHistorian.dll",
            InfluxDB                   = "plugin_InfluxDB.dll",
            OsiPi                      = "plugin_OsiPi.dll",
            Rest                       = "plugin_Rest.dll",

            WebServer                  = "plugin_WebServer.dll",
            Dde                        = null,   // DDE requires a native 32-bit DLL, so it doesn't have a specific .NET plugin for it.
            Features                   = "plugin_AutoUpdate.dll",
            Sysmon                     = "plugin_Sysmon.dll";
    }
}
