/*
 * Query parameter names for authorization and security administration requests. They name users,
 * organizations, data domains, applications, roles, IP rules, permissions, groups, extensions,
 * partners and serialized objects.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
    public static class Authorization {
        public const string UserName = "user";

        public const string OrganizationName = "organization";

        public const string DataDomain = "datadomain";

        public const string DomainPattern = "domainpattern";

        public const string UsePatternMatch = "usepatternmatch";

        public const string ApplicationName = "application";

        /// <summary>
        /// The value is "role", not the member name, just as PermissionCategoryName maps to
        /// "category" and PermissionName to "permission".
        /// </summary>
        public const string ApplicationRoleName = "role";

        public const string IpPattern = "ippattern";

        public const string IsAllowed = "isallowed";

        public const string PermissionCategoryName = "category";

        public const string PermissionName = "permission";

        public const string DataType = "datatype";

        public const string DefaultValue = "defaultvalue";

        public const string CombineType = "combinetype";

        public const string GroupOrganizationName = "grouporganization";

        public const string GroupName = "group";

        /// <summary>
        /// GroupIds is the plural key beside GroupName and carries several group identifiers.
        /// </summary>
        public const string GroupIds = "groupids";

        public const string ExtensionName = "extension";
		
		public const string PartnerOrganizationName = "partnerorganization";
        
        public const string Realm = "realm";
        
        public const string Description = "description";

		public const string Path = "path";

        /// <summary>
        /// Unlike the other values in this class, this one contains an uppercase letter.
        /// </summary>
        public const string SerializedObject = "serializedObject";
    }
}
