/*
 * Runs a pull-responder tunnel historian thread that a HistorianStartTunnel command creates. Run
 * takes the responder config from the thread argument, fills it in as a running, write-side
 * connection with pull forwarding settings, applies UpdateConfiguration and then runs the base
 * thread. The main plugin also calls UpdateConfiguration for repeat requests from the same client.
 * It refreshes the sender and forwarding values, sizes buffering to the strategy's chunk size and
 * resets the forwarding checkpoint when a reset location is given. A short write ends the thread.
 */
using Valrotia;
using Plugin_GeneralHistorian;
using Plugin_TunnelHistorian.Historian;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Plugin_TunnelHistorian
{
    public class TunnelHistorianPullThread : TunnelHistorianThread
    {
        public override void Run()
        {
            ConnectorThreadArgs<TunnelPullResponderHistorianConnectionConfig> args = Argument as ConnectorThreadArgs<TunnelPullResponderHistorianConnectionConfig>;
            HistorianConnection = args.ConnectionConfig;
            var localConfig = HistorianConnection as TunnelPullResponderHistorianConnectionConfig;
            MainThread = args.MainThread;
            
            localConfig.InitializeSettings();
            localConfig.Thread = this;
            localConfig.IsEnabled = true;
            localConfig.IsReadConnection = false;
            // For example, a destination "Hist1" with strategy "S" gives the label "Pull-Hist1-S".
            localConfig.Label = ("Pull-" + args.ConnectionConfig.DestinationLabel + "-" + args.ConnectionConfig.ForwardingStrategy);
            localConfig.Status = "Running";
            localConfig.Id = Guid.NewGuid();
            localConfig.SetStatus("Running");
            localConfig.Settings.AddString("ForwardingStrategy", "Pull-ForwardingStrategy", "Pull", 100, "");
            localConfig.Settings.AddString("ForwardingId", "Pull-ForwardingId", "Pull", 101, "");
            localConfig.Settings.AddString("Address", "Pull-Address", "Pull", 1, "thisHost");
            localConfig.Settings.AddString("RemoteHistorian", "Pull-RemoteHistorian", "Pull", 1, "");
            EnableForwarding = true;
            localConfig.Settings.AddBoolean("EnableForwarding", "Pull-EnableForwarding", "Pull", 102, EnableForwarding);

            // The incoming values are applied before base.Run, so the settings hold them when the
            // base run starts.
            this.UpdateConfiguration(Argument);
            base.Run();
        }

        public override void UpdateConfiguration(object configuration)
        {
            var args = configuration as ConnectorThreadArgs<TunnelPullResponderHistorianConnectionConfig>;
            // On a call where HistorianClient is null or not a responder historian, the sender is
            // not passed on here.
            var thestrat = HistorianClient as TunnelPullResponderHistorian;
            var connConfig = args.ConnectionConfig;

            if (thestrat != null)
            {
                thestrat.SetSender(connConfig.Sender);
            }

            string fwdStrategy = connConfig.ForwardingStrategy;
            string remoteLabel = connConfig.DestinationLabel;
            string resetLocation = connConfig.ResetLocation;
            string fwdId = connConfig.ForwardingClientId;

            HistorianConnection.Settings.SetPropertyValue("ForwardingStrategy", fwdStrategy);
            HistorianConnection.Settings.SetPropertyValue("ForwardingId", fwdId);
            HistorianConnection.Settings.SetPropertyValue("Address", "thisHost");
            HistorianConnection.Settings.SetPropertyValue("RemoteHistorian", remoteLabel);
            HistorianConnection.Settings.SetPropertyValue("EnableForwarding", this.EnableForwarding);
            HistorianConnection.Settings.SetPropertyValue("ResetToId", resetLocation);
            if (!String.IsNullOrEmpty(fwdStrategy))
            {
                var strat = Valrotia.Historian.ForwardingManager.GetForwardingStrategy(fwdStrategy);
                if (strat != null)
                {
                    // The buffered-value limit follows the strategy's ChunkSize; an empty or
                    // unknown strategy leaves it unchanged.
                    SetMaxBufferedValues(strat.ChunkSize);
                }
            }
            if (!String.IsNullOrEmpty(resetLocation))
            {
                // The checkpoint is reset only when a reset location is given; an empty value
                // keeps the current read position.
                this.ResetForwardingCheckpoint();
            }
        }

        /// <summary>
        /// Any mismatch ends the thread; for example, 90 written out of 100 points triggers
        /// SelfTerminate, and the IsTerminating handler then drops it from PullThreads.
        /// </summary>
        public override void WriteComplete(List<PointVQT> points, int numWritten)
        {
            if (numWritten != points.Count)
            {
                this.SelfTerminate();
            }
        }
    }
}
