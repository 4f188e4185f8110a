using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The redundancy configuration (config/redundancy).
    /// </summary>
    public class RedundancyApi : ConfigurationApi<RedundancyConfiguration>, IRedundancyApi
    {
        public RedundancyApi() : this((Configuration)null)
        {
        }

        public RedundancyApi(string basePath) : base("redundancy", basePath)
        {
        }

        public RedundancyApi(Configuration configuration) : base("redundancy", configuration)
        {
        }
    }
}
