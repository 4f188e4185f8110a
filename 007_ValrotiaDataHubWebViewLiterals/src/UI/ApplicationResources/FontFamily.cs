/*
 * Names font family resource keys for the themed parts of the interface: menus, status bar, the
 * explorer body, header and title, dialog caption and content, and text blocks and text boxes.
 * Each value equals its member name, and FontSize and FontWeight use the same naming pattern for
 * the parts they cover.
 */
namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    public static class FontFamily
    {
        public const string ThemeMenuFontFamily = "ThemeMenuFontFamily";
        public const string ThemeStatusBarFontFamily = "ThemeStatusBarFontFamily";
        public const string ThemeExplorerFontFamily = "ThemeExplorerFontFamily";
        public const string ThemeExplorerHeaderFontFamily = "ThemeExplorerHeaderFontFamily";
        public const string ThemeExplorerTitleFontFamily = "ThemeExplorerTitleFontFamily";
        public const string ThemeDialogCaptionFontFamily = "ThemeDialogCaptionFontFamily";
        public const string ThemeDialogContentFontFamily = "ThemeDialogContentFontFamily";
        public const string ThemeTextBlockFontFamily = "ThemeTextBlockFontFamily";
        public const string ThemeTextBoxFontFamily = "ThemeTextBoxFontFamily";
    }
}
