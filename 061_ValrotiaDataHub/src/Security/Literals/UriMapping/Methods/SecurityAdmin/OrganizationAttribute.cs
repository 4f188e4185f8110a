namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
	/// <summary>
	/// Constant values that represent all the methods available to security administration of
	/// Organization Attributes.
	/// </summary>
	public static class OrganizationAttribute {
		/// <summary>
		/// Returns IOrganizationAttribute[], an array of OrganizationAttribute objects that
		/// correspond to the principal's organization.
		/// </summary>
		public const string GetOrganizationAttributes = "getorganizationattributes";

		/// <summary>
		/// Returns IOrganizationAttribute; a specified OrganizationAttribute that corresponds to
		/// the principal's organization.
		/// </summary>
		public const string GetOrganizationAttribute = "getorganizationattribute";

		/// <summary>
		/// This POST request method allows clients to create or modify attributes that are
		/// associated with an organization. 
		///
		/// This method accepts an IOrganizationAttributeWithIdList object to be added as new row(s) to
		/// the OrganizationAttribute table or modified in the OrganizationAttribute table.
		///
		/// Returns nothing.
		/// </summary>
		public const string UpdateOrganizationAttributes = "updateorganizationattributes";

		/// <summary>
		/// This PUT request method allows clients to create or modify an attribute that is
		/// associated with an organization. The host (datahub) will find an existing attribute
		/// if one exists for the given key, or create a new attribute if none exists.
		/// 
		/// If an existing row is found, and a row version is provided by the client, that row
		/// version must match the existing row's version or else an update conflict error is
		/// returned.
		/// 
		/// This method accepts an IOrganizationAttributeWithIdList object to be added as a new
		/// row to the OrganizationAttribute table, or to be modified in the
		/// OrganizationAttribute table.
		/// 
		/// Returns nothing.
		/// </summary>
		public const string UpdateOrganizationAttribute = "updateorganizationattribute";

		/// <summary>
		/// This DELETE request method allows clients to delete attributes that are associated with
		/// an organization.
		/// 
		/// This method takes an optional 'keyprefix' string query parameter; if present, the
		/// referenced attribute(s) will be deleted. This method also takes an optional
		/// 'includecandidates' boolean query parameter, when set to true, will indicates that
		/// attributes that are excluded by the prefix of the key should also be deleted.
		/// 
		/// </summary>
		public const string DeleteOrganizationAttributes = "deleteorganizationattributes";

		/// <summary>
		/// This DELETE request method allows clients to delete a specified attribute that is
		/// associated with an organization.
		/// 
		/// This method takes a 'key' string query parameter; to identify a specified
		/// OrganizationAttribute. All other DELETE /Attribute verbs share a common behavior of
		/// not allowing deletion if this query parameter is not provided with a value.
		///
		/// Returns nothing.
		/// </summary>
		public const string DeleteOrganizationAttribute = "deleteorganizationattribute";
	}
}
