/*
 * Holds the keys for changing the theme, showing the options dialog or its trace configuration
 * variant, and showing the script cookies dialog.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Options
    {
        public const string ChangeTheme = "COMMAND_ChangeTheme";
        public const string ShowOptionsDialog = "COMMAND_ShowOptionsDialog";
        public const string ShowOptionsDialog_TraceConfiguration = "COMMAND_ShowOptionsDialog_TraceConfiguration";
        public const string ShowScriptCookiesDialog = "COMMAND_ShowScriptCookiesDialog";
    }
}
