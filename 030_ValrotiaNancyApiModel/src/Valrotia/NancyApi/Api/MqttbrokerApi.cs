using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The MQTT broker configuration (config/mqttbroker).
    /// </summary>
    public class MqttbrokerApi : ConfigurationApi<MqttServerConfig>
    {
        public MqttbrokerApi() : this((Configuration)null)
        {
        }

        public MqttbrokerApi(string basePath) : base("mqttbroker", basePath)
        {
        }

        public MqttbrokerApi(Configuration configuration) : base("mqttbroker", configuration)
        {
        }
    }
}
