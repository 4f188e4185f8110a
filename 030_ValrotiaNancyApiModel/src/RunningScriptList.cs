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
    /// Defines RunningScriptList
    /// </summary>
    [DataContract]
    public class RunningScriptList : IEquatable<RunningScriptList>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RunningScriptList" /> class.
        /// </summary>
        public RunningScriptList()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RunningScriptList" /> class.
        /// </summary>
        /// <param name="Scripts">Scripts.</param>
        public RunningScriptList(ObservableCollection<RunningScript> Scripts = null)
        {
            // Passing null leaves Scripts unset. The setter raises nothing when the value is
            // already null.
            this.Scripts = Scripts;
        }

        /// <summary>
        /// Gets or Sets Scripts
        /// </summary>
        [DataMember(Name="Scripts", EmitDefaultValue=false)]
        public ObservableCollection<RunningScript> Scripts
        {
            get{ return _Scripts;}
            set
            {
                // On a collection, Object.Equals compares references. Assigning a different
                // collection with the same items still raises the event. Adding to or removing
                // from the current collection never does; those changes arrive through its own
                // CollectionChanged.
                if (!Object.Equals(_Scripts, value))
                {
                    _Scripts = value;
                    OnPropertyChanged("Scripts");
                }
            }
        }
        private ObservableCollection<RunningScript> _Scripts;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        override public string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class RunningScriptList {\n");
            // Append uses the collection's ToString, which gives its type name, not its scripts.
            sb.Append("  Scripts: ").Append(Scripts).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // A null Scripts is left out of the JSON, while an empty collection is written as an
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
            return this.Equals(obj as RunningScriptList);
        }

        /// <summary>
        /// Returns true if RunningScriptList instances are equal
        /// </summary>
        /// <param name="other">Instance of RunningScriptList to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(RunningScriptList other)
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
        public virtual void CopyFrom(RunningScriptList other)
        {
            // The argument must not be null. The existing collection is kept and refilled, so
            // holders of it and CollectionChanged listeners keep working. PropertyChanged fires
            // only when a collection has to be created here.
            if (Scripts == null)
                Scripts = new ObservableCollection<RunningScript>();
            // Clear raises one Reset notification, then each Add raises its own. A null
            // other.Scripts leaves this collection empty rather than null, and a null item throws
            // at Copy.
            Scripts.Clear();
            if (other.Scripts != null)
                foreach(var p in other.Scripts)
                    Scripts.Add(p.Copy());
        }

        /// <summary>
        /// Copies this instance
        /// </summary>
        /// <returns>New instance with values from the this instance.</returns>
        public virtual RunningScriptList Copy()
        {
            // The scripts are new instances. Because equality is by reference, neither the copy
            // nor its scripts are Equal to the source.
            var other = new RunningScriptList();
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
            // No property has a rule, and the scripts are not validated from here.
            yield break;
        }
    }

}
