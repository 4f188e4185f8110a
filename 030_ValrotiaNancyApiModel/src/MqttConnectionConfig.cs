/*
 * Holds the settings of one MQTT connection as a flat set of nullable properties that can be built
 * through a constructor, printed, serialized to JSON, copied and observed for changes. Every
 * setter compares the incoming value with the stored one and, only when they differ, stores it and
 * calls OnPropertyChanged with the property's name, so listeners hear about real changes only.
 * CopyFrom walks every property of another instance through CopyProperty, passing scalars and
 * strings through and deep-copying nested objects through their own Copy method, while the two
 * string collections are refilled in place; Copy pairs a fresh instance with CopyFrom. Equality
 * and hash codes are those of object, so two instances match only when they are the same
 * reference, and validation always reports nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// A MQTT Connection is an association between: 1) a Logix Tag List; 2) an external MQTT broker (server); and 3) a JSON data format which specifies how to change MQTT messages into data values in the Tag List and vice-versa.
    /// </summary>
    [DataContract]
    public class MqttConnectionConfig : IEquatable<MqttConnectionConfig>, IValidatableObject, INotifyPropertyChanged {

        #region Properties

        /// <summary>
        /// Is the connection enabled?
        /// </summary>
        /// <value>Is the connection enabled?</value>
        [DataMember(Name = "IsEnabled", EmitDefaultValue = false)]
        public bool? IsEnabled {
            // Returns the backing field directly; null stands for a value never assigned, and
            // because EmitDefaultValue is false that null is left out of serialized output instead
            // of being written.
            get { return _isEnabled; }
            set {
                // Nullable<bool>.Equals counts two nulls as equal and otherwise compares values,
                // so null to false raises PropertyChanged, false to false does not, and false back
                // to null does. This early return is what keeps repeated assignments of the same
                // value silent.
                if (_isEnabled.Equals (value))
                    return;
                // The field is stored before the notification goes out, so a handler that reads
                // IsEnabled during the event already sees the new value.
                _isEnabled = value;
                // The literal must match the property name exactly because listeners compare
                // against it; renaming the property without updating this string makes their
                // filters miss the change.
                OnPropertyChanged("IsEnabled");
            }
        }
        /// <summary>
        /// Null after either constructor unless a value is passed; nothing in the class fills in
        /// true or false by itself.
        /// </summary>
        private bool? _isEnabled;

        /// <summary>
        /// Is the Amazon configuration enabled?
        /// </summary>
        /// <value>Is the Amazon configuration enabled?</value>
        [DataMember(Name = "IsAmazonEnabled", EmitDefaultValue = false)]
        public bool? IsAmazonEnabled {
            get { return _isAmazonEnabled; }
            set {
                // Same change guard as IsEnabled. The flag is kept apart from AmazonConfig:
                // assigning either one leaves the other untouched, and both may be set or unset
                // independently.
                if (_isAmazonEnabled.Equals (value))
                    return;
                _isAmazonEnabled = value;
                OnPropertyChanged("IsAmazonEnabled");
            }
        }
        private bool? _isAmazonEnabled;

        /// <summary>
        /// Is the Azure configuration enabled?
        /// </summary>
        /// <value>Is the Azure configuration enabled?</value>
        [DataMember(Name = "IsAzureEnabled", EmitDefaultValue = false)]
        public bool? IsAzureEnabled {
            get { return _isAzureEnabled; }
            set {
                // Guarded like the other nullable flags: true over true is silent, null over true
                // fires. Nothing in this class requires AzureConfig to be present when this flag
                // is true.
                if (_isAzureEnabled.Equals (value))
                    return;
                _isAzureEnabled = value;
                OnPropertyChanged("IsAzureEnabled");
            }
        }
        private bool? _isAzureEnabled;

        /// <summary>
        /// Is the Google configuration enabled?
        /// </summary>
        /// <value>Is the Google configuration enabled?</value>
        [DataMember(Name = "IsGoogleEnabled", EmitDefaultValue = false)]
        public bool? IsGoogleEnabled {
            get { return _isGoogleEnabled; }
            set {
                // Same change guard as above; the value is not reconciled with GoogleConfig or
                // with the other enable flags when it is set.
                if (_isGoogleEnabled.Equals (value))
                    return;
                _isGoogleEnabled = value;
                OnPropertyChanged("IsGoogleEnabled");
            }
        }
        private bool? _isGoogleEnabled;

        /// <summary>
        /// Is the Sparkplug configuration enabled?
        /// </summary>
        /// <value>Is the Sparkplug configuration enabled?</value>
        [DataMember(Name = "IsSparkplugEnabled", EmitDefaultValue = false)]
        public bool? IsSparkplugEnabled {
            get { return _isSparkplugEnabled; }
            set {
                // Stored without reference to SparkplugConfig; a true flag next to a null
                // SparkplugConfig is accepted, copied and serialized as is.
                if (_isSparkplugEnabled.Equals (value))
                    return;
                _isSparkplugEnabled = value;
                OnPropertyChanged("IsSparkplugEnabled");
            }
        }
        private bool? _isSparkplugEnabled;

        /// <summary>
        /// Is the Standard MQTT configuration enabled?
        /// </summary>
        /// <value>Is the Standard MQTT configuration enabled?</value>
        [DataMember(Name = "IsStandardMqttEnabled", EmitDefaultValue = false)]
        public bool? IsStandardMqttEnabled {
            get { return _isStandardMqttEnabled; }
            set {
                // No rule in this class keeps the six enable flags consistent with one another, so
                // any mix of true, false and null can be stored, copied and serialized.
                if (_isStandardMqttEnabled.Equals (value))
                    return;
                _isStandardMqttEnabled = value;
                OnPropertyChanged("IsStandardMqttEnabled");
            }
        }
        private bool? _isStandardMqttEnabled;

        /// <summary>
        /// The connection&#x27;s unique id; a GUID string value.
        /// </summary>
        /// <value>The connection&#x27;s unique id; a GUID string value.</value>
        [DataMember(Name = "Id", EmitDefaultValue = false)]
        public string Id {
            get { return _id; }
            set {
                // Ordinal comparison is case-sensitive and culture-free, so replacing "abc" with
                // "ABC" raises PropertyChanged while assigning the same text again does not; null
                // over null also counts as unchanged. No GUID format is checked on assignment.
                if (string.Equals (_id, value, StringComparison.Ordinal))
                    return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }
        private string _id;

        /// <summary>
        /// The tag list&#x27;s Id property values for the I/O tags that will be published/subscribed to.
        /// </summary>
        /// <value>The tag list&#x27;s Id property values for the I/O tags that will be published/subscribed to.</value>
        [DataMember(Name = "SelectedPoints", EmitDefaultValue = false)]
        public ObservableCollection<string> SelectedPoints {
            get { return _selectedPoints; }
            set {
                // The two-argument Equals here is the static object.Equals, which for an
                // ObservableCollection amounts to a reference check: swapping in a different
                // collection holding the same strings still raises PropertyChanged, while adding
                // or removing items in the current one raises none here, since only the
                // collection's own CollectionChanged reports those.
                if (Equals (_selectedPoints, value))
                    return;
                _selectedPoints = value;
                OnPropertyChanged("SelectedPoints");
            }
        }
        /// <summary>
        /// Stays null until assigned; CopyFrom creates an empty collection when it finds null here,
        /// so after a copy this field is never null.
        /// </summary>
        private ObservableCollection<string> _selectedPoints;

        /// <summary>
        /// Label is a human readable identifier.
        /// </summary>
        /// <value>Label is a human readable identifier.</value>
        [DataMember(Name = "Label", EmitDefaultValue = false)]
        public string Label {
            get { return _label; }
            set {
                // Same ordinal guard as Id: "Pump 1" replaced by "pump 1" counts as a change.
                // Nothing trims the text or checks it against other instances for uniqueness.
                if (string.Equals (_label, value, StringComparison.Ordinal))
                    return;
                _label = value;
                OnPropertyChanged("Label");
            }
        }
        private string _label;

        /// <summary>
        /// The TCP hostname the MQTT client will connect to. 
        /// </summary>
        /// <value>The TCP hostname the MQTT client will connect to. </value>
        [DataMember(Name = "Hostname", EmitDefaultValue = false)]
        public string Hostname {
            get { return _hostname; }
            set {
                // Stored exactly as given, with no trimming, lower-casing or host-name check;
                // "Broker" replacing "broker" fires PropertyChanged because the comparison is
                // ordinal.
                if (string.Equals (_hostname, value, StringComparison.Ordinal))
                    return;
                _hostname = value;
                OnPropertyChanged("Hostname");
            }
        }
        private string _hostname;

        /// <summary>
        /// The TCP port the MQTT client will connect to.   Valid values: 1-65535.  Typical: 1883, 8883 (SSL).
        /// </summary>
        /// <value>The TCP port the MQTT client will connect to.   Valid values: 1-65535.  Typical: 1883, 8883 (SSL).</value>
        [DataMember(Name = "Port", EmitDefaultValue = false)]
        public int? Port {
            get { return _port; }
            set {
                // The int? comparison treats null and a number as different and two nulls as
                // equal. The setter accepts any int, so 0 or 70000 is stored and announced just
                // like 1883.
                if (_port.Equals (value))
                    return;
                _port = value;
                OnPropertyChanged("Port");
            }
        }
        private int? _port;

        /// <summary>
        /// Gets or Sets ClientCertificateFile
        /// </summary>
        [DataMember(Name = "ClientCertificateFile", EmitDefaultValue = false)]
        public string ClientCertificateFile {
            get { return _clientCertificateFile; }
            set {
                // The path string is compared ordinally, so "certs/a.pem" and "Certs/a.pem" count
                // as different values even where a file system would treat them as one file;
                // nothing here checks that the file exists.
                if (string.Equals (_clientCertificateFile, value, StringComparison.Ordinal))
                    return;
                _clientCertificateFile = value;
                OnPropertyChanged("ClientCertificateFile");
            }
        }
        private string _clientCertificateFile;

        /// <summary>
        /// Gets or Sets ClientCertificatePassword
        /// </summary>
        [DataMember(Name = "ClientCertificatePassword", EmitDefaultValue = false)]
        public string ClientCertificatePassword {
            get { return _clientCertificatePassword; }
            set {
                // Held as a plain string and handled like every other member: it appears in the
                // ToString text, in ToJson output when not null, and is carried over by CopyFrom.
                if (string.Equals (_clientCertificatePassword, value, StringComparison.Ordinal))
                    return;
                _clientCertificatePassword = value;
                OnPropertyChanged("ClientCertificatePassword");
            }
        }
        private string _clientCertificatePassword;

        /// <summary>
        /// Gets or Sets CACertificateFile
        /// </summary>
        [DataMember(Name = "CACertificateFile", EmitDefaultValue = false)]
        public string CACertificateFile {
            get { return _caCertificateFile; }
            set {
                // Independent of ClientCertificateFile; either can be set without the other, and
                // an empty string is stored and serialized rather than treated as unset, since
                // only null is skipped.
                if (string.Equals (_caCertificateFile, value, StringComparison.Ordinal))
                    return;
                _caCertificateFile = value;
                OnPropertyChanged("CACertificateFile");
            }
        }
        private string _caCertificateFile;

        /// <summary>
        /// Gets or Sets ClientId
        /// </summary>
        [DataMember(Name = "ClientId", EmitDefaultValue = false)]
        public string ClientId {
            get { return _clientId; }
            set {
                // Copied verbatim by CopyFrom, so an instance made with Copy carries the same
                // ClientId as its source; nothing in this class generates or varies it.
                if (string.Equals (_clientId, value, StringComparison.Ordinal))
                    return;
                _clientId = value;
                OnPropertyChanged("ClientId");
            }
        }
        private string _clientId;

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [DataMember(Name = "Username", EmitDefaultValue = false)]
        public string Username {
            get { return _username; }
            set {
                // Only null counts as unset for serialization; an empty Username is a distinct
                // non-null value that is written out and compared like any other.
                if (string.Equals (_username, value, StringComparison.Ordinal))
                    return;
                _username = value;
                OnPropertyChanged("Username");
            }
        }
        private string _username;

        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        [DataMember(Name = "Password", EmitDefaultValue = false)]
        public string Password {
            get { return _password; }
            set {
                // Same ordinal guard as the other strings; the value is kept as given and shows up
                // in ToString and ToJson alongside the other members.
                if (string.Equals (_password, value, StringComparison.Ordinal))
                    return;
                _password = value;
                OnPropertyChanged("Password");
            }
        }
        private string _password;

        /// <summary>
        /// Gets or Sets UseWebSocket
        /// </summary>
        [DataMember(Name = "UseWebSocket", EmitDefaultValue = false)]
        public bool? UseWebSocket {
            get { return _useWebSocket; }
            set {
                // A three-state flag: null, false and true are distinct, and only null is dropped
                // from serialized output, so an explicit false still reaches the JSON.
                if (_useWebSocket.Equals (value))
                    return;
                _useWebSocket = value;
                OnPropertyChanged("UseWebSocket");
            }
        }
        private bool? _useWebSocket;

        /// <summary>
        /// Gets or Sets UseSsl
        /// </summary>
        [DataMember(Name = "UseSsl", EmitDefaultValue = false)]
        public bool? UseSsl {
            get { return _useSsl; }
            set {
                // Not linked to Port or to the certificate fields in this class; turning it on
                // neither changes nor validates any of them.
                if (_useSsl.Equals (value))
                    return;
                _useSsl = value;
                OnPropertyChanged("UseSsl");
            }
        }
        private bool? _useSsl;

        /// <summary>
        /// Gets or Sets DisableEchoes
        /// </summary>
        [DataMember(Name = "DisableEchoes", EmitDefaultValue = false)]
        public bool? DisableEchoes {
            get { return _disableEchoes; }
            set {
                // Guarded by Nullable<bool>.Equals like the other flags; assigning the current
                // value again, null over null included, raises nothing.
                if (_disableEchoes.Equals (value))
                    return;
                _disableEchoes = value;
                OnPropertyChanged("DisableEchoes");
            }
        }
        private bool? _disableEchoes;

        /// <summary>
        /// Gets or Sets PublishAfterSubscribe
        /// </summary>
        [DataMember(Name = "PublishAfterSubscribe", EmitDefaultValue = false)]
        public bool? PublishAfterSubscribe {
            get { return _publishAfterSubscribe; }
            set {
                if (_publishAfterSubscribe.Equals (value))
                    return;
                _publishAfterSubscribe = value;
                OnPropertyChanged("PublishAfterSubscribe");
            }
        }
        private bool? _publishAfterSubscribe;

        /// <summary>
        /// Gets or Sets AcceptInvalidCertificate
        /// </summary>
        [DataMember(Name = "AcceptInvalidCertificate", EmitDefaultValue = false)]
        public bool? AcceptInvalidCertificate {
            get { return _acceptInvalidCertificate; }
            set {
                // Stored like the other flags; ToString prints it as True, False, or an empty
                // value when it is null.
                if (_acceptInvalidCertificate.Equals (value))
                    return;
                _acceptInvalidCertificate = value;
                OnPropertyChanged("AcceptInvalidCertificate");
            }
        }
        private bool? _acceptInvalidCertificate;

        /// <summary>
        /// Gets or Sets ReaderNameProcessing
        /// </summary>
        [DataMember(Name = "ReaderNameProcessing", EmitDefaultValue = false)]
        public MqttNameProcessing ReaderNameProcessing {
            get { return _ReaderNameProcessing; }
            set {
                // The static object.Equals returns true for the same reference, false when exactly
                // one side is null, and otherwise defers to MqttNameProcessing's own Equals, so
                // whether an equal-looking replacement fires the event depends on that type.
                if (Equals (_ReaderNameProcessing, value))
                    return;
                _ReaderNameProcessing = value;
                OnPropertyChanged("ReaderNameProcessing");
            }
        }
        private MqttNameProcessing _ReaderNameProcessing;

        /// <summary>
        /// Gets or Sets WriterNameProcessing
        /// </summary>
        [DataMember(Name = "WriterNameProcessing", EmitDefaultValue = false)]
        public MqttNameProcessing WriterNameProcessing {
            get { return _WriterNameProcessing; }
            set {
                // Stored by reference: if one MqttNameProcessing object is assigned here and to
                // ReaderNameProcessing, edits made inside it show through both properties without
                // raising PropertyChanged on this class.
                if (Equals (_WriterNameProcessing, value))
                    return;
                _WriterNameProcessing = value;
                OnPropertyChanged("WriterNameProcessing");
            }
        }
        private MqttNameProcessing _WriterNameProcessing;

        /// <summary>
        /// Gets or Sets SubscribedTopics
        /// </summary>
        [DataMember(Name = "SubscribedTopics", EmitDefaultValue = false)]
        public ObservableCollection<string> SubscribedTopics {
            get { return _subscribedTopics; }
            set {
                // Reference-checked like SelectedPoints, and the collection accepts duplicates and
                // empty strings, since nothing here filters the topics it holds.
                if (Equals (_subscribedTopics, value))
                    return;
                _subscribedTopics = value;
                OnPropertyChanged("SubscribedTopics");
            }
        }
        private ObservableCollection<string> _subscribedTopics;

        /// <summary>
        /// Gets or Sets SubscribePublishedTopics
        /// </summary>
        [DataMember(Name = "SubscribePublishedTopics", EmitDefaultValue = false)]
        public bool? SubscribePublishedTopics {
            get { return _subscribePublishedTopics; }
            set {
                // Stored independently of PublishSubscribedTopics below; both may be true at once,
                // and neither setter looks at SubscribedTopics.
                if (_subscribePublishedTopics.Equals (value))
                    return;
                _subscribePublishedTopics = value;
                OnPropertyChanged("SubscribePublishedTopics");
            }
        }
        private bool? _subscribePublishedTopics;

        /// <summary>
        /// Gets or Sets PublishSubscribedTopics
        /// </summary>
        [DataMember(Name = "PublishSubscribedTopics", EmitDefaultValue = false)]
        public bool? PublishSubscribedTopics {
            get { return _publishSubscribedTopics; }
            set {
                if (_publishSubscribedTopics.Equals (value))
                    return;
                _publishSubscribedTopics = value;
                OnPropertyChanged("PublishSubscribedTopics");
            }
        }
        private bool? _publishSubscribedTopics;

        /// <summary>
        /// Gets or Sets PublishOnlyGoodQuality
        /// </summary>
        [DataMember(Name = "PublishOnlyGoodQuality", EmitDefaultValue = false)]
        public bool? PublishOnlyGoodQuality {
            get { return _publishOnlyGoodQuality; }
            set {
                // Kept separate from IgnoreBadQuality further down; the two flags are stored,
                // copied and serialized independently of each other.
                if (_publishOnlyGoodQuality.Equals (value))
                    return;
                _publishOnlyGoodQuality = value;
                OnPropertyChanged("PublishOnlyGoodQuality");
            }
        }
        private bool? _publishOnlyGoodQuality;

        /// <summary>
        /// Gets or Sets PushDataPoints
        /// </summary>
        [DataMember(Name = "PushDataPoints", EmitDefaultValue = false)]
        public bool? PushDataPoints {
            get { return _pushDataPoints; }
            set {
                if (_pushDataPoints.Equals (value))
                    return;
                _pushDataPoints = value;
                OnPropertyChanged("PushDataPoints");
            }
        }
        private bool? _pushDataPoints;

        /// <summary>
        /// Gets or Sets PullDataTopics
        /// </summary>
        [DataMember(Name = "PullDataTopics", EmitDefaultValue = false)]
        public bool? PullDataTopics {
            get { return _pullDataTopics; }
            set {
                if (_pullDataTopics.Equals (value))
                    return;
                _pullDataTopics = value;
                OnPropertyChanged("PullDataTopics");
            }
        }
        private bool? _pullDataTopics;

        /// <summary>
        /// Gets or Sets RetainMessages
        /// </summary>
        [DataMember(Name = "RetainMessages", EmitDefaultValue = false)]
        public bool? RetainMessages {
            get { return _retainMessages; }
            set {
                if (_retainMessages.Equals (value))
                    return;
                _retainMessages = value;
                OnPropertyChanged("RetainMessages");
            }
        }
        private bool? _retainMessages;

        /// <summary>
        /// Gets or Sets SendLastWill
        /// </summary>
        [DataMember(Name = "SendLastWill", EmitDefaultValue = false)]
        public bool? SendLastWill {
            get { return _sendLastWill; }
            set {
                // Not tied to LastWillTopic, LastWillMessage or LastWillQos: those may be filled
                // in while this is false or null, and this may be true while they are null.
                if (_sendLastWill.Equals (value))
                    return;
                _sendLastWill = value;
                OnPropertyChanged("SendLastWill");
            }
        }
        private bool? _sendLastWill;

        /// <summary>
        /// Gets or Sets LastWillTopic
        /// </summary>
        [DataMember(Name = "LastWillTopic", EmitDefaultValue = false)]
        public string LastWillTopic {
            get { return _lastWillTopic; }
            set {
                // An empty topic is a non-null value, so it is stored, compared and serialized;
                // only null is treated as absent.
                if (string.Equals (_lastWillTopic, value, StringComparison.Ordinal))
                    return;
                _lastWillTopic = value;
                OnPropertyChanged("LastWillTopic");
            }
        }
        private string _lastWillTopic;

        /// <summary>
        /// Gets or Sets LastWillMessage
        /// </summary>
        [DataMember(Name = "LastWillMessage", EmitDefaultValue = false)]
        public string LastWillMessage {
            get { return _lastWillMessage; }
            set {
                if (string.Equals (_lastWillMessage, value, StringComparison.Ordinal))
                    return;
                _lastWillMessage = value;
                OnPropertyChanged("LastWillMessage");
            }
        }
        private string _lastWillMessage;

        /// <summary>
        /// Gets or Sets LastWillQos
        /// </summary>
        [DataMember(Name = "LastWillQos", EmitDefaultValue = false)]
        public int? LastWillQos {
            get { return _lastWillQos; }
            set {
                // Any int is accepted unchecked, so -1 or 5 is stored just like 0, 1 or 2, and
                // null remains distinct from 0.
                if (_lastWillQos.Equals (value))
                    return;
                _lastWillQos = value;
                OnPropertyChanged("LastWillQos");
            }
        }
        private int? _lastWillQos;

        /// <summary>
        /// Gets or Sets StartMessage
        /// </summary>
        [DataMember(Name = "StartMessage", EmitDefaultValue = false)]
        public string StartMessage {
            get { return _startMessage; }
            set {
                // Any text, empty included, is stored as is; only null is treated as absent for
                // JSON and by CopyProperty.
                if (string.Equals (_startMessage, value, StringComparison.Ordinal))
                    return;
                _startMessage = value;
                OnPropertyChanged("StartMessage");
            }
        }
        private string _startMessage;

        /// <summary>
        /// Gets or Sets StopMessage
        /// </summary>
        [DataMember(Name = "StopMessage", EmitDefaultValue = false)]
        public string StopMessage {
            get { return _stopMessage; }
            set {
                // Same ordinal guard as StartMessage; the two messages are independent and either
                // may be null while the other is set.
                if (string.Equals (_stopMessage, value, StringComparison.Ordinal))
                    return;
                _stopMessage = value;
                OnPropertyChanged("StopMessage");
            }
        }
        private string _stopMessage;

        /// <summary>
        /// Gets or Sets RetryMs
        /// </summary>
        [DataMember(Name = "RetryMs", EmitDefaultValue = false)]
        public int? RetryMs {
            get { return _retryMs; }
            set {
                // Any int is accepted, zero and negatives included; the setter does no clamping or
                // unit conversion.
                if (_retryMs.Equals (value))
                    return;
                _retryMs = value;
                OnPropertyChanged("RetryMs");
            }
        }
        private int? _retryMs;

        /// <summary>
        /// Status is an optional, not persisted, read/write string which this service keeps up to date.
        /// </summary>
        /// <value>Status is an optional, not persisted, read/write string which this service keeps up to date.</value>
        [DataMember(Name = "Status", EmitDefaultValue = false)]
        public string Status {
            get { return _status; }
            set {
                // The change guard means that re-assigning the same status text, as a frequent
                // updater might, raises no event; only a different string notifies listeners.
                // CopyFrom carries it over like any other member.
                if (string.Equals (_status, value, StringComparison.Ordinal))
                    return;
                _status = value;
                OnPropertyChanged("Status");
            }
        }
        private string _status;

        /// <summary>
        /// Gets or Sets BrokerLimits
        /// </summary>
        [DataMember(Name = "BrokerLimits", EmitDefaultValue = false)]
        public MqttBrokerLimits BrokerLimits {
            get { return _brokerLimits; }
            set {
                // Null and a set value compare unequal through the static object.Equals; two
                // different objects are compared with MqttBrokerLimits' own Equals, which decides
                // whether the replacement is announced.
                if (Equals (_brokerLimits, value))
                    return;
                _brokerLimits = value;
                OnPropertyChanged("BrokerLimits");
            }
        }
        private MqttBrokerLimits _brokerLimits;

        /// <summary>
        /// Gets or Sets ParserConfiguration
        /// </summary>
        [DataMember(Name = "ParserConfiguration", EmitDefaultValue = false)]
        public MqttParserConfig ParserConfiguration {
            get { return _parserConfiguration; }
            set {
                // Kept alongside AdvancedParser and UseAdvancedParser; this class stores both
                // parser objects and chooses between neither of them.
                if (Equals (_parserConfiguration, value))
                    return;
                _parserConfiguration = value;
                OnPropertyChanged("ParserConfiguration");
            }
        }
        private MqttParserConfig _parserConfiguration;

        /// <summary>
        /// Gets or Sets QualityOfService
        /// </summary>
        [DataMember(Name = "QualityOfService", EmitDefaultValue = false)]
        public int? QualityOfService {
            get { return _qualityOfService; }
            set {
                // Stored unchecked like LastWillQos; the two values are independent, so the
                // connection level and the last-will level may differ.
                if (_qualityOfService.Equals (value))
                    return;
                _qualityOfService = value;
                OnPropertyChanged("QualityOfService");
            }
        }
        private int? _qualityOfService;

        /// <summary>
        /// Gets or Sets AzureConfig
        /// </summary>
        [DataMember(Name = "AzureConfig", EmitDefaultValue = false)]
        public MqttAzureConfig AzureConfig {
            get { return _azureConfig; }
            set {
                // CopyFrom replaces this with whatever MqttAzureConfig's Copy returns, reached
                // through dynamic binding in CopyProperty, so that type needs a Copy method for
                // copying to succeed.
                if (Equals (_azureConfig, value))
                    return;
                _azureConfig = value;
                OnPropertyChanged("AzureConfig");
            }
        }
        private MqttAzureConfig _azureConfig;

        /// <summary>
        /// Gets or Sets GoogleConfig
        /// </summary>
        [DataMember(Name = "GoogleConfig", EmitDefaultValue = false)]
        public MqttGoogleConfig GoogleConfig {
            get { return _googleConfig; }
            set {
                // Same pattern as AzureConfig; the nested object is held by reference until
                // CopyFrom swaps in a copy.
                if (Equals (_googleConfig, value))
                    return;
                _googleConfig = value;
                OnPropertyChanged("GoogleConfig");
            }
        }
        private MqttGoogleConfig _googleConfig;

        /// <summary>
        /// Gets or Sets AmazonConfig
        /// </summary>
        [DataMember(Name = "AmazonConfig", EmitDefaultValue = false)]
        public MqttAmazonConfig AmazonConfig {
            get { return _amazonConfig; }
            set {
                // Assigning the same MqttAmazonConfig instance again is silent, because the static
                // object.Equals first returns true for identical references.
                if (Equals (_amazonConfig, value))
                    return;
                _amazonConfig = value;
                OnPropertyChanged("AmazonConfig");
            }
        }
        private MqttAmazonConfig _amazonConfig;

        /// <summary>
        /// Gets or Sets SparkplugConfig
        /// </summary>
        [DataMember(Name = "SparkplugConfig", EmitDefaultValue = false)]
        public MqttSparkplugConfig SparkplugConfig {
            get { return _sparkplugConfig; }
            set {
                // A null here is skipped in JSON and returned as null by CopyProperty, so copying
                // from an instance without it clears this one's value.
                if (Equals (_sparkplugConfig, value))
                    return;
                _sparkplugConfig = value;
                OnPropertyChanged("SparkplugConfig");
            }
        }
        private MqttSparkplugConfig _sparkplugConfig;

        /// <summary>
        /// Gets or Sets SendToOneTopic
        /// </summary>
        [DataMember(Name = "SendToOneTopic", EmitDefaultValue = false)]
        public bool? SendToOneTopic {
            get { return _sendToOneTopic; }
            set {
                // Recorded independently of OneTopic; setting this to true does not require
                // OneTopic to be filled.
                if (_sendToOneTopic.Equals (value))
                    return;
                _sendToOneTopic = value;
                OnPropertyChanged("SendToOneTopic");
            }
        }
        private bool? _sendToOneTopic;

        /// <summary>
        /// Gets or Sets OneTopic
        /// </summary>
        [DataMember(Name = "OneTopic", EmitDefaultValue = false)]
        public string OneTopic {
            get { return _oneTopic; }
            set {
                // Not checked against SendToOneTopic; a null or empty OneTopic is accepted even
                // when that flag is true.
                if (string.Equals (_oneTopic, value, StringComparison.Ordinal))
                    return;
                _oneTopic = value;
                OnPropertyChanged("OneTopic");
            }
        }
        private string _oneTopic;

        /// <summary>
        /// Gets or Sets MaximumUpdateRateMs
        /// </summary>
        [DataMember(Name = "MaximumUpdateRateMs", EmitDefaultValue = false)]
        public int? MaximumUpdateRateMs {
            get { return _maximumUpdateRateMs; }
            set {
                // Stored unchecked, so 0 or a negative number is kept; in this class the value is
                // only recorded, announced, printed and copied.
                if (_maximumUpdateRateMs.Equals (value))
                    return;
                _maximumUpdateRateMs = value;
                OnPropertyChanged("MaximumUpdateRateMs");
            }
        }
        private int? _maximumUpdateRateMs;

        /// <summary>
        /// Gets or Sets KeepaliveSecs
        /// </summary>
        [DataMember(Name = "KeepaliveSecs", EmitDefaultValue = false)]
        public int? KeepaliveSecs {
            get { return _keepaliveSecs; }
            set {
                // Any int is accepted, and null stays distinct from 0 both in the guard and in
                // serialization, where only null is omitted.
                if (_keepaliveSecs.Equals (value))
                    return;
                _keepaliveSecs = value;
                OnPropertyChanged("KeepaliveSecs");
            }
        }
        private int? _keepaliveSecs;

        /// <summary>
        /// Gets or Sets ForwarderLabel
        /// </summary>
        [DataMember(Name = "ForwarderLabel", EmitDefaultValue = false)]
        public string ForwarderLabel {
            get { return _forwarderLabel; }
            set {
                if (string.Equals (_forwarderLabel, value, StringComparison.Ordinal))
                    return;
                _forwarderLabel = value;
                OnPropertyChanged("ForwarderLabel");
            }
        }
        private string _forwarderLabel;

        /// <summary>
        /// Gets or Sets ForwardingId
        /// </summary>
        [DataMember(Name = "ForwardingId", EmitDefaultValue = false)]
        public string ForwardingId {
            get { return _forwardingId; }
            set {
                // Ordinal guard like Id; CopyFrom copies it verbatim, so a copy and its source
                // share the same ForwardingId text.
                if (string.Equals (_forwardingId, value, StringComparison.Ordinal))
                    return;
                _forwardingId = value;
                OnPropertyChanged("ForwardingId");
            }
        }
        private string _forwardingId;

        /// <summary>
        /// Gets or Sets EnableForwarding
        /// </summary>
        [DataMember(Name = "EnableForwarding", EmitDefaultValue = false)]
        public bool? EnableForwarding {
            get { return _enableForwarding; }
            set {
                if (_enableForwarding.Equals (value))
                    return;
                _enableForwarding = value;
                OnPropertyChanged("EnableForwarding");
            }
        }
        private bool? _enableForwarding;

        /// <summary>
        /// Gets or Sets ForwardingResetPoint
        /// </summary>
        [DataMember(Name = "ForwardingResetPoint", EmitDefaultValue = false)]
        public string ForwardingResetPoint {
            get { return _forwardingResetPoint; }
            set {
                // Stored as given; nothing here checks that the text names an entry in
                // SelectedPoints.
                if (string.Equals (_forwardingResetPoint, value, StringComparison.Ordinal))
                    return;
                _forwardingResetPoint = value;
                OnPropertyChanged("ForwardingResetPoint");
            }
        }
        private string _forwardingResetPoint;

        /// <summary>
        /// Gets or Sets UseAdvancedParser
        /// </summary>
        [DataMember(Name = "UseAdvancedParser", EmitDefaultValue = false)]
        public bool? UseAdvancedParser {
            get { return _useAdvancedParser; }
            set {
                // Stored independently of AdvancedParser; true with a null AdvancedParser is
                // accepted.
                if (_useAdvancedParser.Equals (value))
                    return;
                _useAdvancedParser = value;
                OnPropertyChanged("UseAdvancedParser");
            }
        }
        private bool? _useAdvancedParser;

        /// <summary>
        /// Gets or Sets AdvancedParser
        /// </summary>
        [DataMember(Name = "AdvancedParser", EmitDefaultValue = false)]
        public MqttAdvancedParserConfig AdvancedParser {
            get { return _advancedParser; }
            set {
                // Compared through MqttAdvancedParserConfig's Equals once both sides are non-null,
                // and replaced by a copy from its own Copy method during CopyFrom.
                if (Equals (_advancedParser, value))
                    return;
                _advancedParser = value;
                OnPropertyChanged("AdvancedParser");
            }
        }
        private MqttAdvancedParserConfig _advancedParser;

        /// <summary>
        /// Gets or Sets SamplingEnabled
        /// </summary>
        [DataMember(Name = "SamplingEnabled", EmitDefaultValue = false)]
        public bool? SamplingEnabled {
            get { return _samplingEnabled; }
            set {
                if (_samplingEnabled.Equals (value))
                    return;
                _samplingEnabled = value;
                OnPropertyChanged("SamplingEnabled");
            }
        }
        private bool? _samplingEnabled;

        /// <summary>
        /// Gets or Sets CombineInterval
        /// </summary>
        [DataMember(Name = "CombineInterval", EmitDefaultValue = false)]
        public int? CombineInterval {
            get { return _combineInterval; }
            set {
                // Any int is accepted unchecked; null means unset and is left out of JSON, while 0
                // is written.
                if (_combineInterval.Equals (value))
                    return;
                _combineInterval = value;
                OnPropertyChanged("CombineInterval");
            }
        }
        private int? _combineInterval;

        /// <summary>
        /// Gets or Sets AccumulationType
        /// </summary>
        [DataMember(Name = "AccumulationType", EmitDefaultValue = false)]
        public AccumulationTypes AccumulationType {
            get { return _accumulationType; }
            set {
                // Enum values are compared with ==, which has no null case. A new instance from
                // the parameterless constructor holds (AccumulationTypes)0, while the other
                // constructor assigns AccumulationTypes.None unless another value is passed.
                if (_accumulationType == value)
                    return;
                _accumulationType = value;
                OnPropertyChanged("AccumulationType");
            }
        }
        /// <summary>
        /// Because EmitDefaultValue is false, the value (AccumulationTypes)0 is left out of
        /// serialized output just as the nulls of the nullable members are.
        /// </summary>
        private AccumulationTypes _accumulationType;

        /// <summary>
        /// Gets or Sets IgnoreBadQuality
        /// </summary>
        [DataMember(Name = "IgnoreBadQuality", EmitDefaultValue = false)]
        public bool? IgnoreBadQuality {
            get { return _ignoreBadQuality; }
            set {
                if (_ignoreBadQuality.Equals (value))
                    return;
                _ignoreBadQuality = value;
                OnPropertyChanged("IgnoreBadQuality");
            }
        }
        private bool? _ignoreBadQuality;

        /// <summary>
        /// Gets or Sets SampleIsSorted
        /// </summary>
        [DataMember(Name = "SampleIsSorted", EmitDefaultValue = false)]
        public bool? SampleIsSorted {
            get { return _sampleIsSorted; }
            set {
                if (_sampleIsSorted.Equals (value))
                    return;
                _sampleIsSorted = value;
                OnPropertyChanged("SampleIsSorted");
            }
        }
        private bool? _sampleIsSorted;

        /// <summary>
        /// Gets or Sets SendAllPoints
        /// </summary>
        [DataMember(Name = "SendAllPoints", EmitDefaultValue = false)]
        public bool? SendAllPoints {
            get { return _sendAllPoints; }
            set {
                // Guarded by Nullable<bool>.Equals like every other flag; switching from null to
                // false is a change and is announced.
                if (_sendAllPoints.Equals (value))
                    return;
                _sendAllPoints = value;
                OnPropertyChanged("SendAllPoints");
            }
        }
        private bool? _sendAllPoints;

        /// <summary>
        /// Gets or Sets TimestampSnapshot
        /// </summary>
        [DataMember(Name = "TimestampSnapshot", EmitDefaultValue = false)]
        public bool? TimestampSnapshot {
            get { return _timestampSnapshot; }
            set {
                // Last of the properties; like the rest it is assigned by the constructor, printed
                // by ToString and copied by CopyFrom.
                if (_timestampSnapshot.Equals (value))
                    return;
                _timestampSnapshot = value;
                OnPropertyChanged("TimestampSnapshot");
            }
        }
        private bool? _timestampSnapshot;
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttConnectionConfig" /> class.
        /// </summary>
        public MqttConnectionConfig() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttConnectionConfig" />class.
        /// </summary>
        /// <param name="IsEnabled">Is the connection enabled? (required).</param>
        /// <param name="IsAmazonEnabled">Is the Amazon configuration enabled? (required).</param>
        /// <param name="IsAzureEnabled">Is the Azure configuration enabled? (required).</param>
        /// <param name="IsGoogleEnabled">Is the Google configuration enabled? (required).</param>
        /// <param name="IsSparkplugEnabled">Is the Sparkplug configuration enabled? (required).</param>
        /// <param name="IsStandardMqttEnabled">Is the Standard MQTT configuration enabled? (required).</param>
        /// <param name="Id">The connection&#x27;s unique id; a GUID string value. (required).</param>
        /// <param name="SelectedPoints">The tag list&#x27;s Id property values for the I/O tags that will be published/subscribed to. (required).</param>
        /// <param name="Label">Label is a human readable identifier. (required).</param>
        /// <param name="Hostname">The TCP hostname the MQTT client will connect to.  (required).</param>
        /// <param name="Port">The TCP port the MQTT client will connect to.   Valid values: 1-65535.  Typical: 1883, 8883 (SSL). (required).</param>
        /// <param name="ClientCertificateFile">ClientCertificateFile.</param>
        /// <param name="ClientCertificatePassword">ClientCertificatePassword.</param>
        /// <param name="CACertificateFile">CACertificateFile.</param>
        /// <param name="ClientId">ClientId.</param>
        /// <param name="Username">Username.</param>
        /// <param name="Password">Password.</param>
        /// <param name="UseWebSocket">UseWebSocket.</param>
        /// <param name="UseSsl">UseSsl.</param>
        /// <param name="DisableEchoes">DisableEchoes.</param>
        /// <param name="PublishAfterSubscribe">PublishAfterSubscribe.</param>
        /// <param name="AcceptInvalidCertificate">AcceptInvalidCertificate.</param>
        /// <param name="ReaderNameProcessing">ReaderNameProcessing.</param>
        /// <param name="WriterNameProcessing">WriterNameProcessing.</param>
        /// <param name="SubscribedTopics">SubscribedTopics.</param>
        /// <param name="SubscribePublishedTopics">SubscribePublishedTopics.</param>
        /// <param name="PublishSubscribedTopics">PublishSubscribedTopics.</param>
        /// <param name="PublishOnlyGoodQuality">PublishOnlyGoodQuality.</param>
        /// <param name="PushDataPoints">PushDataPoints.</param>
        /// <param name="PullDataTopics">PullDataTopics.</param>
        /// <param name="RetainMessages">RetainMessages.</param>
        /// <param name="SendLastWill">SendLastWill.</param>
        /// <param name="LastWillTopic">LastWillTopic.</param>
        /// <param name="LastWillMessage">LastWillMessage.</param>
        /// <param name="LastWillQos">LastWillQos.</param>
        /// <param name="StartMessage">StartMessage.</param>
        /// <param name="StopMessage">StopMessage.</param>
        /// <param name="RetryMs">RetryMs.</param>
        /// <param name="Status">Status is an optional, not persisted, read/write string which this service keeps up to date..</param>
        /// <param name="BrokerLimits">BrokerLimits.</param>
        /// <param name="ParserConfiguration">ParserConfiguration.</param>
        /// <param name="QualityOfService">QualityOfService.</param>
        /// <param name="AzureConfig">AzureConfig.</param>
        /// <param name="GoogleConfig">GoogleConfig.</param>
        /// <param name="AmazonConfig">AmazonConfig.</param>
        /// <param name="SparkplugConfig">SparkplugConfig.</param>
        /// <param name="SendToOneTopic">SendToOneTopic.</param>
        /// <param name="OneTopic">OneTopic.</param>
        /// <param name="MaximumUpdateRateMs">MaximumUpdateRateMs.</param>
        /// <param name="KeepaliveSecs">KeepaliveSecs.</param>
        /// <param name="ForwarderLabel">ForwarderLabel.</param>
        /// <param name="ForwardingId">ForwardingId.</param>
        /// <param name="EnableForwarding">EnableForwarding.</param>
        /// <param name="ForwardingResetPoint">ForwardingResetPoint.</param>
        /// <param name="UseAdvancedParser">UseAdvancedParser.</param>
        /// <param name="AdvancedParser">AdvancedParser.</param>
        /// <param name="SamplingEnabled">SamplingEnabled.</param>
        /// <param name="CombineInterval">CombineInterval.</param>
        /// <param name="AccumulationType">AccumulationType.</param>
        /// <param name="IgnoreBadQuality">IgnoreBadQuality.</param>
        /// <param name="SampleIsSorted">SampleIsSorted.</param>
        /// <param name="SendAllPoints">SendAllPoints.</param>
        /// <param name="TimestampSnapshot">TimestampSnapshot.</param>

        public MqttConnectionConfig(bool? IsEnabled = default (bool?), bool? IsAmazonEnabled = default (bool?), bool? IsAzureEnabled = default (bool?), bool? IsGoogleEnabled = default (bool?), bool? IsSparkplugEnabled = default (bool?), bool? IsStandardMqttEnabled = default (bool?), string Id = null, ObservableCollection<string> SelectedPoints = null, string Label = null, string Hostname = null, int? Port = default (int?), string ClientCertificateFile = null, string ClientCertificatePassword = null, string CACertificateFile = null, string ClientId = null, string Username = null, string Password = null, bool? UseWebSocket = default (bool?), bool? UseSsl = default (bool?), bool? DisableEchoes = default (bool?), bool? PublishAfterSubscribe = default (bool?), bool? AcceptInvalidCertificate = default (bool?), MqttNameProcessing ReaderNameProcessing = null, MqttNameProcessing WriterNameProcessing = null, ObservableCollection<string> SubscribedTopics = null, bool? SubscribePublishedTopics = default (bool?), bool? PublishSubscribedTopics = default (bool?), bool? PublishOnlyGoodQuality = default (bool?), bool? PushDataPoints = default (bool?), bool? PullDataTopics = default (bool?), bool? RetainMessages = default (bool?), bool? SendLastWill = default (bool?), string LastWillTopic = null, string LastWillMessage = null, int? LastWillQos = default (int?), string StartMessage = null, string StopMessage = null, int? RetryMs = default (int?), string Status = null, MqttBrokerLimits BrokerLimits = null, MqttParserConfig ParserConfiguration = null, int? QualityOfService = default (int?), MqttAzureConfig AzureConfig = null, MqttGoogleConfig GoogleConfig = null, MqttAmazonConfig AmazonConfig = null, MqttSparkplugConfig SparkplugConfig = null, bool? SendToOneTopic = default (bool?), string OneTopic = null, int? MaximumUpdateRateMs = default (int?), int? KeepaliveSecs = default (int?), string ForwarderLabel = null, string ForwardingId = null, bool? EnableForwarding = default (bool?), string ForwardingResetPoint = null, bool? UseAdvancedParser = default (bool?), MqttAdvancedParserConfig AdvancedParser = null, bool? SamplingEnabled = default (bool?), int? CombineInterval = default (int?), AccumulationTypes AccumulationType = AccumulationTypes.None, bool? IgnoreBadQuality = default (bool?), bool? SampleIsSorted = default (bool?), bool? SendAllPoints = default (bool?), bool? TimestampSnapshot = default (bool?)) {
            // Every argument goes through its property setter rather than the field, so the change
            // guard applies: a null or default argument matches the fresh field and raises
            // nothing, and any other value calls OnPropertyChanged before a listener can have
            // subscribed.
            this.IsEnabled = IsEnabled;
            this.IsAmazonEnabled = IsAmazonEnabled;
            this.IsAzureEnabled = IsAzureEnabled;
            this.IsGoogleEnabled = IsGoogleEnabled;
            this.IsSparkplugEnabled = IsSparkplugEnabled;
            this.IsStandardMqttEnabled = IsStandardMqttEnabled;
            this.Id = Id;
            // The caller's collection itself is stored, not a copy, so items the caller adds to it
            // later appear here too; the same holds for SubscribedTopics below.
            this.SelectedPoints = SelectedPoints;
            this.Label = Label;
            this.Hostname = Hostname;
            this.Port = Port;
            this.ClientCertificateFile = ClientCertificateFile;
            this.ClientCertificatePassword = ClientCertificatePassword;
            this.CACertificateFile = CACertificateFile;
            this.ClientId = ClientId;
            this.Username = Username;
            this.Password = Password;
            this.UseWebSocket = UseWebSocket;
            this.UseSsl = UseSsl;
            this.DisableEchoes = DisableEchoes;
            this.PublishAfterSubscribe = PublishAfterSubscribe;
            this.AcceptInvalidCertificate = AcceptInvalidCertificate;
            this.ReaderNameProcessing = ReaderNameProcessing;
            this.WriterNameProcessing = WriterNameProcessing;
            this.SubscribedTopics = SubscribedTopics;
            this.SubscribePublishedTopics = SubscribePublishedTopics;
            this.PublishSubscribedTopics = PublishSubscribedTopics;
            this.PublishOnlyGoodQuality = PublishOnlyGoodQuality;
            this.PushDataPoints = PushDataPoints;
            this.PullDataTopics = PullDataTopics;
            this.RetainMessages = RetainMessages;
            this.SendLastWill = SendLastWill;
            this.LastWillTopic = LastWillTopic;
            this.LastWillMessage = LastWillMessage;
            this.LastWillQos = LastWillQos;
            this.StartMessage = StartMessage;
            this.StopMessage = StopMessage;
            this.RetryMs = RetryMs;
            this.Status = Status;
            // Nested objects are kept by reference as well; changes the caller makes inside them
            // are visible through this instance without any PropertyChanged from it.
            this.BrokerLimits = BrokerLimits;
            this.ParserConfiguration = ParserConfiguration;
            this.QualityOfService = QualityOfService;
            this.AzureConfig = AzureConfig;
            this.GoogleConfig = GoogleConfig;
            this.AmazonConfig = AmazonConfig;
            this.SparkplugConfig = SparkplugConfig;
            this.SendToOneTopic = SendToOneTopic;
            this.OneTopic = OneTopic;
            this.MaximumUpdateRateMs = MaximumUpdateRateMs;
            this.KeepaliveSecs = KeepaliveSecs;
            this.ForwarderLabel = ForwarderLabel;
            this.ForwardingId = ForwardingId;
            this.EnableForwarding = EnableForwarding;
            this.ForwardingResetPoint = ForwardingResetPoint;
            this.UseAdvancedParser = UseAdvancedParser;
            this.AdvancedParser = AdvancedParser;
            this.SamplingEnabled = SamplingEnabled;
            this.CombineInterval = CombineInterval;
            // With the default argument this stores AccumulationTypes.None; if None is not the
            // enum's zero value, the setter sees a change and calls OnPropertyChanged.
            this.AccumulationType = AccumulationType;
            this.IgnoreBadQuality = IgnoreBadQuality;
            this.SampleIsSorted = SampleIsSorted;
            this.SendAllPoints = SendAllPoints;
            this.TimestampSnapshot = TimestampSnapshot;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            // Builds one line per property in declaration order between a header and a closing
            // brace, each line ending in \n whatever the platform.
            StringBuilder sb = new StringBuilder();
            sb.Append("class MqttConnectionConfig {\n");
            // StringBuilder.Append(object) writes nothing for null, so an unset bool? shows as "
            // IsEnabled: " with an empty value, while a set one shows True or False.
            sb.Append("  IsEnabled: ").Append (IsEnabled).Append ("\n");
            sb.Append("  IsAmazonEnabled: ").Append (IsAmazonEnabled).Append ("\n");
            sb.Append("  IsAzureEnabled: ").Append (IsAzureEnabled).Append ("\n");
            sb.Append("  IsGoogleEnabled: ").Append (IsGoogleEnabled).Append ("\n");
            sb.Append("  IsSparkplugEnabled: ").Append (IsSparkplugEnabled).Append ("\n");
            sb.Append("  IsStandardMqttEnabled: ").Append (IsStandardMqttEnabled).Append ("\n");
            sb.Append("  Id: ").Append (Id).Append ("\n");
            // Collections are appended through their ToString, which for
            // ObservableCollection<string> is the type name rather than the items, so two
            // different point lists print the same line.
            sb.Append("  SelectedPoints: ").Append (SelectedPoints).Append ("\n");
            sb.Append("  Label: ").Append (Label).Append ("\n");
            sb.Append("  Hostname: ").Append (Hostname).Append ("\n");
            sb.Append("  Port: ").Append (Port).Append ("\n");
            sb.Append("  ClientCertificateFile: ").Append (ClientCertificateFile).Append ("\n");
            sb.Append("  ClientCertificatePassword: ").Append (ClientCertificatePassword).Append ("\n");
            sb.Append("  CACertificateFile: ").Append (CACertificateFile).Append ("\n");
            sb.Append("  ClientId: ").Append (ClientId).Append ("\n");
            sb.Append("  Username: ").Append (Username).Append ("\n");
            sb.Append("  Password: ").Append (Password).Append ("\n");
            sb.Append("  UseWebSocket: ").Append (UseWebSocket).Append ("\n");
            sb.Append("  UseSsl: ").Append (UseSsl).Append ("\n");
            sb.Append("  DisableEchoes: ").Append (DisableEchoes).Append ("\n");
            sb.Append("  PublishAfterSubscribe: ").Append (PublishAfterSubscribe).Append ("\n");
            sb.Append("  AcceptInvalidCertificate: ").Append (AcceptInvalidCertificate).Append ("\n");
            // Nested objects are appended through their own ToString, so the text of these lines
            // depends on those types and may span several lines.
            sb.Append("  ReaderNameProcessing: ").Append (ReaderNameProcessing).Append ("\n");
            sb.Append("  WriterNameProcessing: ").Append (WriterNameProcessing).Append ("\n");
            sb.Append("  SubscribedTopics: ").Append (SubscribedTopics).Append ("\n");
            sb.Append("  SubscribePublishedTopics: ").Append (SubscribePublishedTopics).Append ("\n");
            sb.Append("  PublishSubscribedTopics: ").Append (PublishSubscribedTopics).Append ("\n");
            sb.Append("  PublishOnlyGoodQuality: ").Append (PublishOnlyGoodQuality).Append ("\n");
            sb.Append("  PushDataPoints: ").Append (PushDataPoints).Append ("\n");
            sb.Append("  PullDataTopics: ").Append (PullDataTopics).Append ("\n");
            sb.Append("  RetainMessages: ").Append (RetainMessages).Append ("\n");
            sb.Append("  SendLastWill: ").Append (SendLastWill).Append ("\n");
            sb.Append("  LastWillTopic: ").Append (LastWillTopic).Append ("\n");
            sb.Append("  LastWillMessage: ").Append (LastWillMessage).Append ("\n");
            sb.Append("  LastWillQos: ").Append (LastWillQos).Append ("\n");
            sb.Append("  StartMessage: ").Append (StartMessage).Append ("\n");
            sb.Append("  StopMessage: ").Append (StopMessage).Append ("\n");
            sb.Append("  RetryMs: ").Append (RetryMs).Append ("\n");
            sb.Append("  Status: ").Append (Status).Append ("\n");
            sb.Append("  BrokerLimits: ").Append (BrokerLimits).Append ("\n");
            sb.Append("  ParserConfiguration: ").Append (ParserConfiguration).Append ("\n");
            sb.Append("  QualityOfService: ").Append (QualityOfService).Append ("\n");
            sb.Append("  AzureConfig: ").Append (AzureConfig).Append ("\n");
            sb.Append("  GoogleConfig: ").Append (GoogleConfig).Append ("\n");
            sb.Append("  AmazonConfig: ").Append (AmazonConfig).Append ("\n");
            sb.Append("  SparkplugConfig: ").Append (SparkplugConfig).Append ("\n");
            sb.Append("  SendToOneTopic: ").Append (SendToOneTopic).Append ("\n");
            sb.Append("  OneTopic: ").Append (OneTopic).Append ("\n");
            sb.Append("  MaximumUpdateRateMs: ").Append (MaximumUpdateRateMs).Append ("\n");
            sb.Append("  KeepaliveSecs: ").Append (KeepaliveSecs).Append ("\n");
            sb.Append("  ForwarderLabel: ").Append (ForwarderLabel).Append ("\n");
            sb.Append("  ForwardingId: ").Append (ForwardingId).Append ("\n");
            sb.Append("  EnableForwarding: ").Append (EnableForwarding).Append ("\n");
            sb.Append("  ForwardingResetPoint: ").Append (ForwardingResetPoint).Append ("\n");
            sb.Append("  UseAdvancedParser: ").Append (UseAdvancedParser).Append ("\n");
            sb.Append("  AdvancedParser: ").Append (AdvancedParser).Append ("\n");
            sb.Append("  SamplingEnabled: ").Append (SamplingEnabled).Append ("\n");
            sb.Append("  CombineInterval: ").Append (CombineInterval).Append ("\n");
            // Enum values print as their member name, or as the number when the value matches no
            // named member.
            sb.Append("  AccumulationType: ").Append (AccumulationType).Append ("\n");
            sb.Append("  IgnoreBadQuality: ").Append (IgnoreBadQuality).Append ("\n");
            sb.Append("  SampleIsSorted: ").Append (SampleIsSorted).Append ("\n");
            sb.Append("  SendAllPoints: ").Append (SendAllPoints).Append ("\n");
            sb.Append("  TimestampSnapshot: ").Append (TimestampSnapshot).Append ("\n");
            // The closing brace also ends with \n, so the whole result always ends in a newline.
            sb.Append ("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            // Newtonsoft.Json honors the DataContract attributes: only DataMember properties are
            // written, under their Name, and EmitDefaultValue false omits nulls and the enum's
            // zero value; the PropertyChanged event is not included. An instance from the
            // parameterless constructor with only Port set to 1883 serializes to an object holding
            // just "Port": 1883, indented.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            // The as cast yields null for null or for any object of another type, which the typed
            // overload then reports as unequal.
            return this.Equals(obj as MqttConnectionConfig);
        }

        /// <summary>
        /// Returns true if MqttConnectionConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttConnectionConfig to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttConnectionConfig other) {
            // The class defines no == operator, so this is a plain reference check against null.
            if (other == null)
                return false;

            // base.Equals is object's reference equality, so this is true only when other is this
            // very instance; a Copy with identical values compares unequal, and a setter guard
            // like the ones above would treat each new instance as a change.
            return base.Equals (other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Reference-based, matching Equals; it stays the same while properties change, so an
            // instance keeps its place in a hash set or as a dictionary key across edits.
            return base.GetHashCode();
        }

        /// <summary>
        /// Copy a property if an object is not null; property is not persisted.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="other"></param>
        /// <returns></returns>
        private T CopyProperty<T> (T other) {
            // The static object.Equals(other, null) is true for a null reference and for a
            // Nullable<T> without value, which boxes to null; both are returned directly, so
            // copying an unset source Port over 1883 sets null and fires PropertyChanged.
            if (Equals (other, null))
                return other;

            // GetType runs on the boxed value, which for a set Nullable<T> is already the
            // underlying type, so 8883 stored in an int? reports as int.
            Type type = other.GetType();
            // When the type is still a Nullable<> form, the checks below are made against its
            // underlying type instead.
            if (Nullable.GetUnderlyingType (type) != null) {
                type = Nullable.GetUnderlyingType (type);
            }
            // Primitives such as bool and int, enums and strings are returned unchanged: value
            // types arrive as copies anyway, and a shared string reference cannot let one instance
            // alter the other.
            if (type.IsPrimitive || type.IsEnum || type == typeof (string))
                return other;

            // Anything else is expected to have a Copy method found at run time through dynamic
            // binding; a type without one throws a RuntimeBinderException here, and a result that
            // is not a T fails at the cast. ObservableCollection<string> has no Copy method, so
            // CopyFrom copies the two collections item by item instead.
            return (T) ((dynamic) other).Copy();
        }

        /// <summary>
        /// Copies properties from the other instance to this one; property is not persisted.
        /// </summary>
        /// <param name="other">Other instance of this class to copy from.</param>

        public virtual void CopyFrom (MqttConnectionConfig other) {
            // other must not be null: this first read of other.IsEnabled would throw
            // NullReferenceException before anything has changed. Each assignment goes through a
            // setter, so PropertyChanged fires once for each property whose value differs, in this
            // statement order, and a handler may see later properties still holding old values.
            this.IsEnabled = CopyProperty(other.IsEnabled);
            this.IsAmazonEnabled = CopyProperty(other.IsAmazonEnabled);
            this.IsAzureEnabled = CopyProperty(other.IsAzureEnabled);
            this.IsGoogleEnabled = CopyProperty(other.IsGoogleEnabled);
            this.IsSparkplugEnabled = CopyProperty(other.IsSparkplugEnabled);
            this.IsStandardMqttEnabled = CopyProperty(other.IsStandardMqttEnabled);
            // Id is copied like every other member, so after CopyFrom or Copy two instances carry
            // the same Id text.
            this.Id = CopyProperty(other.Id);
            // An existing collection is reused rather than replaced, so anyone holding or
            // observing this.SelectedPoints keeps the same instance; only when it is null is a new
            // empty one created, which announces SelectedPoints once.
            if (this.SelectedPoints == null)
                this.SelectedPoints = new ObservableCollection<string>();
            // The source items are taken into a separate list before this Clear, so copying from
            // this same instance or a shared collection keeps them. The same holds for SubscribedTopics.
            List<string> selectedPoints = other.SelectedPoints == null ? null : new List<string>(other.SelectedPoints);
            // Clear raises a Reset on CollectionChanged and each Add below raises one Add, so
            // copying ["a","b"] over ["x"] yields three collection notifications and no
            // PropertyChanged from this class for the property.
            this.SelectedPoints.Clear();
            // A null source leaves this collection empty rather than null, and items keep the
            // source's order with duplicates included.
            if (selectedPoints != null) {
                foreach (string property in selectedPoints)
                    this.SelectedPoints.Add(property);
            }
            this.Label = CopyProperty(other.Label);
            this.Hostname = CopyProperty(other.Hostname);
            // A set int? boxes to int, which is primitive, so 8883 comes back as 8883; an unset
            // one returns null at the first check.
            this.Port = CopyProperty(other.Port);
            this.ClientCertificateFile = CopyProperty(other.ClientCertificateFile);
            this.ClientCertificatePassword = CopyProperty(other.ClientCertificatePassword);
            this.CACertificateFile = CopyProperty(other.CACertificateFile);
            this.ClientId = CopyProperty(other.ClientId);
            this.Username = CopyProperty(other.Username);
            this.Password = CopyProperty(other.Password);
            this.UseWebSocket = CopyProperty(other.UseWebSocket);
            this.UseSsl = CopyProperty(other.UseSsl);
            this.DisableEchoes = CopyProperty(other.DisableEchoes);
            this.PublishAfterSubscribe = CopyProperty(other.PublishAfterSubscribe);
            this.AcceptInvalidCertificate = CopyProperty(other.AcceptInvalidCertificate);
            // Each nested object goes through its own Copy call; the setter then compares old and
            // new through that type's Equals, which decides whether PropertyChanged fires for it.
            this.ReaderNameProcessing = CopyProperty(other.ReaderNameProcessing);
            this.WriterNameProcessing = CopyProperty(other.WriterNameProcessing);
            // this.SubscribedTopics survives as the same object, like SelectedPoints, and is only
            // created fresh when it was null.
            if (this.SubscribedTopics == null)
                this.SubscribedTopics = new ObservableCollection<string>();
            List<string> subscribedTopics = other.SubscribedTopics == null ? null : new List<string>(other.SubscribedTopics);
            // Clear and the Adds below raise CollectionChanged on this collection as for
            // SelectedPoints; SubscribedTopics itself is only announced if the collection was just
            // created.
            this.SubscribedTopics.Clear();
            if (subscribedTopics != null) {
                foreach (string property in subscribedTopics)
                    this.SubscribedTopics.Add(property);
            }
            this.SubscribePublishedTopics = CopyProperty(other.SubscribePublishedTopics);
            this.PublishSubscribedTopics = CopyProperty(other.PublishSubscribedTopics);
            this.PublishOnlyGoodQuality = CopyProperty(other.PublishOnlyGoodQuality);
            this.PushDataPoints = CopyProperty(other.PushDataPoints);
            this.PullDataTopics = CopyProperty(other.PullDataTopics);
            this.RetainMessages = CopyProperty(other.RetainMessages);
            this.SendLastWill = CopyProperty(other.SendLastWill);
            this.LastWillTopic = CopyProperty(other.LastWillTopic);
            this.LastWillMessage = CopyProperty(other.LastWillMessage);
            this.LastWillQos = CopyProperty(other.LastWillQos);
            this.StartMessage = CopyProperty(other.StartMessage);
            this.StopMessage = CopyProperty(other.StopMessage);
            this.RetryMs = CopyProperty(other.RetryMs);
            this.Status = CopyProperty(other.Status);
            // BrokerLimits and the nested configurations below all go through the dynamic Copy
            // path, so each of their types needs a working Copy for CopyFrom to complete.
            this.BrokerLimits = CopyProperty(other.BrokerLimits);
            this.ParserConfiguration = CopyProperty(other.ParserConfiguration);
            this.QualityOfService = CopyProperty(other.QualityOfService);
            this.AzureConfig = CopyProperty(other.AzureConfig);
            this.GoogleConfig = CopyProperty(other.GoogleConfig);
            this.AmazonConfig = CopyProperty(other.AmazonConfig);
            this.SparkplugConfig = CopyProperty(other.SparkplugConfig);
            this.SendToOneTopic = CopyProperty(other.SendToOneTopic);
            this.OneTopic = CopyProperty(other.OneTopic);
            this.MaximumUpdateRateMs = CopyProperty(other.MaximumUpdateRateMs);
            this.KeepaliveSecs = CopyProperty(other.KeepaliveSecs);
            this.ForwarderLabel = CopyProperty(other.ForwarderLabel);
            this.ForwardingId = CopyProperty(other.ForwardingId);
            this.EnableForwarding = CopyProperty(other.EnableForwarding);
            this.ForwardingResetPoint = CopyProperty(other.ForwardingResetPoint);
            this.UseAdvancedParser = CopyProperty(other.UseAdvancedParser);
            this.AdvancedParser = CopyProperty(other.AdvancedParser);
            this.SamplingEnabled = CopyProperty(other.SamplingEnabled);
            this.CombineInterval = CopyProperty(other.CombineInterval);
            // A non-nullable enum is never null here, so CopyProperty reaches the IsEnum test and
            // returns the same value.
            this.AccumulationType = CopyProperty(other.AccumulationType);
            this.IgnoreBadQuality = CopyProperty(other.IgnoreBadQuality);
            this.SampleIsSorted = CopyProperty(other.SampleIsSorted);
            this.SendAllPoints = CopyProperty(other.SendAllPoints);
            // By this point every property of other has been carried over, collections by content
            // and nested objects through Copy; PropertyChanged subscribers of other are not
            // copied.
            this.TimestampSnapshot = CopyProperty(other.TimestampSnapshot);
        }

        /// <summary>
        /// The result has its own collections with the same strings, nested configurations from
        /// their own Copy and the same Id, yet copy.Equals(original) is false because equality is
        /// by reference.
        /// </summary>
        public virtual MqttConnectionConfig Copy() {
            // The new instance has no listeners yet, so the many setter calls made by CopyFrom
            // reach no handler.
            MqttConnectionConfig instance = new MqttConnectionConfig();
            instance.CopyFrom (this);
            // The caller owns the returned instance; later edits to it leave the source's
            // collections unchanged, since they are separate ObservableCollection objects.
            return instance;
        }
        #endregion Methods

        #region INotifyPropertyChanged

        /// <summary>
        /// The PropertyChanged Event is raised when a property of this object changes (which also coresponds to the setter being called on a property).
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged fires the PropertyChanged Event; run by the actions of the setter function.
        /// </summary>
        /// <param name="propertyName">property name for the PropertyChanged Event.</param>
        public virtual void OnPropertyChanged (string propertyName) {
            // The delegate is read once into a local, so a handler unsubscribing on another thread
            // between the null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                // Handlers run synchronously on the thread of the setter, after the field has been
                // stored; if one throws, the exception leaves the setter with the new value
                // already in place.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged

        #region IValidatableObject
        /// <summary>
        /// Explicit implementation, so it is reached only through an IValidatableObject reference,
        /// such as from Validator.TryValidateObject; with no DataAnnotations attributes on the
        /// properties, that call also finds nothing else to report.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.
            Validate(ValidationContext validationContext) {
            // Returns an empty sequence for every instance whatever its values, so an instance
            // with a Port of 0 or a null Hostname still validates.
            yield break;
        }
        #endregion IValidatableObject
    }
}
