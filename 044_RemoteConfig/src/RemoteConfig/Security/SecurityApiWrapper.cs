/*
 * Exposes the security API through the IFeatureApi interface that SecurityConfigControl's generic
 * base works with.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;

namespace RemoteConfig.Security
{
    public class SecurityApiWrapper : SecurityApi, IFeatureApi<Valrotia.NancyApi.Model.SecurityConfiguration>
    {
        public SecurityApiWrapper() : base()
        {

        }
    }
}
