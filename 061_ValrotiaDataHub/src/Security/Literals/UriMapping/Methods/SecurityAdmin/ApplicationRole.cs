namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
	/// <summary>
	/// Constant values that represent all the methods available to security administration of
	/// Application Roles.
	/// </summary>
	public static class ApplicationRole {
		/// <summary>
		/// Returns IApplicationRole[], an array of ApplicationRole objects that are accessible
		/// (in the Data Context of the application server) to the current principal's
		/// organization.
		/// 
		/// This method takes an optional 'application' string query parameter; if present, that
		/// value represents the name of an application in the current data context, which is
		/// supplied to indicate that only roles for that application are to be returned, rather
		/// than roles for all applications.
		/// 
		/// This method takes an optional 'includeinactive' boolean query parameter; if present
		/// with a value of true, the returned array will also contains any enabled
		/// ApplicationRoles owned by the organizations with which the principal's organization
		/// has a partnership -- if partnerships of that kind exist.
		/// </summary>
		public const string GetApplicationRoles = "getapplicationroles";

		/// <summary>
		/// Returns IApplicationRole; an ApplicationRole identified by its OID, among those that
		/// are accessible (in the Data Context of the application server) to the current
		/// principal's organization.
		/// </summary>
		public const string GetApplicationRole = "getapplicationrole";

		/// <summary>
		/// Accepts an ApplicationRole object to be added as a new row to the ApplicationRole
		/// table.
		/// 
		/// Returns nothing.
		/// </summary>
		public const string AddApplicationRole = "addapplicationrole";

		/// <summary>
		/// Takes a string URL parameter which specifies a particular application role. The
		/// referenced role should not be mapped into any other container in the preset
		/// collection of stored application role-data domain map directories.
		/// 
		/// Returns nothing. If the specified container refers to an application role that cannot
		/// be removed, an exception is generated and its error message returned in the response
		/// for this request.
		/// </summary>
		public const string RemoveApplicationRole = "removeapplicationrole";

		/// <summary>
		/// Modifies an existing ApplicationRole row in the Security database. The role
		/// information must be valid with respect to data application requirements (unique Id,
		/// etc.).
		/// 
		/// Takes a ApplicationRole object that must be identified by its unique Id property
		/// value.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ChangeApplicationRole = "changeapplicationrole";
	}
}
