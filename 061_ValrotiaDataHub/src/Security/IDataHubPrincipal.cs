using System.Net;
using System.Security.Principal;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Interface defining a DataHub principal
    /// </summary>
    public interface IDataHubPrincipal : IPrincipal
    {
        /// <summary>
        /// Hides IPrincipal.Identity with a narrower type; code holding only an IPrincipal
        /// reference gets the base IIdentity.
        /// </summary>
        IDataHubIdentity Identity { get; }

        /// <summary>
        /// Read together with allowUnauthenticated on the queries below.
        /// </summary>
        bool MustBeAuthenticated { get; }

        IPAddress IpAddress { get; }

        /// <summary>
        /// Decides how a null IpAddress is treated when addresses are compared.
        /// </summary>
        bool TreatNullIpAsAnyIp { get; }

        bool IsAnonymous { get; }

        /// <summary>
        /// Check to see if this principal is valid given the current service/datahub/security manager configuration
        /// </summary>
        /// <returns><c>true</c> if principal is valid, <c>false</c> otherwise</returns>
        bool IsValidForCurrentDataHubInstance();

        #region  Roles

        /// <summary>
        /// allowUnauthenticated defaults to false, so callers must opt in to get results for an
        /// unauthenticated identity.
        /// </summary>
        IRole[] GetAllRoles(bool allowUnauthenticated = false);

        /// <summary>
        /// Returns IPermission, which combines the DataHub, data and web shapes, so one array can
        /// hold all three kinds.
        /// </summary>
        IPermission[] GetAllPermissions(bool allowUnauthenticated = false);

        #region  Global/Backward Compatible Role Methods


        // this returns only DataHub roles and Application roles (in the Identity's organization)
        // does not return web roles
        IRole[] GetRoles(bool allowUnauthenticated = false);
        /// <summary>
        /// Looks a role up by name, within the same scope as GetRoles.
        /// </summary>
        IRole GetRole(string role, bool allowUnauthenticated = false);
        bool IsInRole(string role, bool allowUnauthenticated = false);

        #endregion

        #region Application Roles

        IRole[] GetApplicationRoles(bool allowUnauthenticated = false);
        IRole GetApplicationRole(string organizationName, string role, bool allowUnauthenticated = false);
        /// <summary>
        /// Each overload without an organization name uses the Identity's organization, so the same
        /// role name can resolve differently for users in different organizations.
        /// </summary>
        IRole GetApplicationRole(string role, bool allowUnauthenticated = false);  // defaults to assuming Identity's organizationName
        bool IsInApplicationRole(string organizationName, string role, bool allowUnauthenticated = false);
        bool IsInApplicationRole(string role, bool allowUnauthenticated = false);  // defaults to assuming Identity's organizationName

        #endregion

        #endregion

        #region Permissions

        #region DataHub Permissions

        // gets a list of the data hub permissions for the current user
        IPermission[] GetDataHubPermissions(bool allowUnauthenticated = false);
        /// <summary>
        /// Lookups come by name and by id; both forms name the same permission.
        /// </summary>
        IPermission GetDataHubPermission(string permissionName, bool allowUnauthenticated = false);
        IPermission GetDataHubPermission(System.Guid permissionId, bool allowUnauthenticated = false);
        bool HasDataHubPermission(string permissionName, bool allowUnauthenticated = false);
        bool HasDataHubPermission(System.Guid permissionId, bool allowUnauthenticated = false);

        /// <summary>
        /// The Assert methods return void, so a denial has to surface another way than a return
        /// value; the Has methods give a bool instead.
        /// </summary>
        void AssertPermission(string permissionName);
        void AssertPermission(System.Guid permissionId);
        /// <summary>
        /// With an empty params array, "any" and "all" have no permission to test, so callers
        /// should pass at least one.
        /// </summary>
        void AssertAnyPermission(params string[] permissionNames);
        void AssertAnyPermission(params System.Guid[] permissionIds);
        void AssertAllPermissions(params string[] permissionNames);
        void AssertAllPermissions(params System.Guid[] permissionIds);

        /// <summary>
        /// nullRequiresPermission decides how a null organization name is treated.
        /// </summary>
        void AssertPermissionToReferenceOrganization(string organizationName, bool nullRequiresPermission);

        /// <summary>
        /// On false, missingPermission names the permission that blocked the assignment.
        /// </summary>
        bool CanAssignAllPermissions(System.Collections.Generic.IEnumerable<System.Guid> permissionIds, out string missingPermission);

        /// <summary>
        /// Tests if this user has permission to assign a permission with the specified id (i.e., synonymous with HasPermission)
        /// </summary>
        /// <param name="permissionId">id of permission to test assignment validity</param>
        /// <returns>true if permission id can be assigned by the current user, <c>false</c> otherwise</returns>
        bool CanAssignPermission(System.Guid permissionId);

        #endregion

        #region Data Permissions

        /// <summary>
        /// Data permissions are scoped by domain; the overload without one covers every domain.
        /// </summary>
        IPermission[] GetDataPermissions(bool allowUnauthenticated = false);
        IPermission[] GetDataPermissions(string domain, bool allowUnauthenticated = false);
        IPermission GetDataPermission(string domain, string permissionName, bool allowUnauthenticated = false);
        IPermission GetDataPermission(string domain, System.Guid permissionId, bool allowUnauthenticated = false);
        bool HasDataPermission(string domain, string permissionName, bool allowUnauthenticated = false);
        bool HasDataPermission(string domain, System.Guid permissionId, bool allowUnauthenticated = false);

        void AssertDataPermission(string domain, string permissionName);
        void AssertDataPermission(string domain, System.Guid permissionId);
        void AssertAnyDataPermission(string domain, params string[] permissionNames);
        void AssertAnyDataPermission(string domain, params System.Guid[] permissionIds);
        void AssertAllDataPermissions(string domain, params string[] permissionNames);
        void AssertAllDataPermissions(string domain, params System.Guid[] permissionIds);

        #endregion

        #region Web Permissions

        /// <summary>
        /// Unlike the Assert forms, which take a path marked absolute, this query makes no
        /// statement about path form.
        /// </summary>
        bool IsAuthorizedForWebPath(string path, bool allowUnauthenticated = false);

        // returns the web roles that the user is a member of, not all web role entries for the user
        IRole[] GetWebRoles(string path, bool allowUnauthenticated = false);
        IRole GetWebRole(string path, string role, bool allowUnauthenticated = false);
        bool IsInWebRole(string path, string role, bool allowUnauthenticated = false);

        /// <summary>
        /// The overload without a path covers every path.
        /// </summary>
        IPermission[] GetWebPermissions(bool allowUnauthenticated = false);
        IPermission[] GetWebPermissions(string path, bool allowUnauthenticated = false);
        IPermission GetWebPermission(string path, string permission, bool allowUnauthenticated = false);
        bool HasWebPermission(string path, string permission, bool allowUnauthenticated = false);

        /// <summary>
        /// The path must be absolute; a relative path is not expected by these three methods.
        /// </summary>
        void AssertWebPermission(string path, string permission);  // path is absolute
        void AssertAnyWebPermission(string path, params string[] permissions);  // path is absolute
        void AssertAllWebPermissions(string path, params string[] permissions);  // path is absolute
       
        #endregion

        #endregion
    }
}
