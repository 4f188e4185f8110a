/*
 * Holds one DataHub connector at a time, of the type named by DataProtocol, and receives its
 * callbacks as a DataHubEventConsumer, turning them into text in two optional TextBoxes and into
 * public events. ResetAndInitialize and MakeConnection both close the current connector and build
 * a new one. MakeConnection also sets host, port, user, default domain and timers, then opens it.
 * Setting Host, Port or Domains through their setters calls MakeConnection. While AutoConnect is
 * false that call only sets m_NeedConnect, which SetAutoConnect(true) later acts on. On each
 * successful connection, every Domain is registered on the live connector.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Valrotia.DHSilverlightAPI;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Linq;
using Valrotia.DataHubWebView.Diagnostics;
using static Valrotia.DataHubWebView.Diagnostics.Trace;
using Valrotia.Helper;
using System.Windows.Threading;
namespace Valrotia.DataHubWebView
{
    public class DataConnection : Grid, DataHubEventConsumer
    {
        #region SINGLETON SUPPORT - USE GetInstance()

        /// <summary>
        /// Creates the shared instance on the first call and returns that same instance on every
        /// later call.
        /// </summary>
        static public DataConnection GetInstance()
        {
            if (m_DataConnectionSingleton == null)
            {
                m_DataConnectionSingleton = new DataConnection();
            }
            return m_DataConnectionSingleton;
        }
        private static DataConnection m_DataConnectionSingleton = null;

        #endregion
        #region DATA MEMBERS
        /// <summary>
        /// The current connector, null until ResetAndInitialize or MakeConnection first runs; both
        /// replace it with a new object rather than reusing it.
        /// </summary>
        DataHubConnector m_Conn = null;
        /// <summary>
        /// Running count of newline characters that Log has added to Console.Text, used to decide
        /// when to trim it.
        /// </summary>
        int m_ConsoleLines = 0;
        /// <summary>
        /// Set when MakeConnection is called while AutoConnect is false, so SetAutoConnect(true)
        /// knows a connection was asked for; cleared only after a connection is opened.
        /// </summary>
        bool m_NeedConnect = false;

        /// <summary>
        /// Passed, with the license type below, to every connector constructor.
        /// </summary>
        private const string DHCONNECTION_ApplicationName = "WebView Client";
        private const string DHCONNECTION_LicenseType = "WV1.0";

        #endregion
        #region EVENTS

        public event EventHandler<DataHubConnectionEventArgs> ConnectionSucceeded;
        public event EventHandler<DataHubConnectionEventArgs> ConnectionFailed;
        public event EventHandler<DataHubDataErrorEventArgs> ConnectionDataError;
        public event EventHandler<DataHubConnectionEventArgs> ConnectionNoLicense;
        public event EventHandler<DataHubMessageEventArgs> ConnectionMessageReceived;
        public event EventHandler<DataHubConnectionEventArgs> ConnectionAlive;
        public event EventHandler<DataHubConnectionEventArgs> IpAddressMismatchDetected;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion
        #region CONSTRUCTORS

        /// <summary>
        /// These properties have no change callbacks, so a value set through SetValue or a binding
        /// does not reconnect; only the CLR setters of Host, Port and Domains call MakeConnection.
        /// </summary>
        static DataConnection()
        {
            HostProperty = DependencyProperty.Register("Host", typeof(string), typeof(DataConnection), null);
            PortProperty = DependencyProperty.Register("Port", typeof(int), typeof(DataConnection), null);
            DomainsProperty = DependencyProperty.Register("Domains", typeof(ObservableCollection<Domain>), typeof(DataConnection), null);
            ConsoleProperty = DependencyProperty.Register("Console", typeof(TextBox), typeof(DataConnection), null);
            MessageProperty = DependencyProperty.Register("Message", typeof(TextBox), typeof(DataConnection), null);
            AutoConnectProperty = DependencyProperty.Register("AutoConnect", typeof(Boolean), typeof(DataConnection), null);
            DataProtocolProperty = DependencyProperty.Register("DataProtocol", typeof(DataProtocols), typeof(DataConnection), null);
        }

        #endregion
        #region CONNECTION MANAGEMENT
        /// <summary>
        /// With a null reason and DataProtocol WebSocket, the old connector is closed with
        /// "Changing to WebSocket DataProtocol.". When AutoConnect is true, MakeConnection then
        /// closes and rebuilds the connector made here.
        /// </summary>
        public void ResetAndInitialize( String reason = null )
        {
            if (m_Conn != null)
            {
                if (String.IsNullOrEmpty(reason))
                {
                    string s = String.Format("Changing to {0} DataProtocol.", DataProtocol);
                    reason = s;
                }
                // The old connector's heartbeat and reconnection timers are stopped before it is
                // closed, so the discarded connector does not keep running them next to its
                // replacement.
                m_Conn.cancelHeartbeatTimers();
                m_Conn.cancelReconnectionTimer();
                m_Conn.closeConnection(reason, false, false);
            }

            // Port is read before m_Conn is reassigned, so it follows the old connector. When
            // switching from Tcp to Http, the old Tcp connector makes Port return the data port
            // rather than WebPort.
            switch (DataProtocol)
            {
                case DataProtocols.Tcp:
                    m_Conn = new DataHubConnector( this, Dispatcher, DHCONNECTION_ApplicationName, DHCONNECTION_LicenseType );
                    break;
                case DataProtocols.Http:
                    m_Conn = new HTTPConnector( this, Dispatcher, Port, DHCONNECTION_ApplicationName, DHCONNECTION_LicenseType );
                    break;
                case DataProtocols.WebSocket:
                    m_Conn = new WebSocketConnector( this, Dispatcher, Host, WebPort, DHCONNECTION_ApplicationName, DHCONNECTION_LicenseType );
                    break;
                default:
                    break;
            }

            // With AutoConnect false the new connector is built but not opened.
            if (AutoConnect)
                MakeConnection();

        }

        /// <summary>
        /// Closes the data connection for good: its timers are stopped and it does not reconnect.
        /// </summary>
        public void TerminateConnection()
        {
            if (m_Conn != null)
            {
                m_Conn.cancelHeartbeatTimers();
                m_Conn.cancelReconnectionTimer();
                m_Conn.closeConnection("Connection terminated", false, false);
            }
        }
        #endregion
        #region CONNECTION
        /// <summary>
        /// For example, setting Host while AutoConnect is false only sets m_NeedConnect. A later
        /// SetAutoConnect(true) sees it and calls MakeConnection.
        /// </summary>
        public void SetAutoConnect( bool autoconnect )
        {
            AutoConnect = autoconnect;
            if (AutoConnect)
            {
                if( m_NeedConnect || !IsConnected )
                    MakeConnection();
            }
        }

        void MakeConnection()
        {
            // Decides below whether setConnectionParms gets WebPort (Http or WebSocket) or Port
            // (Tcp).
            bool isWeb = ( DataProtocol == DataProtocols.Http || DataProtocol == DataProtocols.WebSocket );
            if (!AutoConnect)
            {
                m_NeedConnect = true;
                return;
            }

            String s = Host;
            // A host of "*", empty or null means the host the application was loaded from, or
            // "localhost" if that is empty. It is written with SetValue rather than the Host
            // setter, so MakeConnection is not re-entered and PropertyChanged is not raised.
            if (s == "*" || s == "" || s == null)
            {
                s = DataHubConnection.GetApplicationHostSource().Host;
                if ( s == "" || s == null )
                    s = "localhost";
                SetValue(DataConnection.HostProperty, s);
            }

            // When not assigned, Console and Message are looked up by name among this control's
            // visual children the first time a connection is attempted.
            if (this.Console == null)
            {
                this.Console = this.FindVisualChild<DataConnection>(typeof(TextBox), "Console") as TextBox;

            }
            if( this.Message == null )
            {
                this.Message = this.FindVisualChild<DataConnection>(typeof(TextBox), "Message") as TextBox;
            }

            // Port goes through its getter, which returns WebPort when the current connector is
            // HTTP or WebSocket. A zero port returns here, leaving the existing connector open and
            // m_NeedConnect unchanged.
            if (Port == 0 || Host == "" || Host == null)
                return;

            if (m_Conn != null)
            {
                m_Conn.cancelHeartbeatTimers();
                m_Conn.cancelReconnectionTimer();
                m_Conn.closeConnection("Connection parameters changed", false, true);
            }

            // The connector type follows this control's DataProtocol property, as isWeb above
            // does, so the port given to setConnectionParms matches the connector type.
            switch (DataProtocol)
            {
                case DataProtocols.Tcp:
                    m_Conn = new DataHubConnector(this, Dispatcher, DHCONNECTION_ApplicationName, DHCONNECTION_LicenseType);
                    break;
                case DataProtocols.Http:
                    m_Conn = new HTTPConnector( this, Dispatcher, Port, DHCONNECTION_ApplicationName, DHCONNECTION_LicenseType);
                    break;
                case DataProtocols.WebSocket:
                    m_Conn = new WebSocketConnector( this, Dispatcher, Host, WebPort, DHCONNECTION_ApplicationName, DHCONNECTION_LicenseType );
                    break;
                default:
                    break;
            }
            // The first Domain becomes the default domain; an empty collection gives null.
            m_Conn.setDefaultDomain(Domains.Count > 0 ? Domains[0].DomainName : null);
            m_Conn.setUsername(Organization, Username, Password, false);
            // For example, with DataProtocol WebSocket, WebPort 80 and a data port of 4502, the
            // connector is given port 80.
            m_Conn.setConnectionParms(Host, isWeb ? WebPort : Port);
            // With heartbeats disabled, the times become 0 and Int32.MaxValue instead of 10000 and
            // 60000.
            m_Conn.setReconnectionDelay(5000);
            if (DataHubConnection.EnableHeartbeatTimer)
                m_Conn.setHeartbeatTimes(10000, 60000);
            else
                m_Conn.setHeartbeatTimes(0, System.Int32.MaxValue);
            // The timers are started before openConnection, so they are already running while the
            // first attempt is made.
            m_Conn.startHeartbeatTimers();
            m_Conn.startReconnectionTimer();
            m_Conn.openConnection();

            m_NeedConnect = false;
        }

        /// <summary>
        /// Returns false when no connector exists, otherwise whatever the connector reports.
        /// </summary>
        public bool EnableUpdates( bool enabled )
        {
            return m_Conn != null && m_Conn.EnableUpdates( enabled );
        }
        #endregion
        #region LOGGING
        /// <summary>
        /// Replaces the Message text instead of appending, so only the latest status line is shown.
        /// </summary>
        public void Say(string s)
        {
            if (this.Message != null)
            {
                this.Message.Text = s;
            }
        }

        /// <summary>
        /// Entries are added newest first, and only newlines in s are counted. Once the count
        /// passes 50, the text is cut from the top. For a count of 51, the loop passes 26 newlines
        /// before lines reaches 25. It keeps the text up to and including the 26th newline and
        /// stores 25.
        /// </summary>
        public void Log(string s, TraceMessageSeverity severity = TraceMessageSeverity.Information)
        {
            if (this.Console != null)
            {
                // The timestamp prefix holds no newline, so only the caller's text, usually ending
                // in "\n", adds lines to the count.
                this.Console.Text = "[" + DateTime.Now.ToString("yy-MM-dd HH:mm:ss.fff") + "]: " + s + this.Console.Text;

                int lines = 0;
                int start = 0;
                int end = s.Length;
                int pos;
                while (start < end && (pos = s.IndexOf('\n', start)) >= 0)
                {
                    lines++;
                    start = pos + 1;
                }
                m_ConsoleLines += lines;

                if (m_ConsoleLines > 50)
                {
                    String text = this.Console.Text;
                    lines = m_ConsoleLines;
                    start = 0;
                    end = text.Length;
                    // The loop also stops if the text holds fewer newlines than counted, keeping
                    // everything up to the last newline found.
                    while (start < end && lines > 25 && (pos = text.IndexOf('\n', start)) >= 0)
                    {
                        lines--;
                        start = pos + 1;
                    }
                    this.Console.Text = text.Substring(0, start);
                    m_ConsoleLines = lines;
                }
            }
        }
        #endregion

        #region MESSAGE HANDLING

        /// <summary>
        /// Besides showing the value, NotifyPointChanged is called so anything observing the point
        /// sees the new value.
        /// </summary>
        public void onPointChange(DataHubPoint point)
        {
            Say(point.Name + " = " + point.getStringValue() + "\n");
            point.NotifyPointChanged();
        }

        public void onPointEcho(DataHubPoint point)
        {
            Say("Point echo: " + point.Name + "\n");
            point.NotifyPointChanged();

        }

        /// <summary>
        /// The first argument is the message name and the rest are its parameters. ["alarm", "a",
        /// "b"] raises ConnectionMessageReceived with "alarm" and ["a", "b"]. A null or empty array
        /// raises nothing.
        /// </summary>
        public void onAsyncMessage(String[] arguments)
        {
            if (arguments != null && arguments.Length > 0) {
                String msg = arguments[0];

                var list = new List<string>(arguments);
                list.RemoveAt(0);

                String[] messageParms = list.ToArray();
                if ( ConnectionMessageReceived != null )
                {
                    ConnectionMessageReceived(this, new DataHubMessageEventArgs(msg, messageParms));
                }
            }
        }

        public void onAlive()
        {
            Say("Alive\n");
            if (ConnectionAlive != null)
            {
                ConnectionAlive(this, new DataHubConnectionEventArgs(true, "Alive"));
            }
        }

        public void onIpAddressMismatchDetected(string message)
        {
            Log("IP address mismatch: " + message + "\n", TraceMessageSeverity.Warning);
            if (IpAddressMismatchDetected != null)
            {
                IpAddressMismatchDetected(this, new DataHubConnectionEventArgs(false, message));
            }
        }

        public void onSuccess(String cmd, String parms)
        {
            Say("Success: " + cmd + "\n");
        }
        /// <summary>
        /// Statuses 0, 10 and 20 are dropped silently. Status 24 raises ConnectionNoLicense with
        /// the bare message. Any other status is logged and raised as ConnectionDataError with
        /// message, cmd and parms combined. Status 5 with "bad", "set" and "x" gives "bad (set x)".
        /// </summary>
        public void onError(int status, string message, string cmd, string parms)
        {
            string sError = string.Format("{0} ({1} {2})", message, cmd, parms);
            switch (status)
            {
                case 0:
                case 10:
                case 20:
                    return;
                case 24:
                    Log(String.Format("Connection license error: {0} (status: {1})\n", message, status), TraceMessageSeverity.Error);

                    if (ConnectionNoLicense != null)
                    {
                        ConnectionNoLicense(this, new DataHubConnectionEventArgs(false, message));
                    }

                    return;
                default:
                    Log(String.Format("Connection error: {0} (status: {1})\n", sError, status), TraceMessageSeverity.Error);
                    if (ConnectionDataError != null)
                    {
                        ConnectionDataError(this, new DataHubDataErrorEventArgs(false, sError, parms, status));
                    }
                    break;

            }
        }

        /// <summary>
        /// Domains are registered on every successful connection, so each reconnect registers them
        /// again on the connector.
        /// </summary>
        public void onConnectionSuccess(string host, int port)
        {
            Log("Connection success: " + host + ":" + port + "\n", TraceMessageSeverity.Information);

            foreach (Domain domain in Domains)
            {
                m_Conn.registerDomain(domain.DomainName, 15);
            }

            if (ConnectionSucceeded != null)
            {
                ConnectionSucceeded(this, new DataHubConnectionEventArgs(true, host + ":" + port));
            }
        }
        /// <summary>
        /// The loop body runs once and serves as a block that can be left early. A failure with
        /// isError false is neither logged nor raised.
        /// </summary>
        public void onConnectionFailure(string host, int port, string reason, bool isError = true)
        {
            for( ; ; )
            {
                if ( !isError )
                    break;
                Log("Connection failure: " + reason + "\n", TraceMessageSeverity.Error);
                if (ConnectionFailed == null)
                    break;
                ConnectionFailed(this, new DataHubConnectionEventArgs(false, host + ":" + port + ": " + reason));
                break;
            }
        }
        public void onConnecting(string host, int port)
        {
            Log("Attempting connection to " + host + ":" + port + "\n");

        }
        /// <summary>
        /// The connector turns the numeric states into readable names.
        /// </summary>
        public void onStatusChange(int oldstate, int newstate)
        {
            Say("Status change from " + m_Conn.getCnxStateString(oldstate) + " to " + m_Conn.getCnxStateString(newstate) + "\n");
        }
        #endregion
        #region PROPERTIES
        public bool IsConnected { get { return m_Conn != null && m_Conn.isConnected(); } }
        /// <summary>
        /// Every set reconnects, or defers while AutoConnect is false, even when the value is
        /// unchanged.
        /// </summary>
        public String Host { get { return (String)GetValue(DataConnection.HostProperty); } set { SetValue(DataConnection.HostProperty, value); NotifyPropertyChanged("Host"); MakeConnection(); } }
        /// <summary>
        /// Reads and writes go to WebPort while the current connector is HTTP or WebSocket, and to
        /// the data port otherwise. Either way, a set then calls MakeConnection. Setting WebPort
        /// directly does not reconnect.
        /// </summary>
        public int Port { get { return IsHTTP ? WebPort : (int)GetValue(DataConnection.PortProperty); } set { if ( IsHTTP ) WebPort = value; else { SetValue(DataConnection.PortProperty, value); NotifyPropertyChanged("Port"); } MakeConnection(); } }
        public int WebPort { get { return m_WebPort; } set { m_WebPort = value; NotifyPropertyChanged("WebPort"); } }
        int m_WebPort;

        // How the hub is reached: HTTPS for the web port, SSL for the data port, the data over a
        // WebSocket, and whether a certificate that does not validate is accepted.
        public bool IsWebHttps { get { return m_IsWebHttps; } set { m_IsWebHttps = value; NotifyPropertyChanged("IsWebHttps"); } }
        bool m_IsWebHttps;
        public bool IsSsl { get { return m_IsSsl; } set { m_IsSsl = value; NotifyPropertyChanged("IsSsl"); } }
        bool m_IsSsl;
        public bool IsWebSocket { get { return m_IsWebSocket; } set { m_IsWebSocket = value; NotifyPropertyChanged("IsWebSocket"); } }
        bool m_IsWebSocket;
        public bool AcceptUntrustedCert { get { return m_AcceptUntrustedCert; } set { m_AcceptUntrustedCert = value; NotifyPropertyChanged("AcceptUntrustedCert"); } }
        bool m_AcceptUntrustedCert;
        /// <summary>
        /// Follows the connector actually built, not DataProtocol, and is false before any
        /// connector exists. A DataProtocol change therefore affects Port only after the next
        /// connector is made.
        /// </summary>
        public bool IsHTTP { get { return m_Conn != null && ( m_Conn is HTTPConnector || m_Conn is WebSocketConnector); } }
        /// <summary>
        /// Replacing the collection reconnects; adding to or removing from the existing collection
        /// does not.
        /// </summary>
        public ObservableCollection<Domain> Domains { get { return (ObservableCollection<Domain>)GetValue(DataConnection.DomainsProperty); } set { SetValue(DataConnection.DomainsProperty, value); MakeConnection(); } }
        public TextBox Console { get { return (TextBox)GetValue(DataConnection.ConsoleProperty); } set { SetValue(DataConnection.ConsoleProperty, value); } }
        public TextBox Message { get { return (TextBox)GetValue(DataConnection.MessageProperty); } set { SetValue(DataConnection.MessageProperty, value); } }
        /// <summary>
        /// Setting this does not connect by itself; SetAutoConnect also acts on the new value.
        /// </summary>
        public bool AutoConnect { get { return (bool)GetValue(DataConnection.AutoConnectProperty); } set { SetValue(DataConnection.AutoConnectProperty, value); } }
        // Until a protocol is set on this connection, DataHubConnection.DefaultDataProtocol (the start
        // parameters' choice) is its protocol.
        public DataProtocols DataProtocol { get { return ReadLocalValue(DataConnection.DataProtocolProperty) == DependencyProperty.UnsetValue ? DataHubConnection.DefaultDataProtocol : (DataProtocols)GetValue( DataConnection.DataProtocolProperty ); } set { SetValue(DataConnection.DataProtocolProperty, value); } }

        public static readonly DependencyProperty HostProperty;
        public static readonly DependencyProperty PortProperty;
        public static readonly DependencyProperty DomainsProperty;
        public static readonly DependencyProperty ConsoleProperty;
        public static readonly DependencyProperty MessageProperty;
        public static readonly DependencyProperty AutoConnectProperty;
        public static readonly DependencyProperty DataProtocolProperty;

        public String Organization { get; set; }
        public String Username { get; set; }
        public String Password { get; set; }

        /// <summary>
        /// Stores the credentials for the next MakeConnection and passes them to the current
        /// connector, which receives resetConnection unchanged.
        /// </summary>
        internal void SetUser( String organization, String user, String password, bool resetConnection = true )
        {
            Organization = organization;
            Username = user;
            Password = password;
            m_Conn.setUsername( organization, user, password, resetConnection );
        }
        #endregion
    }
}
