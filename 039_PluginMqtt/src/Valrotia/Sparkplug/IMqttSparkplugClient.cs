/*
 * Describes an MQTT client that holds Sparkplug nodes by string key, can disconnect with a code,
 * and receives node and device lifecycle callbacks.
 */
using System.Collections.Generic;
using MQTTnet;


namespace Valrotia.Sparkplug
{
    public interface IMqttSparkplugClient
    {
        Dictionary<string, SparkplugNode> SparkplugNodes {get;set;}
        void Disconnect(int rc);
        string ClientId { get; }
        void OnNodeCreated(SparkplugNode node);
        void OnNodeDeath(SparkplugNode node);
        void OnDeviceCreated(SparkplugNode node, SparkplugDevice device);

    }
}
