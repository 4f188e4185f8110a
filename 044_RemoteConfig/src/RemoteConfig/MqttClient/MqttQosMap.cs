/*
 * Holds the three MQTT QoS levels as a shared static list, pairing each display name with its
 * numeric value 0, 1 or 2.
 */
using System.Collections.ObjectModel;

namespace RemoteConfig.MqttClient
{
	public class MqttQosMap
	{
		public string Name { get; set; }
		public int Value { get; set; }
		public static ObservableCollection<MqttQosMap> AllQos = new ObservableCollection<MqttQosMap> {
			new MqttQosMap() { Name = "At Most Once (0)", Value = 0 },
			new MqttQosMap() { Name = "At Least Once (1)", Value = 1 },
			new MqttQosMap() { Name = "Exactly Once (2)", Value = 2 } };
	}
}
