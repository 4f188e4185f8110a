namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent all the methods available to security administration of
    /// PermissionCategorys.
    /// </summary>
    public static class PermissionCategory {
        /// <summary>
        /// Returns IPermissionCategory[], an array of PermissionCategory objects that are
        /// accessible (in the Data Context of the application server) to the current principal's
        /// organization.
        /// 
        /// This method takes an optional 'includeinactive' boolean query parameter; if present with a
        /// value of true, the returned array will also contains any enabled PermissionCategorys.
        /// </summary>
        public const string GetPermissionCategories = "getpermissioncategories";

		/// <summary>
		/// Returns IPermissionCategory; a PermissionCategory identified by its OID, among those that are accessible
		/// (in the Data Context of the application server) to the current principal's organization (to which the
		/// requesting user belongs.)
		/// </summary>
		public const string GetPermissionCategory = "getpermissioncategory";
	}
}
