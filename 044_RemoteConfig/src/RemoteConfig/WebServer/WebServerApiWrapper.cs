/*
 * Marks WebserverApi as an IFeatureApi for WebServerConfiguration without adding members.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.WebServer
{
    public class WebServerApiWrapper : WebserverApi, IFeatureApi<WebServerConfiguration>
    {
    }
}
