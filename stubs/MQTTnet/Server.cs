// Stand-in for MQTTnet 2.8's server side: the server interface, its options and interceptor
// contexts, session status, and the server's event arguments.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MQTTnet.Server
{
    public interface IMqttServer
    {
        event EventHandler Started;
        event EventHandler Stopped;
        event EventHandler<MqttClientConnectedEventArgs> ClientConnected;
        event EventHandler<MqttClientDisconnectedEventArgs> ClientDisconnected;
        event EventHandler<MqttClientSubscribedTopicEventArgs> ClientSubscribedTopic;
        event EventHandler<MqttClientUnsubscribedTopicEventArgs> ClientUnsubscribedTopic;
        event EventHandler<MqttApplicationMessageReceivedEventArgs> ApplicationMessageReceived;
        IMqttServerOptions Options { get; }
        IList<IMqttClientSessionStatus> GetClientSessionsStatus();
        Task<IList<IMqttClientSessionStatus>> GetClientSessionsStatusAsync();
        int Publish(MqttApplicationMessage applicationMessage);
        Task<int> PublishAsync(MqttApplicationMessage applicationMessage);
        void Start(IMqttServerOptions options);
        Task StartAsync(IMqttServerOptions options);
        void Stop();
        Task StopAsync();
        void Subscribe(string clientId, IList<TopicFilter> topicFilters);
        Task SubscribeAsync(string clientId, IList<TopicFilter> topicFilters);
        void Unsubscribe(string clientId, IList<string> topicFilters);
        Task UnsubscribeAsync(string clientId, IList<string> topicFilters);
        /// <summary>
        /// Tells the server that the hub made a new data domain.
        /// </summary>
        void OnDomainCreated(string domainName);
    }

    public enum MqttPendingMessagesOverflowStrategy
    {
        DropOldestQueuedMessage,
        DropNewMessage
    }

    public interface IMqttServerOptions
    {
        bool EnablePersistentSessions { get; }
        int MaxPendingMessagesPerClient { get; }
        MqttPendingMessagesOverflowStrategy PendingMessagesOverflowStrategy { get; }
        TimeSpan DefaultCommunicationTimeout { get; }
        Action<MqttConnectionValidatorContext> ConnectionValidator { get; }
        Action<MqttSubscriptionInterceptorContext> SubscriptionInterceptor { get; }
        Action<MqttApplicationMessageInterceptorContext> ApplicationMessageInterceptor { get; }
        Action<MqttClientMessageQueueInterceptorContext> ClientMessageQueueInterceptor { get; }
        MqttServerTcpEndpointOptions DefaultEndpointOptions { get; }
        MqttServerTlsTcpEndpointOptions TlsEndpointOptions { get; }
        IMqttServerStorage Storage { get; }
    }

    public interface IMqttServerStorage
    {
    }

    public class MqttServerTcpEndpointOptions
    {
    }

    public class MqttServerTlsTcpEndpointOptions : MqttServerTcpEndpointOptions
    {
    }

    public class MqttConnectionValidatorContext
    {
    }

    public class MqttSubscriptionInterceptorContext
    {
    }

    public class MqttApplicationMessageInterceptorContext
    {
    }

    public class MqttClientMessageQueueInterceptorContext
    {
    }

    public interface IMqttClientSessionStatus
    {
        string ClientId { get; }
        Task DisconnectAsync();
    }

    public class MqttClientConnectedEventArgs : EventArgs
    {
        public MqttClientConnectedEventArgs(string clientId)
        {
            ClientId = clientId;
        }

        public string ClientId { get; }
    }

    public class MqttClientDisconnectedEventArgs : EventArgs
    {
        public MqttClientDisconnectedEventArgs(string clientId, bool wasCleanDisconnect)
        {
            ClientId = clientId;
            WasCleanDisconnect = wasCleanDisconnect;
        }

        public string ClientId { get; }
        public bool WasCleanDisconnect { get; }
    }

    public class MqttClientSubscribedTopicEventArgs : EventArgs
    {
        public MqttClientSubscribedTopicEventArgs(string clientId, TopicFilter topicFilter)
        {
            ClientId = clientId;
            TopicFilter = topicFilter;
        }

        public string ClientId { get; }
        public TopicFilter TopicFilter { get; }
    }

    public class MqttClientUnsubscribedTopicEventArgs : EventArgs
    {
        public MqttClientUnsubscribedTopicEventArgs(string clientId, string topicFilter)
        {
            ClientId = clientId;
            TopicFilter = topicFilter;
        }

        public string ClientId { get; }
        public string TopicFilter { get; }
    }
}
