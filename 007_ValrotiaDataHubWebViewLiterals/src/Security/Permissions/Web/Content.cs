/*
 * Names web content permissions: one for each uploadable content kind, namely pages, controls,
 * control assemblies, images, media, HTML, JavaScript and WebView scripts, plus Read. Each value
 * is the member name prefixed with WebContent_, unlike the unprefixed DataHub permission names.
 */
namespace Valrotia.DataHubWebView.Literals.Security.Permissions.Web
{
    /// <summary>
    /// Literals that correspond to permission mask names in Valrotia DataHub's security system.
    /// </summary>
    public static class Content
    {
        // Content permissions
        public const string UploadPage = "WebContent_UploadPage";
        public const string UploadControl = "WebContent_UploadControl";
        public const string UploadControlAssembly = "WebContent_UploadControlAssembly";
        public const string UploadImage = "WebContent_UploadImage"; 
        public const string UploadMedia = "WebContent_UploadMedia"; 
        public const string UploadHtml = "WebContent_UploadHtml"; 
        public const string UploadJavascript = "WebContent_UploadJavascript"; 
        public const string UploadWebViewScript = "WebContent_UploadWebViewScript"; 
        public const string Read = "WebContent_Read";
    }
}
