/*
 * Specializes UiFeatureConfig for WebServerConfiguration without adding any members.
 */
using Valrotia.NancyApi.Model;

namespace RemoteConfig.WebServer
{
    public class UiWebServerConfig : UiFeatureConfig<WebServerConfiguration>
    {
    }
}
