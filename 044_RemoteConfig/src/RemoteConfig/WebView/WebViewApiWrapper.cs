/*
 * Marks WebViewApi as an IFeatureApi for WebViewConfiguration without adding members.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.WebView
{
    public class WebViewApiWrapper : WebViewApi, IFeatureApi<WebViewConfiguration>
    {
    }
}
