using System;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Principal;
using Valrotia.DataHub.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Builds identities and principals, ties them to sessions, and runs direct credential checks.
    /// </summary>
    public interface ISecurityManagerAuthentication
    {
        #region Get DataHub Identities

        /// <summary>
        /// Settable at run time, so cached identities and principals can be turned on or off while
        /// the service runs.
        /// </summary>
        bool IsDataHubIdentityAndPrincipalCachingEnabled { get; set; }

        /// <summary>
        /// The overload without an organization leaves the organization to the implementation.
        /// </summary>
        IDataHubIdentity CreateDataHubIdentity(string userName);
        /// <summary>
        /// Creates a DataHub identity (zero-trust wrapper around client application logon object) - match organization and user name, then look at user's authentication factors to determine if and how that user can log on 
        /// </summary>
        /// <param name="organization">Organization name</param>
        /// <param name="userName">Username on specified organization</param>
        /// <returns>Deserialized DataHub identity object with all of the specified user's authentication information</returns>
        IDataHubIdentity CreateDataHubIdentity(string organization, string userName);
        /// <summary>
        /// inferAccountType and an explicit accountType are the two ways to fix the account type;
        /// the overloads never take both.
        /// </summary>
        IDataHubIdentity CreateDataHubIdentity(string organization, string userName, bool inferAccountType);
        /// <summary>
        /// refresh is a separate argument, which lets a caller ask to bypass the cached identity.
        /// </summary>
        IDataHubIdentity CreateDataHubIdentity(string organization, string userName, bool inferAccountType, bool refresh);
        IDataHubIdentity CreateDataHubIdentity(string organization, string userName, DataHubAccountType accountType);
        IDataHubIdentity CreateDataHubIdentity(string organization, string userName, DataHubAccountType accountType, bool refresh);

        /// <summary>
        /// Looks the account up by email address instead of by organization and user name.
        /// </summary>
        IDataHubIdentity CreateDataHubIdentityUsingEmailAddress(string emailAddress);
        /// <summary>
        /// Returns a new object, so changes to the copy such as SessionId or IpAddress leave the
        /// source identity unchanged.
        /// </summary>
        IDataHubIdentity CloneDataHubIdentity(IDataHubIdentity identity);

        #endregion

        #region Create DataHub Principals

        /// <summary>
        /// The IP address is passed as a string, and its parsing is left to the implementation.
        /// </summary>
        IDataHubPrincipal CreateDataHubPrincipal(string userName, string evidence, string ipAddress);
        IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, string ipAddress);
        IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, string ipAddress, bool refresh);
        IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, string ipAddress, CreateDataHubPrincipalOptions options);
        IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, string ipAddress, bool refresh, CreateDataHubPrincipalOptions options);
        /// <summary>
        /// isSystemAccount marks the account as a system account for this authentication.
        /// </summary>
        IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress);
        IDataHubPrincipal CreateDataHubPrincipal(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress, bool refresh);
        /// <summary>
        /// Takes an already built identity, so no evidence is passed here.
        /// </summary>
        IDataHubPrincipal CreateDataHubPrincipal(IDataHubIdentity identity);
        IDataHubPrincipal CreateDataHubPrincipal(IDataHubIdentity identity, bool refresh);
        IDataHubPrincipal CreateDataHubPrincipal(IDataHubIdentity identity, string ipAddress);
        IDataHubPrincipal CreateDataHubPrincipal(IDataHubIdentity identity, string ipAddress, bool refresh);

        /// <summary>
        /// Only the IP address is given, so anonymous principals are cached by address.
        /// </summary>
        IDataHubPrincipal GetCachedAnonymousDataHubPrincipal(string ipAddress);

        #endregion

        #region ReAssociate or Reconstitute Identity and Principal Information with Session Id

        /// <summary>
        /// Associates an identity built from the given account information with the given session
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="organizationName"></param>
        /// <param name="userName"></param>
        /// <param name="evidence"></param>
        /// <param name="accountType"></param>
        bool AssociateIdentityWithSession(Guid sessionId, string organizationName, string userName, string evidence, DataHubAccountType accountType);

        /// <summary>
        /// Associates the given IP address with the given account
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="ipAddress"></param>
        bool AssociateIpAddressWithSession(Guid sessionId, string ipAddress);

        /// <summary>
        /// Associates the given principal with the given account
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="principal"></param>
        bool AssociatePrincipalWithSession(Guid sessionId, IDataHubPrincipal principal);

        #endregion

        #region Misc

        /// <summary>
        /// Settable, so the OpenId server role can be switched on or off at run time.
        /// </summary>
        bool IsOpenIdServer { get; set; }

        /// <summary>
        /// Splits an "organization/user" string into its two parts.
        /// </summary>
        void ParseOrganizationAndUserFromIdentity(string identity, out string organization, out string user);

        #endregion

        #region LowLevel Authentication Methods

        /// <summary>
        /// The low-level checks return only a bool, with no principal and no reason.
        /// </summary>
        bool Authenticate(string organizationName, string userName, string evidence);
        bool Authenticate(string organizationName, string userName, string evidence, string ipAddress);
        bool Authenticate(string organizationName, string userName, string evidence, bool isSystemAccount);
        bool Authenticate(string organizationName, string userName, string evidence, string ipAddress, bool isSystemAccount);

        #endregion

        /// <summary>
        /// A session id is valid only together with the IP address passed here.
        /// </summary>
        bool IsSessionIdValid(string sessionId, string ipAddress);  // validates a sessionId/ipAddress pair
        /// <summary>
        /// isIpAddressMismatch tells a wrong address apart from an unknown session.
        /// </summary>
        bool IsSessionIdValid(string sessionId, string ipAddress, out bool isIpAddressMismatch);

    }
}
