using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The historian configuration (config/historian).
    /// </summary>
    public class HistorianApi : ConfigurationApi<HistorianConfiguration>
    {
        public HistorianApi() : this((Configuration)null)
        {
        }

        public HistorianApi(string basePath) : base("historian", basePath)
        {
        }

        public HistorianApi(Configuration configuration) : base("historian", configuration)
        {
        }
    }
}
