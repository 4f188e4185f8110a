/*
 * Presents the MQTT client API as a feature API, passing a null Configuration to its base
 * constructor.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.MqttClient
{
	public class MqttClientApiWrapper : MqttclientApi, IFeatureApi<MqttClientConfiguration>
	{
		public MqttClientApiWrapper() : base((Configuration)null)
		{

		}
	}
}
