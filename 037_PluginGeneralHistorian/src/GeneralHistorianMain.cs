/*
 * This is a hub plugin that manages external historian connections and forwarding strategies. At
 * startup it builds XML type mappings from the discovered connection types and reads its config
 * file with them. It then merges in connections that other historian plugins supply, applies the
 * result, and registers itself as a forwarding provider. A WPF window hosted in a WinForms
 * ElementHost edits its own copy of the configuration, and OnApplyConfig pushes that copy back
 * into the live config. Each connection's GeneralHistorianThread resets a forwarding checkpoint
 * after it starts. To do that it asks the main thread for the strategy and source connection, runs
 * the reset on the source thread, and has the main thread clear the reset marker. The thread also
 * accepts pushed historical updates, checks write permission, decodes the data, writes it and
 * replies with a result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Net.Security;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Threading.Tasks;
using Valrotia;
using Valrotia.Historian;
using Valrotia.DataHub;
using System.Windows.Controls;
using Valrotia.Wpf;
using System.Security.Cryptography;
using Valrotia.DataHub.Security;
using System.Linq.Expressions;

namespace Plugin_GeneralHistorian
{
    /// <summary>
    /// The main plugin class owns the live Config; changes to it are made on the mainline, and
    /// worker threads reach it through RunInMainlineSync or RunInMainlineAsync.
    /// </summary>
    public class GeneralHistorianMain : ServiceConnectorMain<GeneralHistorianConfig, HistorianConnection, HistorianThread, DataPoint>, IForwardingProvider
    {
        // The WPF window is held as an object and reached only through WindowConfiguration, so the
        // plugin's class and the methods the hub calls load where WPF is absent (Mono).
        private object ConfigWindow;
        /// <summary>
        /// Set in the constructor, so it refers to the most recently constructed instance.
        /// </summary>
        public static GeneralHistorianMain Current { get; private set; }
        /// <summary>
        /// Stays null until DynamicallyMapConnectionTypes first runs; after that the same overrides
        /// are used for every read and write of the config file.
        /// </summary>
        private XmlAttributeOverrides XmlOverrides;
        /// <summary>
        /// Records connection types that already have an array-item mapping, so that no type is
        /// added twice to the same XmlAttributes.
        /// </summary>
        private HashSet<Type> MappedTypes = new HashSet<Type>();

        public GeneralHistorianMain()
        {
            m_HaveConfig = true;
            m_PluginName = "GeneralHistorian";
            m_TranslationDomain = "generalhistorian";
            m_LicenseAbbrev = "CORE";
            m_IconFile = "Plugin_GeneralHistorian.bmp";
            Current = this;
        }

        public override void SetConfigLabels()
        {
            m_ConfigLabel = _("External Historian Configuration");
            m_IconLabel = _("External Historian");
        }

        /// <summary>
        /// The order matters: ReadConfig must set Config before LoadSpecialConfigurations edits
        /// Config.Connections, and ApplyConfiguration runs last so that the merged list is what
        /// takes effect.
        /// </summary>
        public override void OnAllPluginsLoaded()
        {
            // Only missing-assembly and type-load failures are caught; any other exception from
            // the template registration leaves OnAllPluginsLoaded.
            try
            {
                AddSettingTemplates();
            }
            catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is TypeLoadException)
            {
                // Where WPF is absent (Mono) the settings editor's templates cannot be registered.
                DataHubLog(LogFacility.Plugin, LogLevel.Warning, "Settings templates not registered: " + ex.Message);
            }
            // All three setting types use the same converter: null stays a null string, and any
            // other value is stored as its ToString text.
            SettingType.Add("ForwardingStrategyKey", (SettingsProperty prop, object value) => {
                if (value == null)
                    return default(string);
                else
                    return value.ToString();
            });
            SettingType.Add("ResetControlKey", (SettingsProperty prop, object value) => {
                if (value == null)
                    return default(string);
                else
                    return value.ToString();
            });
            SettingType.Add("HistorianKey", (SettingsProperty prop, object value) => {
                if (value == null)
                    return default(string);
                else
                    return value.ToString();
            });

            // Initialize static instances:
            Valrotia.Historian.Historian.GetHistorianConnectionTypes(true);
            Valrotia.Historian.Historian.GetHistorianTypes(true);

            SetConfigLabels();
            Config = ReadConfig();
            LoadSpecialConfigurations();
            ApplyConfiguration(Config);

            Valrotia.Historian.Historian.WindowSettings = Config.WindowSettings; // Window sizes/locations restored from config.xml

            // Only GetDefaultHistorian is registered here; ProcessDataHubCommand produces its
            // reply.
            this.AddDataHubCommand("GetDefaultHistorian", 1, 1, "(GetDefaultHistorian)", unchecked((CommandAuthFlags)0x88000000));

            // Registered under m_PluginName, the same name ReadConfig stamps on each strategy's
            // ProviderPluginName.
            ForwardingManager.RegisterForwardingProvider(m_PluginName, this);
        }

        /// <summary>
        /// The settings editor's WPF templates for the setting types this plugin adds.
        /// </summary>
        private void AddSettingTemplates()
        {
            PropertyItemTemplateSelector.Add("ForwardingStrategyKey", typeof(DataTemplates));
            PropertyItemTemplateSelector.Add("ResetControlKey", typeof(DataTemplates));
            PropertyItemTemplateSelector.Add("HistorianKey", typeof(DataTemplates));
        }

        /// <summary>
        /// Reads the config file, falling back to an empty config when nothing is read, then
        /// initializes every connection and strategy it contains.
        /// </summary>
        private GeneralHistorianConfig ReadConfig()
        {
            // The overrides must exist before deserializing, or the serializer cannot map the
            // element names of the connection subclasses.
            DynamicallyMapConnectionTypes();
            GeneralHistorianConfig newConfig = ReadConfigFile<GeneralHistorianConfig>(m_ConfigFile, XmlOverrides);
            if (newConfig == null)
                newConfig = new GeneralHistorianConfig();

            foreach (HistorianConnection conn in newConfig.Connections)
            {
                // Each connection is guarded separately, so one that fails to initialize is logged
                // and marked invalid while the rest still load.
                try
                {
                    conn.InitializeSettings();
                }
                catch (Exception ex)
                {
                    DataHubLog(LogFacility.Plugin, LogLevel.Error, string.Format("Could not initialize historian connection: {0}: {1}", conn.Label, ex.Message));
                    if (ex is BadImageFormatException)
                    {
                        // For example, in a 64-bit process the message suggests running as a
                        // 32-bit process, and the reverse.
                        DataHubLog(LogFacility.Plugin, LogLevel.Error, string.Format("This may be a bit depth mismatch in a library dependency. Try running {0} as a {1}-bit process.", m_ProductName, Environment.Is64BitProcess ? "32" : "64"));
                    }
                    conn.IsValid = false;
                }
            }

            foreach (var strategy in newConfig.ForwardingStrategies)
            {
                strategy.InitializeSettings();
                // If a forwarding strategy was removed from the config file, NewHistorianConnection objects may still refer to it.
                strategy.ProviderPluginName = m_PluginName;
            }

            return newConfig;
        }

        /// <summary>
        /// Checks all the loaded assemblies to find any historian connection
        /// types that might need to provide a custom configuration before
        /// the window initializes.
        /// </summary>
        private void LoadSpecialConfigurations()
        {
            // Scans every loaded assembly for types that carry HistorianPluginAttribute and lets
            // each such plugin contribute its own connection entries.
            List<HistorianPluginType> types = new List<HistorianPluginType>();
            // This type should be assignable from the code in the types that have the HPA
            Type attributeType = typeof(HistorianPluginAttribute);

            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                // An assembly whose types cannot be enumerated is skipped by the empty catch, and
                // the scan continues with the next one.
                try
                {
                    types.AddRange(DataHubPlugin.Helpers.ReflectionHelper.LoadableTypes(asm).Select(x =>
                    {
                        // The attribute is read through dynamic, so its Name and Id are resolved
                        // at run time.
                        dynamic info = x.GetCustomAttribute(attributeType, true);
                        if (info == null) return null;

                        return new HistorianPluginType() { Type = x, Name = info.Name, Id = info.Id };
                    }).Where(x => x != null));
                }
                catch { }
            }

            foreach (var type in types)
            {
                // Only types exposing a public static Current property whose value is an
                // IHistorianPlugin take part; all others are skipped.
                var prop = type.Type.GetProperty("Current", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

                IHistorianPlugin config = null;
                if (prop != null) config = prop.GetValue(null) as IHistorianPlugin;

                if (config != null)
                {
                    try
                    {
                        List<HistorianConnection> result = config.ReadSpecialConfiguration();

                        // If this config has special entries, replace common ones or add them.
                        // This prevents duplicate entries if a special configuration repeats OPC-UA.
                        if (result != null)
                        {
                            foreach (HistorianConnection conn in result)
                            {
                                // Entries without a label are dropped. A labelled entry replaces
                                // any existing connection with the same label and is appended at
                                // the end. For example, existing A,B merged with B2,C gives
                                // A,B2,C.
                                if (!string.IsNullOrEmpty(conn.Label))
                                {
                                    var oldConn = Config.Connections.FirstOrDefault(x => x.Label == conn.Label);
                                    if (oldConn != null)
                                        Config.Connections.Remove(oldConn);
                                    Config.Connections.Add(conn);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // A failure skips the rest of this plugin's result, but entries already
                        // merged before the exception stay in Config.
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// The status also goes to the window's copy of the matching connection, so that an open
        /// editor shows it.
        /// </summary>
        public override void SetStatus(Guid id, string status)
        {
            base.SetStatus(id, status);
            if (ConfigWindow != null)
            {
                IConnectionConfig<HistorianConnection, DataPoint> config = WindowConfiguration().GetConnections().FirstOrDefault(x => x.Id == id);
                if (config != null)
                {
                    config.SetStatus(status);
                }
            }
        }

        /// <summary>
        /// The cast only works once OnInitConfig has created the window; the other callers check
        /// ConfigWindow first.
        /// </summary>
        private GeneralHistorianConfig WindowConfiguration()
        {
            return ((GeneralHistorianConfigWindow)ConfigWindow).GetConfiguration();
        }

        /// <summary>
        /// Copies into the window's own configuration object instead of replacing it, so the window
        /// keeps its reference.
        /// </summary>
        private void UpdateConfigWindow(GeneralHistorianConfig config)
        {
            if (ConfigWindow != null)
                WindowConfiguration().CopyFrom(config);
        }

        public override void UpdateWindowContents(GeneralHistorianConfig newConfig)
        {
            UpdateConfigWindow(newConfig);
        }

        public override void OnActivatePlugin() { }
        public override void OnApplyConfig()
        {
            try
            {
                string reason;
                GeneralHistorianConfig newConfig = WindowConfiguration();
                // A write also happens when only window sizes or positions changed. IsChanged is
                // cleared only after a successful write, so a failed write is tried again on the
                // next apply.
                if (!newConfig.Equals(Config) || Config.WindowSettings.IsChanged)
                {
                    ApplyConfiguration(newConfig);
                    if (!WriteConfigFile(out reason))
                    {
                        DataHubLog(string.Format("GeneralHistorian: Cannot write configuration: {0}", reason));
                    }
                    else
                    {
                        Config.WindowSettings.IsChanged = false;
                    }
                }
            }
            catch (Exception ex)
            {
                DataHubLog(string.Format("GeneralHistorian: Cannot write configuration: {0}", ex.Message));
            }
        }

        public void EnableHistorianType(HistorianPluginType type, bool enabled)
        {
            EnableHistorianType(type.Name, enabled);
        }

        public void EnableHistorianType(string type, bool enabled)
        {
            // The change is made on a copy, so Config itself is untouched until ApplyConfiguration
            // takes the new object.
            GeneralHistorianConfig newConfig = new GeneralHistorianConfig();
            newConfig.CopyFrom(Config);
            foreach (var conn in newConfig.Connections.Where(x => x.HistorianType == type))
            {
                if (!enabled)
                    conn.IsEnabled = false;
            }

            ApplyConfiguration(newConfig);
        }

        public bool WriteConfigFile(out string reason)
        {
            // Writing can happen before any read, so the type mappings are made sure of here as
            // well.
            DynamicallyMapConnectionTypes();
            return WriteConfigFile<GeneralHistorianConfig>(Config, m_ConfigFile, XmlOverrides, out reason);
        }

        /// <summary>
        /// Gives each known connection type an array-item element named by its Id under the
        /// Connections member. A list holding several connection subclasses can then round-trip
        /// through XML.
        /// </summary>
        private void DynamicallyMapConnectionTypes()
        {
            if (XmlOverrides == null)
            {
                XmlOverrides = new XmlAttributeOverrides();
                XmlAttributes attrs = new XmlAttributes();

                foreach (var type in Valrotia.Historian.Historian.GetHistorianConnectionTypes(false))
                {
                    if (!MappedTypes.Contains(type.Type))
                    {
                        string name = type.Id;

                        attrs.XmlArrayItems.Add(new XmlArrayItemAttribute(name, type.Type));
                        MappedTypes.Add(type.Type);
                    }
                }

                // The mapping is attached to the Connections member of the generic base config
                // type, which is where the connection list is declared.
                XmlOverrides.Add(typeof(ConnectorConfigImpl<HistorianConnection, DataPoint>), "Connections", attrs);
            }
        }

        /// <summary>
        /// The WPF window is wrapped in an ElementHost for the WinForms host. Config is read here
        /// if startup has not loaded it yet.
        /// </summary>
        public override System.Windows.Forms.Control OnInitConfig()
        {
            SetConfigLabels();
            var host = new System.Windows.Forms.Integration.ElementHost();
            if (Config == null) Config = ReadConfig();

            ConfigWindow = new GeneralHistorianConfigWindow(this, Config);

            host.Child = (GeneralHistorianConfigWindow)ConfigWindow;

            return host;
        }

        /// <summary>
        /// Adds the point only when the connection exists and does not list it yet; it then saves
        /// the file and refreshes an open window.
        /// </summary>
        public void AddHistoricalPoint(Guid id, string pointName)
        {
            var conn = GetHistorianConnection(id);
            if (conn != null && !conn.Settings.Points.Contains(pointName))
            {
                conn.Settings.Points.Add(pointName);
                string reason;
                WriteConfigFile(out reason);
                UpdateConfigWindow(Config);
            }
        }

        /// <summary>
        /// Both commands reply with the read thread's plugin handle in hex. For example, handle 255
        /// gives "(GetDefaultHistorian 0xFF)". With no read thread the id is empty, and any other
        /// command gets an error form.
        /// </summary>
        public override string ProcessDataHubCommand(string[] argv)
        {
            string result;
            if (argv[0] == "GetDefaultHistorian")
            {
                string idStr = "";
                HistorianThread thread = HistorianThread.GetReadThread();
                if (thread != null)
                {
                    var pluginHandle = thread.PluginHandle.ToInt64();
                    idStr = "0x" + pluginHandle.ToString("X");
                }
                result = "(" + argv[0] + " " + idStr + ")";
            }
            else if (argv[0] == "GetNamedHistorian")
            {
                string idStr = "";
                HistorianThread thread = HistorianThread.GetReadThread();
                if (thread != null)
                {
                    var pluginHandle = thread.PluginHandle.ToInt64();
                    idStr = "0x" + pluginHandle.ToString("X");
                }
                result = "(" + argv[0] + " " + idStr + ")";
            }
            else
            {
                result = "(error \"-1: " + argv[0] + ": Command not supported\")";
            }

            return result;
        }

        public ForwardingStrategy GetForwardingStrategy(string label)
        {
            // Labels match without regard to case, and the first match wins;
            // GetHistorianConnection(string) compares labels exactly.
            return Config.ForwardingStrategies.FirstOrDefault(x => x.Label.Equals(label, StringComparison.InvariantCultureIgnoreCase));
        }

        public IEnumerable<string> GetForwardingStrategies()
        {
            return Config.ForwardingStrategies.Select(x => x.Label);
        }

        public GeneralHistorianConfig GetConfiguration()
        {
            return Config;
        }

        public HistorianConnection GetHistorianConnection(string label)
        {
            return Config.Connections.FirstOrDefault(x => x.Label == label);
        }

        public HistorianConnection GetHistorianConnection(Guid id)
        {
            return Config.Connections.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Clearing ResetToId keeps a completed checkpoint reset from being repeated the next time
        /// the thread runs.
        /// </summary>
        public void ZeroResetLocation(string label)
        {
            var conn = GetHistorianConnection(label);
            if (conn != null)
            {
                conn.Settings.Properties.Set("ResetToId", "");
                string reason;
                WriteConfigFile(out reason);
                UpdateConfigWindow(Config);
            }
        }
    }

    /// <summary>
    /// A per-connection worker that adds forwarding-checkpoint reset and handling of pushed updates
    /// to the base historian thread.
    /// </summary>
    public class GeneralHistorianThread : HistorianThread
    {
        /// <summary>
        /// Refreshed from the connection settings on each call to ResetForwardingCheckpoint.
        /// </summary>
        protected bool EnableForwarding;

        public override void Run()
        {
            base.Run();
            // Runs after base.Run returns, so a pending reset point is acted on when the thread
            // starts.
            ResetForwardingCheckpoint();
        }

        /// <summary>
        /// Returns true only when every step succeeds: forwarding is enabled, a reset point is set,
        /// the strategy and its source connection exist, and the source thread reports success. Any
        /// missing step returns false with nothing changed.
        /// </summary>
        public bool ResetForwardingCheckpoint()
        {
            bool success = false;
            EnableForwarding = this.HistorianConnection.Settings.GetBoolean("EnableForwarding");
            // A missing client or missing ResetToId setting yields null here, which skips the
            // reset.
            var resetPoint = HistorianClient?.Settings["ResetToId"]?.Value;
            if (EnableForwarding && !string.IsNullOrEmpty(resetPoint))
            {
                var mainThread = this.MainThread as GeneralHistorianMain;
                var forwardingId = this.HistorianConnection.Settings.GetString("ForwardingId");
                var forwardingStrategy = this.HistorianConnection.Settings.GetString("ForwardingStrategy");

                // Get the forwarding strategy from the main thread
                ForwardingStrategy strategy = null;
                HistorianConnection sourceConnection = null;
                // Config belongs to the main thread, so the strategy and the source connection are
                // looked up there synchronously.
                mainThread.RunInMainlineSync(() =>
                {
                    strategy = mainThread.GetForwardingStrategy(forwardingStrategy);
                });

                if (strategy != null &&
                    !string.IsNullOrEmpty(strategy.HistoryLabel))
                {
                    mainThread.RunInMainlineSync(() =>
                    {
                        sourceConnection = mainThread.GetHistorianConnection(strategy.HistoryLabel);
                    });

                    if (sourceConnection != null)
                    {
                        var sourceThread = sourceConnection.Thread as GeneralHistorianThread;
                        if (sourceThread != null)
                        {
                            // The reset runs on the source connection's own thread. success is
                            // assigned inside the delegate and read after RunInThread returns.
                            sourceThread.RunInThread(() =>
                            {
                                success = sourceThread.ResetForwardingCheckpoint(forwardingId, forwardingStrategy, resetPoint);
                            });
                            if (success)
                            {
                                // Queued asynchronously, so this thread does not wait for the main
                                // thread to rewrite the config file.
                                mainThread.RunInMainlineAsync(() =>
                                {
                                    mainThread.ZeroResetLocation(HistorianConnection.Label);
                                });
                                success = true;
                            }
                        }
                    }
                }
            }

            return success;
        }



        /// <summary>
        /// Expects argv[1] as the stream id, argv[2] as the transaction id and argv[6] as the
        /// payload. The payload is base64 over UTF-8 text that ZipHelper turns into a JSON array of
        /// PointVQT. A HistorianUpdateResult reply is always sent, carrying 1 only when the write
        /// succeeded.
        /// </summary>
        public async void HistoricalUpdateReceived(DataHubCommandSender sender, string[] argv)
        {
            int resultInt = 0;
            bool hasPermission = true;

            var streamId = argv[1];
            var txid = argv[2];

            Guid socketGuid;
            // Senders without a session id are allowed. With a session id, access needs WritePoint
            // permission in at least one domain, and an id that is not a Guid stays denied.
            if (!string.IsNullOrEmpty(sender.SessionId))
            {
                hasPermission = false;
            }
            if (!string.IsNullOrEmpty(sender.SessionId) && Guid.TryParse(sender.SessionId, out socketGuid))
            {
                var domains = GetDomains("*");
                foreach (DataDomain domain in domains)
                {
                    var p = Valrotia.DataHub.ManagerAccessor.SecurityManagerAuthorization.GetDataPermissions(socketGuid, domain.Name, new string[] { "WritePoint" });
                    if (p.Any(x => x == true))
                    {
                        hasPermission = true;
                    }
                }
            }

            if (hasPermission)
            {
                try
                {
                    var dataLen = int.Parse(argv[5]);
                    var base64 = argv[6];
                    string jsonStr = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
                    jsonStr = Valrotia.ZipHelper.GetStringFromEncodedString(jsonStr);
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<IEnumerable<PointVQT>>(jsonStr);

                    var arrayData = data.ToArray();

                    // Does not return a value until task completion
                    var success = await Task.Run(() =>
                    {
                        return WritePointsImmediately(arrayData);
                    });
                    if (success)
                    {
                        resultInt = 1;
                    }
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Warning, "Historian write failed: {0}", ex.Message);
                }
            }
            else
            {
                Log(LogLevel.Warning, "Historian write failed: permission denied");
            }

            // The stream id is escaped as a Lisp string, while the transaction id is passed
            // through as received.
            var args = string.Format("(HistorianUpdateResult {0} {1} {2})", LispString.EscapedString(streamId, true, true), txid, resultInt);
            CallPluginThread(sender.PluginHandle, args);
        }

        public override void AddPointToConfiguration(string pointName)
        {
            var mainThread = PluginClassInstance as GeneralHistorianMain;

            // Config is changed on the mainline, so the point is added there and this thread does
            // not wait for it.
            mainThread.RunInMainlineAsync(() =>
            {
                mainThread.AddHistoricalPoint(HistorianConnection.Id, pointName);
            });
        }
        /// <summary>
        /// Turns an exception from the base handler into a Lisp error reply that quotes the first
        /// two arguments and the message.
        /// </summary>
        public override string OnCommand(string[] args)
        {
            string result = null;
            try
            {
                result = base.OnCommand(args);
            }
            catch (Exception ex)
            {
                result = string.Format("(error \"-1: ({0} {1}): {2}\")", LispString.EscapedString(args[0], false, true), LispString.EscapedString(args[1], false, true), LispString.EscapedString(ex.Message, false, true));
            }
            return result;
        }
    }
}
