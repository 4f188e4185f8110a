/*
 * Nested constant names for script functions, here the DEBUG function.
 */
namespace Valrotia
{
    internal static class ScriptHelperLiterals
    {
        public static class ScriptFunctions
        {
            public const string ScriptDebug = "DEBUG";
        }
    }
}
