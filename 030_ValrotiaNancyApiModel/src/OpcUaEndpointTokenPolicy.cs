using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Describes user token policy supported for an endpoint.
    /// </summary>
    [DataContract]
    public class OpcUaEndpointTokenPolicy : System.IEquatable<OpcUaEndpointTokenPolicy>, System.ComponentModel.DataAnnotations.IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// With EmitDefaultValue=false, a null Name or IsEnabled is left out of serialized output.
        /// Json.NET honours these DataMember settings, so ToJson omits them too.
        /// </summary>
        private string name;
        private bool? isEnabled;
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaEndpointTokenPolicy" /> class.
        /// </summary>
        public OpcUaEndpointTokenPolicy()
        {
            // empty constructor
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaEndpointTokenPolicy" /> class.
        /// </summary>
        /// <param name="Name">Name.</param>
        /// <param name="IsEnabled">IsEnabled.</param>
        public OpcUaEndpointTokenPolicy(string Name = default(string), bool? IsEnabled = default(bool?))
        {
            // Values are assigned through the properties, so the change checks run. No handler is
            // attached yet, so no event is seen. A call with no arguments binds to the
            // parameterless constructor.
            this.Name = Name;
            this.IsEnabled = IsEnabled;
        }
        
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Ordinal comparison is case-sensitive, so a change of letter case alone still
                // raises PropertyChanged.
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }

                name = value;
                OnPropertyChanged("Name");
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
                // Two nulls count as equal, and null against true or false counts as a change.
                if (Nullable.Equals(isEnabled, value))
                {
                    return;
                }

                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OpcUaEndpointTokenPolicy {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null members are left out, following the EmitDefaultValue setting on each
            // DataMember.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as OpcUaEndpointTokenPolicy);
        }

        /// <summary>
        /// Returns true if OpcUaEndpointTokenPolicy instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaEndpointTokenPolicy to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaEndpointTokenPolicy other)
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
        /// Null, primitives, enums and strings are returned unchanged. Any other type must expose a
        /// parameterless Copy() bound at run time through dynamic, or the call throws.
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
        public virtual void CopyFrom(OpcUaEndpointTokenPolicy other)
        {
            // other must not be null. Values go through the setters, so events fire only for
            // values that differ.
            this.Name = CopyProperty(other.Name);
            this.IsEnabled = CopyProperty(other.IsEnabled);
        }
        
        /// <summary>
        /// Creates a new object as a copy of this instance.
        /// </summary>
        /// <returns>The created copy.</returns>
        public virtual OpcUaEndpointTokenPolicy Copy()
        {
            // The copy starts with no PropertyChanged subscribers.
            var copy = new OpcUaEndpointTokenPolicy();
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
            // The delegate is read once into a local, so a handler removed on another thread after
            // the check cannot cause a null dereference. Handlers run synchronously.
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
