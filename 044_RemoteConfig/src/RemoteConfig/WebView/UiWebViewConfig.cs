/*
 * Specializes UiFeatureConfig for WebViewConfiguration without adding any members.
 */
using Valrotia.NancyApi.Model;

namespace RemoteConfig.WebView
{
    public class UiWebViewConfig : UiFeatureConfig<WebViewConfiguration>
    {
    }
}
