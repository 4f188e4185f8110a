/*
 * Names font size resource keys for the same interface parts as FontFamily, with each value equal
 * to its member name. It adds two small variants, one for the explorer and one for dialog content,
 * that have no font family or weight key of their own.
 */
namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    public static class FontSize
    {
        public const string ThemeMenuFontSize = "ThemeMenuFontSize";
        public const string ThemeStatusBarFontSize = "ThemeStatusBarFontSize";
        public const string ThemeExplorerFontSize = "ThemeExplorerFontSize";
        public const string ThemeExplorerHeaderFontSize = "ThemeExplorerHeaderFontSize";
        public const string ThemeExplorerTitleFontSize = "ThemeExplorerTitleFontSize";
        public const string ThemeExplorerSmallFontSize = "ThemeExplorerSmallFontSize";
        public const string ThemeDialogCaptionFontSize = "ThemeDialogCaptionFontSize";
        public const string ThemeDialogContentFontSize = "ThemeDialogContentFontSize";
        public const string ThemeDialogContentSmallFontSize = "ThemeDialogContentSmallFontSize";
        public const string ThemeTextBlockFontSize = "ThemeTextBlockFontSize";
        public const string ThemeTextBoxFontSize = "ThemeTextBoxFontSize";
    }
}
