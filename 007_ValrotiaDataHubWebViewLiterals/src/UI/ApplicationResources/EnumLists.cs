/*
 * Holds four enum list key prefixes, each ending in an underscore before the rest of the key.
 */
namespace Valrotia.DataHubWebView.Literals.UI.ApplicationResources
{
    public static class EnumLists
    {
        public const string EnumNamesPrefix = "EnumNames_";
        public const string EnumNamesAsStringsPrefix = "EnumNamesAsStrings_";
        public const string EnumValuesPrefix = "EnumValues_";
        public const string EnumDetailsPrefix = "EnumDetails_";
    }
}
