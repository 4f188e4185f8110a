/*
 * Adapts the InfluxDB API client to the feature API interface and builds the base client with a
 * null configuration.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.InfluxDB
{
    public class InfluxApiWrapper : InfluxdbApi, IFeatureApi<InfluxConfiguration>
    {
        public InfluxApiWrapper() : base((Configuration)null)
        {
        }
    }
}
