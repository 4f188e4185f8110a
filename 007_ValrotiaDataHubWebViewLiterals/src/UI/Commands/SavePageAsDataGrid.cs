/*
 * Holds only the column toggle prefix for the save-page-as grid, which ends in an underscore like
 * the other prefixes.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class SavePageAsDataGrid
    {
        public const string ToggleGridColumnCommandPrefix = "COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_";
    }
}
