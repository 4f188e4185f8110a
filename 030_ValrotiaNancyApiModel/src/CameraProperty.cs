/*
 * A data model for one camera setting: a name, an auto flag, a point name, write and enable flags,
 * a numeric range, a camera-type number and a control-property enum value, each held in a private
 * field behind a property. Every setter raises PropertyChanged only when the stored value actually
 * changes, and CopyFrom reuses those setters, so listeners see one event per field that differs.
 * Equality and hashing come from object, so two instances holding identical values still compare
 * unequal. Serialization follows the DataMember attributes, and validation never reports errors.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace Valrotia.NancyApi.Model
{ 
    [DataContract]
    public class CameraProperty :  IEquatable<CameraProperty>, IValidatableObject, INotifyPropertyChanged
    { 
	private string _Name;
	private bool? _Auto;
	private string _PointName;
	private bool? _IsWritable;
	private double? _MinValue;
	private double? _MaxValue;
	private bool? _CanWrite;
	private bool? _IsEnabled;
	private bool? _IsControlProperty;
	/// <summary>
	/// Plain int rather than an enum, so any integer is stored unchanged.
	/// </summary>
	private int? _CameraTypes;
	/// <summary>
	/// Non-nullable enum, unlike the other value fields, so it can never be absent; a new instance
	/// holds the enum's zero value until it is set.
	/// </summary>
	private CameraControlProperty _ControlProperty;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraProperty" /> class.
        /// </summary>
        public CameraProperty() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraProperty" /> class.
        /// </summary>
        /// <param name="Name">Name.</param>
        /// <param name="Auto">Auto.</param>
        /// <param name="PointName">PointName.</param>
        /// <param name="IsWritable">IsWritable.</param>
        /// <param name="MinValue">MinValue.</param>
        /// <param name="MaxValue">MaxValue.</param>
        /// <param name="CanWrite">CanWrite.</param>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="IsControlProperty">IsControlProperty.</param>
        /// <param name="CameraTypes">CameraTypes.</param>
        /// <param name="ControlProperty">ControlProperty.</param>
        public CameraProperty(string Name = null, bool? Auto = null, string PointName = null, bool? IsWritable = null, double? MinValue = null, double? MaxValue = null, bool? CanWrite = null, bool? IsEnabled = null, bool? IsControlProperty = null, int? CameraTypes = null, CameraControlProperty ControlProperty = CameraControlProperty.Pan)
        {
            // Each argument goes through its property setter, so change notification runs here
            // too, but no handler can be attached yet. Arguments left null keep their fields null,
            // and the setters do not raise an event for them.
            this.Name = Name;
            this.Auto = Auto;
            this.PointName = PointName;
            this.IsWritable = IsWritable;
            this.MinValue = MinValue;
            this.MaxValue = MaxValue;
            this.CanWrite = CanWrite;
            this.IsEnabled = IsEnabled;
            this.IsControlProperty = IsControlProperty;
            this.CameraTypes = CameraTypes;
            // The parameterless constructor skips this line, so ControlProperty there keeps the
            // enum's zero value, which need not be the Pan default used here.
            this.ControlProperty = ControlProperty;
        }
        
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // Ordinal comparison, so "Zoom" replacing "zoom" counts as a change and fires the
                // event. Null replacing null does not fire it.
                if (!String.Equals(_Name, value, StringComparison.Ordinal))
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets Auto
        /// </summary>
        [DataMember(Name="Auto", EmitDefaultValue=false)]
        public bool? Auto
        {
            get
            {
                return _Auto;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against a value as unequal.
                // Changing null to false fires the event, and setting false again does not.
                if (!Nullable.Equals(_Auto, value))
                {
                    _Auto = value;
                    OnPropertyChanged("Auto");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets PointName
        /// </summary>
        [DataMember(Name="PointName", EmitDefaultValue=false)]
        public string PointName
        {
            get
            {
                return _PointName;
            }
            set
            {
                if (!String.Equals(_PointName, value, StringComparison.Ordinal))
                {
                    _PointName = value;
                    OnPropertyChanged("PointName");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets IsWritable
        /// </summary>
        [DataMember(Name="IsWritable", EmitDefaultValue=false)]
        public bool? IsWritable
        {
            get
            {
                return _IsWritable;
            }
            set
            {
                if (!Nullable.Equals(_IsWritable, value))
                {
                    _IsWritable = value;
                    OnPropertyChanged("IsWritable");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets MinValue
        /// </summary>
        [DataMember(Name="MinValue", EmitDefaultValue=false)]
        public double? MinValue
        {
            get
            {
                return _MinValue;
            }
            set
            {
                // Exact double comparison, so any bit-level difference counts as a change. Nothing
                // here keeps MinValue at or below MaxValue.
                if (!Nullable.Equals(_MinValue, value))
                {
                    _MinValue = value;
                    OnPropertyChanged("MinValue");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets MaxValue
        /// </summary>
        [DataMember(Name="MaxValue", EmitDefaultValue=false)]
        public double? MaxValue
        {
            get
            {
                return _MaxValue;
            }
            set
            {
                if (!Nullable.Equals(_MaxValue, value))
                {
                    _MaxValue = value;
                    OnPropertyChanged("MaxValue");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets CanWrite
        /// </summary>
        [DataMember(Name="CanWrite", EmitDefaultValue=false)]
        public bool? CanWrite
        {
            get
            {
                return _CanWrite;
            }
            set
            {
                if (!Nullable.Equals(_CanWrite, value))
                {
                    _CanWrite = value;
                    OnPropertyChanged("CanWrite");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                if (!Nullable.Equals(_IsEnabled, value))
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets IsControlProperty
        /// </summary>
        [DataMember(Name="IsControlProperty", EmitDefaultValue=false)]
        public bool? IsControlProperty
        {
            get
            {
                return _IsControlProperty;
            }
            set
            {
                if (!Nullable.Equals(_IsControlProperty, value))
                {
                    _IsControlProperty = value;
                    OnPropertyChanged("IsControlProperty");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets CameraTypes
        /// </summary>
        [DataMember(Name="CameraTypes", EmitDefaultValue=false)]
        public int? CameraTypes
        {
            get
            {
                return _CameraTypes;
            }
            set
            {
                if (!Nullable.Equals(_CameraTypes, value))
                {
                    _CameraTypes = value;
                    OnPropertyChanged("CameraTypes");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets ControlProperty
        /// </summary>
        [DataMember(Name="ControlProperty", EmitDefaultValue=false)]
        public CameraControlProperty ControlProperty
        {
            get
            {
                return _ControlProperty;
            }
            set
            {
                // Enum values compare directly, and no null case exists for this property.
                if (_ControlProperty != value)
                {
                    _ControlProperty = value;
                    OnPropertyChanged("ControlProperty");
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
            sb.Append("class CameraProperty {\n");
            // StringBuilder.Append writes nothing for a null string or an empty nullable. An unset
            // Name therefore yields the line "  Name: " with nothing after it.
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Auto: ").Append(Auto).Append("\n");
            sb.Append("  PointName: ").Append(PointName).Append("\n");
            sb.Append("  IsWritable: ").Append(IsWritable).Append("\n");
            sb.Append("  MinValue: ").Append(MinValue).Append("\n");
            sb.Append("  MaxValue: ").Append(MaxValue).Append("\n");
            sb.Append("  CanWrite: ").Append(CanWrite).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  IsControlProperty: ").Append(IsControlProperty).Append("\n");
            sb.Append("  CameraTypes: ").Append(CameraTypes).Append("\n");
            sb.Append("  ControlProperty: ").Append(ControlProperty).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft.Json reads the DataContract and DataMember attributes, so only the
            // members marked that way are written. EmitDefaultValue=false drops null fields and a
            // ControlProperty equal to the enum's zero value.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // A null or non-CameraProperty argument becomes null through "as", and the typed
            // overload returns false for it.
            return this.Equals(obj as CameraProperty);
        }

        /// <summary>
        /// Returns true if CameraProperty instances are equal
        /// </summary>
        /// <param name="other">Instance of CameraProperty to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(CameraProperty other)
        {
            if (other == null)
                return false;

            // Falls through to object.Equals, which compares references. A Copy() of this instance
            // therefore returns false even though every field matches.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Reference-based hash, consistent with the reference equality above, so instances
            // stay usable as dictionary keys after a property changes.
            return base.GetHashCode();
        }
        
        // add util methods
        private T CopyProperty<T>(T other)
        {
            // Null is passed back unchanged, so an empty nullable or null string copies as null.
            if (other == null)
                return other;

            // if value type or string
            var type = other.GetType();
            // A boxed nullable already reports its underlying type, so this unwrap only matters if
            // a Nullable type ever reaches here directly.
            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            // Each field in this class is a string, a primitive such as bool, double or int, or an
            // enum, so CopyFrom always returns at this point.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }

            // Any other type is assumed to expose a parameterless Copy(), resolved at run time. A
            // type without one throws a RuntimeBinderException.
            var myMethod = (other as dynamic).Copy();
            return ((T)myMethod);
        }
        
        /// <summary>
        /// Copy another object
        /// </summary>
        /// <param name="other">The copy-from object</param> 
        public virtual void CopyFrom(CameraProperty other)
        {
            // Assigns through the setters in declaration order, so a subscriber on this instance
            // receives one PropertyChanged per differing field, in that order. A null argument
            // throws a NullReferenceException at this first read.
            Name = this.CopyProperty<string>(other.Name);
            Auto = this.CopyProperty<bool?>(other.Auto);
            PointName = this.CopyProperty<string>(other.PointName);
            IsWritable = this.CopyProperty<bool?>(other.IsWritable);
            MinValue = this.CopyProperty<double?>(other.MinValue);
            MaxValue = this.CopyProperty<double?>(other.MaxValue);
            CanWrite = this.CopyProperty<bool?>(other.CanWrite);
            IsEnabled = this.CopyProperty<bool?>(other.IsEnabled);
            IsControlProperty = this.CopyProperty<bool?>(other.IsControlProperty);
            CameraTypes = this.CopyProperty<int?>(other.CameraTypes);
            // The enum value is returned as-is by CopyProperty, so this copies the value directly.
            ControlProperty = this.CopyProperty<CameraControlProperty>(other.ControlProperty);
        }

        /// <summary>
        /// Copy the object
        /// </summary>
        /// <returns>CameraProperty</returns>
        public virtual CameraProperty Copy()
        {
            // The new instance has no subscribers, so the CopyFrom call raises no visible events.
            var copy = new CameraProperty();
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
			// Copying the delegate to a local first means a handler that unsubscribes on another
			// thread cannot leave a null delegate between the check and the call.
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
            // Yields no results, so DataAnnotations validation always treats an instance as valid,
            // whatever its range or flags hold.
            yield break;
        }
    }
}
