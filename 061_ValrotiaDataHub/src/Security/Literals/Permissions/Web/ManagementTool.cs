namespace Valrotia.DataHub.Security.Literals.Permissions.Web {
    /// <summary>
    /// Only one task is defined here. Its prefix, "WebViewManagementTool_", differs from the prefix
    /// in Connection.
    /// </summary>
    public static class ManagementTool {
        public const string
            /// <summary>
            /// The task of viewing the DataHub Management Tool UI in a browser, or communicating with it from a
            /// standalone application or a compliant controller.
            /// </summary>
            Connect = "WebViewManagementTool_Connect";
    }
}
