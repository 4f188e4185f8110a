/*
 * Turns a native mosquitto_message struct into a managed object, reading id, topic, QoS and retain
 * from the stored struct and copying the payload bytes once at construction.
 */
using System.Runtime.InteropServices;

namespace Plugin_Mqtt.Mosquitto
{
    public class MosquittoMessage
    {
        private mosquitto_message RawMessage;
        public byte[] Payload;

        public int MessageId => RawMessage.mid;

        public string Topic => RawMessage.topic;

        public int Qos => RawMessage.qos;

        public bool Retain => RawMessage.retain;

        public MosquittoMessage(mosquitto_message message)
        {
            RawMessage = message;

            // Copying the payload gives the object its own bytes, separate from the native buffer.
            Payload = new byte[message.payloadlen];
            // A zero-length payload leaves an empty array and skips the copy from the native
            // pointer.
            if (message.payloadlen > 0)
            {
                Marshal.Copy(
                    message.payload,
                    Payload,
                    0,
                    message.payloadlen);
            }
        }
    }
}
