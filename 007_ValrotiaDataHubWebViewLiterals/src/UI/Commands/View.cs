/*
 * Holds the keys for showing the login, page explorer, controls, scripts and properties views.
 * Further keys toggle their tabs, show the message and trace histories, and refresh.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class View
    {
        public const string ViewLogin = "COMMAND_ViewLogin";
        public const string ViewPageExplorer = "COMMAND_ViewPageExplorer";
        public const string ViewControls = "COMMAND_ViewControls";
        public const string ViewScripts = "COMMAND_ViewScripts";
        public const string ViewProperties = "COMMAND_ViewProperties";

        /// <summary>
        /// The tab visibility toggles pair with the view keys above for pages, controls, scripts
        /// and properties. Login has no tab toggle.
        /// </summary>
        public const string TogglePagesTabVisibility = "COMMAND_TogglePagesTabVisibility";
        public const string ToggleControlsTabVisibility = "COMMAND_ToggleControlsTabVisibility";
        public const string ToggleScriptsTabVisibility = "COMMAND_ToggleScriptsTabVisibility";
        public const string TogglePropertiesTabVisibility = "COMMAND_TogglePropertiesTabVisibility";

        public const string ViewApplicationMessageHistory = "COMMAND_ViewApplicationMessageHistory";
        public const string ViewConnectionMessageHistory = "COMMAND_ViewConnectionMessageHistory";
        public const string ViewTraceHistory = "COMMAND_ViewTraceHistory";

        /// <summary>
        /// Refresh and RefreshPagesAndControls are separate keys, and the first value is the
        /// leading part of the second.
        /// </summary>
        public const string Refresh = "COMMAND_Refresh";
        public const string RefreshPagesAndControls = "COMMAND_RefreshPagesAndControls";
    }
}
