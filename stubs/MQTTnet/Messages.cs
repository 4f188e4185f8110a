// Stand-in for MQTTnet 2.8: application messages, their builder, topic filters and the topic
// filter matching rules (MQTT 3.1.1, section 4.7).
using System;
using System.Text;
using MQTTnet.Protocol;

namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel
    {
        AtMostOnce = 0,
        AtLeastOnce = 1,
        ExactlyOnce = 2
    }

    public enum MqttSubscribeReturnCode
    {
        SuccessMaximumQoS0 = 0x00,
        SuccessMaximumQoS1 = 0x01,
        SuccessMaximumQoS2 = 0x02,
        Failure = 0x80
    }
}

namespace MQTTnet
{
    public class MqttApplicationMessage
    {
        public string Topic { get; set; }
        public byte[] Payload { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
        public bool Retain { get; set; }
    }

    public class MqttApplicationMessageBuilder
    {
        readonly MqttApplicationMessage message = new MqttApplicationMessage { Payload = new byte[0] };

        public MqttApplicationMessageBuilder WithTopic(string topic)
        {
            message.Topic = topic;
            return this;
        }

        public MqttApplicationMessageBuilder WithPayload(byte[] payload)
        {
            message.Payload = payload ?? new byte[0];
            return this;
        }

        public MqttApplicationMessageBuilder WithPayload(string payload)
        {
            return WithPayload(payload == null ? null : Encoding.UTF8.GetBytes(payload));
        }

        public MqttApplicationMessageBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel qualityOfServiceLevel)
        {
            message.QualityOfServiceLevel = qualityOfServiceLevel;
            return this;
        }

        public MqttApplicationMessageBuilder WithRetainFlag(bool retain = true)
        {
            message.Retain = retain;
            return this;
        }

        /// <summary>
        /// A message needs a topic.
        /// </summary>
        public MqttApplicationMessage Build()
        {
            if (string.IsNullOrEmpty(message.Topic))
                throw new InvalidOperationException("The topic is not set.");
            return message;
        }
    }

    public class MqttApplicationMessageReceivedEventArgs : EventArgs
    {
        public MqttApplicationMessageReceivedEventArgs(string clientId, MqttApplicationMessage applicationMessage)
        {
            ClientId = clientId;
            ApplicationMessage = applicationMessage;
        }

        public string ClientId { get; }
        public MqttApplicationMessage ApplicationMessage { get; }
    }

    public class TopicFilter
    {
        public TopicFilter(string topic, MqttQualityOfServiceLevel qualityOfServiceLevel)
        {
            Topic = topic;
            QualityOfServiceLevel = qualityOfServiceLevel;
        }

        public string Topic { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }

        public override string ToString()
        {
            return Topic + "@" + QualityOfServiceLevel;
        }
    }
}

namespace MQTTnet.Server
{
    public static class MqttTopicFilterComparer
    {
        /// <summary>
        /// Whether a topic name matches a filter: '+' stands for one level, a trailing '#' for
        /// the parent level and any number of levels below it.
        /// </summary>
        public static bool IsMatch(string topic, string filter)
        {
            if (topic == null || filter == null)
                return false;
            string[] topicLevels = topic.Split('/');
            string[] filterLevels = filter.Split('/');
            for (int i = 0; i < filterLevels.Length; i++)
            {
                if (filterLevels[i] == "#")
                    return i == filterLevels.Length - 1;
                if (i >= topicLevels.Length)
                    return false;
                if (filterLevels[i] != "+" && filterLevels[i] != topicLevels[i])
                    return false;
            }
            return topicLevels.Length == filterLevels.Length;
        }

        public static bool IsWildcardTopic(string topic)
        {
            return topic != null && (topic.Contains("#") || topic.Contains("+"));
        }
    }
}
