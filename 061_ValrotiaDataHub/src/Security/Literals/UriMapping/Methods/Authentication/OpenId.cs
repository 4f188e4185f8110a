/*
 * Holds two lowercase URI method names: a login and its callback.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.Authentication {
    public static class OpenId {
        public const string
            Login           = "openidlogin",
            LoginCallback   = "openidlogincallback";
    }
}
