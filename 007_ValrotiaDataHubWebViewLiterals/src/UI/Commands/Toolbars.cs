/*
 * Holds the keys for toggling the standard, formatting, data, drawing, arranging and zoom
 * toolbars, for managing control toolbars, and for setting control toolbar icon size. All values
 * sit directly under COMMAND_.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Toolbars
    {
        public const string ToggleStandardToolbarVisibility = "COMMAND_ToggleStandardToolbarVisibility";
        public const string ToggleFormattingToolbarVisibility = "COMMAND_ToggleFormattingToolbarVisibility";
        public const string ToggleDataToolbarVisibility = "COMMAND_ToggleDataToolbarVisibility";
        public const string ToggleDrawingToolbarVisibility = "COMMAND_ToggleDrawingToolbarVisibility";
        public const string ToggleArrangingToolbarVisibility = "COMMAND_ToggleArrangingToolbarVisibility";
        public const string ToggleZoomToolbarVisibility = "COMMAND_ToggleZoomToolbarVisibility";

        /// <summary>
        /// Control toolbars have separate show, hide and toggle keys, plus show-all and hide-all
        /// keys. The fixed toolbars above have only toggle keys.
        /// </summary>
        public const string ShowControlToolbar = "COMMAND_ShowControlToolbar";
        public const string HideControlToolbar = "COMMAND_HideControlToolbar";
        public const string ToggleControlToolbarVisibility = "COMMAND_ToggleControlToolbarVisibility";
        public const string ShowAllControlToolbars = "COMMAND_ShowAllControlToolbars";
        public const string HideAllControlToolbars = "COMMAND_HideAllControlToolbars";

        /// <summary>
        /// The three icon sizes are named by the suffixes Small, Medium and Large, the same words
        /// the nudge steps use.
        /// </summary>
        public const string SetControlToolbarIconSize_Small = "COMMAND_SetControlToolbarIconSize_Small";
        public const string SetControlToolbarIconSize_Medium = "COMMAND_SetControlToolbarIconSize_Medium";
        public const string SetControlToolbarIconSize_Large = "COMMAND_SetControlToolbarIconSize_Large";
    }
}
