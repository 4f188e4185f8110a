using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The WebView configuration (config/webview).
    /// </summary>
    public class WebViewApi : ConfigurationApi<WebViewConfiguration>, IWebViewApi
    {
        public WebViewApi() : this((Configuration)null)
        {
        }

        public WebViewApi(string basePath) : base("webview", basePath)
        {
        }

        public WebViewApi(Configuration configuration) : base("webview", configuration)
        {
        }
    }
}
