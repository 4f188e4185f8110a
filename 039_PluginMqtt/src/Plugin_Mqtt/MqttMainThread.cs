using System;
using System.Linq;
using System.Windows.Forms;
using Valrotia;
using System.Xaml;
using System.Windows;
using MQTTnet;
using MQTTnet.Server;
using MQTTnet.Client;

namespace Plugin_Mqtt {
    /// <summary>
    /// Plugin entry point. It owns the connection configuration, the config window and the enable
    /// command.
    /// </summary>
    public class MqttMainThread : ServiceConnectorMain<MqttConfig, MqttConnectionConfig, MqttThread, DataPoint> {

        public static ConfigurationSet WindowSettings;

        // The WPF window, typed dynamic so the plugin loads where WPF does not.
        dynamic ConfigWindow;
        public static MqttMainThread Current = null;


        public MqttMainThread() : base() {
            m_HaveConfig = true;
            m_PluginName = "MQTTClient";
            m_TranslationDomain = "mqtt";
            m_LicenseAbbrev = "MQC";
            m_IconFile = "Plugin_Mqtt.bmp";

            // Static so that other plugin classes can reach the instance. A later construction
            // replaces it.
            Current = this;         // Save the instance
        }

        public override void SetConfigLabels() {
            m_ConfigLabel = _("MQTT Client Configuration");
            m_IconLabel = _("MQTT Client");
        }

        public void SetConnectionStatus(Guid id, string status) {
            if (ConfigWindow != null)
                ConfigWindow.SetConnectionStatus(id, status);

            // The status is also kept on the config so it is still available when no window is
            // open.
            var connection = Config.Connections.FirstOrDefault(x => x.Id.Equals(id));
            if (connection != null) connection.Status = status;
        }

        public override Control OnInitConfig() {
            SetConfigLabels();
            var host = new WorkingElementHost();

            // The window edits a copy, and the live config changes only through OnApplyConfig.
            var config = new MqttConfig(Config);

            ConfigWindow = new MqttConfigWindow(this, config);

            host.Child = ConfigWindow;
            host.CreateHandle();
            return host;
        }

        public override void OnActivatePlugin() {
            base.OnActivatePlugin();

            foreach (var connection in Config.Connections) {   
                // Set again on every activation: the reader side is treated as server and the
                // writer side as client.
                connection.ReaderNameProcessing.IsServer = true;
                connection.WriterNameProcessing.IsServer = false;
            }

            WindowSettings = Config.WindowSettings;

            DeclareDataHubCommands();
        }

        public override void OnDestroyConfig() {
            ConfigWindow = null;
        }

        public override void OnApplyConfig() {
            // Valid only while the config window exists, because OnDestroyConfig clears it.
            MqttConfig newConfig = ConfigWindow.GetConfiguration();
            ApplyConfiguration(newConfig);
        }

        public void ClearForwardingPoint(Guid connectionId) {
            var connection = Config.Connections.FirstOrDefault(x => x.Id == connectionId);

            if(connection != null) {
                connection.ForwardingResetPoint = null;

                if(ConfigWindow != null) {
                    ConfigWindow.ClearForwardingPoint(connectionId);
                }
            }
        }

        public override void ApplyConfiguration(MqttConfig newConfig) {

            // Runs synchronously on the mainline thread.
            RunInMainlineSync(() => {

                // The comparison happens before the base call replaces Config, so the file is
                // rewritten only when something changed.
                bool equal = Config.Equals(newConfig);

                base.ApplyConfiguration(newConfig);

                if (ConfigWindow != null) {
                    // Brings the window's working copy in line with the applied config, so further
                    // edits start from it.
                    ConfigWindow.GetConfiguration().CopyFrom(Config);
                }

                if (!equal) WriteConfigFile(Config, m_ConfigFile);
            });
        }

        public MqttConfig GetConfiguration() {
            return Config;
        }

        void DeclareDataHubCommands() {
            // Takes exactly one argument after the command name, for example "(MqttEnableClient
            // 1)".
            AddDataHubCommand("MqttEnableClient", 2, 2, "(MqttEnableClient 0|1)", (uint)CommandAuthFlags.Task);
        }

        public override string ProcessDataHubCommand(DataHubCommandSender sender, string[] argv) {
            if(argv[0] == "MqttEnableClient") {
                // Works on a copy so that only IsEnabled changes and ApplyConfiguration can detect
                // the difference.
                var config = new MqttConfig();
                config.CopyFrom(Config);

                config.IsEnabled = ToBool(argv[1]);
                ApplyConfiguration(config);

                // Echoes the argument as given, e.g. "(success MqttEnableClient 1)".
                return $"(success {argv[0]} {argv[1]})";
            }

            return base.ProcessDataHubCommand(sender, argv);
        }
    }

    public class WorkingElementHost : System.Windows.Forms.Integration.ElementHost {
        /// <summary>
        /// Makes the protected CreateHandle callable so the handle exists before the host is
        /// returned.
        /// </summary>
        public void CreateHandle() { base.CreateHandle(); }
    }
}
