/*
 * Fills the Sparkplug processor role with no behaviour, so a connection can run without Sparkplug.
 * Message builders return empty lists, the last will is null, the node map is null, incoming
 * messages are ignored and sending a birth reports false.
 */
using MQTTnet;
using Valrotia.Sparkplug;
using Valrotia;
using System.Collections.Generic;


namespace Plugin_Mqtt.Sparkplug
{
    public class SparkplugNullProcessor : SparkplugProcessor, ISparkplugProcessor
    {
        public SparkplugNullProcessor(ThreadClass owner) : base(owner)
        {
        }

        public IEnumerable<MqttApplicationMessage> BuildBirthMessages(IEnumerable<SparkplugNode> nodes)
        {
            List<MqttApplicationMessage> result = new List<MqttApplicationMessage>();
            return result;
        }

        public IEnumerable<MqttApplicationMessage> BuildBirthMessages()
        {
            List<MqttApplicationMessage> result = new List<MqttApplicationMessage>();
            return result;
        }

        public override IEnumerable<MqttApplicationMessage> BuildDataChangeMessages(SparkplugNode node, IEnumerable<DataPoint> points, bool isHistorical)
        {
            List<MqttApplicationMessage> result = new List<MqttApplicationMessage>();
            return result;
        }

        /// <summary>
        /// Null means there is no last will message to register.
        /// </summary>
        public MqttApplicationMessage BuildLastWillMessage(LastWillMessage messageType, IEnumerable<SparkplugNode> nodes)
        {
            return null;
        }

        public IEnumerable<MqttApplicationMessage> BuildNodeDeathMessages(IEnumerable<SparkplugNode> nodes)
        {
            List<MqttApplicationMessage> result = new List<MqttApplicationMessage>();
            return result;
        }

        public IEnumerable<MqttApplicationMessage> BuildStartStopMessages(LastWillMessage messageType, IEnumerable<SparkplugNode> nodes)
        {
            List<MqttApplicationMessage> result = new List<MqttApplicationMessage>();
            return result;
        }

        /// <summary>
        /// Returns null rather than an empty dictionary.
        /// </summary>
        public Dictionary<string, SparkplugNode> GetNodesFromModel(DataModel<DataPoint> model, PointRegistrar registrar)
        {
            return null;
        }

        public IEnumerable<string> GetSubscriptionTopics(IEnumerable<SparkplugNode> nodes)
        {
            List<string> result = new List<string>();
            return result;
        }

        public void ProcessSparkplugMessage(IMqttSparkplugClient source, MqttApplicationMessage appMessage)
        {

        }

        /// <summary>
        /// False reports that nothing was sent.
        /// </summary>
        public bool SendBirthMessage()
        {
            var result = false;

            return result;
        }

    }
}
