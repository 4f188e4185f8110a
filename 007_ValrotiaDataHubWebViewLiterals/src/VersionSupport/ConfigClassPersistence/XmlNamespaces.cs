namespace Valrotia.DataHubWebView.Literals.VersionSupport.ConfigClassPersistence
{
   /// <summary>
   /// Namespace strings for saved config objects; changing either breaks reading configurations
   /// saved with the old value.
   /// </summary>
   public static class XmlNamespaces
   {
      /// <summary>
      /// Unversioned namespace, used without formatting.
      /// </summary>
      public const string Default = "clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure";

      // note the use of {0} to indicate we supply the version when we use namespace
      public const string Versioned = "clr-namespace:Valrotia.DataHubWebView.Versioned.Version_{0};assembly=DataHubWebViewApplicationInfrastructure";
   }
}
