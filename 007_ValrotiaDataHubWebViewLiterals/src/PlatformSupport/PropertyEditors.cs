namespace Valrotia.DataHubWebView.Literals.PlatformSupport
{
    /// <summary>
    /// Literals corresponding to the editor types defined in {WebView}|Content|PropertyEditors-default.xml.
    /// </summary>
    public static class PropertyEditors
    {
        /// <summary>
        /// Joins all three platforms with "|", which gives "Silverlight|HTML5|WPF". The empty
        /// strings at either end add nothing.
        /// </summary>
        public const string EditorTypeClass = "" + ClientPlatforms.Silverlight + "|" + ClientPlatforms.HTML5 + "|" + ClientPlatforms.WPF + "";
    }
}
