/*
 * Holds the class name SymbolMap as a shared constant.
 */
namespace Valrotia.DataHubWebView.Literals.Symbol.VersionSupport
{
    public static class ClassNames
    {
        public const string SymbolMap = "SymbolMap";
    }
}
