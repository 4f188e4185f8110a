/*
 * Method-name keys for diagnostic test operations in the SecurityAdmin group. Each value is its
 * member name in lowercase, in the same style as the other SecurityAdmin method classes.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
	public static class Test {
		public const string EnumerateAvailableMethods = "enumerateavailablemethods";

		public const string GetColumnValueFromTableWhereId = "getcolumnvaluefromtablewhereid";

		public const string CheckAllRoles = "checkallroles";

		public const string CheckAllPermissions = "checkallpermissions";

		public const string CheckDataPermissions = "checkdatapermissions";

		/// <summary>
		/// The three ForOrgAdminSurrogate values keep the underscore in lowercase, like the
		/// _Candidates keys in other classes.
		/// </summary>
		public const string GetDataHubPermissions_ForOrgAdminSurrogate = "getdatahubpermissions_fororgadminsurrogate";

		public const string GetDataPermissions_ForOrgAdminSurrogate = "getdatapermissions_fororgadminsurrogate";

		public const string GetWebPermissions_ForOrgAdminSurrogate = "getwebpermissions_fororgadminsurrogate";
	}
}
