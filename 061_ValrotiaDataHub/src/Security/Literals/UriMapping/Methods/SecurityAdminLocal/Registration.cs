/*
 * Method-name keys for registration. There are two email checks, one for availability only and one
 * that also checks whether the address is allowed.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class Registration {
		public const string IsEmailAddressAvailable = "isemailaddressavailable";
		
		public const string IsEmailAddressAllowedAndAvailable = "isemailaddressallowedandavailable";
		
		public const string RegisterNewServiceUser = "registernewserviceuser";

		public const string ResendEmailAddressValidationToken = "resendemailaddressvalidationtoken";
	}
}
