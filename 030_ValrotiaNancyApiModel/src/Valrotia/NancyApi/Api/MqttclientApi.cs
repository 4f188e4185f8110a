using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The MQTT client configuration and status, and its parser templates (config/mqttclient).
    /// </summary>
    public class MqttclientApi : ConfigurationApi<MqttClientConfiguration>
    {
        public MqttclientApi() : this((Configuration)null)
        {
        }

        public MqttclientApi(string basePath) : base("mqttclient", basePath)
        {
        }

        public MqttclientApi(Configuration configuration) : base("mqttclient", configuration)
        {
        }

        public async Task<MqttClientStatusInformation> GetStatusInformationAsync()
        {
            return (await CallAsync<MqttClientStatusInformation>("GetStatusInformation", Method.GET, "mqttclient/getStatusInformation")).Data;
        }

        public GetMqttParsersResult GetTemplates(string templateType)
        {
            return Call<GetMqttParsersResult>("GetTemplates", Method.GET, "mqttclient/getTemplates", null, Query("templateType", templateType)).Data;
        }
    }
}
