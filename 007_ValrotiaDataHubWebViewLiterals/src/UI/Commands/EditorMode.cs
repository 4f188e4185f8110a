/*
 * Holds the keys for entering, exiting or toggling run mode and for toggling kiosk view. Two more
 * keys choose whether run mode uses full screen or kiosk view. Entering and exiting have keys
 * separate from the toggle.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class EditorMode
    {
        public const string EnterRunMode = "COMMAND_EnterRunMode";
        public const string ExitRunMode = "COMMAND_ExitRunMode";
        public const string ToggleRunMode = "COMMAND_ToggleRunMode";
        public const string ToggleKioskView = "COMMAND_ToggleKioskView";
        public const string ToggleUseFullScreenInRunMode = "COMMAND_ToggleUseFullScreenInRunMode";
        public const string ToggleUseKioskViewInRunMode = "COMMAND_ToggleUseKioskViewInRunMode";
    }
}
