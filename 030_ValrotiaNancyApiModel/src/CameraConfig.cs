using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{ 
    /// <summary>
    /// Data contract holding a global switch and the list of cameras. Setters raise PropertyChanged
    /// only on a real change. Equality is by reference, as in Camera.
    /// </summary>
    [DataContract]
    public class CameraConfig : IEquatable<CameraConfig>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CameraConfig" /> class.
        /// </summary>
        public CameraConfig() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraConfig" /> class.
        /// </summary>
        public CameraConfig(
            
            bool? IsEnabled = default(bool?),

            ObservableCollection<Camera> Cameras = default(ObservableCollection<Camera>))
        {
            this.IsEnabled = IsEnabled;
            // The collection passed in is stored by reference, not copied.
            this.Cameras = Cameras;
        }
        
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled {
            get {
                return this._IsEnabled;
            }
            set {
                if (this._IsEnabled == value) {
                    return;
                }

                this._IsEnabled = value;


                this.OnPropertyChanged("IsEnabled");
            }
        }

        private bool? _IsEnabled;
        
        /// <summary>
        /// Gets or Sets Cameras
        /// </summary>
        [DataMember(Name="Cameras", EmitDefaultValue=false)]
        public ObservableCollection<Camera> Cameras {
            get {
                return this._Cameras;
            }
            set {
                // object.Equals compares collection references. Adding or removing cameras in the
                // current collection raises no PropertyChanged here.
                if (Equals(this._Cameras, value)) {
                    return;
                }

                this._Cameras = value;


                this.OnPropertyChanged("Cameras");
            }
        }

        private ObservableCollection<Camera> _Cameras;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append("class CameraConfig {\n");
            
            sb.Append("  IsEnabled: ").Append(this.IsEnabled).Append("\n");
            
            // This prints the collection's type name, not the cameras it holds.
            sb.Append("  Cameras: ").Append(this.Cameras).Append("\n");
            
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            // Only DataMember properties are written. A null IsEnabled or Cameras is left out of
            // the JSON.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            return this.Equals(obj as CameraConfig);
        }

        /// <summary>
        /// Returns true if CameraConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of CameraConfig to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(CameraConfig other) {
            if (other == null)
                return false;

            // Reference equality: only the same instance is equal.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        private T CopyProperty<T>(T other)
        {
            if (other == null)
            {
                return other;
            }

            // CopyFrom only passes a bool? through here, so the dynamic Copy() branch is not
            // reached from this class.
            Type type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }
        
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Copies properties from "other" to "this"
        /// </summary>
        /// <param name="other">Other</param>
        public virtual void CopyFrom(CameraConfig other) {
            // other must not be null, or this line throws.
            this.IsEnabled = CopyProperty(other.IsEnabled);
            // The existing collection is kept and refilled, so CollectionChanged subscribers stay
            // attached. A null source list leaves this one empty, not null.
            if (this.Cameras == null) {
                this.Cameras = new ObservableCollection<Camera>();
            }
            this.Cameras.Clear();
            if (other.Cameras != null)
            {
                foreach(var p in other.Cameras)
                {
                    // Each camera is deep-copied. The copies are new instances with no subscribers
                    // and are not Equal to the originals.
                    this.Cameras.Add(p.Copy());
                }
            }
        }

        /// <summary>
        /// Copies the conent of this object into a new instance
        /// </summary>
        /// <returns>Copy of the current object</returns>
        public virtual CameraConfig Copy()
        {
            // The result always has a non-null Cameras, even when the source's is null.
            var copy = new CameraConfig();
            copy.CopyFrom(this);
            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first guards against a concurrent unsubscribe leaving it null.
            var handler = this.PropertyChanged;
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
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext){
            // No rules are checked, so every CameraConfig passes validation.
            yield break;
        }
    }
}
