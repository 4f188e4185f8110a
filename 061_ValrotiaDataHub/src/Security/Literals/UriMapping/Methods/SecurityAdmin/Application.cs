namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent all the methods available to security administration of
    /// Applications.
    /// </summary>
    public static class Application {
        /// <summary>
        /// Returns IApplication[], an array of Application objects that are accessible (in the Data
        /// Context of the application server) to the current principal's organization.
        /// 
        /// This method takes an optional 'includeinactive' boolean query parameter; if present with a
        /// value of true, the returned array will also contains any enabled Applications owned by the
        /// organizations with which the principal's organization has a partnership -- if partnerships
        /// of that kind exist.
        /// </summary>
        public const string GetApplications = "getapplications";
        
        /// <summary>
        /// Returns IApplication; an Application identified by its OID, among those that are accessible
        /// (in the Data Context of the application server) to the current principal's organization. 
        /// </summary>
        public const string GetApplication = "getapplication";

        /// <summary>
        /// Accepts an Application object to be added as a new row to the Application table.
        /// 
        /// Returns nothing.
        /// </summary>
        public const string AddApplication = "addapplication";

        /// <summary>
        /// Takes a string URL parameter which specifies a particular Application. The referenced
        /// Application should not be mapped into any other container in the preset collection of
        /// stored Application-DataDomain map directories.
        /// 
        /// Returns nothing. If the specified container refers to a Application that cannot be
        /// removed, an exception is generated and its error message returned in the response for
        /// this request.
        /// </summary>
        public const string RemoveApplication = "removeapplication";

        /// <summary>
        /// Modifies an existing Application row in the Security database. The application
        /// information must be valid with respect to data application requirements (unique Id,
        /// etc.).
        /// 
        /// Takes an Application object that must be identified by its unique Id property value.
        /// 
        /// Returns an indication of success.
        /// </summary>
        public const string ChangeApplication = "changeapplication";
    }
}
