using System;
using System.Net;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Authentication: identities of the security database's users ("Local" users, and the
    /// special built-in ones of "Internal", which are system accounts), authenticated by their
    /// password, and the principals made from them.
    /// </summary>
    internal partial class SecurityManager : ISecurityManagerAuthentication
    {
        /// <summary>
        /// Identities and principals are made anew for each request; none are cached.
        /// </summary>
        public bool IsDataHubIdentityAndPrincipalCachingEnabled { get; set; }

        public bool IsOpenIdServer { get; set; }

        #region Identities

        public IDataHubIdentity CreateDataHubIdentity(string userName)
        {
            string organization, user;
            ParseOrganizationAndUserFromIdentity(userName, out organization, out user);
            return CreateDataHubIdentity(organization, user, true);
        }

        public IDataHubIdentity CreateDataHubIdentity(string organization, string userName)
        {
            return CreateDataHubIdentity(organization, userName, true);
        }

        /// <summary>
        /// With inferAccountType the account type is the user's own (a special user is a system
        /// account); without it the identity is a normal account.
        /// </summary>
        public IDataHubIdentity CreateDataHubIdentity(string organization, string userName, bool inferAccountType)
        {
            return CreateDataHubIdentity(organization, userName, inferAccountType, false);
        }

        public IDataHubIdentity CreateDataHubIdentity(string organization, string userName, bool inferAccountType, bool refresh)
        {
            DataHubAccountType accountType = DataHubAccountType.Normal;
            if (inferAccountType)
            {
                SQLiteResultSet user = DataOperator.Selector.SelectUserByUserName(userName);
                if (user != null && user.NRows == 1 && Convert.ToInt64(user.GetColumnValue<object>(user.Rows[0], "IsSpecial") ?? 0L) != 0)
                    accountType = DataHubAccountType.System;
            }
            return CreateDataHubIdentity(organization, userName, accountType, refresh);
        }

        public IDataHubIdentity CreateDataHubIdentity(string organization, string userName, DataHubAccountType accountType)
        {
            return CreateDataHubIdentity(organization, userName, accountType, false);
        }

        /// <summary>
        /// The identity of the user, or null when the organization is named and is not the
        /// user's. An unknown user gives an unrecognized identity.
        /// </summary>
        public IDataHubIdentity CreateDataHubIdentity(string organization, string userName, DataHubAccountType accountType, bool refresh)
        {
            if (string.IsNullOrEmpty(userName))
                return null;
            DataHubIdentity identity = DataHubIdentity.CreateInstance(userName, accountType);
            if (identity.IsRecognized && !string.IsNullOrEmpty(organization) && !organization.Equals(identity.OrganizationName, StringComparison.InvariantCultureIgnoreCase))
                return null;
            return identity;
        }

        /// <summary>
        /// The security database keeps no e-mail addresses, so no identity is found by one.
        /// </summary>
        public IDataHubIdentity CreateDataHubIdentityUsingEmailAddress(string emailAddress)
        {
            return null;
        }

        public IDataHubIdentity CloneDataHubIdentity(IDataHubIdentity identity)
        {
            return (identity as DataHubIdentity)?.Clone();
        }

        public void ParseOrganizationAndUserFromIdentity(string identity, out string organization, out string user)
        {
            AuthenticationHelper.ParseOrganizationAndUserFromIdentity(identity, out organization, out user);
        }

        #endregion

        #region Principals

        public IDataHubPrincipal CreateDataHubPrincipal(string userName, string evidence, string ipAddress)
        {
            string organization, user;
            ParseOrganizationAndUserFromIdentity(userName, out organization, out user);
            return CreateDataHubPrincipal(organization, user, evidence, ipAddress);
        }

        public IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, string ipAddress)
        {
            return CreateDataHubPrincipal(organizationName, userName, evidence, ipAddress, CreateDataHubPrincipalOptions.Normal);
        }

        public IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, string ipAddress, bool refresh)
        {
            return CreateDataHubPrincipal(organizationName, userName, evidence, ipAddress, refresh, CreateDataHubPrincipalOptions.Normal);
        }

        public IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, string ipAddress, CreateDataHubPrincipalOptions options)
        {
            return CreateDataHubPrincipal(organizationName, userName, evidence, ipAddress, false, options);
        }

        public IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress)
        {
            return CreateDataHubPrincipal(organizationName, userName, evidence, isSystemAccount, ipAddress, false);
        }

        public IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress, bool refresh)
        {
            return CreateDataHubPrincipal(organizationName, userName, evidence, ipAddress, refresh, isSystemAccount ? CreateDataHubPrincipalOptions.SystemAccount : CreateDataHubPrincipalOptions.Normal);
        }

        /// <summary>
        /// The principal of the user when the evidence (password) authenticates the user from
        /// the address; null when it does not.
        /// </summary>
        public IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, string ipAddress, bool refresh, CreateDataHubPrincipalOptions options)
        {
            IDataHubIdentity identity = CreateDataHubIdentity(organizationName, userName,
                options.HasFlag(CreateDataHubPrincipalOptions.SystemAccount) ? DataHubAccountType.System : DataHubAccountType.Normal, refresh);
            if (identity == null)
                return null;
            IPAddress address = IPAddressExtensions.ValidateAndParseIPAddress(ipAddress, true);
            if (address != null)
                identity.IpAddress = address;
            AuthenticateOptions authenticateOptions = options.HasFlag(CreateDataHubPrincipalOptions.NoLoginInfoUpdate) ? AuthenticateOptions.NoLoginInfoUpdate : AuthenticateOptions.Normal;
            if (!identity.Authenticate("Password", evidence, authenticateOptions))
                return null;
            return CreateDataHubPrincipal(identity, ipAddress);
        }

        public IDataHubPrincipal CreateDataHubPrincipal(IDataHubIdentity identity)
        {
            return CreateDataHubPrincipal(identity, identity?.IpAddress?.ToString());
        }

        public IDataHubPrincipal CreateDataHubPrincipal(IDataHubIdentity identity, bool refresh)
        {
            return CreateDataHubPrincipal(identity);
        }

        /// <summary>
        /// The principal of an authenticated identity: a system account's is an internal one.
        /// </summary>
        public IDataHubPrincipal CreateDataHubPrincipal(IDataHubIdentity identity, string ipAddress)
        {
            if (identity.AccountType == DataHubAccountType.System)
                return new InternalDataHubPrincipal(identity, ipAddress);
            return new DataHubPrincipal(identity, ipAddress);
        }

        public IDataHubPrincipal CreateDataHubPrincipal(IDataHubIdentity identity, string ipAddress, bool refresh)
        {
            return CreateDataHubPrincipal(identity, ipAddress);
        }

        #endregion

        #region Sessions

        /// <summary>
        /// Authenticates the user and gives the session the user's principal.
        /// </summary>
        public bool AssociateIdentityWithSession(Guid sessionId, string organizationName, string userName, string evidence, DataHubAccountType accountType)
        {
            DataHubSession session = GetSession(sessionId);
            if (session == null)
                return false;
            IDataHubPrincipal principal = CreateDataHubPrincipal(organizationName, userName, evidence, accountType == DataHubAccountType.System, session.IpAddress?.ToString());
            return principal != null && AssociatePrincipalWithSession(sessionId, principal);
        }

        public bool AssociateIpAddressWithSession(Guid sessionId, string ipAddress)
        {
            DataHubSession session = GetSession(sessionId);
            if (session == null)
                return false;
            AssociateIpAddressWithSession(session, ipAddress);
            return true;
        }

        public bool AssociatePrincipalWithSession(Guid sessionId, IDataHubPrincipal principal)
        {
            DataHubSession session = GetSession(sessionId);
            if (session == null)
                return false;
            session.Principal = principal;
            return true;
        }

        public bool IsSessionIdValid(string sessionId, string ipAddress)
        {
            bool isIpAddressMismatch;
            return IsSessionIdValid(sessionId, ipAddress, out isIpAddressMismatch);
        }

        /// <summary>
        /// True for the id of an open session that the address may use.
        /// </summary>
        public bool IsSessionIdValid(string sessionId, string ipAddress, out bool isIpAddressMismatch)
        {
            isIpAddressMismatch = false;
            Guid id;
            if (!Guid.TryParse(sessionId, out id))
                return false;
            InvalidSessionReasons reason;
            bool isInvalid;
            DataHubSession session = GetSession(id, ipAddress, out reason, out isInvalid);
            isIpAddressMismatch = reason == InvalidSessionReasons.IpAddressMismatch;
            return session != null;
        }

        #endregion

        #region Low-level authentication

        public bool Authenticate(string organizationName, string userName, string evidence)
        {
            return Authenticate(organizationName, userName, evidence, null, false);
        }

        public bool Authenticate(string organizationName, string userName, string evidence, string ipAddress)
        {
            return Authenticate(organizationName, userName, evidence, ipAddress, false);
        }

        public bool Authenticate(string organizationName, string userName, string evidence, bool isSystemAccount)
        {
            return Authenticate(organizationName, userName, evidence, null, isSystemAccount);
        }

        public bool Authenticate(string organizationName, string userName, string evidence, string ipAddress, bool isSystemAccount)
        {
            return CreateDataHubPrincipal(organizationName, userName, evidence, isSystemAccount, ipAddress) != null;
        }

        #endregion
    }
}
