/*
 * Exposes FeaturesApi as an IFeatureApi<FeaturesConfiguration>, passing a null Configuration to
 * its base constructor.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Features
{
    public class FeaturesApiWrapper : FeaturesApi, IFeatureApi<FeaturesConfiguration>
    {
        public FeaturesApiWrapper() : base((Configuration)null) { }
    }
}
