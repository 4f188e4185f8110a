/*
 * Holds one Modbus point or range mapping as a data-contract model. Every property is nullable,
 * and each setter raises PropertyChanged only when the new value differs from the stored one.
 * Serialization goes through Newtonsoft.Json, which reads the DataContract and DataMember
 * attributes, so JSON keys follow the Name values. Copy builds a fresh instance and fills it
 * through CopyFrom, which passes each value through CopyProperty so that nested Transform and
 * DataType objects get their own Copy call. Equality and hashing stay reference-based, and
 * validation reports no errors.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Linq;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// DataContract makes serialization opt-in: only members marked DataMember are written, under
    /// the given Name, both by DataContractSerializer and by Newtonsoft.Json.
    /// </summary>
    [DataContract]
    public class ModbusPointOrRangeMap : IEquatable<ModbusPointOrRangeMap>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields start null, and only the setters pair an assignment with the change check
        /// and event, so writing a field directly from inside the class would change the value
        /// without notifying subscribers.
        /// </summary>
        private string _pointName;
        private ModbusTransform _transform;
        private string _block;
        private string _type;
        private int? _address;
        private int? _arrayLength;
        private int? _bitStart;
        private int? _bitEnd;
        private bool? _allowWrite;
        private double? _deadband;
        private string _dataTypeId;
        private int? _count;
        private int? _nameOffset;
        private bool? _isRange;
        private ModbusDataType _dataType;

        [DataMember(Name="PointName", EmitDefaultValue=false)]
        public string PointName
        {
            get { return _pointName; }
            set
            {
                // The comparison is ordinal, so a change in case alone, such as "Temp1" to
                // "temp1", counts as a change and raises the event. Two nulls compare equal, so
                // clearing an already-null name raises nothing.
                if (string.Equals(_pointName, value, StringComparison.Ordinal))
                    return;
                _pointName = value;
                OnPropertyChanged("PointName");
            }
        }

        [DataMember(Name="Transform", EmitDefaultValue=false)]
        public ModbusTransform Transform
        {
            get { return _transform; }
            set
            {
                // object.Equals returns true for the same reference or for two nulls, and
                // otherwise defers to ModbusTransform's own Equals, so whether an equal but
                // distinct transform raises the event depends on that type.
                if (object.Equals(_transform, value))
                    return;
                _transform = value;
                OnPropertyChanged("Transform");
            }
        }

        [DataMember(Name="Block", EmitDefaultValue=false)]
        public string Block
        {
            get { return _block; }
            set
            {
                if (string.Equals(_block, value, StringComparison.Ordinal))
                    return;
                _block = value;
                OnPropertyChanged("Block");
            }
        }

        [DataMember(Name="Type", EmitDefaultValue=false)]
        public string Type
        {
            get { return _type; }
            set
            {
                if (string.Equals(_type, value, StringComparison.Ordinal))
                    return;
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        [DataMember(Name="Address", EmitDefaultValue=false)]
        public int? Address
        {
            get { return _address; }
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the values.
                // Setting Address from 40 to 40 fires nothing, while setting it from 40 to null
                // fires PropertyChanged once.
                if (Nullable.Equals(_address, value))
                    return;
                _address = value;
                OnPropertyChanged("Address");
            }
        }

        [DataMember(Name="ArrayLength", EmitDefaultValue=false)]
        public int? ArrayLength
        {
            get { return _arrayLength; }
            set
            {
                if (Nullable.Equals(_arrayLength, value))
                    return;
                _arrayLength = value;
                OnPropertyChanged("ArrayLength");
            }
        }

        [DataMember(Name="BitStart", EmitDefaultValue=false)]
        public int? BitStart
        {
            get { return _bitStart; }
            set
            {
                if (Nullable.Equals(_bitStart, value))
                    return;
                _bitStart = value;
                OnPropertyChanged("BitStart");
            }
        }

        [DataMember(Name="BitEnd", EmitDefaultValue=false)]
        public int? BitEnd
        {
            get { return _bitEnd; }
            set
            {
                if (Nullable.Equals(_bitEnd, value))
                    return;
                _bitEnd = value;
                OnPropertyChanged("BitEnd");
            }
        }

        [DataMember(Name="AllowWrite", EmitDefaultValue=false)]
        public bool? AllowWrite
        {
            get { return _allowWrite; }
            set
            {
                if (Nullable.Equals(_allowWrite, value))
                    return;
                _allowWrite = value;
                OnPropertyChanged("AllowWrite");
            }
        }

        [DataMember(Name="Deadband", EmitDefaultValue=false)]
        public double? Deadband
        {
            get { return _deadband; }
            set
            {
                // The comparison is exact, so even a tiny difference such as 0.5 to 0.50000001
                // counts as a change and raises the event.
                if (Nullable.Equals(_deadband, value))
                    return;
                _deadband = value;
                OnPropertyChanged("Deadband");
            }
        }

        [DataMember(Name="DataTypeId", EmitDefaultValue=false)]
        public string DataTypeId
        {
            get { return _dataTypeId; }
            set
            {
                if (string.Equals(_dataTypeId, value, StringComparison.Ordinal))
                    return;
                _dataTypeId = value;
                OnPropertyChanged("DataTypeId");
            }
        }

        [DataMember(Name="Count", EmitDefaultValue=false)]
        public int? Count
        {
            get { return _count; }
            set
            {
                if (Nullable.Equals(_count, value))
                    return;
                _count = value;
                OnPropertyChanged("Count");
            }
        }

        [DataMember(Name="NameOffset", EmitDefaultValue=false)]
        public int? NameOffset
        {
            get { return _nameOffset; }
            set
            {
                if (Nullable.Equals(_nameOffset, value))
                    return;
                _nameOffset = value;
                OnPropertyChanged("NameOffset");
            }
        }

        [DataMember(Name="IsRange", EmitDefaultValue=false)]
        public bool? IsRange
        {
            get { return _isRange; }
            set
            {
                if (Nullable.Equals(_isRange, value))
                    return;
                _isRange = value;
                OnPropertyChanged("IsRange");
            }
        }

        [DataMember(Name="DataType", EmitDefaultValue=false)]
        public ModbusDataType DataType
        {
            get { return _dataType; }
            set
            {
                // Same rule as Transform: a skipped notification for a distinct DataType instance
                // depends on how ModbusDataType defines Equals.
                if (object.Equals(_dataType, value))
                    return;
                _dataType = value;
                OnPropertyChanged("DataType");
            }
        }

        /// <summary>
        /// new ModbusPointOrRangeMap() binds to this parameterless overload rather than to the
        /// all-optional one below, because C# prefers the candidate that needs no default
        /// arguments. Every field stays null.
        /// </summary>
        public ModbusPointOrRangeMap() {}

        /// <summary>
        /// Each argument goes through its property setter, and no handler can be attached yet, so
        /// the PropertyChanged calls made here reach no one. The parameter names match the property
        /// names, which is why this. is needed to reach the properties.
        /// </summary>
        public ModbusPointOrRangeMap(string PointName = null, ModbusTransform Transform = null, string Block = null, string Type = null, int? Address = null, int? ArrayLength = null, int? BitStart = null, int? BitEnd = null, bool? AllowWrite = null, double? Deadband = null, string DataTypeId = null, int? Count = null, int? NameOffset = null, bool? IsRange = null, ModbusDataType DataType = null)
        {
            
            this.PointName = PointName;
            
            this.Transform = Transform;
            
            this.Block = Block;
            
            this.Type = Type;
            
            this.Address = Address;
            
            this.ArrayLength = ArrayLength;
            
            this.BitStart = BitStart;
            
            this.BitEnd = BitEnd;
            
            this.AllowWrite = AllowWrite;
            
            this.Deadband = Deadband;
            
            this.DataTypeId = DataTypeId;
            
            this.Count = Count;
            
            this.NameOffset = NameOffset;
            
            this.IsRange = IsRange;
            
            this.DataType = DataType;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // StringBuilder.Append of a null string or a null nullable value appends nothing, so
            // an unset member shows as an empty value after its label. Transform and DataType are
            // rendered by their own ToString.
            var sb = new StringBuilder();
            sb.Append("class ModbusPointOrRangeMap {\n");
            sb.Append("  PointName: ").Append(PointName).Append("\n");
            sb.Append("  Transform: ").Append(Transform).Append("\n");
            sb.Append("  Block: ").Append(Block).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  Address: ").Append(Address).Append("\n");
            sb.Append("  ArrayLength: ").Append(ArrayLength).Append("\n");
            sb.Append("  BitStart: ").Append(BitStart).Append("\n");
            sb.Append("  BitEnd: ").Append(BitEnd).Append("\n");
            sb.Append("  AllowWrite: ").Append(AllowWrite).Append("\n");
            sb.Append("  Deadband: ").Append(Deadband).Append("\n");
            sb.Append("  DataTypeId: ").Append(DataTypeId).Append("\n");
            sb.Append("  Count: ").Append(Count).Append("\n");
            sb.Append("  NameOffset: ").Append(NameOffset).Append("\n");
            sb.Append("  IsRange: ").Append(IsRange).Append("\n");
            sb.Append("  DataType: ").Append(DataType).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft.Json uses the DataMember names and, because EmitDefaultValue is false,
            // omits members that are null. Indented spreads the output over several lines.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast turns any object that is not a ModbusPointOrRangeMap into null, which
            // the typed overload reports as not equal.
            return this.Equals(obj as ModbusPointOrRangeMap);
        }

        /// <summary>
        /// Returns true if ModbusPointOrRangeMap instances are equal
        /// </summary>
        /// <param name="other">Instance of ModbusPointOrRangeMap to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ModbusPointOrRangeMap other)
        {
            if (other == null)
                return false;

            // base.Equals is object.Equals, so this is reference equality. Two maps with identical
            // property values, such as a map and its Copy, are not equal.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash is reference-based, matching Equals, so a map used as a dictionary key can
            // have its properties changed afterwards without being lost from the dictionary.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns null as null, returns values of primitive, enum and string type as they are, and
        /// asks any other object for its own copy.
        /// </summary>
        private T CopyProperty<T>(T other) {
            if (other == null)
                return other;
                
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null) {
                type = Nullable.GetUnderlyingType(type);
            }

            // An int? holding 5 or a double? reaches this check as a primitive and comes back
            // unchanged. A string is returned as the same reference, which is harmless because
            // strings are immutable.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            // The dynamic call binds to Copy at run time on the actual type, so Transform and
            // DataType need a public Copy method. Without one, the runtime binder throws instead
            // of the compiler reporting an error.
            return ((dynamic) other).Copy();
        }

        /// <summary>
        /// Assigns every property through its setter, so a subscriber on this instance sees one
        /// PropertyChanged for each property whose value actually differs. other must not be null,
        /// because its members are read without a check.
        /// </summary>
        public virtual void CopyFrom(ModbusPointOrRangeMap other) {
            this.PointName = CopyProperty<string>(other.PointName);
                
            this.Transform = CopyProperty<ModbusTransform>(other.Transform);
                
            this.Block = CopyProperty<string>(other.Block);
                
            this.Type = CopyProperty<string>(other.Type);
                
            this.Address = CopyProperty<int? >(other.Address);
                
            this.ArrayLength = CopyProperty<int? >(other.ArrayLength);
                
            this.BitStart = CopyProperty<int? >(other.BitStart);
                
            this.BitEnd = CopyProperty<int? >(other.BitEnd);
                
            this.AllowWrite = CopyProperty<bool? >(other.AllowWrite);
                
            this.Deadband = CopyProperty<double? >(other.Deadband);
                
            this.DataTypeId = CopyProperty<string>(other.DataTypeId);
                
            this.Count = CopyProperty<int? >(other.Count);
                
            this.NameOffset = CopyProperty<int? >(other.NameOffset);
                
            this.IsRange = CopyProperty<bool? >(other.IsRange);
                
            this.DataType = CopyProperty<ModbusDataType>(other.DataType);
                
        }

        /// <summary>
        /// Starts from an empty map and fills it with CopyFrom. The result gets its Transform and
        /// DataType from their Copy methods rather than sharing the references, and it has no
        /// PropertyChanged subscribers.
        /// </summary>
        public virtual ModbusPointOrRangeMap Copy() {
            var o = new ModbusPointOrRangeMap();
            o.CopyFrom(this);
            return o;
        }

        #region Property changed event handling

        /// <summary>
        /// Event fired after any property of this object changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName) 
        {
            // Reading the event into a local first keeps the null check and the call on the same
            // delegate, so a handler removed on another thread in between cannot cause a
            // NullReferenceException.
            var handler = PropertyChanged;
            if(handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


        /// <summary>
        /// This explicit implementation yields no results, and no property carries validation
        /// attributes, so Validator finds no errors for any map.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
