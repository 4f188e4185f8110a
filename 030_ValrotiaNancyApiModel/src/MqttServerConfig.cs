using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace Valrotia.NancyApi.Model
{ 
    /// <summary>
    /// With DataContract present, both DataContractSerializer and Json.NET write only members
    /// marked DataMember, under the given Name. The PropertyChanged event and the backing fields
    /// are never serialized, and a new property needs the attribute to appear in the JSON.
    /// </summary>
    [DataContract]
    public class MqttServerConfig :  IEquatable<MqttServerConfig>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// A null backing field means the setting is unset. It is left out of the JSON and shows as
        /// empty in ToString.
        /// </summary>
        private bool? _enabled;
        private bool? _usePlainTcp;
        private bool? _useSslTcp;
        private int? _plainTcpPort;
        private int? _sslTcpPort;
        private bool? _requireAuthentication;
        private bool? _acceptWebSocket;
        private bool? _disableEchoes;
        private bool? _publishAfterSubscribe;
        private MqttNameProcessing _nameProcessing;
        private string _certificateFile;
        private int? _overflowStrategy;
        private int? _maxMessageQueueLength;
        private int? _maxMessageLength;
        private bool? _messagesAreDataPoints;
        private bool? _messagesAreBinary;
        private bool? _messagesAreText;
        private bool? _ignoreMessages;
        private bool? _clientIsAuthoritative;
        private MqttParserConfig _parserConfiguration;
        private bool? _isSparkplugEnabled;
        private bool? _sparkplugIsReadOnly;
        private string _sparkplugPrefix;
        private string _sparkplugApplicationId;
        private bool? _isSparkplugPrimaryApplication;
        private bool? _isSparkplugNonPrimaryApplication;
        private bool? _sparkplugDetectOutOfOrder;
        private bool? _sparkplugDetectFailedWrites;
        private bool? _sparkplugSendBirthMessages;
        private double? _sparkplugWriteTimeout;
        private bool? _useAdvancedParser;
        private MqttAdvancedParserConfig _advancedParser;

        /// <summary>
        /// This leaves every setting null, so ToJson yields an empty object.
        /// </summary>
        public MqttServerConfig()
        {
        }

        /// <summary>
        /// Every parameter defaults to null, so callers can set any subset by name. The rest stay
        /// unset and are left out of the JSON.
        /// </summary>
        public MqttServerConfig(bool? Enabled = null, bool? UsePlainTcp = null, bool? UseSslTcp = null, int? PlainTcpPort = null, int? SslTcpPort = null, bool? RequireAuthentication = null, bool? AcceptWebSocket = null, bool? DisableEchoes = null, bool? PublishAfterSubscribe = null, MqttNameProcessing NameProcessing = null, string CertificateFile = null, int? OverflowStrategy = null, int? MaxMessageQueueLength = null, int? MaxMessageLength = null, bool? MessagesAreDataPoints = null, bool? MessagesAreBinary = null, bool? MessagesAreText = null, bool? IgnoreMessages = null, bool? ClientIsAuthoritative = null, MqttParserConfig ParserConfiguration = null, bool? IsSparkplugEnabled = null, bool? SparkplugIsReadOnly = null, string SparkplugPrefix = null, string SparkplugApplicationId = null, bool? IsSparkplugPrimaryApplication = null, bool? IsSparkplugNonPrimaryApplication = null, bool? SparkplugDetectOutOfOrder = null, bool? SparkplugDetectFailedWrites = null, bool? SparkplugSendBirthMessages = null, double? SparkplugWriteTimeout = null, bool? UseAdvancedParser = null, MqttAdvancedParserConfig AdvancedParser = null)
        {
            // Assignment goes through the setters, so every value passes the same change check. No
            // outside handler can be attached yet, but an override of OnPropertyChanged in a
            // derived class runs here, before that class's constructor body.
            this.Enabled = Enabled;
            this.UsePlainTcp = UsePlainTcp;
            this.UseSslTcp = UseSslTcp;
            
            this.PlainTcpPort = PlainTcpPort;
            
            this.SslTcpPort = SslTcpPort;
            this.RequireAuthentication = RequireAuthentication;
            this.AcceptWebSocket = AcceptWebSocket;
            this.DisableEchoes = DisableEchoes;
            this.PublishAfterSubscribe = PublishAfterSubscribe;
            this.NameProcessing = NameProcessing;
            
            this.CertificateFile = CertificateFile;
            
            this.OverflowStrategy = OverflowStrategy;
            this.MaxMessageQueueLength = MaxMessageQueueLength;
            this.MaxMessageLength = MaxMessageLength;
            this.MessagesAreDataPoints = MessagesAreDataPoints;
            this.MessagesAreBinary = MessagesAreBinary;
            this.MessagesAreText = MessagesAreText;
            this.IgnoreMessages = IgnoreMessages;
            this.ClientIsAuthoritative = ClientIsAuthoritative;
            this.ParserConfiguration = ParserConfiguration;
            this.IsSparkplugEnabled = IsSparkplugEnabled;
            this.SparkplugIsReadOnly = SparkplugIsReadOnly;
            
            this.SparkplugPrefix = SparkplugPrefix;
            
            this.SparkplugApplicationId = SparkplugApplicationId;
            this.IsSparkplugPrimaryApplication = IsSparkplugPrimaryApplication;
            this.IsSparkplugNonPrimaryApplication = IsSparkplugNonPrimaryApplication;
            this.SparkplugDetectOutOfOrder = SparkplugDetectOutOfOrder;
            this.SparkplugDetectFailedWrites = SparkplugDetectFailedWrites;
            this.SparkplugSendBirthMessages = SparkplugSendBirthMessages;
            this.SparkplugWriteTimeout = SparkplugWriteTimeout;
            this.UseAdvancedParser = UseAdvancedParser;
            this.AdvancedParser = AdvancedParser;
        }
        /// <summary>
        /// True when enabled
        /// </summary>
        /// <value>True when enabled</value>
        [DataMember(Name="Enabled", EmitDefaultValue=false)]
        public bool? Enabled
        {
            get { return _enabled; }
            set
            {
                // Nullable.Equals treats two nulls as equal and compares values otherwise. Writing
                // back an unchanged value, as a two-way binding does, therefore raises nothing.
                // Null and false are distinct, so going from unset to false does raise.
                if (Nullable.Equals(_enabled, value)) return;
                // The field is stored before notifying, so handlers that read the property already
                // see the new value.
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }
        /// <summary>
        /// True to accept plaintext TCP connections
        /// </summary>
        /// <value>True to accept plaintext TCP connections</value>
        [DataMember(Name="UsePlainTcp", EmitDefaultValue=false)]
        public bool? UsePlainTcp
        {
            get { return _usePlainTcp; }
            set
            {
                if (Nullable.Equals(_usePlainTcp, value)) return;
                _usePlainTcp = value;
                OnPropertyChanged("UsePlainTcp");
            }
        }
        /// <summary>
        /// True to accept ssl TCP connections
        /// </summary>
        /// <value>True to accept ssl TCP connections</value>
        [DataMember(Name="UseSslTcp", EmitDefaultValue=false)]
        public bool? UseSslTcp
        {
            get { return _useSslTcp; }
            set
            {
                if (Nullable.Equals(_useSslTcp, value)) return;
                _useSslTcp = value;
                OnPropertyChanged("UseSslTcp");
            }
        }
        /// <summary>
        /// The port number to listen on for plain TCP connections
        /// </summary>
        /// <value>The port number to listen on for plain TCP connections</value>
        [DataMember(Name="PlainTcpPort", EmitDefaultValue=false)]
        public int? PlainTcpPort
        {
            get { return _plainTcpPort; }
            set
            {
                if (Nullable.Equals(_plainTcpPort, value)) return;
                _plainTcpPort = value;
                OnPropertyChanged("PlainTcpPort");
            }
        }
        /// <summary>
        /// The port number to listen on for ssl TCP connections
        /// </summary>
        /// <value>The port number to listen on for ssl TCP connections</value>
        [DataMember(Name="SslTcpPort", EmitDefaultValue=false)]
        public int? SslTcpPort
        {
            get { return _sslTcpPort; }
            set
            {
                if (Nullable.Equals(_sslTcpPort, value)) return;
                _sslTcpPort = value;
                OnPropertyChanged("SslTcpPort");
            }
        }
        /// <summary>
        /// True to require authentication before accepting a connection, otherwise false
        /// </summary>
        /// <value>True to require authentication before accepting a connection, otherwise false</value>
        [DataMember(Name="RequireAuthentication", EmitDefaultValue=false)]
        public bool? RequireAuthentication
        {
            get { return _requireAuthentication; }
            set
            {
                if (Nullable.Equals(_requireAuthentication, value)) return;
                _requireAuthentication = value;
                OnPropertyChanged("RequireAuthentication");
            }
        }
        /// <summary>
        /// True to allow MQTT over WebSocket connections
        /// </summary>
        /// <value>True to allow MQTT over WebSocket connections</value>
        [DataMember(Name="AcceptWebSocket", EmitDefaultValue=false)]
        public bool? AcceptWebSocket
        {
            get { return _acceptWebSocket; }
            set
            {
                if (Nullable.Equals(_acceptWebSocket, value)) return;
                _acceptWebSocket = value;
                OnPropertyChanged("AcceptWebSocket");
            }
        }
        /// <summary>
        /// True to disable publish echoes sent back to publishing client
        /// </summary>
        /// <value>True to disable publish echoes sent back to publishing client</value>
        [DataMember(Name="DisableEchoes", EmitDefaultValue=false)]
        public bool? DisableEchoes
        {
            get { return _disableEchoes; }
            set
            {
                if (Nullable.Equals(_disableEchoes, value)) return;
                _disableEchoes = value;
                OnPropertyChanged("DisableEchoes");
            }
        }
        /// <summary>
        /// True publish latest value on new subscribe
        /// </summary>
        /// <value>True publish latest value on new subscribe</value>
        [DataMember(Name="PublishAfterSubscribe", EmitDefaultValue=false)]
        public bool? PublishAfterSubscribe
        {
            get { return _publishAfterSubscribe; }
            set
            {
                if (Nullable.Equals(_publishAfterSubscribe, value)) return;
                _publishAfterSubscribe = value;
                OnPropertyChanged("PublishAfterSubscribe");
            }
        }
        /// <summary>
        /// Gets or Sets NameProcessing
        /// </summary>
        [DataMember(Name="NameProcessing", EmitDefaultValue=false)]
        public MqttNameProcessing NameProcessing
        {
            get { return _nameProcessing; }
            set
            {
                // object.Equals is null-safe and then defers to the type's own Equals. If that
                // compares by reference, assigning a distinct instance with the same contents
                // still raises the event.
                if (object.Equals(_nameProcessing, value)) return;
                _nameProcessing = value;
                OnPropertyChanged("NameProcessing");
            }
        }
        /// <summary>
        /// SSL certificate for use with SSL protection
        /// </summary>
        /// <value>SSL certificate for use with SSL protection</value>
        [DataMember(Name="CertificateFile", EmitDefaultValue=false)]
        public string CertificateFile
        {
            get { return _certificateFile; }
            set
            {
                // Ordinal comparison is case-sensitive and tells null from empty, so changing "a"
                // to "A", or null to "", each raises an event.
                if (string.Equals(_certificateFile, value, StringComparison.Ordinal)) return;
                _certificateFile = value;
                OnPropertyChanged("CertificateFile");
            }
        }
        /// <summary>
        /// 0 - Discard Oldest, 1 - Discard Latest, 2 - Fail
        /// </summary>
        /// <value>0 - Discard Oldest, 1 - Discard Latest, 2 - Fail</value>
        [DataMember(Name="OverflowStrategy", EmitDefaultValue=false)]
        public int? OverflowStrategy
        {
            get { return _overflowStrategy; }
            set
            {
                // Only the codes 0, 1 and 2 carry a documented meaning. Any other int is stored
                // and raised the same way as a listed one.
                if (Nullable.Equals(_overflowStrategy, value)) return;
                _overflowStrategy = value;
                OnPropertyChanged("OverflowStrategy");
            }
        }
        /// <summary>
        /// Maximum queued messages
        /// </summary>
        /// <value>Maximum queued messages</value>
        [DataMember(Name="MaxMessageQueueLength", EmitDefaultValue=false)]
        public int? MaxMessageQueueLength
        {
            get { return _maxMessageQueueLength; }
            set
            {
                if (Nullable.Equals(_maxMessageQueueLength, value)) return;
                _maxMessageQueueLength = value;
                OnPropertyChanged("MaxMessageQueueLength");
            }
        }
        /// <summary>
        /// Maximum message size, in kilobytes
        /// </summary>
        /// <value>Maximum message size, in kilobytes</value>
        [DataMember(Name="MaxMessageLength", EmitDefaultValue=false)]
        public int? MaxMessageLength
        {
            // The unit is kilobytes, not bytes, so 64 here means a 64 KB limit rather than 64
            // bytes.
            get { return _maxMessageLength; }
            set
            {
                if (Nullable.Equals(_maxMessageLength, value)) return;
                _maxMessageLength = value;
                OnPropertyChanged("MaxMessageLength");
            }
        }
        /// <summary>
        /// True if each message is treated as a datapoint
        /// </summary>
        /// <value>True if each message is treated as a datapoint</value>
        [DataMember(Name="MessagesAreDataPoints", EmitDefaultValue=false)]
        public bool? MessagesAreDataPoints
        {
            get { return _messagesAreDataPoints; }
            set
            {
                if (Nullable.Equals(_messagesAreDataPoints, value)) return;
                _messagesAreDataPoints = value;
                OnPropertyChanged("MessagesAreDataPoints");
            }
        }
        /// <summary>
        /// True if each message is binary
        /// </summary>
        /// <value>True if each message is binary</value>
        [DataMember(Name="MessagesAreBinary", EmitDefaultValue=false)]
        public bool? MessagesAreBinary
        {
            get { return _messagesAreBinary; }
            set
            {
                if (Nullable.Equals(_messagesAreBinary, value)) return;
                _messagesAreBinary = value;
                OnPropertyChanged("MessagesAreBinary");
            }
        }
        /// <summary>
        /// True if each message is text
        /// </summary>
        /// <value>True if each message is text</value>
        [DataMember(Name="MessagesAreText", EmitDefaultValue=false)]
        public bool? MessagesAreText
        {
            get { return _messagesAreText; }
            set
            {
                if (Nullable.Equals(_messagesAreText, value)) return;
                _messagesAreText = value;
                OnPropertyChanged("MessagesAreText");
            }
        }
        /// <summary>
        /// Flags if the MQTT messages should be ignored or handled by Valrotia DataMover
        /// </summary>
        /// <value>Flags if the MQTT messages should be ignored or handled by Valrotia DataMover</value>
        [DataMember(Name="IgnoreMessages", EmitDefaultValue=false)]
        public bool? IgnoreMessages
        {
            get { return _ignoreMessages; }
            set
            {
                if (Nullable.Equals(_ignoreMessages, value)) return;
                _ignoreMessages = value;
                OnPropertyChanged("IgnoreMessages");
            }
        }
        /// <summary>
        /// True if messages in data connection change data; false for act on data changes only
        /// </summary>
        /// <value>True if messages in data connection change data; false for act on data changes only</value>
        [DataMember(Name="ClientIsAuthoritative", EmitDefaultValue=false)]
        public bool? ClientIsAuthoritative
        {
            get { return _clientIsAuthoritative; }
            set
            {
                if (Nullable.Equals(_clientIsAuthoritative, value)) return;
                _clientIsAuthoritative = value;
                OnPropertyChanged("ClientIsAuthoritative");
            }
        }
        /// <summary>
        /// Gets or Sets ParserConfiguration
        /// </summary>
        [DataMember(Name="ParserConfiguration", EmitDefaultValue=false)]
        public MqttParserConfig ParserConfiguration
        {
            get { return _parserConfiguration; }
            set
            {
                if (object.Equals(_parserConfiguration, value)) return;
                _parserConfiguration = value;
                OnPropertyChanged("ParserConfiguration");
            }
        }
        /// <summary>
        /// True if SparkPlug B is enabled
        /// </summary>
        /// <value>True if SparkPlug B is enabled</value>
        [DataMember(Name="IsSparkplugEnabled", EmitDefaultValue=false)]
        public bool? IsSparkplugEnabled
        {
            get { return _isSparkplugEnabled; }
            set
            {
                if (Nullable.Equals(_isSparkplugEnabled, value)) return;
                _isSparkplugEnabled = value;
                OnPropertyChanged("IsSparkplugEnabled");
            }
        }
        /// <summary>
        /// True if the client cannot write metric changes
        /// </summary>
        /// <value>True if the client cannot write metric changes</value>
        [DataMember(Name="SparkplugIsReadOnly", EmitDefaultValue=false)]
        public bool? SparkplugIsReadOnly
        {
            get { return _sparkplugIsReadOnly; }
            set
            {
                if (Nullable.Equals(_sparkplugIsReadOnly, value)) return;
                _sparkplugIsReadOnly = value;
                OnPropertyChanged("SparkplugIsReadOnly");
            }
        }
        /// <summary>
        /// The Sparkplug prefix to use
        /// </summary>
        /// <value>The Sparkplug prefix to use</value>
        [DataMember(Name="SparkplugPrefix", EmitDefaultValue=false)]
        public string SparkplugPrefix
        {
            get { return _sparkplugPrefix; }
            set
            {
                if (string.Equals(_sparkplugPrefix, value, StringComparison.Ordinal)) return;
                _sparkplugPrefix = value;
                OnPropertyChanged("SparkplugPrefix");
            }
        }
        /// <summary>
        /// The Sparkplug application ID to use
        /// </summary>
        /// <value>The Sparkplug application ID to use</value>
        [DataMember(Name="SparkplugApplicationId", EmitDefaultValue=false)]
        public string SparkplugApplicationId
        {
            get { return _sparkplugApplicationId; }
            set
            {
                if (string.Equals(_sparkplugApplicationId, value, StringComparison.Ordinal)) return;
                _sparkplugApplicationId = value;
                OnPropertyChanged("SparkplugApplicationId");
            }
        }
        /// <summary>
        /// True if Sparkplug enables PRIMARY_APPLICATION functionality
        /// </summary>
        /// <value>True if Sparkplug enables PRIMARY_APPLICATION functionality</value>
        [DataMember(Name="IsSparkplugPrimaryApplication", EmitDefaultValue=false)]
        public bool? IsSparkplugPrimaryApplication
        {
            get { return _isSparkplugPrimaryApplication; }
            set
            {
                if (Nullable.Equals(_isSparkplugPrimaryApplication, value)) return;
                _isSparkplugPrimaryApplication = value;
                OnPropertyChanged("IsSparkplugPrimaryApplication");
            }
        }
        /// <summary>
        /// True if Sparkplug enables NON_PRIMARY_APPLICATION functionality
        /// </summary>
        /// <value>True if Sparkplug enables NON_PRIMARY_APPLICATION functionality</value>
        [DataMember(Name="IsSparkplugNonPrimaryApplication", EmitDefaultValue=false)]
        public bool? IsSparkplugNonPrimaryApplication
        {
            get { return _isSparkplugNonPrimaryApplication; }
            set
            {
                if (Nullable.Equals(_isSparkplugNonPrimaryApplication, value)) return;
                _isSparkplugNonPrimaryApplication = value;
                OnPropertyChanged("IsSparkplugNonPrimaryApplication");
            }
        }
        /// <summary>
        /// True to have the Sparkplug server detect out of order a ticket and out of order a group registration
        /// </summary>
        /// <value>True to have the Sparkplug server detect out of order a ticket and out of order a group registration</value>
        [DataMember(Name="SparkplugDetectOutOfOrder", EmitDefaultValue=false)]
        public bool? SparkplugDetectOutOfOrder
        {
            get { return _sparkplugDetectOutOfOrder; }
            set
            {
                if (Nullable.Equals(_sparkplugDetectOutOfOrder, value)) return;
                _sparkplugDetectOutOfOrder = value;
                OnPropertyChanged("SparkplugDetectOutOfOrder");
            }
        }
        /// <summary>
        /// True to detect for Sparkplug server write tickets and write group tickets
        /// </summary>
        /// <value>True to detect for Sparkplug server write tickets and write group tickets</value>
        [DataMember(Name="SparkplugDetectFailedWrites", EmitDefaultValue=false)]
        public bool? SparkplugDetectFailedWrites
        {
            get { return _sparkplugDetectFailedWrites; }
            set
            {
                if (Nullable.Equals(_sparkplugDetectFailedWrites, value)) return;
                _sparkplugDetectFailedWrites = value;
                OnPropertyChanged("SparkplugDetectFailedWrites");
            }
        }
        /// <summary>
        /// True to send a sparkplug birth message for all tagnames
        /// </summary>
        /// <value>True to send a sparkplug birth message for all tagnames</value>
        [DataMember(Name="SparkplugSendBirthMessages", EmitDefaultValue=false)]
        public bool? SparkplugSendBirthMessages
        {
            get { return _sparkplugSendBirthMessages; }
            set
            {
                if (Nullable.Equals(_sparkplugSendBirthMessages, value)) return;
                _sparkplugSendBirthMessages = value;
                OnPropertyChanged("SparkplugSendBirthMessages");
            }
        }
        /// <summary>
        /// Time (in minutes) before Sparkplug writes time-outs
        /// </summary>
        /// <value>Time (in minutes) before Sparkplug writes time-outs</value>
        [DataMember(Name="SparkplugWriteTimeout", EmitDefaultValue=false)]
        public double? SparkplugWriteTimeout
        {
            // The value is in minutes, so 0.5 means a thirty-second timeout and 2 means two
            // minutes.
            get { return _sparkplugWriteTimeout; }
            set
            {
                // double.Equals treats NaN as equal to itself, so assigning NaN twice raises only
                // one event.
                if (Nullable.Equals(_sparkplugWriteTimeout, value)) return;
                _sparkplugWriteTimeout = value;
                OnPropertyChanged("SparkplugWriteTimeout");
            }
        }
        /// <summary>
        /// True if the server should use the AdvancedParser
        /// </summary>
        /// <value>True if the server should use the AdvancedParser</value>
        [DataMember(Name="UseAdvancedParser", EmitDefaultValue=false)]
        public bool? UseAdvancedParser
        {
            get { return _useAdvancedParser; }
            set
            {
                if (Nullable.Equals(_useAdvancedParser, value)) return;
                _useAdvancedParser = value;
                OnPropertyChanged("UseAdvancedParser");
            }
        }
        /// <summary>
        /// Gets or Sets AdvancedParser
        /// </summary>
        [DataMember(Name="AdvancedParser", EmitDefaultValue=false)]
        public MqttAdvancedParserConfig AdvancedParser
        {
            get { return _advancedParser; }
            set
            {
                if (object.Equals(_advancedParser, value)) return;
                _advancedParser = value;
                OnPropertyChanged("AdvancedParser");
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class MqttServerConfig {\n");
            // StringBuilder.Append of a null appends nothing, so an unset value shows as an empty
            // field. PlainTcpPort = 1883 gives "  PlainTcpPort: 1883", and unset gives "
            // PlainTcpPort: ". Booleans print as True or False, and nested objects print through
            // their own ToString.
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            sb.Append("  UsePlainTcp: ").Append(UsePlainTcp).Append("\n");
            sb.Append("  UseSslTcp: ").Append(UseSslTcp).Append("\n");
            sb.Append("  PlainTcpPort: ").Append(PlainTcpPort).Append("\n");
            sb.Append("  SslTcpPort: ").Append(SslTcpPort).Append("\n");
            sb.Append("  RequireAuthentication: ").Append(RequireAuthentication).Append("\n");
            sb.Append("  AcceptWebSocket: ").Append(AcceptWebSocket).Append("\n");
            sb.Append("  DisableEchoes: ").Append(DisableEchoes).Append("\n");
            sb.Append("  PublishAfterSubscribe: ").Append(PublishAfterSubscribe).Append("\n");
            sb.Append("  NameProcessing: ").Append(NameProcessing).Append("\n");
            sb.Append("  CertificateFile: ").Append(CertificateFile).Append("\n");
            sb.Append("  OverflowStrategy: ").Append(OverflowStrategy).Append("\n");
            sb.Append("  MaxMessageQueueLength: ").Append(MaxMessageQueueLength).Append("\n");
            sb.Append("  MaxMessageLength: ").Append(MaxMessageLength).Append("\n");
            sb.Append("  MessagesAreDataPoints: ").Append(MessagesAreDataPoints).Append("\n");
            sb.Append("  MessagesAreBinary: ").Append(MessagesAreBinary).Append("\n");
            sb.Append("  MessagesAreText: ").Append(MessagesAreText).Append("\n");
            sb.Append("  IgnoreMessages: ").Append(IgnoreMessages).Append("\n");
            sb.Append("  ClientIsAuthoritative: ").Append(ClientIsAuthoritative).Append("\n");
            sb.Append("  ParserConfiguration: ").Append(ParserConfiguration).Append("\n");
            sb.Append("  IsSparkplugEnabled: ").Append(IsSparkplugEnabled).Append("\n");
            sb.Append("  SparkplugIsReadOnly: ").Append(SparkplugIsReadOnly).Append("\n");
            sb.Append("  SparkplugPrefix: ").Append(SparkplugPrefix).Append("\n");
            sb.Append("  SparkplugApplicationId: ").Append(SparkplugApplicationId).Append("\n");
            sb.Append("  IsSparkplugPrimaryApplication: ").Append(IsSparkplugPrimaryApplication).Append("\n");
            sb.Append("  IsSparkplugNonPrimaryApplication: ").Append(IsSparkplugNonPrimaryApplication).Append("\n");
            sb.Append("  SparkplugDetectOutOfOrder: ").Append(SparkplugDetectOutOfOrder).Append("\n");
            sb.Append("  SparkplugDetectFailedWrites: ").Append(SparkplugDetectFailedWrites).Append("\n");
            sb.Append("  SparkplugSendBirthMessages: ").Append(SparkplugSendBirthMessages).Append("\n");
            sb.Append("  SparkplugWriteTimeout: ").Append(SparkplugWriteTimeout).Append("\n");
            sb.Append("  UseAdvancedParser: ").Append(UseAdvancedParser).Append("\n");
            sb.Append("  AdvancedParser: ").Append(AdvancedParser).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null properties are left out because of EmitDefaultValue=false, but false and 0 are
            // still written, since the default of a nullable type is null. For example,
            // UsePlainTcp = false appears as "UsePlainTcp": false, while an unset PlainTcpPort is
            // absent.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for a null argument or any other type, and the typed
            // overload returns false for null.
            return Equals(obj as MqttServerConfig);
        }

        /// <summary>
        /// Returns true if MqttServerConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttServerConfig to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttServerConfig other)
        {
            if (other == null)
                return false;

            // The base here is object, so this compares by reference. Two configs holding the same
            // settings are unequal, and a Copy() never equals its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The identity hash from object matches the reference comparison in Equals, so hashed
            // collections stay consistent with it.
            return base.GetHashCode();
        }

        #region Helper Methods

        /// <summary>
        /// Returns a new instance copy of the given JToken object.
        /// If it is a basic type, it also copies the value.
        /// </summary>
        /// <typeparam name="T">A class that inherits from JToken or the type defined on type property of this PropertyType</typeparam>
        /// <param name="other">The object to be cloned</param>
        /// <returns>None</returns>
        private T CopyProperty<T>(T other)
        {
            // Null passes straight through, so a setting that is unset in the source stays unset
            // in the copy.
            if (other == null) return other;
            var objType = other.GetType();
            if (Nullable.GetUnderlyingType(objType) != null)
                objType = Nullable.GetUnderlyingType(objType);
            // bool, int and double count as primitives, and strings are immutable, so handing back
            // the same value is already a full copy.
            if (objType.IsPrimitive || objType.IsEnum || objType == typeof(string)) return other;
            // Any other type is bound at run time and must expose an accessible Copy() method. A
            // type without one throws a RuntimeBinderException here, not a compile error.
            // NameProcessing, ParserConfiguration and AdvancedParser all take this path.
            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Copies the values of MqttServerConfig to the current one.
        /// </summary>
        /// <param name="other">An instance of MqttServerConfig whose values will be copied over the current one.</param>
        /// <returns>None</returns>
        public virtual void CopyFrom(MqttServerConfig other)
        {
            // other must not be null, since the first read dereferences it. Each assignment goes
            // through its setter, so listeners get one PropertyChanged per differing value, in
            // this order. They may see a half-copied object while this runs.
            this.Enabled = this.CopyProperty(other.Enabled);
            this.UsePlainTcp = this.CopyProperty(other.UsePlainTcp);
            this.UseSslTcp = this.CopyProperty(other.UseSslTcp);
            this.PlainTcpPort = this.CopyProperty(other.PlainTcpPort);
            this.SslTcpPort = this.CopyProperty(other.SslTcpPort);
            this.RequireAuthentication = this.CopyProperty(other.RequireAuthentication);
            this.AcceptWebSocket = this.CopyProperty(other.AcceptWebSocket);
            this.DisableEchoes = this.CopyProperty(other.DisableEchoes);
            this.PublishAfterSubscribe = this.CopyProperty(other.PublishAfterSubscribe);
            this.NameProcessing = this.CopyProperty(other.NameProcessing);
            this.CertificateFile = this.CopyProperty(other.CertificateFile);
            this.OverflowStrategy = this.CopyProperty(other.OverflowStrategy);
            this.MaxMessageQueueLength = this.CopyProperty(other.MaxMessageQueueLength);
            this.MaxMessageLength = this.CopyProperty(other.MaxMessageLength);
            this.MessagesAreDataPoints = this.CopyProperty(other.MessagesAreDataPoints);
            this.MessagesAreBinary = this.CopyProperty(other.MessagesAreBinary);
            this.MessagesAreText = this.CopyProperty(other.MessagesAreText);
            this.IgnoreMessages = this.CopyProperty(other.IgnoreMessages);
            this.ClientIsAuthoritative = this.CopyProperty(other.ClientIsAuthoritative);
            // This receives a fresh copy, so whether the setter raises an event depends on how
            // that type's Equals compares instances.
            this.ParserConfiguration = this.CopyProperty(other.ParserConfiguration);
            this.IsSparkplugEnabled = this.CopyProperty(other.IsSparkplugEnabled);
            this.SparkplugIsReadOnly = this.CopyProperty(other.SparkplugIsReadOnly);
            this.SparkplugPrefix = this.CopyProperty(other.SparkplugPrefix);
            this.SparkplugApplicationId = this.CopyProperty(other.SparkplugApplicationId);
            this.IsSparkplugPrimaryApplication = this.CopyProperty(other.IsSparkplugPrimaryApplication);
            this.IsSparkplugNonPrimaryApplication = this.CopyProperty(other.IsSparkplugNonPrimaryApplication);
            this.SparkplugDetectOutOfOrder = this.CopyProperty(other.SparkplugDetectOutOfOrder);
            this.SparkplugDetectFailedWrites = this.CopyProperty(other.SparkplugDetectFailedWrites);
            this.SparkplugSendBirthMessages = this.CopyProperty(other.SparkplugSendBirthMessages);
            this.SparkplugWriteTimeout = this.CopyProperty(other.SparkplugWriteTimeout);
            this.UseAdvancedParser = this.CopyProperty(other.UseAdvancedParser);
            this.AdvancedParser = this.CopyProperty(other.AdvancedParser);
        }

        /// <summary>
        /// Creates a new and deep copy of the MqttServerConfig object.
        /// </summary>
        /// <returns>An instance of MqttServerConfig.</returns>
        public virtual MqttServerConfig Copy()
        {
            // A new instance has no subscribers yet, so the property events raised while filling
            // it reach no one. The result is always the base type, so a derived class has to
            // override this to keep its own fields.
            var clonedObj = new MqttServerConfig();
            clonedObj.CopyFrom(this);
            return clonedObj;
        }

        #endregion Helper Methods

        #region Notify Property Changed

        /// <summary>
        /// Property changed event handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Property changed event invoker.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        /// <returns>None</returns>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Notify Property Changed

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // This returns no results, so validation adds no rule of its own here. Ports, queue
            // limits and the OverflowStrategy codes are not range-checked on this side.
            yield break;
        }
    }
}
