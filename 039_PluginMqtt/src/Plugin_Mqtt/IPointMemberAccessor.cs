/*
 * Declares get/set access to a point member, with separate MQTT-form variants, and the three
 * last-will message kinds.
 */
using System.Collections.Concurrent;
using Valrotia;


namespace Plugin_Mqtt
{
    public interface IPointMemberAccessor
    {
        object Get(DataPoint point);
        object GetMqtt(DataPoint point);
        void Set(MqttVqt vqt, object value);
        void SetMqtt(MqttVqt vqt, object value);
    }

    public enum LastWillMessage
    {
        START,
        STOP,
        BrokerDown
    }

}
