namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent all the methods available to security administration of
    /// Data PermissionTypes.
    /// </summary>
    public static class DataPermissionType {
        /// <summary>
        /// Returns IDataPermissionType[], an array of DataPermissionType objects that are
        /// accessible (in the Data Context of the application server).
        /// 
        /// This method takes an optional 'name' string query parameter; if present, that value
        /// represents the name of a data permission type in the current data context, which is
        /// supplied to indicate that only that type should be returned, rather than all the
        /// available types.
        /// 
        /// This method takes an optional 'includeinactive' boolean query parameter; if present
        /// with a value of true, the returned array will also contains any enabled
		/// DataPermissionTypes.
		/// </summary>
        public const string GetPermissionTypes = "getdatapermissiontypes";

		/// <summary>
		/// Returns IDataPermissionType; a DataPermissionType identified by its OID, among those
		/// that are accessible (in the Data Context of the application server).
		/// </summary>
		public const string GetPermissionType = "getdatapermissiontype";
	}
}
