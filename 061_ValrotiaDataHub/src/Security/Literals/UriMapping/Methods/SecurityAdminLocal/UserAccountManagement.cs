/*
 * Method-name keys for managing any user account. Their values carry no organization suffix,
 * unlike UserAccountManagementForMyOrganization.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class UserAccountManagement {
		public const string GetAllUsers = "getallusers";
		
		public const string GetUserProfile = "getuserprofile";
		
		public const string ChangePassword = "changepassword";
		
		public const string GetProposedPermissions = "getproposedpermissions";
		
		public const string UpdateUserProfile = "updateuserprofile";
		
		public const string GetClientCertificate = "getclientcertificate";
		
		public const string ClearAuthenticationFactorEvidence = "clearauthenticationfactorevidence";
		
		/// <summary>
		/// Clearing factor evidence and bypassing a factor are separate keys, each mirrored in the
		/// ForMyOrganization class.
		/// </summary>
		public const string BypassAuthenticationFactor = "bypassauthenticationfactor";
	}
}
