/*
 * Pairs an MQTTnet pending-message overflow strategy with the display name shown for it.
 */
using MQTTnet.Server;

namespace Plugin_MqttBroker
{
	public class MqttOverflowStrategy
	{
		public MqttPendingMessagesOverflowStrategy Strategy { get; set; }

		public string Name { get; set; }

		public MqttOverflowStrategy(MqttPendingMessagesOverflowStrategy strategy, string name)
		{
			Strategy = strategy;
			Name = name;
		}
	}
}
