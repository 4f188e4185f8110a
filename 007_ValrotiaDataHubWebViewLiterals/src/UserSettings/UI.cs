/*
 * Holds user setting key prefixes, each ending in an underscore, plus DefaultCanvasProperties,
 * which is a plain name containing a space rather than a prefix.
 */
namespace Valrotia.DataHubWebView.Literals.UserSettings
{
    public static class UI
    {
        public const string OptionKeyPrefix = "OPTION_";
        public const string ScriptCookieKeyPrefix = "COOKIE_";
        public const string ToolbarVisibilityKeyPrefix = "TOOLBAR_VISIBILITY_";
        public const string ControlToolbarVisibilityKeyPrefix = "CONTROL_TOOLBAR_VISIBILITY_";

        public const string DefaultCanvasProperties = "Canvas Properties";
    }
}
