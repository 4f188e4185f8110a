/*
 * Adapts the generated MQTT broker API client to IFeatureApi over MqttServerConfig, and builds it
 * with a null Configuration.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.MqttBroker
{
	public class MqttBrokerApiWrapper : MqttbrokerApi, IFeatureApi<MqttServerConfig>
    {
		public MqttBrokerApiWrapper() : base((Configuration)null)
		{			
		}
	}
}
