namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent all the methods available to security administration of
    /// Organizations.
    /// </summary>
    public static class Organization {
        /// <summary>
        /// Returns IOrganization[], an array of Organization objects that are owned by the
        /// principal's organization, or, are indirectly accessible (in the Data Context of the
        /// application server) to the current principal's organization.
        /// 
        /// Organizations that are indirectly accessible are those for which the organization owning
        /// the DataHub server has a current partnership -- if partnerships of that kind exist.
        /// </summary>
        public const string GetOrganizations = "getorganizations";

		/// <summary>
		/// Takes a required email address string parameter.
		/// 
		/// Returns IDomainOrganizationMatch. If a DataHub organization is found that uniquely
		/// owns the domain name provided, an object containing information for that organization
		/// is returned. If no organization uniquely owns the domain name provided, the
		/// organization property in the result object will be null.
		/// </summary>
		public const string GetOrganizationThatUniquelyOwnsDomain = "getorganizationthatuniquelyownsdomain";

		/// <summary>
		/// Takes a required email address string parameter.
		/// 
		/// Returns IDomainOrganizationMatch. This method does not return a match if an
		/// organization has explicitly claimed ownership of the domain. This operation returns
		/// an organization only if the following is true. 1) No DataHub organization exists that
		/// explicitly claims ownership of the domain; but 2) a DataHub organization does exists
		/// that allows user accounts to be created with email addresses from any public mail
		/// hosting service.
		/// </summary>
		public const string GetOrganizationsThatMayOwnDomain = "getorganizationsthatmayowndomain";

        /// <summary>
        /// Returns IOrganization; an Organization identified by its OID, among those that are accessible
        /// (in the Data Context of the application server) to the current principal's organization. 
        /// </summary>
        public const string GetOrganization = "getorganization";

        /// <summary>
        /// Accepts an Organization object to be added as a new row to the Organization table.
        /// 
        /// Returns nothing.
        /// </summary>
        public const string AddOrganization = "addorganization";

        /// <summary>
        /// Takes a string URL parameter which specifies a particular Organization. The referenced
        /// organization should not be mapped into any other container in the preset collection of
        /// stored organization map directories.
        /// 
        /// Returns nothing. If the specified container refers to a Organization that cannot be
        /// removed, an exception is generated and its error message returned in the response for
        /// this request.
        /// </summary>
        public const string RemoveOrganization = "removeorganization";

        /// <summary>
        /// Modifies an existing Organization row in the Security database. The organization
        /// information must be valid with respect to data organization requirements (unique
        /// name).
        /// 
        /// Takes an Organization object that must be identified by its unique Id property value.
        /// 
        /// Returns an indication of success.
        /// </summary>
        public const string ChangeOrganization = "changeorganization";
    }
}
