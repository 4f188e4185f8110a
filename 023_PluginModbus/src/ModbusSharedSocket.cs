/*
 * Keeps one TCP connection to a Modbus host alive and reports its state through events. The outer
 * class wraps a private SocketDefinition that owns the socket and the AsyncIpClient bound to it.
 * The definition's connect and disconnect events are relayed outward with the outer object as
 * sender, and they also keep IsConnected up to date. A System.Threading timer fires every five
 * seconds by default and hands a reconnect attempt to Owner.RunInThreadAsync. An interlocked flag
 * allows only one timer-driven attempt to be pending or running at a time.
 */
using Cet.IO;
using Cet.IO.Protocols;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Plugin_Modbus
{
    public class ModbusSharedSocket : IDisposable
    {
        ModbusSharedSocket.SocketDefinition SocketDef;
        public bool IsConnected = false;
        /// <summary>
        /// 1 while a timer-driven reconnect is queued or running, 0 otherwise; it is an int so
        /// Interlocked.Exchange can swap it atomically.
        /// </summary>
        private int _IsConnecting = 0;
        bool IsShared;
        IProtocol Protocol;
        ModbusClientThread Owner;

        Timer ReconnectTimer = null;
        public event EventHandler onConnected;
        public event EventHandler onDisconnected;
        public event EventHandler onConnecting;
        public event EventHandler onConnectFail;

        //----------------------------------------------------------------------------------
        // Constructor
        //----------------------------------------------------------------------------------
        public ModbusSharedSocket(ModbusClientThread owner, string host, int port, IProtocol protocol)
        {
            Owner = owner;
            Protocol = protocol;

            // The definition creates its initial, unconnected socket and async client here; the
            // handlers below mirror its events.
            SocketDef = new ModbusSharedSocket.SocketDefinition(host, port, Protocol);
            SocketDef.onConnected += new EventHandler(SocketDef_onConnected);
            SocketDef.onDisconnected += new EventHandler(SocketDef_onDisconnected);
            SocketDef.onConnecting += new EventHandler(SocketDef_onConnecting);
            SocketDef.onConnectFail += new EventHandler(SocketDef_onConnectFail);

            // The first tick comes after 5000 ms, then every 5000 ms, on a thread-pool thread;
            // SetReconnectTimeout changes both values.
            ReconnectTimer = new Timer(ReconnectTimerTick, this, 5000, 5000);
        }

        //----------------------------------------------------------------------------------
        // Public Methods implementing IDisposable
        //----------------------------------------------------------------------------------
        public void Dispose()
        {
            // The timer is disposed before the socket so no new tick starts an attempt; clearing
            // SocketDef below turns any already queued Connect into a no-op, because Connect
            // checks it for null.
            if (ReconnectTimer != null)
            {
                ReconnectTimer.Dispose();
            }

            if (SocketDef != null)
            {
                SocketDef.Disconnect();
            }

            ReconnectTimer = null;
            SocketDef = null;
        }

        /// <summary>
        /// Atomically stores the new flag and returns true only if the flag was already set. On the
        /// first tick the flag goes 0 to 1 and false is returned, so a connect is queued; a tick
        /// during that attempt goes 1 to 1 and returns true, so nothing is queued.
        /// </summary>
        bool TestAndSetIsConnecting(bool connecting)
        {
            if (Interlocked.Exchange(ref _IsConnecting, connecting ? 1 : 0) == 1)
            {
                return true;
            }
            return false;
        }

        private void ReconnectTimerTick(Object data)
        {
            if (!TestAndSetIsConnecting(true))
            {
                // Runs through the owner rather than on the timer thread; the flag stays set until
                // the handler's finally clears it.
                Owner.RunInThreadAsync(ReconnectTimerHandler);
            }
        }

        /// <summary>
        /// The finally resets the flag even when Connect throws; otherwise every later tick would
        /// see it set and reconnection would stop for good.
        /// </summary>
        private void ReconnectTimerHandler()
        {
            try
            {
                Connect();
            }
            finally
            {
                TestAndSetIsConnecting(false);
            }
        }

        /// <summary>
        /// Sets both the delay to the next tick and the period; it does nothing once Dispose has
        /// cleared the timer.
        /// </summary>
        public void SetReconnectTimeout(int milliseconds)
        {
            if (ReconnectTimer != null)
            {
                ReconnectTimer.Change(milliseconds, milliseconds);
            }
        }

        public void SetSendTimeout(int msec)
        {
            SocketDef.Socket.SendTimeout = msec;
        }

        /// <summary>
        /// Relayed with this object as sender; IsConnected is updated before subscribers run, so
        /// they see the new state.
        /// </summary>
        void SocketDef_onDisconnected(object sender, EventArgs e)
        {
            IsConnected = false;
            if (onDisconnected != null)
            {
                onDisconnected(this, e);
            }
        }

        void SocketDef_onConnected(object sender, EventArgs e)
        {
            IsConnected = true;
            if (onConnected != null)
            {
                onConnected(this, e);
            }
        }

        /// <summary>
        /// e comes from SocketDefinition.Connect as a GeneralEventArgs&lt;string&gt; holding the
        /// last error message, which may be null.
        /// </summary>
        void SocketDef_onConnectFail(object sender, EventArgs e)
        {
            if (onConnectFail != null)
            {
                onConnectFail(this, e);
            }
        }

        void SocketDef_onConnecting(object sender, EventArgs e)
        {
            if (onConnecting != null)
            {
                onConnecting(this, e);
            }
        }

        public void Connect()
        {
            // If already connected or disposed, nothing happens. Otherwise this runs
            // synchronously, and the result arrives only through the events, since the bool from
            // SocketDefinition.Connect is discarded.
            if ((SocketDef != null) && (!IsConnected))
            {
                SocketDef.Connect();
            }
        }

        public void Disconnect(bool reuseSocket)
        {
            if (IsConnected)
            {
                SocketDef.Disconnect();
            }
        }

        public ICommClient GetClient()
        {
            // While an AsyncIpClient exists, SocketDefinition.Connect retargets its Port to each
            // new socket instead of replacing it, so the same instance survives reconnects.
            return SocketDef.AsyncClient;
        }

        /// <summary>
        /// Owns the raw socket and the AsyncIpClient bound to it, and raises the connection events
        /// that the outer class relays.
        /// </summary>
        private class SocketDefinition : IEquatable<ModbusSharedSocket.SocketDefinition>
        {
            public System.Net.Sockets.Socket Socket;
            string Host;
            int Port;
            int Refs;
            public AsyncIpClient AsyncClient;
            IProtocol Protocol;
            
            public event EventHandler onConnected;
            public event EventHandler onDisconnected;
            public event EventHandler onConnecting;
            public event EventHandler onConnectFail;

            public SocketDefinition(string host, int port, IProtocol protocol)
            {
                Host = host;
                Port = port;         
                Protocol = protocol;
                // Constructed unconnected, so an async client exists before the first Connect,
                // which later replaces this socket.
                Socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                AsyncClient = Socket.GetAsyncClient(Protocol) as AsyncIpClient;
            }

            public void Disconnect()
            {
                if (Socket != null)
                {
                    try
                    {
                        // Lingers up to 3 seconds for unsent data on close; any failure in this
                        // teardown, such as on a socket that never connected, is swallowed so the
                        // state below is still reset.
                        Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, new LingerOption(true, 3));
                        Socket.Blocking = false;
                        Socket.Shutdown(SocketShutdown.Both);
                        Socket.Disconnect(false); ;
                    }
                    catch
                    {
                    }
                    // Clearing Socket makes a second Disconnect a no-op with no repeated event;
                    // detaching the client's Port stops it from using the closed socket.
                    Socket = null;
                    AsyncClient.Port = null;
                    if (onDisconnected != null)
                    {
                        onDisconnected(this, null);
                    }
                }
            }

            public bool Connect()
            {
                bool connected = false;
                string reason = null;

                // Each attempt starts from a fresh IPv4 socket, because a socket closed with
                // Disconnect(false) cannot be reused.
                Socket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                Socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.Debug, true);

                if (onConnecting != null)
                {
                    onConnecting(this, null);
                }
                try
                {
                    IPHostEntry ipheadEntry = null;
                    IPAddress ip;

                    // A literal address skips DNS; a name is resolved, and a lookup failure leaves
                    // the entry null so the throw below reports it.
                    if (IPAddress.TryParse(Host, out ip))
                    {
                        ipheadEntry = new IPHostEntry();
                        ipheadEntry.AddressList = new[] { ip };
                        ipheadEntry.HostName = "Unknown";
                    }
                    else
                    {
                        try
                        {
                            ipheadEntry = Dns.GetHostEntry(Host);
                        }
                        catch { }
                    }

                    if ((ipheadEntry != null) && (ipheadEntry.AddressList.Length > 0))
                    {
                        foreach (IPAddress address in ipheadEntry.AddressList)
                        {
                            IPEndPoint ep = new IPEndPoint(address, Port);

                            // Only IPv4 endpoints match the socket; for example, a name resolving
                            // to one IPv6 and one IPv4 address tries only the IPv4 one. If every
                            // address is skipped, reason stays null.
                            if (Socket.AddressFamily == ep.AddressFamily)
                            {
                                try
                                {
                                    Socket.Connect(ep);
                                    // An existing client is reused by pointing it at the new
                                    // socket, so holders of GetClient keep a working reference.
                                    if (AsyncClient == null)
                                    {
                                        AsyncClient = Socket.GetAsyncClient(Protocol) as AsyncIpClient;
                                    }
                                    else
                                    {
                                        AsyncClient.Port = Socket;
                                    }
                                    connected = true;
                                }
                                catch (Exception ex)
                                {
                                    reason = ex.Message;
                                    // A failed address leaves its message in reason and the loop
                                    // moves on to the next, so the fail event reports the last
                                    // error.
                                    if (Socket.Connected) Socket.Disconnect(false);
                                }
                                if (connected)
                                {
                                    if (onConnected != null) onConnected(this, null);
                                    // Stops at the first address that connects.
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception(string.Format("Modbus client could not resolve host name: {0}", Host));
                    }
                }
                catch (Exception ex)
                {
                    // Catches the unresolved-host exception and any error outside the per-address
                    // handler, turning them into the fail event rather than propagating them.
                    reason = ex.Message;
                }

                if ((!connected) && (onConnectFail != null))
                {
                    onConnectFail(this, new GeneralEventArgs<string>(reason));
                }

                return connected;
            }

            /// <summary>
            /// Matches on host, ignoring case, and on port; the protocol is not compared.
            /// </summary>
            public bool Equals(SocketDefinition other)
            {
                return (Host.Equals(other.Host, StringComparison.InvariantCultureIgnoreCase) && (Port == other.Port));
            }
        }
    }
}
