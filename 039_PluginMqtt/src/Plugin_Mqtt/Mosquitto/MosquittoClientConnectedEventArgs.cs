/*
 * Carries a connected client's full MosquittoClientInfo; the base event data receives only the
 * client's id.
 */
using MQTTnet;
using MQTTnet.Diagnostics;
using MQTTnet.Protocol;
using MQTTnet.Server;

namespace Plugin_Mqtt.Mosquitto
{
    public class MosquittoClientConnectedEventArgs : MqttClientConnectedEventArgs
    {
        public MosquittoClientInfo ClientInfo;
        public MosquittoClientConnectedEventArgs(MosquittoClientInfo info) : base (info.id)
        {
            ClientInfo = info;
        }
   }
}
