/*
 * Method-name keys for managing users in the caller's own organization. Most values add the suffix
 * "formyorganization", so they stay distinct from the same-named members in UserAccountManagement.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class UserAccountManagementForMyOrganization {
		public const string GetUserProfile = "getuserprofileformyorganization";
		
		public const string UpdateUserProfile = "updateuserprofileformyorganization";

		/// <summary>
		/// This value has no suffix, and it is the same string as SecurityAdmin
		/// User.GetCountOfMyOrganizationUsers.
		/// </summary>
		public const string GetCountOfMyOrganizationUsers = "getcountofmyorganizationusers";

		public const string GetMyOrganizationAdministrators = "getmyorganizationadministrators";

		public const string GetMyOrganizationBillingAdministrators = "getmyorganizationbillingadministrators";

		public const string GetClientCertificate = "getclientcertificateformyorganization";
		
		public const string ClearAuthenticationFactorEvidence = "clearauthenticationfactorevidenceformyorganization";
		
		public const string BypassAuthenticationFactor = "bypassauthenticationfactorformyorganization";
	}
}
