using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Written under the DataContract rules: only members marked DataMember are written. With
    /// EmitDefaultValue off, a null Name, Width or Height is left out entirely rather than written
    /// as null.
    /// </summary>
    [DataContract]
    public class UsbCameraResolution :  IEquatable<UsbCameraResolution>, IValidatableObject, INotifyPropertyChanged 
    {
        public UsbCameraResolution() { }
        /// <summary>
        /// A call with no arguments binds to the parameterless constructor above, so this one is
        /// reached only when at least one value is given.
        /// </summary>
        public UsbCameraResolution(string Name = null, int? Width = null, int? Height = null)
        {
            
            // Assigning through the properties runs the change checks, but no handler can be
            // attached yet, so nothing is raised here.
            this.Name = Name;
            
            this.Width = Width;
            
            this.Height = Height;
            
        }
        
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name 
        {
            get { return _Name; }
            set
            {
                // string.Equals is ordinal and case-sensitive, so setting the same text, or null
                // over null, raises no event.
                if (!string.Equals(_Name, value))
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private string _Name;
        
        [DataMember(Name="Width", EmitDefaultValue=false)]
        public int? Width 
        {
            get { return _Width; }
            set
            {
                // object.Equals compares the boxed values, so 640 over 640 raises nothing while
                // 640 over null does.
                if (!object.Equals(_Width, value))
                {
                    _Width = value;
                    OnPropertyChanged("Width");
                }
            }
        }
        private int? _Width;
        
        [DataMember(Name="Height", EmitDefaultValue=false)]
        public int? Height 
        {
            get { return _Height; }
            set
            {
                if (!object.Equals(_Height, value))
                {
                    _Height = value;
                    OnPropertyChanged("Height");
                }
            }
        }
        private int? _Height;
        
        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UsbCameraResolution {\n");
            // A null value appends nothing, leaving a line such as "  Width: " with no value after
            // it.
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Width: ").Append(Width).Append("\n");
            sb.Append("  Height: ").Append(Height).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
        
        /// <summary>
        /// Gets the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft.Json honours the DataContract attributes, so unset properties are omitted
            // from the output.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
        
        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as UsbCameraResolution);
        }

        /// <summary>
        /// Returns true if UsbCameraResolution instances are equal
        /// </summary>
        /// <param name="other">Instance of UsbCameraResolution to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(UsbCameraResolution other)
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
        /// Helper method for CopyFrom() method.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            // Null is passed straight back, so the target property is cleared.
            if (other == null) {
                return other;
            }
            var otherType = other.GetType();
            if (Nullable.GetUnderlyingType(otherType) != null) {
                otherType = Nullable.GetUnderlyingType(otherType);
            }
            // Primitives, enums and strings are immutable, so the value itself is shared. Any
            // other type must have a parameterless Copy method, bound at run time, or the call
            // throws.
            if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string)) {
                return other;
            }
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Sets the properties to match another instance's.
        /// </summary>
        /// <param name="other">Other instance to copy the properties from.</param>
        public virtual void CopyFrom(UsbCameraResolution other)
        {
            // other must not be null. Each assignment goes through the setter, so a target with
            // handlers gets one event per property that actually changes, in this order.
            Name = CopyProperty(other.Name);
            Width = CopyProperty(other.Width);
            Height = CopyProperty(other.Height);
        }

        /// <summary>
        /// Returns a copy of the object
        /// </summary>
        public virtual UsbCameraResolution Copy()
        {
            var newCopy = new UsbCameraResolution();
            // Only property values are carried over. Handlers attached to the source are not, so
            // the copy starts with none.
            newCopy.CopyFrom(this);
            return newCopy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the handler from turning null between the check and the call if
            // the last subscriber leaves on another thread.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation never reports an error.
            yield break;
        }
    }
}
