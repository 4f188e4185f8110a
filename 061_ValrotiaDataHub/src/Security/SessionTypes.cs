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
        ServiceManager = 6
    }
}
