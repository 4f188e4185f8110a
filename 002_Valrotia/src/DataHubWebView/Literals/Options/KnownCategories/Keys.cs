/*
 * Category key strings. Containers maps to "ControlsContainers", not its own name, so look values
 * up through the constant.
 */
using System;

namespace Valrotia.DataHubWebView.Literals.Options.KnownCategories
{
    public static class Keys
    {
        public const String Containers      = @"ControlsContainers";
        public const String ColorPreferences = @"ColorPreferences";
        public const String ScriptCookies   = @"ScriptCookies";
    }
}
