/*
 * Query parameter names shared by many requests: method, name and type.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
    public static class Common {
        public const string Method = "method";

        public const string Name = "name";

        public const string Type = "type";
    }
}
