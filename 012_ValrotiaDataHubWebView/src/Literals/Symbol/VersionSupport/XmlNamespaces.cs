/*
 * XAML clr-namespace mappings into one assembly; formatting Versioned with 2 gives namespace
 * Valrotia.DataHubWebView.Versioned.Version_2.
 */
namespace Valrotia.DataHubWebView.Literals.Symbol.VersionSupport
{
    public static class XmlNamespaces
    {
        public const string Default = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure";
        public const string Versioned = "clr-namespace:Valrotia.DataHubWebView.Versioned.Version_{0};assembly=DataHubWebViewApplicationInfrastructure";
    }
}
