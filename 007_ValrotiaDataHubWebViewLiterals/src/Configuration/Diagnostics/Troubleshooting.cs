/*
 * Holds one static flag, marked with an Option attribute naming Diagnostics.
 */
namespace Valrotia.DataHubWebView.Literals.Configuration.Diagnostics {
    public static class Troubleshooting {
        [Option("Diagnostics")]
        public static bool ShowTroubleshootingTools;
    }
}
