using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Limits and flags model for sessions, subscriptions and node creation. Every field is
    /// nullable, so "not set" is distinct from false or 0, and unset fields are omitted from the
    /// serialized form. No rule ties an Enabled flag to its count. Each may be set alone.
    /// </summary>
    [DataContract]
    public class OpcUaServerCapabilities : IEquatable<OpcUaServerCapabilities>, IValidatableObject, INotifyPropertyChanged
    {
        private bool? _MaxSessionCountEnabled;
        private int? _MaxSessionCount;
        private bool? _MaxSubscriptionCountEnabled;
        private int? _MaxSubscriptionCount;
        private bool? _NotValidateTimeBetweenSystem;
        private bool? _AllowCreateNodes;

        /// <summary>
        /// Copy() relies on this constructor. It leaves every property null.
        /// </summary>
        public OpcUaServerCapabilities()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaServerCapabilities" /> class.
        /// </summary>
        /// <param name="MaxSessionCountEnabled">Indicates if the max session count is enabled.</param>
        /// <param name="MaxSessionCount">Specifies the session count limit..</param>
        /// <param name="MaxSubscriptionCountEnabled">Indicates if the max subscription count is enabled.</param>
        /// <param name="MaxSubscriptionCount">Specifies the subscription count limit..</param>
        /// <param name="NotValidateTimeBetweenSystem">Indicates if time is validated between client and server..</param>
        /// <param name="AllowCreateNodes">Indicates if node creation is enabled or disabled..</param>
        public OpcUaServerCapabilities(bool? MaxSessionCountEnabled  = null, int? MaxSessionCount  = null, bool? MaxSubscriptionCountEnabled  = null, int? MaxSubscriptionCount  = null, bool? NotValidateTimeBetweenSystem  = null, bool? AllowCreateNodes  = null)
        {
            // Assignments go through the setters. A new instance has no subscribers yet, so no
            // PropertyChanged handler runs here.
            this.MaxSessionCountEnabled = MaxSessionCountEnabled;
            this.MaxSessionCount = MaxSessionCount;
            this.MaxSubscriptionCountEnabled = MaxSubscriptionCountEnabled;
            this.MaxSubscriptionCount = MaxSubscriptionCount;
            this.NotValidateTimeBetweenSystem = NotValidateTimeBetweenSystem;
            this.AllowCreateNodes = AllowCreateNodes;
        }
        
        /// <summary>
        /// Indicates if the max session count is enabled
        /// </summary>
        /// <value>Indicates if the max session count is enabled</value>
        [DataMember(Name="MaxSessionCountEnabled", EmitDefaultValue=false)]
        public bool? MaxSessionCountEnabled
        {
            get { return _MaxSessionCountEnabled; }
            set 
            {
                // null, false and true are three distinct states. Going from null to false raises
                // the event, while setting false again does not.
                if(!Nullable<bool>.Equals(_MaxSessionCountEnabled, value))
                {
                    _MaxSessionCountEnabled = value;
                    OnPropertyChanged("MaxSessionCountEnabled");
                }
            }
        }
        
        /// <summary>
        /// Specifies the session count limit.
        /// </summary>
        /// <value>Specifies the session count limit.</value>
        [DataMember(Name="MaxSessionCount", EmitDefaultValue=false)]
        public int? MaxSessionCount
        {
            get { return _MaxSessionCount; }
            set 
            {
                // Any int is stored as given, including 0 or a negative number. Validate adds no
                // range check.
                if(!Nullable<int>.Equals(_MaxSessionCount, value))
                {
                    _MaxSessionCount = value;
                    OnPropertyChanged("MaxSessionCount");
                }
            }
        }
        
        /// <summary>
        /// Indicates if the max subscription count is enabled
        /// </summary>
        /// <value>Indicates if the max subscription count is enabled</value>
        [DataMember(Name="MaxSubscriptionCountEnabled", EmitDefaultValue=false)]
        public bool? MaxSubscriptionCountEnabled
        {
            get { return _MaxSubscriptionCountEnabled; }
            set 
            {
                if(!Nullable<bool>.Equals(_MaxSubscriptionCountEnabled, value))
                {
                    _MaxSubscriptionCountEnabled = value;
                    OnPropertyChanged("MaxSubscriptionCountEnabled");
                }
            }
        }
        
        /// <summary>
        /// Specifies the subscription count limit.
        /// </summary>
        /// <value>Specifies the subscription count limit.</value>
        [DataMember(Name="MaxSubscriptionCount", EmitDefaultValue=false)]
        public int? MaxSubscriptionCount
        {
            get { return _MaxSubscriptionCount; }
            set 
            {
                // Any int is stored as given, including 0 or a negative number. The event fires
                // only when the value actually differs, for example 10 to 20.
                if(!Nullable<int>.Equals(_MaxSubscriptionCount, value))
                {
                    _MaxSubscriptionCount = value;
                    OnPropertyChanged("MaxSubscriptionCount");
                }
            }
        }
        
        /// <summary>
        /// Indicates if time is validated between client and server.
        /// </summary>
        /// <value>Indicates if time is validated between client and server.</value>
        [DataMember(Name="NotValidateTimeBetweenSystem", EmitDefaultValue=false)]
        public bool? NotValidateTimeBetweenSystem
        {
            get { return _NotValidateTimeBetweenSystem; }
            set 
            {
                // The stored value is taken exactly as given. Null is kept apart from false, and
                // only false or true is written to JSON.
                if(!Nullable<bool>.Equals(_NotValidateTimeBetweenSystem, value))
                {
                    _NotValidateTimeBetweenSystem = value;
                    OnPropertyChanged("NotValidateTimeBetweenSystem");
                }
            }
        }
        
        /// <summary>
        /// Indicates if node creation is enabled or disabled.
        /// </summary>
        /// <value>Indicates if node creation is enabled or disabled.</value>
        [DataMember(Name="AllowCreateNodes", EmitDefaultValue=false)]
        public bool? AllowCreateNodes
        {
            get { return _AllowCreateNodes; }
            set 
            {
                if(!Nullable<bool>.Equals(_AllowCreateNodes, value))
                {
                    _AllowCreateNodes = value;
                    OnPropertyChanged("AllowCreateNodes");
                }
            }
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OpcUaServerCapabilities {\n");
            // A null bool? or int? appends nothing, so an unset field shows as an empty value
            // after the colon.
            sb.Append("  MaxSessionCountEnabled: ").Append(MaxSessionCountEnabled).Append("\n");
            sb.Append("  MaxSessionCount: ").Append(MaxSessionCount).Append("\n");
            sb.Append("  MaxSubscriptionCountEnabled: ").Append(MaxSubscriptionCountEnabled).Append("\n");
            sb.Append("  MaxSubscriptionCount: ").Append(MaxSubscriptionCount).Append("\n");
            sb.Append("  NotValidateTimeBetweenSystem: ").Append(NotValidateTimeBetweenSystem).Append("\n");
            sb.Append("  AllowCreateNodes: ").Append(AllowCreateNodes).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // With EmitDefaultValue=false, null properties are left out of the JSON. For example,
            // an instance with only MaxSessionCount = 5 serializes to a single field.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as OpcUaServerCapabilities);
        }

        /// <summary>
        /// Returns true if OpcUaServerCapabilities instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaServerCapabilities to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaServerCapabilities other)
        {
            if (other == null)
              return false;

            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Copy property value, rather than copying the object reference.
        /// </summary>
        /// <param name="other">Object that property value will be copied from</param>
        /// <returns>T</returns>
        private T CopyProperty<T>(T other)
        {
            // Null is returned unchanged, so an unset source property stays unset in the target.
            if (other == null)
                return other;
            
            var type = other.GetType();
            var nullableType = Nullable.GetUnderlyingType(type);
            
            // if object is nullable...
            if (nullableType != null)
                type = nullableType;

            // primitive types are completely copied
            if(type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            // otherwise, recursively copy property value using its own copy function
            return (T)((dynamic)other).Copy();
         }

        /// <summary>
        /// Update the personal fields, those not contained in the validation Attributes, from the given object.
        /// </summary>
        /// <param name="other">Source object to copy from.</param>
        public virtual void CopyFrom(OpcUaServerCapabilities other)
        {
            // A null argument throws NullReferenceException on the first access. Each assignment
            // goes through a setter, so subscribers on this instance get one event per property
            // whose value changes, in the order listed.
            this.MaxSessionCountEnabled = CopyProperty(other.MaxSessionCountEnabled);
            this.MaxSessionCount = CopyProperty(other.MaxSessionCount);
            this.MaxSubscriptionCountEnabled = CopyProperty(other.MaxSubscriptionCountEnabled);
            this.MaxSubscriptionCount = CopyProperty(other.MaxSubscriptionCount);
            this.NotValidateTimeBetweenSystem = CopyProperty(other.NotValidateTimeBetweenSystem);
            this.AllowCreateNodes = CopyProperty(other.AllowCreateNodes);
        }

        public virtual OpcUaServerCapabilities Copy()
        {
            // The new instance starts all-null and has no subscribers, so copying raises no
            // visible events.
            var copy = new OpcUaServerCapabilities();
            copy.CopyFrom(this);
            return copy;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read once into a local so that an unsubscribe between the null check
            // and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IValidatableObject

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields no results, so any instance passes IValidatableObject validation
            // whatever its counts or flags.
            yield break;
        }

        #endregion
    }
}
