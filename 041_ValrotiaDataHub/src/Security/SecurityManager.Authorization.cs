using System;
using System.Collections.Generic;
using System.Linq;
using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Authorization: whether a principal may connect, and the values of its DataHub, data and web
    /// permissions, as the security database's groups give them.
    /// </summary>
    internal partial class SecurityManager : ISecurityManagerAuthorization
    {
        public bool CanUserConnect(IDataHubPrincipal principal, out string reason)
        {
            return CanUserConnect(principal, SessionTypes.Unknown, out reason, false);
        }

        public bool CanUserConnect(IDataHubPrincipal principal, SessionTypes sessionType, out string reason)
        {
            return CanUserConnect(principal, sessionType, out reason, false);
        }

        /// <summary>
        /// A WebView client needs WebView_Connect, any other client Connect; and, unless
        /// allowUnauthenticated, an authenticated identity.
        /// </summary>
        public bool CanUserConnect(IDataHubPrincipal principal, SessionTypes sessionType, out string reason, bool allowUnauthenticated)
        {
            reason = null;
            if (principal == null || principal.Identity == null)
            {
                reason = "No user.";
                return false;
            }
            if (!allowUnauthenticated && !principal.Identity.IsAuthenticated)
            {
                reason = string.IsNullOrEmpty(principal.Identity.AuthenticationProhibitedReason) ? "Not authenticated." : principal.Identity.AuthenticationProhibitedReason;
                return false;
            }

            bool isWebView = DataHubSession.IsWebViewSession(sessionType) || sessionType == SessionTypes.WebInternal
                || sessionType == SessionTypes.HTMLClient || sessionType == SessionTypes.SilverlightClient;
            string permission = isWebView ? "WebView_Connect" : "Connect";
            if (!principal.HasDataHubPermission(permission, allowUnauthenticated))
            {
                reason = string.Format("Not authorized to connect ({0}).", permission);
                return false;
            }
            return true;
        }

        #region Permission values

        /// <summary>
        /// One value per name: true when the permission is granted; false when not, when it is
        /// not a boolean one, or when the user is not authenticated.
        /// </summary>
        static bool[] ToBooleans(IPermission[] permissions, string[] permissionNames)
        {
            return Permission.ConvertToBooleanArray(permissions ?? new IPermission[0], permissionNames) ?? new bool[0];
        }

        IDataHubPrincipal SessionPrincipal(Guid sessionId)
        {
            return GetSession(sessionId, null)?.Principal;
        }

        public bool[] GetDataHubPermissions(string organizationName, string userName, string evidence, string ipAddress, string[] permissionNames)
        {
            return GetDataHubPermissions(organizationName, userName, evidence, false, ipAddress, permissionNames);
        }

        public bool[] GetDataHubPermissions(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress, string[] permissionNames)
        {
            return ToBooleans(CreateDataHubPrincipal(organizationName, userName, evidence, isSystemAccount, ipAddress)?.GetDataHubPermissions(), permissionNames);
        }

        public bool[] GetDataHubPermissions(Guid sessionId, string[] permissionNames)
        {
            return ToBooleans(SessionPrincipal(sessionId)?.GetDataHubPermissions(), permissionNames);
        }

        public bool[] GetDataPermissions(string organizationName, string userName, string evidence, string ipAddress, string domain, string[] permissionNames)
        {
            return GetDataPermissions(organizationName, userName, evidence, false, ipAddress, domain, permissionNames);
        }

        public bool[] GetDataPermissions(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress, string domain, string[] permissionNames)
        {
            return ToBooleans(CreateDataHubPrincipal(organizationName, userName, evidence, isSystemAccount, ipAddress)?.GetDataPermissions(domain), permissionNames);
        }

        public bool[] GetDataPermissions(Guid sessionId, string domain, string[] permissionNames)
        {
            return ToBooleans(SessionPrincipal(sessionId)?.GetDataPermissions(domain), permissionNames);
        }

        public bool[] GetWebPermissions(string organizationName, string userName, string evidence, string ipAddress, string path, string[] permissionNames)
        {
            return GetWebPermissions(organizationName, userName, evidence, false, ipAddress, path, permissionNames);
        }

        public bool[] GetWebPermissions(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress, string path, string[] permissionNames)
        {
            return ToBooleans(CreateDataHubPrincipal(organizationName, userName, evidence, isSystemAccount, ipAddress)?.GetWebPermissions(path), permissionNames);
        }

        public bool[] GetWebPermissions(Guid sessionId, string path, string[] permissionNames)
        {
            return ToBooleans(SessionPrincipal(sessionId)?.GetWebPermissions(path), permissionNames);
        }

        #endregion

        /// <summary>
        /// The permissions in the form the clients read, web paths as the clients address them.
        /// </summary>
        public IEnumerable<Valrotia.DataHub.Serialization.Permission> CreateSerializedPermissionsWithShadowedUris(IEnumerable<IPermission> permissions)
        {
            return permissions.Select(p => new Valrotia.DataHub.Serialization.Permission(p) { WebPath = ShadowedUriHelper.ConvertPathToShadowedUri(p.WebPath) }).ToList();
        }
    }
}
