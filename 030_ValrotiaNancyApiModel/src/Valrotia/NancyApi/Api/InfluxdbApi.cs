using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The InfluxDB configuration and status (config/influxdb).
    /// </summary>
    public class InfluxdbApi : ConfigurationApi<InfluxConfiguration>
    {
        public InfluxdbApi() : this((Configuration)null)
        {
        }

        public InfluxdbApi(string basePath) : base("influxdb", basePath)
        {
        }

        public InfluxdbApi(Configuration configuration) : base("influxdb", configuration)
        {
        }

        public async Task<InfluxDBStatusInformation> GetStatusInformationAsync()
        {
            return (await CallAsync<InfluxDBStatusInformation>("GetStatusInformation", Method.GET, "influxdb/getStatusInformation")).Data;
        }
    }
}
