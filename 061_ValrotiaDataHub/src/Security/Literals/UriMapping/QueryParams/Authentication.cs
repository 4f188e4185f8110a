/*
 * Query parameter names for authentication requests: identity, passwords, evidence, tokens,
 * messages, and OpenID fields.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class Authentication {
		public const string Auth = "auth";

		/// <summary>
		/// The value "user" is also used by Authorization, BillingSetup and other parameter
		/// classes, so one key can serve several request kinds.
		/// </summary>
		public const string UserName = "user";

		public const string OrganizationName = "organization";

		public const string Password = "password";

		/// <summary>
		/// NewPassword and NewEvidence pair with Password and Evidence when a value is being
		/// replaced.
		/// </summary>
		public const string NewPassword = "newpassword";

		public const string Evidence = "evidence";

		public const string NewEvidence = "newevidence";

		public const string LoginProvider = "loginprovider";

		public const string ProviderKey = "providerkey";

		public const string EmailAddress = "emailaddress";

		public const string ValidationToken = "validationtoken";

		/// <summary>
		/// The values of RequestToken, Message and ErrorMessage add an "authentication" prefix, so
		/// they differ from their member names.
		/// </summary>
		public const string RequestToken = "authenticationrequesttoken";

		public const string AuthenticationFactor = "authenticationfactor";

		public const string Message = "authenticationmessage";

		public const string ErrorMessage = "authenticationerrormessage";

		public const string CertificateEvidence = "certificateevidence";

		public const string UrquiEvidence = "urquievidence";

		public const string SubmitButton = "submit";

		/// <summary>
		/// OpenID parameter names keep the dotted "openid." form, with attribute-exchange fields
		/// under "openid.ax.type.". The @ verbatim prefix changes nothing here, because the strings
		/// have no escapes.
		/// </summary>
		public static class OpenId {
			public const string Mode = @"openid.mode";

			public const string ClaimedId = @"openid.claimed_id";

			public const string Identity = @"openid.identity";

			public const string ReturnTo = @"openid.return_to";

			/// <summary>
			/// Error is the only OpenId value without the "openid." prefix.
			/// </summary>
			public const string Error = @"error";

			public const string Realm = @"openid.realm";

			public const string Email = @"openid.ax.type.email";

			public const string First = @"openid.ax.type.first";

			public const string Last = @"openid.ax.type.last";

			public const string UserName = @"openid.ax.type.username";
			
			public const string OrganizationName = @"openid.ax.typeorganizationname";
			
			public const string FullUserName = @"openid.ax.type.fullusername";
		}
	}
}
