/*
 * Holds only the column toggle prefix for the options grid, which ends in an underscore like the
 * explorer prefixes.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class OptionsDataGrid
    {
        public const string ToggleGridColumnCommandPrefix = "COMMAND_OptionsDataGrid_ToggleGridColumnVisibility_";
    }
}
