/*
 * Pairs the XML prefix "dh" with a clr-namespace mapping to Valrotia.DataHubWebView in the
 * DataHubWebViewApplicationInfrastructure assembly.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment {
  public static class XmlNamespacePrefixes {
    public const string ApplicationInfrastructure = @"dh";
  }

  public static class XmlNamespaces {
    public const string ApplicationInfrastructure = @"clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure";
  }
}
