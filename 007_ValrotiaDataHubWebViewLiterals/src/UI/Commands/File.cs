/*
 * Holds the keys for the file commands create, open, save, save as and exit. These short values
 * differ from the page and control keys.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class File
    {
        public const string Create = "COMMAND_Create";
        public const string Open = "COMMAND_Open";
        public const string Save = "COMMAND_Save";
        public const string SaveAs = "COMMAND_SaveAs";
        public const string Exit = "COMMAND_Exit";
    }
}
