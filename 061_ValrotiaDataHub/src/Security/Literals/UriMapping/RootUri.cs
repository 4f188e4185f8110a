namespace Valrotia.DataHub.Security.Literals.UriMapping {
    public static class RootUri {
        /// <summary>
        /// Every root starts with "/" and has no trailing slash. A method name is joined after an
        /// added separator.
        /// </summary>
        public const string
            Security = "/Security",
            Session = "/Session",
            WebView = "/WebView",
            SecurityAdmin = "/SecurityAdmin",
            SecurityAdminLocal = "/SecurityAdminLocal", // was new WebServer only config, but WebViewV4 is passing url
            Authentication = "/Authentication",
            LoginOrchestration   = "/LoginOrchestration";
    }
}
