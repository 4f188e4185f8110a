using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The general configuration (config/general).
    /// </summary>
    public class GeneralApi : ConfigurationApi<GeneralConfiguration>
    {
        public GeneralApi() : this((Configuration)null)
        {
        }

        public GeneralApi(string basePath) : base("general", basePath)
        {
        }

        public GeneralApi(Configuration configuration) : base("general", configuration)
        {
        }
    }
}
