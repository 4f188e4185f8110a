/*
 * User setting keys; keyprefix, key and value match OrganizationAttributes, plus read-only and
 * hidden flags.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class UserSettings {
		public const string KeyPrefix = "keyprefix";

		public const string Key = "key";

		public const string Value = "value";

		public const string IsReadOnly = "isreadonly";

		public const string IsHidden = "ishidden";
	}
}
