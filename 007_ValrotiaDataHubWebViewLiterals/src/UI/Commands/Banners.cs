/*
 * Holds the string keys for banner commands: setting the default banner layout, choosing no banner
 * or a top, bottom, left or right position, and toggling banners and their background, labels and
 * content. Each value is COMMAND_ followed by Banners_ and then the member name.
 */
namespace Valrotia.DataHubWebView.Literals.UI.Commands
{
    public static class Banners
    {
        public const string SetDefaultBanners = "COMMAND_Banners_SetDefaultBanners";
        public const string SetNone = "COMMAND_Banners_SetNone";
        public const string SetTop = "COMMAND_Banners_SetTop";
        public const string SetBottom = "COMMAND_Banners_SetBottom";
        public const string SetLeft = "COMMAND_Banners_SetLeft";
        public const string SetRight = "COMMAND_Banners_SetRight";
        public const string ToggleEnableDisable = "COMMAND_Banners_ToggleEnableDisable";
        public const string ToggleShowBackground = "COMMAND_Banners_ToggleShowBackground";
        public const string ToggleShowLabels = "COMMAND_Banners_ToggleShowLabels";
        public const string ToggleShowContent = "COMMAND_Banners_ToggleShowContent";
    }
}
