namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Types of DataHub sessions
    /// </summary>
    public enum SessionTypes
    {
        /// <summary>
        /// The numbers are explicit, so stored values keep their meaning; IsWebViewSession covers
        /// both 2 and 3.
        /// </summary>
        Unknown = 0,
        Data = 1,
        WebView = 2,
        MobileWebView = 3,
        Portal = 4,
        BillingPortal = 5,
        ServiceManager = 6,
        // The names the security plugin and the content manager use: the kinds above, and the
        // client and internal kinds it tells apart.
        DataConnection = Data,
        WebViewUser = WebView,
        PortalUser = Portal,
        WebViewGuest = 7,
        PortalGuest = 8,
        WebInternal = 9,
        InternalService = 10,
        ClientApplication = 11,
        ClientScriptTool = 12,
        ClientExcelAddIn = 13,
        ClientRestAdapter = 14,
        SilverlightClient = 15,
        HTMLClient = 16
    }
}
