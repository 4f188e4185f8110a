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
    /// One e-mail action with its Enabled flag, EmailSpec, Condition and EventTrigger. Only
    /// DataMember properties reach the JSON, and null ones are left out.
    /// </summary>
    [DataContract]
    public class EmailAction : IEquatable<EmailAction>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    { 
        public EmailAction() { }
            
        /// <summary>
        /// The parameters share the property names, so "this." is what picks the property. Nested
        /// objects are stored as given, not copied, so later changes to them show through here.
        /// </summary>
        public EmailAction(bool? Enabled = default(bool?), EmailSpec EmailSpec = null, Condition Condition = null, EventTrigger EventTrigger = null)
        {
            this.Enabled = Enabled;
            this.EmailSpec = EmailSpec;
            this.Condition = Condition;
            this.EventTrigger = EventTrigger;
        }

        /// <summary>
        /// Quick summary of Enabled
        /// </summary>
        /// <value>Quick summary of Enabled</value>
        [DataMember(Name="Enabled", EmitDefaultValue=false)]
        public bool? Enabled
        {
            get { return _Enabled; }
            set 
            {
                // Lifted comparison: null equals null but differs from false, so going from null
                // to false raises a change.
                if(_Enabled != value)
                {
                    _Enabled = value;
                    this.OnPropertyChanged("Enabled");
                }
            }
        }
        private bool? _Enabled;

        /// <summary>
        /// Quick summary of EmailSpec
        /// </summary>
        /// <value>Quick summary of EmailSpec</value>
        [DataMember(Name="EmailSpec", EmitDefaultValue=false)]
        public EmailSpec EmailSpec
        {
            get { return _EmailSpec; }
            set 
            {
                // object.Equals handles null on either side and otherwise calls the type's own
                // Equals, so whether assigning an equal-looking replacement raises a change
                // depends on EmailSpec.
                if(!object.Equals(_EmailSpec, value))
                {
                    _EmailSpec = value;
                    this.OnPropertyChanged("EmailSpec");
                }
            }
        }
        private EmailSpec _EmailSpec;

        /// <summary>
        /// Quick summary of Condition
        /// </summary>
        /// <value>Quick summary of Condition</value>
        [DataMember(Name="Condition", EmitDefaultValue=false)]
        public Condition Condition
        {
            get { return _Condition; }
            set 
            {
                if(!object.Equals(_Condition, value))
                {
                    _Condition = value;
                    this.OnPropertyChanged("Condition");
                }
            }
        }
        private Condition _Condition;

        /// <summary>
        /// Quick summary of EventTrigger
        /// </summary>
        /// <value>Quick summary of EventTrigger</value>
        [DataMember(Name="EventTrigger", EmitDefaultValue=false)]
        public EventTrigger EventTrigger
        {
            get { return _EventTrigger; }
            set 
            {
                if(!object.Equals(_EventTrigger, value))
                {
                    _EventTrigger = value;
                    this.OnPropertyChanged("EventTrigger");
                }
            }
        }
        private EventTrigger _EventTrigger;

  
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class EmailAction {\n");
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            // A null nested object appends nothing; any other prints through its own ToString.
            sb.Append("  EmailSpec: ").Append(EmailSpec).Append("\n");
            sb.Append("  Condition: ").Append(Condition).Append("\n");
            sb.Append("  EventTrigger: ").Append(EventTrigger).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as EmailAction);
        }

        /// <summary>
        /// Returns true if EmailAction instances are equal
        /// </summary>
        /// <param name="other">Instance of EmailAction to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(EmailAction other)
        {
            // Apart from the null check this is reference equality, which keeps it consistent with
            // the base GetHashCode.
            if (other == null)
                return false;

            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
         }

        #region Operators

        /// <summary>
        /// Copies a value, calling its Copy method unless it is a primitive, an enum or a string.
        /// </summary>
        /// <param name="other">The value to copy.</param>
        /// <returns>The copied value.</returns>
        private T CopyProperty<T>(T other)
        {
            if (other == null) return other;

            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null) type = Nullable.GetUnderlyingType(type);

            // Immutable or by-value types are returned as they are. EmailSpec, Condition and
            // EventTrigger all reach the dynamic call below, so each must keep a Copy method
            // returning its own type, or this throws at run time.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }

            dynamic d = other;
            return (T)d.Copy();
        }

        /// <summary>
        /// Copies all properties from the other object into the current instance.
        /// </summary>
        /// <param name="other">The object to copy properties from.</param>
        public virtual void CopyFrom(EmailAction other)
        {
            // Throws if other is null. Each nested object is replaced by a fresh copy, so the
            // result shares none of them with other.
            Enabled = CopyProperty(other.Enabled);
            EmailSpec = CopyProperty(other.EmailSpec);
            Condition = CopyProperty(other.Condition);
            EventTrigger = CopyProperty(other.EventTrigger);
        }

        /// <summary>
        /// Clones the current instance.
        /// </summary>
        public virtual EmailAction Copy()
        {
            // Always builds an EmailAction, even when called on a derived instance. The new object
            // has no subscribers yet.
            EmailAction instance = new EmailAction();
            instance.CopyFrom(this);
            return instance;
        }

#endregion Operators

#region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Read into a local so a handler removed after the null check cannot lead to a call
            // through null.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
#endregion INotifyPropertyChanged

#region IValidatableObject
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so every instance validates.
            yield break;
        }
#endregion IValidatableObject
    }

}
