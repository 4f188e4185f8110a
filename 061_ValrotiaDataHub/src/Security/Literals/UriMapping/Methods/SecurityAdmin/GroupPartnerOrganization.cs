namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
	/// <summary>
	/// Methods for managing associations between groups and partner organizations. Each association
	/// is keyed by a Group Id and a Partner Organization Id pair, which must be unique and must
	/// refer to existing rows.
	/// </summary>
	public static class GroupPartnerOrganization {
		/// <summary>
		/// Takes a required Group Id string query parameter.
		/// 
		/// Returns IExtendedGroupPartnerOrganizationInfo[], an array of
		/// IExtendedGroupPartnerOrganization objects for all associations (between partner
		/// organizations and the specified group) that are accessible (in the Data Context of
		/// the application server) to the current principal's organization.
		/// </summary>
		public const string GetGroupPartnerOrganizations = "getgrouppartnerorganizations";

		/// <summary>
		/// Takes a required Group Id string query parameter.
		/// 
		/// Takes an optional string filter query parameter used to filter the result set.
		/// 
		/// Returns IExtendedGroupPartnerOrganizationInfo[], an array of
		/// IExtendedGroupPartnerOrganizationInfo objects for all associations (between partner
		/// organizations and the specified group) that are accessible (in the Data Context of
		/// the application server) to the current principal's organization. 
		/// </summary>
		public const string GetGroupPartnerOrganizations_CandidateOrganizationsForGroup = "getgrouppartnerorganizations_candidateorganizationsforgroup";

		/// <summary>
		/// Takes a required Group Id string query parameter.
		/// 
		/// Accepts an Array of Partner Organization Id strings applicable to the specified Group.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ChangeGroupPartnerOrganizations = "changegrouppartnerorganizations";

		/// <summary>
		/// Takes required Group Id and Partner Organization Id string query parameters.
		/// 
		/// Returns IExtendedGroupPartnerOrganizationInfo; an object representing an association
		/// between the specified Group and Partner Organization, among those that are accessible
		/// (in the Data Context of the application server) to the current principal's
		/// organization.
		/// </summary>
		public const string GetGroupPartnerOrganization = "getgrouppartnerorganization";

		/// <summary>
		/// Takes required Group Id and Partner Organization Id string query parameters.
		/// 
		/// Accepts an GroupPartnerOrganization object representing an association to be added as a
		/// new row to the GroupPartnerOrganization table.
		/// 
		/// The GroupId and PartnerOrganizationId relation must be unique within the set of all
		/// existing rows and must refer to existing Groups and PartnerOrganizations.
		/// 
		/// Returns nothing.
		/// </summary>
		public const string AddGroupPartnerOrganization = "addgrouppartnerorganization";

		/// <summary>
		/// Takes required Group Id and Partner Organization Id string query parameters, and removes
		/// the specified GroupPartnerOrganization. The queried GroupId and PartnerOrganizationId pair
		/// should not be mapped into any other container in the preset collection of stored
		/// application role-data domain map directories.
		/// 
		/// Returns nothing. If the specified container refers to a GroupPartnerOrganization that
		/// cannot be removed, or does not exist, an exception is generated and its error message
		/// returned in the response for this request.
		/// </summary>
		public const string RemoveGroupPartnerOrganization = "removegrouppartnerorganization";
	}
}
