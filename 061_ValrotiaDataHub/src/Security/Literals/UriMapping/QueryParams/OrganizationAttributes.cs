/*
 * Attribute key, key prefix and value parameter names; DeleteOrganizationAttributes reads
 * keyprefix.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class OrganizationAttributes {
		public const string KeyPrefix = "keyprefix";

		public const string Key = "key";

		public const string Value = "value";
	}
}
