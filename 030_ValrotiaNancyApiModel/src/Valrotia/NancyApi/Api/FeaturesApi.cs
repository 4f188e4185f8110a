using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The features configuration (config/features).
    /// </summary>
    public class FeaturesApi : ConfigurationApi<FeaturesConfiguration>
    {
        public FeaturesApi() : this((Configuration)null)
        {
        }

        public FeaturesApi(string basePath) : base("features", basePath)
        {
        }

        public FeaturesApi(Configuration configuration) : base("features", configuration)
        {
        }
    }
}
