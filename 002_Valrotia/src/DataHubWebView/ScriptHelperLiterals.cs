/*
 * Short uppercase function names nested in an internal class. GET and SET form one getter and
 * setter pair, and GETP and SETP form a separate property pair.
 */
using System;

namespace Valrotia.DataHubWebView
{
    internal static class ScriptHelperLiterals
    {
        public static class ScriptFunctions
        {
            public const String ScriptPointValueGetter  = @"VAL";
            public const String ScriptPointGetter       = @"GET";
            public const String ScriptPointSetter       = @"SET";
            public const String ScriptPropertyGetter    = @"GETP";
            public const String ScriptPropertySetter    = @"SETP";
            public const String ScriptDebug             = @"DEBUG";
        }
    }
}
