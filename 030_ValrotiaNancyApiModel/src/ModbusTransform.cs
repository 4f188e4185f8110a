using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;



namespace Valrotia.NancyApi.Model
{
        /// <summary>
        /// Scaling settings between Modbus values and point values, either as a linear
        /// multiply-and-add or as a range mapping. Every member except PointType and Mode is
        /// nullable, and a null member is left out of the serialized output.
        /// </summary>
        [DataContract]
        public class ModbusTransform :  IEquatable<ModbusTransform>, IValidatableObject, INotifyPropertyChanged
        {
        #pragma warning disable 1591

                
                /// <summary>
                /// The parameterless constructor leaves PointType and Mode at their enum's zero
                /// value. That value need not match the Int8 and Direct defaults of the other
                /// constructor.
                /// </summary>
                private ModbusPointType _pointType;

        
                private ModbusTransformMode _mode;

        
                private double? _multiply;

        
                private double? _add;

        
                private double? _modbusMin;

        
                private double? _modbusMax;

        
                private double? _pointMin;

        
                private double? _pointMax;

        
                private bool? _clampMin;

        
                private bool? _clampMax;

        
                private bool? _convertType;


        #pragma warning restore 1591

        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusTransform" /> class.
        /// </summary>
        public ModbusTransform() { }

        
        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusTransform" />class.
                /// </summary>
                /// <param name="PointType">Point Type (default to Int8).</param>
                /// <param name="Mode">Scaling Method (default to Direct).</param>
                        /// <param name="Multiply">Linear Transform: Multiply by this value (dafault = 1).</param>
                        /// <param name="Add">Linear Transform: Add this value (dafault = 0).</param>
                        /// <param name="ModbusMin">Range Mapping: Modbus Min.</param>
                        /// <param name="ModbusMax">Range Mapping: Modbus Max.</param>
                        /// <param name="PointMin">Range Mapping: Point Min.</param>
                        /// <param name="PointMax">Range Mapping: Point Max.</param>
                        /// <param name="ClampMin">Limit transformed values to Min. Point.</param>
                        /// <param name="ClampMax">Limit transformed values to Max. Point.</param>
                        /// <param name="ConvertType">Convert to native Point Type.  (Usually only false when Point Type is String).</param>
                        public ModbusTransform(ModbusPointType PointType = ModbusPointType.Int8, ModbusTransformMode Mode = ModbusTransformMode.Direct, double? Multiply = null, double? Add = null, double? ModbusMin = null, double? ModbusMax = null, double? PointMin = null, double? PointMax = null, bool? ClampMin = null, bool? ClampMax = null, bool? ConvertType = null)
            {
                this.PointType = PointType;
                this.Mode = Mode;
                this.Multiply = Multiply;
                this.Add = Add;
                this.ModbusMin = ModbusMin;
                this.ModbusMax = ModbusMax;
                this.PointMin = PointMin;
                this.PointMax = PointMax;
                this.ClampMin = ClampMin;
                this.ClampMax = ClampMax;
                this.ConvertType = ConvertType;
                }
            
            
        /// <summary>
        /// Point Type
        /// </summary>
        /// <value>Point Type</value>
        [DataMember(Name="PointType", EmitDefaultValue=false)]
        public ModbusPointType PointType
        {
            get {
                return _pointType;
            }
            set {
                // With EmitDefaultValue false, a PointType at the enum's zero value is dropped
                // from the output. Reading it back through the parameterless constructor gives
                // that zero value, not the Int8 constructor default.
                if(object.Equals(_pointType, value)) {
                    return;
                }
                _pointType = value;
                OnPropertyChanged("PointType");
            }
        }

        
        /// <summary>
        /// Scaling Method
        /// </summary>
        /// <value>Scaling Method</value>
        [DataMember(Name="Mode", EmitDefaultValue=false)]
        public ModbusTransformMode Mode
        {
            get {
                return _mode;
            }
            set {
                if(object.Equals(_mode, value)) {
                    return;
                }
                _mode = value;
                OnPropertyChanged("Mode");
            }
        }

        
        /// <summary>
        /// Linear Transform: Multiply by this value (dafault = 1)
        /// </summary>
        /// <value>Linear Transform: Multiply by this value (dafault = 1)</value>
        [DataMember(Name="Multiply", EmitDefaultValue=false)]
        public double? Multiply
        {
            get {
                return _multiply;
            }
            set {
                // object.Equals on two boxed doubles compares values, so writing 2.5 over 2.5
                // raises nothing. NaN over NaN also counts as equal, and so does null over null.
                if(object.Equals(_multiply, value)) {
                    return;
                }
                _multiply = value;
                OnPropertyChanged("Multiply");
            }
        }

        
        /// <summary>
        /// Linear Transform: Add this value (dafault = 0)
        /// </summary>
        /// <value>Linear Transform: Add this value (dafault = 0)</value>
        [DataMember(Name="Add", EmitDefaultValue=false)]
        public double? Add
        {
            get {
                return _add;
            }
            set {
                if(object.Equals(_add, value)) {
                    return;
                }
                _add = value;
                OnPropertyChanged("Add");
            }
        }

        
        /// <summary>
        /// Range Mapping: Modbus Min
        /// </summary>
        /// <value>Range Mapping: Modbus Min</value>
        [DataMember(Name="ModbusMin", EmitDefaultValue=false)]
        public double? ModbusMin
        {
            get {
                return _modbusMin;
            }
            set {
                // Nothing here checks that a Min lies below its Max or that a Min and Max pair is
                // complete. Any pair of values, or a single one, is stored as given.
                if(object.Equals(_modbusMin, value)) {
                    return;
                }
                _modbusMin = value;
                OnPropertyChanged("ModbusMin");
            }
        }

        
        /// <summary>
        /// Range Mapping: Modbus Max
        /// </summary>
        /// <value>Range Mapping: Modbus Max</value>
        [DataMember(Name="ModbusMax", EmitDefaultValue=false)]
        public double? ModbusMax
        {
            get {
                return _modbusMax;
            }
            set {
                if(object.Equals(_modbusMax, value)) {
                    return;
                }
                _modbusMax = value;
                OnPropertyChanged("ModbusMax");
            }
        }

        
        /// <summary>
        /// Range Mapping: Point Min
        /// </summary>
        /// <value>Range Mapping: Point Min</value>
        [DataMember(Name="PointMin", EmitDefaultValue=false)]
        public double? PointMin
        {
            get {
                return _pointMin;
            }
            set {
                if(object.Equals(_pointMin, value)) {
                    return;
                }
                _pointMin = value;
                OnPropertyChanged("PointMin");
            }
        }

        
        /// <summary>
        /// Range Mapping: Point Max
        /// </summary>
        /// <value>Range Mapping: Point Max</value>
        [DataMember(Name="PointMax", EmitDefaultValue=false)]
        public double? PointMax
        {
            get {
                return _pointMax;
            }
            set {
                if(object.Equals(_pointMax, value)) {
                    return;
                }
                _pointMax = value;
                OnPropertyChanged("PointMax");
            }
        }

        
        /// <summary>
        /// Limit transformed values to Min. Point
        /// </summary>
        /// <value>Limit transformed values to Min. Point</value>
        [DataMember(Name="ClampMin", EmitDefaultValue=false)]
        public bool? ClampMin
        {
            get {
                return _clampMin;
            }
            set {
                // For bool? the default is null, not false. A false flag is therefore still
                // written to the output, and only null is omitted.
                if(object.Equals(_clampMin, value)) {
                    return;
                }
                _clampMin = value;
                OnPropertyChanged("ClampMin");
            }
        }

        
        /// <summary>
        /// Limit transformed values to Max. Point
        /// </summary>
        /// <value>Limit transformed values to Max. Point</value>
        [DataMember(Name="ClampMax", EmitDefaultValue=false)]
        public bool? ClampMax
        {
            get {
                return _clampMax;
            }
            set {
                if(object.Equals(_clampMax, value)) {
                    return;
                }
                _clampMax = value;
                OnPropertyChanged("ClampMax");
            }
        }

        
        /// <summary>
        /// Convert to native Point Type.  (Usually only false when Point Type is String)
        /// </summary>
        /// <value>Convert to native Point Type.  (Usually only false when Point Type is String)</value>
        [DataMember(Name="ConvertType", EmitDefaultValue=false)]
        public bool? ConvertType
        {
            get {
                return _convertType;
            }
            set {
                if(object.Equals(_convertType, value)) {
                    return;
                }
                _convertType = value;
                OnPropertyChanged("ConvertType");
            }
        }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ModbusTransform {\n");
                            // Enum values print as their member names.
                            sb.Append("  PointType: ").Append(PointType).Append("\n");
                sb.Append("  Mode: ").Append(Mode).Append("\n");
                // Nullable doubles print with the current culture, so 2.5 can appear as "2,5". A
                // null value prints nothing after the label.
                sb.Append("  Multiply: ").Append(Multiply).Append("\n");
                sb.Append("  Add: ").Append(Add).Append("\n");
                sb.Append("  ModbusMin: ").Append(ModbusMin).Append("\n");
                sb.Append("  ModbusMax: ").Append(ModbusMax).Append("\n");
                sb.Append("  PointMin: ").Append(PointMin).Append("\n");
                sb.Append("  PointMax: ").Append(PointMax).Append("\n");
                sb.Append("  ClampMin: ").Append(ClampMin).Append("\n");
                sb.Append("  ClampMax: ").Append(ClampMax).Append("\n");
                sb.Append("  ConvertType: ").Append(ConvertType).Append("\n");
                        
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ModbusTransform);
        }

        /// <summary>
        /// Returns true if ModbusTransform instances are equal
        /// </summary>
        /// <param name="other">Instance of ModbusTransform to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ModbusTransform other)
        {
            if (other == null)
                return false;

            // The base is object, so this tests reference identity. Two transforms with identical
            // settings are not equal.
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


        private T CopyProperty<T>(T other)
        {
            if (other == null)
            {
                return other;
            }

            Type type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            // A boxed nullable holds its underlying value, so double? and bool? arrive as double
            // and bool and count as primitive. For example, Multiply = 2.5 is returned as is, and
            // PointType and Mode pass through the IsEnum test.
            if (type.IsPrimitive ||
                type.IsEnum ||
                type == typeof(string))
            {
                return other;
            }

            // Any other type must expose a public Copy method found at run time, otherwise a
            // RuntimeBinderException is thrown. No member of this class reaches this line.
            return ((dynamic)other).Copy();
        }
        /// <summary>
        /// Copies values from another instance. The object on the left of the operator is the receipient of the copied values
        /// </summary>
        /// <param name="other"></param>
        public virtual void CopyFrom(ModbusTransform other)
        {
    
            // other must not be null. Every member takes the value path, so the copy shares no
            // mutable state with the source. PropertyChanged fires once for each member whose
            // value differs.
            PointType = CopyProperty(other.PointType);

    
            Mode = CopyProperty(other.Mode);

    
    
                Multiply = CopyProperty(other.Multiply);
    
    
                Add = CopyProperty(other.Add);
    
    
                ModbusMin = CopyProperty(other.ModbusMin);
    
    
                ModbusMax = CopyProperty(other.ModbusMax);
    
    
                PointMin = CopyProperty(other.PointMin);
    
    
                PointMax = CopyProperty(other.PointMax);
    
    
                ClampMin = CopyProperty(other.ClampMin);
    
    
                ClampMax = CopyProperty(other.ClampMax);
    
    
                ConvertType = CopyProperty(other.ConvertType);
    
            }

        /// <summary>
        /// Makes a copy
        /// </summary>
        /// <returns></returns>
        public virtual ModbusTransform Copy()
        {
                // CopyFrom overwrites every member afterwards, so the zero-value enum defaults of
                // the parameterless constructor never survive into the copy.
                ModbusTransform temp = new ModbusTransform();
                temp.CopyFrom(this);
                return temp;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Call to raise the event PropertyChanged
        /// </summary>
        /// <param name="propertyName">Name of property that changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means a handler removed on another thread
            // between the check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
              yield break;
        }
    }
}
