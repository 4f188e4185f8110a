/*
 * Exposes the generated OPC DA API as the feature API, built with a null configuration.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcDa
{
    public class OpcDaApiWrapper : OpcdaApi, IFeatureApi<OpcDaConfiguration>
    {
        public OpcDaApiWrapper() :
            base((Configuration) null)
        {
        }
    }
}
