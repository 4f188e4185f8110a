namespace Valrotia.DataHubWebView.Literals.Security.Permissions.DataHub
{
    // Literals that correspond to permissions on Connection in Valrotia DataHub's security system.
    public static class Connection
    {
        // No data context needed
        public const string Connect = "Connect";

        // Needed to connect over an HTTP (i.e. not RAD) connection when this does not match the Admin.SetNetworkSecurity protocol setting
        public const string ConnectOverHttp = "ConnectOverHttp";

        // Needed to check that a certain protocol is available as switching option, used by WebView client
        public const string SelectDataProtocol_Http = "SelectDataProtocol_Http";
        /// <summary>
        /// This pairs with SelectDataProtocol_Http, and each one checks whether that protocol can
        /// be offered as a switching option.
        /// </summary>
        public const string SelectDataProtocol_Tcp = "SelectDataProtocol_Tcp";

        // Needed to switch protocol
        public const string SetDataProtocol = "SetDataProtocol";
    }
}
