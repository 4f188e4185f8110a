/*
 * Extends an MQTTnet application message with a replacement payload field.
 */
using Newtonsoft.Json.Linq;

namespace Plugin_Mqtt.Mosquitto
{
    public class MqttBrokerMessage:MQTTnet.MqttApplicationMessage
    {
        public byte[] NewPayload;
        public MqttBrokerMessage() : base()
        {
        }
    }
}
