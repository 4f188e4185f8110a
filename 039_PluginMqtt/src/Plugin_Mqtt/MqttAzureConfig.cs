/*
 * Holds the settings for one device's MQTT connection to a hub and builds the topic strings from
 * them. Each settable property keeps a backing field and raises PropertyChanged only when the
 * value really changes. Setters whose value feeds a computed topic also raise change for that
 * topic, so bound views refresh EventTopic and the others, which are never stored or serialized.
 * CopyFrom pushes another instance's values through the same setters, so listeners see one event
 * per changed property, and Equals compares the same set of values.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Plugin_Mqtt
{
    [XmlRoot]
    public class MqttAzureConfig : INotifyPropertyChanged, IEquatable<MqttAzureConfig>
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string _iotHubName;
        private string _deviceName;
        private bool _subscribeEvents;
        private bool _subscribeDevicebound;
        private bool _subscribeFeedback;
        /// <summary>
        /// The constructor sets this to a new parser object, and CopyFrom copies into that object
        /// instead of replacing the reference.
        /// </summary>
        private MqttParserConfig _deviceboundParser;
        private bool _sendContentType;
        private XmlElement[] _anyElement;

        [XmlElement]
        public string IotHubName
        {
            get { return _iotHubName; }
            set
            {
                // Ordinal comparison is case-sensitive and treats null and null as equal, so "Hub"
                // to "hub" raises an event but assigning null twice does not.
                if (string.Equals(_iotHubName, value, StringComparison.Ordinal))
                    return;

                _iotHubName = value;
                OnPropertyChanged("IotHubName");
            }
        }

        [XmlElement]
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                if (string.Equals(_deviceName, value, StringComparison.Ordinal))
                    return;

                _deviceName = value;
                // The topic properties are built from DeviceName, so change is announced for them
                // before DeviceName itself.
                OnPropertyChanged("EventTopic");
                OnPropertyChanged("DeviceboundTopic");
                OnPropertyChanged("FeedbackTopic");
                OnPropertyChanged("DeviceName");
            }
        }

        [XmlElement]
        public bool SubscribeEvents
        {
            get { return _subscribeEvents; }
            set
            {
                if (_subscribeEvents == value)
                    return;

                _subscribeEvents = value;
                OnPropertyChanged("SubscribeEvents");
            }
        }

        [XmlElement]
        public bool SubscribeDevicebound
        {
            get { return _subscribeDevicebound; }
            set
            {
                if (_subscribeDevicebound == value)
                    return;

                _subscribeDevicebound = value;
                OnPropertyChanged("SubscribeDevicebound");
            }
        }

        [XmlElement]
        public bool SubscribeFeedback
        {
            get { return _subscribeFeedback; }
            set
            {
                if (_subscribeFeedback == value)
                    return;

                _subscribeFeedback = value;
                OnPropertyChanged("SubscribeFeedback");
            }
        }

        [XmlElement]
        public MqttParserConfig DeviceboundParser
        {
            get { return _deviceboundParser; }
            set
            {
                // The static object.Equals returns true for the same reference and false when only
                // one side is null, and otherwise defers to the parser's own Equals, so assigning
                // an equal parser raises no event.
                if (object.Equals(_deviceboundParser, value))
                    return;

                _deviceboundParser = value;
                OnPropertyChanged("DeviceboundParser");
            }
        }

        [XmlElement]
        public bool SendContentType
        {
            get { return _sendContentType; }
            set
            {
                if (_sendContentType == value)
                    return;

                _sendContentType = value;
                // EventTopic adds the content-type suffix only when SendContentType is true, so it
                // changes with this flag.
                OnPropertyChanged("EventTopic");
                OnPropertyChanged("SendContentType");
            }
        }

        [XmlIgnore]
        public string EventTopic
        {
            // With DeviceName "dev1" this gives "devices/dev1/messages/events/" when
            // SendContentType is false, and the same string followed by
            // "$.ct=application%2Fjson&$.ce=utf-8" when true; a null DeviceName leaves an empty
            // segment, "devices//messages/events/".
            get { return $"devices/{DeviceName}/messages/events/{(SendContentType ? "$.ct=application%2Fjson&$.ce=utf-8" : "")}"; }
        }

        [XmlIgnore]
        public string DeviceboundTopic
        {
            // The trailing # is the MQTT multi-level wildcard, so one subscription matches every
            // topic below devicebound for this device.
            get { return $"devices/{DeviceName}/messages/devicebound/#"; }
        }

        [XmlIgnore]
        public string FeedbackTopic
        {
            // A fixed wildcard topic that does not use DeviceName.
            get { return $"messages/servicebound/feedback/#"; }
        }

        [XmlIgnore]
        [XmlAnyElement]
        public XmlElement[] UnknownElements
        {
            get
            {
                return _anyElement;
            }
            set
            {
                // Arrays do not override Equals, so this is a reference check: a new array with
                // the same elements still raises the event.
                if (object.Equals(_anyElement, value))
                    return;

                _anyElement = value;
                OnPropertyChanged("UnknownElements");
            }
        }


        public MqttAzureConfig()
        {
            DeviceboundParser = new MqttParserConfig();
        }

        public void CopyFrom(MqttAzureConfig other)
        {
            // Copying into the existing parser means the two configs never share one parser
            // object, and anyone holding this parser keeps the same instance; UnknownElements is
            // not copied.
            DeviceboundParser.CopyFrom(other.DeviceboundParser);
            IotHubName = other.IotHubName;
            DeviceName = other.DeviceName;
            SubscribeEvents = other.SubscribeEvents;
            SubscribeDevicebound = other.SubscribeDevicebound;
            SubscribeFeedback = other.SubscribeFeedback;
            SendContentType = other.SendContentType;
        }

        public bool Equals(MqttAzureConfig other)
        {
            // The parser is compared through its own Equals and the rest by value, with string ==
            // being ordinal; UnknownElements takes no part.
            return DeviceboundParser.Equals(other.DeviceboundParser)
                && IotHubName == other.IotHubName
                && DeviceName == other.DeviceName
                && SubscribeDevicebound == other.SubscribeDevicebound
                && SubscribeEvents == other.SubscribeEvents
                && SubscribeFeedback == other.SubscribeFeedback
                && SendContentType == other.SendContentType;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the handler into a local first means a subscriber removed between the null
            // check and the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
