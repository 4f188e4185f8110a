/*
 * Names of the symbol sets; Default refers to SymbolFactory, so it equals "Symbol Factory".
 */
namespace Valrotia.DataHubWebView.Literals.Symbol.VersionSupport
{
    public static class SymbolSets
    {
        public const string Default = SymbolFactory;
        public const string ValrotiaSymbols = "Valrotia Symbols";
        public const string SymbolFactory = "Symbol Factory";
    }
}
