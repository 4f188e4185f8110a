/*
 * XAML clr-namespace mapping that ties a CLR namespace to its assembly.
 */
namespace Valrotia.DataHub.WebContent.Literals.PlatformSupport.XmlNodes {
    public static class Namespaces {
        public const string AppInf = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure";
    }
}
