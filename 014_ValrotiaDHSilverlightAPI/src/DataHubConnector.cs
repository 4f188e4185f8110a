using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Sockets;
using System.Text;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Valrotia.DHSilverlightAPI
{
    using Api = Valrotia.DataHubAPI;

    /// <summary>
    /// The WebView's connection to the hub: keeps the DataHubPoints the page uses, binds their
    /// listeners, and tells its DataHubEventConsumer on the dispatcher's thread. Over TCP the
    /// data port client of the DataHub API (040) does the work; the HTTP and WebSocket connectors
    /// bring their own transport, which fills the message buffer (m_buffer) that
    /// ProcessMessageBuffer reads. Right after connecting it names the application and its
    /// licence type to the hub.
    /// </summary>
    public class DataHubConnector : Api.DataHubConnector<Api.DataPoint>
    {
        public const int DHC_STATE_IDLE = 0;
        public const int DHC_STATE_CLOSED = 1;
        public const int DHC_STATE_CONNECTED = 2;
        public const int DHC_STATE_CONN_ERR_CONNECT_FAIL = 3;
        public const int DHC_STATE_SHUTDOWN = 4;
        public const int DHC_STATE_CONNECTING = 240;

        /// <summary>
        /// The connector made last; DataHubAPI works with it.
        /// </summary>
        public static DataHubConnector m_AllInstances;

        private static readonly List<PointBinding> PendingBindings = new List<PointBinding>();
        private static readonly List<RegexBinding> PatternRegistrations = new List<RegexBinding>();
        private static int BindingCount;

        public static event EventHandler<DataHubPoint> PointRegistered;
        public static event EventHandler<DataHubPoint> PointUnregistered;

        protected int m_connstate = DHC_STATE_CLOSED;
        protected Dispatcher m_Dispatcher;
        protected string m_hostname;
        protected int m_port;
        protected bool m_SendEvents = true;
        protected int m_idletime;
        protected byte[] m_buffer = new byte[4096];
        protected int m_buflen = 4096;
        protected int m_offset;

        private readonly DataHubEventConsumer m_Consumer;
        private readonly string m_ApplicationName;
        private readonly string m_LicenseType;
        private bool m_IsEnabled = true;
        private readonly Dictionary<string, DataHubPoint> m_PointCache = new Dictionary<string, DataHubPoint>();
        private readonly Dictionary<string, DataHubPoint> m_VarCache = new Dictionary<string, DataHubPoint>();
        private readonly ObservableCollection<DataHubPoint> m_ObservablePointCollection = new ObservableCollection<DataHubPoint>();
        private readonly ObservableCollection<DataHubPoint> m_ObservableVarCollection = new ObservableCollection<DataHubPoint>();

        public DataHubConnector(DataHubEventConsumer consumer, Dispatcher dispatcher, string applicationName, string licenseType)
            : base(null)
        {
            m_Consumer = consumer;
            m_Dispatcher = dispatcher;
            m_ApplicationName = applicationName;
            m_LicenseType = licenseType;
            m_AllInstances = this;
            List<PointBinding> pending = new List<PointBinding>(PendingBindings);
            PendingBindings.Clear();
            foreach (PointBinding binding in pending)
            {
                BindPoint(binding);
            }
        }

        /// <summary>
        /// A point of the page given to code that cannot use it, with the point it concerns.
        /// </summary>
        public class DataHubPointException : Exception
        {
            public DataHubPoint Point { get; private set; }

            public DataHubPointException(string message, Exception innerException, DataHubPoint point)
                : base(message, innerException)
            {
                Point = point;
            }
        }

        #region Settings and state

        public Guid ParentSessionId
        {
            get { return Options.ParentSessionId; }
            set { Options.ParentSessionId = value; }
        }

        public new void setConnectionParms(string hostname, int port)
        {
            base.setConnectionParms(hostname, port);
            m_hostname = hostname;
            m_port = port;
        }

        public string Organization
        {
            get { return Options.Organization; }
        }

        public string Username
        {
            get { return Options.Username; }
        }

        /// <summary>
        /// The password as the hub's web server takes it (DataHubAPI.EncodePassword).
        /// </summary>
        public string PasswordHash
        {
            get { return DataHubAPI.EncodePassword(Options.Password ?? string.Empty); }
        }

        /// <summary>
        /// The login is "organization/user" when an organization is given. With resetConnection a
        /// live connection is closed and opened again with it.
        /// </summary>
        public void setUsername(string organization, string username, string password, bool resetConnection)
        {
            Options.Organization = organization;
            base.setUsername(username, password);
            if (resetConnection && m_connstate == DHC_STATE_CONNECTED)
            {
                closeConnection("User changed", false, true);
                openConnection();
            }
        }

        /// <summary>
        /// The domain the page works in when it names none.
        /// </summary>
        public void setDefaultDomain(string domain)
        {
            Options.DefaultDomain = domain;
        }

        /// <summary>
        /// Turns the passing on of point changes off or on; turning it on passes every point on
        /// once. Returns the setting before.
        /// </summary>
        public bool EnableUpdates(bool enabled)
        {
            bool original = m_IsEnabled;
            m_IsEnabled = enabled;
            if (enabled && !original)
            {
                foreach (DataHubPoint point in new List<DataHubPoint>(m_PointCache.Values))
                {
                    Tell(() => m_Consumer.onPointChange(point));
                }
            }
            return original;
        }

        protected void setConnState(int state)
        {
            int old = m_connstate;
            m_connstate = state;
            if (old == state)
            {
                return;
            }
            if (state == DHC_STATE_CONNECTED)
            {
                sendLogin();
                writeCommand(string.Format("(client {0} {1})", escapedString(m_ApplicationName, true), escapedString(m_LicenseType, true)));
            }
            Tell(() => m_Consumer.onStatusChange(old, state));
        }

        public int getCnxState()
        {
            return m_connstate;
        }

        public string getCnxStateString(int state)
        {
            switch (state)
            {
                case DHC_STATE_IDLE: return "Idle";
                case DHC_STATE_CLOSED: return "Closed";
                case DHC_STATE_CONNECTED: return "Connected";
                case DHC_STATE_CONN_ERR_CONNECT_FAIL: return "Connection failed";
                case DHC_STATE_SHUTDOWN: return "Shut down";
                case DHC_STATE_CONNECTING: return "Connecting";
                default: return "Unknown (" + state + ")";
            }
        }

        /// <summary>
        /// Where the application came from (the browser host's address), else this machine.
        /// </summary>
        public static Uri GetApplicationHostSource()
        {
            return BrowserInteropHelper.Source ?? new Uri("http://localhost/");
        }

        /// <summary>
        /// A relative URL made absolute on the application's host.
        /// </summary>
        public string CreateDynamicURL(string url)
        {
            return new Uri(GetApplicationHostSource(), url).AbsoluteUri;
        }

        #endregion

        #region Connection

        /// <summary>
        /// Opens the TCP connection; 0 when it is under way.
        /// </summary>
        public new virtual int openConnection()
        {
            m_SendEvents = true;
            base.openConnection();
            return 0;
        }

        /// <summary>
        /// Closes the connection; with silent the consumer hears nothing more from it.
        /// </summary>
        public virtual void closeConnection(string reason, bool isError = true, bool silent = false)
        {
            if (silent)
            {
                m_SendEvents = false;
            }
            shutdown(reason);
        }

        /// <summary>
        /// Logs in over a transport of its own: with the session this connection belongs to, else
        /// with the credentials when there are any.
        /// </summary>
        public virtual Exception sendLogin()
        {
            if (ParentSessionId != Guid.Empty)
            {
                return writeCommand("(auth_clone " + escapedString(ParentSessionId.ToString(), true) + ")");
            }
            if (Options.HasCredentials)
            {
                return writeCommand("(auth " + escapedString(Options.FullUsername, true) + " " + escapedString(Options.Password, true) + ")");
            }
            return null;
        }

        public new Exception writeCommand(string command)
        {
            return Send(this, command + "\n");
        }

        protected new virtual Exception Send(string data)
        {
            return Send(this, data);
        }

        /// <summary>
        /// Sends on the TCP connection; a transport of its own overrides this.
        /// </summary>
        protected virtual Exception Send(DataHubConnector conn, string data)
        {
            Api.DataHubStatus status = conn.WriteTcp(data.TrimEnd('\n'));
            return status == Api.DataHubStatus.OK ? null : new Exception("Not connected to the DataHub (" + status + ")");
        }

        private Api.DataHubStatus WriteTcp(string command)
        {
            return base.writeCommand(command);
        }

        /// <summary>
        /// Reads what the socket has into the message buffer and handles the complete messages.
        /// </summary>
        protected virtual Exception Receive(Socket client)
        {
            try
            {
                ExpandBuffer();
                int count = client.Receive(m_buffer, m_offset, m_buflen - m_offset, SocketFlags.None);
                if (count == 0)
                {
                    return new Exception("Connection has terminated");
                }
                m_idletime = 0;
                m_offset += count;
                ProcessMessageBuffer();
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        protected static string escapedString(string s, bool quoted)
        {
            return Api.LispString.EscapedString(s, quoted);
        }

        /// <summary>
        /// Doubles the buffer when it is full.
        /// </summary>
        protected void ExpandBuffer()
        {
            if (m_offset >= m_buflen)
            {
                Array.Resize(ref m_buffer, m_buflen * 2);
                m_buflen = m_buffer.Length;
            }
        }

        /// <summary>
        /// Handles each complete line in the buffer and keeps the rest for later.
        /// </summary>
        protected void ProcessMessageBuffer()
        {
            int start = 0;
            int end;
            while ((end = Array.IndexOf(m_buffer, (byte)'\n', start, m_offset - start)) >= 0)
            {
                Api.LispString text = new Api.LispString(Encoding.UTF8.GetString(m_buffer, start, end - start));
                string[] args;
                while (text.HaveInput && (args = text.GetNextExpression()) != null)
                {
                    if (args.Length > 0)
                    {
                        ProcessMessage(args);
                    }
                }
                start = end + 1;
            }
            Array.Copy(m_buffer, start, m_buffer, 0, m_offset - start);
            m_offset -= start;
        }

        private void ProcessMessage(string[] args)
        {
            switch (args[0])
            {
                case "point":
                case "echo":
                    DataHubPoint update = new DataHubPoint(args[1], int.Parse(args[2]), args[3], int.Parse(args[4]), int.Parse(args[5]),
                        int.Parse(args[6]), int.Parse(args[7]), int.Parse(args[8]), int.Parse(args[9]), (PointFlags)int.Parse(args[10]));
                    UpdatePoint(update.Name, update.Value, update.Quality, update.Timestamp, args[0] == "echo");
                    break;
                case "alive":
                    Tell(() => m_Consumer.onAlive());
                    break;
                case "success":
                    Tell(() => m_Consumer.onSuccess(Arg(args, 1), Arg(args, 2)));
                    break;
                case "error":
                    Tell(() => m_Consumer.onError(int.Parse(Arg(args, 1)), Arg(args, 2), Arg(args, 3), Arg(args, 4)));
                    break;
                default:
                    Tell(() => m_Consumer.onAsyncMessage(args));
                    break;
            }
        }

        private static string Arg(string[] args, int index)
        {
            return index < args.Length ? args[index] : "";
        }

        /// <summary>
        /// Runs a notice on the dispatcher's thread, unless the connection was closed silently.
        /// </summary>
        private void Tell(Action notice)
        {
            if (!m_SendEvents || m_Consumer == null)
            {
                return;
            }
            if (m_Dispatcher == null || m_Dispatcher.CheckAccess())
            {
                notice();
            }
            else
            {
                m_Dispatcher.BeginInvoke(notice);
            }
        }

        /// <summary>
        /// Takes a value from the hub into the page's point (on the dispatcher's thread) and tells
        /// the consumer.
        /// </summary>
        private void UpdatePoint(string name, object value, int quality, double timestamp, bool echo)
        {
            Tell(() =>
            {
                if (!m_IsEnabled)
                {
                    return;
                }
                DataHubPoint point = lookupPoint(name);
                point.Value = value;
                point.Quality = quality;
                point.Timestamp = timestamp;
                if (echo)
                {
                    m_Consumer.onPointEcho(point);
                }
                else
                {
                    m_Consumer.onPointChange(point);
                }
            });
        }

        public void onConnecting(string host, int port)
        {
            Tell(() => m_Consumer.onConnecting(host, port));
        }

        public void onConnectionSuccess(string host, int port)
        {
            Tell(() => m_Consumer.onConnectionSuccess(host, port));
        }

        public void onConnectionFailure(string host, int port, string reason, bool isError)
        {
            Tell(() => m_Consumer.onConnectionFailure(host, port, reason, isError));
        }

        protected override void onPointChange(object connector, Api.DataPoint point)
        {
            UpdatePoint(point.Name, point.Value, (int)point.Quality, point.Timestamp, false);
        }

        protected override void onPointEcho(object connector, Api.DataPoint point)
        {
            UpdatePoint(point.Name, point.Value, (int)point.Quality, point.Timestamp, true);
        }

        protected override void onAsyncMessage(object connector, string[] arguments)
        {
            Tell(() => m_Consumer.onAsyncMessage(arguments));
        }

        protected override void onAlive(object connector)
        {
            Tell(() => m_Consumer.onAlive());
        }

        protected override void onSuccess(object connector, string cmd, string parms)
        {
            Tell(() => m_Consumer.onSuccess(cmd, parms));
        }

        protected override void onError(object connector, int status, string message, string cmd, string parms)
        {
            Tell(() => m_Consumer.onError(status, message, cmd, parms));
        }

        /// <summary>
        /// Names the application and its licence type, registers again the points that have
        /// listeners, then tells the consumer.
        /// </summary>
        protected override void onConnectionSuccess(object connector, string host, int port)
        {
            writeCommand(string.Format("(client {0} {1})", escapedString(m_ApplicationName, true), escapedString(m_LicenseType, true)));
            Tell(() =>
            {
                foreach (DataHubPoint point in m_PointCache.Values)
                {
                    if (point.AttachmentCount > 0)
                    {
                        registerPoint(point.Name, true);
                    }
                }
            });
            onConnectionSuccess(host, port);
        }

        protected override void onConnectionFailure(object connector, string host, int port, string reason)
        {
            onConnectionFailure(host, port, reason, true);
        }

        protected override void onConnecting(object connector, string host, int port)
        {
            onConnecting(host, port);
        }

        protected override void onStatusChange(object connector, int oldstate, int newstate)
        {
            int old = m_connstate;
            switch ((Api.DataHubConnectionStatus)newstate)
            {
                case Api.DataHubConnectionStatus.Connecting: m_connstate = DHC_STATE_CONNECTING; break;
                case Api.DataHubConnectionStatus.Connected: m_connstate = DHC_STATE_CONNECTED; break;
                case Api.DataHubConnectionStatus.RetryWait: m_connstate = DHC_STATE_CONN_ERR_CONNECT_FAIL; break;
                default: m_connstate = DHC_STATE_CLOSED; break;
            }
            int state = m_connstate;
            Tell(() => m_Consumer.onStatusChange(old, state));
        }

        #endregion

        #region Points

        public new Dictionary<string, DataHubPoint> getPointCache()
        {
            return m_PointCache;
        }

        public Dictionary<string, DataHubPoint> getVarCache()
        {
            return m_VarCache;
        }

        public ObservableCollection<DataHubPoint> getObservablePointCollection()
        {
            return m_ObservablePointCollection;
        }

        public ObservableCollection<DataHubPoint> getObservableVarCollection()
        {
            return m_ObservableVarCollection;
        }

        public ObservableCollection<DataHubPoint> getObservablePointAndVarCollection()
        {
            ObservableCollection<DataHubPoint> all = new ObservableCollection<DataHubPoint>(m_ObservablePointCollection);
            foreach (DataHubPoint point in m_ObservableVarCollection)
            {
                all.Add(point);
            }
            return all;
        }

        /// <summary>
        /// The page's point of that name, made when it has none: a name without a domain is an
        /// internal variable of the page. A new hub point gets the listeners of the patterns it
        /// matches.
        /// </summary>
        public new DataHubPoint lookupPoint(string pointname)
        {
            DataHubPoint point;
            if (!pointname.Contains(":"))
            {
                if (!m_VarCache.TryGetValue(pointname, out point))
                {
                    point = new DataHubPoint(pointname, DataHubPoint.PT_TYPE_INT64, "0", 0, DataHubPoint.PT_QUALITY_BAD, 0, 0, 0, 0, PointFlags.EMPTY);
                    point.IsInternal = true;
                    m_VarCache.Add(pointname, point);
                    m_ObservableVarCollection.Add(point);
                }
                return point;
            }
            if (!m_PointCache.TryGetValue(pointname, out point))
            {
                point = new DataHubPoint(pointname, DataHubPoint.PT_TYPE_STRING, "", 0, DataHubPoint.PT_QUALITY_BAD, 0, 0, 0, 0, PointFlags.EMPTY);
                m_PointCache.Add(pointname, point);
                m_ObservablePointCollection.Add(point);
                foreach (RegexBinding rb in PatternRegistrations)
                {
                    if (rb.IsMatch(pointname))
                    {
                        rb.AddPointBinding(AddBinding(pointname, rb.Event, rb.Userdata));
                    }
                }
            }
            return point;
        }

        /// <summary>
        /// Writes the point's value, quality and time to the hub.
        /// </summary>
        public Api.DataHubStatus writePoint(DataHubPoint point, bool create, bool waitForEcho)
        {
            Api.DataPoint write = new Api.DataPoint(point.Name)
            {
                Value = point.Value,
                Quality = (Api.PointQuality)point.Quality,
                Confidence = point.Confidence,
                Timestamp = point.Timestamp,
                Flags = (int)point.Flags,
            };
            return writePoint(write, create, waitForEcho);
        }

        private void BindPoint(PointBinding binding)
        {
            DataHubPoint point = lookupPoint(binding.m_name);
            point.AddDelegate(binding.m_data.m_delegate, binding.m_data.m_userdata);
            if (point.AttachmentCount == 1 && !point.IsInternal)
            {
                registerPoint(point.Name, true);
                FireRegisteredEvent(point);
            }
        }

        /// <summary>
        /// Binds a listener to the point; before there is a connector the binding waits for one.
        /// </summary>
        public static PointBinding AddBinding(string pointname, DataHubPoint.PointChangedDelegate ev, object userdata)
        {
            PointBinding binding = new PointBinding(pointname, ev, userdata, ++BindingCount);
            if (m_AllInstances != null)
            {
                m_AllInstances.BindPoint(binding);
            }
            else
            {
                PendingBindings.Add(binding);
            }
            return binding;
        }

        /// <summary>
        /// Binds the listener to every point whose name matches, now and later.
        /// </summary>
        public static RegexBinding AddRegexBinding(string regex, DataHubPoint.PointChangedDelegate ev, object userdata)
        {
            RegexBinding rb = new RegexBinding(regex, ev, userdata);
            if (m_AllInstances != null)
            {
                foreach (string name in new List<string>(m_AllInstances.m_PointCache.Keys))
                {
                    if (rb.IsMatch(name))
                    {
                        rb.AddPointBinding(AddBinding(name, ev, userdata));
                    }
                }
            }
            PatternRegistrations.Add(rb);
            return rb;
        }

        public static int RemoveRegexBinding(RegexBinding rb)
        {
            foreach (PointBinding pb in rb.PointBindings)
            {
                DataHubAPI.removeBinding(pb.m_name, rb.Event);
            }
            PatternRegistrations.Remove(rb);
            return rb.PointBindings.Count;
        }

        public static void FireRegisteredEvent(DataHubPoint point)
        {
            PointRegistered?.Invoke(m_AllInstances, point);
        }

        public static void FireUnregisteredEvent(DataHubPoint point)
        {
            PointUnregistered?.Invoke(m_AllInstances, point);
        }

        #endregion
    }
}
