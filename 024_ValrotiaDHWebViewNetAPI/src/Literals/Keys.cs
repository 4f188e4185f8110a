using Valrotia.DHWebViewNetAPI.Literals;

namespace Valrotia.DHWebViewNetAPI.Literals
{
    namespace KnownCategories
    {
        /// <summary>
        /// These constants are fixed keys for saved user settings. Changing a value would stop
        /// settings that were saved under the old key from being found again.
        /// </summary>
        public static class Keys
        {
            /// <summary>
            /// We can use this to reload the exact collection we expect
            /// </summary>
            public const string Containers = "ControlsContainers";
            /// <summary>
            /// We can use this to reload the exact color we expect
            /// </summary>
            public const string ColorPreferences = "ColorPreferences";
            /// <summary>
            /// We can use this to reload the exact scriptcookies we expect
            /// </summary>
            public const string ScriptCookies = "ScriptCookies";
        }
    }
}
