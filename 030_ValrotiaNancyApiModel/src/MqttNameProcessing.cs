/*
 * Holds four three-state flags and one string as a mutable model that raises PropertyChanged only
 * when a setter stores a value different from the current one. The constructors, CopyFrom and Copy
 * all write through those setters, and Copy starts from an empty instance that CopyFrom then
 * fills. ToString and ToJson render the current state, while Equals and GetHashCode compare by
 * reference rather than by the stored values.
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
    [DataContract]
    public class MqttNameProcessing : IEquatable<MqttNameProcessing>, IValidatableObject, INotifyPropertyChanged {
        /// <summary>
        /// The flags are bool? rather than bool, so null means unset and stays distinct from false;
        /// with EmitDefaultValue = false on the properties, a null flag is left out of DataContract
        /// output.
        /// </summary>
        private bool? _usePrefixDomain;
        private string _prefixDomain;
        private bool? _convertSlashToDot;
        private bool? _autoCreateHierarchy;
        private bool? _isServer;

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttNameProcessing" /> class.
        /// </summary>
        /// <param name="UsePrefixDomain">UsePrefixDomain.</param>
        /// <param name="PrefixDomain">PrefixDomain.</param>
        /// <param name="ConvertSlashToDot">ConvertSlashToDot.</param>
        /// <param name="AutoCreateHierarchy">AutoCreateHierarchy.</param>
        /// <param name="IsServer">IsServer.</param>
        public MqttNameProcessing(bool? UsePrefixDomain = default(bool?), string PrefixDomain = default(string), bool? ConvertSlashToDot = default(bool?), bool? AutoCreateHierarchy = default(bool?), bool? IsServer = default(bool?)) {
            // Assignments run through the setters, but nothing can have subscribed yet, so
            // construction raises no visible event; omitted arguments stay null.
            this.UsePrefixDomain = UsePrefixDomain;
            this.PrefixDomain = PrefixDomain;
            this.ConvertSlashToDot = ConvertSlashToDot;
            this.AutoCreateHierarchy = AutoCreateHierarchy;
            this.IsServer = IsServer;
        }

        public MqttNameProcessing() {
        }


        /// <summary>
        /// Gets or Sets UsePrefixDomain
        /// </summary>
        [DataMember(Name = "UsePrefixDomain", EmitDefaultValue = false)]
        public bool? UsePrefixDomain {
            get {
                return _usePrefixDomain;
            }
            set {
                // Nullable.Equals counts two nulls as equal and null as different from false, so
                // setting an unset flag to false stores it and raises the event, while setting the
                // same value twice raises it only once.
                if (!System.Nullable.Equals<bool>(_usePrefixDomain, value)) {
                    _usePrefixDomain = value;
                    OnPropertyChanged("UsePrefixDomain");
                }
            }
        }


        /// <summary>
        /// Gets or Sets PrefixDomain
        /// </summary>
        [DataMember(Name = "PrefixDomain", EmitDefaultValue = false)]
        public string PrefixDomain {
            get {
                return _prefixDomain;
            }
            set {
                // Ordinal comparison matches code points exactly, so "a" to "A" counts as a
                // change, and so does null to an empty string.
                if (!string.Equals(_prefixDomain, value, StringComparison.Ordinal)) {
                    _prefixDomain = value;
                    OnPropertyChanged("PrefixDomain");
                }
            }
        }


        /// <summary>
        /// Gets or Sets ConvertSlashToDot
        /// </summary>
        [DataMember(Name = "ConvertSlashToDot", EmitDefaultValue = false)]
        public bool? ConvertSlashToDot {
            get {
                return _convertSlashToDot;
            }
            set {
                if (!System.Nullable.Equals<bool>(_convertSlashToDot, value)) {
                    _convertSlashToDot = value;
                    OnPropertyChanged("ConvertSlashToDot");
                }
            }
        }


        /// <summary>
        /// Gets or Sets AutoCreateHierarchy
        /// </summary>
        [DataMember(Name = "AutoCreateHierarchy", EmitDefaultValue = false)]
        public bool? AutoCreateHierarchy {
            get {
                return _autoCreateHierarchy;
            }
            set {
                if (!System.Nullable.Equals<bool>(_autoCreateHierarchy, value)) {
                    _autoCreateHierarchy = value;
                    OnPropertyChanged("AutoCreateHierarchy");
                }
            }
        }


        /// <summary>
        /// Gets or Sets IsServer
        /// </summary>
        [DataMember(Name = "IsServer", EmitDefaultValue = false)]
        public bool? IsServer {
            get {
                return _isServer;
            }
            set {
                if (!System.Nullable.Equals<bool>(_isServer, value)) {
                    _isServer = value;
                    OnPropertyChanged("IsServer");
                }
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append("class MqttNameProcessing {\n");
            // The bool? is boxed and appended as object, so true renders as "True" and null as
            // nothing, giving "  UsePrefixDomain: " followed by the newline for an unset flag.
            sb.Append("  UsePrefixDomain: ").Append(UsePrefixDomain).Append("\n");
            sb.Append("  PrefixDomain: ").Append(PrefixDomain).Append("\n");
            sb.Append("  ConvertSlashToDot: ").Append(ConvertSlashToDot).Append("\n");
            sb.Append("  AutoCreateHierarchy: ").Append(AutoCreateHierarchy).Append("\n");
            sb.Append("  IsServer: ").Append(IsServer).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            return this.Equals(obj as MqttNameProcessing);
        }

        /// <summary>
        /// Returns true if MqttNameProcessing instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttNameProcessing to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttNameProcessing other) {
            // The object overload passes null for any argument that is not an MqttNameProcessing,
            // so those return false; otherwise object.Equals decides by reference, so two separate
            // instances with identical settings are not equal.
            if (other == null)
                return false;

            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Uses the object hash to stay consistent with the reference-based Equals, so the hash
            // does not change when properties are set.
            return base.GetHashCode();;
        }
        /// <summary>
        /// Null is returned as is, and primitives, enums and strings are returned unchanged because
        /// they need no deep copy; any other value is copied by calling its Copy method through
        /// dynamic dispatch, which throws at runtime if the type has none. Every property here is
        /// bool? or string, so each value takes the unchanged path.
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
        /// Each assignment runs a setter, so this instance raises PropertyChanged once for every
        /// property whose value differs from the source; a null other throws NullReferenceException
        /// on the first read.
        /// </summary>
        public virtual void CopyFrom(MqttNameProcessing other) {
            this.UsePrefixDomain = CopyProperty(other.UsePrefixDomain);
            this.PrefixDomain = CopyProperty(other.PrefixDomain);
            this.ConvertSlashToDot = CopyProperty(other.ConvertSlashToDot);
            this.AutoCreateHierarchy = CopyProperty(other.AutoCreateHierarchy);
            this.IsServer = CopyProperty(other.IsServer);
        }
        /// <summary>
        /// The result holds equal values but has no PropertyChanged subscribers, and because Equals
        /// is by reference it does not equal this instance.
        /// </summary>
        public virtual MqttNameProcessing Copy() {
            var ret = new MqttNameProcessing();
            ret.CopyFrom(this);
            return ret;
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName) {
            // Reading the event into a local before the null check means a handler removed on
            // another thread between the check and the call cannot cause a null invocation.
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
