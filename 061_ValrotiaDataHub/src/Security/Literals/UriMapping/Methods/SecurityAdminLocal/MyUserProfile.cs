/*
 * Method-name keys for the current user's own profile: reading and updating it, passwords, client
 * certificate, authentication factors, and OpenID provider links.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class MyUserProfile {
		public const string GetMyUserProfile = "getmyuserprofile";

		public const string UpdateMyUserProfile = "updatemyuserprofile";

		/// <summary>
		/// Setting the initial password and changing an existing password are separate keys.
		/// </summary>
		public const string SetMyInitialPassword = "setmyinitialpassword";

		public const string ChangeMyPassword = "changemypassword";

		public const string GetMyClientCertificate = "getmyclientcertificate";

		public const string ClearMyAuthenticationFactorEvidence = "clearmyauthenticationfactorevidence";

		public const string EnableAuthenticationFactorForMyAccount = "enableauthenticationfactorformyaccount";

		/// <summary>
		/// These three keys list, add and remove the OpenID provider associations of the current
		/// user's profile.
		/// </summary>
		public const string GetMyAssociatedOpenIdProviders = "getmyassociatedopenidproviders";

		public const string AssociateMyProfileWithOpenIdProvider = "associatemyprofilewithopenidprovider";

		public const string DisassociateMyProfileWithOpenIdProvider = "disassociatemyprofilewithopenidprovider";
	}
}
