namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent all the methods available to security administration of
    /// FunctionalPermissionTypes.
    /// </summary>
    public static class FunctionalPermissionType {
        /// <summary>
        /// Returns IApplicantHandlerInfo, which includes a string[] array containing the names
        /// of functional permissions.
        /// </summary>
        public const string GetPermissionNames = "getpermissionnames";

        /// <summary>
        /// Returns IFunctionalPermissionType[], an array of FunctionalPermissionType objects
        /// that are accessible (in the Data Context of the application server).
        /// 
        /// This method takes an optional 'category' string query parameter; if present, that value
        /// represents the name of a category in the current data context, which is supplied to
        /// indicate that only types in that category are to be returned.
        /// 
        /// This method takes an optional 'name' string query parameter; if present, that value
        /// represents the name of a name in the current data context, which is supplied to
        /// indicate that only that name should be returned, rather than all the available
        /// types.
        /// 
        /// This method takes an optional 'includeinactive' boolean query parameter; if present with a
        /// value of true, the returned array will also contains any enabled PermissionTypes.
        /// </summary>
        public const string GetPermissionTypes = "getfunctionalpermissiontypes";

        /// <summary>
        /// Returns IFunctionalPermissionType; a PermissionType identified by its OID, among
        /// those that are accessible (in the Data Context of the application server) to the
        /// current principal's organization (to which the requesting user belongs.)
        /// </summary>
        public const string GetPermissionType = "getfunctionalpermissiontype";
    }
}
