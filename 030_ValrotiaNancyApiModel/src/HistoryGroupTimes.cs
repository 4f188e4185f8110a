using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
        
namespace Valrotia.NancyApi.Model
{ 
    [DataContract]
    public partial class HistoryGroupTimes
        :  IEquatable<HistoryGroupTimes>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    { 
        /// <summary>
        /// Gets or Sets Days
        /// </summary>
        [DataMember(Name="Days", EmitDefaultValue=false)]
        public int? Days { 
            get{ return _Days;}
            set
            {
                // Nullable.Equals treats two nulls as equal and null as different from 0, so
                // PropertyChanged fires only on a real change, including a change to or from null.
                if (System.Nullable.Equals(_Days, value))
                {
                    return;
                }
                _Days = value;
                OnPropertyChanged("Days");
            }
        }
        private int? _Days;

        /// <summary>
        /// Gets or Sets Hours
        /// </summary>
        [DataMember(Name="Hours", EmitDefaultValue=false)]
        public int? Hours { 
            get{ return _Hours;}
            set
            {
                if (System.Nullable.Equals(_Hours, value))
                {
                    return;
                }
                _Hours = value;
                OnPropertyChanged("Hours");
            }
        }
        private int? _Hours;

        /// <summary>
        /// Gets or Sets Minutes
        /// </summary>
        [DataMember(Name="Minutes", EmitDefaultValue=false)]
        public int? Minutes { 
            get{ return _Minutes;}
            set
            {
                if (System.Nullable.Equals(_Minutes, value))
                {
                    return;
                }
                _Minutes = value;
                OnPropertyChanged("Minutes");
            }
        }
        private int? _Minutes;


        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryGroupTimes" /> class.
        /// </summary>
        public HistoryGroupTimes()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryGroupTimes" /> class.
        /// </summary>
        public HistoryGroupTimes(int? Days = default(int?), int? Hours = default(int?), int? Minutes = default(int?))
        {
            // These go through the setters, but no handler can be attached yet, so no
            // PropertyChanged reaches anyone. A call with no arguments binds to the parameterless
            // constructor, not this one.
            this.Days = Days;
            this.Hours = Hours;
            this.Minutes = Minutes;
        }
        
        
        
        
        
        

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class HistoryGroupTimes {\n");
            sb.Append("  Days: ").Append(Days).Append("\n");
            sb.Append("  Hours: ").Append(Hours).Append("\n");
            sb.Append("  Minutes: ").Append(Minutes).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Because of [DataContract], Json.NET writes only the [DataMember] properties under
            // their Name. EmitDefaultValue=false drops null values, so an instance with all three
            // null serializes as {}.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        // Override Equals() so we can compare objects for equality
        public override bool Equals(object obj)
        {
            return Equals(obj as HistoryGroupTimes);
        }

        public virtual bool Equals(HistoryGroupTimes other)
        {
            if (other == null)
            {
                return false;
            }
            // base.Equals is object reference equality, so two instances with identical Days,
            // Hours and Minutes compare unequal. GetHashCode follows the same rule.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private T CopyProperty<T>(T other)
        {
            if (other == null)
            {
                return other;
            }
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }
            // Primitives, enums and strings come back as is. Any other type must have a Copy()
            // method found at run time, or the dynamic call below throws.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }
            var copiedProperty = (dynamic) other;
            // since we don't know the exact type of the property we need to invoke the Copy method through the DLR dynamic
            return copiedProperty.Copy();
        }


        // Allows deep copy
        public virtual void CopyFrom(HistoryGroupTimes other)
        {
            // other must not be null. Each value passes through its setter, so only the fields
            // that actually differ raise PropertyChanged.
            Days = CopyProperty(other.Days);
            Hours = CopyProperty(other.Hours);
            Minutes = CopyProperty(other.Minutes);
        }

        public virtual HistoryGroupTimes Copy()
        {
            var copiedProperty = new HistoryGroupTimes();
            copiedProperty.CopyFrom(this);
            return copiedProperty;
        }

        // Event for property Changes
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local keeps the null check and the call on the same
            // delegate, even if a handler is removed in between.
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
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // There are no object-level rules, so validation never reports an error here; negative
            // Minutes, for example, passes.
            yield break;
        }
    }

}
