namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    public static class Miscellaneous
    {
        // these are all of the "extra" literals that appear throughout the DHWebViewClient application
        public const string ThemeBorderThickness = "ThemeBorderThickness";
        /// <summary>
        /// The AsDouble names come beside ThemeBorderThickness as separate keys.
        /// </summary>
        public const string ThemeBorderThicknessAsDouble = "ThemeBorderThicknessAsDouble";
        public const string ThemeGridLineThicknessAsDouble = "ThemeGridLineThicknessAsDouble";
        public const string ThemeShadowOpacity = "ThemeShadowOpacity";
    }
}
