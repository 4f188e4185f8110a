namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent all the methods available to security administration of
    /// Group-FunctionalPermissionType associations.
    /// </summary>
    public static class GroupPermission {
        /// <summary>
        /// Takes a required Group Id string query parameter.
        /// 
        /// Returns IExtendedGroupFunctionalPermissionInfo[], an array of
        /// IExtendedGroupFunctionalPermission objects for all associations (between a group
        /// and(functional permission types) that are accessible (in the Data Context of the
        /// application server) to the current principal's organization.
        /// </summary>
        public const string GetGroupPermissions = "getgrouppermissions";

        /// <summary>
        /// Takes a required Group Id string query parameter.
        /// 
        /// Takes an optional string filter query parameter used to filter the result set.
        /// 
        /// Returns IExtendedGroupFunctionalPermissionInfo[], an array of
        /// IExtendedGroupFunctionalPermission objects for all associations (between group and
        /// functional permission types) that are accessible (in the Data Context of the
        /// application server) to the current principal's organization. 
        /// </summary>
        public const string GetGroupPermissions_Candidates = "getgrouppermissions_candidates";

        /// <summary>
        /// Accepts an Array of String Id string GUID corresponding to FunctionalPermissionType
        /// objects. This array will contain all the functional permission types applicable to
        /// the specified Group.
        /// 
        /// Returns an indication of success.
        /// </summary>
        public const string ChangeGroupPermissions = "changegrouppermissions";

        /// <summary>
        /// Takes required Group Id and FunctionalPermissionType Id string query parameters.
        /// 
        /// Returns IExtendedGroupFunctionalPermissionInfo; an object representing an
        /// association between the specified Group and FunctionalPermissionType, among those
        /// that are accessible (in the Data Context of the application server) to the current
        /// principal's organization.
        /// </summary>
        public const string GetGroupPermission = "getgrouppermission";

        /// <summary>
        /// Takes required Group Id and FunctionalPermissionType Id string query parameters.
        /// 
        /// Accepts an GroupFunctionalPermission object representing an association to be added
        /// as a new row to the GroupFunctionalPermission table.
        /// 
        /// The groupId and permissiontypeId relation must be unique within the set of all
        /// existing rows and must refer to existing Functional and Functionality Permissions.
        /// 
        /// Returns nothing.
        /// </summary>
        public const string AddGroupPermission = "addgrouppermission";

        /// <summary>
        /// Takes required Group Id and FunctionalPermissionType Id string query parameters, and
        /// removes the specified GroupFunctionalPermission. The queried GroupId and
        /// FunctionalPermissionType pair should not be mapped into any other container in the
        /// preset collection of stored Functionality Permission map directories.
        /// 
        /// Returns nothing. If the specified container refers to a GroupFunctionalPermission
        /// that cannot be removed, or does not exist, an exception is generated and its error
        /// message returned in the response for this request.
        /// </summary>
        public const string RemoveGroupPermission = "removegrouppermission";

		/// <summary>
		/// Modifies an existing permission type association row in the Security database. The
		/// groupId and permissiontypeId relation must be unique within the set of all existing
		/// rows and must refer to existing Functional and Functionality Permissions.
		/// 
		/// Takes an GroupFunctionalPermission object that must be identified by the unique
		/// GroupId and PermissionTypeId string query parameters.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ChangeGroupPermission = "changegrouppermission";
    }
}
