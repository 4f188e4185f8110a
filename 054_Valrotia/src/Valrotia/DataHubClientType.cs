/*
 * Groups string constants naming client kinds; because they are const, each value is copied into
 * calling assemblies at compile time, so changing one means rebuilding those callers.
 */
namespace Valrotia {
    public static class DataHubClientType {
        /// <summary>
        /// Some values share prefixes: "WebView Client", "WebView Client (mobile)" and "WebView"
        /// all start with "WebView", so matching must compare whole strings, not prefixes.
        /// </summary>
        public const string
            WebView = "WebView Client",
            MobileWebView = "WebView Client (mobile)",
            WebViewServer = "WebView",
            TcpIncoming = "TCP Incoming",
            TcpOutgoing = "TCP Outgoing",
            TcpListener = "TCP Listener",
            HttpStream = "HTTP(S) Socket",
            WebSocket = "WebSocket",
            Historian = "Data Historian",
            Sysmon = "Sysmon",
            Fieldgate = "Fieldgate",
            Gamma = "Gamma Scripting Engine",
            SecurityManager = "Security Manager",
            StatsManager = "Statistics",
            DataViewer = "Built-in Data Viewer",
            Mainline = "Mainline",
            WebServer = "Web Server",
            DdeIncoming = "DDE Incoming",
            DdeOutgoing = "DDE Outgoing",
            XmlConfigWatcher = "Config Manager Watcher",
            OpcDa = "OPC",
            OpcDaIncoming = "OPC Group",
            ContentManager           = "Content Manager",
            ContentManagerFileWatcher = "Content Manager File Watcher";
    }
}
