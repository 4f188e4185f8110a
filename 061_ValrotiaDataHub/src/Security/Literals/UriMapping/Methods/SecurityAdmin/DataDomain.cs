namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent all the methods available to security administration of
    /// Data Domains.
    /// </summary>
    public static class DataDomain {
        /// <summary>
        /// Returns IDataDomain[], an array of DataDomain objects that are accessible (in the Data
        /// Context of the application server) to the current principal's organization.
        /// 
        /// This method takes an optional 'includeinactive' boolean query parameter; if present with a
        /// value of true, the returned array will also contains any enabled DataDomains owned by the
        /// organizations with which the principal's organization has a partnership -- if partnerships
        /// of that kind exist.
        /// </summary>
        public const string GetDataDomains = "getdatadomains";

        /// <summary>
        /// Returns IDataDomain[], an array of DataDomain objects that are owned by the specified user's
        /// organization (the usual case), and have been identified as the primary "next lower"
        /// DataDomain of their respective parent domains. If the specified user's organization is a
        /// partner of some other organization, and partnerships are flagged for DataDomains as
        /// well as Users; the returned results will also contain DataDomains owned by those
        /// partners.
        /// </summary>
        public const string GetDataDomainsByUser = "getdatadomainsbyuser";

        /// <summary>
        /// Returns IDataDomain; a DataDomain identified by its OID, among those that are accessible
        /// (in the Data Context of the application server) to the current principal's organization. 
        /// </summary>
        public const string GetDataDomain = "getdatadomain";

        /// <summary>
        /// Accepts a DataDomain object to be added as a new row to the DataDomain table.
        /// 
        /// Returns nothing.
        /// </summary>
        public const string AddDataDomain = "adddatadomain";

        /// <summary>
        /// Takes a string URL parameter which specifies a particular DataDomain. The referenced
        /// DataDomain should not be mapped into any other container in the preset collection of
        /// stored DataDomain-User map directories.
        /// 
        /// Returns nothing. If the specified container refers to a DataDomain that cannot be
        /// removed, an exception is generated and its error message returned in the response for
        /// this request.
        /// </summary>
        public const string RemoveDataDomain = "removedatadomain";

        /// <summary>
        /// Modifies an existing DataDomain row in the Security database. The DataDomain
        /// information must be valid with respect to data DataDomain requirements (unique users,
        /// etc.).
        /// 
        /// Takes an DataDomain object that must be identified by its unique Id property value.
        /// 
        /// Returns an indication of success.
        /// </summary>
        public const string ChangeDataDomain = "changedatadomain";
    }
}
