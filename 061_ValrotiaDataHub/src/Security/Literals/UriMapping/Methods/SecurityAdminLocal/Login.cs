/*
 * Method-name keys for checking a session and creating one. The three create keys differ only by
 * the evidence used: an email validation token, an OpenID provider, or credentials.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class Login {
		public const string IsSessionValid = "issessionvalid";

		public const string CreateSessionUsingEmailAddressValidationToken = "createsessionusingemailaddressvalidationtoken";

		public const string CreateSessionUsingOpenIdProvider = "createsessionusingopenidprovider";

		public const string CreateSessionUsingCredentials = "createsessionusingcredentials";
	}
}
