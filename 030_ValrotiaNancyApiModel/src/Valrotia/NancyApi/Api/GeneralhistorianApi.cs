using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The General Historian configuration and status (config/generalhistorian).
    /// </summary>
    public class GeneralhistorianApi : ConfigurationApi<GeneralHistorianConfiguration>
    {
        public GeneralhistorianApi() : this((Configuration)null)
        {
        }

        public GeneralhistorianApi(string basePath) : base("generalhistorian", basePath)
        {
        }

        public GeneralhistorianApi(Configuration configuration) : base("generalhistorian", configuration)
        {
        }

        public async Task<GeneralHistorianStatusInformation> GetStatusInformationAsync()
        {
            return (await CallAsync<GeneralHistorianStatusInformation>("GetStatusInformation", Method.GET, "generalhistorian/getStatusInformation")).Data;
        }
    }
}
