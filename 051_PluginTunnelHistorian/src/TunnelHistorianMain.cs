/*
 * Acts as the plugin entry point and routes the tunnel historian's DataHub commands. Current
 * exposes the last constructed instance so historians can reach it. It keeps two registries: push
 * historians by stream id and pull responder threads by forwarding client id. Activation registers
 * the tunnel-name editor, and once all plugins load it registers three commands.
 * ProcessDataHubCommand sends HistorianUpdate to a GeneralHistorian thread, HistorianUpdateResult
 * to a registered push historian, and HistorianStartTunnel to a new or existing pull thread. A
 * pull thread leaves its registry when it terminates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using Valrotia;
using System.IO.Compression;
using System.Net.Mime;
using System.Net.NetworkInformation;
using Plugin_GeneralHistorian;
using System.Collections.Concurrent;
using Plugin_TunnelHistorian.Historian;
namespace Plugin_TunnelHistorian
{
    public class TunnelHistorianMain : PluginClass
    {
        /// <summary>
        /// Keys are PacketStreamer StreamIds; entries are added and removed by TunnelHistorian
        /// through RunInMainlineSync.
        /// </summary>
        public Dictionary<string, TunnelHistorian> ActiveHistorians { get; private set; }

        /// <summary>
        /// Keyed by forwarding client id; at most one pull thread per client.
        /// </summary>
        private Dictionary<string, TunnelHistorianPullThread> PullThreads { get; set; }

        public static TunnelHistorianMain Current { get; private set; }

        public TunnelHistorianMain()
        {
            m_HaveConfig = false;
            m_PluginName = "TunnelHistorian";
            m_TranslationDomain = "generalhistorian";
            m_LicenseAbbrev = "MIR";
            m_LoadWhenConfigRun = false;
            ActiveHistorians = new Dictionary<string, TunnelHistorian>();
            PullThreads = new Dictionary<string, TunnelHistorianPullThread>();
            // Set on every construction, so Current refers to the last instance built.
            Current = this;
        }

        public override void OnActivatePlugin()
        {
            try
            {
                AddSettingTemplates();
            }
            catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is TypeLoadException)
            {
                // Where WPF is absent (Mono) the settings editor's template cannot be registered.
                DataHubLog(LogFacility.Plugin, LogLevel.Warning, "Settings templates not registered: " + ex.Message);
            }
            // The converter leaves null as null and turns any other value into its string.
            SettingType.Add("TunnelLabelKey", (prop, value) => (value == null) ? null : value.ToString(), null);
        }

        /// <summary>
        /// The settings editor's WPF template for tunnel names.
        /// </summary>
        private void AddSettingTemplates()
        {
            Valrotia.Wpf.PropertyItemTemplateSelector.Add("TunnelLabelKey", typeof(DataTemplates));
        }

        public override void OnAllPluginsLoaded()
        {
            // The usage strings fix the argv layout that ProcessDataHubCommand indexes. For
            // example, argv[4] of HistorianUpdate is the parenthesized argument list.
            AddDataHubCommand("HistorianUpdate", 7, 7, "(HistorianUpdate streamId txid ackCommand (arguments) dataLength base64Data)", unchecked((CommandAuthFlags)(-1073479678)));
            AddDataHubCommand("HistorianUpdateResult", 4, 4, "(HistorianUpdateResult streamId txid 0|1)", unchecked((CommandAuthFlags)(-2147221504)));
            AddDataHubCommand("HistorianStartTunnel", 7, 7, "(HistorianStartTunnel streamId txid ackCommand (arguments) dataLength base64Data)", unchecked((CommandAuthFlags)(-1073741823)));
        }

        /// <summary>
        /// The first registration for an id wins; a later historian with the same id is ignored.
        /// </summary>
        public void AddActiveHistorian(string id, TunnelHistorian historian)
        {
            if(!ActiveHistorians.ContainsKey(id))
            {
                this.ActiveHistorians.Add(id, historian);
            }
        }

        /// <summary>
        /// Removing an unknown id does nothing.
        /// </summary>
        public void RemoveActiveHistorian(string id)
        {
            if (ActiveHistorians.ContainsKey(id))
            {
                this.ActiveHistorians.Remove(id);
            }
        }

        /// <summary>
        /// Returns an empty string on success. If a handler throws, it returns an error expression:
        /// an exception "x" on HistorianUpdate from stream s1 yields (error "-1: (HistorianUpdate
        /// s1 ...): x") with the message escaped.
        /// </summary>
        public override string ProcessDataHubCommand(DataHubCommandSender sender, string[] argv)
        {
            var me = "";
            try
            {
                DataHubLog(LogFacility.Historian, LogLevel.Club, String.Format("[Historian] Command: {0} received", argv[0]));
                if (argv[0] == "HistorianUpdate")
                {
                    // The first element of the argument list is the stream id. It is matched
                    // against either the Label or the Id of a connection owned by a
                    // GeneralHistorianThread.
                    var lispString = new LispString(argv[4]);
                    var streamParts = lispString.GetNextExpression();
                    string streamId = null;
                    if (streamParts.Length > 0)
                    {
                        streamId = streamParts[0];
                    }
                    var connConfig = GeneralHistorianMain.Current.Config.Connections.FirstOrDefault((x) => (x.Label == streamId || x.Id.ToString() == streamId) && x.Thread is GeneralHistorianThread);
                    if (connConfig != null)
                    {
                        var thread = connConfig.Thread as GeneralHistorianThread;
                        // Processing is queued on the historian's own thread, so the command
                        // returns before the update is applied.
                        thread.RunInThreadAsync(() => { thread.HistoricalUpdateReceived(sender, argv); });
                    }
                    else
                    {
                        DataHubLog(LogFacility.DataHub, (LogLevel)1, String.Format("[Historian] Tunnel: Could not locate a historian connection labeled {0}", streamId));
                    }
                }
                else if (argv[0] == "HistorianUpdateResult")
                {
                    // argv[1] is the streamer's StreamId, which is the key TunnelHistorian
                    // registered under.
                    var streamId = argv[1];
                    var result = argv[2];
                    if (ActiveHistorians.ContainsKey(streamId))
                    {
                        var historian = ActiveHistorians[streamId];
                        // The reply is handled on the historian owner's thread.
                        historian.Owner.RunInThreadAsync(() => { historian.UpdateResultReceived(argv); });
                    }
                    else
                    {
                        DataHubLog(LogFacility.Historian, LogLevel.Warning, String.Format("[Historian] {0} found no active historian labeled {1}", argv[0], streamId));
                    }
                    me = String.Empty;
                }
                else if (argv[0] == "HistorianStartTunnel")
                {
                    // The argument order is strategy, remote label, reset location and forwarding
                    // client id; any missing trailing item becomes null.
                    var lispString = new LispString(argv[4]);
                    var expressions = lispString.GetNextExpression();
                    string forwardingStrategy = (expressions.Length > 0) ? expressions[0] : null;
                    string remoteLabel = (expressions.Length > 1) ? expressions[1] : null;
                    string resetLocation = (expressions.Length > 2) ? expressions[2] : null;
                    string forwardingClient = (expressions.Length > 3) ? expressions[3] : null;

                    var pullConfig = new TunnelPullResponderHistorianConnectionConfig
                    {
                        Sender = sender,
                        Args = argv,
                        DestinationLabel = remoteLabel,
                        ForwardingClientId = forwardingClient,
                        ForwardingStrategy = forwardingStrategy,
                        ResetLocation = resetLocation,
                    };

                    ConnectorThreadArgs<TunnelPullResponderHistorianConnectionConfig> threadArgs = new ConnectorThreadArgs<TunnelPullResponderHistorianConnectionConfig>
                    {
                        ConnectionConfig = pullConfig,
                        MainThread = GeneralHistorianMain.Current,
                    };

                    // A repeat request from the same client reconfigures the existing thread on
                    // that thread instead of starting another. A null client id makes ContainsKey
                    // throw, and the catch turns this into an error reply.
                    if (!PullThreads.ContainsKey(forwardingClient))
                    {
                        // When InstantiateThread returns null, nothing is registered, and the next
                        // request tries again.
                        TunnelHistorianPullThread pullHistorianThread = InstantiateThread<TunnelHistorianPullThread>(threadArgs);

                        if (pullHistorianThread != null)
                        {
                            // The handler is attached so the registry entry is dropped when the
                            // thread ends.
                            pullHistorianThread.IsTerminating += PullThread_IsTerminating;
                            PullThreads[forwardingClient] = pullHistorianThread;
                        }
                    }
                    else
                    {
                        PullThreads[forwardingClient].RunInThreadAsync(() => { PullThreads[forwardingClient].UpdateConfiguration(threadArgs); });
                    }
                }
            }
            catch (Exception ex)
            {
                DataHubLog(Valrotia.LogFacility.Historian, LogLevel.Error, String.Format("[Historian] {0} threw an error: {1}", argv[0], ex.Message));
                me = "(error \"-1: (" + argv[0] + " " + argv[1] + " ...): " + LispString.EscapedString(ex.Message, false, true) + "\")";
            }
            return me;
        }

        /// <summary>
        /// Looks up the entry by thread reference. When nothing matches, the default pair has a
        /// null key, so nothing is removed.
        /// </summary>
        private void PullThread_IsTerminating(ThreadClass sender)
        {
            var me = PullThreads.FirstOrDefault((k) => k.Value == (sender as TunnelHistorianPullThread) );

            if(!String.IsNullOrEmpty(me.Key))
            {
                PullThreads.Remove(me.Key);
            }
        }
    }
}
