using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Defines RemoteFeatures
    /// </summary>
    [DataContract]
    public class RemoteFeatures : IEquatable<RemoteFeatures>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteFeatures" /> class.
        /// </summary>
        public RemoteFeatures()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteFeatures" /> class.
        /// </summary>
        /// <param name="Features">Features.</param>
        public RemoteFeatures(ObservableCollection<RemoteFeature> Features = null)
        {
            // Passing null leaves Features unset. The setter raises nothing when the value is
            // already null.
            this.Features = Features;
        }

        /// <summary>
        /// Gets or Sets Features
        /// </summary>
        [DataMember(Name="Features", EmitDefaultValue=false)]
        public ObservableCollection<RemoteFeature> Features
        {
            get{ return _Features;}
            set
            {
                // On a collection, Object.Equals compares references. Assigning a different
                // collection with the same items still raises the event. Adding to or removing
                // from the current collection never does; those changes arrive through its own
                // CollectionChanged.
                if (!Object.Equals(_Features, value))
                {
                    _Features = value;
                    OnPropertyChanged("Features");
                }
            }
        }
        private ObservableCollection<RemoteFeature> _Features;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        override public string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RemoteFeatures {\n");
            // Append uses the collection's ToString, which gives its type name, not its items.
            sb.Append("  Features: ").Append(Features).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // A null Features is left out of the JSON, while an empty collection is written as an
            // empty array.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as RemoteFeatures);
        }

        /// <summary>
        /// Returns true if RemoteFeatures instances are equal
        /// </summary>
        /// <param name="other">Instance of RemoteFeatures to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(RemoteFeatures other)
        {
            if (other == null)
                return false;

            // Equality is reference identity, consistent with GetHashCode.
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
        public virtual void CopyFrom(RemoteFeatures other)
        {
            // The argument must not be null. The existing collection is kept and refilled, so
            // holders of it and CollectionChanged listeners keep working. PropertyChanged fires
            // only when a collection has to be created here.
            if (Features == null)
                Features = new ObservableCollection<RemoteFeature>();
            // Clear raises one Reset notification, then each Add raises its own. A null
            // other.Features leaves this collection empty rather than null, and a null item throws
            // at Copy.
            Features.Clear();
            if (other.Features != null)
                foreach(var p in other.Features)
                    Features.Add(p.Copy());
        }

        /// <summary>
        /// Copies this instance
        /// </summary>
        /// <returns>New instance with values from the this instance.</returns>
        public virtual RemoteFeatures Copy()
        {
            // The items are new instances. Because equality is by reference, neither the copy nor
            // its items are Equal to the source.
            var other = new RemoteFeatures();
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
            // No property has a rule, and the items are not validated from here.
            yield break;
        }
    }

}
