using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Plugin_Mqtt
{
    /// <summary>
    /// The plain message format of a connection: a header, one format per point (with
    /// placeholders such as {value} or {quality}), the separator between points and a trailer.
    /// The member paths say where each placeholder sits in the JSON form of the format; a parser
    /// fills them from the formats and reads incoming messages by them.
    /// </summary>
    [XmlRoot(ElementName = "ParserConfiguration")]
    public class MqttParserConfig : INotifyPropertyChanged, IEquatable<MqttParserConfig>
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised when the header, point format, separator or trailer changes.
        /// </summary>
        public event EventHandler MessageCreationFormatChanged;

        private string _httpHeaders = "";
        private string _messageHeaderFormat = "";
        private string _messagePointFormat = "{ \"Value\": {value}, \"Quality\": {quality}, \"Timestamp\": {jsontimestamp}, \"SenderId\": {sender} }";
        private string _messagePointSeparator = "";
        private string _messageTrailerFormat = "";

        [XmlElement]
        public string HttpHeaders { get => _httpHeaders; set { if (string.Equals(_httpHeaders, value)) { return; } _httpHeaders = value ?? ""; OnPropertyChanged("HttpHeaders"); } }

        [XmlElement]
        public string MessageHeaderFormat { get => _messageHeaderFormat; set { if (string.Equals(_messageHeaderFormat, value)) { return; } _messageHeaderFormat = value ?? ""; OnFormatChanged("MessageHeaderFormat"); } }

        [XmlElement]
        public string MessagePointFormat { get => _messagePointFormat; set { if (string.Equals(_messagePointFormat, value)) { return; } _messagePointFormat = value ?? ""; OnFormatChanged("MessagePointFormat"); } }

        [XmlElement]
        public string MessagePointSeparator { get => _messagePointSeparator; set { if (string.Equals(_messagePointSeparator, value)) { return; } _messagePointSeparator = value ?? ""; OnFormatChanged("MessagePointSeparator"); } }

        [XmlElement]
        public string MessageTrailerFormat { get => _messageTrailerFormat; set { if (string.Equals(_messageTrailerFormat, value)) { return; } _messageTrailerFormat = value ?? ""; OnFormatChanged("MessageTrailerFormat"); } }

        [XmlIgnore] public string TopicNameMember { get; set; } = "";
        [XmlIgnore] public string PointNameMember { get; set; } = "";
        [XmlIgnore] public string ValueMember { get; set; } = "";
        [XmlIgnore] public string QualityMember { get; set; } = "";
        [XmlIgnore] public string QualityNameMember { get; set; } = "";
        [XmlIgnore] public string UnixTimestampMember { get; set; } = "";
        [XmlIgnore] public string IsoTimestampMember { get; set; } = "";
        [XmlIgnore] public string JsonTimestampMember { get; set; } = "";
        [XmlIgnore] public string SenderIdMember { get; set; } = "";
        [XmlIgnore] public string ClientIdMember { get; set; } = "";

        /// <summary>
        /// Several points go into one message when there is a separator to put between them.
        /// </summary>
        [XmlIgnore]
        public bool AcceptsMultiplePoints => !string.IsNullOrEmpty(MessagePointSeparator);

        /// <summary>
        /// Fills the member paths from the parser's JSON form of the formats.
        /// </summary>
        public void UpdatePlaceholderMappings(MqttMessageParser parser)
        {
            parser.ExtractMemberMappingFromFormatString(parser.GetValidJson());
        }

        public MqttParserConfig Copy()
        {
            var copy = new MqttParserConfig();
            copy.CopyFrom(this);
            return copy;
        }

        public void CopyFrom(MqttParserConfig src)
        {
            HttpHeaders = src.HttpHeaders;
            MessageHeaderFormat = src.MessageHeaderFormat;
            MessagePointFormat = src.MessagePointFormat;
            MessagePointSeparator = src.MessagePointSeparator;
            MessageTrailerFormat = src.MessageTrailerFormat;
        }

        public bool Equals(MqttParserConfig other)
        {
            return other != null &&
                HttpHeaders == other.HttpHeaders &&
                MessageHeaderFormat == other.MessageHeaderFormat &&
                MessagePointFormat == other.MessagePointFormat &&
                MessagePointSeparator == other.MessagePointSeparator &&
                MessageTrailerFormat == other.MessageTrailerFormat;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MqttParserConfig);
        }

        public override int GetHashCode()
        {
            return (MessageHeaderFormat + MessagePointFormat + MessagePointSeparator + MessageTrailerFormat).GetHashCode();
        }

        private void OnFormatChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
            MessageCreationFormatChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
