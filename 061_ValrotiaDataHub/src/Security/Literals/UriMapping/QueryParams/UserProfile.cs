/*
 * Parameter names for first name, last name and phone number in user profiles.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class UserProfile {
		public const string FirstName = "firstname";

		public const string LastName = "lastname";

		public const string PhoneNumber = "phonenumber";
	}
}
