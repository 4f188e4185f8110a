/*
 * Holds client-side permission names as bare strings. ChangeTheme, ChangeOptions and Troubleshoot
 * share member names with Web.DesignMode, whose values add a "WebDesignMode_" prefix.
 */
namespace Valrotia.DataHub.Security.Literals.Permissions.SQLite {
    public static class WebView {
        public const string
            BrowseInternet = "BrowseInternet",
            ChangeOptions = "ChangeOptions",
            ChangeTheme = "ChangeTheme",
            ConfigureTraceSettings = "ConfigureTraceSettings",
            Connect = "Connect",
            Troubleshoot = "Troubleshoot",
            ViewOnlineHelp = "ViewOnlineHelp";
    }
}
