/*
 * Gathers a large set of MQTT server options as nullable properties. Their names cover ports,
 * authentication, message limits, parser choices and Sparkplug settings. Three properties hold
 * nested model objects: MqttNameProcessing, MqttParserConfig and MqttAdvancedParserConfig. A
 * MqttServerConfigBuilder collects values through chainable setters, and Build() passes them by
 * position to the private constructor. With() seeds a builder from an existing instance. Nested
 * objects travel by reference through With and Build, so a copy shares them with its source, and
 * equality and hashing stay at object reference identity.
 */
using Sharpility.Extensions;
using System;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// Mqtt Server Configurations
    /// </summary>
    public sealed class MqttServerConfig : IEquatable<MqttServerConfig>
    {
        /// <summary>
        /// Every property is nullable and publicly settable; null marks a value that was never
        /// supplied, and a built instance can still be changed afterwards.
        /// </summary>
        public bool? Enabled { get; set; }

        /// <summary>
        /// UsePlainTcp and UseSslTcp are separate flags. Nothing here requires either one to be
        /// true or ties them to the port values below.
        /// </summary>
        public bool? UsePlainTcp { get; set; }

        public bool? UseSslTcp { get; set; }

        /// <summary>
        /// Ports are plain nullable ints with no range check, so zero, negative numbers or values
        /// above 65535 pass through Build unchanged.
        /// </summary>
        public int? PlainTcpPort { get; set; }

        public int? SslTcpPort { get; set; }

        public bool? RequireAuthentication { get; set; }

        public bool? AcceptWebSocket { get; set; }

        public bool? DisableEchoes { get; set; }

        public bool? PublishAfterSubscribe { get; set; }

        /// <summary>
        /// Holds a reference to a separate MqttNameProcessing instance, which may be null. Changes
        /// made to that object show through every config that refers to it.
        /// </summary>
        public MqttNameProcessing NameProcessing { get; set; }

        /// <summary>
        /// Only the file name string is kept; the file is neither opened nor checked in this class.
        /// </summary>
        public string CertificateFile { get; set; }

        /// <summary>
        /// Stored as a raw integer with no enum or check attached here, so any int value is
        /// accepted.
        /// </summary>
        public int? OverflowStrategy { get; set; }

        /// <summary>
        /// The two limits below have no defaults and no enforced relation: each is null until set,
        /// and either may be zero or negative.
        /// </summary>
        public int? MaxMessageQueueLength { get; set; }

        public int? MaxMessageLength { get; set; }

        /// <summary>
        /// The message-kind flags are independent, so any combination can be built, including all
        /// true or all false.
        /// </summary>
        public bool? MessagesAreDataPoints { get; set; }

        public bool? MessagesAreBinary { get; set; }

        public bool? MessagesAreText { get; set; }

        public bool? IgnoreMessages { get; set; }

        public bool? ClientIsAuthoritative { get; set; }

        /// <summary>
        /// Like NameProcessing, this is a shared reference to a separate MqttParserConfig object,
        /// not a copy.
        /// </summary>
        public MqttParserConfig ParserConfiguration { get; set; }

        public bool? IsSparkplugEnabled { get; set; }

        public bool? SparkplugIsReadOnly { get; set; }

        public string SparkplugPrefix { get; set; }

        public string SparkplugApplicationId { get; set; }

        /// <summary>
        /// The primary and non-primary flags are stored independently, so both can be true at once;
        /// no check here makes them exclusive.
        /// </summary>
        public bool? IsSparkplugPrimaryApplication { get; set; }

        public bool? IsSparkplugNonPrimaryApplication { get; set; }

        public bool? SparkplugDetectOutOfOrder { get; set; }

        public bool? SparkplugDetectFailedWrites { get; set; }

        public bool? SparkplugSendBirthMessages { get; set; }

        /// <summary>
        /// A nullable double with no unit or bound enforced in this class.
        /// </summary>
        public double? SparkplugWriteTimeout { get; set; }

        /// <summary>
        /// The flag and the AdvancedParser object are set separately, so UseAdvancedParser can be
        /// true while AdvancedParser is null.
        /// </summary>
        public bool? UseAdvancedParser { get; set; }

        public MqttAdvancedParserConfig AdvancedParser { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttServerConfig" /> class.
        /// </summary>
        [Obsolete]
        public MqttServerConfig()
        {
        }

        /// <summary>
        /// The 32 parameters are matched by position, and many of them are bool?. Swapping two
        /// bool? arguments in Build's call therefore still compiles, but quietly moves each value
        /// to the other property.
        /// </summary>
        private MqttServerConfig(bool? Enabled, bool? UsePlainTcp, bool? UseSslTcp, int? PlainTcpPort, int? SslTcpPort, bool? RequireAuthentication, bool? AcceptWebSocket, bool? DisableEchoes, bool? PublishAfterSubscribe, MqttNameProcessing NameProcessing, string CertificateFile, int? OverflowStrategy, int? MaxMessageQueueLength, int? MaxMessageLength, bool? MessagesAreDataPoints, bool? MessagesAreBinary, bool? MessagesAreText, bool? IgnoreMessages, bool? ClientIsAuthoritative, MqttParserConfig ParserConfiguration, bool? IsSparkplugEnabled, bool? SparkplugIsReadOnly, string SparkplugPrefix, string SparkplugApplicationId, bool? IsSparkplugPrimaryApplication, bool? IsSparkplugNonPrimaryApplication, bool? SparkplugDetectOutOfOrder, bool? SparkplugDetectFailedWrites, bool? SparkplugSendBirthMessages, double? SparkplugWriteTimeout, bool? UseAdvancedParser, MqttAdvancedParserConfig AdvancedParser)
        {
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

        public static MqttServerConfigBuilder Builder() => new MqttServerConfigBuilder();

        /// <summary>
        /// Chains every current value into a new builder. The three nested objects are handed over
        /// as references, so a config made with With().Build() shares them with this one until
        /// either side assigns a new object.
        /// </summary>
        public MqttServerConfigBuilder With() => Builder()
            .Enabled(Enabled)
            .UsePlainTcp(UsePlainTcp)
            .UseSslTcp(UseSslTcp)
            .PlainTcpPort(PlainTcpPort)
            .SslTcpPort(SslTcpPort)
            .RequireAuthentication(RequireAuthentication)
            .AcceptWebSocket(AcceptWebSocket)
            .DisableEchoes(DisableEchoes)
            .PublishAfterSubscribe(PublishAfterSubscribe)
            .NameProcessing(NameProcessing)
            .CertificateFile(CertificateFile)
            .OverflowStrategy(OverflowStrategy)
            .MaxMessageQueueLength(MaxMessageQueueLength)
            .MaxMessageLength(MaxMessageLength)
            .MessagesAreDataPoints(MessagesAreDataPoints)
            .MessagesAreBinary(MessagesAreBinary)
            .MessagesAreText(MessagesAreText)
            .IgnoreMessages(IgnoreMessages)
            .ClientIsAuthoritative(ClientIsAuthoritative)
            .ParserConfiguration(ParserConfiguration)
            .IsSparkplugEnabled(IsSparkplugEnabled)
            .SparkplugIsReadOnly(SparkplugIsReadOnly)
            .SparkplugPrefix(SparkplugPrefix)
            .SparkplugApplicationId(SparkplugApplicationId)
            .IsSparkplugPrimaryApplication(IsSparkplugPrimaryApplication)
            .IsSparkplugNonPrimaryApplication(IsSparkplugNonPrimaryApplication)
            .SparkplugDetectOutOfOrder(SparkplugDetectOutOfOrder)
            .SparkplugDetectFailedWrites(SparkplugDetectFailedWrites)
            .SparkplugSendBirthMessages(SparkplugSendBirthMessages)
            .SparkplugWriteTimeout(SparkplugWriteTimeout)
            .UseAdvancedParser(UseAdvancedParser)
            .AdvancedParser(AdvancedParser);

        public sealed class MqttServerConfigBuilder
        {
            /// <summary>
            /// Builder state mirrors the properties one to one; each field starts null and stays
            /// null unless its setter is called.
            /// </summary>
            private bool? _Enabled;
            private bool? _UsePlainTcp;
            private bool? _UseSslTcp;
            private int? _PlainTcpPort;
            private int? _SslTcpPort;
            private bool? _RequireAuthentication;
            private bool? _AcceptWebSocket;
            private bool? _DisableEchoes;
            private bool? _PublishAfterSubscribe;
            private MqttNameProcessing _NameProcessing;
            private string _CertificateFile;
            private int? _OverflowStrategy;
            private int? _MaxMessageQueueLength;
            private int? _MaxMessageLength;
            private bool? _MessagesAreDataPoints;
            private bool? _MessagesAreBinary;
            private bool? _MessagesAreText;
            private bool? _IgnoreMessages;
            private bool? _ClientIsAuthoritative;
            private MqttParserConfig _ParserConfiguration;
            private bool? _IsSparkplugEnabled;
            private bool? _SparkplugIsReadOnly;
            private string _SparkplugPrefix;
            private string _SparkplugApplicationId;
            private bool? _IsSparkplugPrimaryApplication;
            private bool? _IsSparkplugNonPrimaryApplication;
            private bool? _SparkplugDetectOutOfOrder;
            private bool? _SparkplugDetectFailedWrites;
            private bool? _SparkplugSendBirthMessages;
            private double? _SparkplugWriteTimeout;
            private bool? _UseAdvancedParser;
            private MqttAdvancedParserConfig _AdvancedParser;

            /// <summary>
            /// Internal, so callers outside this assembly obtain a builder only through Builder()
            /// or With(). SetupDefaults is empty, so no default values are filled in.
            /// </summary>
            internal MqttServerConfigBuilder()
            {
                this.SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            /// <summary>
            /// Each setter overwrites its field, so the last call wins, and returns this same
            /// builder for chaining.
            /// </summary>
            public MqttServerConfigBuilder Enabled(bool? value)
            {
                this._Enabled = value;
                return this;
            }

            public MqttServerConfigBuilder UsePlainTcp(bool? value)
            {
                this._UsePlainTcp = value;
                return this;
            }

            public MqttServerConfigBuilder UseSslTcp(bool? value)
            {
                this._UseSslTcp = value;
                return this;
            }

            public MqttServerConfigBuilder PlainTcpPort(int? value)
            {
                this._PlainTcpPort = value;
                return this;
            }

            public MqttServerConfigBuilder SslTcpPort(int? value)
            {
                this._SslTcpPort = value;
                return this;
            }

            public MqttServerConfigBuilder RequireAuthentication(bool? value)
            {
                this._RequireAuthentication = value;
                return this;
            }

            public MqttServerConfigBuilder AcceptWebSocket(bool? value)
            {
                this._AcceptWebSocket = value;
                return this;
            }

            public MqttServerConfigBuilder DisableEchoes(bool? value)
            {
                this._DisableEchoes = value;
                return this;
            }

            public MqttServerConfigBuilder PublishAfterSubscribe(bool? value)
            {
                this._PublishAfterSubscribe = value;
                return this;
            }

            /// <summary>
            /// Stores the reference as given. Later edits to that MqttNameProcessing object, made
            /// before or after Build, are visible through the built config.
            /// </summary>
            public MqttServerConfigBuilder NameProcessing(MqttNameProcessing value)
            {
                this._NameProcessing = value;
                return this;
            }

            public MqttServerConfigBuilder CertificateFile(string value)
            {
                this._CertificateFile = value;
                return this;
            }

            public MqttServerConfigBuilder OverflowStrategy(int? value)
            {
                this._OverflowStrategy = value;
                return this;
            }

            public MqttServerConfigBuilder MaxMessageQueueLength(int? value)
            {
                this._MaxMessageQueueLength = value;
                return this;
            }

            public MqttServerConfigBuilder MaxMessageLength(int? value)
            {
                this._MaxMessageLength = value;
                return this;
            }

            public MqttServerConfigBuilder MessagesAreDataPoints(bool? value)
            {
                this._MessagesAreDataPoints = value;
                return this;
            }

            public MqttServerConfigBuilder MessagesAreBinary(bool? value)
            {
                this._MessagesAreBinary = value;
                return this;
            }

            public MqttServerConfigBuilder MessagesAreText(bool? value)
            {
                this._MessagesAreText = value;
                return this;
            }

            public MqttServerConfigBuilder IgnoreMessages(bool? value)
            {
                this._IgnoreMessages = value;
                return this;
            }

            public MqttServerConfigBuilder ClientIsAuthoritative(bool? value)
            {
                this._ClientIsAuthoritative = value;
                return this;
            }

            public MqttServerConfigBuilder ParserConfiguration(MqttParserConfig value)
            {
                this._ParserConfiguration = value;
                return this;
            }

            public MqttServerConfigBuilder IsSparkplugEnabled(bool? value)
            {
                this._IsSparkplugEnabled = value;
                return this;
            }

            public MqttServerConfigBuilder SparkplugIsReadOnly(bool? value)
            {
                this._SparkplugIsReadOnly = value;
                return this;
            }

            public MqttServerConfigBuilder SparkplugPrefix(string value)
            {
                this._SparkplugPrefix = value;
                return this;
            }

            public MqttServerConfigBuilder SparkplugApplicationId(string value)
            {
                this._SparkplugApplicationId = value;
                return this;
            }

            public MqttServerConfigBuilder IsSparkplugPrimaryApplication(bool? value)
            {
                this._IsSparkplugPrimaryApplication = value;
                return this;
            }

            public MqttServerConfigBuilder IsSparkplugNonPrimaryApplication(bool? value)
            {
                this._IsSparkplugNonPrimaryApplication = value;
                return this;
            }

            public MqttServerConfigBuilder SparkplugDetectOutOfOrder(bool? value)
            {
                this._SparkplugDetectOutOfOrder = value;
                return this;
            }

            public MqttServerConfigBuilder SparkplugDetectFailedWrites(bool? value)
            {
                this._SparkplugDetectFailedWrites = value;
                return this;
            }

            public MqttServerConfigBuilder SparkplugSendBirthMessages(bool? value)
            {
                this._SparkplugSendBirthMessages = value;
                return this;
            }

            /// <summary>
            /// The value is stored as given, including null, zero or a negative number, with no
            /// conversion.
            /// </summary>
            public MqttServerConfigBuilder SparkplugWriteTimeout(double? value)
            {
                this._SparkplugWriteTimeout = value;
                return this;
            }

            public MqttServerConfigBuilder UseAdvancedParser(bool? value)
            {
                this._UseAdvancedParser = value;
                return this;
            }

            public MqttServerConfigBuilder AdvancedParser(MqttAdvancedParserConfig value)
            {
                this._AdvancedParser = value;
                return this;
            }

            /// <summary>
            /// Validate has no body, so Build accepts any combination of values. Build does not
            /// reset the builder, so calling it again yields another independent instance from the
            /// same fields.
            /// </summary>
            public MqttServerConfig Build()
            {
                this.Validate();
                // This argument order must follow the private constructor's parameters. Adding a
                // property means extending the property list, the constructor, the With chain, the
                // builder field, its setter and this call together.
                return new MqttServerConfig(_Enabled, _UsePlainTcp, _UseSslTcp, _PlainTcpPort, _SslTcpPort, _RequireAuthentication, _AcceptWebSocket, _DisableEchoes, _PublishAfterSubscribe, _NameProcessing, _CertificateFile, _OverflowStrategy, _MaxMessageQueueLength, _MaxMessageLength, _MessagesAreDataPoints, _MessagesAreBinary, _MessagesAreText, _IgnoreMessages, _ClientIsAuthoritative, _ParserConfiguration, _IsSparkplugEnabled, _SparkplugIsReadOnly, _SparkplugPrefix, _SparkplugApplicationId, _IsSparkplugPrimaryApplication, _IsSparkplugNonPrimaryApplication, _SparkplugDetectOutOfOrder, _SparkplugDetectFailedWrites, _SparkplugSendBirthMessages, _SparkplugWriteTimeout, _UseAdvancedParser, _AdvancedParser);
            }

            private void Validate()
            {
            }
        }

        /// <summary>
        /// Delegates to Sharpility's PropertiesToString extension method; nested models are handled
        /// by whatever that method does with them.
        /// </summary>
        public override string ToString() => this.PropertiesToString();
        /// <summary>
        /// The base is object, so this is reference equality. A config with identical values,
        /// including a With().Build() copy of this one, is not equal to it.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// The cast sends the call to the Equals(object) override above, so passing null yields
        /// false.
        /// </summary>
        public bool Equals(MqttServerConfig other) => Equals((object)other);
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Object.Equals gives true for two nulls and false when only one side is null. Otherwise
        /// it calls Equals above, so == compares references.
        /// </summary>
        public static bool operator ==(MqttServerConfig left, MqttServerConfig right) => Object.Equals(left, right);

        public static bool operator !=(MqttServerConfig left, MqttServerConfig right) => !Object.Equals(left, right);
    }
}
