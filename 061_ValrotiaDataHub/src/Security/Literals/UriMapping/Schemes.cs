namespace Valrotia.DataHub.Security.Literals.UriMapping {
    public static class Schemes {
        public const string
            Http = "http", Https = "https";
    }
}
