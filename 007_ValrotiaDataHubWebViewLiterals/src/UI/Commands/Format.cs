/*
 * Holds the keys for bold, italic and underline text, and for left, center or right text
 * alignment, each starting with COMMAND_FormatText. These differ from the element alignment keys,
 * which start with COMMAND_FormatAlign.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Format
    {
        public const string FormatTextBold = "COMMAND_FormatTextBold";
        public const string FormatTextItalic = "COMMAND_FormatTextItalic";
        public const string FormatTextUnderline = "COMMAND_FormatTextUnderline";
        public const string FormatTextAlignLeft = "COMMAND_FormatTextAlignLeft";
        public const string FormatTextAlignCenter = "COMMAND_FormatTextAlignCenter";
        public const string FormatTextAlignRight = "COMMAND_FormatTextAlignRight";
    }
}
