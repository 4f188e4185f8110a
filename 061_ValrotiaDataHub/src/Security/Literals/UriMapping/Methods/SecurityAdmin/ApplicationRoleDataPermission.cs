namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
	/// <summary>
	/// Methods for managing associations between application roles and data permissions. Each
	/// association is keyed by an Application Role Id and a Data Permission Id pair, and that pair
	/// must be unique among the stored rows.
	/// </summary>
	public static class ApplicationRoleDataPermission {
		/// <summary>
		/// Takes a required Application Role Id string query parameter.
		/// 
		/// Returns IExtendedApplicationRoleDataPermissionInfo[], an array of
		/// IExtendedApplicationRoleDataPermissionInfo objects for all associations (between data
		/// permissions and the specified application role) that are accessible (in the Data
		/// Context of the application server) to the current principal's organization.
		/// </summary>
		public const string GetApplicationRolesDataPermissions = "getapplicationrolesdatapermissions";

		/// <summary>
		/// Takes a required Application Role Id string query parameter.
		/// 
		/// Takes an optional string filter query parameter used to filter the result set.
		/// 
		/// Returns IExtendedApplicationRoleDataPermissionInfo[], an array of
		/// IExtendedApplicationRoleDataPermissionInfo objects for all associations (between data
		/// permissions and the specified application role) that are accessible (in the Data
		/// Context of the application server) to the current principal's organization. 
		/// </summary>
		public const string GetApplicationRolesDataPermissions_Candidates = "getapplicationrolesdatapermissions_candidates";

		/// <summary>
		/// Takes a required Application Role Id string query parameter.
		/// 
		/// Accepts an Array of Data Permission Id strings applicable to the specified Application
		/// Role.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ChangeApplicationRolesDataPermissions = "changeapplicationrolesdatapermissions";

		/// <summary>
		/// Takes required Application Role Id and Data Permission Id string query parameters.
		/// 
		/// Returns IExtendedApplicationRoleDataPermissionInfo; an object representing an
		/// association between the specified Application Role and Data Permission, among those
		/// that are accessible (in the Data Context of the application server) to the current
		/// principal's organization.
		/// </summary>
		public const string GetApplicationRoleDataPermission = "getapplicationroledatapermission";

		/// <summary>
		/// Takes required Application Role Id and Data Permission Id string query parameters.
		/// 
		/// Accepts an ApplicationRoleDataPermission object representing an association to be
		/// added as a new row to the ApplicationRoleDataPermission table.
		/// 
		/// The ApplicationId and DataPermissionId relation must be unique within the set of all
		/// existing rows and must refer to existing ApplicationRole and DataPermissions.
		/// 
		/// Returns nothing.
		/// </summary>
		public const string AddApplicationRoleDataPermission = "addapplicationroledatapermission";

		/// <summary>
		/// Takes required Application Role Id and Data Permission Id string query parameters, and
		/// removes the specified ApplicationRoleDataPermission. The queried ApplicationRoleId and
		/// DataPermissionId pair should not be mapped into any other container in the preset
		/// collection of stored application role-data domain map directories.
		/// 
		/// Returns nothing. If the specified container refers to a ApplicationRoleDataPermission
		/// that cannot be removed, or does not exist, an exception is generated and its error
		/// message returned in the response for this request.
		/// </summary>
		public const string RemoveApplicationRoleDataPermission = "removeapplicationroledatapermission";

		/// <summary>
		/// Takes an Application Role Id string query parameter.
		/// 
		/// Removes all the ApplicationRoleDataPermission objects associated with the specified
		/// Application Role Id.
		/// 
		/// Returns nothing.
		/// </summary>
		public const string RemoveApplicationRolesDataPermissions = "removeapplicationrolesdatapermissions";
	}
}
