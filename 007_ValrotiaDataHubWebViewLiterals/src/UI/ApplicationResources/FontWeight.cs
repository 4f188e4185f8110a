/*
 * Names font weight resource keys for menus, status bar, the explorer body, header and title, and
 * dialog caption and content; unlike FontFamily and FontSize, it has no text block or text box
 * entry.
 */
namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    public static class FontWeight
    {
        public const string ThemeMenuFontWeight = "ThemeMenuFontWeight";
        public const string ThemeStatusBarFontWeight = "ThemeStatusBarFontWeight";
        public const string ThemeExplorerFontWeight = "ThemeExplorerFontWeight";
        public const string ThemeExplorerHeaderFontWeight = "ThemeExplorerHeaderFontWeight";
        public const string ThemeExplorerTitleFontWeight = "ThemeExplorerTitleFontWeight";
        public const string ThemeDialogCaptionFontWeight = "ThemeDialogCaptionFontWeight";
        public const string ThemeDialogContentFontWeight = "ThemeDialogContentFontWeight";
    }
}
