/*
 * Holds the loopback host name as a compile-time constant, inlined into callers.
 */
namespace Valrotia.DataHubWebView.Literals.Configuration {
    public static class WellKnownHosts {
        public const string Localhost = "localhost";
    }
}
