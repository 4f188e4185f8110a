/*
 * Holds the settings for an MQTT broker plugin: plain and SSL TCP flags and ports, WebSocket and
 * authentication switches, queue and message size limits, how incoming payloads are treated,
 * Sparkplug options and parser settings. XmlSerializer reads and writes it as a <Server> element,
 * so any element a stored file leaves out keeps the constructor's default. Every property setter
 * ignores an unchanged value and otherwise raises PropertyChanged, including when CopyFrom applies
 * another instance's values. Equals and CopyFrom cover the same serialized settings. The nested
 * name-processing, parser and advanced-parser settings are copied into this object's own
 * instances, not shared. A message parser is built from the parser and name settings at
 * construction and released by Dispose.
 */
using DataHubPlugin;
using MQTTnet.Server;
using Plugin_Mqtt;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;

namespace Plugin_MqttBroker
{
    /// <summary>
    /// Each [XmlElement] property becomes a child element named after the property, and
    /// XmlSerializer needs the public parameterless constructor. The class is also its own
    /// IEqualityComparer, so any instance can be handed to code that expects a comparer for this
    /// type.
    /// </summary>
    [XmlRoot(ElementName = "Server")]
    public class MqttServerConfig : IEqualityComparer<MqttServerConfig>, IEquatable<MqttServerConfig>, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Raised through OnPropertyChanged with the name of the property that changed, never with
        /// an empty name for all properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private bool enabled;
        private bool usePlainTcp;
        private bool useSslTcp;
        private int plainTcpPort;
        private int sslTcpPort;
        private bool requireAuthentication;
        private bool acceptWebSocket;
        private bool disableEchoes;
        private bool publishAfterSubscribe;
        private MqttNameProcessing mqttNameProcessing;
        private string certificateFile;
        private MqttPendingMessagesOverflowStrategy overflowStrategy;
        private int maxMessageQueueLength;
        private int maxMessageLength;
        private bool messagesAreDataPoints;
        private bool messagesAreBinary;
        private bool messagesAreText;
        private bool ignoreMessages;
        private bool clientIsAuthoritative;
        private bool isSparkplugEnabled;
        private bool isSparkplugPrimaryApplication;
        private bool isSparkplugNonPrimaryApplication;
        private string sparkplugPrefix;
        private string sparkplugApplicationId;
        private bool sparkplugIsReadOnly;
        private bool sparkplugDetectFailedWrites;
        private double sparkplugWriteTimeout;
        private bool sparkplugDetectOutOfOrder;
        private bool sparkplugSendBirthMessages;
        private bool useAdvancedParser;
        private MqttAdvancedParserConfig advancedParserConfiguration;
        /// <summary>
        /// Only this field has an initializer. It is not serialized, compared or copied, so Copy()
        /// of an instance whose IsLicensed is false yields a copy where it is true.
        /// </summary>
        private bool isLicensed = true;

        /// <summary>
        /// Defaults go through the property setters, so each one calls OnPropertyChanged, though no
        /// outside handler can be attached yet. Fields not set here keep their CLR default:
        /// IsSparkplugNonPrimaryApplication is false and CertificateFile is null.
        /// </summary>
        public MqttServerConfig()
        {
            Enabled = true;
            UsePlainTcp = UseSslTcp = true;
            // 1883 and 8883 are the registered ports for MQTT and MQTT over TLS.
            PlainTcpPort = 1883;
            SslTcpPort = 8883;
            RequireAuthentication = true;
            AcceptWebSocket = true;
            DisableEchoes = true;
            PublishAfterSubscribe = false;
            // ParserConfiguration and NameProcessing must be assigned before MessageParser is
            // created below, because the parser is built from these two objects; swapping the
            // order would pass it nulls.
            ParserConfiguration = new MqttParserConfig();
            NameProcessing = new MqttNameProcessing();
            MessageParser = new MqttMessageParser(ParserConfiguration, NameProcessing, "", "");
            OverflowStrategy = MqttPendingMessagesOverflowStrategy.DropOldestQueuedMessage;
            MaxMessageQueueLength = 500;
            // 16777216 is 16 × 1024 × 1024, that is 2^24, not 16,000,000.
            MaxMessageLength = 16777216; //16M
            MessagesAreDataPoints = true;
            MessagesAreBinary = MessagesAreText = IgnoreMessages = false;
            ClientIsAuthoritative = true;
            IsSparkplugEnabled = false;
            IsSparkplugPrimaryApplication = true;
            SparkplugPrefix = "spb";
            // Each instance gets a fresh GUID, so two newly constructed configs differ here and
            // Equals returns false for them. A stored file without this element also gets a new id
            // on every load.
            SparkplugApplicationId = Guid.NewGuid().ToString();
            SparkplugIsReadOnly = false;
            SparkplugDetectFailedWrites = true;
            SparkplugWriteTimeout = 5.0;
            SparkplugDetectOutOfOrder = true;
            SparkplugSendBirthMessages = true;
            UseAdvancedParser = false;
            // AdvancedParser starts non-null, so it is null only after something assigns null,
            // such as CopyFrom from a source whose AdvancedParser is null.
            AdvancedParser = new MqttAdvancedParserConfig();
        }

        /// <summary>
        /// Compares every [XmlElement] setting and stops at the first difference. IsLicensed and
        /// MessageParser take no part. Both arguments and their NameProcessing and
        /// ParserConfiguration are dereferenced directly, so they must be non-null. The two nested
        /// configs are compared with their own Equals, and AdvancedParser with the static
        /// ContentEquals.
        /// </summary>
        public bool Equals(MqttServerConfig x, MqttServerConfig y)
        {
            // The string settings use ==, which is ordinal and case-sensitive and treats two nulls
            // as equal. SparkplugWriteTimeout uses double ==, so a NaN timeout never matches, even
            // against itself.
            return 
                x.AcceptWebSocket == y.AcceptWebSocket &&
                x.DisableEchoes == y.DisableEchoes &&
                x.Enabled == y.Enabled &&
                x.NameProcessing.Equals(y.NameProcessing) &&
                x.PlainTcpPort == y.PlainTcpPort &&
                x.RequireAuthentication == y.RequireAuthentication &&
                x.SslTcpPort == y.SslTcpPort &&
                x.UsePlainTcp == y.UsePlainTcp &&
                x.UseSslTcp == y.UseSslTcp &&
                x.CertificateFile == y.CertificateFile &&
                x.ParserConfiguration.Equals(y.ParserConfiguration) &&
                x.MaxMessageQueueLength == y.MaxMessageQueueLength &&
                x.MaxMessageLength == y.MaxMessageLength &&
                x.OverflowStrategy == y.OverflowStrategy &&
                x.MessagesAreDataPoints == y.MessagesAreDataPoints &&
                x.MessagesAreText == y.MessagesAreText &&
                x.MessagesAreBinary == y.MessagesAreBinary &&
                x.IgnoreMessages == y.IgnoreMessages &&
                x.PublishAfterSubscribe == y.PublishAfterSubscribe &&
                x.ClientIsAuthoritative == y.ClientIsAuthoritative &&
                x.IsSparkplugEnabled == y.IsSparkplugEnabled &&
                x.IsSparkplugNonPrimaryApplication == y.IsSparkplugNonPrimaryApplication &&
                x.IsSparkplugPrimaryApplication == y.IsSparkplugPrimaryApplication &&
                x.SparkplugPrefix == y.SparkplugPrefix &&
                x.SparkplugIsReadOnly == y.SparkplugIsReadOnly &&
                x.SparkplugApplicationId == y.SparkplugApplicationId &&
                x.SparkplugSendBirthMessages == y.SparkplugSendBirthMessages &&
                x.SparkplugWriteTimeout == y.SparkplugWriteTimeout &&
                x.SparkplugDetectOutOfOrder == y.SparkplugDetectOutOfOrder &&
                x.SparkplugDetectFailedWrites == y.SparkplugDetectFailedWrites &&
                x.UseAdvancedParser == y.UseAdvancedParser &&
                MqttAdvancedParserConfig.ContentEquals(x.AdvancedParser, y.AdvancedParser);
        }

        public int GetHashCode(MqttServerConfig obj)
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies the same settings Equals compares, each through its setter, so listeners are told
        /// only about values that actually differ. IsLicensed and MessageParser are left untouched.
        /// </summary>
        public void CopyFrom(MqttServerConfig src)
        {
            AcceptWebSocket = src.AcceptWebSocket;
            DisableEchoes = src.DisableEchoes;
            Enabled = src.Enabled;
            // This copies into the existing object instead of sharing src's, so later edits to
            // src's name processing do not reach this instance, and MessageParser, built from this
            // object, names points with the copied settings. src.NameProcessing must not be null.
            NameProcessing.CopyFrom(src.NameProcessing);
            PlainTcpPort = src.PlainTcpPort;
            RequireAuthentication = src.RequireAuthentication;
            SslTcpPort = src.SslTcpPort;
            UsePlainTcp = src.UsePlainTcp;
            UseSslTcp = src.UseSslTcp;
            CertificateFile = src.CertificateFile;
            // This is also filled in place, so this object's ParserConfiguration must be non-null.
            // Because the reference does not change, no PropertyChanged for ParserConfiguration is
            // raised here.
            ParserConfiguration.CopyFrom(src.ParserConfiguration);
            OverflowStrategy = src.OverflowStrategy;
            MaxMessageQueueLength = src.MaxMessageQueueLength;
            MaxMessageLength = src.MaxMessageLength;
            MessagesAreDataPoints = src.MessagesAreDataPoints;
            MessagesAreBinary = src.MessagesAreBinary;
            MessagesAreText = src.MessagesAreText;
            IgnoreMessages = src.IgnoreMessages;
            ClientIsAuthoritative = src.ClientIsAuthoritative;
            PublishAfterSubscribe = src.PublishAfterSubscribe;
            IsSparkplugEnabled = src.IsSparkplugEnabled;
            IsSparkplugPrimaryApplication = src.IsSparkplugPrimaryApplication;
            IsSparkplugNonPrimaryApplication = src.IsSparkplugNonPrimaryApplication;
            SparkplugPrefix = src.SparkplugPrefix;
            SparkplugIsReadOnly = src.SparkplugIsReadOnly;
            SparkplugApplicationId = src.SparkplugApplicationId;
            SparkplugSendBirthMessages = src.SparkplugSendBirthMessages;
            SparkplugWriteTimeout = src.SparkplugWriteTimeout;
            SparkplugDetectOutOfOrder = src.SparkplugDetectOutOfOrder;
            SparkplugDetectFailedWrites = src.SparkplugDetectFailedWrites;
            UseAdvancedParser = src.UseAdvancedParser;
            // There are three cases. If src has none, this one is set to null. If src has one and
            // this has none, a new instance is created and filled. If both exist, the existing
            // instance is filled in place, so holders of it see the new contents and src's object
            // is never shared.
            if (src.AdvancedParser != null)
            {
                if(AdvancedParser == null)
                {
                    AdvancedParser = new MqttAdvancedParserConfig();
                }
                AdvancedParser.CopyFrom(src.AdvancedParser);
            }
            else
            {
                AdvancedParser = null;
            }
        }

        /// <summary>
        /// The constructor's defaults, including its new GUID, are overwritten by CopyFrom, so the
        /// copy carries this object's SparkplugApplicationId. IsLicensed comes out true, and the
        /// copy owns its own MessageParser from construction, which Dispose on the copy releases.
        /// </summary>
        public MqttServerConfig Copy()
        {
            var c = new MqttServerConfig();
            c.CopyFrom(this);
            return c;
        }

        /// <summary>
        /// Delegates to the two-argument comparer with this instance as x.
        /// </summary>
        public bool Equals(MqttServerConfig other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Builds a short-lived MqttMessageParser from the sender's parser config and this object's
        /// NameProcessing, hands it to UpdatePlaceholderMappings, and disposes it when the using
        /// block ends. The parser therefore exists only for that one call. The sender must be an
        /// MqttParserConfig.
        /// </summary>
        private void ParserConfiguration_MessageCreationFormatChanged(object sender, EventArgs e)
        {
            var config = sender as MqttParserConfig;
            using (var creator = new MqttMessageParser(config, NameProcessing, "", ""))
            {
                config.UpdatePlaceholderMappings(creator);
            }
        }

        /// <summary>
        /// Like every property below, the setter returns early on an unchanged value, so
        /// PropertyChanged fires only on an actual change, and a handler that writes the same value
        /// back does not trigger another event.
        /// </summary>
        [XmlElement]
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value)
                {
                    return;
                }
                enabled = value;
                OnPropertyChanged(nameof(Enabled));
            }
        }

        [XmlElement]
        public bool UsePlainTcp
        {
            get { return usePlainTcp; }
            set
            {
                if (usePlainTcp == value)
                {
                    return;
                }
                usePlainTcp = value;
                OnPropertyChanged(nameof(UsePlainTcp));
            }
        }

        [XmlElement]
        public bool UseSslTcp
        {
            get { return useSslTcp; }
            set
            {
                if (useSslTcp == value)
                {
                    return;
                }
                useSslTcp = value;
                OnPropertyChanged(nameof(UseSslTcp));
            }
        }

        [XmlElement]
        public int PlainTcpPort
        {
            get { return plainTcpPort; }
            set
            {
                if (plainTcpPort == value)
                {
                    return;
                }
                plainTcpPort = value;
                OnPropertyChanged(nameof(PlainTcpPort));
            }
        }

        [XmlElement]
        public int SslTcpPort
        {
            get { return sslTcpPort; }
            set
            {
                if (sslTcpPort == value)
                {
                    return;
                }
                sslTcpPort = value;
                OnPropertyChanged(nameof(SslTcpPort));
            }
        }

        [XmlElement]
        public bool RequireAuthentication
        {
            get { return requireAuthentication; }
            set
            {
                if (requireAuthentication == value)
                {
                    return;
                }
                requireAuthentication = value;
                OnPropertyChanged(nameof(RequireAuthentication));
            }
        }

        [XmlElement]
        public bool AcceptWebSocket
        {
            get { return acceptWebSocket; }
            set
            {
                if (acceptWebSocket == value)
                {
                    return;
                }
                acceptWebSocket = value;
                OnPropertyChanged(nameof(AcceptWebSocket));
            }
        }

        [XmlElement]
        public bool DisableEchoes
        {
            get { return disableEchoes; }
            set
            {
                if (disableEchoes == value)
                {
                    return;
                }
                disableEchoes = value;
                OnPropertyChanged(nameof(DisableEchoes));
            }
        }

        [XmlElement]
        public bool PublishAfterSubscribe
        {
            get { return publishAfterSubscribe; }
            set
            {
                if (publishAfterSubscribe == value)
                {
                    return;
                }
                publishAfterSubscribe = value;
                OnPropertyChanged(nameof(PublishAfterSubscribe));
            }
        }

        /// <summary>
        /// Replacing this object does not rebuild MessageParser, which was created in the
        /// constructor from the instance present then.
        /// </summary>
        [XmlElement]
        public MqttNameProcessing NameProcessing
        {
            get { return mqttNameProcessing; }
            set
            {
                // This resolves to the static object.Equals(object, object), since the class's own
                // two-argument Equals takes MqttServerConfig. It returns true for the same
                // reference or two nulls, and otherwise calls the stored value's own Equals, so a
                // replacement that compares equal there is ignored.
                if (Equals(mqttNameProcessing, value))
                {
                    return;
                }
                mqttNameProcessing = value;
                OnPropertyChanged(nameof(NameProcessing));
            }
        }

        [XmlElement]
        public string CertificateFile
        {
            get { return certificateFile; }
            set
            {
                // Ordinal comparison makes a case-only change such as "cert.pem" to "Cert.pem"
                // count as a change, and null and "" are treated as different values.
                if (String.Equals(certificateFile, value, StringComparison.Ordinal))
                {
                    return;
                }
                certificateFile = value;
                OnPropertyChanged(nameof(CertificateFile));
            }
        }

        /// <summary>
        /// The enum comes from MQTTnet.Server; the constructor picks DropOldestQueuedMessage.
        /// </summary>
        [XmlElement]
        public MqttPendingMessagesOverflowStrategy OverflowStrategy
        {
            get { return overflowStrategy; }
            set
            {
                if (overflowStrategy == value)
                {
                    return;
                }
                overflowStrategy = value;
                OnPropertyChanged(nameof(OverflowStrategy));
            }
        }

        [XmlElement]
        public int MaxMessageQueueLength
        {
            get { return maxMessageQueueLength; }
            set
            {
                if (maxMessageQueueLength == value)
                {
                    return;
                }
                maxMessageQueueLength = value;
                OnPropertyChanged(nameof(MaxMessageQueueLength));
            }
        }

        [XmlElement]
        public int MaxMessageLength
        {
            get { return maxMessageLength; }
            set
            {
                if (maxMessageLength == value)
                {
                    return;
                }
                maxMessageLength = value;
                OnPropertyChanged(nameof(MaxMessageLength));
            }
        }

        [XmlElement]
        public bool MessagesAreDataPoints
        {
            get { return messagesAreDataPoints; }
            set
            {
                if (messagesAreDataPoints == value)
                {
                    return;
                }
                messagesAreDataPoints = value;
                OnPropertyChanged(nameof(MessagesAreDataPoints));
            }
        }

        [XmlElement]
        public bool MessagesAreBinary
        {
            get { return messagesAreBinary; }
            set
            {
                if (messagesAreBinary == value)
                {
                    return;
                }
                messagesAreBinary = value;
                OnPropertyChanged(nameof(MessagesAreBinary));
            }
        }

        [XmlElement]
        public bool MessagesAreText
        {
            get { return messagesAreText; }
            set
            {
                if (messagesAreText == value)
                {
                    return;
                }
                messagesAreText = value;
                OnPropertyChanged(nameof(MessagesAreText));
            }
        }

        [XmlElement]
        public bool IgnoreMessages
        {
            get { return ignoreMessages; }
            set
            {
                if (ignoreMessages == value)
                {
                    return;
                }
                ignoreMessages = value;
                OnPropertyChanged(nameof(IgnoreMessages));
            }
        }

        [XmlElement]
        public bool ClientIsAuthoritative
        {
            get { return clientIsAuthoritative; }
            set
            {
                if (clientIsAuthoritative == value)
                {
                    return;
                }
                clientIsAuthoritative = value;
                OnPropertyChanged(nameof(ClientIsAuthoritative));
            }
        }

        [XmlElement]
        public bool IsSparkplugEnabled
        {
            get { return isSparkplugEnabled; }
            set
            {
                if (isSparkplugEnabled == value)
                {
                    return;
                }
                isSparkplugEnabled = value;
                OnPropertyChanged(nameof(IsSparkplugEnabled));
            }
        }

        [XmlElement]
        public bool IsSparkplugPrimaryApplication
        {
            get { return isSparkplugPrimaryApplication; }
            set
            {
                if (isSparkplugPrimaryApplication == value)
                {
                    return;
                }
                isSparkplugPrimaryApplication = value;
                OnPropertyChanged(nameof(IsSparkplugPrimaryApplication));
            }
        }

        [XmlElement]
        public bool IsSparkplugNonPrimaryApplication
        {
            get { return isSparkplugNonPrimaryApplication; }
            set
            {
                if (isSparkplugNonPrimaryApplication == value)
                {
                    return;
                }
                isSparkplugNonPrimaryApplication = value;
                OnPropertyChanged(nameof(IsSparkplugNonPrimaryApplication));
            }
        }

        [XmlElement]
        public string SparkplugPrefix
        {
            get { return sparkplugPrefix; }
            set
            {
                if (String.Equals(sparkplugPrefix, value, StringComparison.Ordinal))
                {
                    return;
                }
                sparkplugPrefix = value;
                OnPropertyChanged(nameof(SparkplugPrefix));
            }
        }

        /// <summary>
        /// A value read from XML replaces the GUID the constructor generated.
        /// </summary>
        [XmlElement]
        public string SparkplugApplicationId
        {
            get { return sparkplugApplicationId; }
            set
            {
                if (String.Equals(sparkplugApplicationId, value, StringComparison.Ordinal))
                {
                    return;
                }
                sparkplugApplicationId = value;
                OnPropertyChanged(nameof(SparkplugApplicationId));
            }
        }

        [XmlElement]
        public bool SparkplugIsReadOnly
        {
            get { return sparkplugIsReadOnly; }
            set
            {
                if (sparkplugIsReadOnly == value)
                {
                    return;
                }
                sparkplugIsReadOnly = value;
                OnPropertyChanged(nameof(SparkplugIsReadOnly));
            }
        }

        [XmlElement]
        public bool SparkplugDetectOutOfOrder
        {
            get { return sparkplugDetectOutOfOrder; }
            set
            {
                if (sparkplugDetectOutOfOrder == value)
                {
                    return;
                }
                sparkplugDetectOutOfOrder = value;
                OnPropertyChanged(nameof(SparkplugDetectOutOfOrder));
            }
        }

        [XmlElement]
        public bool SparkplugDetectFailedWrites
        {
            get { return sparkplugDetectFailedWrites; }
            set
            {
                if (sparkplugDetectFailedWrites == value)
                {
                    return;
                }
                sparkplugDetectFailedWrites = value;
                OnPropertyChanged(nameof(SparkplugDetectFailedWrites));
            }
        }

        [XmlElement]
        public double SparkplugWriteTimeout
        {
            get { return sparkplugWriteTimeout; }
            set
            {
                // Because NaN never equals itself, assigning NaN raises PropertyChanged every
                // time, even when NaN is already stored.
                if (sparkplugWriteTimeout == value)
                {
                    return;
                }
                sparkplugWriteTimeout = value;
                OnPropertyChanged(nameof(SparkplugWriteTimeout));
            }
        }

        [XmlElement]
        public bool SparkplugSendBirthMessages
        {
            get { return sparkplugSendBirthMessages; }
            set
            {
                if (sparkplugSendBirthMessages == value)
                {
                    return;
                }
                sparkplugSendBirthMessages = value;
                OnPropertyChanged(nameof(SparkplugSendBirthMessages));
            }
        }

        [XmlElement]
        public bool UseAdvancedParser
        {
            get { return useAdvancedParser; }
            set
            {
                if (useAdvancedParser == value)
                {
                    return;
                }
                useAdvancedParser = value;
                OnPropertyChanged(nameof(UseAdvancedParser));
            }
        }

        /// <summary>
        /// This can be null, for example after CopyFrom from a source without one; Equals passes it
        /// to ContentEquals as it is.
        /// </summary>
        [XmlElement]
        public MqttAdvancedParserConfig AdvancedParser
        {
            get { return advancedParserConfiguration; }
            set
            {
                // As with NameProcessing, this is the static object.Equals, comparing by reference
                // first and then by the stored object's own Equals.
                if (Equals(advancedParserConfiguration, value))
                {
                    return;
                }
                advancedParserConfiguration = value;
                OnPropertyChanged(nameof(AdvancedParser));
            }
        }

        /// <summary>
        /// This is a runtime-only flag: it is not written to XML and not used by Equals or
        /// CopyFrom, so it keeps whatever value this instance was last given.
        /// </summary>
        [XmlIgnore]
        public bool IsLicensed
        {
            get { return isLicensed; }
            set
            {
                if (isLicensed == value)
                {
                    return;
                }
                isLicensed = value;
                OnPropertyChanged(nameof(IsLicensed));
            }
        }

        /// <summary>
        /// The backing field sits here, next to its property; the constructor fills it before
        /// building MessageParser.
        /// </summary>
        private MqttParserConfig _ParserConfiguration;

        [XmlElement]
        public MqttParserConfig ParserConfiguration
        {
            get { return _ParserConfiguration; }
            set
            {
                if (Equals(_ParserConfiguration, value))
                {
                    return;
                }
                _ParserConfiguration = value;
                OnPropertyChanged(nameof(ParserConfiguration));
            }
        }

        private MqttMessageParser messageParser;
        /// <summary>
        /// Not serialized, and the private setter means only the constructor and Dispose assign it.
        /// CopyFrom and replacing ParserConfiguration or NameProcessing leave the existing parser
        /// in place.
        /// </summary>
        [XmlIgnore]
        public MqttMessageParser MessageParser
        {
            get
            {
                return messageParser;
            }
            private set
            {
                if(Equals(messageParser, value))
                {
                    return;
                }
                messageParser = value;
                OnPropertyChanged(nameof(MessageParser));
            }
        }

        /// <summary>
        /// Disposes the parser, then clears it through the setter, which raises PropertyChanged for
        /// MessageParser once. A second call finds null: the ?. skips Dispose and the setter
        /// returns early, so repeated calls do nothing. Nothing in this class recreates the parser
        /// afterwards, and the nested configs are not disposed.
        /// </summary>
        public void Dispose()
        {
            messageParser?.Dispose();
            MessageParser = null;
        }

        /// <summary>
        /// This is public and virtual, so a derived class can change how notifications are
        /// delivered, and outside code can raise the event for any name.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means a handler removed on another thread
            // between the null check and the call cannot turn the invocation into a call on null.
            var h = PropertyChanged;
            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
