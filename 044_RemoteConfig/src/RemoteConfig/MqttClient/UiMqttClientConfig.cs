using Valrotia.NancyApi.Model;

namespace RemoteConfig.MqttClient
{
	/// <summary>
	/// Closes UiFeatureConfig over MqttClientConfiguration for the MQTT client configuration UI.
	/// </summary>
	public class UiMqttClientConfig : UiFeatureConfig<MqttClientConfiguration>
    {
	
    }
}
