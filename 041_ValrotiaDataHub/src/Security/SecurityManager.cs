using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// The security manager of the Security plugin (SecurityMain): it keeps the client sessions,
    /// makes identities and principals from the security database (the plugin's SQLite settings
    /// database), answers the authentication and authorization questions of the plugin's commands
    /// and request handlers and of the other plugins (through ManagerAccessor), and writes the
    /// plugin's log. There is one for the running plugin; a plugin started again in the same
    /// process gets a new one, without the old sessions.
    /// </summary>
    internal partial class SecurityManager
    {
        static readonly object s_InstanceLock = new object();
        static SecurityManager s_Instance;

        readonly ConcurrentDictionary<Guid, DataHubSession> m_Sessions = new ConcurrentDictionary<Guid, DataHubSession>();
        ThreadClass m_Logger;

        SecurityManager(SecurityMain plugin)
        {
            Plugin = plugin;
            // Requests that come through a proxy are trusted only from the local host.
            TrustedIpAddresses = new List<string> { IPAddress.Loopback.ToString(), IPAddress.IPv6Loopback.ToString() };
        }

        /// <summary>
        /// The manager of the running Security plugin. Its threads may start before the plugin
        /// publishes it (CreateInstance), so whichever asks first makes it.
        /// </summary>
        internal static SecurityManager InternalInstance
        {
            get
            {
                lock (s_InstanceLock)
                {
                    if (s_Instance == null || s_Instance.Plugin != SecurityMain.Instance)
                        s_Instance = new SecurityManager(SecurityMain.Instance);
                    return s_Instance;
                }
            }
        }

        /// <summary>
        /// Publishes the running plugin's manager to the other plugins (ManagerAccessor), with the
        /// hub's key pair for the sessions' key exchange (SecureHandshake), made once: 4096 bits,
        /// so that it carries a client's 2048-bit public key (its XML, OAEP) to the hub.
        /// </summary>
        public static void CreateInstance()
        {
            ManagerAccessor.SetSecurityManager(InternalInstance);
            if (!SecureHandshake.IsReady)
                SecureHandshake.SetSecureHandshakeKeys(new System.Security.Cryptography.RSACryptoServiceProvider(4096));
        }

        internal SecurityMain Plugin { get; private set; }

        /// <summary>
        /// The thread the manager's background work runs on (SecurityManagerThread).
        /// </summary>
        internal ThreadClass ServiceThread { get; private set; }

        /// <summary>
        /// The addresses from which requests that name a proxy client are accepted.
        /// </summary>
        internal ICollection<string> TrustedIpAddresses { get; private set; }

        public static ISecurityManagerAuthentication Authentication { get { return InternalInstance; } }
        public static ISecurityManagerAuthorization Authorization { get { return InternalInstance; } }
        public static SecurityManager SessionManagement { get { return InternalInstance; } }

        #region Threads and readiness

        /// <summary>
        /// Takes the logger thread, through which the manager's log lines go from now on.
        /// </summary>
        internal void InitializeLogger(ThreadClass thread)
        {
            m_Logger = thread;
            thread.SetStatus("Running");
        }

        /// <summary>
        /// Takes the service thread and opens the security database: the manager is ready once
        /// the database, the permission types and the permission names are loaded. Waiting
        /// requests are then let through (ManagerAccessor's readiness lock).
        /// </summary>
        internal void InitializeServiceThread(ThreadClass thread)
        {
            ServiceThread = thread;
            SecurityDatabase.SetInstance(new SecurityDatabase(Plugin.OpenSettingsDatabase()));
            Permission.Initialize();

            IsServiceThreadReady = true;
            thread.SetStatus("Ready");
            UpsertDataHubMetadata("SecurityManager.Status", "Ready");
            AvailabilityChanged?.Invoke(this, new ServiceAvailabilityEventArgs("SecurityManager", true));
            ManagerAccessor.ReleaseSecurityManagerReadinessLock();
        }

        public bool IsServiceThreadReady { get; private set; }

        public bool IsReady { get { return IsServiceThreadReady && SecurityDatabase.Instance != null && SecurityDatabase.Instance.IsReady; } }

        public event EventHandler<ServiceAvailabilityEventArgs> AvailabilityChanged;

        #endregion

        #region Log

        /// <summary>
        /// Writes a line to the hub's log, through the logger thread once it runs. Errors, warnings
        /// and lines marked for the hub's log keep their level; the others are written as debug
        /// lines.
        /// </summary>
        public static void LogMessage(LogLevel level, string message, bool toDataHubLog = false)
        {
            if (!toDataHubLog && level != LogLevel.Error && level != LogLevel.Warning)
                level = LogLevel.Debug;

            SecurityManager manager = InternalInstance;
            ThreadClass writer = manager.m_Logger ?? manager.ServiceThread;
            if (writer != null)
                writer.DataHubLog(LogFacility.Security, level, message);
            else
                manager.Plugin?.DataHubLog(LogFacility.Security, level, message);
        }

        public static void LogMessage(string message, bool toDataHubLog = false)
        {
            LogMessage(LogLevel.Info, message, toDataHubLog);
        }

        /// <summary>
        /// The object as the XML the clients read.
        /// </summary>
        public static string SerializeAndReturnString(object o)
        {
            return SerializationHelper.SerializeObject(o);
        }

        #endregion

        #region Sessions

        /// <summary>
        /// Keeps a new session. It is taken out when it closes.
        /// </summary>
        internal DataHubSession AddSession(DataHubSession session)
        {
            m_Sessions[session.SessionId] = session;
            DataHubSession.SessionClosed -= Session_Closed;
            DataHubSession.SessionClosed += Session_Closed;
            return session;
        }

        void Session_Closed(object sender, DataHubSessionEventArgs e)
        {
            DataHubSession closed;
            m_Sessions.TryRemove(e.SessionId, out closed);
        }

        public static DataHubSession GetSession(Guid sessionId)
        {
            DataHubSession session;
            return InternalInstance.m_Sessions.TryGetValue(sessionId, out session) ? session : null;
        }

        /// <summary>
        /// The session, when the caller's address is the session's; a session whose address is not
        /// known yet or is the local host is found from any address, and no address looks for any
        /// session.
        /// </summary>
        public static DataHubSession GetSession(Guid sessionId, string ipAddress)
        {
            InvalidSessionReasons reason;
            bool isInvalid;
            return GetSession(sessionId, ipAddress, out reason, out isInvalid);
        }

        /// <summary>
        /// As GetSession(sessionId, ipAddress), telling why a session named by the caller is not
        /// usable: unknown, bound to another address, or not open (a session being handed over to
        /// another, or rebuilt from a record, is still usable). No session id (Guid.Empty) is no
        /// session but not an invalid one.
        /// </summary>
        public static DataHubSession GetSession(Guid sessionId, string ipAddress, out InvalidSessionReasons reason, out bool isInvalid)
        {
            reason = InvalidSessionReasons.NoError;
            isInvalid = false;
            if (sessionId == Guid.Empty)
                return null;

            DataHubSession session = GetSession(sessionId);
            if (session == null)
                reason = InvalidSessionReasons.NotFoundInCache;
            else if (!IsSessionAddress(session, ipAddress))
                reason = InvalidSessionReasons.IpAddressMismatch;
            else if (session.SessionStatus != SessionStatus.Open && session.SessionStatus != SessionStatus.Transitioning && session.SessionStatus != SessionStatus.Reconstituted)
                reason = InvalidSessionReasons.InvalidSessionStatus;
            isInvalid = reason != InvalidSessionReasons.NoError;
            return isInvalid ? null : session;
        }

        static bool IsSessionAddress(DataHubSession session, string ipAddress)
        {
            IPAddress address;
            return string.IsNullOrEmpty(ipAddress) || session.IpAddress.IsNullOrLocalhost()
                || (ipAddress.TryParseIpAddress(out address) && address.Equals(session.IpAddress));
        }

        public static bool IsSessionCachedAndOpen(Guid sessionId)
        {
            DataHubSession session = GetSession(sessionId);
            return session != null && session.SessionStatus == SessionStatus.Open;
        }

        public static bool CloseSession(Guid sessionId)
        {
            DataHubSession session = GetSession(sessionId);
            if (session == null)
                return false;
            CloseSession(session);
            return true;
        }

        public static void CloseSession(DataHubSession session)
        {
            session.CloseSync();
            DataHubSession closed;
            InternalInstance.m_Sessions.TryRemove(session.SessionId, out closed);
        }

        /// <summary>
        /// A new session with the internal Anonymous user, from the address. It continues the
        /// original session when one is given (a client that connects again).
        /// </summary>
        public DataHubSession CreateSessionWithInternalAnonymous(string ipAddress, DataHubSession originalSession = null, Guid originalSessionId = default(Guid))
        {
            return AddSession(new DataHubSession(originalSession?.SessionId ?? originalSessionId, GetCachedAnonymousDataHubPrincipal(ipAddress)));
        }

        /// <summary>
        /// A principal of the internal Anonymous user for the address. The built-in account has
        /// no password: the manager vouches for it.
        /// </summary>
        public IDataHubPrincipal GetCachedAnonymousDataHubPrincipal(string ipAddress)
        {
            DataHubIdentity identity = DataHubIdentity.CreateInstance("Anonymous", DataHubAccountType.Anonymous);
            IPAddress address = IPAddressExtensions.ValidateAndParseIPAddress(ipAddress, true);
            if (address != null)
                identity.IpAddress = address;
            ((IDataHubIdentityTrustedAuthentication)identity).SetAuthenticationFactor("Password", true);
            return new InternalDataHubPrincipal(identity, address?.ToString());
        }

        /// <summary>
        /// Binds the session to the client's address, when it has none yet.
        /// </summary>
        internal void AssociateIpAddressWithSession(DataHubSession session, string ipAddress)
        {
            IPAddress address = IPAddressExtensions.ValidateAndParseIPAddress(ipAddress, true);
            if (address != null && session.IpAddress == null)
                session.IpAddress = address;
        }

        #endregion

        #region Web security check

        /// <summary>
        /// (AuthSecurityCheck sessionId scheme method ipAddress baseUrl [permission]): whether the
        /// session, from that address, may have the url served: 1 when its principal holds the
        /// web permission (WebContent_Read when none is named) for the url's folder, 0 when not,
        /// or when the session is unknown, bound to another address or closed.
        /// </summary>
        internal string AuthSecurityCheck(string[] args)
        {
            string command = args[0];
            Guid sessionId;
            if (!Guid.TryParse(args[1], out sessionId))
                return string.Format("(error \"-1: ({0} {1}): invalid session id\")", command, args[1]);

            string scheme = args[2], method = args[3], ipAddress = args[4], url = args[5];
            string permission = args.Length > 6 && !string.IsNullOrEmpty(args[6]) ? args[6] : "WebContent_Read";

            string path = url;
            Uri absolute;
            if (Uri.TryCreate(url, UriKind.Absolute, out absolute) && !absolute.IsFile)
                path = absolute.AbsolutePath;
            path = path.Split('?')[0];
            if (System.IO.Path.HasExtension(path))
                path = path.Substring(0, path.LastIndexOf('/') + 1);

            DataHubSession session = GetSession(sessionId, ipAddress);
            bool granted = session != null && session.Principal.HasWebPermission(path, permission);

            LogMessage(granted ? LogLevel.Debug : LogLevel.Info, string.Format("{0} {1} {2}://{3} for {4} [{5}]: {6}", command, method, scheme, url,
                session != null ? session.Principal.Identity.FullUserName : "unknown session " + sessionId, ipAddress, granted ? "granted" : "refused (" + permission + ")"));
            return string.Format("({0} {1})", command, granted ? 1 : 0);
        }

        #endregion
    }
}
