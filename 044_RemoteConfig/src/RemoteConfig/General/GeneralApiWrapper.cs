/*
 * Adapts the general API client to the feature API interface, passing a null client configuration
 * to its base.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.General
{
    public class GeneralApiWrapper : GeneralApi, IFeatureApi<GeneralConfiguration>
    {
        public GeneralApiWrapper() : base((Valrotia.NancyApi.Client.Configuration)null)
        {
        }
    }

}
