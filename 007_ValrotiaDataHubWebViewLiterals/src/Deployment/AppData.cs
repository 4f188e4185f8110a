/*
 * Defines a relative cache folder path with backslash separators, kept verbatim.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment {
    public static class AppData {
        public const string Cache = @"Lormelin\Cache";
    }
}
