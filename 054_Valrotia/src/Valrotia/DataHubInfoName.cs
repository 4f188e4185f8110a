/*
 * Three key-name constants; ClientId's value is spelled "ClientID", so use the constant.
 */
namespace Valrotia {
    public static class DataHubInfoName {
        public const string
            ClientId        = "ClientID",
            ClientAddress   = "ClientAddress",
            PluginAddress   = "PluginAddress";
    }
}
