/*
 * Control ID strings for Beta, Beta2 and V1, differing only in their trailing number.
 */
namespace Valrotia.DataHubWebView.Literals.Symbol.VersionSupport
{
    public static class ControlIDs
    {
        public const string Beta = "Valrotia:Symbol:1";
        public const string Beta2 = "Valrotia:Symbol:2";
        public const string V1 = "Valrotia:Symbol:3";
    }
}
