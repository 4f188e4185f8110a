/*
 * Represents one caller (an identity plus an optional IP address), answers permission and role
 * questions about it, and exposes the identity's profile fields. The constructors check the
 * identity and store the address. Permission and role lookups read lazy per-principal caches:
 * DataHub and Data permission lists, a per-path Web permission map and role dictionaries. Each
 * Get/Has method first calls its Cache method, which fills the cache once from the data operator
 * through the static worker methods, and then reads the cache behind an authentication gate.
 * Assert methods wrap the Has methods and throw PermissionException. ClearPermissionCache and
 * ClearRoleCache force a re-query; GetSerializableUserProfile calls both and then builds a
 * client-facing UserProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.IO;
using Valrotia.DataHub;
using Valrotia.DataHub.Serialization;
using System.Text.RegularExpressions;
using System.Text;
using System.Net;
using System.Diagnostics;
using System.Collections.Concurrent;

namespace Valrotia.DataHub.Security
{

	/// <summary>
	/// Abstract base whose subclasses supply MustBeAuthenticated and TreatNullIpAsAnyIp. The
	/// constructors read MustBeAuthenticated before a subclass constructor body runs, so an
	/// override must not rely on fields that the subclass assigns in its constructor body.
	/// </summary>
	internal abstract class BaseDataHubPrincipal : IDataHubPrincipal, IUserProfile, IUpdatableUserProfile
	{

		#region IPrincipal

		/// <summary>
		/// Explicit IPrincipal implementation that returns the same object as the richer Identity
		/// property, upcast to IIdentity, so code that only knows IPrincipal sees the same
		/// identity.
		/// </summary>
		IIdentity System.Security.Principal.IPrincipal.Identity => this.Identity;

		#endregion


		#region IDataHubPrincipal

		/// <summary>
		/// The constructors reject null, so a newly built principal has an identity. Subclasses can
		/// still replace it through the protected setter, and the cached permissions and roles are
		/// not cleared when that happens.
		/// </summary>
		public IDataHubIdentity Identity { get; protected set; }

		/// <summary>
		/// Parsed from a string by the public two-argument constructor, or stored as given by the
		/// protected one. It may be null; IUserProfile.IpAddress, the serialized profile and
		/// InstanceSignature each handle null.
		/// </summary>
		public IPAddress IpAddress { get; private set; }

		internal Guid? UserIpRuleId { get; private set; }

		/// <summary>
		/// Copied unchanged into the serialized profile by GetSerializableUserProfile.
		/// </summary>
		public string UserIpRuleIpPattern { get; private set; }

		/// <summary>
		/// True only for an identity in a special organization named exactly "Internal" with the
		/// user name exactly "Anonymous". string.Equals(string) is ordinal and case-sensitive, so
		/// "internal" does not match. A null Identity yields false.
		/// </summary>
		public bool IsAnonymous =>
			(this.Identity != null && this.Identity.IsOrganizationSpecial && this.Identity.OrganizationName.Equals("Internal") && this.Identity.UserName.Equals("Anonymous"));

		/// <summary>
		/// When true, the constructors reject identities that are not authenticated, and
		/// worker_GetPermissions ignores a caller's allowUnauthenticated=true. The value is also
		/// part of InstanceSignature and so affects equality.
		/// </summary>
		public abstract bool MustBeAuthenticated { get; }

		public abstract bool TreatNullIpAsAnyIp { get; }

		protected BaseDataHubPrincipal() : this(null)
		{
		}

		/// <summary>
		/// Takes the address from the identity's own IpAddress and turns it into a string for the
		/// two-argument constructor to parse. A null identity or a null address passes null
		/// through, and the null identity is then rejected there.
		/// </summary>
		public BaseDataHubPrincipal(IDataHubIdentity identity) : this(identity, identity?.IpAddress?.ToString())
		{
		}

		[DebuggerStepThrough()]
		public BaseDataHubPrincipal(IDataHubIdentity identity, string ipAddress)
		{
			if (identity == null)
			{
				throw new ArgumentNullException("Identity can not be null.", "identity");
			}
			this.Identity = identity;

			if (this.MustBeAuthenticated && !this.Identity.IsAuthenticated)
			{
				// The prohibited reason is appended so the exception tells the caller why
				// authentication failed, not only that it did.
				throw new AuthenticationException("Identity has not been authenticated. " + this.Identity.AuthenticationProhibitedReason);
			}

			if (this.MustBeAuthenticated && !this.IsValidForCurrentDataHubInstance())
			{
				// The full user name is logged as a warning first. The exception that follows
				// carries no reason, so the log entry is the only record of which identity was
				// refused.
				Valrotia.DataHub.Security.SecurityManager.LogMessage(Valrotia.LogLevel.Warning, string.Format("'{0}' is not valid on this server.", this.Identity.FullUserName), true);
				throw new AuthenticationException("Identity has not been authenticated.");
			}

			this.IpAddress = IPAddressExtensions.ValidateAndParseIPAddress(ipAddress, true);
		}

		[DebuggerStepThrough()]
		protected BaseDataHubPrincipal(IDataHubIdentity identity, IPAddress ipAddress, Guid userIpRuleId)
		{
			if (identity == null)
			{
				throw new ArgumentNullException("Identity can not be null.", "identity");
			}
			this.Identity = identity;

			if (this.MustBeAuthenticated && !this.Identity.IsAuthenticated)
			{
                throw new AuthenticationException("Identity has not been authenticated. " + this.Identity.AuthenticationProhibitedReason);
			}

			this.IpAddress = ipAddress;
		}

		/// <summary>
		/// Consulted by the public two-argument constructor, and only when MustBeAuthenticated is
		/// true.
		/// </summary>
		public bool IsValidForCurrentDataHubInstance()
		{
			return true;
		}

		/// <summary>
		/// Clears the permission cache. This is done on security config change, and also the first
		/// time a cached value is used - so that all query-time signatures are created from the
		/// latest config.
		/// </summary>
		internal void ClearPermissionCache()
		{
			// Takes the same lock as CacheDataHubPermissions, CacheDataPermissions and
			// CacheWebPermissions, so a clear cannot interleave with a fill. Setting both flags
			// back to true makes the next Get/Has call query again instead of returning the
			// emptied lists.
			lock (m_PermissionCacheLock)
			{
				m_DataHubPermissions.Clear();
				m_DataHubPermissionsNeedToBeQueried = true;

				m_DataPermissions.Clear();
				m_DataPermissionsNeedToBeQueried = true;

				// "Manually" remove as soon as we can (make sure everybody has references)
				foreach (string key in m_WebPermissions.Keys)
				{
					if (m_WebPermissions[key] != null) m_WebPermissions[key].Clear();
				}
				m_WebPermissions.Clear();

				// The memoized web-path answers come from permissions, so they are dropped too;
				// IsAuthorizedForWebPath recomputes them on the next call.
				m_IsAuthorizedForWebPath.Clear();
			}
		}

		/// <summary>
		/// Guards the DataHub list, the Data list, their two flags and the Web permission map while
		/// they are filled or cleared.
		/// </summary>
		private readonly object m_PermissionCacheLock = new object();

		/// <summary>
		/// True means the next CacheDataHubPermissions call queries. The flag stays true after a
		/// call made while the identity is not authenticated and allowUnauthenticated was false, so
		/// a later authenticated call still loads the permissions.
		/// </summary>
		private bool m_DataHubPermissionsNeedToBeQueried = true;
		/// <summary>
		/// Appended to rather than replaced when filled. Clearing the list together with resetting
		/// the flag keeps a second fill from doubling its contents.
		/// </summary>
		private List<Permission> m_DataHubPermissions = new List<Permission>();

		private bool m_DataPermissionsNeedToBeQueried = true;
		private List<Permission> m_DataPermissions = new List<Permission>();

		/// <summary>
		/// Keyed by cleaned web path, case-insensitively. The root-path entry holds the "Web"
		/// permissions as queried; every other path holds copies of them with Path set to that
		/// path.
		/// </summary>
		private ConcurrentDictionary<string, List<Permission>> m_WebPermissions = new ConcurrentDictionary<string, List<Permission>>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// Memo for IsAuthorizedForWebPath, keyed by the raw path joined to the flag, for example
		/// "/docs|True" or "/docs|False", since bool.ToString yields "True" or "False".
		/// </summary>
		private ConcurrentDictionary<string, bool> m_IsAuthorizedForWebPath = new ConcurrentDictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);


		/// <summary>
		/// Queries the "DataHub" permissions only while the flag is set, then clears the flag if
		/// the caller may see them. A call with allowUnauthenticated=true on a MustBeAuthenticated
		/// principal whose identity is not authenticated gets an empty list from the worker and
		/// still clears the flag. That empty cache then stays until ClearPermissionCache.
		/// </summary>
		private void CacheDataHubPermissions(bool allowUnauthenticated)
		{
			lock (m_PermissionCacheLock)
			{
				if (m_DataHubPermissionsNeedToBeQueried)
				{
					m_DataHubPermissions.AddRange(BaseDataHubPrincipal.worker_GetPermissions(this, allowUnauthenticated, "DataHub"));
				}
				int cnt = m_DataHubPermissions.Count;
				if (this.Identity.IsAuthenticated || allowUnauthenticated) m_DataHubPermissionsNeedToBeQueried = false;
			}
		}

		/// <summary>
		/// Same pattern as CacheDataHubPermissions, for the "Data" permission type and its own list
		/// and flag.
		/// </summary>
		private void CacheDataPermissions(bool allowUnauthenticated)
		{
			lock (m_PermissionCacheLock)
			{
				if (m_DataPermissionsNeedToBeQueried)
				{
					m_DataPermissions.AddRange(BaseDataHubPrincipal.worker_GetPermissions(this, allowUnauthenticated, "Data"));
				}
				if (this.Identity.IsAuthenticated || allowUnauthenticated) m_DataPermissionsNeedToBeQueried = false;
			}
		}

		private void CacheWebPermissions(string path, bool allowUnauthenticated)
		{
			// Returns before touching the map when the caller may not see permissions. The callers
			// test the same condition before they index m_WebPermissions[path], so they never
			// reach the missing key.
			if (!this.Identity.IsAuthenticated && !allowUnauthenticated) return;
			lock (m_PermissionCacheLock)
			{
				// The root key goes through the same CleanWebPath as incoming paths, so a request
				// for the root finds the queried list itself rather than a copy.
				string webRootPath = PathHelper.CleanWebPath("/");
				// A null root entry is removed so that the next step queries it again instead of
				// copying from null.
				if (m_WebPermissions.ContainsKey(webRootPath) && m_WebPermissions[webRootPath] == null)
				{
					List<Permission> value;
					m_WebPermissions.TryRemove(webRootPath, out value);
				}
				if (!m_WebPermissions.ContainsKey(webRootPath))
				{
					// The "Web" permissions are queried once per cache lifetime, stored under the
					// root path and used as the template for every other path.
					m_WebPermissions.TryAdd(webRootPath, BaseDataHubPrincipal.worker_GetPermissions(this, allowUnauthenticated, "Web"));
				}
				// Example: the root list holds 3 permissions and "/reports" is requested for the
				// first time. Three copies with Path "/reports" are stored under that key. If the
				// request is for the root itself, the key already exists and nothing is copied.
				if (!m_WebPermissions.ContainsKey(path))
				{
					List<Permission> webPerms = new List<Permission>();
					foreach (Permission permission in m_WebPermissions[webRootPath])
					{
						webPerms.Add(permission.CopyWithNewProperties(null, null, path, null)); // NOTE: Only the Path property changes.
					}
					m_WebPermissions.TryAdd(path, webPerms);
				}
			}
		}

		/// <summary>
		/// Clears the collection of roles and associated permissions that have been cached for this
		/// principal. This is done on security config change and also the first time a cached value
		/// is used - so that all query-time signatures are created from the latest config.
		/// </summary>
		internal void ClearRoleCache()
		{
			lock (new object())
			{
				// There is no needs-query flag here: CacheDataHubRoles refills whenever this
				// dictionary is empty, so emptying it is enough to force a reload.
				m_DataHubRoles.Clear();

				// "Manually" remove as soon as we can (make sure everybody has references).
				foreach (string key in m_WebRoles.Keys)
				{
					if (m_WebRoles[key] != null) m_WebRoles[key].Clear();
				}
				m_WebRoles.Clear();
			}
		}

		/// <summary>
		/// Role name to role, case-insensitive. An empty dictionary is read as "not loaded yet".
		/// </summary>
		private ConcurrentDictionary<string, IRole> m_DataHubRoles = new ConcurrentDictionary<string, IRole>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// Web path to a case-insensitive dictionary of role name to role, filled once per path by
		/// CacheWebRoles.
		/// </summary>
		private ConcurrentDictionary<string, ConcurrentDictionary<string, IRole>> m_WebRoles = new ConcurrentDictionary<string, ConcurrentDictionary<string, IRole>>(StringComparer.InvariantCultureIgnoreCase);


		/// <summary>
		/// Loads only when the dictionary is empty. A user who has no roles therefore triggers a
		/// query on every GetRoles or GetRole call, because the dictionary stays empty.
		/// </summary>
		private void CacheDataHubRoles(bool allowUnauthenticated)
		{
			if (m_DataHubRoles.Count == 0)
			{
				foreach (IRole role in BaseDataHubPrincipal.worker_GetRoles(this, allowUnauthenticated))
				{
					string key = role.Name;
					// Names compare case-insensitively, so when two roles are named "Admin" and
					// "admin" the first one returned keeps the slot and the later one is ignored.
					if (!m_DataHubRoles.ContainsKey(key)) m_DataHubRoles.TryAdd(key, role);
				}

				int cnt = m_DataHubRoles.Count;
			}
		}

		private void CacheWebRoles(string path, bool allowUnauthenticated)
		{
			if (!m_WebRoles.ContainsKey(path))
			{
				// The path's dictionary is added before it is filled, so a repeat call for the
				// same path finds the key and does not query again. TryAdd keeps the first role of
				// each name.
				m_WebRoles.TryAdd(path, new ConcurrentDictionary<string, IRole>(StringComparer.InvariantCultureIgnoreCase));
				foreach (IRole role in BaseDataHubPrincipal.worker_GetWebRoles(this, path, allowUnauthenticated))
				{
					m_WebRoles[path].TryAdd(role.Name, role);
				}
			}
		}

		#endregion

		#region IDataHubPrincipal implementation ==============================================================================

		/// <summary>
		/// Concatenates the DataHub, Data and Web permissions in that order without removing
		/// overlaps between them. The Web part covers only the path that the parameterless
		/// GetWebPermissions uses.
		/// </summary>
		public IPermission[] GetAllPermissions(bool allowUnauthenticated = false)
		{
			List<IPermission> permissions = new List<IPermission>();
			permissions.AddRange(this.GetDataHubPermissions(allowUnauthenticated));

			permissions.AddRange(this.GetDataPermissions(allowUnauthenticated));

			permissions.AddRange(this.GetWebPermissions(allowUnauthenticated));

			return permissions.ToArray();
		}

		public IPermission[] GetDataHubPermissions(bool allowUnauthenticated = false)
		{
			// Fills the cache first and then applies the gate. ToArray returns a snapshot, so
			// callers cannot change the cached list.
			CacheDataHubPermissions(allowUnauthenticated);

			// The gate is checked on every call. An identity that is not authenticated gets an
			// empty array when allowUnauthenticated is false, even if an earlier call with true
			// left the cache filled.
			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				Permission[] permissions = m_DataHubPermissions.ToArray<Permission>();
				return permissions;
			}
			else
			{
				return new Permission[] { };
			}
		}

		public IPermission GetDataHubPermission(string permissionName, bool allowUnauthenticated = false)
		{
			CacheDataHubPermissions(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				// A name containing ':' is compared with the whole CategoryPermissionString; any
				// other name is compared with Name. Both comparisons ignore case, and the first
				// match in query order wins.
				if (permissionName.Contains(":"))
				{
					return m_DataHubPermissions.ToArray().Where(p => p.CategoryPermissionString.Equals(permissionName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
				}
				else
				{
					return m_DataHubPermissions.ToArray().Where(p => p.Name.Equals(permissionName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
				}
			}
			else
			{
				return null;
			}
		}

		public IPermission GetDataHubPermission(Guid permissionId, bool allowUnauthenticated = false)
		{
			CacheDataHubPermissions(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				// Matches on Id only, so category and name play no part. If several entries share
				// the Id, the first in the list is returned.
				return m_DataHubPermissions.ToArray().Where(p => p.Id.Equals(permissionId)).FirstOrDefault();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns true only when the permission exists and its typed value is the boolean true. A
		/// missing permission, a non-boolean value such as a number, or false all give false.
		/// </summary>
		public bool HasDataHubPermission(string permissionName, bool allowUnauthenticated = false)
		{
			CacheDataHubPermissions(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				IPermission permission = GetDataHubPermission(permissionName, allowUnauthenticated);
				if (permission != null && permission.ValueAsDataType is bool)
				{
					return (bool)permission.ValueAsDataType;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same rule as the name overload; the lookup is by Id through GetDataHubPermission(Guid).
		/// </summary>
		public bool HasDataHubPermission(Guid permissionId, bool allowUnauthenticated = false)
		{
			CacheDataHubPermissions(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				IPermission permission = GetDataHubPermission(permissionId, allowUnauthenticated);
				if (permission != null && permission.ValueAsDataType is bool)
				{
					return (bool)permission.ValueAsDataType;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		public void AssertPermission(string permissionName)
		{
			// Calls HasDataHubPermission with its default allowUnauthenticated=false, so an
			// identity that is not authenticated always fails this assertion.
			if (!HasDataHubPermission(permissionName))
			{
				throw new PermissionException(string.Format("Not authorized. Missing permission: {0}.", permissionName));
			}
		}

		public void AssertPermission(Guid permissionId)
		{
			if (!HasDataHubPermission(permissionId))
			{
				throw new PermissionException(string.Format("Not authorized. Missing permission: {0}.", permissionId));
			}
		}

		public void AssertAnyPermission(params string[] permissionNames)
		{
			// Returns at the first permission that is granted. Otherwise the message lists every
			// name checked: ("A","B") with neither held gives "A, B". An empty argument list
			// throws with an empty list in the message.
			StringBuilder permissionList = new StringBuilder();
			foreach (string permissionName in permissionNames)
			{
				if (HasDataHubPermission(permissionName)) return;
				permissionList.Append(permissionList.Length == 0 ? permissionName : (", " + permissionName));
			}
			throw new PermissionException(string.Format("Not authorized. One of the following permissions is required: {0}.", permissionList.ToString()));
		}

		public void AssertAnyPermission(params Guid[] permissionIds)
		{
			// Same as the name overload, with Guids written in their default string form.
			StringBuilder permissionList = new StringBuilder();
			foreach (Guid permissionId in permissionIds)
			{
				if (HasDataHubPermission(permissionId)) return;
				permissionList.Append(permissionList.Length == 0 ? permissionId.ToString() : (", " + permissionId.ToString()));
			}
			throw new PermissionException(string.Format("Not authorized. One of the following permissions is required: {0}.", permissionList.ToString()));
		}

		public void AssertAllPermissions(params string[] permissionNames)
		{
			// Throws at the first missing permission and names only that one. An empty argument
			// list passes without any check.
			foreach (string permissionName in permissionNames)
			{
				if (!HasDataHubPermission(permissionName))
				{
					throw new PermissionException(string.Format("Not authorized. Missing permission: {0}.", permissionName));
				}
			}
		}

		public void AssertAllPermissions(params Guid[] permissionIds)
		{
			// Guid form of AssertAllPermissions: it stops at the first missing Id, and an empty
			// argument list passes.
			foreach (Guid permissionId in permissionIds)
			{
				if (!HasDataHubPermission(permissionId))
				{
					throw new PermissionException(string.Format("Not authorized. Missing permission: {0}.", permissionId));
				}
			}
		}

		/// <summary>
		/// Asserts that the principal has permission to access another organization based on the organization name specified.
		/// This will allow the specific organization identified, or the principal's organization if null. If null should
		/// require permission as well, then pass true to the nullRequiresPermission parameter.
		/// Currently the only reason for having permission to reference another organization is to perform security administration.
		/// </summary>
		public void AssertPermissionToReferenceOrganization(string referencedOrganizationName, bool nullRequiresPermission)
		{
			// Trace with own organization "North": "north" matches because the comparison ignores
			// case, so no check is made. "South" requires AccessAllOrganizations. A null or empty
			// name requires it only when nullRequiresPermission is true.
			if ((!string.IsNullOrEmpty(referencedOrganizationName) && !referencedOrganizationName.Equals(this.Identity.OrganizationName, StringComparison.InvariantCultureIgnoreCase)) || (string.IsNullOrEmpty(referencedOrganizationName) && nullRequiresPermission))
			{
				if (!HasDataHubPermission("AccessAllOrganizations"))
				{
					throw new PermissionException("Unable to access Security Admin functions. Not authorized to access other organizations.");
				}
			}
		}

		public bool CanAssignAllPermissions(IEnumerable<Guid> permissionIds, out string missingPermission)
		{
			// The out value is reset up front, so it is null whenever true is returned, including
			// for an empty sequence.
			missingPermission = null;
			foreach (Guid permissionId in permissionIds)
			{
				if (!this.CanAssignPermission(permissionId))
				{
					// Only the first Id that cannot be assigned is reported; the rest are not
					// checked.
					missingPermission = permissionId.ToString();
					return false;
				}
			}
			return true;
		}

		public bool CanAssignPermission(Guid permissionId)
		{
			// A principal can assign only the permissions it holds itself as a boolean-true
			// DataHub permission.
			return this.HasDataHubPermission(permissionId);
		}
		#endregion

		#region IDataHubRolePrincipal implementation ==========================================================================

		public IRole[] GetAllRoles(bool allowUnauthenticated = false)
		{
			List<IRole> roles = new List<IRole>();
			// Returns the DataHub roles copied into a new array.
			roles.AddRange(this.GetRoles(allowUnauthenticated));
			return roles.ToArray();
		}

		public IRole[] GetRoles(bool allowUnauthenticated = false)
		{
			// Fills the role cache before the gate, as the permission getters do. The roles are
			// loaded even when the gate then returns an empty array.
			CacheDataHubRoles(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				// Copies the dictionary values, so callers cannot change the cache. The order
				// follows the dictionary's enumeration and is not sorted.
				var roles = new List<IRole>(m_DataHubRoles.Values);
				return roles.ToArray();
			}
			else
			{
				return new IRole[] { };
			}
		}

		public IRole GetRole(string role, bool allowUnauthenticated = false)
		{
			CacheDataHubRoles(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				// The lookup ignores case because of the dictionary's comparer, so "admin" finds a
				// role stored as "Admin".
				if (!m_DataHubRoles.ContainsKey(role))
				{
					return null;
				}
				else
				{
					return m_DataHubRoles[role];
				}
			}
			else
			{
				return null;
			}
		}

		public bool IsInRole(string role)
		{
			// A call with one argument binds to this overload and checks with
			// allowUnauthenticated=false.
			return this.GetRole(role) != null;
		}

		public bool IsInRole(string role, bool allowUnauthenticated = false)
		{
			return this.GetRole(role, allowUnauthenticated) != null;
		}

		public IRole[] GetApplicationRoles(bool allowUnauthenticated = false)
		{
			return worker_GetApplicationRoles(this, allowUnauthenticated);
		}

		public IRole GetApplicationRole(string organizationName, string role, bool allowUnauthenticated = false)
		{
			return null;
		}

		public IRole GetApplicationRole(string role, bool allowUnauthenticated = false)
		{
			return this.GetApplicationRole(this.Identity.OrganizationName, role, allowUnauthenticated);
		}

		public bool IsInApplicationRole(string organizationName, string role, bool allowUnauthenticated = false)
		{
			return this.GetApplicationRole(organizationName, role, allowUnauthenticated) != null;
		}

		public bool IsInApplicationRole(string role, bool allowUnauthenticated = false)
		{
			return this.IsInApplicationRole(this.Identity.OrganizationName, role, allowUnauthenticated);
		}

		#endregion

		#region IDataHubDataPermissionsPrincipal implementation ===============================================================

		public IPermission[] GetDataPermissions(bool allowUnauthenticated = false)
		{
			// Same fill-then-gate pattern as GetDataHubPermissions, over the "Data" list.
			CacheDataPermissions(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				Permission[] permissions = m_DataPermissions.ToArray<Permission>();
				return permissions;
			}
			else
			{
				return new Permission[] { };
			}
		}

		/// <summary>
		/// Returns permissions for the closest matching DataDomain ("closest" = most exact match)
		/// </summary>
		/// <param name="domain">Data domain that is to be checked.</param>
		/// <param name="allowUnauthenticated"></param>
		public IPermission[] GetDataPermissions(string domain, bool allowUnauthenticated = false)
		{
			CacheDataPermissions(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				// First, filter out all non-matching permissions, then order by length of DataDomain (for closeness of match /
				// most precise match).
				Permission[] permissions = m_DataPermissions.ToArray()
					.Where(p => ((!p.UsePatternMatch && p.DataDomain.Equals(domain, StringComparison.Ordinal)) || (p.UsePatternMatch && new Regex("^" + p.DataDomain.Replace("*", ".*")).IsMatch(domain))))
					.OrderByDescending(p => p.DataDomain.Length).ToArray();

				return permissions;
			}
			else
			{
				return new Permission[] { };
			}
		}

		/// <summary>
		/// Returns permissions for the closest matching DataDomain ("closest" = most exact match)
		/// </summary>
		/// <param name="domain">Data domain that is to be checked.</param>
		/// <param name="permissionName"></param>
		/// <param name="allowUnauthenticated"></param>
		public IPermission GetDataPermission(string domain, string permissionName, bool allowUnauthenticated = false)
		{
			CacheDataPermissions(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				// First, filter out all non-matching permissions, then order by length of DataDomain (for closeness of match /
				// most precise match), and then only take the first element of DataDomain.
				Permission permission = m_DataPermissions.ToArray()
					.Where(p => p.Name.Equals(permissionName, StringComparison.InvariantCultureIgnoreCase) && ((!p.UsePatternMatch && p.DataDomain.Equals(domain, StringComparison.Ordinal)) || (p.UsePatternMatch && new Regex("^" + p.DataDomain.Replace("*", ".*")).IsMatch(domain))))
					.OrderByDescending(p => p.DataDomain.Length).FirstOrDefault();

				return permission;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns permissions for the closest matching DataDomain ("closest" = most exact match)
		/// </summary>
		/// <param name="domain">Data domain that is to be checked.</param>
		/// <param name="permissionId"></param>
		/// <param name="allowUnauthenticated"></param>
		public IPermission GetDataPermission(string domain, Guid permissionId, bool allowUnauthenticated = false)
		{
			CacheDataPermissions(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				// First, filter out all non-matching permissions, then order by length of DataDomain (for closeness of match /
				// most precise match), and then only take the first element of DataDomain.
				Permission permission = m_DataPermissions.ToArray()
					.Where(p => p.Id.Equals(permissionId) && ((!p.UsePatternMatch && p.DataDomain.Equals(domain, StringComparison.Ordinal)) || (p.UsePatternMatch && new Regex("^" + p.DataDomain.Replace("*", ".*")).IsMatch(domain))))
					.OrderByDescending(p => p.DataDomain.Length).FirstOrDefault();

				return permission;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Evals to true if the principal has the specified permission name for the specified domain.
		/// </summary>
		public bool HasDataPermission(string domain, string permissionName, bool allowUnauthenticated = false)
		{
			// Boolean rule as for DataHub permissions: only a matched permission whose typed value
			// is the boolean true grants access.
			CacheDataPermissions(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				IPermission permission = GetDataPermission(domain, permissionName, allowUnauthenticated);
				if (permission != null && permission.ValueAsDataType is bool)
				{
					return (bool)permission.ValueAsDataType;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Evals to true if the principal has the specified permission id for the specified domain.
		/// </summary>
		public bool HasDataPermission(string domain, Guid permissionId, bool allowUnauthenticated = false)
		{
			// Same boolean rule, with the permission looked up by Id for the domain.
			CacheDataPermissions(allowUnauthenticated);

			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				IPermission permission = GetDataPermission(domain, permissionId, allowUnauthenticated);
				if (permission != null && permission.ValueAsDataType is bool)
				{
					return (bool)permission.ValueAsDataType;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Asserts that the principal has the specified permission name for the specified domain.
		/// </summary>
		public void AssertDataPermission(string domain, string permissionName)
		{
			// Uses the default allowUnauthenticated=false. The domain appears in the message so
			// the failing scope can be seen.
			if (!HasDataPermission(domain, permissionName))
			{
				throw new PermissionException(string.Format("Not authorized for domain '{0}'. Missing data permission: {1}.", domain, permissionName));
			}
		}

		/// <summary>
		/// Asserts that the principal has the specified permission id for the specified domain.
		/// </summary>
		public void AssertDataPermission(string domain, Guid permissionId)
		{
			// Same as the name overload, with the Id in the message.
			if (!HasDataPermission(domain, permissionId))
			{
				throw new PermissionException(string.Format("Not authorized for domain '{0}'. Missing data permission: {1}.", domain, permissionId));
			}
		}

		/// <summary>
		/// Asserts that the principal as any of the specified permission names for the specified domain.
		/// </summary>
		public void AssertAnyDataPermission(string domain, params string[] permissionNames)
		{
			StringBuilder permissionList = new StringBuilder();
			foreach (string permissionName in permissionNames)
			{
				// Stops at the first permission granted for the domain. An empty argument list
				// throws with an empty list in the message.
				if (HasDataPermission(domain, permissionName)) return;
				permissionList.Append(permissionList.Length == 0 ? permissionName : (", " + permissionName));
			}
			throw new PermissionException(string.Format("Not authorized for domain '{0}'. One of the following data permissions is required: {1}.", domain, permissionList.ToString()));
		}

		/// <summary>
		/// Asserts that the principal as any of the specified permission ids for the specified domain.
		/// </summary>
		public void AssertAnyDataPermission(string domain, params Guid[] permissionIds)
		{
			StringBuilder permissionList = new StringBuilder();
			foreach (Guid permissionId in permissionIds)
			{
				// Guid form: it returns at the first Id granted for the domain, and otherwise
				// lists every Id it checked.
				if (HasDataPermission(domain, permissionId)) return;
				permissionList.Append(permissionList.Length == 0 ? permissionId.ToString() : (", " + permissionId.ToString()));
			}
			throw new PermissionException(string.Format("Not authorized for domain '{0}'. One of the following data permissions is required: {1}.", domain, permissionList.ToString()));
		}

		/// <summary>
		/// Asserts that the principal as all of the specified permission names for the specified domain.
		/// </summary>
		public void AssertAllDataPermissions(string domain, params string[] permissions)
		{
			foreach (string permissionName in permissions)
			{
				// Throws at the first permission missing for the domain. An empty argument list
				// passes.
				if (!HasDataPermission(domain, permissionName))
				{
					throw new PermissionException(string.Format("Not authorized for domain '{0}'. Missing permission: {1}.", domain, permissionName));
				}
			}
		}

		/// <summary>
		/// Asserts that the principal as all of the specified permission ids for the specified domain.
		/// </summary>
		public void AssertAllDataPermissions(string domain, params Guid[] permissionIds)
		{
			foreach (Guid permissionId in permissionIds)
			{
				// Guid form: it throws at the first Id missing for the domain and passes when no
				// Ids are given.
				if (!HasDataPermission(domain, permissionId))
				{
					throw new PermissionException(string.Format("Not authorized for domain '{0}'. Missing permission: {1}.", domain, permissionId));
				}
			}
		}

        #endregion

        #region IDataHubWebPermissionsPrincipal implementation ================================================================

        public bool IsAuthorizedForWebPath(string path, bool allowUnauthenticated = false)
		{
			// The raw path is used without cleaning, so two spellings of the same folder that
			// differ in more than letter case get separate memo entries.
			string key = path + "|" + allowUnauthenticated;
			if (!m_IsAuthorizedForWebPath.ContainsKey(key))
			{
				// The result of Permission.IsAuthorizedForWebPath is computed once per key and
				// kept until ClearPermissionCache.
				m_IsAuthorizedForWebPath.TryAdd(key, Permission.IsAuthorizedForWebPath(this, path, allowUnauthenticated));
			}
			return m_IsAuthorizedForWebPath[key];
		}

		public IRole[] GetWebRoles(bool allowUnauthenticated = false)
		{
			return new IRole[] { };
		}

		public IRole[] GetWebRoles(string path, bool allowUnauthenticated = false)
		{
			return BaseDataHubPrincipal.worker_GetWebRoles(this, path, allowUnauthenticated);
		}

		public IRole GetWebRole(string path, string role, bool allowUnauthenticated = false)
		{
			return null;
		}

		public bool IsInWebRole(string path, string role, bool allowUnauthenticated = false)
		{
			return this.GetWebRole(path, role, allowUnauthenticated) != null;
		}

		public IPermission[] GetWebPermissions(bool allowUnauthenticated = false)
		{
			// The key list holds a single entry: the web path that PathHelper derives from the
			// file-system root "\".
			List<string> keys = new List<string> { PathHelper.GetWebPathFromFilePath(@"\") };

			List<Permission> permissions = new List<Permission>();
			// Sorting and Distinct apply to that list; each path's permissions are appended in
			// turn, cast back to Permission.
			keys.OrderBy(p => p).Distinct().ToList().ForEach(path =>
			{ 
				GetWebPermissions(path, allowUnauthenticated).ToList().ForEach(p => permissions.Add(p as Permission));
			} );

			return permissions.ToArray();
		}

		public IPermission[] GetWebPermissions(string path, bool allowUnauthenticated = false)
		{
			// Cleaning before the cache call makes the key match the one CacheWebPermissions
			// stores, so "/a" and its other spellings share one entry.
			path = PathHelper.CleanWebPath(path);

			CacheWebPermissions(path, allowUnauthenticated);

			// The authentication test comes first. When CacheWebPermissions returned early without
			// adding the path, the indexer is never reached; indexing a missing key in a
			// ConcurrentDictionary throws KeyNotFoundException.
			if ((this.Identity.IsAuthenticated || allowUnauthenticated) && (m_WebPermissions[path] != null))
			{
				// Returns a snapshot array, so callers cannot change the cached per-path list.
				Permission[] permissions = m_WebPermissions[path].ToArray<Permission>();
				return permissions;
			}
			else
			{
				return new Permission[] { };
			}
		}

		public IPermission GetWebPermission(string path, string permissionName, bool allowUnauthenticated = false)
		{
			// Same cleaning and fill as GetWebPermissions, so the lookup below reads the per-path
			// copies.
			path = PathHelper.CleanWebPath(path);

			CacheWebPermissions(path, allowUnauthenticated);

			if ((this.Identity.IsAuthenticated || allowUnauthenticated) && (m_WebPermissions[path] != null))
			{
				// The name is compared ignoring case, and the first match in list order is
				// returned.
				return m_WebPermissions[path].Where(p => p.Name.Equals(permissionName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Paths with a file extension that have already been checked, so the disk lookup and any
		/// warning happen once per distinct path for each principal. Contains on the bag is a
		/// linear scan with case-insensitive comparison.
		/// </summary>
		private ConcurrentBag<string> m_QuestionablePathsPassedToHasWebPermission = new ConcurrentBag<string>();

		public bool HasWebPermission(string path, string permissionName, bool allowUnauthenticated = false)
		{
			path = PathHelper.CleanWebPath(path);
			// A cleaned path with an extension may name a file rather than a folder. FileInfo
			// resolves it as a file-system path, and only a path that exists as a file produces a
			// warning.
			if (string.IsNullOrEmpty(Path.GetExtension(path)) == false)
			{
				if (!m_QuestionablePathsPassedToHasWebPermission.Contains(path, StringComparer.InvariantCultureIgnoreCase))
				{
					// The path is recorded before the check, so a later call with the same path
					// skips the file lookup whether or not a warning was logged.
					m_QuestionablePathsPassedToHasWebPermission.Add(path);

					// First, see if it's a file.
					FileInfo fi = new FileInfo(path);
					if (fi.Exists)
					{
						string message = string.Format("{0} check for {1}: path does not reference a folder ('{2}').", "HasWebPermission", this.Identity.FullUserName, path);
						SecurityManager.LogMessage(LogLevel.Warning, message, true);
					}
				}
			}

			CacheWebPermissions(path, allowUnauthenticated);

			// Boolean rule as elsewhere: only a permission whose typed value is the boolean true
			// grants access. A missing permission or a non-boolean value gives false.
			if (this.Identity.IsAuthenticated || allowUnauthenticated)
			{
				IPermission permission = GetWebPermission(path, permissionName, allowUnauthenticated);
				if (permission != null && permission.ValueAsDataType is bool)
				{
					return (bool)permission.ValueAsDataType;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// This method is used to assert whether a principal has the specified web permission for the specified path -
		/// since an actual http query from a browser uses a url web path, the path passed in must be a url path...
		/// </summary>
		public void AssertWebPermission(string path, string permissionName)
		{
			// The path is passed unchanged. HasWebPermission cleans it, but the exception message
			// shows the path as the caller gave it.
			if (!HasWebPermission(path, permissionName))
			{
				throw new PermissionException(string.Format("Not authorized for path '{0}'. Missing web permission: {1}.", path, permissionName));
			}
		}

		public void AssertAnyWebPermission(string path, params string[] permissionNames)
		{
			StringBuilder permissionList = new StringBuilder();
			foreach (string permissionName in permissionNames)
			{
				// Returns at the first web permission granted for the path. An empty argument list
				// throws with an empty list in the message.
				if (HasWebPermission(path, permissionName)) return;
				permissionList.Append(permissionList.Length == 0 ? permissionName : (", " + permissionName));
			}
			throw new PermissionException(string.Format("Not authorized for path '{0}'. One of the following web permissions is required: {1}.", path, permissionList.ToString()));
		}

		public void AssertAllWebPermissions(string path, params string[] permissionNames)
		{
			foreach (string permissionName in permissionNames)
			{
				// Throws at the first missing web permission. An empty argument list passes.
				if (!HasWebPermission(path, permissionName))
				{
					throw new PermissionException(string.Format("Not authorized for path '{0}'. Missing web permission: {1}.", path, permissionName));
				}
			}
		}

		#endregion

		#region Implementation of permission calls through the data operator ==================================================

		/// <summary>
		/// Since this method is static and is used for all types of principals (DataHub, DataHubApplication, DataHubXmlApplication),
		/// is it safe to reference static data - for example static permission type strings? In this context, we feel it is
		/// safe to do so...
		/// </summary>
		private static List<Permission> worker_GetPermissions(IDataHubPrincipal principal, bool allowUnauthenticated, string permissionType)
		{
			// The caller is considered authenticated if either the [allowUnauthenticated] parameter was set to true, or
			// [principal.MustBeAuthenticated] is set to false (and [allowUnauthenticated] was not explicitly specified
			// as false - hence the &= syntax). See comment on [principal.MustBeAuthenticated] property definition for
			// more details on the meaning and use of this property.
			allowUnauthenticated &= !principal.MustBeAuthenticated;

			// Trace: with MustBeAuthenticated true, an identity that is not authenticated gets an
			// empty list even when the caller passed true. With it false, passing true lets the
			// query run for an identity that is not authenticated.
			if (principal.Identity.IsAuthenticated || allowUnauthenticated)
			{
				#region Grab all permissions and separate into specific types of permissions

				List<Permission> permissions = new List<Permission>();

				IDataHubPrincipal tmpPrincipal = principal as BaseDataHubPrincipal;

				// Effective permissions are looked up only by the identity's UserName.
				var sqliteBasedPermissions = DataOperator.Selector.GetEffectivePermissionsByUserName(tmpPrincipal.Identity.UserName);

				// The converted list is filtered by ordinal, case-sensitive equality against the
				// type passed by the Cache callers ("DataHub", "Data" or "Web").
				List<Permission> permisionAfterConvert2Cloud =
					PermissionMapHelpers.ConvertSqliteToCloud(sqliteBasedPermissions)
					.Where(p => p.PermissionType == permissionType).ToList();

				permissions.AddRange(permisionAfterConvert2Cloud);

				#endregion

				#region Ensure total set of permissions has no duplicates

				// Here we are simply removing duplicates (in the case of multiple rows with the same ID).
				return permissions.Distinct().ToList();

				#endregion
			}
			else
			{
				// An empty list rather than null, so the callers' AddRange and TryAdd always get a
				// list.
				return new List<Permission>();
			}
		}

		/// <summary>
		/// Gets all roles available to the current user - based on plain role name.
		/// </summary>
		private static List<Role> worker_GetRoles(IDataHubPrincipal principal, bool allowUnauthenticated = false)
		{
			// Queried by UserName whatever the authentication state; GetRoles and GetRole apply
			// the authentication gate when the cache is read.
			return DataOperator.Selector.GetEffectiveRolesByUserName(principal.Identity.UserName);
		}

		private static IRole[] worker_GetApplicationRoles(IDataHubPrincipal principal, bool allowUnauthenticated = false)
		{
			return new IRole[] { };
		}

		private static IRole[] worker_GetWebRoles(IDataHubPrincipal principal, string path, bool allowUnauthenticated = false)
		{
			return new IRole[] { };
		}

		#endregion

		#region IUserProfile delegates to Identity ============================================================================

		string IUserProfile.UserName { get { return this.Identity.Name; } }

		string IUserProfile.FullUserName { get { return this.Identity.FullUserName; } }

		string IUserProfile.OrganizationName { get { return this.Identity.OrganizationName; } }

		string IUserProfile.OrganizationShortName { get { return this.Identity.OrganizationShortName; } }

		string IUserProfile.OrganizationDisplayName { get { return this.Identity.OrganizationDisplayName; } }

		string IUserProfile.FirstName { get { return this.Identity.FirstName; } }

		string IUserProfile.LastName { get { return this.Identity.LastName; } }

		/// <summary>
		/// Joins the two names with one space. string.Format writes a null argument as empty, so a
		/// null first name "X" last name gives " X".
		/// </summary>
		string IUserProfile.FullName { get { return string.Format("{0} {1}", this.Identity.FirstName, this.Identity.LastName); } }

		string IUserProfile.EmailAddress { get { return this.Identity.EmailAddress; } }

		bool IUserProfile.EmailAddressIsValidated { get { return this.Identity.EmailAddressIsValidated; } }

		string IUserProfile.AuthenticationProhibitedReason { get { return this.Identity.AuthenticationProhibitedReason; } }

		string IUserProfile.GetContentFolder( WebServerContentFolder contentFolder, WebServerFileContentType contentType )
		{
			// Folder resolution is delegated to PathHelper, which receives this principal.
			return Valrotia.DataHub.PathHelper.GetContentFolder((IDataHubPrincipal)this, contentFolder, contentType);
		}

		string IUserProfile.GetPersonalFolder(WebServerFileContentType contentType)
		{
			// Always asks PathHelper for the Http form of the personal folder.
			return Valrotia.DataHub.PathHelper.GetUserPersonalFolder( (IDataHubPrincipal)this, contentType, PathHelper.PathType.Http );
		}

		int IUserProfile.TotalLoginCount
		{
			get
			{
				// Queries the database on every read. A null result gives 0; otherwise LoginCount
				// is read from the first row.
				SQLiteResultSet sqliteUser = DataOperator.Selector.SelectUserByUserName(this.Identity.Name);
				return sqliteUser != null ? sqliteUser.GetColumnValue<int>(sqliteUser.Rows[0], "LoginCount") : 0;
			}
		}
		int IUserProfile.CurrentSessionCount
		{
			get
			{
				// HACK - there's not a way to get the current session count, so we'll have to implement something more complex than this...
				return 0;
			}
		}

		string IUserProfile.IpAddress
		{
			// A null address is reported as an empty string rather than null.
			get { return this.IpAddress != null ? this.IpAddress.ToString() : string.Empty; }
		}

		#endregion

		#region the big function that provides the client a serialized user profile

		UserProfile IUserProfile.GetSerializableUserProfile(bool fullProfileEvenIfNotAuthenticated, bool alwaysIncludeEmailAddress)
		{
			// Refresh the profile so that roles changed in the meantime are picked up.
			if (this.Identity is DataHubIdentity)
			{
				(this.Identity as DataHubIdentity).RefreshProfile();
			}
			// This is to trigger re-querying of DataHub Permissions for display to user - otherwise
			// IDataHubPrincipal.HasDataHubPermission returns false because it gets it from the cache produced at login time.. 
			// (server does not see new roles/permission that are assigned in the middle of their session).

			this.ClearPermissionCache();
			// Clearing both caches here is what makes GetDataHubPermissions(true),
			// GetDataPermissions(true) and GetRoles(true) below query again instead of returning
			// values cached earlier in the session.
			this.ClearRoleCache();

			// Decides whether personal details, data permissions, roles and most DataHub
			// permissions are included. It is true for an authenticated identity, or when the
			// caller asks for the full profile.
			bool reflectDetailsOfUser = this.Identity.IsAuthenticated || fullProfileEvenIfNotAuthenticated;

			UserProfile serializableUserProfile = new UserProfile();

			// Default values the same whether the user is authenticated or not...
			serializableUserProfile.Identity = this.Identity.FullUserName;
			serializableUserProfile.UserId = this.Identity.UserId;

			serializableUserProfile.Organization.Value = this.Identity.OrganizationName;
			// Each typed field gets a DataType name so the client knows how to validate the value;
			// the type is set even where the value is left unset.
			serializableUserProfile.Organization.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.NameNoSpaces.ToString();

			serializableUserProfile.OrganizationShortName.Value = this.Identity.OrganizationShortName;
			serializableUserProfile.OrganizationShortName.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.NameNoSpaces.ToString();

			serializableUserProfile.IsOrganizationSpecial = this.Identity.IsOrganizationSpecial;

			serializableUserProfile.UserName.Value = this.Identity.UserName;
			serializableUserProfile.UserName.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.NameNoSpaces.ToString();

			serializableUserProfile.FirstName.Value = this.Identity.FirstName;
			serializableUserProfile.FirstName.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.Name.ToString();

			serializableUserProfile.LastName.Value = this.Identity.LastName;
			serializableUserProfile.LastName.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.Name.ToString();

			// Always filled, with the Http path of the Media personal folder, whatever the
			// authentication state.
			serializableUserProfile.PersonalFolder = PathHelper.GetUserPersonalFolder(this, WebServerFileContentType.Media, PathHelper.PathType.Http);

			// IP Address is never known to the client authoritatively as to avoid impersonation...
			serializableUserProfile.IpAddress = this.IpAddress != null ? this.IpAddress.ToString() : string.Empty;

			serializableUserProfile.AuthenticationFactors = new List<AuthenticationFactor>();
			// Each authentication factor is reduced to its base instance through
			// CreateBaseInstance before it is added.
			this.Identity.AuthenticationFactors.ForEach(af => serializableUserProfile.AuthenticationFactors.Add(af.CreateBaseInstance()));

			serializableUserProfile.IsAuthenticated = this.Identity.IsAuthenticated;
			serializableUserProfile.AuthenticationProhibitedReason = this.Identity.AuthenticationProhibitedReason;
			serializableUserProfile.IsSpecial = this.Identity.IsSpecial;
			serializableUserProfile.IsLocked = this.Identity.IsLocked;

			serializableUserProfile.ExpiryDate = this.Identity.ExpiryDate;
			serializableUserProfile.LoginCount = this.Identity.LoginCount;
			serializableUserProfile.LastLogin = this.Identity.LastLogin;

			// Whether a password is set comes from the security database, not from the identity
			// object.
			serializableUserProfile.IsPasswordSet = SecurityDatabaseManager.IsCredentialEvidenceSet(this.Identity, "Password");
			serializableUserProfile.PasswordMustBeChanged = this.Identity.PasswordMustBeChanged;
			serializableUserProfile.PasswordCannotChange = this.Identity.PasswordCannotChange;
			serializableUserProfile.LastPasswordChange = this.Identity.LastPasswordChange;

			// The following values are reflected only if the user is authenticated, or if explicitly requested.
			if (reflectDetailsOfUser || alwaysIncludeEmailAddress)
			{
				// The email value is sent when details are included or when the caller passes
				// alwaysIncludeEmailAddress; the validation flags and dates below are always sent.
				serializableUserProfile.EmailAddress.Value = this.Identity.EmailAddress;
			}
			serializableUserProfile.EmailAddress.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.EmailAddress.ToString();
			serializableUserProfile.EmailAddressIsValidated = this.Identity.EmailAddressIsValidated;
			serializableUserProfile.EmailAddressValidationRequestDate = this.Identity.EmailAddressValidationRequestDate;
			serializableUserProfile.EmailAddressValidatedDate = this.Identity.EmailAddressValidatedDate;

			if (reflectDetailsOfUser)
			{
				// Address, phone and notes values are sent only when details are included. Their
				// DataType fields below are set either way, so the client still sees each field's
				// type.
				serializableUserProfile.Address1.Value = this.Identity.Address1;
				serializableUserProfile.Address2.Value = this.Identity.Address2;
				serializableUserProfile.City.Value = this.Identity.City;
				serializableUserProfile.Province.Value = this.Identity.Province;
				serializableUserProfile.PostalCode.Value = this.Identity.PostalCode;
				serializableUserProfile.Country.Value = this.Identity.Country;
				serializableUserProfile.Phone.Value = this.Identity.Phone;
				serializableUserProfile.Notes.Value = this.Identity.Notes;
			}
			serializableUserProfile.Address1.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.Text.ToString();
			serializableUserProfile.Address2.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.Text.ToString();
			serializableUserProfile.City.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.Name.ToString();
			serializableUserProfile.Province.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.Name.ToString();
			serializableUserProfile.PostalCode.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.PostalCode.ToString();
			serializableUserProfile.Country.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.Country.ToString();
			serializableUserProfile.Phone.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.Text.ToString();
			serializableUserProfile.Notes.DataType = SecurityDatabaseQueryInterface.TypedPropertyDataTypes.Text.ToString();

			serializableUserProfile.UserIpRuleIpPattern = this.UserIpRuleIpPattern;

			// Passes true so permissions load for an identity that is not authenticated. On a
			// MustBeAuthenticated principal the worker still returns nothing for such an identity,
			// so the list is empty.
			var initialDataHubPermissions = this.GetDataHubPermissions(true).ToList();

			foreach (IDataHubPermission dataHubPermission in initialDataHubPermissions)
			{
				// Connection, login restriction and application permissions are always reflected, so that the
				// login process goes smoothly; everything else only when the user details are reflected.
				if (reflectDetailsOfUser || dataHubPermission.Category.Equals("Connection", StringComparison.InvariantCultureIgnoreCase) ||
					dataHubPermission.Category.Equals("LoginRestrictions", StringComparison.InvariantCultureIgnoreCase) ||
					dataHubPermission.Category.Equals("Applications", StringComparison.InvariantCultureIgnoreCase))
				{
					// Only Category, Name and Value are copied; the Id is not sent to the client.
					Valrotia.DataHub.Serialization.DataHubPermission result = new Valrotia.DataHub.Serialization.DataHubPermission();
					result.Category = dataHubPermission.Category;
					result.Name = dataHubPermission.Name;
					result.Value = dataHubPermission.Value;
					serializableUserProfile.DataHubPermissions.Add(result);
				}
			}

			if (reflectDetailsOfUser)
			{
				// Sent only when details are included; each DataDomain goes out as DomainPattern,
				// together with name and value.
				foreach (IDataPermission dataPermission in this.GetDataPermissions(true))
				{
					Valrotia.DataHub.Serialization.DataPermission result = new Valrotia.DataHub.Serialization.DataPermission();
					result.DomainPattern = dataPermission.DataDomain;
					result.Name = dataPermission.Name;
					result.Value = dataPermission.Value;
					serializableUserProfile.DataPermissions.Add(result);
				}
			}

			// The flag is the inverse of the cloud configuration setting.
			serializableUserProfile.AreWebPermissionsPathIndependent = !ManagerAccessor.IsCloudConfiguration;

			if (reflectDetailsOfUser)
			{
				// Sent only when details are included; each role is sent as a group that carries
				// only its name.
				foreach (IRole role in this.GetRoles(true))
				{
					Valrotia.DataHub.Serialization.Group result = new Valrotia.DataHub.Serialization.Group();
					result.GroupName = role.Name;
					serializableUserProfile.Groups.Add(result);
				}
			}

			return serializableUserProfile;
		}

		void IUpdatableUserProfile.UpdateUserProfile(UserProfile userProfile)
		{
			/// Stubbed for now...
		}
		#endregion

		#region Equality Support --------------------------------------------------------------------------------------------

		/// <summary>
		/// Example with an authenticated, recognized identity "u1" in organization "North" and no
		/// address: "Identity: North/u1 (AccountType, IsR=True, IsA=True), MB=True, IP=".
		/// string.Format writes the null address as empty text.
		/// </summary>
		private string InstanceSignature
		{
			get
			{
				if (this.Identity == null)
				{
					return string.Format("Null Identity, MB={0}, IP={1}", this.MustBeAuthenticated, this.IpAddress);
				}
				else
				{
					return string.Format("Identity: {0}/{1} ({2}, IsR={3}, IsA={4}), MB={5}, IP={6}", this.Identity.OrganizationName, this.Identity.Name, this.Identity.AccountType, this.Identity.IsRecognized, this.Identity.IsAuthenticated, this.MustBeAuthenticated, this.IpAddress);
				}
			}
		}

		/// <summary>
		/// Principals are equal when their signatures match. The concrete type is not part of the
		/// signature, so two subclasses with the same identity fields, flag and address compare
		/// equal. An argument whose Identity is null never compares equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			BaseDataHubPrincipal other = obj as BaseDataHubPrincipal;
			return other == null ? false : (other.Identity == null ? false : this.InstanceSignature == other.InstanceSignature);
		}
		public override int GetHashCode()
		{
			// Uses the same signature as Equals, so principals that compare equal also have equal
			// hash codes.
			return this.InstanceSignature.GetHashCode();
		}
		public override string ToString()
		{
			return this.InstanceSignature;
		}

		#endregion

		private static DateTime m_CachedFunctionalPermissionTypesLastRefreshed = DateTime.MinValue;
	}
}
