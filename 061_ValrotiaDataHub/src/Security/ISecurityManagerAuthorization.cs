/*
 * Decides whether a principal may connect, and answers batch permission checks of three kinds:
 * DataHub, data within a domain, and web under a path. Each check can use supplied credentials or
 * an existing session id. Every batch query takes an array of permission names and returns a bool
 * array.
 */
using System;
using System.Collections.Generic;
using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub.Security
{
    public interface ISecurityManagerAuthorization
    {
        #region Method used for client connection authorization

        /// <summary>
        /// A refusal is reported through the out reason; the other overloads add a session type and
        /// whether an unauthenticated principal may connect.
        /// </summary>
        bool CanUserConnect(IDataHubPrincipal principal, out string reason);
        bool CanUserConnect(IDataHubPrincipal principal, SessionTypes sessionType, out string reason);
        bool CanUserConnect(IDataHubPrincipal principal, SessionTypes sessionType, out string reason, bool allowUnauthenticated);

        #endregion

        #region Methods used for client query authorization


        bool[] GetDataHubPermissions(string organizationName, string userName, string evidence, string ipAddress, string[] permissionNames);
        /// <summary>
        /// Same as the overload above, with an explicit flag for system accounts.
        /// </summary>
        bool[] GetDataHubPermissions(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress, string[] permissionNames);

        /// <summary>
        /// Uses an existing session instead of credentials.
        /// </summary>
        bool[] GetDataHubPermissions(Guid sessionId, string[] permissionNames);

        bool[] GetDataPermissions(string organizationName, string userName, string evidence, string ipAddress, string domain, string[] permissionNames);
        bool[] GetDataPermissions(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress, string domain, string[] permissionNames);

        bool[] GetDataPermissions(Guid sessionId, string domain, string[] permissionNames);

        bool[] GetWebPermissions(string organizationName, string userName, string evidence, string ipAddress, string path, string[] permissionNames);  // a single path is passed in
        bool[] GetWebPermissions(string organizationName, string userName, string evidence, bool isSystemAccount, string ipAddress, string path, string[] permissionNames);  // a single path is passed in

        bool[] GetWebPermissions(Guid sessionId, string path, string[] permissionNames);

        #endregion

        #region Methods used to serialize a shadow-augmented set of permissions

        /// <summary>
        /// Converts permission objects into their serializable form, with shadowed URIs added.
        /// </summary>
        IEnumerable<Valrotia.DataHub.Serialization.Permission> CreateSerializedPermissionsWithShadowedUris(IEnumerable<IPermission> permissions);

        #endregion
    }
}
