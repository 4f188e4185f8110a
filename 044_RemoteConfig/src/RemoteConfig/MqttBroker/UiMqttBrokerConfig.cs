using Valrotia.NancyApi.Model;

namespace RemoteConfig.MqttBroker
{
	/// <summary>
	/// Closes UiFeatureConfig over MqttServerConfig for the broker control's generic base.
	/// </summary>
	public class UiMqttBrokerConfig : UiFeatureConfig<MqttServerConfig>
    {
	
    }
}
