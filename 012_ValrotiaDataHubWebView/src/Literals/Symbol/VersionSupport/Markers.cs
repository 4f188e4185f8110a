/*
 * Holds Version as the name of the symbol map version attribute.
 */
namespace Valrotia.DataHubWebView.Literals.Symbol.VersionSupport
{
    public static class Markers
    {
        public const string SymbolMapVersionAttribute = "Version";
    }
}
