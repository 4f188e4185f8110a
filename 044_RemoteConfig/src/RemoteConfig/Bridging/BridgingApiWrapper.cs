/*
 * Adapts the generated bridging API client to IFeatureApi for bridging configuration, built with a
 * null client configuration.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Bridging
{
    /// <summary>
    /// Bridging API wrapper.
    /// </summary>
    public class BridgingApiWrapper : BridgingApi, IFeatureApi<BridgingConfiguration>
    {
        public BridgingApiWrapper()
            : base((Configuration)null)
        {
        }
    }
}
