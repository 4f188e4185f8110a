/*
 * Holds the settings for one MQTT broker connection, which are stored as XML, bound to a UI
 * through change notification, and copied and compared as a whole. Every property raises
 * PropertyChanged only when its value really changes. The constructor sets the defaults that any
 * element missing from the XML will keep. CopyFrom overwrites scalars and copies the nested
 * settings objects into the instances this object already holds. Equals compares the persisted and
 * copied settings, including the order of both string lists. The GetSelected helpers walk point
 * trees and return the checked points in depth-first order.
 */
using Valrotia;
using Valrotia.Historian;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Serialization;

namespace Plugin_Mqtt
{
    /// <summary>
    /// XmlSerializer writes and reads this type under a "Connection" root element, so a rename
    /// would change both the element name and the public name the serializer needs. It also needs
    /// the public parameterless constructor, which it calls before it sets only the elements
    /// present in the file.
    /// </summary>
    [XmlRoot(ElementName = "Connection")]
    public class MqttConnectionConfig : IConnectionConfig<MqttConnectionConfig, DataPoint>, IEquatable<MqttConnectionConfig>, INotifyPropertyChanged
    {
        /// <summary>
        /// Read-only expression property with no setter, so XmlSerializer skips it and every
        /// instance reports the same fixed flags value.
        /// </summary>
        public HistorianConnectionFlags ConnectionFlags => (HistorianConnectionFlags)14;

        /// <summary>
        /// Each setter below follows one pattern: it compares the new value with the current one
        /// and returns early when they match, so bindings get no redundant PropertyChanged events.
        /// Strings are compared by value with string.Equals, and reference-type settings with
        /// object.Equals, which uses their own Equals override if they have one.
        /// </summary>
        [XmlElement]
        public Guid Id { get => _id; set { if (Id.Equals(value)) { return; } _id = value; OnPropertyChanged("Id"); } }

        [XmlAttribute]
        public bool IsEnabled { get => _isEnabled; set { if (_isEnabled == value) { return; } _isEnabled = value; OnPropertyChanged("IsEnabled"); } }

        [XmlAttribute]
        public bool IsAzureEnabled { get => _isAzureEnabled; set { if (_isAzureEnabled == value) { return; } _isAzureEnabled = value; OnPropertyChanged("IsAzureEnabled"); } }

        [XmlAttribute]
        public bool IsAmazonEnabled { get => _isAmazonEnabled; set { if (_isAmazonEnabled == value) { return; } _isAmazonEnabled = value; OnPropertyChanged("IsAmazonEnabled"); } }

        [XmlAttribute]
        public bool IsGoogleEnabled { get => _isGoogleEnabled; set { if (_isGoogleEnabled == value) { return; } _isGoogleEnabled = value; OnPropertyChanged("IsGoogleEnabled"); } }

        [XmlAttribute]
        public bool IsSparkplugEnabled { get => _isSparkplugIsEnabled; set { if (_isSparkplugIsEnabled == value) { return; } _isSparkplugIsEnabled = value; OnPropertyChanged("IsSparkplugEnabled"); } }

        [XmlAttribute]
        public bool IsStandardMqttEnabled { get => _isStandardMqttEnabled; set { if (_isStandardMqttEnabled == value) { return; } _isStandardMqttEnabled = value; OnPropertyChanged("IsStandardMqttEnabled"); } }

        /// <summary>
        /// XmlElement on a collection writes the items flat, as repeated "Point" elements with no
        /// wrapper element. Replacing the whole collection raises "SelectedPoints", but ClearPoints
        /// and AddPoint change the existing instance and raise only the collection's own events.
        /// </summary>
        [XmlElement(ElementName = "Point")]
        public ObservableCollection<string> SelectedPoints { get => _selectedPoints; set { if (Equals(_selectedPoints, value)) { return; } _selectedPoints = value; OnPropertyChanged("SelectedPoints"); } }

        [XmlElement]
        public string Label { get => _label; set { if (string.Equals(_label, value)) { return; } _label = value; OnPropertyChanged("Label"); } }

        [XmlElement]
        public string Hostname { get => _hostname; set { if (string.Equals(_hostname, value)) { return; } _hostname = value; OnPropertyChanged("Hostname"); } }

        [XmlElement]
        public int Port { get => _port; set { if (_port == value) { return; } _port = value; OnPropertyChanged("Port"); } }

        [XmlElement]
        public int KeepaliveSecs { get => _keepAlivePeriod; set { if (_keepAlivePeriod == value) { return; } _keepAlivePeriod = value; OnPropertyChanged("KeepaliveSecs"); } }

        [XmlElement]
        public string ClientCertificateFile { get => _clientCertificateFile; set { if (string.Equals(_clientCertificateFile, value)) { return; } _clientCertificateFile = value; OnPropertyChanged("ClientCertificateFile"); } }

        [XmlElement]
        public string ClientCertificatePassword { get => _clientCertificatePassword; set { if (string.Equals(_clientCertificatePassword, value)) { return; } _clientCertificatePassword = value; OnPropertyChanged("ClientCertificatePassword"); } }

        [XmlElement]
        public string CACertificateFile { get => _caCertificateFile; set { if (string.Equals(_caCertificateFile, value)) { return; } _caCertificateFile = value; OnPropertyChanged("CACertificateFile"); } }

        [XmlElement]
        public string ClientId { get => _clientId; set { if (string.Equals(_clientId, value)) { return; } _clientId = value; OnPropertyChanged("ClientId"); } }

        [XmlElement]
        public string Username { get => _username; set { if (string.Equals(_username, value)) { return; } _username = value; OnPropertyChanged("Username"); } }

        [XmlElement]
        public string Password { get => _password; set { if (string.Equals(_password, value)) { return; } _password = value; OnPropertyChanged("Password"); } }

        /// <summary>
        /// Runtime status text that is never saved to XML. CopyFrom copies it, but Equals does not
        /// compare it, so two configs that differ only in status are still equal.
        /// </summary>
        [XmlIgnore]
        public string Status { get => _status; set { if (string.Equals(_status, value)) { return; } _status = value; OnPropertyChanged("Status"); } }

        [XmlElement]
        public bool UseWebSocket { get => _useWebsocket; set { if (_useWebsocket == value) { return; } _useWebsocket = value; OnPropertyChanged("UseWebSocket"); } }

        [XmlElement]
        public bool UseSsl { get => _useSsl; set { if (_useSsl == value) { return; } _useSsl = value; OnPropertyChanged("UseSsl"); } }

        [XmlElement]
        public bool DisableEchoes { get => _disableEchoes; set { if (_disableEchoes == value) { return; } _disableEchoes = value; OnPropertyChanged("DisableEchoes"); } }

        [XmlElement]
        public bool AcceptInvalidCertificate { get => _acceptInvalidCertificate; set { if (_acceptInvalidCertificate == value) { return; } _acceptInvalidCertificate = value; OnPropertyChanged("AcceptInvalidCertificate"); } }

        [XmlElement]
        public MqttNameProcessing ReaderNameProcessing { get => _readerNameProcessing; set { if (Equals(_readerNameProcessing, value)) { return; } _readerNameProcessing = value; OnPropertyChanged("ReaderNameProcessing"); } }
        [XmlElement]
        public MqttNameProcessing WriterNameProcessing { get => _writerNameProcessing; set { if (Equals(_writerNameProcessing, value)) { return; } _writerNameProcessing = value; OnPropertyChanged("NameProcessing"); OnPropertyChanged("WriterNameProcessing"); } }

        /// <summary>
        /// Serialized as repeated "SubscribedTopics" elements. Equals treats the list as ordered,
        /// so the same topics in another order make two configs unequal.
        /// </summary>
        [XmlElement]
        public ObservableCollection<string> SubscribedTopics { get => _topics; set { if (Equals(_topics, value)) { return; } _topics = value; OnPropertyChanged("SubscribedTopics"); } }

        [XmlElement]
        public bool SubscribePublishedTopics { get => _subscribeReaderTopics; set { if (_subscribeReaderTopics == value) { return; } _subscribeReaderTopics = value; OnPropertyChanged("SubscribePublishedTopics"); } }

        [XmlElement]
        public bool PublishSubscribedTopics { get => _publishReaderTopics; set { if (_publishReaderTopics == value) { return; } _publishReaderTopics = value; OnPropertyChanged("PublishSubscribedTopics"); } }

        [XmlElement]
        public bool PushDataPoints { get => _pushDataPoints; set { if (_pushDataPoints == value) { return; } _pushDataPoints = value; OnPropertyChanged("PushDataPoints"); } }

        [XmlElement]
        public bool PublishOnlyGoodQuality { get => _publishOnlyGoodQuality; set { if (_publishOnlyGoodQuality == value) { return; } _publishOnlyGoodQuality = value; OnPropertyChanged("PublishOnlyGoodQuality"); } }


        [XmlElement]
        public bool PullDataTopics { get => _pullDataTopics; set { if (_pullDataTopics == value) { return; } _pullDataTopics = value; OnPropertyChanged("PullDataTopics"); } }

        [XmlElement]
        public bool RetainMessages { get => _retainMessages; set { if (_retainMessages == value) { return; } _retainMessages = value; OnPropertyChanged("RetainMessages"); } }

        [XmlElement]
        public bool SendLastWill { get => _sendLastWill; set { if (_sendLastWill == value) { return; } _sendLastWill = value; OnPropertyChanged("SendLastWill"); } }

        [XmlElement]
        public string LastWillTopic { get => _lastWillTopic; set { if (string.Equals(_lastWillTopic, value)) { return; } _lastWillTopic = value; OnPropertyChanged("LastWillTopic"); } }

        [XmlElement]
        public string LastWillMessage { get => _lastWillMessage; set { if (string.Equals(_lastWillMessage, value)) { return; } _lastWillMessage = value; OnPropertyChanged("LastWillMessage"); } }

        [XmlElement]
        public int LastWillQos { get => _lastWillQos; set { if (_lastWillQos == value) { return; } _lastWillQos = value; OnPropertyChanged("LastWillQos"); } }

        [XmlElement]
        public string StartMessage { get => _startMessage; set { if (string.Equals(_startMessage, value)) { return; } _startMessage = value; OnPropertyChanged("StartMessage"); } }

        [XmlElement]
        public string StopMessage { get => _stopMessage; set { if (string.Equals(_stopMessage, value)) { return; } _stopMessage = value; OnPropertyChanged("StopMessage"); } }

        [XmlElement]
        public int RetryMs { get => _retryMs; set { if (_retryMs == value) { return; } _retryMs = value; OnPropertyChanged("RetryMs"); } }

        [XmlElement]
        public int MaximumUpdateRateMs { get => _maximumUpdateRateMs; set { if (_maximumUpdateRateMs == value) { return; } _maximumUpdateRateMs = value; OnPropertyChanged("MaximumUpdateRateMs"); } }

        /// <summary>
        /// After construction this object is normally updated in place through CopyFrom rather than
        /// replaced, so listeners attached to the instance stay attached.
        /// </summary>
        [XmlElement]
        public MqttParserConfig ParserConfiguration { get => _parserConfiguration; set { if (Equals(_parserConfiguration, value)) { return; } _parserConfiguration = value; OnPropertyChanged("ParserConfiguration"); } }

        [XmlElement]
        public MqttAdvancedParserConfig AdvancedParser { get => _mqttAdvParserConfiguration; set { if (Equals(_mqttAdvParserConfiguration, value)) { return; } _mqttAdvParserConfiguration = value; OnPropertyChanged("AdvancedParser"); } }

        [XmlElement]
        public bool UseAdvancedParser { get => _useAdvancedParser; set { if (_useAdvancedParser == value) { return; } _useAdvancedParser = value; OnPropertyChanged("UseAdvancedParser"); } }

        [XmlElement]
        public int QualityOfService { get => _messageQualityOfServiceLevel; set { if (_messageQualityOfServiceLevel == value) { return; } _messageQualityOfServiceLevel = value; OnPropertyChanged("QualityOfService"); } }

        [XmlElement]
        public MqttAzureConfig AzureConfig { get => _azureConfig; set { if (Equals(_azureConfig, value)) { return; } _azureConfig = value; OnPropertyChanged("AzureConfig"); } }

        [XmlElement]
        public MqttGoogleConfig GoogleConfig { get => _googleConfig; set { if (Equals(_googleConfig, value)) { return; } _googleConfig = value; OnPropertyChanged("GoogleConfig"); } }

        [XmlElement]
        public MqttAmazonConfig AmazonConfig { get => _amazonConfig; set { if (Equals(_amazonConfig, value)) { return; } _amazonConfig = value; OnPropertyChanged("AmazonConfig"); } }

        [XmlElement]
        public MqttSparkplugConfig SparkplugConfig { get => _sparkplugConfig; set { if (Equals(_sparkplugConfig, value)) { return; } _sparkplugConfig = value; OnPropertyChanged("SparkplugConfig"); } }

        [XmlElement]
        public MqttBrokerLimits BrokerLimits { get => _brokerLimits; set { if (Equals(_brokerLimits, value)) { return; } _brokerLimits = value; OnPropertyChanged("BrokerLimits"); } }

        [XmlElement]
        public bool SendToOneTopic { get => _sendToOneTopic; set { if (_sendToOneTopic == value) { return; } _sendToOneTopic = value; OnPropertyChanged("SendToOneTopic"); } }

        [XmlElement]
        public string OneTopic { get => _oneTopic; set { if (string.Equals(_oneTopic, value)) { return; } _oneTopic = value; OnPropertyChanged("OneTopic"); } }

        [XmlElement]
        public string ForwarderLabel { get => _forwarderLabel; set { if (string.Equals(_forwarderLabel, value)) { return; } _forwarderLabel = value; OnPropertyChanged("ForwarderLabel"); } }

        [XmlElement]
        public string ForwardingId { get => _forwardingId; set { if (string.Equals(_forwardingId, value)) { return; } _forwardingId = value; OnPropertyChanged("ForwardingId"); } }

        [XmlElement]
        public bool EnableForwarding { get => _enableForwarding; set { if (_enableForwarding == value) { return; } _enableForwarding = value; OnPropertyChanged("EnableForwarding"); } }

        /// <summary>
        /// Excluded from XML, so it does not survive a save and reload. CopyFrom and Equals still
        /// include it, which means it does matter when two in-memory configs are compared.
        /// </summary>
        [XmlIgnore]
        public string ForwardingResetPoint { get => _forwardingResetPoint; set { if (string.Equals(_forwardingResetPoint, value)) { return; } _forwardingResetPoint = value; OnPropertyChanged("ForwardingResetPoint"); } }

        [XmlElement]
        public bool SamplingEnabled { get => _samplingEnabled; set { if (_samplingEnabled == value) { return; } _samplingEnabled = value; OnPropertyChanged("SamplingEnabled"); } }

        [XmlElement]
        public int CombineInterval { get => _combineInterval; set { if (_combineInterval == value) { return; } _combineInterval = value; OnPropertyChanged("CombineInterval"); } }

        [XmlElement]
        public AccumulationTypes AccumulationType { get => _accumulationType; set { if (_accumulationType == value) { return; } _accumulationType = value; OnPropertyChanged("AccumulationType"); } }

        [XmlElement]
        public bool IgnoreBadQuality { get => _ignoreBadQuality; set { if (_ignoreBadQuality == value) { return; } _ignoreBadQuality = value; OnPropertyChanged("IgnoreBadQuality"); } }

        [XmlElement]
        public bool SampleIsSorted { get => _sampleIsSorted; set { if (_sampleIsSorted == value) { return; } _sampleIsSorted = value; OnPropertyChanged("SampleIsSorted"); } }

        [XmlElement]
        public bool SendAllPoints { get => _sendAllPoints; set { if (_sendAllPoints == value) { return; } _sendAllPoints = value; OnPropertyChanged("SendAllPoints"); } }

        [XmlElement]
        public bool TimestampSnapshot { get => _timestampSnapshot; set { if (_timestampSnapshot == value) { return; } _timestampSnapshot = value; OnPropertyChanged("TimestampSnapshot"); } }

        /// <summary>
        /// Runtime thread object that is not saved, not copied by CopyFrom and not compared by
        /// Equals. A copy therefore starts with no thread, even when the source has one.
        /// </summary>
        [XmlIgnore]
        public ThreadClass Thread { get => _thread; set { if (Equals(_thread, value)) { return; } _thread = value; OnPropertyChanged("Thread"); } }

        /// <summary>
        /// Not saved, not copied and not compared. Each instance keeps the value it got in its
        /// constructor or from ChangeSenderId.
        /// </summary>
        [XmlIgnore]
        public string SenderId { get => _senderId; set { if (string.Equals(_senderId, value)) { return; } _senderId = value; OnPropertyChanged("SenderId"); } }

        /// <summary>
        /// Alias with no backing field. The WriterNameProcessing setter raises the change event for
        /// it.
        /// </summary>
        [XmlIgnore]
        public MqttNameProcessing NameProcessing => WriterNameProcessing;

        /// <summary>
        /// Reports MqttThread as the worker type for this connection. It is marked XmlIgnore so
        /// that it is not written to the file.
        /// </summary>
        [XmlIgnore]
        public Type ThreadType => typeof(MqttThread);

        /// <summary>
        /// Backing fields, one per property above. Within this class only the property setters
        /// write them, so setting a field directly would skip change notification and the equality
        /// check in the setter.
        /// </summary>
        private Guid _id;
        private bool _isEnabled;
        private bool _isAzureEnabled;
        private bool _isAmazonEnabled;
        private bool _isGoogleEnabled;
        private bool _isSparkplugIsEnabled;
        private bool _isStandardMqttEnabled;
        private ObservableCollection<string> _selectedPoints;
        private string _label;
        private string _hostname;
        private int _port;
        private int _keepAlivePeriod;
        private string _clientCertificateFile;
        private string _clientCertificatePassword;
        private string _caCertificateFile;
        private string _clientId;
        private string _username;
        private string _password;
        private string _status;
        private bool _useWebsocket;
        private bool _useSsl;
        private bool _disableEchoes;
        private bool _acceptInvalidCertificate;
        private MqttNameProcessing _readerNameProcessing;
        private MqttNameProcessing _writerNameProcessing;
        private ObservableCollection<string> _topics;
        private bool _subscribeReaderTopics;
        private bool _publishReaderTopics;
        private bool _pushDataPoints;
        private bool _publishOnlyGoodQuality;
        private bool _pullDataTopics;
        private bool _retainMessages;
        private bool _sendLastWill;
        private string _lastWillTopic;
        private string _lastWillMessage;
        private int _lastWillQos;
        private string _startMessage;
        private string _stopMessage;
        private int _retryMs;
        private int _maximumUpdateRateMs;
        private MqttParserConfig _parserConfiguration;
        private MqttAdvancedParserConfig _mqttAdvParserConfiguration;
        private bool _useAdvancedParser;
        private int _messageQualityOfServiceLevel;
        private MqttAzureConfig _azureConfig;
        private MqttGoogleConfig _googleConfig;
        private MqttAmazonConfig _amazonConfig;
        private MqttSparkplugConfig _sparkplugConfig;
        private MqttBrokerLimits _brokerLimits;
        private bool _sendToOneTopic;
        private string _oneTopic;
        private string _forwarderLabel;
        private string _forwardingId;
        private bool _enableForwarding;
        private string _forwardingResetPoint;
        private bool _samplingEnabled;
        private int _combineInterval;
        private AccumulationTypes _accumulationType;
        private bool _ignoreBadQuality;
        private bool _sampleIsSorted;
        private bool _sendAllPoints;
        private bool _timestampSnapshot;
        private ThreadClass _thread;
        private string _senderId;

        /// <summary>
        /// Sets every default through the property setters. No handlers can be attached yet, so the
        /// events raised here go nowhere. These values stay in place for any setting that a loaded
        /// XML file omits.
        /// </summary>
        public MqttConnectionConfig()
        {
            // Id, ClientId and ForwardingId each get a separate new GUID, so a new config has
            // three unrelated identifiers.
            Id = Guid.NewGuid();
            IsEnabled = true;
            // SenderId starts equal to Id, but CopyFrom later overwrites Id and leaves SenderId
            // alone, so in a copy the two no longer match.
            SenderId = Id.ToString();
            SelectedPoints = new ObservableCollection<string>();
            // The reader-side name processing is created with IsServer set to true, while the
            // writer side keeps the defaults of MqttNameProcessing.
            ReaderNameProcessing = new MqttNameProcessing
            {
                IsServer = true
            };
            WriterNameProcessing = new MqttNameProcessing();
            SubscribedTopics = new ObservableCollection<string>();
            PushDataPoints = true;
            SubscribePublishedTopics = true;
            PublishSubscribedTopics = true;
            ParserConfiguration = new MqttParserConfig();
            SendLastWill = false;
            // QoS 2 is used both for the last-will message and for normal messages by default, and
            // retained messages are on.
            LastWillQos = 2;
            QualityOfService = 2;
            RetainMessages = true;
            // 1883 is the standard unencrypted MQTT port. UseSsl stays false by default to match
            // it.
            Port = 1883;
            // Retry delay in milliseconds. A MaximumUpdateRateMs of 0 is the default for the
            // update-rate limit.
            RetryMs = 5000;
            MaximumUpdateRateMs = 0;
            ClientId = Guid.NewGuid().ToString();
            // The four service-specific settings objects and the broker limits are created here so
            // that CopyFrom can copy into them. CopyFrom calls CopyFrom on these instances and
            // does not replace them.
            AzureConfig = new MqttAzureConfig();
            GoogleConfig = new MqttGoogleConfig();
            AmazonConfig = new MqttAmazonConfig();
            SparkplugConfig = new MqttSparkplugConfig();
            IsStandardMqttEnabled = true;
            BrokerLimits = new MqttBrokerLimits();
            KeepaliveSecs = 30;
            ForwardingId = Guid.NewGuid().ToString();
            AdvancedParser = new MqttAdvancedParserConfig();
            UseAdvancedParser = false;
            SamplingEnabled = false;
            // Sampling is off by default. If it is turned on, values are combined over 1000 and
            // keep the first value by default, ignoring bad quality.
            CombineInterval = 1000;
            AccumulationType = AccumulationTypes.First;
            IgnoreBadQuality = true;
            SampleIsSorted = true;
            SendAllPoints = false;
            TimestampSnapshot = false;
        }

        /// <summary>
        /// Runs the default constructor first, which creates the nested settings objects. CopyFrom
        /// needs those objects to exist as copy targets.
        /// </summary>
        public MqttConnectionConfig(MqttConnectionConfig other) : this() => CopyFrom(other);

        /// <summary>
        /// Replaces SenderId with a fresh GUID and leaves Id, ClientId and ForwardingId unchanged.
        /// </summary>
        public void ChangeSenderId()
        {
            SenderId = Guid.NewGuid().ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both helpers change the existing SelectedPoints instance in place, so a UI bound to that
        /// collection sees the individual removals and additions.
        /// </summary>
        public void ClearPoints() => SelectedPoints.Clear();
        public void AddPoint(string name) => SelectedPoints.Add(name);

        /// <summary>
        /// Overwrites this config with the settings of src through the property setters, so each
        /// changed value raises PropertyChanged. Thread and SenderId are left untouched.
        /// </summary>
        public void CopyFrom(MqttConnectionConfig src)
        {
            // Guards against copying onto itself. Without it, the list steps below would clear the
            // source collections before reading them and leave them empty.
            if (this == src) { return; }

            Id = src.Id;
            Status = src.Status;
            IsEnabled = src.IsEnabled;
            IsAzureEnabled = src.IsAzureEnabled;
            IsAmazonEnabled = src.IsAmazonEnabled;
            IsGoogleEnabled = src.IsGoogleEnabled;
            IsSparkplugEnabled = src.IsSparkplugEnabled;
            IsStandardMqttEnabled = src.IsStandardMqttEnabled;
            Hostname = src.Hostname;
            Label = src.Label;
            Password = src.Password;
            Port = src.Port;
            KeepaliveSecs = src.KeepaliveSecs;
            Username = src.Username;
            ClientId = src.ClientId;
            CACertificateFile = src.CACertificateFile;
            ClientCertificateFile = src.ClientCertificateFile;
            ClientCertificatePassword = src.ClientCertificatePassword;
            // The name-processing settings are replaced with copies, so the two configs never
            // share those objects. A null source value stays null here.
            ReaderNameProcessing = src.ReaderNameProcessing?.Copy();
            WriterNameProcessing = src.WriterNameProcessing?.Copy();
            DisableEchoes = src.DisableEchoes;
            AcceptInvalidCertificate = src.AcceptInvalidCertificate;
            UseSsl = src.UseSsl;
            UseWebSocket = src.UseWebSocket;
            PublishSubscribedTopics = src.PublishSubscribedTopics;
            SubscribePublishedTopics = src.SubscribePublishedTopics;
            PushDataPoints = src.PushDataPoints;
            PublishOnlyGoodQuality = src.PublishOnlyGoodQuality;
            PullDataTopics = src.PullDataTopics;
            // The parser settings are copied into the instance this config already holds. A null
            // source falls back to a fresh default object, which resets the target to defaults.
            ParserConfiguration.CopyFrom(src.ParserConfiguration ?? new MqttParserConfig());
            SendLastWill = src.SendLastWill;
            LastWillMessage = src.LastWillMessage;
            LastWillQos = src.LastWillQos;
            LastWillTopic = src.LastWillTopic;
            StartMessage = src.StartMessage;
            StopMessage = src.StopMessage;
            QualityOfService = src.QualityOfService;
            RetainMessages = src.RetainMessages;
            RetryMs = src.RetryMs;
            MaximumUpdateRateMs = src.MaximumUpdateRateMs;
            UseAdvancedParser = src.UseAdvancedParser;
            SamplingEnabled = src.SamplingEnabled;
            CombineInterval = src.CombineInterval;
            AccumulationType = src.AccumulationType;
            IgnoreBadQuality = src.IgnoreBadQuality;
            SampleIsSorted = src.SampleIsSorted;
            SendAllPoints = src.SendAllPoints;
            TimestampSnapshot = src.TimestampSnapshot;

            // Same in-place pattern for each service-specific settings object. A missing source
            // object resets the target to defaults and does not null it.
            AzureConfig.CopyFrom(src.AzureConfig ?? new MqttAzureConfig());
            GoogleConfig.CopyFrom(src.GoogleConfig ?? new MqttGoogleConfig());
            AmazonConfig.CopyFrom(src.AmazonConfig ?? new MqttAmazonConfig());
            SparkplugConfig.CopyFrom(src.SparkplugConfig ?? new MqttSparkplugConfig());

            OneTopic = src.OneTopic;
            SendToOneTopic = src.SendToOneTopic;
            ForwarderLabel = src.ForwarderLabel;
            ForwardingId = src.ForwardingId;
            EnableForwarding = src.EnableForwarding;
            ForwardingResetPoint = src.ForwardingResetPoint;
            // The ?. skips the copy entirely when this config's own BrokerLimits is null, and a
            // null source resets the limits to a fresh default object.
            BrokerLimits?.CopyFrom(src.BrokerLimits ?? new MqttBrokerLimits());

            // Both lists are cleared and refilled in place, so the collection instances and their
            // bindings survive. For example, copying a source with points ["a","b"] onto a target
            // with ["c"] raises one reset event and then two additions.
            ClearPoints();
            foreach (var name in src.SelectedPoints) { AddPoint(name); }
            SubscribedTopics.Clear();
            foreach (var s in src.SubscribedTopics) { SubscribedTopics.Add(s); }

            // The advanced parser settings are copied last, into the existing instance, and
            // without a default fallback for a null source.
            AdvancedParser.CopyFrom(src.AdvancedParser);
        }

        /// <summary>
        /// Compares the persisted and copied settings, and it does not look at Status, Thread or
        /// SenderId. The other argument must not be null, because other.Id is read first.
        /// </summary>
        public bool Equals(MqttConnectionConfig other)
        {
            // One short-circuit chain compares scalars, nested settings through their Equals, and
            // the counts of the two lists. Comparing the counts here ensures that the loops below
            // never index past the end of the other list.
            if (!Id.Equals(other.Id) ||
                IsEnabled != other.IsEnabled ||
                IsAmazonEnabled != other.IsAmazonEnabled ||
                IsAzureEnabled != other.IsAzureEnabled ||
                IsGoogleEnabled != other.IsGoogleEnabled ||
                IsSparkplugEnabled != other.IsSparkplugEnabled ||
                IsStandardMqttEnabled != other.IsStandardMqttEnabled ||
                SelectedPoints.Count != other.SelectedPoints.Count ||
                Hostname != other.Hostname ||
                Label != other.Label ||
                Password != other.Password ||
                Port != other.Port ||
                KeepaliveSecs != other.KeepaliveSecs ||
                Username != other.Username ||
                ClientId != other.ClientId ||
                CACertificateFile != other.CACertificateFile ||
                ClientCertificateFile != other.ClientCertificateFile ||
                ClientCertificatePassword != other.ClientCertificatePassword ||
                UseWebSocket != other.UseWebSocket ||
                UseSsl != other.UseSsl ||
                DisableEchoes != other.DisableEchoes ||
                AcceptInvalidCertificate != other.AcceptInvalidCertificate ||
                !ReaderNameProcessing.Equals(other.ReaderNameProcessing) ||
                !WriterNameProcessing.Equals(other.WriterNameProcessing) ||
                SubscribedTopics.Count != other.SubscribedTopics.Count ||
                SubscribePublishedTopics != other.SubscribePublishedTopics ||
                PublishSubscribedTopics != other.PublishSubscribedTopics ||
                PublishOnlyGoodQuality != other.PublishOnlyGoodQuality ||
                PushDataPoints != other.PushDataPoints ||
                PullDataTopics != other.PullDataTopics ||
                !ParserConfiguration.Equals(other.ParserConfiguration) ||
                SendLastWill != other.SendLastWill ||
                LastWillMessage != other.LastWillMessage ||
                LastWillQos != other.LastWillQos ||
                LastWillTopic != other.LastWillTopic ||
                StartMessage != other.StartMessage ||
                StopMessage != other.StopMessage ||
                QualityOfService != other.QualityOfService ||
                RetainMessages != other.RetainMessages ||
                RetryMs != other.RetryMs ||
                MaximumUpdateRateMs != other.MaximumUpdateRateMs ||
                !AzureConfig.Equals(other.AzureConfig) ||
                !GoogleConfig.Equals(other.GoogleConfig) ||
                !AmazonConfig.Equals(other.AmazonConfig) ||
                !SparkplugConfig.Equals(other.SparkplugConfig) ||
                !BrokerLimits.Equals(other.BrokerLimits) ||
                OneTopic != other.OneTopic ||
                SendToOneTopic != other.SendToOneTopic ||
                ForwarderLabel != other.ForwarderLabel ||
                ForwardingId != other.ForwardingId ||
                EnableForwarding != other.EnableForwarding ||
                ForwardingResetPoint != other.ForwardingResetPoint ||
                UseAdvancedParser != other.UseAdvancedParser ||
                !AdvancedParser.Equals(other.AdvancedParser) ||
                SamplingEnabled != other.SamplingEnabled ||
                CombineInterval != other.CombineInterval ||
                AccumulationType != other.AccumulationType ||
                IgnoreBadQuality != other.IgnoreBadQuality ||
                SampleIsSorted != other.SampleIsSorted ||
                SendAllPoints != other.SendAllPoints ||
                TimestampSnapshot != other.TimestampSnapshot)
            {
                return false;
            }

            // The counts are already known to match, so the lists are compared element by element
            // in order. ["a","b"] against ["b","a"] returns false at index 0.
            int count = SelectedPoints.Count;
            for (int i = 0; i < count; ++i)
            {
                if (!SelectedPoints[i].Equals(other.SelectedPoints[i])) { return false; }
            }

            // Topics are compared with the string != operator, which compares values ordinally,
            // just as the Equals call above does for the points.
            for (int i = 0; i < SubscribedTopics.Count; ++i)
            {
                if (SubscribedTopics[i] != other.SubscribedTopics[i]) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Interface entry point that casts its argument to this type. Passing any other
        /// implementation throws InvalidCastException.
        /// </summary>
        public void CopyFrom(IConnectionConfig<MqttConnectionConfig, DataPoint> other) => CopyFrom((MqttConnectionConfig)other);

        /// <summary>
        /// Builds a default instance and then copies this one into it. The copy gets the same Id,
        /// ClientId and ForwardingId, but its own SenderId, and its Thread is null.
        /// </summary>
        public MqttConnectionConfig Copy()
        {
            var copy = new MqttConnectionConfig();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Goes through the Status setter, so the change reaches bound views through
        /// PropertyChanged.
        /// </summary>
        public void SetStatus(string status) => Status = status;

        /// <summary>
        /// Collects the checked points of a tree in depth-first pre-order, with each parent before
        /// its descendants. A null sequence gives an empty list.
        /// </summary>
        public IEnumerable<DataPoint> GetSelectedBasePoints(IEnumerable<DataPointBase> points)
        {
            var pointList = new List<DataPoint>();
            if (points != null)
            {
                // Cast<DataPoint> throws InvalidCastException when an element is a DataPointBase
                // that is not a DataPoint.
                foreach (var p in points.Cast<DataPoint>())
                {
                    if (p.IsChecked) { pointList.Add(p); }
                    // Children are searched whether or not their parent is checked. An unchecked
                    // parent with one checked child yields just the child, and a checked parent
                    // with a checked child yields the parent and then the child.
                    if (p.BindableChildren != null) { pointList.AddRange(GetSelectedBasePoints(p.BindableChildren.Cast<DataPoint>())); }
                }
            }
            return pointList;
        }

        /// <summary>
        /// Wraps the depth-first result in a new collection, so later changes to the returned
        /// collection do not affect the source tree.
        /// </summary>
        public ObservableCollection<DataPoint> GetSelectedPoints(ObservableCollection<DataPoint> points) => new ObservableCollection<DataPoint>(GetSelectedBasePoints(points));

        /// <summary>
        /// Concatenates the checked points of each domain's point tree in domain order.
        /// </summary>
        public List<DataPoint> GetSelectedPoints(ObservableCollection<DataDomain> domains)
        {
            var points = new List<DataPoint>();
            foreach (var domain in domains)
            {
                points.AddRange(GetSelectedBasePoints(domain.BindablePoints));
            }
            return points;
        }

        /// <summary>
        /// Puts all domain points first and then the points found under the model's root nodes, in
        /// one new collection.
        /// </summary>
        public ObservableCollection<DataPoint> GetSelectedPoints(DataModel<DataPoint> model)
        {
            var list = new List<DataPoint>();
            list.AddRange(GetSelectedPoints(model.BindableDomains));
            list.AddRange(GetSelectedBasePoints(model.BindableRootNodes));
            return new ObservableCollection<DataPoint>(list);
        }

        /// <summary>
        /// Virtual, so derived types can add behavior when the notification fires. Every property
        /// setter in this class funnels through here with its property name.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local variable means that a handler removed on another
            // thread between the null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
