namespace Valrotia.DataHub.Security.Literals.Permissions.Web {
    /// <summary>
    /// Every value starts with "WebView_". Any code that groups tasks by that prefix depends on it
    /// staying the same.
    /// </summary>
    public static class Connection {
        public const string
            /// <summary>
            /// The task of connecting to a DataHub Web Server and using its services.
            /// </summary>
            Connect = "WebView_Connect",

            /// <summary>
            /// The task of specifying the data protocol used in connecting to a DataHub Web Server.
            /// </summary>
            SetDataProtocol = "WebView_SetDataProtocol";
    }
}
