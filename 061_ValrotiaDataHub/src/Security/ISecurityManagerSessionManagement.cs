using System;
using System.Data.SqlClient;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Interface defining DataHub session management
    /// </summary>
    public interface ISecurityManagerSessionManagement
    {
        /// <summary>
        /// The session is opened under the internal anonymous principal, with no credentials given.
        /// </summary>
        IDataHubSessionInfo CreateSessionWithInternalAnonymous(string ipAddress);

        /// <summary>
        /// The identity overload takes no evidence, so the identity is expected to arrive already
        /// authenticated.
        /// </summary>
        IDataHubSessionInfo CreateSessionWithAuthenticatedPrincipal(IDataHubIdentity identity, string ipAddress);
        IDataHubSessionInfo CreateSessionWithAuthenticatedPrincipal(IDataHubIdentity identity, string evidence, string ipAddress);

        /// <summary>
        /// Starts a new session linked to an earlier one by its original session id.
        /// </summary>
        IDataHubSessionInfo CreateSession(Guid originalSessionId);

        IDataHubSessionInfo CreateSession(string organizationName, string userName, string evidence, string ipAddress);
        IDataHubSessionInfo CreateSession(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress);
        /// <summary>
        /// originalSessionId links the new session to an earlier one.
        /// </summary>
        IDataHubSessionInfo CreateSession(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress, Guid originalSessionId);

        IDataHubSessionInfo CreateSession(IDataHubPrincipal principal);

        IDataHubSessionInfo CreateSession(IDataHubPrincipal principal, Guid originalSessionId);

        /// <summary>
        /// Cloning needs the IP address, as lookups do.
        /// </summary>
        IDataHubSessionInfo CloneSession(Guid sessionId, string ipAddress);


        /// <summary>
        /// Returns false when the session was not closed.
        /// </summary>
        bool CloseSession(Guid sessionId, string ipAddress);


        /// <summary>
        /// Read-only, so whether sessions are managed cannot be changed through this interface.
        /// </summary>
        bool AreSessionsManaged { get; }

        /// <summary>
        /// The single lookup is checked against an IP address; GetSessions takes ids alone.
        /// </summary>
        IDataHubSessionInfo GetSession(Guid sessionId, string ipAddress);
        IDataHubSessionInfo[] GetSessions(Guid[] sessionIds);

        /// <summary>
        /// One user may hold several sessions, so these return arrays.
        /// </summary>
        IDataHubSessionInfo[] GetSessionsByUser(IDataHubIdentity identity);
        IDataHubSessionInfo[] GetSessionsByUser(string organizationName, string userName);
        IDataHubSessionInfo[] GetSessionsByUser(Guid userId);

        /// <summary>
        /// Only sessions that are currently open.
        /// </summary>
        IDataHubSessionInfo[] GetOpenSessions();

        #region Session Event Notifications

        /// <summary>
        /// Session was created
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> SessionCreated;

        /// <summary>
        /// Session was cloned
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> SessionCloned;

        /// <summary>
        /// Session was reconstituted
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> SessionReconstituted;

        /// <summary>
        /// Session is closing
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> SessionClosing;

        /// <summary>
        /// Session has closed
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> SessionClosed;

        /// <summary>
        /// Session principal has changed
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> PrincipalChanged;

        /// <summary>
        /// Session principal identity's authentication status has changed
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> IdentityAuthenticated;

        /// <summary>
        /// Session IP address has changed
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> IpAddressChanged;

        /// <summary>
        /// Session name has changed
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> SessionNameChanged;

        /// <summary>
        /// Session type has changed
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> SessionTypeChanged;

        /// <summary>
        /// Session status has changed
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> SessionStatusChanged;

        /// <summary>
        /// Session's original session id has changed
        /// </summary>
        event EventHandler<DataHubSessionEventArgs> OriginalSessionIdChanged;
        #endregion
    }
}
