using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace Valrotia.NancyApi.Model
{ 
    /// <summary>
    /// List of camera names exchanged with the service. Only replacing the whole list raises
    /// PropertyChanged; adding to or removing from the list does not.
    /// </summary>
    [DataContract]
    public class CameraNames :  IEquatable<CameraNames>, IValidatableObject, INotifyPropertyChanged
    { 
	private ObservableCollection<UsbCameraName> _Names;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraNames" /> class.
        /// </summary>
        public CameraNames() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraNames" /> class.
        /// </summary>
        /// <param name="Names">Names.</param>
        public CameraNames(ObservableCollection<UsbCameraName> Names = null)
        {
            // new CameraNames() binds to the parameterless constructor, so Names stays null. Here
            // the setter runs before any handler can be attached, so no event reaches anyone.
            this.Names = Names;
        }
        
        /// <summary>
        /// Gets or Sets Names
        /// </summary>
        [DataMember(Name="Names", EmitDefaultValue=false)]
        public ObservableCollection<UsbCameraName> Names
        {
            get
            {
                return _Names;
            }
            set
            {
                // object.Equals compares the collections by reference, so assigning a different
                // collection with the same items still raises PropertyChanged.
                if (!object.Equals(_Names, value))
                {
                    _Names = value;
                    OnPropertyChanged("Names");
                }
            }
        }
        
        /// <summary>
        ///  Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class CameraNames {\n");
            // StringBuilder.Append(object) uses the collection's own ToString, which gives its
            // type name rather than the names. A null list appends nothing.
            sb.Append("  Names: ").Append(Names).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft follows the DataContract attributes, so Names is left out of the JSON
            // while it is null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as CameraNames);
        }

        /// <summary>
        /// Returns true if CameraNames instances are equal
        /// </summary>
        /// <param name="other">Instance of CameraNames to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(CameraNames other)
        {
            if (other == null)
                return false;

            // This is object reference equality. Two copies holding the same names are not equal,
            // and GetHashCode below keeps the same rule.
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
        
        // add util methods
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            // if value type or string
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            // Primitives, enums and strings are returned as they are, because a value copy or a
            // shared immutable string is enough.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }

            // Resolved at run time. A type without a public Copy method throws
            // RuntimeBinderException here.
            var myMethod = (other as dynamic).Copy();
            return ((T)myMethod);
        }
        
        /// <summary>
        /// Copy another object
        /// </summary>
        /// <param name="other">The copy-from object</param> 
        public virtual void CopyFrom(CameraNames other)
        {
            // Refills the existing list in place instead of replacing it. Holders of this list and
            // its CollectionChanged listeners see one Clear followed by one Add per item. other
            // must not be null.
            var inner = Names;
            if (inner == null)
                Names = inner = new ObservableCollection<UsbCameraName>();

            inner.Clear();
            if (other.Names != null)
            {
                // Adds whatever each item's Copy returns, not the source item itself.
                foreach (var item in other.Names)
                    inner.Add(item.Copy());
            }
        }

        /// <summary>
        /// Copy the object
        /// </summary>
        /// <returns>CameraNames</returns>
        public virtual CameraNames Copy()
        {
            var copy = new CameraNames();
            // The new instance has no subscribers yet, so changes made while filling it notify no
            // one.
            copy.CopyFrom(this);
            return copy;
        }
        

		/// <summary>
		/// PropertyChanged event handler
		/// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Method(s) called when the any number of property(ies) in the setter is/are complete
		/// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
			// Copying the delegate first means a handler removed on another thread between the
			// check and the call cannot leave a null to invoke.
			var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
		

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        { 
            // No rules are checked, so every instance validates.
            yield break;
        }
    }
}
