// Stand-in for the hub core's tunnel (mirror) connections to other hubs. A tunnel has an
// outgoing end, named by its label, and an incoming end at the hub on the other side; a command
// line sent into one end (CallPluginThreadFunction with "DataHubCommand") reaches the other hub
// as a command from that connection, with the connection's plugin handle and session, and goes
// to the plugin that registered the command. The stand-in has no network: the other side of
// each tunnel is this hub itself (a loopback), so both ends are served by the same plugins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Valrotia;

namespace DataHub
{
    /// <summary>
    /// One tunnel: its two ends (each a plugin address, as the hub's client list gives it), the
    /// session its commands run under at the receiving hub, and whether it is up.
    /// </summary>
    public class HostTunnel
    {
        static int lastAddress = 0x7000;

        public string Label;
        public string SessionId;
        public volatile bool IsRunning = true;
        public readonly UIntPtr OutgoingAddress = (UIntPtr)(uint)Interlocked.Increment(ref lastAddress);
        public readonly UIntPtr IncomingAddress = (UIntPtr)(uint)Interlocked.Increment(ref lastAddress);

        public DataHubClientInfo[] ClientInfo()
        {
            string status = IsRunning ? "Running" : "Disconnected";
            return new[] {
                new DataHubClientInfo { Label = Label, Type = "Tunnel Outgoing", Status = status, SessionId = SessionId, PluginAddress = OutgoingAddress },
                new DataHubClientInfo { Label = Label, Type = "Tunnel Incoming", Status = status, SessionId = SessionId, PluginAddress = IncomingAddress }
            };
        }
    }

    public partial class Host
    {
        public readonly List<HostTunnel> Tunnels = new List<HostTunnel>();

        public HostTunnel AddTunnel(string label, string sessionId = null)
        {
            HostTunnel tunnel = new HostTunnel { Label = label, SessionId = sessionId };
            lock (Tunnels)
            {
                Tunnels.Add(tunnel);
            }
            return tunnel;
        }

        /// <summary>
        /// Sends the command lines into the tunnel end with the address; false when no running
        /// tunnel has that end. They arrive at the other end's hub later, as a network would
        /// deliver them.
        /// </summary>
        public bool SendThroughTunnel(UIntPtr address, string[] lines)
        {
            HostTunnel tunnel;
            lock (Tunnels)
            {
                tunnel = Tunnels.FirstOrDefault(t => t.IsRunning && (t.OutgoingAddress == address || t.IncomingAddress == address));
            }
            if (tunnel == null) {
                return false;
            }
            DataHubCommandSender sender = new DataHubCommandSender {
                PluginHandle = address == tunnel.OutgoingAddress ? tunnel.IncomingAddress : tunnel.OutgoingAddress,
                ThreadStatus = "Running",
                SessionId = tunnel.SessionId
            };
            foreach (string line in lines) {
                string[] argv = new LispString(line.Trim()).GetNextExpression();
                if (argv != null && argv.Length > 0) {
                    ThreadPool.QueueUserWorkItem(_ => Print("tunnel " + tunnel.Label + ": " + argv[0] + " -> " + Command(argv, sender), true));
                }
            }
            return true;
        }
    }

    public partial class HostThreadCallbacks
    {
        public override DataHubClientInfo[] GetAllClientInfo()
        {
            lock (Host.Tunnels)
            {
                return Host.Tunnels.SelectMany(t => t.ClientInfo()).ToArray();
            }
        }

        public override string[][] GetTunnelInfo()
        {
            lock (Host.Tunnels)
            {
                return Host.Tunnels.Select(t => new[] { t.Label, t.IsRunning ? "Running" : "Disconnected" }).ToArray();
            }
        }

        /// <summary>
        /// A function of the plugin thread that serves a client connection, named by its address
        /// ("0x..."): the tunnels' ends take "DataHubCommand", the command lines to send.
        /// </summary>
        public override object PluginCall(string plugin_name, string function_name, bool forceExecution, int nargs, string[] args)
        {
            ulong address;
            if (function_name != "DataHubCommand" || plugin_name == null || !plugin_name.StartsWith("0x")
                || !ulong.TryParse(plugin_name.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out address)) {
                return null;
            }
            return Host.SendThroughTunnel((UIntPtr)address, args) ? (object)true : null;
        }
    }
}
