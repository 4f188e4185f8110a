using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The hub's about information (config/about), read only.
    /// </summary>
    public class AboutApi : ApiAccessor
    {
        public AboutApi() : this((Configuration)null)
        {
        }

        public AboutApi(string basePath) : base(basePath)
        {
        }

        public AboutApi(Configuration configuration) : base(configuration)
        {
        }

        public async Task<AboutConfiguration> GetConfigurationAsync()
        {
            return (await CallAsync<AboutConfiguration>("GetConfiguration", Method.GET, "about")).Data;
        }
    }
}
