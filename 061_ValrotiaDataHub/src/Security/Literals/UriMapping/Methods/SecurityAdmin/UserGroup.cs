namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
	/// <summary>
	/// Methods for managing associations between users and groups. Each association is keyed by a
	/// User Id and a Group Id pair, which must be unique and must refer to an existing user and an
	/// existing group.
	/// </summary>
	public static class UserGroup {
		/// <summary>
		/// Takes a required User Id string query parameter.
		/// 
		/// Returns IExtendedUserGroupInfo[], an array of IExtendedIUserGroupInfo objects for all
		/// associations (between groups and the specified users) that are accessible (in the
		/// Data Context of the application server) to the current principal's organization.
		/// </summary>
		public const string GetUserGroups = "getusergroups";

		/// <summary>
		/// Takes a required User Id string query parameter.
		/// 
		/// Takes an optional string filter query parameter used to filter the result set.
		/// 
		/// Returns IExtendedUserGroupInfo[], an array of IExtendedUserGroupInfo objects for all
		/// associations (between groups associated with the specified users) that are accessible
		/// (in the Data Context of the application server) to the current principal's
		/// organization. 
		/// </summary>
		public const string GetUserGroups_CandidateUserIpRulesForGroup = "getusergroups_candidateuseriprulesforgroup";

		/// <summary>
		/// Takes a required User Id string query parameter.
		/// 
		/// Takes an optional string filter query parameter used to filter the result set.
		/// 
		/// Returns IExtendedUserGroupInfo[], an array of IExtendedUserGroupInfo objects for all
		/// associations (between user and the specified groups) that are accessible (in the Data
		/// Context of the application server) to the current principal's organization. 
		/// </summary>
		public const string GetUserGroups_CandidateGroupsForUserIpRule = "getusergroups_candidategroupsforuseriprule";

		/// <summary>
		/// Takes a required User Id string query parameter.
		/// 
		/// Accepts an Array of Group Id strings applicable to the specified User.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ChangeUserGroups = "changeusergroups";

		/// <summary>
		/// Takes required User Id and Group Id string query parameters.
		/// 
		/// Returns IExtendedUserGroupInfo; an object representing an association
		/// between the specified User and Group, among those that are accessible
		/// (in the Data Context of the application server) to the current principal's
		/// organization.
		/// </summary>
		public const string GetUserGroup = "getusergroup";

		/// <summary>
		/// Takes required User Id and Group Id string query parameters.
		/// 
		/// Accepts an UserGroup object representing an association to be added as a
		/// new row to the UserGroup table.
		/// 
		/// The UserId and GroupId relation must be unique within the set of all
		/// existing rows and must refer to existing Users and Groups.
		/// 
		/// Returns nothing.
		/// </summary>
		public const string AddUserGroup = "addusergroup";

		/// <summary>
		/// Takes required User Id and Group Id string query parameters, and removes
		/// the specified UserGroup. The queried UserId and GroupId pair
		/// should not be mapped into any other container in the preset collection of stored
		/// Group - Data Domain map directories.
		/// 
		/// Returns nothing. If the specified container refers to a UserGroup that
		/// cannot be removed, or does not exist, an exception is generated and its error message
		/// returned in the response for this request.
		/// </summary>
		public const string RemoveUserGroup = "removeusergroup";

		/// <summary>
		/// This method does not expect an array of User IDs from its caller to determine what users should be
		/// added into groups. Rather, this method simply identifies all users, and all groups with the flag set
		/// that indicates every group deemed appropriate for every user.
		/// 
		/// Returns nothing. This operation is a convenience for security administrators creating groups that
		/// should reflect all user accounts.
		/// </summary>
		public const string AddUserToGroupsThatShouldIncludeAllUsers = "addusertogroupsthatshouldincludeallusers";
	}
}
