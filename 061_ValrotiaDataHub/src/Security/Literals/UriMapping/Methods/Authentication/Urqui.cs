/*
 * Holds one lowercase URI method name, "authenticatewithurqui", with no separators.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.Authentication {
    public static class Urqui {
        public const string
            Authenticate            = "authenticatewithurqui";
    }
}
