namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
	/// <summary>
	/// Methods for managing associations between groups and application roles. Each association is
	/// keyed by a Group Id and an Application Role Id pair, which must be unique and must refer to
	/// an existing group and an existing role.
	/// </summary>
	public static class GroupApplicationRole {
		/// <summary>
		/// Takes a required Group Id string query parameter.
		/// 
		/// Returns IExtendedGroupApplicationRoleInfo[], an array of IExtendedGroupApplicationRoleInfo
		/// objects for all associations (between application roles and the specified group) that are
		/// accessible (in the Data Context of the application server) to the current principal's
		/// organization.
		/// </summary>
		public const string GetGroupApplicationRoles = "getgroupapplicationroles";

		/// <summary>
		/// Takes a required Group Id string query parameter.
		/// 
		/// Takes an optional string filter query parameter used to filter the result set.
		/// 
		/// Returns IGroupApplicationRole[], an array of GroupApplicationRole objects for all
		/// associations (between application roles and the specified group) that are accessible
		/// (in the Data Context of the application server) to the current principal's
		/// organization. 
		/// </summary>
		public const string GetGroupApplicationRoles_Candidates = "getgroupapplicationroles_candidates";

		/// <summary>
		/// Takes a required Group Id string query parameter.
		/// 
		/// Accepts an Array of Application Role Id strings applicable to the specified Group.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ChangeGroupApplicationRoles = "changegroupapplicationroles";

		/// <summary>
		/// Takes required Group Id and Application Role Id string query parameters.
		/// 
		/// Returns IExtendedGroupApplicationRoleInfo; an object representing an association
		/// between the specified Group and Application Role, among those that are accessible
		/// (in the Data Context of the application server) to the current principal's
		/// organization.
		/// </summary>
		public const string GetGroupApplicationRole = "getgroupapplicationrole";

		/// <summary>
		/// Takes required Group Id and Application Role Id string query parameters.
		/// 
		/// Accepts an GroupApplicationRole object representing an association to be added as a
		/// new row to the GroupApplicationRole table.
		/// 
		/// The GroupId and ApplicationRoleId relation must be unique within the set of all
		/// existing rows and must refer to existing Groups and ApplicationRoles.
		/// 
		/// Returns nothing.
		/// </summary>
		public const string AddGroupApplicationRole = "addgroupapplicationrole";

		/// <summary>
		/// Takes required Group Id and Application Role Id string query parameters, and removes
		/// the specified GroupApplicationRole. The queried GroupId and ApplicationRoleId pair
		/// should not be mapped into any other container in the preset collection of stored
		/// application role-data domain map directories.
		/// 
		/// Returns nothing. If the specified container refers to a GroupApplicationRole that
		/// cannot be removed, or does not exist, an exception is generated and its error message
		/// returned in the response for this request.
		/// </summary>
		public const string RemoveGroupApplicationRole = "removegroupapplicationrole";
	}
}
