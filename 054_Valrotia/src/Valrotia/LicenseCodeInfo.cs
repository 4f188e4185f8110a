/*
 * Describes one plugin license code, its enabled state, its flag set and the plugins it covers, as
 * a bindable object that raises PropertyChanged for its own properties and for the properties
 * computed from them. Setters ignore equal values, and each setter also announces the computed
 * property built from it: LicenseCode drives Description, Flags drives IsAvailable, and Plugins
 * drives Features. GetLicenseCodeInfo builds every known license state through AddLicenseState,
 * choosing flag combinations from the deployment kind, and caches the result as a static
 * LicenseCodeDetails. Descriptions come from a static dictionary that the static constructor fills
 * before any instance exists.
 */
using Valrotia.DataHub.Security.Literals.Plugins;
using DataHubPlugin.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Valrotia
{
	/// <summary>
	/// Represents the administrative description of a plugin license code, including
	/// all the plugin definitions that it contains.
	/// 
	/// A full list of all possible "license code states" can be acquired via the
	/// LicenseCodeInfo.GetLicenseCodeInfo method, which returns a LicenseCodeDetails
	/// collection.
	/// </summary>
	[XmlRoot]
	public class LicenseCodeInfo : INotifyPropertyChanged, System.IEquatable<LicenseCodeInfo>
	{
		#region Private fields

		private string m_LicenseCode;

		private bool m_IsEnabled;

		private LicenseCodeFlags m_Flags;

		/// <summary>
		/// Replaced only through the Plugins setter; CopyFrom and AddLicenseState change the
		/// existing collection instead of assigning a new one.
		/// </summary>
		private ObservableCollection<PluginInfo> m_Plugins;

		/// <summary>
		/// Shared cache for GetLicenseCodeInfo; it is null until the first call builds it.
		/// </summary>
		private static LicenseCodeDetails m_LicenseCodeDetails;

		/// <summary>
		/// Keyed by license code and read by Description; InitializeExtendedPropertyDictionaries
		/// fills it.
		/// </summary>
		private static Dictionary<string, string> m_LicenseDescriptions = new Dictionary<string, string>();

		#endregion

		#region Public events

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// Runs once, before the first instance is created or any static member is used, so the
		/// description dictionary is filled before any Description read.
		/// </summary>
		static LicenseCodeInfo()
		{
			InitializeExtendedPropertyDictionaries();
		}

		public LicenseCodeInfo()
		{
			// Every instance starts with an empty, non-null collection, which Features, Equals,
			// CopyFrom and ToString dereference directly.
			Plugins = new ObservableCollection<PluginInfo>();
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the license code. 
		/// </summary>
		[XmlElement]
		public string LicenseCode
		{
			get { return m_LicenseCode; }
			set
			{
				// The comparison is ordinal, so values that differ only in case count as a change
				// and raise both events.
				if (string.Equals(m_LicenseCode, value, System.StringComparison.Ordinal))
				{
					return;
				}

				m_LicenseCode = value;
				// Description is derived from the code, so listeners bound to it are told before
				// the code itself.
				OnPropertyChanged("Description");
				OnPropertyChanged("LicenseCode");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this license code is enabled, or disabled.
		/// </summary>
		[XmlElement]
		public bool IsEnabled
		{
			get { return m_IsEnabled; }
			set
			{
				if (m_IsEnabled == value)
				{
					return;
				}

				m_IsEnabled = value;
				OnPropertyChanged("IsEnabled");
			}
		}

		/// <summary>
		/// Gets or sets the hard feature-flags that describe the plugin license states.
		/// </summary>
		[XmlIgnore]
		public LicenseCodeFlags Flags
		{
			get { return m_Flags; }
			set
			{
				if (m_Flags == value)
				{
					return;
				}

				m_Flags = value;
				// IsAvailable is computed from Flags, so it is announced along with Flags.
				OnPropertyChanged("IsAvailable");
				OnPropertyChanged("Flags");
			}
		}

		/// <summary>
		/// Gets the set of plugins associated with this license code.
		/// </summary>
		[XmlIgnore]
		public ObservableCollection<PluginInfo> Plugins
		{
			get { return m_Plugins; }
			set
			{
				// Two collection objects are compared by reference here, so assigning a different
				// collection with the same contents still raises both events.
				if (object.Equals(m_Plugins, value))
				{
					return;
				}

				m_Plugins = value;
				OnPropertyChanged("Features");
				OnPropertyChanged("Plugins");
			}
		}

		/// <summary>
		/// Read-only string property.
		/// Gets the list of plugin features that this license code controls.
		/// </summary>
		[XmlElement]
		public string Features
		{
			// Joins each plugin's ExtensionLabel in collection order, separated by ", "; an empty
			// collection yields an empty string.
			get { return string.Join(", ", Plugins.Select(x => x.ExtensionLabel)); }
		}

		/// <summary>
		/// Read-only string property.
		/// Gets the possibly-null description of the license code. 
		/// </summary>
		[XmlElement]
		public string Description
		{
			get 
			{
				string value;
				
				// TryGetValue throws ArgumentNullException while LicenseCode is still null, as it
				// is on a freshly constructed instance. A code with no registered description
				// returns null.
				if (m_LicenseDescriptions.TryGetValue(LicenseCode, out value))
				{
					return value;
				}

				return null;
			}
		}

		#endregion
		#region Public methods

		public void CopyFrom(LicenseCodeInfo other)
		{
			// Values are assigned through the setters, so this instance raises change events only
			// for values that differ from those of other.
			LicenseCode = other.LicenseCode;
			IsEnabled = other.IsEnabled;
			Flags = other.Flags;
			// The existing collection is kept, so anything observing it stays attached and
			// receives its CollectionChanged events. Each plugin is stored as the result of its
			// own Copy() instead of being shared with other.
			Plugins.Clear();
			foreach (var item in other.Plugins)
			{
				Plugins.Add(item.Copy());
			}
		}

		public LicenseCodeInfo Copy()
		{
			// A fresh instance has no subscribers yet, so the events CopyFrom raises here reach no
			// one.
			LicenseCodeInfo licenseCode = new LicenseCodeInfo();
			licenseCode.CopyFrom(this);
			return licenseCode;
		}

		/// <summary>
		/// Determines whether this license code is billable in a local deployment.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is billable locally; otherwise, <c>false</c>.
		/// </returns>
		public bool IsLocalBillable()
		{
			// The result tests only this one bit of the mask, whatever other bits Flags carries.
			return (m_Flags & LicenseCodeFlags.IsBillable_Local) != 0;
		}

		/// <summary>
		/// Determines whether this license code is billable in a SkkyHub deployment.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is billable in SkkyHub; otherwise, <c>false</c>.
		/// </returns>
		public bool IsSkkyHubBillable()
		{
			return (m_Flags & LicenseCodeFlags.IsBillable_SkkyHub) != 0;
		}

		public bool IsAzureBillable()
		{
			// In the built set, OPC and OAE add only this Azure billing bit on top of
			// localAndAzureFlags.
			return (m_Flags & LicenseCodeFlags.IsBillable_Azure) != 0;
		}

		public bool Equals(LicenseCodeInfo other)
		{
			// The comparison is order-sensitive: SequenceEqual pairs the plugins by position and
			// uses PluginInfo's own equality, so the same plugins in a different order are
			// unequal. A null other throws NullReferenceException.
			return LicenseCode == other.LicenseCode
				&& IsEnabled == other.IsEnabled
				&& Flags == other.Flags
				&& Plugins.SequenceEqual(other.Plugins);
		}

		/// <summary>
		/// Adds one license state to a given collection. Internally used by on-demand initialization of the set of available
		/// license codes.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="licenseCode"></param>
		/// <param name="flags"></param>
		/// <param name="plugins"></param>
		private static void AddLicenseState(ObservableCollection<LicenseCodeInfo> list, string licenseCode, LicenseCodeFlags flags, params PluginInfo[] plugins)
		{
			// IsEnabled is seeded from the IsInitiallyEnabled bit. For example, the DDE and
			// scripting states start disabled, and the CORE states built with that bit start
			// enabled.
			var licenseState = new LicenseCodeInfo()
			{
				LicenseCode = licenseCode,
				IsEnabled = flags.HasFlag(LicenseCodeFlags.IsInitiallyEnabled),
				Flags = flags
			};

			// The given PluginInfo objects are added as they are, not copied. Use Copy or CopyFrom
			// to get independent plugin instances.
			foreach (var info in plugins)
			{
				licenseState.Plugins.Add(info);
			}

			list.Add(licenseState);
		}

		/// <summary>
		/// Gets a value indicating whether this instance is "available" for a user. In a cloud configuration
		/// the SkkyHub visibility applies, in an Azure managed application the Azure visibility applies,
		/// and in everything else the local visibility applies.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
				// The checks run in this order, so a cloud configuration wins even if the Azure
				// detector also reports true. The local visibility bit decides only when neither
				// check holds.
				if (PluginClass.m_MainThread.IsCloudConfiguration)
				{
					return Flags.HasFlag(LicenseCodeFlags.IsConfigVisible_SkkyHub);
				}
				else if (AzureDetector.IsAzureManagedApp)
				{
					return Flags.HasFlag(LicenseCodeFlags.IsConfigVisible_Azure);
				}
				else
				{
					return Flags.HasFlag(LicenseCodeFlags.IsConfigVisible_Local);
				}
			}
		}

		/// <summary>
		/// Returns the set of all plugin license codes, along with which features / plugin
		/// modules they use, and the Flags structure, which describes the feature/
		/// functionality that each license code controls, including detailed status of local/
		/// cloud configurability and specific billability.
		/// </summary>
		/// <returns></returns>
		public static LicenseCodeDetails GetLicenseCodeInfo(bool isCloud, bool isAzure, bool refresh = false)
		{
			// The set is built once and then served from the cache. isCloud and isAzure take
			// effect only on that first build or when refresh is true, so a later call with other
			// arguments still returns the earlier set.
			if (m_LicenseCodeDetails == null || refresh)
			{
				// True only when both arguments are false. With this, DDE, HIS and MON get
				// IsUserDisable_Local in local and cloud workspaces but not in an Azure-only one.
				bool isLocalWorkspace = !isCloud && !isAzure;

				var codes = new LicenseCodeDetails();
				LicenseCodeFlags tempLicenseCodeFlags;

				// Example: isCloud=false and isAzure=false give IsUserDisable_Local; if either
				// argument is true the value is 0, so both derived flag sets below lose that bit.
				LicenseCodeFlags c_LicenseCode_CloudUnavailable = (isCloud || isAzure) ? 0 : LicenseCodeFlags.IsUserDisable_Local;

				// Flags offered for traditional deployment types
				LicenseCodeFlags localAndAzureFlags =
					c_LicenseCode_CloudUnavailable
					| LicenseCodeFlags.IsLocalFull
					| LicenseCodeFlags.IsAzureFull;

				// Flags offered for managed configuration deployment types
				LicenseCodeFlags scriptingDeployment =
					c_LicenseCode_CloudUnavailable
					| LicenseCodeFlags.IsLocalFull
					| LicenseCodeFlags.IsAzureFull
					| LicenseCodeFlags.IsSkkyHubConfig;

				#region License feature states

				// The CORE entries that follow share one license code. They are separate states
				// with the same Description, each with its own flags and plugins.
				var about = new PluginInfo()
				{
					ModuleName = "about",
					DllName = null,
					ExtensionName = "About"
				};
				// Visible but not editable in local and Azure configurations, and with no SkkyHub
				// bits, so it is unavailable in a cloud configuration.
				AddLicenseState(codes, "CORE",
					LicenseCodeFlags.IsInitiallyEnabled
					| LicenseCodeFlags.IsConfigVisible_Local
					| LicenseCodeFlags.IsConfigVisible_Azure,
					about
				);

				var general = new PluginInfo()
				{
					ModuleName = "general",
					DllName = null,
					ExtensionName = "General"
				};
				AddLicenseState(codes, "CORE",
					LicenseCodeFlags.IsInitiallyEnabled
					| LicenseCodeFlags.IsConfigVisible_Local | LicenseCodeFlags.IsConfigEditable_Local
					| LicenseCodeFlags.IsConfigVisible_Azure | LicenseCodeFlags.IsConfigEditable_Azure,
					general
				);

				var security = new PluginInfo()
				{
					ModuleName = "security",
					DllName = null,
					ExtensionName = "Security"
				};
				AddLicenseState(codes, "CORE",
					LicenseCodeFlags.IsInitiallyEnabled
					| LicenseCodeFlags.IsConfigVisible_Local | LicenseCodeFlags.IsConfigEditable_Local
					| LicenseCodeFlags.IsConfigVisible_Azure | LicenseCodeFlags.IsConfigEditable_Azure,
					security
				);

				var generalhistorian = new PluginInfo()
				{
					ModuleName = "generalhistorian",
					DllName = "plugin_GeneralHistorian.dll",
					ExtensionName = "GeneralHistorian"
				};
				AddLicenseState(codes, "CORE",
					LicenseCodeFlags.IsInitiallyEnabled
					| LicenseCodeFlags.IsConfigVisible_Local | LicenseCodeFlags.IsConfigEditable_Local
					| LicenseCodeFlags.IsConfigVisible_SkkyHub | LicenseCodeFlags.IsConfigEditable_SkkyHub
					| LicenseCodeFlags.IsConfigVisible_Azure | LicenseCodeFlags.IsConfigEditable_Azure,
					generalhistorian
				);

				var licensing = new PluginInfo()
				{
					ModuleName = "licensing",
					DllName = null,
					ExtensionName = "Licensing"
				};
				// Only local bits are set here, so IsAvailable is false for this state in cloud
				// and Azure configurations.
				AddLicenseState(codes, "CORE",
					LicenseCodeFlags.IsInitiallyEnabled
					| LicenseCodeFlags.IsConfigVisible_Local | LicenseCodeFlags.IsConfigEditable_Local,
					licensing
				);

				var scripting = new PluginInfo()
				{
					ModuleName = "scripting",
					DllName = null,
					ExtensionName = "Scripting"
				};
				// The only CORE state without IsInitiallyEnabled, so it starts disabled. It gains
				// IsUserDisable_Local only in a local workspace.
				AddLicenseState(codes, "CORE",
					c_LicenseCode_CloudUnavailable
					| LicenseCodeFlags.IsConfigVisible_Local | LicenseCodeFlags.IsConfigEditable_Local,
					scripting
				);

				var dataBrowser = new PluginInfo()
				{
					ModuleName = "application",
					DllName = null,
					ExtensionName = "DataBrowser"
				};
				var eventLog = new PluginInfo()
				{
					ModuleName = "application",
					DllName = null,
					ExtensionName = "EventLog"
				};
				var scriptLog = new PluginInfo()
				{
					ModuleName = "application",
					DllName = null,
					ExtensionName = "ScriptLog"
				};
				var connectionViewer = new PluginInfo()
				{
					ModuleName = "application",
					DllName = null,
					ExtensionName = "ConnectionViewer"
				};
				// A single state covers four plugins that share the module name "application", so
				// Features lists four labels.
				AddLicenseState(codes, "CORE",
					LicenseCodeFlags.IsInitiallyEnabled
					| LicenseCodeFlags.IsConfigVisible_Local | LicenseCodeFlags.IsConfigEditable_Local
					| LicenseCodeFlags.IsConfigVisible_SkkyHub | LicenseCodeFlags.IsConfigEditable_SkkyHub
					| LicenseCodeFlags.IsConfigVisible_Azure | LicenseCodeFlags.IsConfigEditable_Azure,
					dataBrowser,
					eventLog,
					scriptLog,
					connectionViewer
				);

				var features = new PluginInfo()
				{
					ModuleName = "features",
					DllName = "plugin_AutoUpdate.dll",
					ExtensionName = "Features"
				};
				// Visible only in Azure, so IsAvailable is false for this state locally and in the
				// cloud.
				AddLicenseState(codes, "CORE",
					LicenseCodeFlags.IsInitiallyEnabled
					| LicenseCodeFlags.IsConfigVisible_Azure | LicenseCodeFlags.IsConfigEditable_Azure,
					features
				);

				var ddePlugin = new PluginInfo()
				{
					ModuleName = "dde",
					DllName = null,
					ExtensionName = "DDE"
				};
				// Example: isCloud=true and isAzure=false give IsUserDisable_Local here, while
				// c_LicenseCode_CloudUnavailable is 0 in that same case.
				AddLicenseState(codes, "DDE",
					(isLocalWorkspace || isCloud ? LicenseCodeFlags.IsUserDisable_Local : 0)
					| LicenseCodeFlags.IsLocalFull
					| LicenseCodeFlags.IsAzureFull,
					ddePlugin
				);
				
				// Plugins with billing logic
				//

				var bridgePlugin = new PluginInfo()
				{
					ModuleName = "bridging",
					DllName = null,
					ExtensionName = "Bridging"
				};
				// Entries built from scriptingDeployment add SkkyHub configuration to full local
				// and Azure flags, and set both the SkkyHub and Azure billing bits.
				AddLicenseState(codes, "BRG",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					bridgePlugin
				);
				
				var cameraPlugin = new PluginInfo()
				{
					ModuleName = "camera",
					DllName = "plugin_Camera.dll",
					ExtensionName = "Camera"
				};
				AddLicenseState(codes, "CAM",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					cameraPlugin
				);
				
				var emailPlugin = new PluginInfo()
				{
					ModuleName = "email",
					DllName = "plugin_Email.dll",
					ExtensionName = "Email"
				};
				AddLicenseState(codes, "MAIL",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					emailPlugin
				);
				
				var historyPlugin = new PluginInfo()
				{
					ModuleName = "historian",
					DllName = "plugin_Historian.dll",
					ExtensionName = "Historian"
				};
				// Carries IsInvisible together with full configuration flags, and sets no billing
				// bit.
				AddLicenseState(codes, "HIS",
					(isLocalWorkspace || isCloud ? LicenseCodeFlags.IsUserDisable_Local : 0)
					| LicenseCodeFlags.IsLocalFull
					| LicenseCodeFlags.IsSkkyHubConfig
					| LicenseCodeFlags.IsAzureFull
					| LicenseCodeFlags.IsInvisible,
					historyPlugin
				);
				
				// Several historian variants reuse the module name "generalhistorian" and differ
				// only by DLL and extension name.
				var amazonKinesisPlugin = new PluginInfo()
				{
					ModuleName = "generalhistorian",
					DllName = "plugin_Kinesis.dll",
					ExtensionName = "AmazonKinesis"
				};
				AddLicenseState(codes, "KIN",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					amazonKinesisPlugin
				);
				
				var melnovoHistorianPlugin = new PluginInfo()
				{
					ModuleName = "generalhistorian",
					DllName = "plugin_WWHistorian.dll",
					ExtensionName = "MelnovoHistorian"
				};
				AddLicenseState(codes, "AHI",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					melnovoHistorianPlugin
				);
				
				var influxDbPlugin = new PluginInfo()
				{
					ModuleName = "influxdb",
					DllName = "plugin_InfluxDB.dll",
					ExtensionName = "InfluxDB"
				};
				var influxDbHistorianPlugin = new PluginInfo()
				{
					ModuleName = "generalhistorian",
					DllName = "plugin_InfluxDB.dll",
					ExtensionName = "InfluxDBHistorian"
				};
				// Both plugins come from the same DLL and are covered by the single IFX state.
				AddLicenseState(codes, "IFX",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					influxDbPlugin, influxDbHistorianPlugin
				);
				
				var osiPiPlugin = new PluginInfo()
				{
					ModuleName = "generalhistorian",
					DllName = "plugin_OsiPi.dll",
					ExtensionName = "OsiPiHistorian"
				};
				AddLicenseState(codes, "PI",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					osiPiPlugin
				);
				
				var restHistorianPlugin = new PluginInfo()
				{
					ModuleName = "generalhistorian",
					DllName = "plugin_Rest.dll",
					ExtensionName = "RestHistorian"
				};
				AddLicenseState(codes, "RST",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					restHistorianPlugin
				);
				
				var loggingPlugin = new PluginInfo()
				{
					ModuleName = "logging",
					DllName = "plugin_Logging.dll",
					ExtensionName = "Logging"
				};
				// Built from localAndAzureFlags, so this state has no SkkyHub configuration flag
				// yet still sets the SkkyHub billing bit.
				AddLicenseState(codes, "LOG",
					localAndAzureFlags
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					loggingPlugin
				);
				
				var modbusPlugin = new PluginInfo()
				{
					ModuleName = "modbus",
					DllName = "plugin_Modbus.dll",
					ExtensionName = "Modbus"
				};
				AddLicenseState(codes, "MB",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					modbusPlugin
				);
				
				var mqttClientPlugin = new PluginInfo()
				{
					ModuleName = "mqttclient",
					DllName = "plugin_Mqtt.dll",
					ExtensionName = "MqttClient"
				};
				AddLicenseState(codes, "MQC",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					mqttClientPlugin
				);
				
				var mqttBrokerPlugin = new PluginInfo()
				{
					ModuleName = "mqttbroker",
					DllName = "plugin_MqttBroker.dll",
					ExtensionName = "MqttBroker"
				};
				AddLicenseState(codes, "MQB",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					mqttBrokerPlugin
				);
				
				var notificationsPlugin = new PluginInfo()
				{
					ModuleName = "notifications",
					DllName = "plugin_Notification.dll",
					ExtensionName = "Notifications"
				};
				AddLicenseState(codes, "NOT",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					notificationsPlugin
				);
				
				var opcDaPlugin = new PluginInfo()
				{
					ModuleName = "opcda",
					DllName = "plugin_OPCClient.dll",
					ExtensionName = "OpcDa"
				};
				// Offered for local and Azure only, and billed only in Azure.
				AddLicenseState(codes, "OPC",
					localAndAzureFlags
					| LicenseCodeFlags.IsBillable_Azure,
					opcDaPlugin
				);
				
				var opcUaPlugin = new PluginInfo()
				{
					ModuleName = "opcua",
					DllName = "plugin_OPCUA.dll",
					ExtensionName = "OpcUa"
				};
				AddLicenseState(codes, "OUA",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					opcUaPlugin
				);
				
				var opcAcPlugin = new PluginInfo()
				{
					ModuleName = "opcac",
					DllName = "plugin_OPCUA.dll",
					ExtensionName = "OpcAc"
				};
				AddLicenseState(codes, "OAC",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					opcAcPlugin
				);

				var opcAePlugin = new PluginInfo()
				{
					ModuleName = "opcae",
					DllName = "plugin_OPCAE.dll",
					ExtensionName = "OpcAe"
				};
				AddLicenseState(codes, "OAE",
					localAndAzureFlags
					| LicenseCodeFlags.IsBillable_Azure,
					opcAePlugin
				);

				var classicHdaPlugin = new PluginInfo()
				{
					ModuleName = "classichda",
					DllName = "plugin_ClassicHDA.dll",
					ExtensionName = "ClassicHda"
				};
				AddLicenseState(codes, "HDA",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					classicHdaPlugin
				);

				var redundancyPlugin = new PluginInfo()
				{
					ModuleName = "redundancy",
					DllName = "plugin_Redundancy.dll",
					ExtensionName = "Redundancy"
				};
				AddLicenseState(codes, "RED",
					scriptingDeployment
					| LicenseCodeFlags.IsBillable_SkkyHub
					| LicenseCodeFlags.IsBillable_Azure,
					redundancyPlugin
				);

				var tunnelPlugin = new PluginInfo()
				{
					ModuleName = "tunnel",
					DllName = "plugin_TCP.dll",
					ExtensionName = "Tunnel"
				};
				// IsUserDisable_Local is set here whatever the values of isCloud and isAzure.
				AddLicenseState(codes, "MIR",
					LicenseCodeFlags.IsInitiallyEnabled
					| LicenseCodeFlags.IsUserDisable_Local
					| LicenseCodeFlags.IsConfigVisible_Local | LicenseCodeFlags.IsConfigEditable_Local
					| LicenseCodeFlags.IsConfigVisible_Azure | LicenseCodeFlags.IsConfigEditable_Azure
					| LicenseCodeFlags.IsBillable_Azure,
					tunnelPlugin
				);

				var webServerPlugin = new PluginInfo()
				{
					ModuleName = "webserver",
					DllName = "plugin_WebServer.dll",
					ExtensionName = "WebServer"
				};
				// Visible but not editable in Azure, while it is editable locally.
				AddLicenseState(codes, "WEB",
					LicenseCodeFlags.IsInitiallyEnabled
					| LicenseCodeFlags.IsUserDisable_Local
					| LicenseCodeFlags.IsConfigVisible_Local | LicenseCodeFlags.IsConfigEditable_Local
					| LicenseCodeFlags.IsConfigVisible_Azure
					| LicenseCodeFlags.IsBillable_Azure,
					webServerPlugin
				);

				var silverlightPlugin = new PluginInfo()
				{
					ModuleName = "webview",
					DllName = "plugin_Silverlight.dll",
					ExtensionName = "WebView"
				};
				// Built separately: IsUserDisable_Local is dropped only when isAzure is true, so a
				// cloud workspace keeps it. The state is also marked with IsService and
				// IsInvisible.
				tempLicenseCodeFlags =
					(isAzure ? 0 : LicenseCodeFlags.IsUserDisable_Local)
					| LicenseCodeFlags.IsLocalFull
					| LicenseCodeFlags.IsConfigVisible_Azure
					| LicenseCodeFlags.IsService
					| LicenseCodeFlags.IsInvisible;
				AddLicenseState(codes, "SLT", tempLicenseCodeFlags,
					silverlightPlugin
				);

				var systemMonitorPlugin = new PluginInfo()
				{
					ModuleName = "sysmon",
					DllName = "plugin_Sysmon.dll",
					ExtensionName = "Sysmon"
				};
				// Follows the same rule as DDE and HIS: the user-disable bit is granted in local
				// and cloud workspaces but not in an Azure-only one.
				AddLicenseState(codes, "MON",
					( isLocalWorkspace || isCloud ? LicenseCodeFlags.IsUserDisable_Local : 0)
						| LicenseCodeFlags.IsLocalFull | LicenseCodeFlags.IsInvisible,
					systemMonitorPlugin
				);

				#endregion

				// The cache is assigned only after every state has been added, so a refresh
				// replaces it in one step, and callers holding the previous collection keep it
				// unchanged.
				m_LicenseCodeDetails = codes;
			}

			return m_LicenseCodeDetails;
		}

		private static void InitializeExtendedPropertyDictionaries()
		{
			// Fills m_LicenseDescriptions from the two literal types passed here; the pairing of
			// keys to values is decided inside ReflectionHelper.AssociateLiterals.
			ReflectionHelper.AssociateLiterals<string>(m_LicenseDescriptions,
				typeof(Valrotia.DataHub.Security.Literals.Plugins.LicenseTypes),
                typeof(Valrotia.DataHub.Security.Literals.Plugins.LicenseDescriptions)
				);
		}

		#endregion

		#region Public methods -- overrides

		public override string ToString()
		{
			// A null in the interpolation prints nothing, so a count of 1 gives "plugin" and any
			// other count, including 0, gives "plugins". GetType().Name reports the runtime type,
			// so a subclass shows its own name.
			return $"{GetType().Name}: {LicenseCode} '{Features}' ({(IsEnabled ? "enabled" : "disabled")} | {Plugins.Count} plugin{ (Plugins.Count == 1 ? null : "s")})";
		}
		
		#endregion

		#region Protected methods

		/// <summary>
		/// The method is public and virtual, so callers can raise a notification for any name, such
		/// as Features after editing Plugins in place.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate to a local keeps the null check and the call on the same value,
			// even if a subscriber detaches in between.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
	}
}
