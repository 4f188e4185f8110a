namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
	/// <summary>
	/// Constant values that represent all the methods available to security administration of
	/// User Login Provider Keys.
	/// </summary>
	public static class UserLoginProviderKey {
		/// <summary>
		/// Method names for the login provider keys attached to a user account.
		/// </summary>
		public const string GetUserLoginProviders = "getuserloginproviders";

		public const string AddUserLoginProviderKey = "adduserloginproviderkey";

		public const string RemoveUserLoginProviderKey = "removeuserloginproviderkey";
	}
}
