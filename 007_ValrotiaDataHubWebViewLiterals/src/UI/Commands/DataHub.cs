/*
 * Holds the keys for two global toggles, read-only mode and suspension of design-mode updates.
 * Both sit under COMMAND_DataHub_.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class DataHub
    {
        public const string ToggleGlobalReadOnly = "COMMAND_DataHub_ToggleGlobalReadOnly";
        public const string ToggleSuspendDesignModeUpdates = "COMMAND_DataHub_ToggleSuspendDesignModeUpdates";
    }
}
