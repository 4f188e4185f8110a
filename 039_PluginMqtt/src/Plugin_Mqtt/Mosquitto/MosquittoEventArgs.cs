/*
 * Plain EventArgs property bags that carry native handles as opaque UIntPtr values, along with the
 * topic, id, QoS, reason or credential data for each kind of broker notification.
 */
using System;

namespace Plugin_Mqtt.Mosquitto
{
    public class MosquittoEventArgs : EventArgs
    {
        /// <summary>
        /// No type here reads through these pointers; they are only stored.
        /// </summary>
        public UIntPtr Db { get; set; }

        public UIntPtr Userdata { get; set; }
    }

    public class ClientConnectedToBrokerEventArgs : MosquittoEventArgs
    {
        public UIntPtr Props { get; set; }
    }


    public class ClientDisconnectedFromBrokerEventArgs : MosquittoEventArgs
    {
        public int Reason { get; set; }
    }

    public class ClientSubscribedToTopicEventArgs : MosquittoEventArgs
    {
        public string Topic { get; set; }
        public int MessageId { get; set; }
        public int Qos { get; set; }
        public UIntPtr Props { get; set; }
    }

    public class ClientUnsubscribedFromTopicEventArgs : MosquittoEventArgs
    {
        public string Topic { get; set; }
        public int MessageId { get; set; }
        public UIntPtr Props { get; set; }
    }

    public class LogMessageReceivedEventArgs : MosquittoEventArgs
    {
        public string Topic { get; set; }
        public int Level { get; set; }
    }

    public class UsernamePasswordCheckRequestEventArgs : MosquittoEventArgs
    {
        public UIntPtr Context { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Starts false, so a request stays unauthenticated unless some code sets it to true.
        /// </summary>
        public bool IsAuthenticated { get; set; } = false;
    }
}
