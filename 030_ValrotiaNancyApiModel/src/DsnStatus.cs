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
    /// Reachability of one data source, named by DsnName. Only DataMember properties reach the
    /// JSON, under the names given, and a null property is left out.
    /// </summary>
    [DataContract]
    public class DsnStatus : IEquatable<DsnStatus>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    { 
        public DsnStatus() { }
            
        /// <summary>
        /// The parameters share the property names, so "this." is what picks the property. No
        /// handler can be attached yet, so these assignments raise no events.
        /// </summary>
        public DsnStatus(bool? Accessible = default(bool?), string DsnName = null, string ErrorMessage = null)
        {
            this.Accessible = Accessible;
            this.DsnName = DsnName;
            this.ErrorMessage = ErrorMessage;
        }

        /// <summary>
        /// Quick summary of Accessible
        /// </summary>
        /// <value>Quick summary of Accessible</value>
        [DataMember(Name="Accessible", EmitDefaultValue=false)]
        public bool? Accessible
        {
            get { return _Accessible; }
            set 
            {
                // Lifted comparison: null equals null but differs from false, so going from null
                // to false raises a change.
                if(_Accessible != value)
                {
                    _Accessible = value;
                    this.OnPropertyChanged("Accessible");
                }
            }
        }
        private bool? _Accessible;

        /// <summary>
        /// Quick summary of DsnName
        /// </summary>
        /// <value>Quick summary of DsnName</value>
        [DataMember(Name="DsnName", EmitDefaultValue=false)]
        public string DsnName
        {
            get { return _DsnName; }
            set 
            {
                // String != compares text, so assigning an equal string held in another instance
                // raises nothing.
                if(_DsnName != value)
                {
                    _DsnName = value;
                    this.OnPropertyChanged("DsnName");
                }
            }
        }
        private string _DsnName;

        /// <summary>
        /// Quick summary of ErrorMessage
        /// </summary>
        /// <value>Quick summary of ErrorMessage</value>
        [DataMember(Name="ErrorMessage", EmitDefaultValue=false)]
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set 
            {
                if(_ErrorMessage != value)
                {
                    _ErrorMessage = value;
                    this.OnPropertyChanged("ErrorMessage");
                }
            }
        }
        private string _ErrorMessage;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class DsnStatus {\n");
            // A null Accessible appends nothing, leaving only the label on this line.
            sb.Append("  Accessible: ").Append(Accessible).Append("\n");
            sb.Append("  DsnName: ").Append(DsnName).Append("\n");
            sb.Append("  ErrorMessage: ").Append(ErrorMessage).Append("\n");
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
            return this.Equals(obj as DsnStatus);
        }

        /// <summary>
        /// Returns true if DsnStatus instances are equal
        /// </summary>
        /// <param name="other">Instance of DsnStatus to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(DsnStatus other)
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
            // Null passes through, so a null property stays null in the copy.
            if (other == null) return other;

            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null) type = Nullable.GetUnderlyingType(type);

            // These are immutable or held by value, so returning the same value is enough. Any
            // other type must have a Copy method returning T; otherwise the dynamic call throws at
            // run time.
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
        public virtual void CopyFrom(DsnStatus other)
        {
            // Throws if other is null. Each setter raises a change only for a value that differs.
            Accessible = CopyProperty(other.Accessible);
            DsnName = CopyProperty(other.DsnName);
            ErrorMessage = CopyProperty(other.ErrorMessage);
        }

        /// <summary>
        /// Clones the current instance.
        /// </summary>
        public virtual DsnStatus Copy()
        {
            // Always builds a DsnStatus, even when called on a derived instance. The new object
            // has no subscribers, so filling it raises nothing anyone sees.
            DsnStatus instance = new DsnStatus();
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
