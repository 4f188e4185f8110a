/*
 * Parameter names for the registration request payload and mailing address.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class Registration {
		public const string RegistrationRequest = "registrationrequest";

		public const string MailingAddress = "mailingaddress";
	}
}
