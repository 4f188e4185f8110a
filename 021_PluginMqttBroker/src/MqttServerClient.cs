namespace Plugin_MqttBroker
{
    using Valrotia;
    using Valrotia.Sparkplug;
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// Client class for implementing the Sparkplug Auditlevel regarding a single client.
    /// </summary>
    /// <seealso cref="Valrotia.Sparkplug.IMqttSparkplugClient" />
    public class MqttServerClient : IMqttSparkplugClient
    {
        /// <summary>
        /// The base client identifier.
        /// </summary>
        public string BaseClient;

        /// <summary>
        /// Gets or sets the connection information on the underlying Mosquitto broker.
        /// </summary>
        /// <value>The client information.</value>
        public Plugin_Mqtt.Mosquitto.MosquittoClientInfo ClientInfo { get; set; }

        /// <summary>
        /// Gets the unique identifier of this connection, typically corresponds to the
        /// identifier of the client who connected to this broker.
        /// </summary>
        /// <value>The client identifier.</value>
        public string ClientId { get { return this.BaseClient; } }

        /// <summary>
        /// Gets or sets the license control thread that acquired the license for this client
        /// instance.  This instance should hold the license until it is done sending data.
        /// </summary>
        /// <value>The license thread.</value>
        public ThreadClass LicenseThread { get; set; }


        /// <summary>
        /// All topics currently subscribed to, and the points under them.
        /// </summary>
        public Dictionary<string, MqttSubscribedTopic> SubscribedTopics = new Dictionary<string, MqttSubscribedTopic>();

        /// <summary>
        /// Subset of subscribed topics that are wildcards.  Wildcards are treated differently
        /// because the client must subscribe to the wildcard, so any inbound topic should be
        /// processed.
        /// </summary>
        public HashSet<string> WildcardSubscriptions = new HashSet<string>();

        /// <summary>
        /// Gets or sets the points received by this client since the connection was established.
        /// </summary>
        /// <value>The points received.</value>
        public HashSet<string> PointsReceived { get; set; }

        /// <summary>
        /// Gets or sets the model points this client has subscribed to, by node.
        /// </summary>
        /// <value>The subscribed points.</value>
        public Dictionary<string, SparkplugNode> SparkplugNodes { get; set; } = new Dictionary<string, SparkplugNode>();


        /// <summary>Occurs when [disconnect requested].</summary>
        public event EventHandler<DisconnectEventArgs> DisconnectRequested;

        /// <summary>Occurs when [model point changed].</summary>
        public event EventHandler<ModelPointChangedEventArgs> ModelPointChanged;


        /// <summary>
        /// Initializes a new instance of the <see cref="MqttServerClient"/> class.
        /// </summary>
        /// <param name="baseClient">The base client identifier.</param>
        /// <param name="clientInfo">The connected client broker information.</param>
        public MqttServerClient(string baseClient, Plugin_Mqtt.Mosquitto.MosquittoClientInfo clientInfo)
        {
            this.BaseClient = baseClient;
            this.ClientInfo = clientInfo;
            this.PointsReceived = new HashSet<string>();
        }

        /// <summary>
        /// Adds a point to the points being received by this client.
        /// </summary>
        /// <param name="pointName">The name of the point.</param>
        public void AddPointRecieved(string pointName)
        {
            // The Contains check adds nothing to HashSet.Add, which already ignores duplicates; a
            // repeated name leaves the set unchanged.
            if (!this.PointsReceived.Contains(pointName))
            {
                this.PointsReceived.Add(pointName);
            }
        }

        /// <summary>
        /// Subscribes the client to a point.
        /// </summary>
        /// <param name="topicFilter">The topic filter.</param>
        /// <param name="pointName">Name of the point.</param>
        /// <returns><c>true</c> if the subscription was added, <c>false</c> otherwise.</returns>
        public bool SubscribePointToTopic(string topicFilter, string pointName)
        {
            MqttSubscribedTopic sub;
            bool success = false;
            // The topic entry is created on first use, so a topic stays listed even after its last
            // point is unsubscribed.
            if (!this.SubscribedTopics.ContainsKey(topicFilter))
            {
                this.SubscribedTopics.Add(topicFilter, new MqttSubscribedTopic(topicFilter));
            }
            sub = this.SubscribedTopics[topicFilter];
            // Returns true only when the point is new under this topic; a second call with the
            // same pair returns false and changes nothing.
            if (!sub.SubscribedPoints.Contains(pointName))
            {
                sub.SubscribedPoints.Add(pointName);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Unsubscribes the client from a point.
        /// </summary>
        /// <param name="topicFilter">The topic filter.</param>
        /// <param name="pointName">Name of the point.</param>
        /// <returns><c>true</c> if the subscription was removed, <c>false</c> otherwise.</returns>
        public bool UnsubscribePointFromTopic(string topicFilter, string pointName)
        {
            MqttSubscribedTopic sub;
            bool success = false;
            // An unknown topic or point returns false without error; an emptied topic is kept in
            // SubscribedTopics until RemoveSubscription drops it.
            if (this.SubscribedTopics.ContainsKey(topicFilter))
            {
                sub = this.SubscribedTopics[topicFilter];
                if (sub.SubscribedPoints.Contains(pointName))
                {
                    sub.SubscribedPoints.Remove(pointName);
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Removes the subscription of this client to a filtered topic.
        /// </summary>
        /// <param name="topicFilter">The topic filter.</param>
        /// <returns><c>true</c> if the subscription was removed; otherwise <c>false</c>.</returns>
        public bool RemoveSubscription(string topicFilter)
        {
            MqttSubscribedTopic sub;
            bool success = false;
            // Dropping the topic drops every point under it in one step; the returned flag
            // reflects only SubscribedTopics, not WildcardSubscriptions.
            if (this.SubscribedTopics.ContainsKey(topicFilter))
            {
                sub = this.SubscribedTopics[topicFilter];
                this.SubscribedTopics.Remove(topicFilter);
                success = true;
            }
            // The wildcard set is cleared even when the topic had no entry in SubscribedTopics, so
            // both collections end up without the filter.
            if (WildcardSubscriptions.Contains(topicFilter))
            {
                WildcardSubscriptions.Remove(topicFilter);
            }
            return success;
        }

        /// <summary>
        /// Disconnects this instance from its Mqtt broker.
        /// </summary>
        /// <param name="rc">The reason the disconnection needs to occur.</param>
        public void Disconnect(int rc)
        {
            // The disconnect is only requested; whoever handles DisconnectRequested closes the
            // connection, and with no handler nothing happens.
            DisconnectRequested?.Invoke(this, new DisconnectEventArgs(rc));
        }

        /// <summary>
        /// Called when a node is created and this client needs to know about it.
        /// </summary>
        /// <param name="node">The node.</param>
        public void OnNodeCreated(SparkplugNode node)
        {
            // Each call adds another handler, so notifying the same node twice without a matching
            // OnNodeDeath relays every change twice.
            node.ModelPointChanged += Node_ModelPointChanged;
        }

        /// <summary>
        /// Handles the ModelPointChanged event of the Node control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ModelPointChangedEventArgs"/> instance containing the event data.</param>
        private void Node_ModelPointChanged(object sender, ModelPointChangedEventArgs e)
        {
            // Events are re-raised with this client as the sender, so listeners see the client
            // rather than the node.
            ModelPointChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Called when a node died.
        /// </summary>
        /// <param name="node">The node.</param>
        public void OnNodeDeath(SparkplugNode node)
        {
            // Unsubscribing keeps a dead node from holding this client alive and from relaying
            // further changes.
            node.ModelPointChanged -= Node_ModelPointChanged;
        }

        /// <summary>
        /// Called when a device or node is created.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="device">The device.</param>
        public void OnDeviceCreated(SparkplugNode node, SparkplugDevice device)
        {
        }
    }


    /// <summary>
    /// Class MqttSubscribedTopic.
    /// </summary>
    public class MqttSubscribedTopic
    {
        /// <summary>
        /// The filtered topic being subscribed to
        /// </summary>
        public string TopicFilter;

        /// <summary>
        /// The subscribed points for the given topic
        /// </summary>
        public HashSet<string> SubscribedPoints = new HashSet<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttSubscribedTopic"/> class.
        /// </summary>
        /// <param name="topic">The topic.</param>
        public MqttSubscribedTopic(string topic)
        {
            this.TopicFilter = topic;
        }
    }

    /// <summary>
    /// Class DisconnectEventArgs.
    /// </summary>
    public class DisconnectEventArgs
    {
        /// <summary>
        /// The reason code regarding the disconnection.
        /// </summary>
        public int Rc;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisconnectEventArgs"/> class.
        /// </summary>
        /// <param name="rc">The reason for disconnection.</param>
        public DisconnectEventArgs(int rc)
        {
            this.Rc = rc;
        }
    }
}
