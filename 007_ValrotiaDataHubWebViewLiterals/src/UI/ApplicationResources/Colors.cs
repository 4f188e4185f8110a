using System.Linq;

namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    // the values in this list are the ones that appear in known resource files (commonly mapped over in implicit themes);
    //  if implicit themes want to map their own key-value pairs, they're free to do so, but they will only be stored in the
    //  page, unless loaded and read explicitly via Silverlight or C# code (and overwriting duplicates will not happen)
    public static class Colors
    {
        // certain literals are intentionally missing from here, particularly the ones we don't want any implicit theme to handle/affect
        public const string ValrotiaDarkBlue = "ValrotiaDarkBlue";
        /// <summary>
        /// These are fixed colors, kept apart from the Theme colors that implicit themes can remap.
        /// </summary>
        public const string ValrotiaLightBlue = "ValrotiaLightBlue";

        // these are the core literals
        public const string ThemeVeryLightColor = "ThemeVeryLightColor";
        /// <summary>
        /// Each core color name here has a Brush counterpart with the same stem in Brushes.
        /// </summary>
        public const string ThemeLightColor = "ThemeLightColor";
        public const string ThemeMediumColor = "ThemeMediumColor";
        public const string ThemeDarkColor = "ThemeDarkColor";
        public const string ThemeVeryDarkColor = "ThemeVeryDarkColor";

        public const string ThemeTextColor = "ThemeTextColor";
        public const string ThemeReverseTextColor = "ThemeReverseTextColor";
        public const string ThemeDarkOutlineColor = "ThemeDarkOutlineColor";

        public const string ThemeNeutralVeryLightColor = "ThemeNeutralVeryLightColor";
        public const string ThemeNeutralLightColor = "ThemeNeutralLightColor";
        public const string ThemeNeutralMediumColor = "ThemeNeutralMediumColor";
        public const string ThemeNeutralDarkColor = "ThemeNeutralDarkColor";
        public const string ThemeNeutralVeryDarkColor = "ThemeNeutralVeryDarkColor";

        public const string ThemeShadowColor = "ThemeShadowColor";

        /// <summary>
        /// The error colors have no matching Brush constants in Brushes.
        /// </summary>
        public const string ThemeErrorFillColor = "ThemeErrorFillColor";
        public const string ThemeErrorTextColor = "ThemeErrorTextColor";
    }
}
