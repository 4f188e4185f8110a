using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The bridging configuration (config/bridging).
    /// </summary>
    public class BridgingApi : ConfigurationApi<BridgingConfiguration>
    {
        public BridgingApi() : this((Configuration)null)
        {
        }

        public BridgingApi(string basePath) : base("bridging", basePath)
        {
        }

        public BridgingApi(Configuration configuration) : base("bridging", configuration)
        {
        }
    }
}
