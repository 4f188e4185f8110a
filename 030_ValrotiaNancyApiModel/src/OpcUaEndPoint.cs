using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Describes a server endpoint.
    /// </summary>
    [DataContract]
    public class OpcUaEndPoint : System.IEquatable<OpcUaEndPoint>, System.ComponentModel.DataAnnotations.IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// With EmitDefaultValue=false, a null member is left out of serialized output, and
        /// ProtocolType is left out when it holds its enum default. Json.NET honours these
        /// DataMember settings, so ToJson follows the same rule.
        /// </summary>
        private OpcUaProtocolType protocolType;
        private int? port;
        private bool? isEnabled;
        private string _encoding;
        private ObservableCollection<OpcUaEndpointSecurityPolicy> securityPolicies;
        private ObservableCollection<OpcUaEndpointTokenPolicy> userTokenPolicies;
        private int? securityPolicy;
        private int? userTokenType;
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaEndPoint" /> class.
        /// </summary>
        public OpcUaEndPoint()
        {
            // empty constructor
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaEndPoint" /> class.
        /// </summary>
        /// <param name="ProtocolType">ProtocolType.</param>
        /// <param name="Port">Port.</param>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="Encoding">Encoding.</param>
        /// <param name="SecurityPolicies">SecurityPolicies.</param>
        /// <param name="UserTokenPolicies">UserTokenPolicies.</param>
        /// <param name="SecurityPolicy">SecurityPolicy.</param>
        /// <param name="UserTokenType">UserTokenType.</param>
        public OpcUaEndPoint(OpcUaProtocolType ProtocolType = default(OpcUaProtocolType), int? Port = default(int?), bool? IsEnabled = default(bool?), string Encoding = default(string), ObservableCollection<OpcUaEndpointSecurityPolicy> SecurityPolicies = default(ObservableCollection<OpcUaEndpointSecurityPolicy>), ObservableCollection<OpcUaEndpointTokenPolicy> UserTokenPolicies = default(ObservableCollection<OpcUaEndpointTokenPolicy>), int? SecurityPolicy = default(int?), int? UserTokenType = default(int?))
        {
            // Values are assigned through the properties, so the same change checks run. No
            // handler can be attached yet, so no event is seen. new OpcUaEndPoint() with no
            // arguments binds to the parameterless constructor, not this one.
            this.ProtocolType = ProtocolType;
            this.Port = Port;
            this.IsEnabled = IsEnabled;
            this.Encoding = Encoding;
            this.SecurityPolicies = SecurityPolicies;
            this.UserTokenPolicies = UserTokenPolicies;
            this.SecurityPolicy = SecurityPolicy;
            this.UserTokenType = UserTokenType;
        }
        
        /// <summary>
        /// Gets or Sets ProtocolType
        /// </summary>
        [DataMember(Name="ProtocolType", EmitDefaultValue=false)]
        public OpcUaProtocolType ProtocolType
        {
            get
            {
                return protocolType;
            }

            set
            {
                // Setting the same enum value again raises nothing.
                if (protocolType == value)
                {
                    return;
                }

                protocolType = value;
                OnPropertyChanged("ProtocolType");
            }
        }
        
        /// <summary>
        /// Gets or Sets Port
        /// </summary>
        [DataMember(Name="Port", EmitDefaultValue=false)]
        public int? Port
        {
            get
            {
                return port;
            }

            set
            {
                // Nullable.Equals treats two nulls as equal and null against a value as different,
                // so only a real change raises PropertyChanged.
                if (Nullable.Equals(port, value))
                {
                    return;
                }

                port = value;
                OnPropertyChanged("Port");
            }
        }
        
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                if (Nullable.Equals(isEnabled, value))
                {
                    return;
                }

                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        
        /// <summary>
        /// Gets or Sets Encoding
        /// </summary>
        [DataMember(Name="Encoding", EmitDefaultValue=false)]
        public string Encoding
        {
            get
            {
                return _encoding;
            }

            set
            {
                // Ordinal comparison is case-sensitive: changing "utf8" to "UTF8" counts as a
                // change and raises the event.
                if (string.Equals(_encoding, value, StringComparison.Ordinal))
                {
                    return;
                }

                _encoding = value;
                OnPropertyChanged("Encoding");
            }
        }
        
        /// <summary>
        /// Gets or Sets SecurityPolicies
        /// </summary>
        [DataMember(Name="SecurityPolicies", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaEndpointSecurityPolicy> SecurityPolicies
        {
            get
            {
                return securityPolicies;
            }

            set
            {
                // ObservableCollection does not override Equals, so this is a reference check.
                // Assigning a different collection with the same items still raises the event.
                // Changes made inside the collection raise nothing on this object.
                if (object.Equals(securityPolicies, value))
                {
                    return;
                }

                securityPolicies = value;
                OnPropertyChanged("SecurityPolicies");
            }
        }
        
        /// <summary>
        /// Gets or Sets UserTokenPolicies
        /// </summary>
        [DataMember(Name="UserTokenPolicies", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaEndpointTokenPolicy> UserTokenPolicies
        {
            get
            {
                return userTokenPolicies;
            }

            set
            {
                // Reference check as for SecurityPolicies; item changes inside the collection are
                // not reported here.
                if (object.Equals(userTokenPolicies, value))
                {
                    return;
                }

                userTokenPolicies = value;
                OnPropertyChanged("UserTokenPolicies");
            }
        }
        
        /// <summary>
        /// The Id of the policy used when it is a Session endpoint.
        /// </summary>
        /// <value>The Id of the policy used when it is a Session endpoint.</value>
        [DataMember(Name="SecurityPolicy", EmitDefaultValue=false)]
        public int? SecurityPolicy
        {
            get
            {
                return securityPolicy;
            }

            set
            {
                if (Nullable.Equals(securityPolicy, value))
                {
                    return;
                }

                securityPolicy = value;
                OnPropertyChanged("SecurityPolicy");
            }
        }
        
        /// <summary>
        /// The user token type allowed by the endpoint when it is a Session endpoint.
        /// </summary>
        /// <value>The user token type allowed by the endpoint when it is a Session endpoint.</value>
        [DataMember(Name="UserTokenType", EmitDefaultValue=false)]
        public int? UserTokenType
        {
            get
            {
                return userTokenType;
            }

            set
            {
                if (Nullable.Equals(userTokenType, value))
                {
                    return;
                }

                userTokenType = value;
                OnPropertyChanged("UserTokenType");
            }
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OpcUaEndPoint {\n");
            sb.Append("  ProtocolType: ").Append(ProtocolType).Append("\n");
            sb.Append("  Port: ").Append(Port).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  Encoding: ").Append(Encoding).Append("\n");
            sb.Append("  SecurityPolicies: ").Append(SecurityPolicies).Append("\n");
            sb.Append("  UserTokenPolicies: ").Append(UserTokenPolicies).Append("\n");
            sb.Append("  SecurityPolicy: ").Append(SecurityPolicy).Append("\n");
            sb.Append("  UserTokenType: ").Append(UserTokenType).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Property names come from the DataMember names, and null members are omitted as
            // described at the fields.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as OpcUaEndPoint);
        }

        /// <summary>
        /// Returns true if OpcUaEndPoint instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaEndPoint to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaEndPoint other)
        {
            if (other == null)
            {
                return false;
            }

            return 
                base.Equals(other);
        }
        
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            var hashCode = 0;
            unchecked
            {
                hashCode = (hashCode * 59) + base.GetHashCode();
                return hashCode;
            }
        }
        
        /// <summary>
        /// Null, primitives, enums and strings are returned unchanged; strings are immutable, so
        /// sharing them is enough. Any other type must expose a parameterless Copy() bound at run
        /// time through dynamic, or the call throws.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
            {
                return other;
            }
            
            var t =   other.GetType();
            if (Nullable.GetUnderlyingType(t) != null)
            {
                t = Nullable.GetUnderlyingType(t);
            }
            
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return other;
            }
            else
            {
                return (T) ((dynamic) other).Copy(); 
            }
        }
        
        /// <summary>
        /// Updates this instance from the values of another.
        /// </summary>
        /// <param name="other">Another source to copy from.</param>
        public virtual void CopyFrom(OpcUaEndPoint other)
        {
            // other must not be null. Every value goes through its setter, so PropertyChanged
            // fires only for properties whose value actually differs.
            this.ProtocolType = CopyProperty(other.ProtocolType);
            this.Port = CopyProperty(other.Port);
            this.IsEnabled = CopyProperty(other.IsEnabled);
            this.Encoding = CopyProperty(other.Encoding);
            // The existing collection is reused rather than replaced, so handlers on its
            // CollectionChanged stay attached. Clear raises one reset, then each Add raises its
            // own event. If this side's list was null, a new one is created first, which raises
            // PropertyChanged for SecurityPolicies.
            var to_SecurityPolicies = this.SecurityPolicies ?? (this.SecurityPolicies = new ObservableCollection<OpcUaEndpointSecurityPolicy>());
            to_SecurityPolicies.Clear();
            // A null source list leaves this side with an empty collection, not null. So a copy of
            // an endpoint with no list serializes it as [] instead of leaving it out.
            if (other.SecurityPolicies != null)
            {
                foreach (var item in other.SecurityPolicies)
                {
                    // Each item is copied separately, so edits to the copy's policies never reach
                    // the source. A null item in the source list throws here.
                    to_SecurityPolicies.Add(item.Copy());
                }
            }
            // Same rule as for SecurityPolicies: the existing instance is kept, cleared and
            // refilled with item copies, and an empty collection results when the source has none.
            var to_UserTokenPolicies = this.UserTokenPolicies ?? (this.UserTokenPolicies = new ObservableCollection<OpcUaEndpointTokenPolicy>());
            to_UserTokenPolicies.Clear();
            if (other.UserTokenPolicies != null)
            {
                foreach (var item in other.UserTokenPolicies)
                {
                    to_UserTokenPolicies.Add(item.Copy());
                }
            }

            this.SecurityPolicy = CopyProperty(other.SecurityPolicy);
            this.UserTokenType = CopyProperty(other.UserTokenType);
        }
        
        /// <summary>
        /// Creates a new object as a copy of this instance.
        /// </summary>
        /// <returns>The created copy.</returns>
        public virtual OpcUaEndPoint Copy()
        {
            // The copy starts with no PropertyChanged subscribers, since handlers are never
            // carried over.
            var copy = new OpcUaEndPoint();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is read once into a local. A handler removed on another thread between
            // the null check and the call then cannot cause a null dereference. Handlers run
            // synchronously on the thread that set the property.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> System.ComponentModel.DataAnnotations.IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            yield break;
        }
    }
}
