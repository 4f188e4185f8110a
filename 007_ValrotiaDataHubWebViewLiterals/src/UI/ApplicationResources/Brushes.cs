/*
 * Names the brush resource keys used by the theme: a light-to-dark scale, accents, text and
 * outline, a neutral scale, chrome such as status text, menus, tabs and dialog title bars, and
 * highlight brushes for dynamic elements. Each value equals its member name, with the two
 * exceptions noted below.
 */
using System.Linq;

namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    public static class Brushes
    {
        // certain literals are intentionally missing from here, particularly the ones that combine
        //  various mini-theme settings to produce a whole design element; the Images don't count
        public const string ThemeVeryLightBrush = "ThemeVeryLightBrush";
        public const string ThemeLightBrush = "ThemeLightBrush";
        public const string ThemeMediumBrush = "ThemeMediumBrush";
        public const string ThemeDarkBrush = "ThemeDarkBrush";
        public const string ThemeVeryDarkBrush = "ThemeVeryDarkBrush";
        public const string ThemeLightAccentBrush = "ThemeLightAccentBrush";
        public const string ThemeDarkAccentBrush = "ThemeDarkAccentBrush";

        public const string ThemeTextBrush = "ThemeTextBrush";
        public const string ThemeReverseTextBrush = "ThemeReverseTextBrush";
        public const string ThemeDarkOutlineBrush = "ThemeDarkOutlineBrush";

        public const string ThemeNeutralVeryLightBrush = "ThemeNeutralVeryLightBrush";
        public const string ThemeNeutralLightBrush = "ThemeNeutralLightBrush";
        public const string ThemeNeutralMediumBrush = "ThemeNeutralMediumBrush";
        public const string ThemeNeutralDarkBrush = "ThemeNeutralDarkBrush";
        public const string ThemeNeutralVeryDarkBrush = "ThemeNeutralVeryDarkBrush";

        public const string StatusTextBrush = "StatusTextBrush";
        public const string MenuTextBrush = "MenuTextBrush";

        public const string TabBorderBrush = "TabBorderBrush";
        /// <summary>
        /// The value is ThemeGlossyButtonColor, without the _Prefix part; the name marks it as the
        /// start of longer keys rather than a complete key.
        /// </summary>
        public const string ThemeGlossyButtonColor_Prefix = "ThemeGlossyButtonColor";
        public const string ThemeMenuBarBrush = "ThemeMenuBarBrush";
        /// <summary>
        /// The _Glossy variant is a separate key and is not built from ThemeMenuBarBrush.
        /// </summary>
        public const string ThemeMenuBarBrush_Glossy = "ThemeMenuBarBrush_Glossy";
        public const string ThemeDialogTitleBarBrush = "ThemeDialogTitleBarBrush";

        public const string ThemeDynamicElementHoverBrush = "ThemeDynamicElementHoverBrush";
        public const string ThemeDynamicElementHoverGroupBrush = "ThemeDynamicElementHoverGroupBrush";
        public const string ThemeDynamicElementSimpleBindingSourceBrush = "ThemeDynamicElementSimpleBindingSourceBrush";
        public const string ThemeDynamicElementDataBindingQualityBadBrush = "ThemeDynamicElementDataBindingQualityBadBrush";
        public const string ThemeDynamicElementScriptErrorBrush = "ThemeDynamicElementScriptErrorBrush";

        /// <summary>
        /// ThemeLayoutRootBackgroundBrush is an alias holding ThemeDarkBrush's string, so looking
        /// it up returns the dark theme brush, and changing ThemeDarkBrush changes both.
        /// </summary>
        public const string ThemeLayoutRootBackgroundBrush = ThemeDarkBrush;
    }
}
