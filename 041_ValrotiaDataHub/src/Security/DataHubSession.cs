/*
 * Tracks one client session: its id, type, status, timeout, bound IP address, per-session state
 * and the principal it runs as, and raises a static event for each change. It keeps two
 * principals. The target is set through the Principal setter and hooked to its identity's
 * authentication events. The effective one is what the getter reports, and it is an anonymous
 * principal until the target's identity is authenticated. Construction sets the principal, which
 * makes a New session Open; Transition and CloseSync move the status on, and once Closing or
 * Closed no principal can be set. Permission checks read the target directly through the
 * IDataHubSessionTargetPrincipal members.
 */
using Valrotia;
using Valrotia.DataHub;
using Valrotia.DataHub.Configuration;
using Valrotia.DataHub.Security;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;

namespace Valrotia.DataHub.Security
{
    public class DataHubSession : IDataHubSessionInfo, IDataHubSessionTargetPrincipal, IDisposable
    {
        /// <summary>
        /// Every event is static, so a handler added once hears all sessions; the sender is the
        /// session that raised it, and all but SessionTransitioned and OriginalSessionIdChanged
        /// carry only its SessionId.
        /// </summary>
        public static event EventHandler<DataHubSessionEventArgs> SessionCreated;
        public static event EventHandler<DataHubSessionEventArgs> SessionCloned;
        public static event EventHandler<DataHubSessionEventArgs> SessionClosing;
        public static event EventHandler<DataHubSessionEventArgs> SessionClosed;
        public static event EventHandler<DataHubSessionEventArgs> PrincipalChanged;
        public static event EventHandler<DataHubSessionEventArgs> IdentityAuthenticated;
        public static event EventHandler<DataHubSessionEventArgs> IpAddressChanged;
        public static event EventHandler<DataHubSessionEventArgs> SessionReconstituted;
        public static event EventHandler<DataHubSessionEventArgs> SessionTransitioning;
        public static event EventHandler<DataHubSessionEventArgs> SessionTransitioned;
        public static event EventHandler<DataHubSessionEventArgs> SessionNameChanged;
        public static event EventHandler<DataHubSessionEventArgs> SessionTypeChanged;
        public static event EventHandler<DataHubSessionEventArgs> SessionStatusChanged;
        public static event EventHandler<DataHubSessionEventArgs> OriginalSessionIdChanged;

        // public constructors are for creating brand new sessions. to swap out an existing session
        // for a different identity, a private constructor (below) is used.
        public DataHubSession(Guid originalSessionId, IDataHubPrincipal principal) : this(true, null, principal, originalSessionId: originalSessionId)
        {
        }

        // session specific information
        private IDataHubPrincipal m_TargetPrincipal;
        /// <summary>
        /// Written only by the Principal getter: it becomes the target once the target's identity
        /// is authenticated, or an anonymous principal while still null. The setter never touches
        /// it, so it can lag behind a newly set target.
        /// </summary>
        private IDataHubPrincipal m_EffectivePrincipal;
        /// <summary>
        /// The address the session is bound to. It goes from null to a value once, by the Principal
        /// or IpAddress setter; after that only ForceUpdateIpAddress can replace it.
        /// </summary>
        private IPAddress m_IpAddress;
        private SessionTypes m_SessionType;
        private SessionStatus m_SessionStatus;
        /// <summary>
        /// Shared per-session values. They are read through SessionState only while the effective
        /// identity is authenticated, and CloseWorker empties them.
        /// </summary>
        private ConcurrentDictionary<string,object> m_SessionState;

        // This attribute will hold a list of IP addresses of potential attackers
        internal List<string> PossibleAttackIPAddresses { get; set; } = new List<string>();

        // information used to identify the session externally
        private string m_SessionName = string.Empty;
        /// <summary>
        /// Guid.Empty here means no original; the OriginalSessionId getter then reports this
        /// session's own id.
        /// </summary>
        private Guid m_OriginalSessionId = Guid.Empty;

        // private constructor for creating copies of a DataHubSession (associated with a new
        // authentication identity).
        private DataHubSession(bool fireCreatedEvent, Guid? sessionId, IDataHubPrincipal principal, string sessionName = null, string sessionType = null, string sessionStatus = null, int? timeout = null, Guid originalSessionId = default(Guid))
        {
            // The id is assigned first because the Principal setter and every event raised below
            // put it in their args. Copy passes null here, so a copy always gets a fresh Guid.
            this.SessionId = (sessionId != null) ? sessionId.Value : Guid.NewGuid();
            // A new session that continues another keeps that one's id as its original.
            this.m_OriginalSessionId = originalSessionId;
            // Created before the principal is set; Copy swaps in its own dictionary afterwards
            // through an object initializer, which runs after this constructor returns.
            this.m_SessionState = new ConcurrentDictionary<string, object>();


            SessionTypes sessionTypeEnum = SessionTypes.Unknown;
            if (String.IsNullOrEmpty(sessionType) == false)
            {
                // Parsing here is case-sensitive. A string that fails to parse makes TryParse
                // write the enum's zero default to the out value, replacing Unknown.
                Enum.TryParse(sessionType, out sessionTypeEnum);
            }
            this.m_SessionType = sessionTypeEnum;

            // With no status string, as from the public constructor, a session starts as New; the
            // parsing rule is the same as for the type.
            SessionStatus sessionStatusEnum = SessionStatus.New;
            if (String.IsNullOrEmpty(sessionStatus) == false)
            {
                Enum.TryParse(sessionStatus, out sessionStatusEnum);
            }
            this.m_SessionStatus = sessionStatusEnum;

            // Copy passes the source's timeout so it carries over; without one the default from
            // SetDefaultSessionTimeout applies.
            if (timeout != null)
            {
                this.Timeout = timeout.Value;
            }
            else
            {
                this.SetDefaultSessionTimeout();
            }

            if (principal == null)
            {
                // A null principal becomes an anonymous one so the setter below, which rejects
                // null, can run.
                principal = new InternalDataHubPrincipal(DataHubIdentity.CreateInstance("Anonymous", DataHubAccountType.Anonymous));
            }

            if (principal != null)
            {
                // Going through the setter binds the principal's IP, if it has one, and hooks its
                // identity events. It also moves a New session to Open, raising
                // SessionStatusChanged and then PrincipalChanged, both before SessionCreated
                // below.
                this.Principal = principal;
            }

            this.SecureHandshake = new SecureHandshake(this);

            // Copy passes false and raises SessionCloned itself, so a copy never raises
            // SessionCreated or SessionTransitioned.
            if (fireCreatedEvent)
            {
                FireSessionCreatedEvent();

                // If the sessions are different, then the copy represents a session
                // transition. Otherwise, it's a session "restore."
                if (this.SessionId != this.OriginalSessionId)
                {
                    // OriginalSessionId falls back to SessionId when Guid.Empty was passed, so the
                    // ids match and this fires only for a session built with a non-empty original
                    // id.
                    FireSessionTransitionedEvent();
                }
            }
        }

        /// <summary>
        /// Builds a new session for the effective principal's organization, user name and account
        /// type. The identity and principal come fresh from SecurityManager.Authentication. The
        /// copy gets a new SessionId, no original id, status Open, and the source's name, type,
        /// timeout and session entries. Logs and returns null when no identity can be created.
        /// </summary>
        internal DataHubSession Copy()
        {
            IDataHubIdentity newIdentity = SecurityManager.Authentication.CreateDataHubIdentity(this.Principal.Identity.OrganizationName, this.Principal.Identity.UserName, this.Principal.Identity.AccountType);

            if (newIdentity != null)
            {
                IDataHubPrincipal newPrincipal = SecurityManager.Authentication.CreateDataHubPrincipal(newIdentity, this.Principal.IpAddress.ToString());
                // The type travels as its string and the constructor parses it back. The state
                // entries go into a new dictionary, so adding or removing keys on one session does
                // not affect the other.
                var copy = new DataHubSession(false, null, newPrincipal, this.SessionName, this.SessionType.ToString(), SessionStatus.Open.ToString(), this.Timeout)
                { m_SessionState = new ConcurrentDictionary<string, object>(this.SessionState) };
                // Raised here rather than in the constructor, so handlers get SessionCloned with
                // the copy's new id.
                copy.FireSessionCreatedEvent(true);
                return copy;
            }
            else
            {
                SecurityManager.LogMessage(LogLevel.Info, String.Format("Unable to copy DataHubSession: CreateDataHubIdentity returned null for {0}/{1}", this.Principal.Identity.OrganizationName, this.Principal.Identity.UserName));
                return null;
            }
        }

        /// <summary>
        /// Only Open passes; any other status, such as New, Transitioning or Closed, throws with
        /// the id and status in the message.
        /// </summary>
        internal void AssertSessionIsOpen()
        {
            if (this.SessionStatus != SessionStatus.Open)
            {
                throw new AuthenticationException(String.Format("Not authorized. Session {0} is {1}.", this.SessionId, this.SessionStatus.ToString()));
            }
        }

        public Guid SessionId { get; private set; }
        public SecureHandshake SecureHandshake { get; private set; }

        public IDataHubPrincipal Principal
        {
            // Reading this can change state: it promotes an authenticated target to effective, or
            // creates and caches an anonymous principal when none is set, so it never returns
            // null.
            get
            {
                // If the target principal is authenticated, then make sure we're using it.
                if (m_TargetPrincipal != null && m_TargetPrincipal.Identity != null && m_TargetPrincipal.Identity.IsAuthenticated && m_TargetPrincipal.Equals(m_EffectivePrincipal) == false)
                {
                    // Apart from the anonymous fallback below, this is the only place the
                    // effective principal changes; an unauthenticated target leaves it as it was.
                    m_EffectivePrincipal = m_TargetPrincipal;
                }

                // do not return null -- return an Anonymous user.
                if (m_EffectivePrincipal == null)
                {
                    m_EffectivePrincipal = new InternalDataHubPrincipal(DataHubIdentity.CreateInstance("Anonymous", DataHubAccountType.Anonymous));
                }

                return m_EffectivePrincipal;
            }

            // Rules: null principals and identities are rejected. The same FullUserName
            // (case-sensitive) at the target's IP returns early with no change or event; at another
            // IP it replaces the target once that IP passes the session check below. A
            // different user replaces the target only if the current target's account type is not
            // User.
            set
            {
                // Silly checks.
                if (value == null)
                {
                    throw new AuthenticationException("Unable to set DataHub session principal. Principal can not be null.");
                }
                if (value.Identity == null)
                {
                    throw new AuthenticationException("Unable to set DataHub session principal. Identity can not be null.");
                }

                // Don't allow swapping a user identity once it has been set. This could happen
                // if someone sends us a valid session Id, but then tried to change the principal after we
                // created the session.
                if (m_TargetPrincipal != null && m_TargetPrincipal.Identity != null)
                {
                    if (m_TargetPrincipal.Identity.FullUserName.Equals(value.Identity.FullUserName))
                    {
                        // trying to set the same principal -- allow it; at a new ip address it takes that address.
                        if (Equals(m_TargetPrincipal.IpAddress, value.IpAddress))
                            return;
                    }
                    else if (m_TargetPrincipal.Identity.AccountType == DataHubAccountType.User)
                    {
                        // A target whose account type is anything but User can be replaced by a
                        // different user; a User target cannot.
                        throw new AuthenticationException(String.Format("Unable to change DataHub session principal. Principal ({0}) has already been set.", m_TargetPrincipal.ToString()));
                    }
                }

                // Overwrite the source IP address if there isn't one in the current session. If there
                // is an IP address in the session, verify it matches the one coming from the principal.
                if (this.IpAddress == null)
                {
                    // The first principal carrying an address binds the session to it; the field
                    // is written directly, so no IpAddressChanged event is raised.
                    if (value.IpAddress != null)
                    {
                        m_IpAddress = value.IpAddress;
                    }
                }
                else if (this.IpAddress.Equals(value.IpAddress) == false)
                {
                    // IPAddress.Equals compares addresses and returns false for null, so once the
                    // session is bound, a principal with a different address or with none is
                    // rejected.
                    throw new AuthenticationException(String.Format("Principal ipAddress '{0}' does not match the session ipAddress '{1}'.", value.IpAddress, this.IpAddress));
                }

                // Do not allow principals to be swapped once a session is closing or closed.
                if (SessionStatus == SessionStatus.Transitioning || SessionStatus == SessionStatus.Open || SessionStatus == SessionStatus.Reconstituted || SessionStatus == SessionStatus.New)
                {
                    // valid
                }
                else
                {
                    // Closing, Closed and any status not listed above end here with an exception.
                    throw new AuthenticationException(String.Format("Unable to set DataHub session principal. Session status is {0}.", SessionStatus.ToString()));
                }

                // An accepted principal makes a Transitioning, Reconstituted or New session Open,
                // raising SessionStatusChanged; an already Open session raises nothing here.
                this.SessionStatus = SessionStatus.Open;

                // unhook event handlers, change principals, and then hook up handlers
                var previousPrincipal = this.m_TargetPrincipal;
                this.m_TargetPrincipal = value;

                // The old target's identity is detached before the new one is attached, so only
                // the current target can raise IdentityAuthenticated through this session. If both
                // share one identity object, it ends up subscribed once.
                var previousIdentity = previousPrincipal?.Identity as DataHubIdentity;
                if (previousIdentity != null)
                {
                    previousIdentity.Authenticated -= Identity_Authenticated;
                    previousIdentity.AuthenticationFailed -= Identity_AuthenticationFailed;
                }

                var targetIdentity = m_TargetPrincipal?.Identity as DataHubIdentity;
                if (targetIdentity != null)
                {
                    targetIdentity.Authenticated += Identity_Authenticated;
                    targetIdentity.AuthenticationFailed += Identity_AuthenticationFailed;
                }

                FirePrincipalChangedEvent(previousPrincipal);
            }
        }

        private void Identity_Authenticated(object sender, DataHubIdentityAuthenticationEventArgs e)
        {
            Identity_Authenticated(sender, e, true);
        }
        /// <summary>
        /// Logs, then re-raises as the static IdentityAuthenticated event. It does not change the
        /// effective principal itself; the Principal getter promotes the target on its next read.
        /// </summary>
        private void Identity_Authenticated(object sender, DataHubIdentityAuthenticationEventArgs e, bool insertAuthenticationSucceededSignificantEvent)
        {
            SecurityManager.LogMessage(LogLevel.Info, "DataHubSession.TargetPrincipal raised the Authenticated event.");

            FireIdentityAuthenticatedEvent();
        }

        /// <summary>
        /// Failures are only logged; no session event is raised and the status is unchanged.
        /// </summary>
        private void Identity_AuthenticationFailed(object sender, DataHubIdentityAuthenticationEventArgs e)
        {
            SecurityManager.LogMessage(LogLevel.Warning, "DataHubSession.TargetPrincipal raised the AuthenticationFailed event.");
        }

        public bool IsAuthenticated
        {
            // True only when the target is the effective principal and its identity is
            // authenticated. IsTargetPrincipalEffective reads Principal, which may first promote
            // an authenticated target.
            get
            {
                // Why evaluate the Principal property if IsTargetPrincipalEffective is false?
                if (this.IsTargetPrincipalEffective == false)
                {
                    return false;
                }

                return this.Principal.Identity.IsAuthenticated;
            }
        }

        private bool IsTargetPrincipalEffective
        {
            get
            {
                // Equality uses the principal's own Equals; reading Principal here can promote the
                // target or create the anonymous fallback.
                return (m_TargetPrincipal != null && m_TargetPrincipal.Equals(this.Principal) && this.Principal.Identity != null);
            }
        }

        /// <summary>
        /// Checks the target through the explicit interface member rather than the effective
        /// Principal, so no promotion or anonymous fallback takes part.
        /// </summary>
        internal void AssertTargetPrincipalIsAuthenticated()
        {
            var targetPrincipal = (IDataHubSessionTargetPrincipal)this;

            if (targetPrincipal == null)
            {
                throw new SecurityInfrastructureException(String.Format("Not authorized. Session does not support IDataHubSessionTargetPrincipal."));
            }

            targetPrincipal.AssertIsAuthenticated();
        }

        // note that this calls the private members directly.
        IDataHubIdentity IDataHubSessionTargetPrincipal.Identity { get { return (m_TargetPrincipal == null) ? null : m_TargetPrincipal.Identity; } }
        /// <summary>
        /// Null-safe reads of the target: with no target, or no identity, these give null or false
        /// rather than throwing.
        /// </summary>
        IPAddress IDataHubSessionTargetPrincipal.IpAddress { get { return (m_TargetPrincipal == null) ? null : m_TargetPrincipal.IpAddress; } }
        bool IDataHubSessionTargetPrincipal.IsAuthenticated { get { return ((m_TargetPrincipal != null && m_TargetPrincipal.Identity != null) ? m_TargetPrincipal.Identity.IsAuthenticated : false); } }
        /// <summary>
        /// Throws PermissionException when no target is set; otherwise the target must implement
        /// IUserProfile to supply the profile.
        /// </summary>
        Valrotia.DataHub.Serialization.UserProfile IDataHubSessionTargetPrincipal.GetSerializableUserProfile()
        {
            if (m_TargetPrincipal == null)
            {
                throw new PermissionException(string.Format("Target principal not set for session {0}.", SessionId));
            }
            return (m_TargetPrincipal as IUserProfile).GetSerializableUserProfile();
        }
        void IDataHubSessionTargetPrincipal.AssertIsAuthenticated()
        {
            // The target principal does not have its own IsAuthenticated property. It relies on the identity
            // object. We assert is authenticated on the target principal (as opposed to the session's
            // principal property) because we want to honor authentication on this specific principal. If we
            // allowed the effectiveprinicpal property getter to assign the targetprincipal as the effective
            // principal if the target principal is authenticated, we could not trust this assert because
            // it would have been lost if the client authenticated a different object (i.e the EirGuest user).
            // This also honors authentication of the EarlyResponseGuest, who will typically have different
            // permission from other unauthenticated users.
            if (m_TargetPrincipal == null || m_TargetPrincipal.Identity == null)
            {
                throw new AuthenticationException(String.Format("Not authorized. Target principal not set for session {0}.", this.SessionId));
            }

            if (m_TargetPrincipal.Identity.IsAuthenticated == false)
            {
                throw new AuthenticationException(String.Format("Not authorized. Identity is not fully authenticated."));
            }
        }
        /// <summary>
        /// Checks only that a target exists, not that it is authenticated, then asks it for the
        /// permission; every permission check in this class passes true as the second argument.
        /// </summary>
        void IDataHubSessionTargetPrincipal.AssertPermission(string permissionName)
        {
            if (m_TargetPrincipal == null)
            {
                throw new PermissionException(string.Format("Not authorized. Target principal not set for session {0}.", SessionId));
            }

            if (m_TargetPrincipal.HasDataHubPermission(permissionName, true) == false)
            {
                throw new PermissionException(String.Format("Not authorized. Missing permission: {0}.", permissionName));
            }
        }
        void IDataHubSessionTargetPrincipal.AssertAnyPermission(params string[] permissionNames)
        {
            if (m_TargetPrincipal == null)
            {
                throw new PermissionException(string.Format("Not authorized. Target principal not set for session {0}.", SessionId));
            }

            // Returns on the first granted name; otherwise every checked name is listed. For ("A",
            // "B") with neither granted, the message ends "required: A, B."; an empty array grants
            // nothing and throws with an empty list.
            StringBuilder sb = new StringBuilder();
            foreach (string p in permissionNames)
            {
                if (m_TargetPrincipal.HasDataHubPermission(p, true))
                {
                    return;
                }
                else
                {
                    sb.Append(sb.Length == 0 ? p : ", " + p);
                }
            }
            throw new PermissionException(string.Format("Not authorized. One of the following permissions is required: {0}.", sb.ToString()));
        }
        /// <summary>
        /// Stops at the first missing name and reports only that one; an empty array passes.
        /// </summary>
        void IDataHubSessionTargetPrincipal.AssertAllPermissions(params string[] permissionNames)
        {
            if (m_TargetPrincipal == null)
            {
                throw new PermissionException(string.Format("Not authorized. Target principal not set for session {0}.", SessionId));
            }

            foreach (string p in permissionNames)
            {
                if (m_TargetPrincipal.HasDataHubPermission(p, true) == false)
                {
                    throw new PermissionException(String.Format("Not authorized. Missing permission: {0}.", p));
                }
            }
        }

        public IPAddress IpAddress
        {
            get
            {
                return m_IpAddress;
            }
            // Setting is one-way. Null to an address binds it and raises IpAddressChanged, and the
            // same address or null to null does nothing. Any other change, including back to null,
            // throws.
            set
            {
                bool fireEvent = false;
                IPAddress oldValue = m_IpAddress;

                // store the previous value to send with the ipaddress changed event.
                if (m_IpAddress == null && value != null)
                {
                    fireEvent = true;
                }
                else if (m_IpAddress == null && value == null)
                {
                    fireEvent = false;
                }
                else if (m_IpAddress.Equals(value) == true)
                {
                    fireEvent = false;
                }
                else
                {
                    throw new AuthenticationException(String.Format("Changing the ipAddress associated with a session is not allowed (rejecting from '{0}' to '{1}).", this.IpAddress, value));
                }

                if (fireEvent)
                {
                    // The field is written before the event so handlers read the new address.
                    m_IpAddress = value;
                    FireIpAddressChangedEvent(oldValue);

                    // when the source ip address is updated, we need to update the address on the principal as well. otherwise,
                    // we will not be able to find the hosting device when trying to send it messages. this *does* mean that
                    // the IpAddress accessor is being used as a setter.
                    if (this.Principal != null && m_IpAddress.Equals(Principal.IpAddress) == false)
                    {
                        if (this.Principal.Identity != null)
                        {
                            // The principal is rebuilt from the effective identity with the new
                            // address and passed through the Principal setter, whose rules run
                            // again; the session address is already set, so the new principal's
                            // address must equal it.
                            this.Principal = SecurityManager.Authentication.CreateDataHubPrincipal(this.Principal.Identity, m_IpAddress.ToString());
                        }
                        else
                        {
                            this.Principal = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allows an address change the setter would reject. Clearing the field first sends the
        /// setter down its null-to-value path, so IpAddressChanged fires and the principal is
        /// rebuilt. A null or unchanged address does nothing.
        /// </summary>
        internal void ForceUpdateIpAddress(IPAddress ipAddress)
        {
            if (ipAddress != null && ipAddress.Equals(m_IpAddress) == false)
            {
                // force it by nulling the old ip address
                m_IpAddress = null;
                this.IpAddress = ipAddress;
            }
        }

        public string SessionName
        {
            get
            {
                return m_SessionName;
            }
            set
            {
                // String != compares by value, so the same text raises no event; null and empty
                // are distinct, and switching between them does raise SessionNameChanged.
                if (m_SessionName != value)
                {
                    var oldValue = m_SessionName;
                    m_SessionName = value;
                    this.FireSessionNameChangedEvent(oldValue);
                }
            }
        }

        public SessionTypes SessionType
        {
            get
            {
                return m_SessionType;
            }
            internal set
            {
                // A type change resets Timeout to the default, discarding any timeout passed to
                // the constructor or set since, so a caller changing both must assign Timeout
                // after the type.
                if (m_SessionType != value)
                {
                    var oldValue = m_SessionType;
                    m_SessionType = value;
                    this.SetDefaultSessionTimeout();
                    this.FireSessionTypeChangedEvent(oldValue);
                }
            }
        }

        public static bool IsOpenSession(string sessionStatus)
        {
            SessionStatus status;
            // Ignores case, unlike the constructor's parsing; an unparseable string counts as not
            // open.
            if (Enum.TryParse(sessionStatus, true, out status) == false)
            {
                return false;
            }
            return IsOpenSession(status);
        }

        public static bool IsOpenSession(SessionStatus sessionStatus)
        {
            // Only Open counts, so a Transitioning or New session is not open.
            return sessionStatus == SessionStatus.Open;
        }

        bool IDataHubSessionInfo.IsClientApplicationSession()
        {
            return IsClientApplicationSession(this.SessionType);
        }

        public static bool IsClientApplicationSession(string sessionType)
        {
            SessionTypes type;
            // Like the other string overloads below, parsing ignores case and any unparseable
            // string gives false.
            if (Enum.TryParse(sessionType, true, out type) == false)
            {
                return false;
            }
            return IsClientApplicationSession(type);
        }

        public static bool IsClientApplicationSession(SessionTypes sessionType)
        {
            switch (sessionType)
            {
                case SessionTypes.ClientApplication:
                case SessionTypes.ClientScriptTool:
                case SessionTypes.ClientExcelAddIn:
                case SessionTypes.ClientRestAdapter:
                    return true;
                default:
                    return false;
            }
        }

        bool IDataHubSessionInfo.IsPortalSession()
        {
            return IsPortalSession(this.SessionType);
        }

        public static bool IsPortalSession(string sessionType)
        {
            SessionTypes type;
            if (Enum.TryParse(sessionType, true, out type) == false)
            {
                return false;
            }
            return IsPortalSession(type);
        }

        public static bool IsPortalSession(SessionTypes sessionType)
        {
            switch (sessionType)
            {
                case SessionTypes.PortalUser:
                case SessionTypes.PortalGuest:
                    return true;
                default:
                    return false;
            }
        }

        bool IDataHubSessionInfo.IsWebViewSession()
        {
            return IsWebViewSession(this.SessionType);
        }

        public static bool IsWebViewSession(string sessionType)
        {
            SessionTypes type;
            if (Enum.TryParse(sessionType, true, out type) == false)
            {
                return false;
            }
            return IsWebViewSession(type);
        }

        public static bool IsWebViewSession(SessionTypes sessionType)
        {
            switch (sessionType)
            {
                case SessionTypes.WebViewUser:
                case SessionTypes.WebViewGuest:
                    return true;
                default:
                    return false;
            }
        }

        bool IDataHubSessionInfo.IsDataConnectionSession()
        {
            return IsDataConnectionSession(this.SessionType);
        }

        public static bool IsDataConnectionSession(string sessionType)
        {
            SessionTypes type;
            if (Enum.TryParse(sessionType, true, out type) == false)
            {
                return false;
            }
            return IsDataConnectionSession(type);
        }

        public static bool IsDataConnectionSession(SessionTypes sessionType)
        {
            switch (sessionType)
            {
                case SessionTypes.DataConnection:
                // InternalService is grouped with DataConnection here.
                case SessionTypes.InternalService:
                    return true;
                default:
                    return false;
            }
        }

        bool IDataHubSessionInfo.IsServiceManagerSession()
        {
            return IsServiceManagerSession(this.SessionType);
        }

        public static bool IsServiceManagerSession(string sessionType)
        {
            SessionTypes type;
            if (Enum.TryParse(sessionType, true, out type) == false)
            {
                return false;
            }
            return IsServiceManagerSession(type);
        }

        public static bool IsServiceManagerSession(SessionTypes sessionType)
        {
            switch (sessionType)
            {
                case SessionTypes.ServiceManager:
                    return true;
                default:
                    return false;
            }
        }

        public SessionStatus SessionStatus
        {
            get
            {
                return m_SessionStatus;
            }
            // Outside the constructor, which writes the field, status changes only through the
            // Principal setter, Transition and CloseWorker. SessionStatusChanged fires first.
            // Closing, Closed and Transitioning then raise their own event, while other statuses
            // raise only the general one.
            private set
            {
                if (m_SessionStatus != value)
                {
                    SessionStatus oldValue = m_SessionStatus;
                    m_SessionStatus = value;
                    FireSessionStatusChangedEvent(oldValue);

                    switch (m_SessionStatus)
                    {
                        case SessionStatus.Closing:
                            FireSessionClosingEvent();
                            break;
                        case SessionStatus.Closed:
                            FireSessionClosedEvent();
                            break;
                        case SessionStatus.Transitioning:
                            FireSessionTransitioningEvent();
                            break;
                    }
                }
            }
        }

        public Guid OriginalSessionId
        {
            get
            {
                // Never returns Guid.Empty: with no original set it reports SessionId, so
                // comparing the two tells whether this session continues another.
                if (m_OriginalSessionId == Guid.Empty)
                {
                    return this.SessionId;
                }
                else
                {
                    return m_OriginalSessionId;
                }
            }
            internal set
            {
                // The args carry the getter's value, so setting Guid.Empty reports this session's
                // own id as the original.
                if (m_OriginalSessionId != value)
                {
                    Guid oldValue = m_OriginalSessionId;
                    m_OriginalSessionId = value;
                    FireOriginalSessionIdChangedEvent(oldValue);
                }
            }
        }

        /// <summary>
        /// Set by the constructor and reset to the default whenever SessionType changes.
        /// </summary>
        public int Timeout { get; internal set; }

        private void SetDefaultSessionTimeout()
        {
            // Used for sessions built without a timeout and after each SessionType change.
            Timeout = 60;
        }

        public ConcurrentDictionary<string,object> SessionState
        {
            get
            {
                // Returns null, not an empty dictionary, unless the effective identity is
                // authenticated, so callers must check for null; reading Principal here can
                // promote the target.
                if (this.Principal != null && this.Principal.Identity != null && this.Principal.Identity.IsAuthenticated)
                {
                    return m_SessionState;
                }
                return null;
            }
        }

        public void LogWebViewClientActivity(string eventName, string page, string editorMode, string note)
        {
            // The bracketed tail is this session's ToString, and a non-empty note is appended
            // after a space. E.g. ("open", "Home", "edit", null) logs "WebView open: page 'Home'
            // (edit) [...]".
            SecurityManager.LogMessage(LogLevel.Info, String.Format("WebView {0}: page '{1}' ({2}){3} [{4}]", eventName, page, editorMode,
                String.IsNullOrEmpty(note) ? String.Empty : " " + note, this));
        }

        public void CloseSync(string sessionStats = null)
        {
            this.CloseWorker(sessionStats);
        }

        /// <summary>
        /// Closing and its events are raised while identity handlers, handshake and state are still
        /// in place; only then are they torn down and Closed raised. A second call finds Closed,
        /// skips both status changes and repeats cleanup that has nothing left to do.
        /// </summary>
        private void CloseWorker(string sessionStats)
        {
            // Sanity check
            if ((this.SessionStatus != SessionStatus.Closing) && (this.SessionStatus != SessionStatus.Closed))
            {
                this.SessionStatus = SessionStatus.Closing;
            }

            // Detaches both principals' identity handlers, so a closing session no longer raises
            // IdentityAuthenticated.
            UnhookIdentityEvents();

            if (this.SecureHandshake != null && this.SecureHandshake.State != SecureHandshake.SecureHandshakeState.Closed)
            {
                this.SecureHandshake.Close();
            }

            // Cleared through the field, bypassing the authenticated-only SessionState getter.
            if (m_SessionState != null)
            {
                m_SessionState.Clear();
            }

            // another sanity check
            if (this.SessionStatus != SessionStatus.Closed)
            {
                this.SessionStatus = SessionStatus.Closed;
            }
        }

        /// <summary>
        /// Marks an open session as being handed over to the session that will continue it (one
        /// made with this one as its original session). It stays usable meanwhile, and its
        /// principal may still be set. False when the session is not open.
        /// </summary>
        public bool Transition()
        {
            // Only an Open session can transition; setting a principal afterwards accepts
            // Transitioning and moves the session back to Open.
            if (this.SessionStatus != SessionStatus.Open)
            {
                return false;
            }
            // Raises SessionStatusChanged, then SessionTransitioning.
            this.SessionStatus = SessionStatus.Transitioning;
            return true;
        }

        public override string ToString()
        {
            // The identity part is empty with no target. It is the full user name when the target
            // is effective; otherwise the target's full name followed by the effective user name
            // in parentheses. Reading Principal here can promote the target.
            var sbIdentityInfo = (m_TargetPrincipal == null)
                ? string.Empty
                : IsTargetPrincipalEffective
                    ? Principal.Identity.FullUserName
                    : (m_TargetPrincipal.Identity.FullUserName + " (" + Principal.Identity.UserName + ")");

            // E.g. type ClientApplication, status Open, name "Main", no target and a null address
            // give "ClientApplication:Open 'Main'  []", since a blank name drops its part and a
            // null address formats as empty.
            return String.Format("{0}:{1} {2}{3} [{4}]", this.SessionType, this.SessionStatus, (String.IsNullOrWhiteSpace(SessionName) ? String.Empty : "'" + SessionName + "' "), sbIdentityInfo, this.IpAddress);
        }

        private void FireSessionCreatedEvent(bool fireSessionClonedEvent = false)
        {
            // One helper serves both events: the flag picks SessionCloned for Copy, otherwise
            // SessionCreated.
            var handler = fireSessionClonedEvent ? SessionCloned : SessionCreated;
            if (handler != null)
            {
                handler(this, new DataHubSessionEventArgs(this.SessionId));
            }
        }

        private void FireIdentityAuthenticatedEvent()
        {
            if (IdentityAuthenticated != null)
            {
                IdentityAuthenticated(this, new DataHubSessionEventArgs(this.SessionId));
            }
        }

        private void FireSessionReconstitutedEvent()
        {
            SessionReconstituted?.Invoke(this, new DataHubSessionEventArgs(this.SessionId));
        }

        private void FireSessionClosingEvent()
        {
            if (SessionClosing != null)
            {
                SessionClosing(this, new DataHubSessionEventArgs(this.SessionId));
            }
        }

        private void FireSessionClosedEvent()
        {
            if (SessionClosed != null)
            {
                SessionClosed(this, new DataHubSessionEventArgs(this.SessionId));
            }
        }

        private void FireSessionTransitioningEvent()
        {
            SessionTransitioning?.Invoke(this, new DataHubSessionEventArgs(this.SessionId));
        }

        /// <summary>
        /// Raised by the session that continues another, with that one's id as the original.
        /// </summary>
        private void FireSessionTransitionedEvent()
        {
            SessionTransitioned?.Invoke(this, new DataHubSessionEventArgs(this.SessionId, this.OriginalSessionId));
        }

        private void FirePrincipalChangedEvent(IDataHubPrincipal oldPrincipal)
        {
            if (PrincipalChanged != null)
            {
                PrincipalChanged(this, new DataHubSessionEventArgs(this.SessionId));
            }
        }

        private void FireIpAddressChangedEvent(IPAddress oldIpAddress)
        {
            if (IpAddressChanged != null)
            {
                IpAddressChanged(this, new DataHubSessionEventArgs(this.SessionId));
            }
        }

        private void FireSessionNameChangedEvent(string oldSessionName)
        {
            SessionNameChanged?.Invoke(this, new DataHubSessionEventArgs(this.SessionId));
        }

        private void FireSessionTypeChangedEvent(SessionTypes oldSessionType)
        {
            SessionTypeChanged?.Invoke(this, new DataHubSessionEventArgs(this.SessionId));
        }

        private void FireSessionStatusChangedEvent(SessionStatus oldSessionStatus)
        {
            SessionStatusChanged?.Invoke(this, new DataHubSessionEventArgs(this.SessionId));
        }

        private void FireOriginalSessionIdChangedEvent(Guid oldOriginalSessionId)
        {
            OriginalSessionIdChanged?.Invoke(this, new DataHubSessionEventArgs(this.SessionId, this.OriginalSessionId));
        }

        /// <summary>
        /// Only detaches identity handlers; it neither changes the status nor clears state, so
        /// CloseSync is still needed to raise the closing events.
        /// </summary>
        void IDisposable.Dispose()
        {
            UnhookIdentityEvents();
        }

        private void UnhookIdentityEvents()
        {
            // Covers the target's and the effective principal's identities; removing a handler
            // that was never added is a no-op, so running this again after CloseSync is harmless.
            if (m_TargetPrincipal?.Identity is DataHubIdentity)
            {
                (m_TargetPrincipal.Identity as DataHubIdentity).Authenticated -= Identity_Authenticated;
                (m_TargetPrincipal.Identity as DataHubIdentity).AuthenticationFailed -= Identity_AuthenticationFailed;
            }
            if (m_EffectivePrincipal?.Identity is DataHubIdentity)
            {
                (m_EffectivePrincipal.Identity as DataHubIdentity).Authenticated -= Identity_Authenticated;
                (m_EffectivePrincipal.Identity as DataHubIdentity).AuthenticationFailed -= Identity_AuthenticationFailed;
            }
        }
    }
}
