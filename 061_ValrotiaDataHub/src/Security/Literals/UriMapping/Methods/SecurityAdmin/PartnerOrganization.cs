namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent all the methods available to security administration of
    /// PartnerOrganizations.
    /// </summary>
    public static class PartnerOrganization {
        /// <summary>
        /// Takes a required organization Id string query parameter.
        /// 
        /// Returns IExtendedPartnerOrganizationInfo[], an array of PartnerOrganization objects that
        /// are accessible (in the Data Context of the application server) to the current principal's
        /// organization.
        /// </summary>
        public const string GetPartnerOrganizations = "getpartnerorganizations";

        /// <summary>
        /// Takes a required organization Id string query parameter.
        /// 
        /// Takes an optional string filter query parameter used to filter the result set.
        /// 
        /// Returns IExtendedPartnerOrganizationInfo[], an array of
        /// IExtendedPartnerOrganizationInfo objects for all associations (between organizations and
        /// the specified organization) that are accessible (in the Data Context of the application
        /// server) to the current principal's organization. 
        /// </summary>
        public const string GetPartnerOrganizations_CandidatePartnerOrganizations = "getpartnerorganizations_candidatepartnerorganizations";

        /// <summary>
        /// Takes a required organization Id string query parameter.
        /// 
        /// Accepts an Array of organization Id strings applicable to the specified organization.
        /// 
        /// Returns an indication of success.
        /// </summary>
        public const string ChangePartnerOrganizations = "changepartnerorganizations";

        /// <summary>
        /// Takes required organization Id and Partner Organization Id string query parameters.
        /// 
        /// Returns IExtendedPartnerOrganizationInfo; an object representing an association
        /// between the specified organization and Partner Organization, among those that are accessible
        /// (in the Data Context of the application server) to the current principal's
        /// organization.
        /// </summary>
        public const string GetPartnerOrganization = "getpartnerorganization";

        /// <summary>
        /// Takes required organization Id and Partner Organization Id string query parameters.
        /// 
        /// Accepts an organization object representing an association to be added as a
        /// new row to the PartnerOrganization table.
        /// 
        /// The organizationId and PartnerOrganizationId relation must be unique within the set of all
        /// existing rows and must refer to existing Organizations and PartnerOrganizations.
        /// 
        /// Returns nothing.
        /// </summary>
        public const string AddPartnerOrganization = "addpartnerorganization";

        /// <summary>
        /// Takes required organization Id and Partner Organization Id string query parameters, and removes
        /// the specified PartnerOrganization. The queried organizationId and PartnerOrganizationId pair
        /// should not be mapped into any other container in the preset collection of stored
        /// application role-data domain map directories.
        /// 
        /// Returns nothing. If the specified container refers to a PartnerOrganization that
        /// cannot be removed, or does not exist, an exception is generated and its error message
        /// returned in the response for this request.
        /// </summary>
        public const string RemovePartnerOrganization = "removepartnerorganization";
    }
}
