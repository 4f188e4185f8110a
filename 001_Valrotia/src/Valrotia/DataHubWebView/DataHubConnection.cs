/*
 * Holds the connection settings for a Silverlight user control that wraps an inner DataConnection.
 * Static defaults cover ports, host, credentials, protocol, public key and heartbeat. Instance
 * fields copy those defaults in their initializers, so the defaults must be set before a
 * connection is constructed, and later changes to them leave existing instances untouched. Port,
 * HostName and DataProtocol forward to the inner connection. Changing the protocol is gated by
 * permission checks and then resets that connection. Marking the HTTP session authenticated takes
 * effect only on the primary connection. It passes the session id to the API connector and
 * switches auto-connect on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Runtime.Serialization.Json;
using System.IO.IsolatedStorage;
using System.Runtime.InteropServices;
using System.Threading;

using Valrotia.DataHubWebView;
using System.Windows.Browser;



namespace Valrotia.DataHubWebView {
    // Inside the namespace, so DataHubAPI is the WebView API and not the namespace Valrotia.DataHubAPI.
    using Valrotia.DHSilverlightAPI;

	public partial class DataHubConnection : UserControl, IAsyncReadQueueConnection {
		private const int NORMAL_RETRY_INTERVAL = 3000;

		/// <summary>
		/// Inner connection that holds host, port and protocol; a protocol change here calls
		/// ResetAndInitialize(null) on it.
		/// </summary>
		private DataConnection m_Conn = new DataConnection();
		public string ServerVersion {
			get {
				// Returns null when either the session or its handshake object is missing, instead
				// of dereferencing them.
				if (HttpSession == null || HttpSession.SecureHandshake == null) {
					return null;
				}
				return HttpSession.SecureHandshake.ServerVersion;
			}
		}

		#region Static SETup and Control methods
		/// <summary>
		/// Copied into new instances only through the instance field initializers, such as
		/// m_WebPort and m_Organization.
		/// </summary>
		private static int m_DefaultTcpPort = 26858;

		private static int m_DefaultWebPort = 26860;

		private static string m_DefaultStartPage = "main.html";
		private static string m_DefaultHost;
		private static string m_DefaultOrganization;
		private static string m_DefaultUsername;
		private static string m_DefaultPassword;
		private static DataProtocols m_DefaultDataProtocol = DataProtocols.Http;

		private static string m_DefaultDataHubRsaPublicKey;

		public static int DefaultTcpPort {
			get {
				return m_DefaultTcpPort;
			}
			set {
				m_DefaultTcpPort = value;
			}
		}

		public static string DefaultStartPage {
			get {
				return m_DefaultStartPage;
			}
			set {
				// Every string setter here trims its value, so a null value throws and callers
				// must pass a non-null string.
				m_DefaultStartPage = value.Trim();
			}
		}
		public static int DefaultWebPort {
			get {
				return m_DefaultWebPort;
			}
			set {
				m_DefaultWebPort = value;
			}
		}

		public static string DefaultHost {
			get {
				return m_DefaultHost;
			}
			set {
				m_DefaultHost = value.Trim();
			}
		}

		public static string DefaultOrganization {
			get {
				return m_DefaultOrganization;
			}
			set {
				m_DefaultOrganization = value.Trim();
			}
		}

		public static string DefaultUsername {
			get {
				return m_DefaultUsername;
			}
			set {
				m_DefaultUsername = value.Trim();
			}
		}

		/// <summary>
		/// Write-only. The stored value is read only by AreAllDefaultCredentialsSet and by the
		/// m_Password initializer.
		/// </summary>
		public static string DefaultPassword {
			set {
				m_DefaultPassword = value.Trim();
			}
		}

		public static DataProtocols DefaultDataProtocol {
			get {
				return m_DefaultDataProtocol;
			}
			set {
				m_DefaultDataProtocol = value;
			}
		}

		/// <summary>
		/// True only if organization, username and password are all non-empty; a set organization
		/// and username with an empty password gives false.
		/// </summary>
		public static bool AreAllDefaultCredentialsSet() 
		{
			return !String.IsNullOrEmpty(m_DefaultOrganization) && !String.IsNullOrEmpty(m_DefaultUsername) && !String.IsNullOrEmpty(m_DefaultPassword);
		}

		public static string DefaultDataHubRsaPublicKey {
			set {
				m_DefaultDataHubRsaPublicKey = value.Trim();
			}
			get {
				return m_DefaultDataHubRsaPublicKey;
			}
		}

		private static bool m_EnableHeartbeatTimer;
		public static bool EnableHeartbeatTimer {
			get {
				return m_EnableHeartbeatTimer;
			}
			set {
				m_EnableHeartbeatTimer = value;
			}
		}


		#endregion

		public int Port {
			get {
				return m_Conn.Port;
			}
			set {
				m_Conn.Port = value;
			}
		}

		/// <summary>
		/// Takes the static default as it stands when this instance is created.
		/// </summary>
		private int m_WebPort = DefaultWebPort;
		public int WebPort {
			get {
				return m_WebPort;
			}
			set {
				m_WebPort = value;
			}
		}

		public string HostName {
			get {
				return m_Conn.Host;
			}
			set {
				m_Conn.Host = value.Trim();
			}
		}

		private string m_Organization = DefaultOrganization;
		public string Organization {
			get {
				return m_Organization;
			}
			set {
				m_Organization = value.Trim();
			}
		}

		private string m_Username = DefaultUsername;
		public string Username {
			get {
				return m_Username;
			}
			set {
				m_Username = value.Trim();
			}
		}

		public string FullUsername {
			get {
				// Organization "org1" and username "user1" give "org1/user1"; if either is null or
				// empty the result is null.
				if (!(String.IsNullOrEmpty(m_Organization) || String.IsNullOrEmpty(m_Username))) {
					return m_Organization + "/" + m_Username;
				}
				return null;
			}
		}

		private string m_Password = m_DefaultPassword;
		public string PasswordHash {
			get {
				// Encodes on every read; with no password it returns an empty string rather than
				// null, unlike FullUsername.
				if (!String.IsNullOrEmpty(m_Password)) {
					return DataHubAPI.EncodePassword(m_Password);
				}
				return String.Empty;
			}
		}

		private DataProtocols m_DataProtocol = DefaultDataProtocol;
		public DataProtocols DataProtocol {
			get {
				return m_DataProtocol;
			}
			set {
				// Each failing check returns silently: same value, no SetDataProtocol permission,
				// no permission for the chosen protocol, or any protocol other than Http or Tcp.
				if (m_DataProtocol == value) {
					return;
				}
				if (!PermissionManagement.HasDataHubPermission("SetDataProtocol")) {
					return;
				}
				if (value == DataProtocols.Http) {
					if (!PermissionManagement.HasDataHubPermission("SelectDataProtocol_Http")) {
						return;
					}
				} else if (value == DataProtocols.Tcp) {
					if (!PermissionManagement.HasDataHubPermission("SelectDataProtocol_Tcp")) {
						return;
					}
				} else {
					return;
				}
				// Only after every check passes is the value stored, pushed to m_Conn, and the
				// connection reset.
				m_DataProtocol = value;
				m_Conn.DataProtocol = m_DataProtocol;
				m_Conn.ResetAndInitialize(null);
			}
		}


		private WebViewSession m_HttpSession;
		public WebViewSession HttpSession {
			get {
				return m_HttpSession;
			} private set {
				m_HttpSession = value;
			}
		}

		private Guid m_OriginalHttpSessionId;

		public Guid OriginalHttpSessionId {
			get {
				return m_OriginalHttpSessionId;
			}
			private set {
				m_OriginalHttpSessionId = value;
			}
		}

		private bool m_IsHttpSessionAuthenticated;
		public bool IsHttpSessionAuthenticated {
			get {
				return m_IsHttpSessionAuthenticated;
			}
			set {
				// Ignored unless IsPrimaryConnection and a session exist. True publishes the
				// session id as the connector's ParentSessionId, and false publishes Guid.Empty.
				if (IsPrimaryConnection && HttpSession != null) {
					m_IsHttpSessionAuthenticated = value;
					if (DataHubAPI.getConnector() != null) {
						DataHubAPI.getConnector().ParentSessionId = (value ? HttpSession.SessionId : Guid.Empty);
					}
					// Auto-connect is only ever switched on here, never off, and only once the
					// session is authenticated.
					if (!m_Conn.AutoConnect && m_IsHttpSessionAuthenticated) {
						m_Conn.SetAutoConnect(true);
					}
				}
			}
		}

		public static event EventHandler<ConnectionChangedEventArgs> PrimaryConnectionChanged;

		public static event EventHandler PrimaryHttpSessionReset;

		public event EventHandler<StatusEventArgs> StatusChanged;

		public event EventHandler<StatusEventArgs> ConnectionSucceeded;

		public event EventHandler<StatusEventArgs> ConnectionFailed;

		public event EventHandler<StatusEventArgs> ConnectionIntegrityConfirmed;

		public event EventHandler<DataErrorEventArgs> ConnectionDataError;

		public event EventHandler<StatusEventArgs> ConnectionNoLicense;

		public event EventHandler<LoginArgs> LoginSucceeded;

		/// <summary>
		/// Shared across all instances; static like m_DataHubConnectionInstance and
		/// m_ApplicationHostSource.
		/// </summary>
		public static List<DataHubConnection> AllConnections;
		private static DataHubConnection m_DataHubConnectionInstance;
		private bool m_IsXamlInstance;

		private static Uri m_ApplicationHostSource;

		private Timer m_CheckKeyExchangeCompleteTimer;
		private int m_AttemptLoginInterlock;
		private List<ContentItemType> m_PendingContentItemLists;
		private bool m_PendingUserSettings;
		private bool m_LoginAttemptInProgress;

		private int _retryCount;

		/// <summary>
		/// Layout elements of the control: labels and input boxes for organization, username and
		/// password, plus an apply button.
		/// </summary>
		internal Border LayoutBorder;
		internal Grid LayoutRoot;
		internal TextBlock lblOrganization;
		internal TextBlock lblUsername;
		internal TextBlock lblPassword;
		internal TextBox tbOrganization;
		internal TextBox tbUsername;
		internal PasswordBox tbPassword;
		internal Button ApplyButton;
	}
}
