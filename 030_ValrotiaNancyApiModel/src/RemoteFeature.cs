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
    /// Defines RemoteFeature
    /// </summary>
    [DataContract]
    public class RemoteFeature : IEquatable<RemoteFeature>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteFeature" /> class.
        /// </summary>
        public RemoteFeature()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteFeature" /> class.
        /// </summary>
        /// <param name="FeatureName">FeatureName.</param>
        /// <param name="ModuleName">ModuleName.</param>
        /// <param name="CanEdit">CanEdit.</param>
        /// <param name="ReasonExcluded">ReasonExcluded.</param>
        public RemoteFeature(string FeatureName = null, string ModuleName = null, bool? CanEdit = default(bool?), string ReasonExcluded = null)
        {
            // Assignments go through the setters, so their change checks apply. No handler can be
            // attached yet, so construction never raises an event anyone sees.
            this.FeatureName = FeatureName;
            this.ModuleName = ModuleName;
            this.CanEdit = CanEdit;
            this.ReasonExcluded = ReasonExcluded;
        }

        /// <summary>
        /// Gets or Sets FeatureName
        /// </summary>
        [DataMember(Name="FeatureName", EmitDefaultValue=false)]
        public string FeatureName
        {
            get{ return _FeatureName;}
            set
            {
                // The comparison is ordinal, so a change in letter case alone counts as a change
                // and raises the event. Assigning null over null, or the same text, raises
                // nothing.
                if (string.Equals(_FeatureName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _FeatureName = value;
                OnPropertyChanged("FeatureName");
            }
        }
        private string _FeatureName;
        /// <summary>
        /// Gets or Sets ModuleName
        /// </summary>
        [DataMember(Name="ModuleName", EmitDefaultValue=false)]
        public string ModuleName
        {
            get{ return _ModuleName;}
            set
            {
                if (string.Equals(_ModuleName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ModuleName = value;
                OnPropertyChanged("ModuleName");
            }
        }
        private string _ModuleName;
        /// <summary>
        /// Gets or Sets CanEdit
        /// </summary>
        [DataMember(Name="CanEdit", EmitDefaultValue=false)]
        public bool? CanEdit
        {
            get{ return _CanEdit;}
            set
            {
                // The lifted comparison treats null and false as different, so moving between them
                // raises the event. Assigning null over null does not.
                if(_CanEdit != value)
                {
                    _CanEdit = value;
                    OnPropertyChanged("CanEdit");
                }
            }
        }
        private bool? _CanEdit;
        /// <summary>
        /// Gets or Sets ReasonExcluded
        /// </summary>
        [DataMember(Name="ReasonExcluded", EmitDefaultValue=false)]
        public string ReasonExcluded
        {
            get{ return _ReasonExcluded;}
            set
            {
                if (string.Equals(_ReasonExcluded, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ReasonExcluded = value;
                OnPropertyChanged("ReasonExcluded");
            }
        }
        private string _ReasonExcluded;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        override public string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RemoteFeature {\n");
            sb.Append("  FeatureName: ").Append(FeatureName).Append("\n");
            sb.Append("  ModuleName: ").Append(ModuleName).Append("\n");
            // StringBuilder writes a null value as nothing and a set value as True or False.
            sb.Append("  CanEdit: ").Append(CanEdit).Append("\n");
            sb.Append("  ReasonExcluded: ").Append(ReasonExcluded).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Json.NET honours the DataContract attributes. Only DataMember properties are
            // written, under their Name, and EmitDefaultValue=false drops nulls. So an unset
            // CanEdit is absent from the JSON, while false is written.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as RemoteFeature);
        }

        /// <summary>
        /// Returns true if RemoteFeature instances are equal
        /// </summary>
        /// <param name="other">Instance of RemoteFeature to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(RemoteFeature other)
        {
            if (other == null)
                return false;

            // The base here is object, so equality is reference identity. Two instances holding
            // the same values are unequal, and so is a Copy. This matches GetHashCode, so the hash
            // stays stable while properties change.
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
            // Strings and nullable values come back as the same value. Any other reference type
            // goes through a Copy method bound at run time, which throws if that type has none.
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
        public virtual void CopyFrom(RemoteFeature other)
        {
            // The argument must not be null. Each assignment runs its setter, so only properties
            // whose value differs raise PropertyChanged, in this order.
            FeatureName = CopyProperty(other.FeatureName);
            ModuleName = CopyProperty(other.ModuleName);
            CanEdit = CopyProperty(other.CanEdit);
            ReasonExcluded = CopyProperty(other.ReasonExcluded);
        }

        /// <summary>
        /// Copies this instance
        /// </summary>
        /// <returns>New instance with values from the this instance.</returns>
        public virtual RemoteFeature Copy()
        {
            var other = new RemoteFeature();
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
            // No property has a rule, so validation always reports no errors.
            yield break;
        }
    }

}
