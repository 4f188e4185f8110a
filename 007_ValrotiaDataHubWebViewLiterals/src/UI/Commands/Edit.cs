/*
 * Holds the keys for the standard edit commands and for copying a selected message history item.
 * The values are short, such as COMMAND_Delete, and differ from the longer Controls and
 * DrawingSurface delete keys.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Edit
    {
        public const string Undo = "COMMAND_Undo";
        public const string Redo = "COMMAND_Redo";
        public const string Cut = "COMMAND_Cut";
        public const string Copy = "COMMAND_Copy";
        public const string Duplicate = "COMMAND_Duplicate";
        public const string Paste = "COMMAND_Paste";
        public const string Delete = "COMMAND_Delete";
        public const string Find = "COMMAND_Find";
        public const string Replace = "COMMAND_Replace";
        public const string InsertComment = "COMMAND_InsertComment";

        public const string CopySelectedMessageHistoryItem = "COMMAND_CopySelectedMessageHistoryItem";
    }
}
