/*
 * MQTT client for Sparkplug that adds three events to MqttMosquittoClient: node created, node died
 * and device created. The public On methods raise these events, so other code reports Sparkplug
 * lifecycle changes through them. The node events carry a null Device. SparkplugNodes starts empty
 * and can be read or replaced by callers.
 */
using Valrotia;
using Valrotia.Sparkplug;
using MQTTnet;
using MQTTnet.Server;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Plugin_Mqtt.Sparkplug
{
    public class MqttSparkplugClient : MqttMosquittoClient, IMqttSparkplugClient
    {
        public event EventHandler<DeviceCreatedEventArgs> NodeCreated;
        public event EventHandler<DeviceCreatedEventArgs> NodeDied;
        public event EventHandler<DeviceCreatedEventArgs> DeviceCreated;

        public Dictionary<string, SparkplugNode> SparkplugNodes { get; set; } = new Dictionary<string, SparkplugNode>();
        
        public MqttSparkplugClient(MqttThread owner, MqttConnectionConfig config)
            : base(owner, config)
        {}

        public void OnNodeCreated(SparkplugNode node)
        {
            this.NodeCreated?.Invoke(this, new DeviceCreatedEventArgs(node, null));
        }

        public void OnNodeDeath(SparkplugNode node)
        {
            this.NodeDied?.Invoke(this, new DeviceCreatedEventArgs(node, null));
        }

        public void OnDeviceCreated(SparkplugNode node, SparkplugDevice device)
        {
            this.DeviceCreated?.Invoke(this, new DeviceCreatedEventArgs(node, device));
        }
    }

    /// <summary>
    /// One argument type is shared by all three events. Handlers for NodeCreated and NodeDied get a
    /// null Device, so they must not dereference it.
    /// </summary>
    public class DeviceCreatedEventArgs : EventArgs
    {
        public SparkplugNode Node;
        public SparkplugDevice Device;

        public DeviceCreatedEventArgs(SparkplugNode node, SparkplugDevice device)
        {
            this.Node = node;
            this.Device = device;
        }
    }
}
