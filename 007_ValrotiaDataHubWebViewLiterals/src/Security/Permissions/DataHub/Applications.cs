namespace Valrotia.DataHubWebView.Literals.Security.Permissions.DataHub
{
    /// <summary>
    /// Literals that correspond to permission mask names in Valrotia DataHub's security system.
    /// </summary>
    public static class Applications
    {
        /// <summary>
        /// Literals for mobile web view permissions.
        /// </summary>
        public static class MobileWebView
        {
            // Allows connections
            public const string Connect = "MobileWebView_Connect";
        }

        /// <summary>
        /// Literals for web view permissions.
        /// </summary>
        public static class WebView
        {
            /// <summary>
            /// Be sure not to change the following names without also making sure they're reflected in the security file in each DataHubWebView installation.
            /// </summary>
            public const string Connect = "WebView_Connect";
            /// <summary>
            /// The DesignMode_ and RunMode_ names extend the base permission name, so each one is a
            /// narrower right under DesignMode or RunMode.
            /// </summary>
            public const string DesignMode = "WebView_DesignMode";
            public const string DesignMode_ChangeOptions = "WebView_DesignMode_ChangeOptions";
            public const string DesignMode_Troubleshoot = "WebView_DesignMode_Troubleshoot";
            public const string DesignMode_HTML5 = "WebView_DesignMode_HTML5";
            public const string RunMode = "WebView_RunMode";
            public const string RunMode_BrowseInternet = "WebView_RunMode_BrowseInternet";
            public const string RunMode_ChangeData = "WebView_RunMode_ChangeData";
        }

        /// <summary>
        /// Literals for WebViewManagementTool permissions.
        /// </summary>
        public static class WebViewManagementTool
        {
            /// <summary>
            /// This name follows the same Application_Right pattern as the web view permissions.
            /// </summary>
            public const string Connect = "WebViewManagementTool_Connect";
        }
    }
}
