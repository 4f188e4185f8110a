using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The licences (config/licensing).
    /// </summary>
    public class LicensingApi : ConfigurationApi<LicensingConfiguration>
    {
        public LicensingApi() : this((Configuration)null)
        {
        }

        public LicensingApi(string basePath) : base("licensing", basePath)
        {
        }

        public LicensingApi(Configuration configuration) : base("licensing", configuration)
        {
        }
    }
}
