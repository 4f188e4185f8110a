/*
 * Option names grouped in nested classes whose names match the ColorPreferences and Containers
 * members of Keys.
 */
using System;

namespace Valrotia.DataHubWebView.Literals.Options.KnownCategories
{
    public static class Options
    {
        public static class ColorPreferences
        {
            /// <summary>
            /// Each value ends in "Color" while the constant's name does not; for example,
            /// Background is "BackgroundColor".
            /// </summary>
            public const string Background  = "BackgroundColor";
            public const string Foreground  = "ForegroundColor";
            public const string Text        = "TextColor";
        }

        public static class Containers
        {
            public const String Scaling           = "Scaling";
            public const String CanUngroup        = "CanUngroup";
            public const String CanSelectChild    = "CanSelectChild";
            public const String ShowDesignTimeBorder = "ShowDesignTimeBorder";
        }
    }
}
