namespace Valrotia.DataHubWebView.Literals.UI.DataHubWebViewMain.Elements
{
    /// <summary>
    /// Literals corresponding to names of objects in Property Explorer Use Controls Silverlight page.
    /// </summary>
    public static class PropertyGrid
    {
        /// <summary>
        /// The constant names and values can differ. TabControl maps to "TabArea" and ConnectionTab
        /// maps to "ConnectTab".
        /// </summary>
        public const string TabControl = "TabArea";
        public const string ConnectionTab = "ConnectTab";
        public const string PagesTab = "PagesTab";
        public const string ControlsTab = "ControlsTab";
        public const string PropertiesTab = "PropertiesTab";
        public const string ScriptsTab = "ScriptsTab";
        public const string MessagesTab = "MessagesTab";
        public const string TestingTab = "TestingTab";
    }
}
