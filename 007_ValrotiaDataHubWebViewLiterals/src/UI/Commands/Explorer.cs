/*
 * Holds the keys for setting the explorer width or its best-fit width, and for saving or toggling
 * a preferred maximum width.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public class Explorer
    {
        public const string SetWidth = "COMMAND_Explorer_SetWidth";
        public const string SetBestFitWidth = "COMMAND_Explorer_SetBestFitWidth";
        public const string SavePreferredMaxWidth = "COMMAND_Explorer_SavePreferredMaxWidth";
        public const string TogglePreferredMaxWidth = "COMMAND_Explorer_TogglePreferredMaxWidth";
    }
}
