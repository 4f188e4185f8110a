/*
 * Plugin entry class for the MQTT broker: it loads the configuration on activation, builds the
 * settings panel on demand and keeps the broker worker thread in line with the configuration.
 * ApplyConfiguration runs on the main line, copies changed server settings into Config, saves them
 * and refreshes the open panel's copy. A running worker is restarted by terminating it with
 * AutoRestartServer set, and its IsTerminating handler then clears ServerThread and calls
 * MaybeStartServer again. A worker starts only when the server is both enabled and licensed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Valrotia;

namespace Plugin_MqttBroker
{
	public class MqttBrokerMainThread : PluginClass
	{
		/// <summary>
		/// Static, and set from Config.WindowSettings at the end of OnActivatePlugin.
		/// </summary>
		public static ConfigurationSet WindowSettings;

		// The WPF window, typed dynamic so the plugin loads where WPF does not.
		private dynamic ConfigWindow;
		public MqttBrokerConfig Config;
		/// <summary>
		/// Holds the most recently constructed instance.
		/// </summary>
		public static MqttBrokerMainThread Current;

		private MqttBrokerThread ServerThread;
		/// <summary>
		/// When true, the next termination of ServerThread starts a new worker instead of leaving
		/// the server stopped.
		/// </summary>
		private bool AutoRestartServer;

		public MqttBrokerMainThread()
		{
			m_HaveConfig = true;
			m_PluginName = "MQTTBroker";
			m_TranslationDomain = "mqttbroker";
			m_TranslationDomains = new List<string> { m_TranslationDomain, "mqtt" };
			m_LicenseAbbrev = "MQB";
			m_IconFile = "Plugin_MqttBroker.bmp";
			Current = this;
		}

		public override void OnLoadComplete(string commandline)
		{
			base.OnLoadComplete(commandline);
			SetConfigLabels();
		}

		public void SetConfigLabels()
		{
			m_ConfigLabel = _("MQTT Broker Configuration");
			m_IconLabel = _("MQTT Broker");
		}

		public override Control OnInitConfig()
		{
			SetConfigLabels();

			WorkingElementHost host = new WorkingElementHost();
			// The panel edits a copy, so changes reach Config only through OnApplyConfig.
			MqttBrokerConfig copy = new MqttBrokerConfig(Config);

			ConfigWindow = new MqttBrokerConfigWindow(this, copy);

			host.Child = ConfigWindow;
			host.CreateHandle();

			return host;
		}

		public override void OnActivatePlugin()
		{
			base.OnActivatePlugin();

			Config = ReadConfigFile<MqttBrokerConfig>(m_ConfigFile);

			// When ReadConfigFile returns null, a default configuration is used.
			if(Config == null)
			{
				Config = new MqttBrokerConfig();
			}

			//Cert file setting, for backwards compatibility.
			string certFile = GetSetting("mqtt.certfile") as string;
			// A non-blank legacy setting overrides the certificate file read from the config file.
			if(!string.IsNullOrWhiteSpace(certFile))
			{
				Config.Server.CertificateFile = certFile;
			}

			SetConfigLabels();
			ApplyConfiguration(Config);

			WindowSettings = Config.WindowSettings;
		}

		public override void OnDeactivatePlugin()
		{
			base.OnDeactivatePlugin();

			// With IsLicensed false, MaybeStartServer cannot start a replacement worker if a
			// restart is still pending.
			Config.Server.IsLicensed = false;
			TerminateThread(ServerThread);
			ServerThread = null;
		}

		public override void OnDestroyConfig()
		{
			ConfigWindow = null;
		}

		public override void OnApplyConfig()
		{
			// ConfigWindow is dynamic, so this call is bound at run time to
			// MqttBrokerConfigWindow.GetConfiguration.
			MqttBrokerConfig config = ConfigWindow.GetConfiguration();
			ApplyConfiguration(config);
		}

		public void ApplyConfiguration(MqttBrokerConfig newConfig)
		{
			RunInMainlineSync(() =>
			{
				// Work is done when the server settings differ, or when the server is enabled but
				// no worker exists, as right after activation with an enabled config; in that
				// second case nothing is written to disk.
				bool haveChanged = !newConfig.Server.Equals(Config.Server);

				if(haveChanged || (Config.Server.Enabled && ServerThread == null))
				{
					Config.Server.CopyFrom(newConfig.Server);

					//Regenerate the server thread.
					if(ServerThread != null)
					{
						// The old worker is stopped first, and its IsTerminating handler sees the
						// flag and starts the replacement with the new settings.
						AutoRestartServer = true;
						TerminateThread(ServerThread);
					}
					else
					{
						MaybeStartServer();
					}

					if(haveChanged)
					{
						WriteConfigFile(Config, m_ConfigFile);
					}

					if(ConfigWindow != null)
					{
						// Brings the open panel's copy in line with the applied Config, so further
						// edits start from it.
						ConfigWindow.GetConfiguration().CopyFrom(Config);
					}
				}
			});
		}

		private void MaybeStartServer()
		{
			// While a worker still exists, the start is left to its IsTerminating handler.
			if(ServerThread != null)
			{
				AutoRestartServer = true;
				return;
			}

			if(Config.Server.Enabled && Config.Server.IsLicensed)
			{
				ServerThread = InstantiateThread("Plugin_MqttBroker.MqttBrokerThread", Config) as MqttBrokerThread;
				// The handler clears ServerThread and carries out any pending restart.
				ServerThread.IsTerminating += ServerThread_IsTerminating;
			}
		}

		public MqttBrokerConfig GetConfiguration()
		{
			return Config;
		}

		private void ServerThread_IsTerminating(ThreadClass sender)
		{
			// Cleared first so the MaybeStartServer call below does not find the old worker and
			// defer again.
			ServerThread = null;

			// No restart once the plugin has terminated, and the flag is reset before starting so
			// one request yields one restart.
			if(!IsPluginTerminated && AutoRestartServer)
			{
				AutoRestartServer = false;
				MaybeStartServer();
			}
		}
	}

	/// <summary>
	/// So we can call CreateHandle(), which is normally protected.
	/// </summary>
	public class WorkingElementHost : ElementHost
	{
		public void CreateHandle()
		{
			base.CreateHandle();
		}
	}
}
