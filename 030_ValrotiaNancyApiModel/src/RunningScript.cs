using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Defines RunningScript
    /// </summary>
    [DataContract]
    public class RunningScript : IEquatable<RunningScript>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RunningScript" /> class.
        /// </summary>
        public RunningScript()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RunningScript" /> class.
        /// </summary>
        /// <param name="ClassName">ClassName.</param>
        /// <param name="TimerCount">TimerCount.</param>
        /// <param name="EventCount">EventCount.</param>
        /// <param name="MenuBindingCount">MenuBindingCount.</param>
        /// <param name="SubMenuName">SubMenuName.</param>
        public RunningScript(string ClassName = null, int? TimerCount = default(int?), int? EventCount = default(int?), int? MenuBindingCount = default(int?), string SubMenuName = null)
        {
            // Assignments go through the setters, so their change checks apply. No handler can be
            // attached yet, so construction never raises an event anyone sees.
            this.ClassName = ClassName;
            this.TimerCount = TimerCount;
            this.EventCount = EventCount;
            this.MenuBindingCount = MenuBindingCount;
            this.SubMenuName = SubMenuName;
        }

        /// <summary>
        /// Gets or Sets ClassName
        /// </summary>
        [DataMember(Name="ClassName", EmitDefaultValue=false)]
        public string ClassName
        {
            get{ return _ClassName;}
            set
            {
                // The comparison is ordinal, so a change in letter case alone counts as a change
                // and raises the event. Assigning null over null, or the same text, raises
                // nothing.
                if (string.Equals(_ClassName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ClassName = value;
                OnPropertyChanged("ClassName");
            }
        }
        private string _ClassName;
        /// <summary>
        /// Gets or Sets TimerCount
        /// </summary>
        [DataMember(Name="TimerCount", EmitDefaultValue=false)]
        public int? TimerCount
        {
            get{ return _TimerCount;}
            set
            {
                // The lifted comparison treats null and 0 as different, so moving between them
                // raises the event. Assigning null over null does not.
                if(_TimerCount != value)
                {
                    _TimerCount = value;
                    OnPropertyChanged("TimerCount");
                }
            }
        }
        private int? _TimerCount;
        /// <summary>
        /// Gets or Sets EventCount
        /// </summary>
        [DataMember(Name="EventCount", EmitDefaultValue=false)]
        public int? EventCount
        {
            get{ return _EventCount;}
            set
            {
                if(_EventCount != value)
                {
                    _EventCount = value;
                    OnPropertyChanged("EventCount");
                }
            }
        }
        private int? _EventCount;
        /// <summary>
        /// Gets or Sets MenuBindingCount
        /// </summary>
        [DataMember(Name="MenuBindingCount", EmitDefaultValue=false)]
        public int? MenuBindingCount
        {
            get{ return _MenuBindingCount;}
            set
            {
                if(_MenuBindingCount != value)
                {
                    _MenuBindingCount = value;
                    OnPropertyChanged("MenuBindingCount");
                }
            }
        }
        private int? _MenuBindingCount;
        /// <summary>
        /// Gets or Sets SubMenuName
        /// </summary>
        [DataMember(Name="SubMenuName", EmitDefaultValue=false)]
        public string SubMenuName
        {
            get{ return _SubMenuName;}
            set
            {
                if (string.Equals(_SubMenuName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _SubMenuName = value;
                OnPropertyChanged("SubMenuName");
            }
        }
        private string _SubMenuName;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        override public string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RunningScript {\n");
            sb.Append("  ClassName: ").Append(ClassName).Append("\n");
            // An unset count is written as nothing, not as 0, so in this text unset and empty look
            // the same.
            sb.Append("  TimerCount: ").Append(TimerCount).Append("\n");
            sb.Append("  EventCount: ").Append(EventCount).Append("\n");
            sb.Append("  MenuBindingCount: ").Append(MenuBindingCount).Append("\n");
            sb.Append("  SubMenuName: ").Append(SubMenuName).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Only DataMember properties are written, and nulls are dropped. A count of 0 is still
            // written, because the default of int? is null, not 0.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as RunningScript);
        }

        /// <summary>
        /// Returns true if RunningScript instances are equal
        /// </summary>
        /// <param name="other">Instance of RunningScript to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(RunningScript other)
        {
            if (other == null)
                return false;

            // The base here is object, so equality is reference identity. A Copy, or any instance
            // with the same values, is unequal. This matches GetHashCode.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        override public int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Checks if the value is a primitive (string, int, etc.) and copies, otherwise just returns the instance.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            // Counts and strings come back as the same value. Any other reference type goes
            // through a Copy method bound at run time, which throws if that type has none.
            if (other == null) return other;
            var otherType = other.GetType();
            if (Nullable.GetUnderlyingType(otherType) != null) otherType = Nullable.GetUnderlyingType(otherType);
            if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string)) return other;
            return (T) ((dynamic) other).Copy();
        }

        /// <summary>
        /// Copies a value from another instance into this instance of the this
        /// </summary>
        /// <returns>Instance values will be copied into.</returns>
        public virtual void CopyFrom(RunningScript other)
        {
            // The argument must not be null. Each assignment runs its setter, so only properties
            // whose value differs raise PropertyChanged, in this order.
            ClassName = CopyProperty(other.ClassName);
            TimerCount = CopyProperty(other.TimerCount);
            EventCount = CopyProperty(other.EventCount);
            MenuBindingCount = CopyProperty(other.MenuBindingCount);
            SubMenuName = CopyProperty(other.SubMenuName);
        }

        /// <summary>
        /// Copies this instance
        /// </summary>
        /// <returns>New instance with values from the this instance.</returns>
        public virtual RunningScript Copy()
        {
            var other = new RunningScript();
            other.CopyFrom(this);
            return other;
        }

        /// <summary>
        /// Implements the INotifyPropertyChanged event delegate
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Calls the propertychanged event delegate
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy makes the null check and the call use the same delegate, even if a
            // handler is removed on another thread in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No property has a rule. Nothing here rejects a negative count or an empty class
            // name.
            yield break;
        }
    }

}
