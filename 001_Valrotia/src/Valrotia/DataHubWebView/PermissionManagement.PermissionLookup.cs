using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using Valrotia.DataHub.Serialization;
using Valrotia.DataHub.Security;
using Permission = Valrotia.DataHub.Serialization.Permission;

namespace Valrotia.DataHubWebView
{
	using System;

	/// <summary>
	///     This class is used to manage permissions
	/// </summary>
	public static partial class PermissionManagement
	{
		/// <summary>
		/// Returns null while the first permission set has not arrived, so callers see "no
		/// permission" rather than an error during startup.
		/// </summary>
		public static Permission GetPermission (PermissionType permissionType, string dataDomain, string webPath, string permissionName) {
			if (AwaitingInitialPermissions ()) {
				return null;
			}

			switch (permissionType) {
				case PermissionType.DataHub: {
						string key =Permission.GetKey (permissionType, dataDomain, webPath, permissionName);
						if (m_AllPermissions.ContainsKey (key)) {
							return m_AllPermissions [key];
						}
						else {
							return null;
						}
					}

				case PermissionType.Data: {
						if (string.IsNullOrEmpty (dataDomain)) {
							return null;
						}

						string key =Permission.GetKey (permissionType, dataDomain, webPath, permissionName);
						if (m_AllPermissions.ContainsKey (key)) {
							return m_AllPermissions [key];
						}

						foreach (Permission permission in m_AllPermissions.Values) {
							// Exact key lookup failed, so each stored data domain is treated as a
							// pattern where "*" matches any run of characters, ignoring case. The
							// pattern is anchored at the start of the domain, as the hub matches it,
							// so "Plant*" does not match "OldPlant1". The first match in dictionary
							// order wins.
							if (permission.PermissionTypeAsEnum == PermissionType.Data && permission.Name == permissionName && new Regex ("^" + permission.DataDomain.Replace ("*", ".*"), RegexOptions.Singleline | RegexOptions.IgnoreCase).IsMatch(dataDomain)) {
								return permission;
							}
						}

						return null;
					}

				case PermissionType.Web: {
						if (string.IsNullOrEmpty (webPath)) {
							// With no path given, the current permission context is used, falling
							// back to the "My" literal, which resolves to the user's personal
							// folder.
							webPath = GetDefaultWebPath ();
							if (webPath == null) {
								return null;
							}
						}

						// The lookup key uses the nearest folder that actually holds web
						// permissions, not the requested path itself.
						string parentSecurityContext = GetInheritedParentWebPermissionContext (webPath);
						string key =Permission.GetKey (permissionType, dataDomain, parentSecurityContext, permissionName);
						if (m_AllPermissions.ContainsKey (key)) {
							return m_AllPermissions [key];
						}

						return null;
					}

				default:
					return null;
			}
		}

		private static string GetDefaultWebPath () {
			// May return null when no user profile is loaded yet.
			return GetWebPathFromWebPathLiteral (string.IsNullOrEmpty (m_CurrentPermissionContext) ? "My" : m_CurrentPermissionContext);
		}

		internal static string GetWebPathFromWebPathLiteral (string webPath) {
			// "My" and "Shared" are literals standing for the personal and organization folders;
			// any other value is already a path (and null, with no profile yet, stays null).
			if (string.Equals (webPath, "My")) {
				if (UserProfile != null) {
					return UserProfile.PersonalFolder;
				}
				else {
					return null;
				}
			}
			else if (string.Equals (webPath, "Shared")) {
				if (UserProfile != null) {
					return string.Format ("/Content/Organizations/{0}", UserProfile.Organization.Value);
				}
				else {
					return null;
				}
			}
			else {
				return webPath;
			}
		}

		public static string[] GetMatchingPermissions (string permissionNameFilter) {
			List<string> matchingPermissionKeys = new List<string> ();
			foreach (Permission permission in m_AllPermissions.Values) {
				// Plain substring match on the name, case-sensitive; an empty filter matches every
				// permission.
				if (permission.Name.Contains (permissionNameFilter)) {
					matchingPermissionKeys.Add (permission.Key);
				}
			}
			return matchingPermissionKeys.ToArray ();
		}

		public static void SetInheritedWebPermissionContext (string webPath) {
			if (!m_PermissionContextsThatInheritPermissions.ContainsKey (webPath)) {
				m_PermissionContextsThatInheritPermissions.Add (webPath, true);
			}
		}

		public static void ClearInheritedWebPermissionContext (string webPath) {
			if (m_PermissionContextsThatInheritPermissions.ContainsKey (webPath)) {
				m_PermissionContextsThatInheritPermissions.Remove (webPath);
			}
		}

		private static bool DoesWebPermissionContextExist (string webPath) {
			if (AwaitingInitialPermissions ()) {
				return false;
			}

			return m_AllPermissions.Values.Where (p => p.PermissionTypeAsEnum == PermissionType.Web && p.WebPath.Equals (webPath) ).Any ();
		}

		private static bool DoesWebPermissionContextInheritPermissions (string webPath) {
			if (AwaitingInitialPermissions ()) {
				return false;
			}

			// Every folder consults the stored flags; a folder without a flag does not inherit.
			if (m_PermissionContextsThatInheritPermissions.ContainsKey (webPath)) {
				return m_PermissionContextsThatInheritPermissions[webPath];
			}
			else {
				return false;
			}
		}

		private static string GetInheritedParentWebPermissionContext (string webPath) {
			return GetInheritedParentWebPermissionContext_worker (webPath, false);
		}

		/// <summary>
		/// Walks up one path segment at a time. After the first step the inherit check is bypassed,
		/// so the climb continues until a folder with web permissions or the root is reached. For
		/// example, "/a/b/c" tries "/a/b", then "/a", then "/".
		/// </summary>
		private static string GetInheritedParentWebPermissionContext_worker (string webPath, bool bypassFlagCheck) {
			if (DoesWebPermissionContextExist (webPath)) {
				return webPath;
			}
			else if (bypassFlagCheck || DoesWebPermissionContextInheritPermissions (webPath)) {
				if (webPath == "/") {
					return webPath;
				}
				string parentWebPath;
				if (webPath.Contains ("/")) {
					parentWebPath = webPath.Substring (0, webPath.LastIndexOf ("/"));
				}
				else {
					parentWebPath = "/";
				}
				// A path such as "/a" yields an empty parent, which is treated as the root.
				if (string.IsNullOrEmpty (parentWebPath)) {
					parentWebPath = "/";
				}
				return GetInheritedParentWebPermissionContext_worker (parentWebPath, true);
			}
			else {
				// The path is returned unchanged when it neither holds permissions nor inherits,
				// so the key lookup will usually find nothing.
				return webPath;
			}
		}

		/// <summary>
		///     Event arguments which get passed to listeners whenever the permissions
		///     change in any way.
		/// </summary>
		public class PermissionsEventArgs : EventArgs
		{
			/// <summary>
			///     Constructor that assigns things
			/// </summary>
			/// <param name="changedPermissions"></param>
			/// <param name="countBefore"></param>
			/// <param name="countAfter"></param>
			/// <param name="error"></param>
			public PermissionsEventArgs (List<Permission> changedPermissions, int countBefore, int countAfter, Exception error) {
				this.ChangedPermissions = changedPermissions;
				this.CountBefore = countBefore;
				this.CountAfter = countAfter;
				this.Error = error;
			}

			/// <summary>
			///     List of pedmissions which changed
			/// </summary>
			public List<Permission> ChangedPermissions;

			/// <summary>
			///     Count of permissions before the change
			/// </summary>
			public int CountBefore;

			/// <summary>
			///     Count of permissions after the change
			/// </summary>
			public int CountAfter;

			/// <summary>
			///     If there was an error gettin the permissions, then here's that exception
			/// </summary>
			public Exception Error;
		}
	}
}
