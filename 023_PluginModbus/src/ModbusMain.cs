/*
 * Runs the Modbus plugin: it loads settings, registers DataHub commands, and keeps the client
 * threads in step with the current settings. Editing commands change a working copy of the
 * settings, which is created on first use. That copy only takes effect when ModbusApplySettings or
 * a reload passes it through AssertSettings; ModbusCancelSettings drops it. AssertSettings
 * compares the new settings with the old ones and stores a copy as Settings. It then adds,
 * updates, moves or removes client specs on ModbusClientThread instances through RunInThreadAsync.
 * Slave and point name patterns from commands are shell-style globs, turned into anchored regexes
 * by PatternToRegex and CharClass.
 */
using System;
using System.Collections.Generic; 
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows; 
using System.Windows.Forms; 
using System.Windows.Threading; 

using Cet.IO;

using Valrotia;
using ThreadClass = Valrotia.ThreadClass;

using Cet.IO.Protocols.Modbus;

namespace Plugin_Modbus
{
	/// <summary>
	/// Plugin entry point. The host calls OnActivatePlugin, then OnLoadComplete, and the config
	/// hooks while the configuration window is open.
	/// </summary>
	public class ModbusMain : PluginClass
	{
		/// <summary>
		/// Live settings. Null until the first AssertSettings call during activation, and after
		/// that replaced only by AssertSettings with a copy of the incoming settings.
		/// </summary>
		public	ModbusSettings				Settings; 
		/// <summary>
		/// Non-null only between OnInitConfig and OnDestroyConfig. AssertSettings and
		/// SetClientStatus push changes into it only while it is set.
		/// </summary>
		private ModbusConfigControl			ConfigWindow; 
		/// <summary>
		/// Threads created by InstantiateClient. Each one removes itself on the main line when it
		/// raises IsTerminating. The Find* helpers search this list to locate or place client
		/// specs.
		/// </summary>
		private List<ModbusClientThread>	ClientThreads; 

		public	Dispatcher					Dispatcher;

		/// <summary>
		/// Static registry key root, set during activation. The window and column helpers below
		/// pass it through, so they depend on activation having run.
		/// </summary>
		private static string				RegKeyBase;

		// Tracks the current singleton instance of the plugin for others to consume.
		public static ModbusMain Current; 

		// DataHub Configuration command processing 
		private delegate string DataHubCommandHandler(string[] args);
		/// <summary>
		/// Maps command names to handlers. Filled by the private AddDataHubCommand; registering the
		/// same name twice makes Dictionary.Add throw.
		/// </summary>
		private Dictionary<string, DataHubCommandHandler> DataHubCommands = 
			new Dictionary<string, DataHubCommandHandler>(); 

		// Work in progress during configuration edits 
		ModbusSettings _WorkingSettings = null;

		/// <summary>
		/// Every construction overwrites Current, so it always refers to the most recently
		/// constructed instance.
		/// </summary>
		public ModbusMain() : base()
		{
			Current = this; 

			m_HaveConfig = true;
			m_PluginName = "Modbus";
			m_TranslationDomain = "modbus";
			m_LicenseAbbrev = "MB";
			m_IconFile = "Plugin_Modbus.bmp";

			// Captures the dispatcher of whichever thread constructs the plugin.
			Dispatcher = Dispatcher.CurrentDispatcher; 

			ClientThreads = new List<ModbusClientThread>(); 
		}

		/// <summary>
		/// A missing or unreadable config file yields null, which is replaced by default settings.
		/// Parent references and unique names are fixed up before AssertSettings. Because Settings
		/// is still null, that call counts as a change, skips writing the file back, and starts
		/// every enabled client.
		/// </summary>
		public override void OnActivatePlugin()
		{
			base.OnActivatePlugin();

			ModbusSettings settings = ReadConfigFile<ModbusSettings>(m_ConfigFile);
			if (settings == null)
				settings = new ModbusSettings(); 

			settings.FixParentReferences(); 
			settings.InitializeUniqueNames(); 

			RegKeyBase = HKCURegistryKey; 

			// Register commands 
			uint auth_flags = 0x20; 

			// Argument counts include the command name in argv[0]. Here 2,2 means the name plus
			// the enabled flag that the handler reads from argv[1].
			AddDataHubCommand("ModbusEnableMaster", 2, 2, 
				"(ModbusEnableMaster enabled)", 
				auth_flags, 
				ModbusEnableMasterHandler); 
			AddDataHubCommand("ModbusReloadSettings", 1, 2, 
				"(ModbusReloadSettings [filename])", 
				auth_flags, 
				ModbusReloadSettingsHandler); 
			AddDataHubCommand("ModbusApplySettings", 1, 1, 
				"(ModbusApplySettings)", 
				auth_flags, 
				ModbusApplySettingsHandler); 
			AddDataHubCommand("ModbusCancelSettings", 1, 1, 
				"(ModbusCancelSettings)", 
				auth_flags, 
				ModbusCancelSettingsHandler); 
			// Ten arguments: the command name plus argv[1] to argv[9], in the order that
			// ModbusCreateSlaveHandler reads them.
			AddDataHubCommand("ModbusCreateSlave", 10, 10, 
				"(ModbusCreateSlave slaveName (type host port) dataDomain pollMs retryMs maxMsgLength slaveId (mbfunctions) (addrFlags))", 
				auth_flags, 
				ModbusCreateSlaveHandler); 
			AddDataHubCommand("ModbusDeleteSlave", 2, 2, 
				"(ModbusDeleteSlave slaveNamePattern)", 
				auth_flags, 
				ModbusDeleteSlaveHandler); 
			AddDataHubCommand("ModbusEnableSlave", 3, 3, 
				"(ModbusEnableSlave slaveNamePattern enabled)", 
				auth_flags, 
				ModbusEnableSlaveHandler); 
			// Twelve arguments: the ten used by ModbusSlaveAddPoint, plus the item count in
			// argv[10] and the start number in argv[11].
			AddDataHubCommand("ModbusSlaveAddRange", 12, 12, 
				"(ModbusSlaveAddRange slaveName pointName blockType type address allowWrites tftype " + 
				"(multiply add)|(modbusMin modbusMax pointMin pointMax clampMin clampMax) " + 
				"(convert pointType) itemCount startNumber)", 
				auth_flags, 
				ModbusSlaveAddRangeHandler); 
			AddDataHubCommand("ModbusSlaveAddPoint", 10, 10, 
				"(ModbusSlaveAddPoint slaveName pointName blockType type address allowWrites tftype " + 
				"(multiply add)|(modbusMin modbusMax pointMin pointMax clampMin clampMax) (convert pointType))", 
				auth_flags, 
				ModbusSlaveAddPointHandler); 
			AddDataHubCommand("ModbusSlaveDeletePoint", 3, 3, 
				"(ModbusSlaveDeletePoint slaveName pointNamePattern)", 
				auth_flags, 
				ModbusSlaveDeletePointHandler); 
			AddDataHubCommand("ModbusQuerySlaves", 1, 2, 
				"(ModbusQuerySlaves [pattern])", 
				auth_flags, 
				ModbusQuerySlavesHandler); 
			AddDataHubCommand("ModbusQuerySlave", 2, 2, 
				"(ModbusQuerySlave name)", 
				auth_flags, 
				ModbusQuerySlaveHandler); 
			AddDataHubCommand("ModbusQueryMasterStatus", 1, 2, 
				"(ModbusQueryMasterStatus)", 
				auth_flags, 
				ModbusQueryMasterStatusHandler); 

			// Applied only after every command is registered.
			AssertSettings(settings);
		}

		/// <summary>
		/// Labels go through the _ translation call. Both OnLoadComplete and OnInitConfig set them.
		/// </summary>
		private void SetConfigLabels()
		{
			m_ConfigLabel = _("Modbus Driver Configuration"); 
			m_IconLabel = _("Modbus"); 
		}

		public override void OnLoadComplete(string commandline)
		{
			SetConfigLabels(); 
		}

		/// <summary>
		/// The removal is queued to run on the client's own thread, not on the caller's. A null
		/// thread means nothing is running the client, so nothing is queued.
		/// </summary>
		private void TerminateClient(ModbusClientThread clientThread, Guid clientId, bool restart)
		{
			if (clientThread != null)
			clientThread.RunInThreadAsync(() => 
				{ 
					clientThread.RemoveClientSpecById(clientId); 
				}); 
		}

		/// <summary>
		/// Finds the thread currently running this client id. If none is running it, the call does
		/// nothing.
		/// </summary>
		private void TerminateClient(Guid clientId, bool restart)
		{
			TerminateClient(FindClientThread(clientId), clientId, restart); 
		}

		/// <summary>
		/// The thread receives the result of client.Copy() rather than the settings entry that
		/// AssertSettings holds.
		/// </summary>
		private void UpdateClient(ModbusClientSpec client)
		{
			ModbusClientThread clientThread = FindClientThread(client.Id); 
			clientThread.RunInThreadAsync(() => 
				{ 
					clientThread.UpdateClient(client.Copy()); 
				}); 
		}

		/// <summary>
		/// Starts a new thread only when both the master and this client are enabled. The thread
		/// gets a copy of the spec. The settings spec records the thread in client.Thread, which is
		/// what AssertSettings later compares against. IsTerminating is hooked so the thread leaves
		/// ClientThreads when it stops.
		/// </summary>
		private void InstantiateClient(ModbusClientSpec client)
		{
			if (Settings.ClientSettings.IsEnabled && client.IsEnabled)
			{ 
				ModbusClientSpec localSpec = client.Copy(); 
				client.IsRestarting = false; 
				ModbusClientThread clientThread = InstantiateThread("Plugin_Modbus.ModbusClientThread", localSpec) as ModbusClientThread; 
				client.Thread = clientThread; 
				ClientThreads.Add(clientThread); 
				clientThread.IsTerminating += thread_IsTerminating; 
			}
		}

		/// <summary>
		/// Returns the first thread whose GetRunningClient reports this id, or null when no thread
		/// is running it.
		/// </summary>
		private ModbusClientThread FindClientThread(Guid id)
		{
			return ClientThreads.FirstOrDefault(x => x.GetRunningClient(id) != null); 
		}

		/// <summary>
		/// First-fit: returns the first thread in list order that accepts the spec, or null.
		/// </summary>
		private ModbusClientThread FindCandidateThread(ModbusClientSpec spec)
		{
			return ClientThreads.FirstOrDefault(x => x.CanAcceptClient(spec)); 
		}

		private ModbusClientThread[] FindCandidateThreads(ModbusClientSpec spec)
		{
			return ClientThreads.Where(x => x.CanAcceptClient(spec)).ToArray(); 
		}

		/// <summary>
		/// Picks the accepting thread with the most clients; on a tie the earlier one is kept. For
		/// example, with candidate counts 2, 5 and 5 the second thread is chosen. Returns null when
		/// no thread accepts the spec.
		/// </summary>
		private ModbusClientThread FindBestCandidateThread(ModbusClientSpec spec)
		{
			ModbusClientThread[] candidates = FindCandidateThreads(spec); 
			ModbusClientThread found = null; 

			foreach (ModbusClientThread candidate in candidates)
			{
				if ((found == null) || (found.ClientCount < candidate.ClientCount))
					found = candidate; 
			}
			return found; 
		}

		/// <summary>
		/// Raised from the terminating thread. The removal is marshalled onto the main line so that
		/// ClientThreads is only modified there.
		/// </summary>
		private void thread_IsTerminating(ThreadClass sender)
		{
			RunInMainlineAsync(() => 
			{
				ModbusClientThread clientThread = sender as ModbusClientThread; 
				ClientThreads.Remove(clientThread); 
			}); 
		}

		/// <summary>
		/// The window edits a copy, so the live Settings stay untouched until OnApplyConfig. This
		/// method requires Settings to be set, which activation guarantees.
		/// </summary>
		public override Control OnInitConfig()
		{
			ConfigWindow = new ModbusConfigControl(); 
			ConfigWindow.Settings = Settings.Copy(); 
			ConfigWindow.Plugin = this; 

			Settings.FixParentReferences(); 
			SetConfigLabels(); 

			// Return control containing user interface 
			return ConfigWindow; 
		}

		/// <summary>
		/// Pulls the control values into ConfigWindow.Settings first; AssertSettings then copies
		/// them and sends a fresh copy back to the window.
		/// </summary>
		public override void OnApplyConfig()
		{
			ConfigWindow.GetCurrentConfiguration(); 
			AssertSettings(ConfigWindow.Settings);			
		}

		/// <summary>
		/// Incoming settings from a file, the window or commands may carry stale Status values. The
		/// live Status of each client is carried over by matching Id. Clients present on only one
		/// side are left unchanged, and a null on either side skips the step entirely.
		/// </summary>
		private void PreserveTransientInformation(ModbusSettings dst, ModbusSettings src)
		{
			if (src != null && dst != null)
			{
				foreach (ModbusClientSpec client in src.ClientSettings.Clients)
				{
					ModbusClientSpec dstClient = dst.FindClientById(client.Id); 

					if (dstClient != null)
					{
						dstClient.Status = client.Status; 
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the settings differed and were applied. Equal settings leave the
		/// threads and the file untouched.
		/// </summary>
		private bool AssertSettings(ModbusSettings newSettings)
		{
			// A null Settings, which only occurs on the first call from activation, always counts
			// as a change.
			bool changed = ((Settings == null) || (!Settings.Equals(newSettings))); 

			if (changed)
			{
				ModbusSettings oldSettings = Settings; 
				Settings = newSettings.Copy(); 

				// Status is restored after the copy so that live client states survive. The config
				// file write that follows is skipped when oldSettings is null, so loading at
				// activation never rewrites the file.
				PreserveTransientInformation(Settings, oldSettings); 

				// Save changed settings to config file 
				if (oldSettings != null)
					WriteConfigFile<ModbusSettings>(Settings, m_ConfigFile); 

				// If client is disabled, shut down any active client connections 
				if (!Settings.ClientSettings.IsEnabled)
				{
					// On the first call there are no old clients, so there is nothing to stop.
					if (oldSettings != null)
					{ 
						// Uses the old specs because those are the ones whose Thread was set by
						// InstantiateClient.
						foreach (ModbusClientSpec client in oldSettings.ClientSettings.Clients)
						{
							if (client.Thread != null)
							{
								ModbusClientThread clientThread = client.Thread; 
								clientThread.RunInThreadAsync (() => 
								{
									// Removes every client the thread runs, not just this spec.
									// Several specs on one thread therefore queue the same sweep
									// more than once.
									clientThread.ForAllClients((x) => 
										{ 
											clientThread.RemoveClientSpec(x); 
										}); 
								}); 
							}
						}
					}
				}
				else
				{
					// Examine client specifications which are different and apply the changes 
					List<ModbusClientSpec> terminateList = new List<ModbusClientSpec>(); 

					// Process instantiations and replacements first 
					foreach (ModbusClientSpec client in Settings.ClientSettings.Clients)
					{
						// oldClient is null for a new id and on the first call. clientThread is
						// null when no thread runs the client, for example when it was disabled
						// before. Either case is handled as a fresh start.
						ModbusClientSpec oldClient = (oldSettings == null) ? null : oldSettings.FindClientById(client.Id); 
						ModbusClientThread clientThread = FindClientThread(client.Id); 

						if (oldClient == null || clientThread == null)
						{
							// Client not found so instantiate it 
							if (Settings.ClientSettings.IsEnabled && client.IsEnabled)
							{
								// New clients use first-fit placement, whereas changed clients
								// below go to the most loaded accepting thread.
								ModbusClientThread candidate = FindCandidateThread(client);  
								if (candidate != null)
								candidate.RunInThreadAsync(() =>
									{
										candidate.AddClientSpec(client, false); 
									}); 	
								else
								InstantiateClient(client); 
							}
						}
						else if ((!Settings.ClientSettings.IsEnabled) || (!client.IsEnabled))
						{
							// Disabled terminate now 
							terminateList.Add (client); 
						}
						else if (!oldClient.Equals(client))
						{
							// Client needs changes. If it fits in the existing thread then copy it over 
							// otherwise terminate and instantiate 
							ModbusClientThread candidate = FindBestCandidateThread(client); 
							// If the best candidate is the thread already holding the spec, the
							// client is updated in place. Otherwise it is removed from its current
							// thread and added to the candidate, or to a new thread.
							if (client.Thread == candidate)
							UpdateClient(client); 
							else
							{
								// Terminate old client 
								TerminateClient(client.Id, false); 
								if (candidate != null)
								candidate.RunInThreadAsync(() =>
									{
										candidate.AddClientSpec(client, false); 
									}); 	
								else
								InstantiateClient(client); 
							}
						}
					}

					// Terminate now expendable clients 
					foreach (ModbusClientSpec client in terminateList)
					{
						// Disabled clients are stopped only after all additions and updates have
						// been queued.
						TerminateClient(client.Id, false); 
					}

					// Delete removed clients 
					if (oldSettings != null)
					{
						// Ids present in the old settings but missing from the new ones are
						// removed from whatever thread runs them.
						foreach (ModbusClientSpec client in oldSettings.ClientSettings.Clients.Where(x => Settings.FindClientById(x.Id) == null))
						{ 
							TerminateClient(client.Id, false); 
						}
					}
				}

				// Install updated settings in configuration window, if it is open 
				if (ConfigWindow != null)
				ConfigWindow.Settings = Settings.Copy(); 
			}			
			// True means the new settings were installed, even if no thread work was needed.
			return changed; 
		}

		/// <summary>
		/// These four helpers store and restore UI layout under RegKeyBase through extension
		/// methods on Form and ListView.
		/// </summary>
		public static void SaveWindowSize(Form window, string keyname)
		{
			window.SaveWindowSize(RegKeyBase, keyname); 
		}

		public static void RestoreWindowSize(Form window, string keyname, bool positionOnly = false)
		{
			window.RestoreWindowSize(RegKeyBase, keyname, positionOnly); 
		}

		public static void SaveColumnWidths(ListView grid, string registryNamePrefix)
		{
			grid.SaveColumnWidths(RegKeyBase, registryNamePrefix); 
		}

		public static void RestoreColumnWidths(ListView grid, string registryNamePrefix)
		{
			grid.RestoreColumnWidths(RegKeyBase, registryNamePrefix); 
		}

		/// <summary>
		/// Clearing the reference stops AssertSettings and SetClientStatus from pushing to a closed
		/// window.
		/// </summary>
		public override void OnDestroyConfig()
		{
			ConfigWindow = null; 
		}

		/// <summary>
		/// Created as a copy of Settings on the first access by an editing command. It persists
		/// across commands until apply, cancel or reload clears it. The query handlers read
		/// _WorkingSettings directly so that they never create it.
		/// </summary>
		private ModbusSettings WorkingSettings
		{
			get 
			{ 
				if (_WorkingSettings == null) 
					_WorkingSettings = Settings.Copy(); 
				return _WorkingSettings; 
			}
		}

		/// <summary>
		/// Registers the command with the host and records its handler for ProcessDataHubCommand.
		/// </summary>
		private void AddDataHubCommand(string name, int minargs, int maxargs, string description, 
			uint auth_flags, DataHubCommandHandler handler)
		{ 
			base.AddDataHubCommand(name, minargs, maxargs, description, auth_flags); 
			DataHubCommands.Add (name, handler); 
		}

		/// <summary>
		/// Dispatches on argv[0]; unknown names return failure code 11. A null, empty or
		/// "(error"-prefixed result is also logged. The second element of that expression is split
		/// on ':' into at most three parts, and parts 1 and 2 are written to the log.
		/// </summary>
		public override string ProcessDataHubCommand(string [] argv)
		{
			String s = "nil";

			if (DataHubCommands.ContainsKey(argv [0]))
			{
				s = DataHubCommands [argv [0]] (argv); 
				if ((String.IsNullOrEmpty(s)) || (s.StartsWith("(error", StringComparison.InvariantCultureIgnoreCase))) 
				{
					LispString ls = new LispString (s); 
					string[] parts = ls.GetNextExpression ()[1].Split (new char [] {':'}, 3); 
					DataHubLog (4, LOG_CLASSES.LOG_FAIL, String.Format ("[Modbus] {0}: {1}: {2}",
						_("error"), parts [1], parts [2])); 
				}
			}
			else 
			{
				s = CommandFailure (argv, 11, _("No such command")); 
			}

			return s; 
		}

		/// <summary>
		/// Only the first character counts. "1", "y", "Y", "t" or "T" mean true, so "yes", "true"
		/// and "10" are true. "0", "nil", "false", empty or null give false.
		/// </summary>
		private bool GetBool(string s)
		{
			if (String.IsNullOrEmpty (s))
				return false; 
			return ("1yYtT".Contains (s [0])); 
		}

		/// <summary>
		/// Changes only the working copy. Threads start or stop when ModbusApplySettings runs
		/// AssertSettings.
		/// </summary>
		private string ModbusEnableMasterHandler(string[] argv)
		{
			// Is master to be enabled - affects starting and stopping 
			bool enabled = GetBool (argv [1]); 
			WorkingSettings.ClientSettings.IsEnabled = enabled; 
			return CommandSuccess (argv); 
		}

		/// <summary>
		/// With no filename argument, the plugin's own config file is reloaded.
		/// </summary>
		private string ModbusReloadSettingsHandler(string[] argv)
		{
			// Reload master settings and/or client settings from files 
			string filename = argv.Length > 1 ? argv[1] : m_ConfigFile; 

			bool loaded = ReloadSettingsFile (filename); 

			string result = null; 
			if (loaded)
				result = CommandSuccess (argv); 
			else 
			result = CommandFailure (argv, 1, String.Format(_("Could not load configuration file: {0}"), filename)); 

			return result; 
		}

		/// <summary>
		/// A readable file goes through the same preparation as at activation and is then asserted.
		/// The working copy is discarded whether or not the load succeeds, so pending command edits
		/// are lost either way.
		/// </summary>
		public bool ReloadSettingsFile(string filename)
		{
			bool loaded = false; 

			ModbusSettings settings = ReadConfigFile<ModbusSettings>(filename);
			if (settings != null)
			{
				settings.FixParentReferences(); 
				settings.InitializeUniqueNames(); 
				AssertSettings(settings); 
				loaded = true; 
			}
			_WorkingSettings = null; 
			return loaded;
		}

		/// <summary>
		/// Succeeds whenever a working copy exists, even if AssertSettings finds nothing changed.
		/// </summary>
		private string ModbusApplySettingsHandler(string[] argv)
		{
			string result = null; 

			// Apply and commit any changed settings from the work in progress object to the master 
			if (_WorkingSettings != null)
			{
				AssertSettings(_WorkingSettings); 
				// Erase work in progress 
				_WorkingSettings = null; 
				result = CommandSuccess (argv);
			}
			else 
			{
				result = CommandFailure (argv, 1, _("No outstanding changes to apply")); 
			}

			return result; 
		}

		/// <summary>
		/// Drops uncommitted edits without touching Settings or any threads.
		/// </summary>
		private string ModbusCancelSettingsHandler(string[] argv)
		{
			string result = null; 
			if (_WorkingSettings != null)
			{
				// Wipe out any changes made since last commit 
				_WorkingSettings = null; 
				result = CommandSuccess (argv); 
			}
			else 
			{
				result = CommandFailure (argv, 1, _("No outstanding changes to cancel")); 
			}
			return result; 
		}

		/// <summary>
		/// Reads argv[1] name, [2] "(type host port)", [3] data domain, [4] poll ms, [5] retry ms,
		/// [6] max message length, [7] unit id, [8] function list and [9] address flags. Checks run
		/// in order and the first failure is returned.
		/// </summary>
		private string ModbusCreateSlaveHandler(string[] argv)
		{
			string result = null; 

			// slaveName interface dataDomain pollMs retryMs maxmsg unitId fnList addrFlags 
			string name = argv [1]; 
			string dataDomain = argv [3]; 
		
			int polltime = 1000; 
			int retrytime = 5000; 
			int maxLength = 256; 
			int unitId = 1; 

			// (tcp host port) 

			LispString ls1 = new LispString (argv [2]); 
			// The interface list is expected to yield the type, host and port as iface[0] to
			// iface[2].
			string[] iface = ls1.GetNextExpression (); 

			// Mbfunc list for this client, and addrFlags for this client 
			LispString ls2 = new LispString (argv [8]); 
			string[] functions = ls2.GetNextExpression (); 

			LispString ls3 = new LispString (argv [9]); 
			string[] addrFlags = ls3.GetNextExpression (); 

			// int.TryParse sets its output to 0 on failure, so the initial defaults never survive.
			// A bad max length becomes 0 and is rejected by the 20–260 check, while a bad unit id
			// becomes 0 and is accepted.
			int.TryParse (argv [4], out polltime); 
			int.TryParse (argv [5], out retrytime); 
			int.TryParse (argv [6], out maxLength); 
			int.TryParse (argv[7], out unitId); 

			// Exact, case-sensitive name match against the working copy.
			ModbusClientSpec existing = GetClient (WorkingSettings.ClientSettings, name); ; 

			if (iface.Length < 3)
			{
				result = CommandFailure (argv, 1, String.Format(_("Insufficient information in interface specification: {0}"), 
					argv [2])); 
			}
			else if (iface [0].ToLower () != "tcp")
			{
				result = CommandFailure (argv, 1, String.Format (_("Interface type must be tcp ({0} provided)"), 
					iface [0])); 
			}
			else if (polltime < ModbusClientSpec.MinimumPollMs)
			{
				result = CommandFailure (argv, 1, String.Format (_("Poll time must be at least {0} ms"), 
					ModbusClientSpec.MinimumPollMs)); 
			}
			else if (retrytime < ModbusClientSpec.MinimumRetryMs)
			{
				result = CommandFailure (argv, 1, String.Format (_("Retry time must be at least {0} ms"), 
					ModbusClientSpec.MinimumRetryMs)); 
			}
			else if (maxLength < 20 || maxLength > 260)
			{
				result = CommandFailure (argv, 1, String.Format (_("Maximum message length must be between 20 and 260 bytes ({0} provided)"), 
					maxLength)); 
			}
			else if (existing != null)
			{
				result = CommandFailure (argv, 1, String.Format (_("Slave configuration named {0} already exists"), 
					name)); 
			}
			else if (String.IsNullOrEmpty(name))
			{
				result = CommandFailure (argv, 1, String.Format (_("Slave configuration name cannot be blank"))); 
			}
			else if (String.IsNullOrEmpty(dataDomain))
			{
				result = CommandFailure (argv, 1, String.Format (_("Data domain name cannot be blank"))); 
			}
			else if (unitId < 0 || unitId > 255)
			{
				result = CommandFailure (argv, 1, String.Format (_("Slave ID must be in the range 0-255 ({0} provided)"), 
					argv [7]));  
			}
			else 
			{
				ModbusClientSpec client = new ModbusClientSpec(); 
				// The 502 default is also replaced by TryParse, so a non-numeric port becomes 0.
				int port = 502; 
				int.TryParse (iface [2], out port); 
				client.DataDomain = dataDomain; 
				client.Host = iface [1]; 
				client.Port = port; 
				// New slaves start disabled and need ModbusEnableSlave followed by
				// ModbusApplySettings before they run.
				client.IsEnabled = false; 
				client.PollingRateMs = polltime; 
				client.MaxMessageLength = maxLength; 
				client.ConnectionRetryMs = retrytime; 
				client.Name = name; 
				client.UnitNumber = unitId; 

				// Connection flags affecting bit order and Modbus address ranges 
				foreach (string flag in addrFlags)
				{
					switch (flag.ToLower ())
					{
					case "bitorderreversed": 
						client.BitOrderReversed = true; 
						break; 
					case "onebasedaddressing": 
						client.OneBasedAddressing = true; 
						break; 
					case "onebasedbitaddressing": 
						client.OneBasedBitAddressing = true; 
						break; 
					default: 
						DataHubLog (4, LOG_CLASSES.LOG_FAIL, String.Format (_("[Modbus] Unrecognized Modbus connection flag: {0}"), flag)); 
						break; 
					}
				}

				// Allowed functions 
				client.CanWriteSingleCoil = client.CanWriteSingleRegister = 
					client.CanWriteMultipleCoils = client.CanWriteMultipleRegisters = client.CanMaskWriteRegister = false; 
				// All five write permissions start cleared and are then granted from the list. "*"
				// grants every one of them. The numbers 5, 6, 15, 16 and 22 each grant one. Any
				// other entry is ignored without error; for example, "(5 16 3)" grants single coil
				// and multiple registers only.
				foreach (string function in functions) 
				{
					if (function == "*")
					{ 
						client.CanWriteSingleCoil = client.CanWriteSingleRegister = 
							client.CanWriteMultipleCoils = client.CanWriteMultipleRegisters = client.CanMaskWriteRegister = true; 
					}
					else 
					{
						int fn; 
						if (int.TryParse (function, out fn))
						{
							switch (fn)
							{
							case 5: 
								client.CanWriteSingleCoil = true; 
								break; 
							case 6: 
								client.CanWriteSingleRegister = true; 
								break; 
							case 15: 
								client.CanWriteMultipleCoils = true; 
								break; 
							case 16: 
								client.CanWriteMultipleRegisters = true; 
								break; 
							case 22: 
								client.CanMaskWriteRegister = true; 
								break; 
							}
						}
					}
				}

				// Added to the working copy only.
				WorkingSettings.ClientSettings.Clients.Add (client); 
				result = CommandSuccess (argv); 
			}

			return result; 
		}

		/// <summary>
		/// Reads the working copy if one exists, otherwise the live settings. The default pattern
		/// is "*". Output looks like "(ModbusQuerySlaves (a b))". An invalid glob matches nothing
		/// and gives "(ModbusQuerySlaves ())".
		/// </summary>
		private string ModbusQuerySlavesHandler(string[] argv)
		{
			string result = null; 

			ModbusSettings settings = (_WorkingSettings == null) ? Settings : _WorkingSettings; 
			StringBuilder sb = new StringBuilder (); 
			string pattern = (argv.Length > 1) ? argv [1] : "*"; 
			List<ModbusClientSpec> list = GetMatchingClients(settings.ClientSettings, pattern).ToList(); 

			sb.AppendFormat ("({0} (", argv [0]); 
			for (int i = 0; i < list.Count; i++)
			{
				if (i != 0)
					sb.Append (" "); 
				sb.AppendFormat ("{0}", list [i].Name); 
			}
			sb.Append ("))"); 
			result = sb.ToString (); 
			return result; 
		}

		/// <summary>
		/// Looks up a property first, then a field, including non-public instance members. A
		/// missing member or a null value becomes "nil". A bool becomes "t" or "nil". A number is
		/// returned unchanged. Anything else becomes an escaped Lisp string.
		/// </summary>
		private object getPropertyValue(object inst, string name)
		{
			const System.Reflection.BindingFlags flags = 
				System.Reflection.BindingFlags.Public | 
				System.Reflection.BindingFlags.NonPublic | 
				System.Reflection.BindingFlags.Instance | 
				System.Reflection.BindingFlags.FlattenHierarchy | 
				System.Reflection.BindingFlags.GetProperty | 
				System.Reflection.BindingFlags.GetField; 
			object value = null; 
			var propInfo = inst.GetType().GetProperty(name, flags); 
			if (propInfo != null)
			{ 
				value = propInfo.GetValue (inst, null); 
			}
			else 
			{ 
				var fieldInfo = inst.GetType().GetField(name, flags); 
				if (fieldInfo != null)
				{
					value = fieldInfo.GetValue(inst); 
				}
			}

			if (value == null)
			{
				value = "nil"; 
			}
			else if (value is bool)
			{ 
				value = (bool)value ? "t" : "nil"; 
			}
			else if (!ModbusUtilities.IsNumber(value))
			{ 
				value = LispString.EscapedString(value.ToString(), true, true); 
			}
			return value; 
		}

		/// <summary>
		/// Appends " (propName value)" using the Lisp form produced by getPropertyValue.
		/// </summary>
		private void AddPropertyToString(StringBuilder sb, object inst, string propName)
		{
			object value = getPropertyValue (inst, propName); 
			if (value == null)
			{ 
				sb.AppendFormat (" ({0} {1})", propName, "nil"); 
			}
			else 
			{
				sb.AppendFormat (" ({0} {1})", propName, value); 
			}
		}

		private void AddPropertiesToString(StringBuilder sb, object inst, string [] propNames)
		{
			foreach (string propName in propNames)
			{ 
				AddPropertyToString (sb, inst, propName); 
			}
		}

		/// <summary>
		/// Reads the working copy if one exists, otherwise the live settings. Builds
		/// "(ModbusQuerySlave (Name ...) ... (Points (point|range (Address ...) ... (transform Mode
		/// ...)) ...))".
		/// </summary>
		private string ModbusQuerySlaveHandler(string[] argv)
		{
			string result = null; 


			ModbusSettings settings = (_WorkingSettings == null) ? Settings : _WorkingSettings; 
			ModbusClientSpec spec = GetClient (settings.ClientSettings, argv [1]); 
			StringBuilder sb = new StringBuilder (); 

			// Each name is read through reflection, so a renamed member silently reports nil
			// instead of failing.
			string[] clientPropNames = {
				"Name", 
				"CanMaskWriteRegister", 
				"CanWriteMultipleCoils",
				"BitOrderReversed", 
				"CanWriteMultipleRegisters",
				"CanWriteSingleCoil",
				"CanWriteSingleRegister",
				"ConnectionRetryMs",
				"DataDomain", 
				"Host", 
				"IsEnabled", 
				"MaxMessageLength", 
				"OneBasedAddressing", 
				"OneBasedBitAddressing", 
				"PollingRateMs", 
				"Port", 
				"Status", 
				"UnitNumber",
				"PointCount"
			}; 

			string[] pointPropNames = {
				"Address", 
				"AddressString", 
				"AllowWrite", 
				"ArrayLength", 
				"BitEnd", 
				"BitStart", 
				"Block", 
				"Deadband", 
				"IsArray", 
				"IsString", 
				"PointName", 
				"Type" 
			}; 

			string[] rangePropNames = { 
				"Count", 
				"NameOffset"
			}; 

			string[] transformPropNames = {
				"PointTypeString", 
				"ConvertType" 
			}; 

			string[] transformLinearPropNames = { 
				"Multiply", 
				"Add"
			}; 

			string[] transformRangePropNames = { 
				"ModbusMin", 
				"ModbusMax", 
				"PointMin", 
				"PointMax", 
				"ClampMin", 
				"ClampMax"
			}; 

			if (spec == null)
			{ 
				return CommandFailure (argv, 1, String.Format (_("No such Modbus slave: {0}"), argv [1])); 
			}

			sb.AppendFormat ("({0}", argv [0]); 
			AddPropertiesToString (sb, spec, clientPropNames); 

			// Querying the points is more complicated, so do it manually 
			sb.Append (" (Points"); 
			foreach (ModbusPointOrRangeMap point in spec.Points)
			{
				// Each entry is tagged "range" or "point". Range entries also get Count and
				// NameOffset.
				sb.AppendFormat(" ({0} ", (point is ModbusRangeMap) ? "range" : "point"); 
				AddPropertiesToString (sb, point, pointPropNames); 
				if (point is ModbusRangeMap)
				{ 
					AddPropertiesToString (sb, point, rangePropNames);  
				}
				// Every transform lists its Mode and the two common properties. Linear adds
				// Multiply and Add, Range adds its six limits, and Direct adds nothing more.
				sb.AppendFormat (" (transform {0} ", point.Transform.Mode); 
				AddPropertiesToString (sb, point.Transform, transformPropNames); 
				if (point.Transform.Mode == ModbusTransformType.Linear)
				{ 
					AddPropertiesToString (sb, point.Transform, transformLinearPropNames); 
				}
				else if (point.Transform.Mode == ModbusTransformType.Range)
				AddPropertiesToString (sb, point.Transform, transformRangePropNames); 
				// The first parenthesis closes the transform and the second closes the point or
				// range.
				sb.Append(")"); 
				sb.Append(")"); 
			}
			// The first parenthesis closes Points and the second closes the whole reply.
			sb.Append(")");
			sb.Append(")");

			return sb.ToString(); 
		}

		/// <summary>
		/// Reports the live master state and ignores any uncommitted ModbusEnableMaster change.
		/// </summary>
		private string ModbusQueryMasterStatusHandler(string[] argv)
		{ 
			return Settings.ClientSettings.IsEnabled ? "t" : "nil"; 
		}

		/// <summary>
		/// Wraps a single character in brackets so it matches literally. '^' and '\' are escaped
		/// because they are special even inside a class: '.' becomes "[.]" and '^' becomes "[\^]".
		/// </summary>
		private void AppendExplicitRegexChar(StringBuilder builder, char c)
		{
			builder.Append('[');
			if (c == '^' || c == '\\')
			{
				builder.Append('\\');
			}
			builder.Append(c);
			builder.Append(']');
		}

		/// <summary>
		/// Converts a glob into an anchored regex. '*' becomes ".*", or "[^/]*" when pathName is
		/// set. '?' becomes '.'. "[...]" becomes a character class. '\' escapes the next character
		/// unless noEscape is set, and every other character is bracketed literally. For example,
		/// "Pump?" gives "^[P][u][m][p].$". An empty string is returned for an unterminated '[' or
		/// an empty class, and callers treat it as matching nothing.
		/// </summary>
		internal string PatternToRegex(string pattern, bool pathName, bool noEscape)
		{
			StringBuilder builder = new StringBuilder(pattern.Length);

			builder.Append('^');

			bool escaping = false;
			// charClass is non-null if we are parsing a "[...]" character class.
			CharClass charClass = null;

			foreach (char c in pattern)
			{
				// An escaped character is always literal, both inside and outside a class.
				if (escaping)
				{
					if (charClass != null)
					{
						charClass.Add(c);
					}
					else
					{
						AppendExplicitRegexChar(builder, c);
					}
					escaping = false;
				}
				else if (c == '\\' && !noEscape)
				{
					escaping = true;
				}
				else if (charClass != null)
				{
					// The first unescaped ']' closes the class, so "[]" is an empty class and
					// makes the whole pattern match nothing.
					if (c == ']')
					{
						string classString = charClass.MakeString();
						if (classString == null)
						{
							// Unconvertible character class; treat as non-matching
							return String.Empty;
						}
						builder.Append(classString);
						charClass = null;
					}
					else
					{
						charClass.Add(c);
					}
				}
				else
				{
					switch (c)
					{
					case '*':
						builder.Append(pathName ? "[^/]*" : ".*");
						continue;
					case '?':
						builder.Append('.');
						continue;
					case '[':
						charClass = new CharClass();
						continue;
					}
					AppendExplicitRegexChar(builder, c);
				}
			}
			// A trailing lone '\' leaves escaping set and is simply dropped.
			builder.Append('$');

			if (charClass != null)
			{
				// An unterminated "[" is no match
				return String.Empty;
			}

			return builder.ToString();
		}

		/// <summary>
		/// Exact, case-sensitive lookup by name. Returns null when no client has that name.
		/// </summary>
		private ModbusClientSpec GetClient(ModbusClientSettings settings, string name)
		{
			return settings.Clients.FirstOrDefault(x => x.Name.Equals(name));
		}

		/// <summary>
		/// An invalid glob returns no clients. The result is lazy, so each enumeration re-runs the
		/// case-sensitive match.
		/// </summary>
		private IEnumerable<ModbusClientSpec> GetMatchingClients(ModbusClientSettings settings, string globPattern)
		{
			string pattern = PatternToRegex(globPattern, false, false);
			if (String.IsNullOrEmpty(pattern))
				return Enumerable.Empty<ModbusClientSpec>(); 
			return settings.Clients.Where(x => System.Text.RegularExpressions.Regex.IsMatch(x.Name, pattern)); 
		}

		/// <summary>
		/// Materialized with ToList so removals do not alter the sequence being enumerated. Running
		/// threads keep the client until ModbusApplySettings, where AssertSettings removes ids that
		/// are no longer present.
		/// </summary>
		private string ModbusDeleteSlaveHandler(string[] argv)
		{
			string result = null; 

			IEnumerable<ModbusClientSpec> list = GetMatchingClients(WorkingSettings.ClientSettings, argv [1]).ToList(); 
			foreach (ModbusClientSpec entry in list)
			{
				WorkingSettings.ClientSettings.Clients.Remove (entry); 
			}

			if (list.Count() > 0)
				result = CommandSuccess (argv); 
			else 
				result = CommandFailure (argv, 1, _("No matching slave name found")); 

			return result; 
		}

		/// <summary>
		/// The lazy match list is enumerated twice. This is harmless because changing IsEnabled
		/// does not affect which names match.
		/// </summary>
		private string ModbusEnableSlaveHandler(string[] argv)
		{
			string result = null; 
			bool newEnabled = GetBool (argv [2]); 
			IEnumerable<ModbusClientSpec> list = GetMatchingClients(WorkingSettings.ClientSettings, argv [1]); 

			foreach (ModbusClientSpec entry in list)
			{ 
				entry.IsEnabled = newEnabled; 
			}

			if (list.Count() > 0)
				result = CommandSuccess (argv); 
			else 
				result = CommandFailure (argv, 1, _("No matching slave name found")); 

			return result; 
		}

		/// <summary>
		/// Reads argv[2] point name, [3] block, [4] type, [5] address, [6] allow writes, [7]
		/// transform type, [8] transform parameters and [9] "(convert pointType)". Returns null on
		/// success or a failure string. The map may be partly filled on failure, but callers add it
		/// only when the result is null.
		/// </summary>
		private string FillPointOrRange(ModbusClientSpec spec, ModbusPointOrRangeMap map, string[] argv, int repeatCount)
		{
			string reason = null; 

			if (spec == null)
			{ 
				reason = CommandFailure (argv, 1, _("No matching slave name found")); 
			}
			else 
			{
				try 
				{
					bool isRange = (map is ModbusRangeMap); 
					string errorMessage; 
					map.PointName = argv [2]; 
					map.AllowWrite = GetBool (argv [6]); 
					map.Block = argv [3]; 
					map.Type = argv [4]; 
					// repeatCount is 0 for a single point and Count for a range. The slave's
					// one-based flags decide how the address text is interpreted.
					if (!(map.ParseAddress (argv [5], repeatCount, spec.OneBasedAddressing, spec.OneBasedBitAddressing, out errorMessage)))
					{
						reason = CommandFailure (argv, 1, String.Format (_("Invalid Modbus address: {0}"), errorMessage)); 
					}
					else if (String.IsNullOrEmpty (map.PointName))
					{ 
						reason = CommandFailure (argv, 1, _("Point name cannot be empty")); 
					}
					else if (Regex.Replace (map.PointName, "{0[^}]*}", "").Contains (':'))
					{ 
						reason = CommandFailure (argv, 1, _("Point name cannot contain a colon character")); 
					}
					else if (isRange && !Regex.IsMatch (map.PointName, "{0[^}]*}"))
					{ 
						reason = CommandFailure(argv, 1, _("Range point name must contain a format specifier like {0} or {0:Dn}")); 
					}
					else 
					{
						LispString lspToConvert = new LispString (argv [9]); 
						LispString lspToParams = new LispString (argv [8]); 

						// Transform map arguments 
						map.Transform = new ModbusTransform (); 

						// Transform type and parameters  
						string type = argv [7].ToLower (); 
						string[] convert = lspToConvert.GetNextExpression (); 
						string[] tfparams = lspToParams.GetNextExpression(); 

						// Optional type conversion specification 
						if (convert.Length > 1)
						{ 		
							map.Transform.ConvertType = GetBool (convert [0]); 
							map.Transform.SetPointTypeString (convert [1]); 
						}

						switch (type)
						{
						case "direct": 
							map.Transform.Mode = ModbusTransformType.Direct; 
							break; 
						case "linear": 
							map.Transform.Mode = ModbusTransformType.Linear; 
							// Requires exactly two parameters; non-numeric ones become 0. For
							// example, "(0.1 -40)" gives Multiply 0.1 and Add -40.
							if (tfparams.Length != 2)
							{ 
								reason = CommandFailure (argv, 1, _("Insufficient linear transform parameters: require (multiply add)")); 
							}
							else 
							{ 
								double.TryParse (tfparams [0], out map.Transform.Multiply); 
								double.TryParse (tfparams [1], out map.Transform.Add); 
								break; 
							}
							break; 
						case "range": 
							map.Transform.Mode = ModbusTransformType.Range; 
							// Requires exactly six parameters. The four limits are parsed like the
							// linear values, and the two clamp flags go through GetBool.
							if (tfparams.Length != 6)
							{ 
								reason = CommandFailure (argv, 1, _("Insufficient range transform parameters: require (modbusMin modbusMax pointMin pointMax clampMin clampMax)")); 
							}
							else 
							{ 
								double.TryParse (tfparams [0], out map.Transform.ModbusMin); 
								double.TryParse (tfparams [1], out map.Transform.ModbusMax); 
								double.TryParse (tfparams [2], out map.Transform.PointMin); 
								double.TryParse (tfparams [3], out map.Transform.PointMax); 
								map.Transform.ClampMin = GetBool (tfparams [4]); 
								map.Transform.ClampMax = GetBool (tfparams [5]); 
								break; 
							}
							break; 
						// The transform type is lowercased first, so "Linear" and "RANGE" are
						// accepted.
						default: 
							reason = CommandFailure (argv, 1, _("Transform type must be one of direct, linear or range")); 
							break; 
						}
					}
				}
				catch (Exception ex)
				{ 
					// Any exception while filling the map is turned into a command failure
					// carrying its message.
					reason = CommandFailure (argv, 1, ex.Message); 
				}			
			}
			return reason; 
		}

		/// <summary>
		/// A null slave makes FillPointOrRange fail, so clientSpec is only dereferenced after
		/// success. Names must be unique within the slave, compared exactly.
		/// </summary>
		private string ModbusSlaveAddPointHandler(string[] argv)
		{
			string reason = null; 
			ModbusClientSpec clientSpec = GetClient (WorkingSettings.ClientSettings, argv [1]); 
			ModbusPointMap map = new ModbusPointMap (); 
		
			reason = FillPointOrRange (clientSpec, map, argv, 0); 

			// Now add the map to the client spec 
			if (reason == null)
			{
				// Ensure point name is unique 
				if (clientSpec.Points.FirstOrDefault (x => x.PointName == map.PointName) != null)
				{
					reason = CommandFailure (argv, 1, String.Format (_("Point name {0} already exists in connection {1}"), 
						map.PointName, clientSpec.Name)); 
				}		
				else 
				{
					clientSpec.Points.Add (map); 
					reason = CommandSuccess (argv); 
				}
			}

			return reason; 
		}

		/// <summary>
		/// A non-numeric item count or start number fails before any other field is checked. For
		/// example, "10" and "1" give Count 10 and NameOffset 1.
		/// </summary>
		private string ModbusSlaveAddRangeHandler(string[] argv)
		{
			string reason = null; 
			ModbusClientSpec clientSpec = GetClient (WorkingSettings.ClientSettings, argv [1]); 
			ModbusRangeMap map = new ModbusRangeMap (); 

			// Initial ModbusRangeMap components before computing name as it may depend on the starting number 
			if (!int.TryParse (argv [10], out map.Count))
			{
				reason = CommandFailure (argv, 1, String.Format(_("Illegal item count: {0}"), argv [10])); 
			}
			else if (!int.TryParse (argv [11], out map.NameOffset))
			{
				reason = CommandFailure (argv, 1, String.Format(_("Illegal name offset: {0}"), argv [11])); 
			}
			else 
			{
				// now try to fill remainder 
				reason = FillPointOrRange (clientSpec, map, argv, map.Count); 
				if (reason == null)
				{

					// Ensure the range name is unique
					if (clientSpec.Points.FirstOrDefault (x => x.PointName == map.PointName) != null)
					{
						reason = CommandFailure (argv, 1, String.Format (_("Point name {0} already exists in connection {1}"), 
							map.PointName, clientSpec.Name)); 
					}		
					else 
					{
						clientSpec.Points.Add (map); 
						reason = CommandSuccess (argv); 
					}
				}
			}

			return reason; 
		}

		/// <summary>
		/// Applies to the working copy. An invalid glob gives an empty regex, which the Length
		/// check turns into "no match".
		/// </summary>
		private string ModbusSlaveDeletePointHandler(string[] argv)
		{
			string result = null; 
			ModbusClientSpec clientSpec = GetClient (WorkingSettings.ClientSettings, argv [1]); 

			if (clientSpec == null)
			{
				result = CommandFailure (argv, 1, _("No matching slave name found")); 
			}
			else 
			{
				string pattern = PatternToRegex(argv[2], false, false);
				List<ModbusPointOrRangeMap> found = clientSpec.Points.Where(x => pattern.Length > 0 && Regex.IsMatch(x.PointName, pattern)).ToList(); 
				foreach (ModbusPointOrRangeMap map in found)
				{
					clientSpec.Points.Remove (map); 
				}

				if (found.Count () > 0)
					result = CommandSuccess (argv); 
				else 
					result = CommandFailure (argv, 1, _("No matching point name found")); 
			}
			return result; 
		}

		/// <summary>
		/// Updates the live Settings, not the working copy, and forwards the status to the window
		/// if it is open. An unknown id is ignored. The value survives later AssertSettings calls
		/// through PreserveTransientInformation.
		/// </summary>
		public void SetClientStatus(Guid clientId, string status)
		{
			ModbusClientSpec client = Settings.ClientSettings.Clients.FirstOrDefault(x => x.Id == clientId); 
			if (client != null)
			{ 
				client.Status = status; 
				if (ConfigWindow != null)
					ConfigWindow.SetClientStatus(clientId, status); 
			}
		}

		/// <summary>
		/// Collects the characters between '[' and ']' for PatternToRegex and produces the matching
		/// .NET character class.
		/// </summary>
		private class CharClass
		{
			private readonly StringBuilder _chars = new StringBuilder();

			internal void Add(char c)
			{
				// ']' and '\' are the only member chars that are special in a .NET regex character class.
				if (c == ']' || c == '\\')
				{
					_chars.Append('\\');
				}
				_chars.Append(c);
			}

			/// <summary>
			/// Returns null for an empty class. A lone '^' is escaped, so the glob "[^]" matches a
			/// literal caret. Any other content is wrapped unchanged, so "[^a]" stays a negated
			/// class. MakeString changes _chars, so it is called once per class.
			/// </summary>
			internal string MakeString()
			{
				if (_chars.Length == 0)
				{
					// An empty character class - never matches
					return null;
				}

				if (_chars.Length == 1 && _chars[0] == '^')
				{
					_chars.Insert(0, "\\");
				}
				_chars.Insert(0, "[");
				_chars.Append(']');
				return _chars.ToString();
			}
		}
	}
}
