namespace Valrotia.DataHubWebView.Literals.Security.Permissions
{
    /// <summary>
    /// The permission prefix literals.
    /// </summary>
    public static class Prefixes
    {
        /// <summary>
        /// The literal for the DataHub prefix.
        /// </summary>
        public const string DataHub = "DataHub";

        /// <summary>
        /// The literal for the DataHub data prefix.
        /// </summary>
        public const string Data = "DataHubData";

        /// <summary>
        /// The literal for the WebView prefix.
        /// </summary>
        public const string WebView = "WebView";
    }
}
