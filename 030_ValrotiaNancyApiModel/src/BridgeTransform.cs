using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Value transform used by bridging. Only the DataMember properties below reach JSON. With
    /// EmitDefaultValue=false an unset (null) property is left out entirely, while false and 0 are
    /// still sent.
    /// </summary>
    [DataContract]
    public class BridgeTransform : IEquatable<BridgeTransform>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BridgeTransform" /> class.
        /// </summary>
        public BridgeTransform() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BridgeTransform" /> class.
        /// </summary>
        /// <param name="Name">Gets or Sets Name.</param>
        /// <param name="Flags">Gets or Sets Flags.</param>
        /// <param name="IsDirectCopy">Gets or Sets IsDirectCopy.</param>
        /// <param name="IsLinearTransform">Gets or Sets IsLinearTransform.</param>
        /// <param name="IsLinearRangeMap">Gets or Sets IsLinearRangeMap.</param>
        /// <param name="IsForward">Gets or Sets IsForward.</param>
        /// <param name="IsInverse">Gets or Sets IsInverse.</param>
        /// <param name="IsForceConsistency">Gets or Sets IsForceConsistency.</param>
        /// <param name="IsClampMin">Gets or Sets IsClampMin.</param>
        /// <param name="IsClampMax">Gets or Sets IsClampMax.</param>
        /// <param name="Multiply">Gets or Sets Multiply.</param>
        /// <param name="Add">Gets or Sets Add.</param>
        /// <param name="SrcMin">Gets or Sets SrcMin.</param>
        /// <param name="SrcMax">Gets or Sets SrcMax.</param>
        /// <param name="DstMin">Gets or Sets DstMin.</param>
        /// <param name="DstMax">Gets or Sets DstMax.</param>
        public BridgeTransform(string Name = null, int? Flags = null, bool? IsDirectCopy = null, bool? IsLinearTransform = null, bool? IsLinearRangeMap = null, bool? IsForward = null, bool? IsInverse = null, bool? IsForceConsistency = null, bool? IsClampMin = null, bool? IsClampMax = null, double? Multiply = null, double? Add = null, double? SrcMin = null, double? SrcMax = null, double? DstMin = null, double? DstMax = null)
        {
            // Each assignment goes through its property setter. No handler can be attached yet, so
            // construction raises no PropertyChanged events.
            this.Name = Name;
            this.Flags = Flags;
            this.IsDirectCopy = IsDirectCopy;
            this.IsLinearTransform = IsLinearTransform;
            this.IsLinearRangeMap = IsLinearRangeMap;
            this.IsForward = IsForward;
            this.IsInverse = IsInverse;
            this.IsForceConsistency = IsForceConsistency;
            this.IsClampMin = IsClampMin;
            this.IsClampMax = IsClampMax;
            this.Multiply = Multiply;
            this.Add = Add;
            this.SrcMin = SrcMin;
            this.SrcMax = SrcMax;
            this.DstMin = DstMin;
            this.DstMax = DstMax;
        }
        
        private string _Name;
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get { return _Name; }
            set
            {
                // Ordinal comparison means assigning an identical string raises no event, but a
                // change only in letter case does.
                if (string.Equals(_Name, value, StringComparison.Ordinal)) return;

                _Name = value;

                OnPropertyChanged("Name");
            }
        }
        private int? _Flags;
        /// <summary>
        /// Gets or Sets Flags
        /// </summary>
        [DataMember(Name="Flags", EmitDefaultValue=false)]
        public int? Flags
        {
            get { return _Flags; }
            set
            {
                // Nullable.Equals treats two nulls as equal and compares the values otherwise.
                // Re-assigning the current value, including null, therefore raises no
                // PropertyChanged.
                if (System.Nullable.Equals(_Flags, value)) return;

                _Flags = value;

                OnPropertyChanged("Flags");
            }
        }
        private bool? _IsDirectCopy;
        /// <summary>
        /// Gets or Sets IsDirectCopy
        /// </summary>
        [DataMember(Name="IsDirectCopy", EmitDefaultValue=false)]
        public bool? IsDirectCopy
        {
            get { return _IsDirectCopy; }
            set
            {
                if (System.Nullable.Equals(_IsDirectCopy, value)) return;

                _IsDirectCopy = value;

                OnPropertyChanged("IsDirectCopy");
            }
        }
        private bool? _IsLinearTransform;
        /// <summary>
        /// Gets or Sets IsLinearTransform
        /// </summary>
        [DataMember(Name="IsLinearTransform", EmitDefaultValue=false)]
        public bool? IsLinearTransform
        {
            get { return _IsLinearTransform; }
            set
            {
                if (System.Nullable.Equals(_IsLinearTransform, value)) return;

                _IsLinearTransform = value;

                OnPropertyChanged("IsLinearTransform");
            }
        }
        private bool? _IsLinearRangeMap;
        /// <summary>
        /// Gets or Sets IsLinearRangeMap
        /// </summary>
        [DataMember(Name="IsLinearRangeMap", EmitDefaultValue=false)]
        public bool? IsLinearRangeMap
        {
            get { return _IsLinearRangeMap; }
            set
            {
                if (System.Nullable.Equals(_IsLinearRangeMap, value)) return;

                _IsLinearRangeMap = value;

                OnPropertyChanged("IsLinearRangeMap");
            }
        }
        private bool? _IsForward;
        /// <summary>
        /// Gets or Sets IsForward
        /// </summary>
        [DataMember(Name="IsForward", EmitDefaultValue=false)]
        public bool? IsForward
        {
            get { return _IsForward; }
            set
            {
                if (System.Nullable.Equals(_IsForward, value)) return;

                _IsForward = value;

                OnPropertyChanged("IsForward");
            }
        }
        private bool? _IsInverse;
        /// <summary>
        /// Gets or Sets IsInverse
        /// </summary>
        [DataMember(Name="IsInverse", EmitDefaultValue=false)]
        public bool? IsInverse
        {
            get { return _IsInverse; }
            set
            {
                if (System.Nullable.Equals(_IsInverse, value)) return;

                _IsInverse = value;

                OnPropertyChanged("IsInverse");
            }
        }
        private bool? _IsForceConsistency;
        /// <summary>
        /// Gets or Sets IsForceConsistency
        /// </summary>
        [DataMember(Name="IsForceConsistency", EmitDefaultValue=false)]
        public bool? IsForceConsistency
        {
            get { return _IsForceConsistency; }
            set
            {
                if (System.Nullable.Equals(_IsForceConsistency, value)) return;

                _IsForceConsistency = value;

                OnPropertyChanged("IsForceConsistency");
            }
        }
        private bool? _IsClampMin;
        /// <summary>
        /// Gets or Sets IsClampMin
        /// </summary>
        [DataMember(Name="IsClampMin", EmitDefaultValue=false)]
        public bool? IsClampMin
        {
            get { return _IsClampMin; }
            set
            {
                if (System.Nullable.Equals(_IsClampMin, value)) return;

                _IsClampMin = value;

                OnPropertyChanged("IsClampMin");
            }
        }
        private bool? _IsClampMax;
        /// <summary>
        /// Gets or Sets IsClampMax
        /// </summary>
        [DataMember(Name="IsClampMax", EmitDefaultValue=false)]
        public bool? IsClampMax
        {
            get { return _IsClampMax; }
            set
            {
                if (System.Nullable.Equals(_IsClampMax, value)) return;

                _IsClampMax = value;

                OnPropertyChanged("IsClampMax");
            }
        }
        private double? _Multiply;
        /// <summary>
        /// Gets or Sets Multiply
        /// </summary>
        [DataMember(Name="Multiply", EmitDefaultValue=false)]
        public double? Multiply
        {
            get { return _Multiply; }
            set
            {
                // double.Equals treats NaN as equal to NaN, so setting NaN twice in a row raises
                // only one event.
                if (System.Nullable.Equals(_Multiply, value)) return;

                _Multiply = value;

                OnPropertyChanged("Multiply");
            }
        }
        private double? _Add;
        /// <summary>
        /// Gets or Sets Add
        /// </summary>
        [DataMember(Name="Add", EmitDefaultValue=false)]
        public double? Add
        {
            get { return _Add; }
            set
            {
                if (System.Nullable.Equals(_Add, value)) return;

                _Add = value;

                OnPropertyChanged("Add");
            }
        }
        private double? _SrcMin;
        /// <summary>
        /// Gets or Sets SrcMin
        /// </summary>
        [DataMember(Name="SrcMin", EmitDefaultValue=false)]
        public double? SrcMin
        {
            get { return _SrcMin; }
            set
            {
                if (System.Nullable.Equals(_SrcMin, value)) return;

                _SrcMin = value;

                OnPropertyChanged("SrcMin");
            }
        }
        private double? _SrcMax;
        /// <summary>
        /// Gets or Sets SrcMax
        /// </summary>
        [DataMember(Name="SrcMax", EmitDefaultValue=false)]
        public double? SrcMax
        {
            get { return _SrcMax; }
            set
            {
                if (System.Nullable.Equals(_SrcMax, value)) return;

                _SrcMax = value;

                OnPropertyChanged("SrcMax");
            }
        }
        private double? _DstMin;
        /// <summary>
        /// Gets or Sets DstMin
        /// </summary>
        [DataMember(Name="DstMin", EmitDefaultValue=false)]
        public double? DstMin
        {
            get { return _DstMin; }
            set
            {
                if (System.Nullable.Equals(_DstMin, value)) return;

                _DstMin = value;

                OnPropertyChanged("DstMin");
            }
        }
        private double? _DstMax;
        /// <summary>
        /// Gets or Sets DstMax
        /// </summary>
        [DataMember(Name="DstMax", EmitDefaultValue=false)]
        public double? DstMax
        {
            get { return _DstMax; }
            set
            {
                if (System.Nullable.Equals(_DstMax, value)) return;

                _DstMax = value;

                OnPropertyChanged("DstMax");
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null member appends nothing, so an unset value shows as an empty field after its
            // label.
            var sb = new StringBuilder();
            sb.Append("class BridgeTransform {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Flags: ").Append(Flags).Append("\n");
            sb.Append("  IsDirectCopy: ").Append(IsDirectCopy).Append("\n");
            sb.Append("  IsLinearTransform: ").Append(IsLinearTransform).Append("\n");
            sb.Append("  IsLinearRangeMap: ").Append(IsLinearRangeMap).Append("\n");
            sb.Append("  IsForward: ").Append(IsForward).Append("\n");
            sb.Append("  IsInverse: ").Append(IsInverse).Append("\n");
            sb.Append("  IsForceConsistency: ").Append(IsForceConsistency).Append("\n");
            sb.Append("  IsClampMin: ").Append(IsClampMin).Append("\n");
            sb.Append("  IsClampMax: ").Append(IsClampMax).Append("\n");
            sb.Append("  Multiply: ").Append(Multiply).Append("\n");
            sb.Append("  Add: ").Append(Add).Append("\n");
            sb.Append("  SrcMin: ").Append(SrcMin).Append("\n");
            sb.Append("  SrcMax: ").Append(SrcMax).Append("\n");
            sb.Append("  DstMin: ").Append(DstMin).Append("\n");
            sb.Append("  DstMax: ").Append(DstMax).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft honours the DataContract and DataMember attributes. Null members are
            // therefore omitted here, and JSON names come from each DataMember Name.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as BridgeTransform);
        }

        /// <summary>
        /// Returns true if BridgeTransform instances are equal
        /// </summary>
        /// <param name="other">Instance of BridgeTransform to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(BridgeTransform other)
        {
            // This also covers a non-BridgeTransform passed to Equals(object), since the "as" cast
            // turns it into null.
            if (other == null)
                return false;

            // base.Equals is reference equality. Two instances holding identical values, including
            // an instance and its Copy(), are not equal.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The reference-based hash matches the reference-based Equals, so hashed collections
            // treat each instance as distinct.
            return base.GetHashCode();
        }

        /// <summary>
        /// Default implementation of copy
        /// </summary>
        /// <returns></returns>
        private T CopyProperty<T>(T other)
        {
            // A null stays null; GetType below would throw on it.
            if (other == null)
                return other;

            var otherType = other.GetType();
            if (Nullable.GetUnderlyingType(otherType) != null)
            {
                otherType = Nullable.GetUnderlyingType(otherType);
            }

            // int, bool, double and string are value types or immutable, so they are returned as
            // they are. Any other type must expose a Copy() method, or the dynamic call fails at
            // run time with a RuntimeBinderException.
            if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string))
                return other;

            dynamic o = other;

            return o.Copy();
        }

        /// <summary>
        /// Make a deep copy of this type by merging values in a given instance
        /// Requires each complex property to have a Copy() method
        /// </summary>
        /// <param name="other"></param>
        public virtual void CopyFrom(BridgeTransform other)
        {
             // other must not be null. Each value goes through its setter, so listeners on this
             // instance get one PropertyChanged per property whose value actually changes, in this
             // order.
             Name = CopyProperty(other.Name);
             Flags = CopyProperty(other.Flags);
             IsDirectCopy = CopyProperty(other.IsDirectCopy);
             IsLinearTransform = CopyProperty(other.IsLinearTransform);
             IsLinearRangeMap = CopyProperty(other.IsLinearRangeMap);
             IsForward = CopyProperty(other.IsForward);
             IsInverse = CopyProperty(other.IsInverse);
             IsForceConsistency = CopyProperty(other.IsForceConsistency);
             IsClampMin = CopyProperty(other.IsClampMin);
             IsClampMax = CopyProperty(other.IsClampMax);
             Multiply = CopyProperty(other.Multiply);
             Add = CopyProperty(other.Add);
             SrcMin = CopyProperty(other.SrcMin);
             SrcMax = CopyProperty(other.SrcMax);
             DstMin = CopyProperty(other.DstMin);
             DstMax = CopyProperty(other.DstMax);
        }

        /// <summary>
        /// Make a deep copy of this instance
        /// </summary>
        /// <returns></returns>
        public virtual BridgeTransform Copy()
        {
            // The fresh instance has no listeners, so copying into it raises no events. Handlers
            // attached to the source are not carried over.
            var copy = new BridgeTransform();
            copy.CopyFrom(this);
            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate once into a local means a handler removed between the check and
            // the call cannot cause a null invocation.
            var tempEvent = PropertyChanged;
            if (tempEvent != null)
            {
                tempEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked; validation always succeeds.
            yield break;
        }
    }
}
