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
    /// List of resolutions exchanged with the service. Equality is by reference, and only replacing
    /// the whole list raises PropertyChanged.
    /// </summary>
    [DataContract]
    public class CameraResolutions :  IEquatable<CameraResolutions>, IValidatableObject, INotifyPropertyChanged
    { 
	private ObservableCollection<UsbCameraResolution> _Properties;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraResolutions" /> class.
        /// </summary>
        public CameraResolutions() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraResolutions" /> class.
        /// </summary>
        /// <param name="Properties">Properties.</param>
        public CameraResolutions(ObservableCollection<UsbCameraResolution> Properties = null)
        {
            // new CameraResolutions() binds to the parameterless constructor, leaving Properties
            // null. Here no handler is attached yet when the setter runs.
            this.Properties = Properties;
        }
        
        /// <summary>
        /// Gets or Sets Properties
        /// </summary>
        [DataMember(Name="Properties", EmitDefaultValue=false)]
        public ObservableCollection<UsbCameraResolution> Properties
        {
            get
            {
                return _Properties;
            }
            set
            {
                // The collections are compared by reference, so a new collection with the same
                // resolutions still counts as a change.
                if (!object.Equals(_Properties, value))
                {
                    _Properties = value;
                    OnPropertyChanged("Properties");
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
            sb.Append("class CameraResolutions {\n");
            // Appends the collection's type name rather than its items. A null list appends
            // nothing.
            sb.Append("  Properties: ").Append(Properties).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Properties is omitted from the JSON while null, because Newtonsoft honours
            // EmitDefaultValue=false.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as CameraResolutions);
        }

        /// <summary>
        /// Returns true if CameraResolutions instances are equal
        /// </summary>
        /// <param name="other">Instance of CameraResolutions to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(CameraResolutions other)
        {
            if (other == null)
                return false;

            // Reference equality: two copies with the same resolutions are not equal. GetHashCode
            // below keeps the same rule.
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

            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }

            // Dispatched at run time. A type without a public Copy method throws
            // RuntimeBinderException.
            var myMethod = (other as dynamic).Copy();
            return ((T)myMethod);
        }
        
        /// <summary>
        /// Copy another object
        /// </summary>
        /// <param name="other">The copy-from object</param> 
        public virtual void CopyFrom(CameraResolutions other)
        {
            // The existing list is reused, so its CollectionChanged listeners see a Clear and then
            // one Add per item. PropertyChanged fires only if the list was null. other must not be
            // null.
            var inner = Properties;
            if (inner == null)
                Properties = inner = new ObservableCollection<UsbCameraResolution>();

            inner.Clear();
            if (other.Properties != null)
            {
                // Adds whatever each item's Copy returns, not the source item.
                foreach (var item in other.Properties)
                    inner.Add(item.Copy());
            }
        }

        /// <summary>
        /// Copy the object
        /// </summary>
        /// <returns>CameraResolutions</returns>
        public virtual CameraResolutions Copy()
        {
            // No subscribers are attached to the new instance, so filling it notifies no one.
            var copy = new CameraResolutions();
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
			// The local copy keeps a concurrent unsubscribe from leaving a null delegate between
			// the check and the call.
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
