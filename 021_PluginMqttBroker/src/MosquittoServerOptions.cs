/*
 * Holds the MQTTnet server option values the Mosquitto adapter exposes, set to fixed defaults in
 * the constructor.
 */
using System;
using MQTTnet.Server;

namespace Plugin_MqttBroker
{
    public class MosquittoServerOptions : IMqttServerOptions
    {
        public bool EnablePersistentSessions { get; set; }
        public int MaxPendingMessagesPerClient { get; set; }
        public MqttPendingMessagesOverflowStrategy PendingMessagesOverflowStrategy { get; set; }
        public TimeSpan DefaultCommunicationTimeout { get; set; }

        public Action<MqttConnectionValidatorContext> ConnectionValidator { get; set; }
        public Action<MqttSubscriptionInterceptorContext> SubscriptionInterceptor { get; set; }
        public Action<MqttApplicationMessageInterceptorContext> ApplicationMessageInterceptor { get; set; }
        public Action<MqttClientMessageQueueInterceptorContext> ClientMessageQueueInterceptor { get; set; }

        public MqttServerTcpEndpointOptions DefaultEndpointOptions { get; set; }

        public MqttServerTlsTcpEndpointOptions TlsEndpointOptions { get; set; }

        public IMqttServerStorage Storage { get; set; }

        public MosquittoServerOptions()
        {
            // No MQTTnet storage is attached.
            this.Storage = null;
            DefaultEndpointOptions = new MqttServerTcpEndpointOptions();
            TlsEndpointOptions = new MqttServerTlsTcpEndpointOptions();
            // Thirty-second default timeout.
            DefaultCommunicationTimeout = TimeSpan.FromSeconds(30);
            EnablePersistentSessions = false;
            // Pending messages are capped at 100 per client; on overflow, the oldest queued
            // message is dropped.
            MaxPendingMessagesPerClient = 100;
            PendingMessagesOverflowStrategy = MqttPendingMessagesOverflowStrategy.DropOldestQueuedMessage;
        }
    }
}
