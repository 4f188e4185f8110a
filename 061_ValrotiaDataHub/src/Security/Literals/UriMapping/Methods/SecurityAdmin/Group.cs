namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent all the methods available to security administration of
    /// Groups.
    /// </summary>
    public static class Group {
        /// <summary>
        /// Returns IGroup[], an array of Group objects that are accessible (in the Data Context of
        /// the application server) to the current principal's organization.
        /// 
        /// This method takes an optional 'includeinactive' boolean query parameter; if present with a
        /// value of true, the returned array will also contains any enabled Groups owned by the
        /// organizations with which the principal's organization has a partnership -- if partnerships
        /// of that kind exist.
        /// </summary>
        public const string GetGroups = "getgroups";

		/// <summary>
		/// Returns ITemplateGroupInfo[], an array of Group template info objects that are accessible
		/// (in the Data Context of the application server), marked IsMaster= true, to the current
		/// principal's organization.
		///
		/// This method takes no query parameters.
		/// </summary>
		public const string GetGroupTemplates = "getgrouptemplates";

		/// <summary>
		/// Returns IGroup; an Group identified by its OID, among those that are accessible (in the Data
		/// Context of the application server) to the current principal's organization. 
		/// </summary>
		public const string GetGroup = "getgroup";

		/// <summary>
		/// Accepts a Group object to be added as a new row to the Group table.
		/// 
		/// Returns nothing.
		/// </summary>
		public const string AddGroup = "addgroup";

		/// <summary>
		/// Takes a string URL parameter which specifies a particular Group. The referenced
		/// Group should not be mapped into any other container in the preset collection of
		/// stored Group-DataDomain map directories.
		/// 
		/// Returns nothing. If the specified container refers to a Group that cannot be
		/// removed, an exception is generated and its error message returned in the response for
		/// this request.
		/// </summary>
		public const string RemoveGroup = "removegroup";

		/// <summary>
		/// Modifies an existing Group row in the Security database. The group
		/// information must be valid with respect to data application requirements (unique Id,
		/// etc.).
		/// 
		/// Takes an Group object that must be identified by its unique Id property value.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ChangeGroup = "changegroup";

		/// <summary>
		/// Takes 2 parameters - the required Group ID, and the required organization name.
		/// 
		/// Returns nothing
		/// </summary>
		public const string CopyGroupTemplateToMyOrganization = "copygrouptemplatetomyorganization";

	}
}
