using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// Configuration of one MQTT connection. Every value type is nullable, so null stands for "not
    /// set" and is kept apart from false or 0. All members are public get/set, so any holder of a
    /// reference can change an instance after Build or With. Equality is by reference only; see
    /// Equals below.
    /// </summary>
    public sealed class MqttConnectionConfig : IEquatable<MqttConnectionConfig>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="MqttConnectionConfig" /> class.
        /// </summary>
        [Obsolete]
        public MqttConnectionConfig()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MqttConnectionConfig" /> class.
        /// </summary>
        private MqttConnectionConfig(bool? IsEnabled, bool? IsAmazonEnabled, bool? IsAzureEnabled, bool? IsGoogleEnabled, bool? IsSparkplugEnabled, bool? IsStandardMqttEnabled, string Id, List<string> SelectedPoints, string Label, string Hostname, int? Port, string ClientCertificateFile, string ClientCertificatePassword, string CACertificateFile, string ClientId, string Username, string Password, bool? UseWebSocket, bool? UseSsl, bool? DisableEchoes, bool? PublishAfterSubscribe, bool? AcceptInvalidCertificate, MqttNameProcessing ReaderNameProcessing, MqttNameProcessing WriterNameProcessing, List<string> SubscribedTopics, bool? SubscribePublishedTopics, bool? PublishSubscribedTopics, bool? PublishOnlyGoodQuality, bool? PushDataPoints, bool? PullDataTopics, bool? RetainMessages, bool? SendLastWill, string LastWillTopic, string LastWillMessage, int? LastWillQos, string StartMessage, string StopMessage, int? RetryMs, string Status, MqttBrokerLimits BrokerLimits, MqttParserConfig ParserConfiguration, int? QualityOfService, MqttAzureConfig AzureConfig, MqttGoogleConfig GoogleConfig, MqttAmazonConfig AmazonConfig, MqttSparkplugConfig SparkplugConfig, bool? SendToOneTopic, string OneTopic, int? MaximumUpdateRateMs, int? KeepaliveSecs, string ForwarderLabel, string ForwardingId, bool? EnableForwarding, string ForwardingResetPoint, bool? UseAdvancedParser, MqttAdvancedParserConfig AdvancedParser, bool? SamplingEnabled, int? CombineInterval, AccumulationTypes AccumulationType, bool? IgnoreBadQuality, bool? SampleIsSorted, bool? SendAllPoints, bool? TimestampSnapshot)
        {
            this.IsEnabled = IsEnabled;
            this.IsAmazonEnabled = IsAmazonEnabled;
            this.IsAzureEnabled = IsAzureEnabled;
            this.IsGoogleEnabled = IsGoogleEnabled;
            this.IsSparkplugEnabled = IsSparkplugEnabled;
            this.IsStandardMqttEnabled = IsStandardMqttEnabled;
            this.Id = Id;
            // The list reference is stored as given, not copied. A caller that keeps the list and
            // changes it later also changes this config.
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
            // This list is stored by reference, like SelectedPoints. Adding or removing topics on
            // the passed list shows up here.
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
            // Nested config objects are stored by reference. Two configs made through With share
            // the same nested instances, so a change through one is seen through the other.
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
            // AccumulationType is an enum, not a nullable. It cannot express "not set": an unset
            // value reads as the enum's zero member.
            this.AccumulationType = AccumulationType;
            this.IgnoreBadQuality = IgnoreBadQuality;
            this.SampleIsSorted = SampleIsSorted;
            this.SendAllPoints = SendAllPoints;
            this.TimestampSnapshot = TimestampSnapshot;
        }

        /// <summary>
        ///     Gets the IsEnabled
        /// </summary>
        public bool? IsEnabled { get; set; }

        /// <summary>
        ///     Gets the IsAmazonEnabled
        /// </summary>
        public bool? IsAmazonEnabled { get; set; }

        /// <summary>
        ///     Gets the IsAzureEnabled
        /// </summary>
        public bool? IsAzureEnabled { get; set; }

        /// <summary>
        ///     Gets the IsGoogleEnabled
        /// </summary>
        public bool? IsGoogleEnabled { get; set; }

        /// <summary>
        ///     Gets the IsSparkplugEnabled
        /// </summary>
        public bool? IsSparkplugEnabled { get; set; }

        /// <summary>
        ///     Gets the IsStandardMqttEnabled
        /// </summary>
        public bool? IsStandardMqttEnabled { get; set; }

        /// <summary>
        ///     Gets the Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        ///     The selected datapoints on the core
        ///     e.g. 'Objects/Server/OpcUa_MyServerServerInterface/MyDevices/Device1/Tags/Temp'
        /// </summary>
        public List<string> SelectedPoints { get; set; }

        /// <summary>
        ///     Gets the Label
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        ///     Gets the Hostname
        /// </summary>
        public string Hostname { get; set; }

        /// <summary>
        ///     Gets the Port
        /// </summary>
        public int? Port { get; set; }

        /// <summary>
        ///     Gets the ClientCertificateFile
        /// </summary>
        public string ClientCertificateFile { get; set; }

        /// <summary>
        ///     Gets the ClientCertificatePassword
        /// </summary>
        public string ClientCertificatePassword { get; set; }

        /// <summary>
        ///     Gets the CACertificateFile
        /// </summary>
        public string CACertificateFile { get; set; }

        /// <summary>
        ///     Gets the ClientId
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        ///     Gets the Username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        ///     Gets the Password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        ///     Gets the UseWebSocket
        /// </summary>
        public bool? UseWebSocket { get; set; }

        /// <summary>
        ///     Gets the UseSsl
        /// </summary>
        public bool? UseSsl { get; set; }

        /// <summary>
        ///     Gets the DisableEchoes
        /// </summary>
        public bool? DisableEchoes { get; set; }

        /// <summary>
        ///     Gets the PublishAfterSubscribe
        /// </summary>
        public bool? PublishAfterSubscribe { get; set; }

        /// <summary>
        ///     Gets the AcceptInvalidCertificate
        /// </summary>
        public bool? AcceptInvalidCertificate { get; set; }

        /// <summary>
        ///     Gets the ReaderNameProcessing
        /// </summary>
        public MqttNameProcessing ReaderNameProcessing { get; set; }

        /// <summary>
        ///     Gets the WriterNameProcessing
        /// </summary>
        public MqttNameProcessing WriterNameProcessing { get; set; }

        /// <summary>
        ///     A list of topics to which the connection should subscribe
        /// </summary>
        public List<string> SubscribedTopics { get; set; }

        /// <summary>
        ///     Gets the SubscribePublishedTopics
        /// </summary>
        public bool? SubscribePublishedTopics { get; set; }

        /// <summary>
        ///     Gets the PublishSubscribedTopics
        /// </summary>
        public bool? PublishSubscribedTopics { get; set; }

        /// <summary>
        ///     Gets the PublishOnlyGoodQuality
        /// </summary>
        public bool? PublishOnlyGoodQuality { get; set; }

        /// <summary>
        ///     Gets the PushDataPoints
        /// </summary>
        public bool? PushDataPoints { get; set; }

        /// <summary>
        ///     Gets the PullDataTopics
        /// </summary>
        public bool? PullDataTopics { get; set; }

        /// <summary>
        ///     Gets the RetainMessages
        /// </summary>
        public bool? RetainMessages { get; set; }

        /// <summary>
        ///     Gets the SendLastWill
        /// </summary>
        public bool? SendLastWill { get; set; }

        /// <summary>
        ///     Gets the LastWillTopic
        /// </summary>
        public string LastWillTopic { get; set; }

        /// <summary>
        ///     Gets the LastWillMessage
        /// </summary>
        public string LastWillMessage { get; set; }

        /// <summary>
        ///     Gets the LastWillQos
        /// </summary>
        public int? LastWillQos { get; set; }

        /// <summary>
        ///     Gets the StartMessage
        /// </summary>
        public string StartMessage { get; set; }

        /// <summary>
        ///     Gets the StopMessage
        /// </summary>
        public string StopMessage { get; set; }

        /// <summary>
        ///     Gets the RetryMs
        /// </summary>
        public int? RetryMs { get; set; }

        /// <summary>
        ///     Gets the Status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        ///     Gets the BrokerLimits
        /// </summary>
        public MqttBrokerLimits BrokerLimits { get; set; }

        /// <summary>
        ///     Gets the ParserConfiguration
        /// </summary>
        public MqttParserConfig ParserConfiguration { get; set; }

        /// <summary>
        ///     Gets the QualityOfService
        /// </summary>
        public int? QualityOfService { get; set; }

        /// <summary>
        ///     Gets the AzureConfig
        /// </summary>
        public MqttAzureConfig AzureConfig { get; set; }

        /// <summary>
        ///     Gets the GoogleConfig
        /// </summary>
        public MqttGoogleConfig GoogleConfig { get; set; }

        /// <summary>
        ///     Gets the AmazonConfig
        /// </summary>
        public MqttAmazonConfig AmazonConfig { get; set; }

        /// <summary>
        ///     Gets the SparkplugConfig
        /// </summary>
        public MqttSparkplugConfig SparkplugConfig { get; set; }

        /// <summary>
        ///     Gets the SendToOneTopic
        /// </summary>
        public bool? SendToOneTopic { get; set; }

        /// <summary>
        ///     Gets the OneTopic
        /// </summary>
        public string OneTopic { get; set; }

        /// <summary>
        ///     Gets the MaximumUpdateRateMs
        /// </summary>
        public int? MaximumUpdateRateMs { get; set; }

        /// <summary>
        ///     Gets the KeepaliveSecs
        /// </summary>
        public int? KeepaliveSecs { get; set; }

        /// <summary>
        ///     Gets the ForwarderLabel
        /// </summary>
        public string ForwarderLabel { get; set; }

        /// <summary>
        ///     Gets the ForwardingId
        /// </summary>
        public string ForwardingId { get; set; }

        /// <summary>
        ///     forwarding data points to local queue (for mashsing and transformation)
        /// </summary>
        public bool? EnableForwarding { get; set; }

        /// <summary>
        ///     sets new start point for forwarding service and all data is reloaded again from it
        /// </summary>
        public string ForwardingResetPoint { get; set; }

        /// <summary>
        ///     uses advanced parser that allows users to map reading topics to values
        /// </summary>
        public bool? UseAdvancedParser { get; set; }

        /// <summary>
        ///     Gets the AdvancedParser
        /// </summary>
        public MqttAdvancedParserConfig AdvancedParser { get; set; }

        /// <summary>
        ///     Gets the SamplingEnabled
        /// </summary>
        public bool? SamplingEnabled { get; set; }

        /// <summary>
        ///     interval in which we will accumulate datapoints and send them. ignored if SendAllPoints is true
        /// </summary>
        public int? CombineInterval { get; set; }

        /// <summary>
        ///     Gets the AccumulationType
        /// </summary>
        public AccumulationTypes AccumulationType { get; set; }

        /// <summary>
        ///     Gets the IgnoreBadQuality
        /// </summary>
        public bool? IgnoreBadQuality { get; set; }

        /// <summary>
        ///     indicates if query result is sorted for faster lookups
        /// </summary>
        public bool? SampleIsSorted { get; set; }

        /// <summary>
        ///     send all points without, another option is combineInterval, which will tell connection type to send datapoints
        ///     combined - every interval
        /// </summary>
        public bool? SendAllPoints { get; set; }

        /// <summary>
        ///     indicates if timestamp snapshot is used during sampling
        /// </summary>
        public bool? TimestampSnapshot { get; set; }

        /// <summary>
        /// Entry point for a new config. Every field starts null (or the enum zero value), because
        /// the builder sets no defaults.
        /// </summary>
        public static MqttConnectionConfigBuilder Builder()
        {
            return new MqttConnectionConfigBuilder();
        }

        /// <summary>
        /// Starts a builder pre-filled with every current property value, so a caller can change a
        /// few settings and Build a new instance. The copy is shallow. The lists SelectedPoints and
        /// SubscribedTopics, and the nested configs (broker limits, parsers, cloud and Sparkplug
        /// settings), are shared by reference with this instance. To change one of them in the new
        /// config without touching this one, pass a new list or object to the setter.
        /// </summary>
        public MqttConnectionConfigBuilder With()
        {
            // The setter calls must cover every property. Any one left out is null in the copy,
            // with no error raised.
            return Builder().IsEnabled(IsEnabled)
                .IsAmazonEnabled(IsAmazonEnabled)
                .IsAzureEnabled(IsAzureEnabled)
                .IsGoogleEnabled(IsGoogleEnabled)
                .IsSparkplugEnabled(IsSparkplugEnabled)
                .IsStandardMqttEnabled(IsStandardMqttEnabled)
                .Id(Id)
                .SelectedPoints(SelectedPoints)
                .Label(Label)
                .Hostname(Hostname)
                .Port(Port)
                .ClientCertificateFile(ClientCertificateFile)
                .ClientCertificatePassword(ClientCertificatePassword)
                .CACertificateFile(CACertificateFile)
                .ClientId(ClientId)
                .Username(Username)
                .Password(Password)
                .UseWebSocket(UseWebSocket)
                .UseSsl(UseSsl)
                .DisableEchoes(DisableEchoes)
                .PublishAfterSubscribe(PublishAfterSubscribe)
                .AcceptInvalidCertificate(AcceptInvalidCertificate)
                .ReaderNameProcessing(ReaderNameProcessing)
                .WriterNameProcessing(WriterNameProcessing)
                .SubscribedTopics(SubscribedTopics)
                .SubscribePublishedTopics(SubscribePublishedTopics)
                .PublishSubscribedTopics(PublishSubscribedTopics)
                .PublishOnlyGoodQuality(PublishOnlyGoodQuality)
                .PushDataPoints(PushDataPoints)
                .PullDataTopics(PullDataTopics)
                .RetainMessages(RetainMessages)
                .SendLastWill(SendLastWill)
                .LastWillTopic(LastWillTopic)
                .LastWillMessage(LastWillMessage)
                .LastWillQos(LastWillQos)
                .StartMessage(StartMessage)
                .StopMessage(StopMessage)
                .RetryMs(RetryMs)
                .Status(Status)
                .BrokerLimits(BrokerLimits)
                .ParserConfiguration(ParserConfiguration)
                .QualityOfService(QualityOfService)
                .AzureConfig(AzureConfig)
                .GoogleConfig(GoogleConfig)
                .AmazonConfig(AmazonConfig)
                .SparkplugConfig(SparkplugConfig)
                .SendToOneTopic(SendToOneTopic)
                .OneTopic(OneTopic)
                .MaximumUpdateRateMs(MaximumUpdateRateMs)
                .KeepaliveSecs(KeepaliveSecs)
                .ForwarderLabel(ForwarderLabel)
                .ForwardingId(ForwardingId)
                .EnableForwarding(EnableForwarding)
                .ForwardingResetPoint(ForwardingResetPoint)
                .UseAdvancedParser(UseAdvancedParser)
                .AdvancedParser(AdvancedParser)
                .SamplingEnabled(SamplingEnabled)
                .CombineInterval(CombineInterval)
                .AccumulationType(AccumulationType)
                .IgnoreBadQuality(IgnoreBadQuality)
                .SampleIsSorted(SampleIsSorted)
                .SendAllPoints(SendAllPoints)
                .TimestampSnapshot(TimestampSnapshot);
        }

        /// <summary>
        ///     Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The text comes from the Sharpility PropertiesToString extension over this instance's
            // properties.
            return this.PropertiesToString();
        }

        /// <summary>
        ///     Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // This delegates to object.Equals, so it is reference equality. Two separately built
            // configs with identical values compare unequal, and a config compares equal to itself
            // or to the same reference. Code that looks for a matching config in a collection, or
            // dedupes configs, matches only the same instance.
            return base.Equals(obj);
        }

        /// <summary>
        ///     Returns true if MqttConnectionConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttConnectionConfig to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(MqttConnectionConfig other)
        {
            // Reference equality, the same as the object overload. A null other gives false.
            return base.Equals(other);
        }

        /// <summary>
        ///     Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Reference-based hash, consistent with reference Equals. Instances with equal values
            // usually hash differently, so they act as distinct dictionary or set keys.
            return base.GetHashCode();
        }

        /// <summary>
        ///     Checks if instances are equal
        /// </summary>
        /// <param name="left">The left instance</param>
        /// <param name="right">The right instance</param>
        [SuppressMessage("Microsoft.Usage", "CA2231: Overload operator equals for non-primitive struct types.")]
        public static bool operator ==(MqttConnectionConfig left, MqttConnectionConfig right)
        {
            // object.Equals(left, right) returns true when both are null, false when exactly one
            // is null, and otherwise calls the virtual Equals, here reference equality. Because of
            // this, "==" on two configs with the same values is false.
            return object.Equals(left, right);
        }

        /// <summary>
        ///     Checks if instances are not equal
        /// </summary>
        /// <param name="left">The left instance</param>
        /// <param name="right">The right instance</param>
        public static bool operator !=(MqttConnectionConfig left, MqttConnectionConfig right)
        {
            // The negation of the == operator, so the same null and reference rules apply.
            return !object.Equals(left, right);
        }

        /// <summary>
        ///     Builder for the <see cref="MqttConnectionConfig" /> instances
        /// </summary>
        public sealed class MqttConnectionConfigBuilder
        {
            /// <summary>
            /// The builder holds one pending value per property, with the same types as the config.
            /// A field that is never set goes into Build as null or the enum zero value.
            /// </summary>
            private bool? _IsEnabled;
            private bool? _IsAmazonEnabled;
            private bool? _IsAzureEnabled;
            private bool? _IsGoogleEnabled;
            private bool? _IsSparkplugEnabled;
            private bool? _IsStandardMqttEnabled;
            private string _Id;
            private List<string> _SelectedPoints;
            private string _Label;
            private string _Hostname;
            private int? _Port;
            private string _ClientCertificateFile;
            private string _ClientCertificatePassword;
            private string _CACertificateFile;
            private string _ClientId;
            private string _Username;
            private string _Password;
            private bool? _UseWebSocket;
            private bool? _UseSsl;
            private bool? _DisableEchoes;
            private bool? _PublishAfterSubscribe;
            private bool? _AcceptInvalidCertificate;
            private MqttNameProcessing _ReaderNameProcessing;
            private MqttNameProcessing _WriterNameProcessing;
            private List<string> _SubscribedTopics;
            private bool? _SubscribePublishedTopics;
            private bool? _PublishSubscribedTopics;
            private bool? _PublishOnlyGoodQuality;
            private bool? _PushDataPoints;
            private bool? _PullDataTopics;
            private bool? _RetainMessages;
            private bool? _SendLastWill;
            private string _LastWillTopic;
            private string _LastWillMessage;
            private int? _LastWillQos;
            private string _StartMessage;
            private string _StopMessage;
            private int? _RetryMs;
            private string _Status;
            private MqttBrokerLimits _BrokerLimits;
            private MqttParserConfig _ParserConfiguration;
            private int? _QualityOfService;
            private MqttAzureConfig _AzureConfig;
            private MqttGoogleConfig _GoogleConfig;
            private MqttAmazonConfig _AmazonConfig;
            private MqttSparkplugConfig _SparkplugConfig;
            private bool? _SendToOneTopic;
            private string _OneTopic;
            private int? _MaximumUpdateRateMs;
            private int? _KeepaliveSecs;
            private string _ForwarderLabel;
            private string _ForwardingId;
            private bool? _EnableForwarding;
            private string _ForwardingResetPoint;
            private bool? _UseAdvancedParser;
            private MqttAdvancedParserConfig _AdvancedParser;
            private bool? _SamplingEnabled;
            private int? _CombineInterval;
            private AccumulationTypes _AccumulationType;
            private bool? _IgnoreBadQuality;
            private bool? _SampleIsSorted;
            private bool? _SendAllPoints;
            private bool? _TimestampSnapshot;

            /// <summary>
            /// The constructor is internal. Outside code gets a builder through Builder or With, so
            /// a pre-filled copy always starts from an existing config.
            /// </summary>
            internal MqttConnectionConfigBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            /// <summary>
            ///     Sets the IsEnabled and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder IsEnabled(bool? value)
            {
                // Each setter overwrites the pending value and returns the same builder. Calls can
                // be chained, and the last call for a property wins. Passing null clears a value
                // that With copied in.
                _IsEnabled = value;
                return this;
            }

            /// <summary>
            ///     Sets the IsAmazonEnabled and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder IsAmazonEnabled(bool? value)
            {
                _IsAmazonEnabled = value;
                return this;
            }

            /// <summary>
            ///     Sets the IsAzureEnabled and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder IsAzureEnabled(bool? value)
            {
                _IsAzureEnabled = value;
                return this;
            }

            /// <summary>
            ///     Sets the IsGoogleEnabled and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder IsGoogleEnabled(bool? value)
            {
                _IsGoogleEnabled = value;
                return this;
            }

            /// <summary>
            ///     Sets the IsSparkplugEnabled and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder IsSparkplugEnabled(bool? value)
            {
                _IsSparkplugEnabled = value;
                return this;
            }

            /// <summary>
            ///     Sets the IsStandardMqttEnabled and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder IsStandardMqttEnabled(bool? value)
            {
                _IsStandardMqttEnabled = value;
                return this;
            }

            /// <summary>
            ///     Sets the Id and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder Id(string value)
            {
                _Id = value;
                return this;
            }

            /// <summary>
            ///     Sets the SelectedPoints and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder SelectedPoints(List<string> value)
            {
                // The list is kept by reference until Build and then handed on unchanged. Changes
                // made to it between this call and Build, or after Build, reach the built config.
                _SelectedPoints = value;
                return this;
            }

            /// <summary>
            ///     Sets the Label and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder Label(string value)
            {
                _Label = value;
                return this;
            }

            /// <summary>
            ///     Sets the Hostname and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder Hostname(string value)
            {
                _Hostname = value;
                return this;
            }

            /// <summary>
            ///     Sets the Port and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder Port(int? value)
            {
                _Port = value;
                return this;
            }

            /// <summary>
            ///     Sets the ClientCertificateFile and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder ClientCertificateFile(string value)
            {
                _ClientCertificateFile = value;
                return this;
            }

            /// <summary>
            ///     Sets the ClientCertificatePassword and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder ClientCertificatePassword(string value)
            {
                _ClientCertificatePassword = value;
                return this;
            }

            /// <summary>
            ///     Sets the CACertificateFile and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder CACertificateFile(string value)
            {
                _CACertificateFile = value;
                return this;
            }

            /// <summary>
            ///     Sets the ClientId and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder ClientId(string value)
            {
                _ClientId = value;
                return this;
            }

            /// <summary>
            ///     Sets the Username and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder Username(string value)
            {
                _Username = value;
                return this;
            }

            /// <summary>
            ///     Sets the Password and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder Password(string value)
            {
                _Password = value;
                return this;
            }

            /// <summary>
            ///     Sets the UseWebSocket and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder UseWebSocket(bool? value)
            {
                _UseWebSocket = value;
                return this;
            }

            /// <summary>
            ///     Sets the UseSsl and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder UseSsl(bool? value)
            {
                _UseSsl = value;
                return this;
            }

            /// <summary>
            ///     Sets the DisableEchoes and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder DisableEchoes(bool? value)
            {
                _DisableEchoes = value;
                return this;
            }

            /// <summary>
            ///     Sets the PublishAfterSubscribe and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder PublishAfterSubscribe(bool? value)
            {
                _PublishAfterSubscribe = value;
                return this;
            }

            /// <summary>
            ///     Sets the AcceptInvalidCertificate and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder AcceptInvalidCertificate(bool? value)
            {
                _AcceptInvalidCertificate = value;
                return this;
            }

            /// <summary>
            ///     Sets the ReaderNameProcessing and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder ReaderNameProcessing(MqttNameProcessing value)
            {
                _ReaderNameProcessing = value;
                return this;
            }

            /// <summary>
            ///     Sets the WriterNameProcessing and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder WriterNameProcessing(MqttNameProcessing value)
            {
                _WriterNameProcessing = value;
                return this;
            }

            /// <summary>
            ///     Sets the SubscribedTopics and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder SubscribedTopics(List<string> value)
            {
                // Stored by reference, like SelectedPoints. The built config and the caller share
                // the same list.
                _SubscribedTopics = value;
                return this;
            }

            /// <summary>
            ///     Sets the SubscribePublishedTopics and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder SubscribePublishedTopics(bool? value)
            {
                _SubscribePublishedTopics = value;
                return this;
            }

            /// <summary>
            ///     Sets the PublishSubscribedTopics and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder PublishSubscribedTopics(bool? value)
            {
                _PublishSubscribedTopics = value;
                return this;
            }

            /// <summary>
            ///     Sets the PublishOnlyGoodQuality and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder PublishOnlyGoodQuality(bool? value)
            {
                _PublishOnlyGoodQuality = value;
                return this;
            }

            /// <summary>
            ///     Sets the PushDataPoints and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder PushDataPoints(bool? value)
            {
                _PushDataPoints = value;
                return this;
            }

            /// <summary>
            ///     Sets the PullDataTopics and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder PullDataTopics(bool? value)
            {
                _PullDataTopics = value;
                return this;
            }

            /// <summary>
            ///     Sets the RetainMessages and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder RetainMessages(bool? value)
            {
                _RetainMessages = value;
                return this;
            }

            /// <summary>
            ///     Sets the SendLastWill and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder SendLastWill(bool? value)
            {
                _SendLastWill = value;
                return this;
            }

            /// <summary>
            ///     Sets the LastWillTopic and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder LastWillTopic(string value)
            {
                _LastWillTopic = value;
                return this;
            }

            /// <summary>
            ///     Sets the LastWillMessage and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder LastWillMessage(string value)
            {
                _LastWillMessage = value;
                return this;
            }

            /// <summary>
            ///     Sets the LastWillQos and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder LastWillQos(int? value)
            {
                _LastWillQos = value;
                return this;
            }

            /// <summary>
            ///     Sets the StartMessage and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder StartMessage(string value)
            {
                _StartMessage = value;
                return this;
            }

            /// <summary>
            ///     Sets the StopMessage and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder StopMessage(string value)
            {
                _StopMessage = value;
                return this;
            }

            /// <summary>
            ///     Sets the RetryMs and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder RetryMs(int? value)
            {
                _RetryMs = value;
                return this;
            }

            /// <summary>
            ///     Sets the Status and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder Status(string value)
            {
                _Status = value;
                return this;
            }

            /// <summary>
            ///     Sets the BrokerLimits and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder BrokerLimits(MqttBrokerLimits value)
            {
                // The nested object is stored by reference, not copied, so the built config shares
                // it with the caller.
                _BrokerLimits = value;
                return this;
            }

            /// <summary>
            ///     Sets the ParserConfiguration and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder ParserConfiguration(MqttParserConfig value)
            {
                _ParserConfiguration = value;
                return this;
            }

            /// <summary>
            ///     Sets the QualityOfService and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder QualityOfService(int? value)
            {
                _QualityOfService = value;
                return this;
            }

            /// <summary>
            ///     Sets the AzureConfig and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder AzureConfig(MqttAzureConfig value)
            {
                _AzureConfig = value;
                return this;
            }

            /// <summary>
            ///     Sets the GoogleConfig and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder GoogleConfig(MqttGoogleConfig value)
            {
                _GoogleConfig = value;
                return this;
            }

            /// <summary>
            ///     Sets the AmazonConfig and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder AmazonConfig(MqttAmazonConfig value)
            {
                _AmazonConfig = value;
                return this;
            }

            /// <summary>
            ///     Sets the SparkplugConfig and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder SparkplugConfig(MqttSparkplugConfig value)
            {
                _SparkplugConfig = value;
                return this;
            }

            /// <summary>
            ///     Sets the SendToOneTopic and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder SendToOneTopic(bool? value)
            {
                _SendToOneTopic = value;
                return this;
            }

            /// <summary>
            ///     Sets the OneTopic and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder OneTopic(string value)
            {
                _OneTopic = value;
                return this;
            }

            /// <summary>
            ///     Sets the MaximumUpdateRateMs and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder MaximumUpdateRateMs(int? value)
            {
                _MaximumUpdateRateMs = value;
                return this;
            }

            /// <summary>
            ///     Sets the KeepaliveSecs and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder KeepaliveSecs(int? value)
            {
                _KeepaliveSecs = value;
                return this;
            }

            /// <summary>
            ///     Sets the ForwarderLabel and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder ForwarderLabel(string value)
            {
                _ForwarderLabel = value;
                return this;
            }

            /// <summary>
            ///     Sets the ForwardingId and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder ForwardingId(string value)
            {
                _ForwardingId = value;
                return this;
            }

            /// <summary>
            ///     Sets the EnableForwarding and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder EnableForwarding(bool? value)
            {
                _EnableForwarding = value;
                return this;
            }

            /// <summary>
            ///     Sets the ForwardingResetPoint and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder ForwardingResetPoint(string value)
            {
                _ForwardingResetPoint = value;
                return this;
            }

            /// <summary>
            ///     Sets the UseAdvancedParser and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder UseAdvancedParser(bool? value)
            {
                _UseAdvancedParser = value;
                return this;
            }

            /// <summary>
            ///     Sets the AdvancedParser and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder AdvancedParser(MqttAdvancedParserConfig value)
            {
                _AdvancedParser = value;
                return this;
            }

            /// <summary>
            ///     Sets the SamplingEnabled and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder SamplingEnabled(bool? value)
            {
                _SamplingEnabled = value;
                return this;
            }

            /// <summary>
            ///     Sets the CombineInterval and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder CombineInterval(int? value)
            {
                _CombineInterval = value;
                return this;
            }

            /// <summary>
            ///     Sets the AccumulationType and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder AccumulationType(AccumulationTypes value)
            {
                // A non-nullable enum. Not calling this setter leaves the zero member of
                // AccumulationTypes, not an unset marker.
                _AccumulationType = value;
                return this;
            }

            /// <summary>
            ///     Sets the IgnoreBadQuality and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder IgnoreBadQuality(bool? value)
            {
                _IgnoreBadQuality = value;
                return this;
            }

            /// <summary>
            ///     Sets the SampleIsSorted and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder SampleIsSorted(bool? value)
            {
                _SampleIsSorted = value;
                return this;
            }

            /// <summary>
            ///     Sets the SendAllPoints and returns the current instance of the <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder SendAllPoints(bool? value)
            {
                _SendAllPoints = value;
                return this;
            }

            /// <summary>
            ///     Sets the TimestampSnapshot and returns the current instance of the
            ///     <see cref="MqttConnectionConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttConnectionConfigBuilder TimestampSnapshot(bool? value)
            {
                _TimestampSnapshot = value;
                return this;
            }

            /// <summary>
            ///     Builds a new <see cref="MqttConnectionConfig" /> instance using the provided values in the builder
            /// </summary>
            public MqttConnectionConfig Build()
            {
                // Validate runs before construction, so any check added there applies to every
                // Build and With-based copy.
                Validate();
                // Arguments are positional and must follow the private constructor's parameter
                // order exactly. Many neighbours share a type (bool?, string, int?), so a swapped
                // pair still compiles but stores values in the wrong properties.
                return new MqttConnectionConfig(_IsEnabled, _IsAmazonEnabled, _IsAzureEnabled, _IsGoogleEnabled,
                    _IsSparkplugEnabled, _IsStandardMqttEnabled, _Id, _SelectedPoints, _Label, _Hostname, _Port,
                    _ClientCertificateFile, _ClientCertificatePassword, _CACertificateFile, _ClientId, _Username,
                    _Password, _UseWebSocket, _UseSsl, _DisableEchoes, _PublishAfterSubscribe, _AcceptInvalidCertificate,
                    _ReaderNameProcessing, _WriterNameProcessing, _SubscribedTopics, _SubscribePublishedTopics,
                    _PublishSubscribedTopics, _PublishOnlyGoodQuality, _PushDataPoints, _PullDataTopics, _RetainMessages,
                    _SendLastWill, _LastWillTopic, _LastWillMessage, _LastWillQos, _StartMessage, _StopMessage, _RetryMs,
                    _Status, _BrokerLimits, _ParserConfiguration, _QualityOfService, _AzureConfig, _GoogleConfig,
                    _AmazonConfig, _SparkplugConfig, _SendToOneTopic, _OneTopic, _MaximumUpdateRateMs, _KeepaliveSecs,
                    _ForwarderLabel, _ForwardingId, _EnableForwarding, _ForwardingResetPoint, _UseAdvancedParser,
                    _AdvancedParser, _SamplingEnabled, _CombineInterval, _AccumulationType, _IgnoreBadQuality,
                    _SampleIsSorted, _SendAllPoints, _TimestampSnapshot);
            }

            private void Validate()
            {
            }
        }
    }
}
