/*
 * Stores five independent text settings as a mutable model whose setters raise PropertyChanged
 * only when the new string differs from the stored one by ordinal comparison. Values enter through
 * the constructors, the setters or CopyFrom, and every route passes through the same setters; Copy
 * pairs a fresh empty instance with CopyFrom. ToJson and ToString expose the current state, and
 * equality is decided by reference, not by content.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// Because the class carries [DataContract], Newtonsoft's serializer, like
    /// DataContractSerializer, writes only the [DataMember] properties under their Name values, and
    /// EmitDefaultValue = false makes it omit any that are null.
    /// </summary>
    [DataContract]
    public class MqttParserConfig : IEquatable<MqttParserConfig>, IValidatableObject, INotifyPropertyChanged {
        /// <summary>
        /// All five fields start null; no default text is supplied, so readers see null until a
        /// value is assigned.
        /// </summary>
        private string _httpHeaders;
        private string _messageHeaderFormat;
        private string _messagePointFormat;
        private string _messagePointSeparator;
        private string _messageTrailerFormat;

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttParserConfig" /> class.
        /// </summary>
        /// <param name="HttpHeaders">HttpHeaders.</param>
        /// <param name="MessageHeaderFormat">MessageHeaderFormat.</param>
        /// <param name="MessagePointFormat">MessagePointFormat.</param>
        /// <param name="MessagePointSeparator">MessagePointSeparator.</param>
        /// <param name="MessageTrailerFormat">MessageTrailerFormat.</param>
        public MqttParserConfig(string HttpHeaders = default(string), string MessageHeaderFormat = default(string), string MessagePointFormat = default(string), string MessagePointSeparator = default(string), string MessageTrailerFormat = default(string)) {
            // Each argument goes through its setter, but no handler is attached during
            // construction, so no notification is observed and omitted arguments remain null.
            this.HttpHeaders = HttpHeaders;
            this.MessageHeaderFormat = MessageHeaderFormat;
            this.MessagePointFormat = MessagePointFormat;
            this.MessagePointSeparator = MessagePointSeparator;
            this.MessageTrailerFormat = MessageTrailerFormat;
        }

        /// <summary>
        /// Leaves every field null, which is the starting state Copy needs before CopyFrom
        /// overwrites it.
        /// </summary>
        public MqttParserConfig() {
        }


        /// <summary>
        /// Gets or Sets HttpHeaders
        /// </summary>
        [DataMember(Name = "HttpHeaders", EmitDefaultValue = false)]
        public string HttpHeaders {
            get {
                return _httpHeaders;
            }
            set {
                // A change from null to an empty string counts as a change, as does a case-only
                // change such as "x" to "X"; assigning the identical string raises nothing.
                if (!string.Equals(_httpHeaders, value, StringComparison.Ordinal)) {
                    _httpHeaders = value;
                    OnPropertyChanged("HttpHeaders");
                }
            }
        }


        /// <summary>
        /// Gets or Sets MessageHeaderFormat
        /// </summary>
        [DataMember(Name = "MessageHeaderFormat", EmitDefaultValue = false)]
        public string MessageHeaderFormat {
            get {
                return _messageHeaderFormat;
            }
            set {
                if (!string.Equals(_messageHeaderFormat, value, StringComparison.Ordinal)) {
                    _messageHeaderFormat = value;
                    OnPropertyChanged("MessageHeaderFormat");
                }
            }
        }


        /// <summary>
        /// Gets or Sets MessagePointFormat
        /// </summary>
        [DataMember(Name = "MessagePointFormat", EmitDefaultValue = false)]
        public string MessagePointFormat {
            get {
                return _messagePointFormat;
            }
            set {
                if (!string.Equals(_messagePointFormat, value, StringComparison.Ordinal)) {
                    _messagePointFormat = value;
                    OnPropertyChanged("MessagePointFormat");
                }
            }
        }


        /// <summary>
        /// Gets or Sets MessagePointSeparator
        /// </summary>
        [DataMember(Name = "MessagePointSeparator", EmitDefaultValue = false)]
        public string MessagePointSeparator {
            get {
                return _messagePointSeparator;
            }
            set {
                // The separator follows the same rule as the other strings, so a whitespace-only
                // value such as " " is stored and compared as is, with no trimming.
                if (!string.Equals(_messagePointSeparator, value, StringComparison.Ordinal)) {
                    _messagePointSeparator = value;
                    OnPropertyChanged("MessagePointSeparator");
                }
            }
        }


        /// <summary>
        /// Gets or Sets MessageTrailerFormat
        /// </summary>
        [DataMember(Name = "MessageTrailerFormat", EmitDefaultValue = false)]
        public string MessageTrailerFormat {
            get {
                return _messageTrailerFormat;
            }
            set {
                if (!string.Equals(_messageTrailerFormat, value, StringComparison.Ordinal)) {
                    _messageTrailerFormat = value;
                    OnPropertyChanged("MessageTrailerFormat");
                }
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append("class MqttParserConfig {\n");
            // StringBuilder appends nothing for a null string, so an unset property prints as its
            // label followed directly by the newline.
            sb.Append("  HttpHeaders: ").Append(HttpHeaders).Append("\n");
            sb.Append("  MessageHeaderFormat: ").Append(MessageHeaderFormat).Append("\n");
            sb.Append("  MessagePointFormat: ").Append(MessagePointFormat).Append("\n");
            sb.Append("  MessagePointSeparator: ").Append(MessagePointSeparator).Append("\n");
            sb.Append("  MessageTrailerFormat: ").Append(MessageTrailerFormat).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            // Indented formatting spreads the output over several lines; the key names come from
            // the DataMember Name values, not from the backing field names.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            return this.Equals(obj as MqttParserConfig);
        }

        /// <summary>
        /// Returns true if MqttParserConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttParserConfig to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttParserConfig other) {
            // Any argument that is null, or not an MqttParserConfig when called through the object
            // overload, yields false; otherwise object.Equals compares references, so two
            // instances holding the same five strings are unequal unless they are the same object.
            if (other == null)
                return false;

            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Returns the object hash, which matches the reference-based Equals and stays the same
            // when any string property is reassigned.
            return base.GetHashCode();;
        }
        /// <summary>
        /// Returns null unchanged, and returns primitives, enums and strings unchanged because they
        /// need no deep copy; other values would be copied by a dynamically bound Copy call, which
        /// throws at runtime when the type lacks one. All five properties are strings, so each
        /// value is returned as is.
        /// </summary>
        private T CopyProperty<T>(T other) {
            if (other == null)
                return other;
            Type type = other.GetType();
            var notNullableType = Nullable.GetUnderlyingType(type);
            if (notNullableType != null)
                type = notNullableType;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;
            return (T) ((dynamic) other).Copy();
        }
        /// <summary>
        /// Each line runs a setter, so one PropertyChanged event fires for each property whose text
        /// differs from the source, in declaration order; a null other throws on the first line.
        /// </summary>
        public virtual void CopyFrom(MqttParserConfig other) {
            this.HttpHeaders = CopyProperty(other.HttpHeaders);
            this.MessageHeaderFormat = CopyProperty(other.MessageHeaderFormat);
            this.MessagePointFormat = CopyProperty(other.MessagePointFormat);
            this.MessagePointSeparator = CopyProperty(other.MessagePointSeparator);
            this.MessageTrailerFormat = CopyProperty(other.MessageTrailerFormat);
        }
        /// <summary>
        /// The new instance shares the string values but none of this instance's PropertyChanged
        /// subscribers, and it does not compare equal to this instance.
        /// </summary>
        public virtual MqttParserConfig Copy() {
            var ret = new MqttParserConfig();
            ret.CopyFrom(this);
            return ret;
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName) {
            // Reading the event into a local before the null check prevents a race where the last
            // handler unsubscribes on another thread; because the method is virtual, a subclass
            // can intercept every notification.
            var evt = PropertyChanged;
            if (evt != null) {
                evt(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            yield break;
        }
    }
}
