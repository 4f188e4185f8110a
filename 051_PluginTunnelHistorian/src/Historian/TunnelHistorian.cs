/*
 * Pushes historian point updates to a remote historian through a PacketStreamer. Initialize builds
 * the streamer and registers the historian in TunnelHistorianMain.ActiveHistorians under the
 * streamer's StreamId. HistorianUpdateResult replies are routed back by that key to
 * UpdateResultReceived, which logs failures and reports each outcome to the streamer. Write
 * serializes and compresses the points, then sends them. An acknowledgement is required unless the
 * configured forwarding strategy sets NoAck. Uninitialize removes the registration before the base
 * teardown.
 */
using Valrotia;
using Valrotia.Historian;
using Valrotia.Streaming;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin_TunnelHistorian.Historian
{
    [HistorianAttribute(Id = "TunnelHistorian", Name = "Tunnel (Push)", LicenseKey = "MIR")]
    public class TunnelHistorian : Valrotia.Historian.Historian, IHistorian
    {
        /// <summary>
        /// The streamer is created once in CreateStreamer; its StreamId is the key that links reply
        /// commands back to this historian.
        /// </summary>
        protected PacketStreamer Streamer { get; set; }
        public Guid Id { get; private set; }
        public TunnelHistorian()
        {
            // Each instance gets a fresh Guid.
            Id = Guid.NewGuid();
        }

        public override void Initialize(HistorianThread owner, HistorianSettings settings)
        {
            base.Initialize(owner, settings);
            // The streamer is built after the base call because CreateStreamer reads Settings and
            // Owner.
            CreateStreamer();
        }

        public async Task<bool> CreateDatabase(string databaseName, TimeSpan retentionPeriod)
        {
            // The result is always false; no database is created here.
            return await Task.FromResult<bool>(false);
        }

        /// <summary>
        /// Returns a new push connection config bound to the given thread.
        /// </summary>
        public static IHistorianConnection CreateConnection(ThreadClass owner)
        {
            return new TunnelHistorianConnectionConfig
            {
                Thread = owner,
            };
        }

        public HistoryBuffer Query(string[] args)
        {
            throw new NotImplementedException();
        }

        public HistoryBuffer Query(string pointName, DateTime startUtc, DateTime endUtc, bool returnBounds)
        {
            throw new NotImplementedException();
        }

        public HistoryBuffer Query(string pointname, DateTime startUtc, DateTime endUtc, string aggregationFunction, TimeSpan aggregationTime)
        {
            throw new NotImplementedException();
        }

        public HistoryValue QueryFirst(string pointName)
        {
            throw new NotImplementedException();
        }

        public int QueryHistoryCount(string pattern)
        {
            throw new NotImplementedException();
        }

        public List<string> QueryHistoryPoints()
        {
            throw new NotImplementedException();
        }

        public HistoryValue QueryLast(string pointName)
        {
            throw new NotImplementedException();
        }

        public long QueryLength(string pointName, DateTime startUtc, DateTime endUtc)
        {
            throw new NotImplementedException();
        }

        public HistoryBuffer QuerySpan(string pointName)
        {
            throw new NotImplementedException();
        }

        public HistoryValue QueryValue(string pointName, DateTime time)
        {
            throw new NotImplementedException();
        }

        public bool StartLogging(string pointName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// An interlock admits one send at a time. A call that finds another send in progress
        /// returns false at once and does not wait. For example, with two overlapping calls, the
        /// first swaps 0 to 1 and sends, while the second reads 1 and returns false.
        /// </summary>
        public virtual async Task<bool> Write(IEnumerable<PointVQT> points)
        {
            bool result = false;
            if (Interlocked.Exchange(ref WriteInterlock, 1) == 0)
            {
                try
                {
                    // The points are turned into a JSON array and compressed with ZipHelper before
                    // sending.
                    var data = ZipHelper.Zip(JsonConvert.SerializeObject(points));
                    var requireAck = RequireAck;
                    // The arguments are the command name, the reply command the streamer expects,
                    // the payload, the ack flag and the RemoteHistorian label from settings.
                    // Send's result becomes Write's result.
                    result = Streamer.Send("HistorianUpdate", "HistorianUpdateResult", data, requireAck, Settings.GetString("RemoteHistorian"));
                }
                finally
                {
                    // The flag is reset in finally, so a throw from serialization or Send does not
                    // lock out every later Write.
                    Interlocked.Exchange(ref WriteInterlock, 0);
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// A value of 0 means idle and 1 means a Write is sending.
        /// </summary>
        private int WriteInterlock = 0;

        /// <summary>
        /// Returns null when ForwardingStrategy is empty; otherwise it returns whatever
        /// ForwardingManager gives back for that name.
        /// </summary>
        private ForwardingStrategy GetStrategy()
        {
            ForwardingStrategy strategy = null;
            var fwdStrategy = Settings.GetString("ForwardingStrategy");
            if (!string.IsNullOrEmpty(fwdStrategy))
            {
                strategy = ForwardingManager.GetForwardingStrategy(fwdStrategy);
            }
            return strategy;
        }

        /// <summary>
        /// The default is true. It becomes false only when a strategy is found and has NoAck set.
        /// The value is re-read on every access, so a settings change applies on the next Write.
        /// </summary>
        private bool RequireAck
        {
            get
            {
                var result = true;
                var strategy = GetStrategy();
                if (strategy != null)
                {
                    result = !strategy.NoAck;
                }
                return result;
            }
        }

        /// <summary>
        /// args follow "(HistorianUpdateResult streamId txid 0|1)": args[2] is the txid and args[3]
        /// is the outcome, where 0 is failure and any other integer is success. For example,
        /// ["HistorianUpdateResult","s1","42","0"] marks update 42 as failed. That failure is
        /// logged as an error when an ack is required and as a warning otherwise.
        /// </summary>
        public void UpdateResultReceived(string[] args)
        {
            try
            {
                bool success = (int.Parse(args[3]) == 0) ? false : true;
                var _updateIndex = int.Parse(args[2]);
                if (!success)
                {
                    if (RequireAck)
                    {
                        Owner.Log(LogLevel.Error, "Tunnel historian update failed");
                    }
                    else
                    {
                        Owner.Log(LogLevel.Warning, "{0}: {1}", "Tunnel historian update failed", "Ignored: 'Do not require acknowledgement' is set");
                    }
                }
                // The streamer is told the outcome whether it succeeded or failed.
                Streamer.UpdateSendStatus(_updateIndex, success);
            }
            catch (Exception ex)
            {
                // A non-numeric field or a short args array lands here and is logged instead of
                // propagating.
                Owner.Log((LogLevel)1, ex.Message);
            }
        }


        public override void Uninitialize()
        {
            // The ActiveHistorians removal runs synchronously through the mainline, as the add in
            // CreateStreamer does, and completes before the base teardown.
            TunnelHistorianMain mainline = TunnelHistorianMain.Current;
            mainline.RunInMainlineSync(() =>
                {
                    mainline.RemoveActiveHistorian(Streamer.StreamId);
                });
            base.Uninitialize();
        }

        /// <summary>
        /// Only acts when no streamer exists yet. A non-empty TunnelLabel selects a tunnel-based
        /// streamer; otherwise the Address and Port settings are used. AddActiveHistorian ignores a
        /// StreamId that is already registered.
        /// </summary>
        public virtual void CreateStreamer()
        {
            if (Streamer == null)
            {
                var tunnelLabel = Settings.GetString("TunnelLabel");
                if (String.IsNullOrEmpty(tunnelLabel))
                {
                    var address = Settings.GetString("Address");
                    var port = (int)Settings.GetInt("Port");
                    Streamer = new PacketStreamer(Owner, address, port);
                }
                else
                {
                    Streamer = new PacketStreamer(Owner, tunnelLabel);
                }
                Streamer.StateChanged += Streamer_StateChanged;

                TunnelHistorianMain mainline = TunnelHistorianMain.Current;
                mainline.RunInMainlineSync(() =>
                    {
                        mainline.AddActiveHistorian(Streamer.StreamId, this);
                    });
            }
        }

        /// <summary>
        /// Empty here; it is virtual so subclasses can react to stream state changes.
        /// </summary>
        protected virtual void Streamer_StateChanged(object sender, StreamStateChangedEventArgs e)
        {

        }
    }
}
