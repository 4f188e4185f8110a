using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// Client of the hub's data port: connects (TCP or WebSocket), logs in, registers points and
    /// domains, keeps their values in Model, writes points, and tells its IDataHubEventConsumer,
    /// on the thread of the synchronization object when one is set.
    /// </summary>
    /// <remarks>
    /// Messages are Lisp expressions (LispString), one per line, in UTF-8.
    /// To the hub: (auth user password), (auth_clone session), (domains), (create name 1),
    /// (report name flags), (report_domain domain flags), (write name type value confidence
    /// quality security locked seconds nanoseconds flags), (heartbeat), and any command given to
    /// writeCommand. Flags are PointRegister and DomainFlags values, UNREGISTER taking a
    /// registration back.
    /// From the hub: (point ...) with the fields of write for a registered point, (echo ...) for
    /// this client's own write, (success command parameters), (error status message command
    /// parameters) with a DataHubStatus, (alive) for a heartbeat; anything else, such as
    /// (domains name...) or the model commands, goes to AsyncMessage and onAsyncMessage.
    /// Status: Idle, Connecting (from openConnection until the login is answered), Connected,
    /// then on a failure RetryWait while the reconnection timer runs, else Disconnected.
    /// </remarks>
    public class DataHubConnector<T> where T : DataPoint, new()
    {
        protected IDataHubEventConsumer Consumer;
        private ConnectionBase Connection;
        private DataHubConnectionType ConnectionType = DataHubConnectionType.TCP;
        private DataHubConnectionStatus Status = DataHubConnectionStatus.Idle;
        private object SynchronizationObject;
        private bool LoggingIn;
        private bool IsShutdown;
        private readonly List<byte> Received = new List<byte>();
        private readonly HashSet<string> AwaitingEcho = new HashSet<string>();
        private DateTime LastReceived;
        private Timer HeartbeatTimer;
        private Timer ReconnectionTimer;

        public ConnectionOptions Options { get; } = new ConnectionOptions();

        public DataModel<T> Model { get; private set; }

        /// <summary>
        /// Messages from the hub that the connector does not handle itself.
        /// </summary>
        public event EventHandler<string[]> AsyncMessage;

        public DataHubConnector(IDataHubEventConsumer consumer)
        {
            Consumer = consumer;
            initializePointCache(new DataModel<T>());
        }

        public virtual bool initializePointCache(DataModel<T> model)
        {
            Model = model;
            return true;
        }

        public DataModel<T> getPointCache()
        {
            return Model;
        }

        /// <summary>
        /// An ISynchronizeInvoke (a WinForms control) or a DispatcherObject on whose thread the
        /// consumer is told everything; without one it is told on the connection's threads.
        /// </summary>
        public void SetSynchronizationObject(object synchronizationObject)
        {
            SynchronizationObject = synchronizationObject;
        }

        public void BeginInvoke(Delegate method, params object[] args)
        {
            ISynchronizeInvoke invoker = SynchronizationObject as ISynchronizeInvoke;
            DispatcherObject dispatcherObject = SynchronizationObject as DispatcherObject;
            if (invoker != null && invoker.InvokeRequired)
            {
                invoker.BeginInvoke(method, args);
            }
            else if (dispatcherObject != null && !dispatcherObject.CheckAccess())
            {
                dispatcherObject.Dispatcher.BeginInvoke(method, args);
            }
            else
            {
                method.DynamicInvoke(args);
            }
        }

        #region Settings

        public void setConnectionParms(string hostname, int port)
        {
            Options.Hostname = hostname;
            Options.Port = port;
        }

        public void setConnectionParms(string hostname, int port, string username, string password)
        {
            setConnectionParms(hostname, port);
            setUsername(username, password);
        }

        public void setUsername(string username, string password)
        {
            Options.Username = username;
            Options.Password = password;
        }

        public void setProxyParms(string hostname, int port, string username, string password)
        {
            Options.ProxyHostname = hostname;
            Options.ProxyPort = port;
            Options.ProxyUsername = username;
            Options.ProxyPassword = password;
        }

        public void SetConnectionType(DataHubConnectionType connectionType)
        {
            ConnectionType = connectionType;
        }

        public void setSsl(bool isSsl, bool acceptInvalidCertificates, X509Certificate clientCertificate)
        {
            Options.IsSsl = isSsl;
            Options.AcceptInvalidCertificates = acceptInvalidCertificates;
            Options.ClientCertificate = clientCertificate;
        }

        /// <summary>
        /// While connected, a heartbeat goes to the hub every heartbeat ms; after timeout ms
        /// without anything from the hub the connection is closed. 0 turns either off.
        /// </summary>
        public void setHeartbeatTimes(int heartbeat, int timeout)
        {
            Options.Heartbeat = heartbeat;
            Options.Timeout = timeout;
        }

        public void setReconnectionDelay(int delay)
        {
            Options.ReconnectDelay = delay;
        }

        public string getHostname()
        {
            return Options.Hostname;
        }

        public int getPort()
        {
            return Options.Port;
        }

        public bool isConnected()
        {
            return Status == DataHubConnectionStatus.Connected;
        }

        #endregion

        #region Connection

        public void openConnection()
        {
            if (Status == DataHubConnectionStatus.Connecting || Status == DataHubConnectionStatus.Connected)
            {
                return;
            }
            IsShutdown = false;
            ConnectionBase connection = ConnectionType == DataHubConnectionType.WebSocket
                ? (ConnectionBase)new WebSocketConnection(Consumer, Options)
                : new TcpConnection(Consumer, Options);
            connection.Connecting += Connection_Connecting;
            connection.ConnectSucceeded += Connection_ConnectSucceeded;
            connection.ConnectFailed += Connection_ConnectFailed;
            connection.DataReceived += Connection_DataReceived;
            Connection = connection;
            SetStatus(DataHubConnectionStatus.Connecting);
            connection.Open();
        }

        /// <summary>
        /// Closes the connection for good: no reconnection follows until openConnection.
        /// </summary>
        public void shutdown(string reason)
        {
            IsShutdown = true;
            if (Connection != null)
            {
                Connection.Close(reason);
            }
            else
            {
                SetStatus(DataHubConnectionStatus.Disconnected);
            }
        }

        public void startReconnectionTimer()
        {
            cancelReconnectionTimer();
            ReconnectionTimer = new Timer(delegate
            {
                if (Status == DataHubConnectionStatus.RetryWait)
                {
                    BeginInvoke(new Action(openConnection));
                }
            }, null, Options.ReconnectDelay, Options.ReconnectDelay);
        }

        public void cancelReconnectionTimer()
        {
            ReconnectionTimer?.Dispose();
            ReconnectionTimer = null;
        }

        public void startHeartbeatTimers()
        {
            cancelHeartbeatTimers();
            if (Options.Heartbeat > 0)
            {
                HeartbeatTimer = new Timer(delegate { Heartbeat(); }, null, Options.Heartbeat, Options.Heartbeat);
            }
        }

        public void cancelHeartbeatTimers()
        {
            HeartbeatTimer?.Dispose();
            HeartbeatTimer = null;
        }

        private void Heartbeat()
        {
            ConnectionBase connection = Connection;
            if (connection == null || connection.IsDisconnected)
            {
                return;
            }
            if (Options.Timeout > 0 && (DateTime.UtcNow - LastReceived).TotalMilliseconds > Options.Timeout)
            {
                connection.Close("Nothing received from the DataHub for " + Options.Timeout + " ms");
            }
            else
            {
                writeCommand("(heartbeat)");
            }
        }

        private void SetStatus(DataHubConnectionStatus status)
        {
            DataHubConnectionStatus old = Status;
            if (old != status)
            {
                Status = status;
                BeginInvoke(new Action(() => onStatusChange(this, (int)old, (int)status)));
            }
        }

        private void Connection_Connecting(object sender, ConnectionEventArgs e)
        {
            BeginInvoke(new Action(() => onConnecting(this, e.Hostname, e.Port)));
        }

        /// <summary>
        /// The socket is open: log in with the parent session or the credentials when there are
        /// any; the connection counts as made once the hub accepts.
        /// </summary>
        private void Connection_ConnectSucceeded(object sender, ConnectionEventArgs e)
        {
            BeginInvoke(new Action(() => {
                if (sender != Connection)
                {
                    return;
                }
                LastReceived = DateTime.UtcNow;
                if (Options.HasParentSessionId)
                {
                    LoggingIn = true;
                    writeCommand("(auth_clone " + Escaped(Options.ParentSessionId.ToString()) + ")");
                }
                else if (Options.HasCredentials)
                {
                    LoggingIn = true;
                    writeCommand("(auth " + Escaped(Options.FullUsername) + " " + Escaped(Options.Password) + ")");
                }
                else
                {
                    LoginComplete();
                }
            }));
        }

        private void LoginComplete()
        {
            LoggingIn = false;
            SetStatus(DataHubConnectionStatus.Connected);
            onConnectionSuccess(this, Options.Hostname, Options.Port);
        }

        private void Connection_ConnectFailed(object sender, ConnectionEventArgs e)
        {
            BeginInvoke(new Action(() => {
                if (sender != Connection)
                {
                    return;
                }
                LoggingIn = false;
                Received.Clear();
                SetStatus(ReconnectionTimer != null && !IsShutdown ? DataHubConnectionStatus.RetryWait : DataHubConnectionStatus.Disconnected);
                onConnectionFailure(this, e.Hostname, e.Port, e.Message);
            }));
        }

        private void Connection_DataReceived(object sender, DataReceivedEventArgs e)
        {
            ConnectionBase connection = (ConnectionBase)sender;
            LastReceived = DateTime.UtcNow;
            BeginInvoke(new Action(() => {
                try
                {
                    if (connection == Connection)
                    {
                        Receive(e.Data);
                    }
                }
                finally
                {
                    connection.DataProcessingComplete();
                }
            }));
        }

        /// <summary>
        /// Adds the bytes to what came before and handles each complete line.
        /// </summary>
        private void Receive(byte[] data)
        {
            Received.AddRange(data);
            int end;
            while ((end = Received.IndexOf((byte)'\n')) >= 0)
            {
                string line = Encoding.UTF8.GetString(Received.GetRange(0, end).ToArray());
                Received.RemoveRange(0, end + 1);
                LispString text = new LispString(line);
                string[] args;
                while (text.HaveInput && (args = text.GetNextExpression()) != null)
                {
                    if (args.Length > 0)
                    {
                        ProcessMessage(args, line);
                    }
                }
            }
        }

        private static string Arg(string[] args, int index)
        {
            return index < args.Length ? args[index] : "";
        }

        private static bool IsLogin(string command)
        {
            return command == "auth" || command == "auth_clone";
        }

        private void ProcessMessage(string[] args, string line)
        {
            try
            {
                switch (args[0])
                {
                    case "point":
                    case "echo":
                        UpdatePoint(args);
                        break;
                    case "alive":
                        onAlive(this);
                        break;
                    case "success":
                        if (LoggingIn && IsLogin(Arg(args, 1)))
                        {
                            LoginComplete();
                        }
                        onSuccess(this, Arg(args, 1), Arg(args, 2));
                        break;
                    case "error":
                        onError(this, int.Parse(Arg(args, 1)), Arg(args, 2), Arg(args, 3), Arg(args, 4));
                        if (LoggingIn && IsLogin(Arg(args, 3)))
                        {
                            Connection.Close("Login refused: " + Arg(args, 2));
                        }
                        break;
                    default:
                        AsyncMessage?.Invoke(this, args);
                        onAsyncMessage(this, args);
                        break;
                }
            }
            catch (Exception e)
            {
                onError(this, (int)DataHubStatus.ERROR, e.Message, args[0], line);
            }
        }

        /// <summary>
        /// Takes a point or echo message into the model's point and runs its change. The point is
        /// found through lookupPoint, so a derived connector sees the points the hub sends first.
        /// </summary>
        private void UpdatePoint(string[] args)
        {
            T point = lookupPoint(args[1]) as T;
            if (point == null)
            {
                return;
            }
            PointVQT previous = new PointVQT(point.Name, point.Value, point.Quality, point.Timestamp);
            DataPoint update = new DataPoint(args[1], (PointType)int.Parse(args[2]), args[3], int.Parse(args[4]),
                (PointQuality)int.Parse(args[5]), int.Parse(args[6]), int.Parse(args[7]), int.Parse(args[8]),
                int.Parse(args[9]), int.Parse(args[10]));
            update.Domain = point.Domain;
            point.copy(update);
            point.HaveValue = true;
            if (args[0] == "echo")
            {
                point.RunOnChange(previous, ChangeFlags.ECHO | (AwaitingEcho.Remove(point.Name) ? ChangeFlags.WAITING : 0));
                onPointEcho(this, point);
            }
            else
            {
                point.RunOnChange(previous, 0);
                onPointChange(this, point);
            }
        }

        #endregion

        #region Commands

        private static string Escaped(string s)
        {
            return LispString.EscapedString(s, true);
        }

        /// <summary>
        /// Sends one command; NOT_AVAILABLE when there is no connection to send it on.
        /// </summary>
        public DataHubStatus writeCommand(string command)
        {
            ConnectionBase connection = Connection;
            if (connection == null || connection.IsDisconnected)
            {
                return DataHubStatus.NOT_AVAILABLE;
            }
            connection.Send(command + "\n");
            return DataHubStatus.OK;
        }

        public void Send(string command)
        {
            writeCommand(command);
        }

        public virtual DataPoint lookupPoint(string pointname)
        {
            return Model.LookupOrCreatePoint(pointname);
        }

        /// <summary>
        /// Asks the hub for the point's changes, and for its value now; with create the hub makes
        /// the point if it has none of that name.
        /// </summary>
        public DataHubStatus registerPoint(string pointname, bool create)
        {
            if (create)
            {
                writeCommand("(create " + Escaped(pointname) + " 1)");
            }
            return writeCommand("(report " + Escaped(pointname) + " " + (int)(PointRegister.QUALIFY | PointRegister.SYNC) + ")");
        }

        public DataHubStatus registerPoint(DataPoint point, bool create)
        {
            return registerPoint(point.Name, create);
        }

        public DataHubStatus unregisterPoint(string pointname)
        {
            return writeCommand("(report " + Escaped(pointname) + " " + (int)PointRegister.UNREGISTER + ")");
        }

        public DataHubStatus registerDomain(string domain, DomainFlags flags)
        {
            return writeCommand("(report_domain " + Escaped(domain) + " " + (int)flags + ")");
        }

        public DataHubStatus registerDomain(string domain, int flags)
        {
            return registerDomain(domain, (DomainFlags)flags);
        }

        /// <summary>
        /// Writes the point's value, quality and time to the hub (time 0: the hub's time now). The
        /// type sent follows the value. With create the hub makes a missing point; with
        /// waitForEcho the echo of this write comes with ChangeFlags.WAITING.
        /// </summary>
        public DataHubStatus writePoint(DataPoint point, bool create, bool waitForEcho)
        {
            int[] time = new int[2];
            if (point.Timestamp != 0)
            {
                Valrotia.DataPointBase.WindowsTimeToUnixTime(time, point.Timestamp);
            }
            if (create)
            {
                writeCommand("(create " + Escaped(point.Name) + " 1)");
            }
            if (waitForEcho)
            {
                AwaitingEcho.Add(point.Name);
            }
            return writeCommand(string.Format("(write {0} {1} {2} {3} {4} {5} {6} {7} {8} {9})", Escaped(point.Name), (int)DataPointBase.GetPointType(point.Value),
                Escaped(point.getStringValue()), point.Confidence, (int)point.Quality, point.Security, point.Locked,
                time[0], time[1], point.Flags));
        }

        #endregion

        #region Consumer notifications

        protected virtual void onPointChange(object connector, DataPoint point)
        {
            Consumer?.onPointChange(connector, point);
        }

        protected virtual void onPointEcho(object connector, DataPoint point)
        {
            Consumer?.onPointEcho(connector, point);
        }

        protected virtual void onAsyncMessage(object connector, string[] arguments)
        {
            Consumer?.onAsyncMessage(connector, arguments);
        }

        protected virtual void onAlive(object connector)
        {
            Consumer?.onAlive(connector);
        }

        protected virtual void onSuccess(object connector, string cmd, string parms)
        {
            Consumer?.onSuccess(connector, cmd, parms);
        }

        protected virtual void onError(object connector, int status, string message, string cmd, string parms)
        {
            Consumer?.onError(connector, status, message, cmd, parms);
        }

        protected virtual void onConnectionSuccess(object connector, string host, int port)
        {
            Consumer?.onConnectionSuccess(connector, host, port);
        }

        protected virtual void onConnectionFailure(object connector, string host, int port, string reason)
        {
            Consumer?.onConnectionFailure(connector, host, port, reason);
        }

        protected virtual void onConnecting(object connector, string host, int port)
        {
            Consumer?.onConnecting(connector, host, port);
        }

        protected virtual void onStatusChange(object connector, int oldstate, int newstate)
        {
            Consumer?.onStatusChange(connector, oldstate, newstate);
        }

        #endregion
    }
}
