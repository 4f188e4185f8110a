/*
 * Bridge is a plain data model of about twenty nullable values: two strings, one int, several
 * flags and six doubles. It serializes through DataContract or Newtonsoft.Json and raises
 * PropertyChanged when a property's value actually changes. Every setter compares the old and new
 * value first, so the constructor, CopyFrom and direct assignment all notify the same way. Copy
 * builds a fresh instance and fills it through CopyFrom. Equality and hashing use object identity,
 * not the stored values.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// DataContract makes DataContractSerializer include only members marked DataMember, and
    /// Newtonsoft.Json honours the same attributes, so the member names here are the wire names.
    /// </summary>
    [DataContract]
    public class Bridge : IEquatable<Bridge>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// EmitDefaultValue=false drops a member whose value is null; because every property here
        /// is a reference or nullable type, an explicit 0 or false is still written and only unset
        /// values vanish.
        /// </summary>
        [DataMember(Name="Source", EmitDefaultValue=false)]
        public string Source
        { 
            get { return _Source;} 
            set 
            {
                // The ordinal comparison treats null and null as equal but null and an empty
                // string as different, so setting null to "" raises PropertyChanged while setting
                // "a" to "a" again raises nothing.
                if (!string.Equals(_Source, value, StringComparison.Ordinal))
                {
                    _Source = value;
                    OnPropertyChanged("Source");
                }
            }
        }
        /// <summary>
        /// The private backing fields carry no DataMember attribute, so serializers read and write
        /// state only through the public properties and therefore through the change-checking
        /// setters.
        /// </summary>
        private string _Source;

        [DataMember(Name="Destination", EmitDefaultValue=false)]
        public string Destination
        { 
            get { return _Destination;} 
            set 
            {
                if (!string.Equals(_Destination, value, StringComparison.Ordinal))
                {
                    _Destination = value;
                    OnPropertyChanged("Destination");
                }
            }
        }
        private string _Destination;

        /// <summary>
        /// Flags is only stored and passed along by this code; when it is null the member is
        /// omitted on output, but 0 is written.
        /// </summary>
        [DataMember(Name="Flags", EmitDefaultValue=false)]
        public int? Flags
        { 
            get { return _Flags;} 
            set 
            {
                // Nullable.Equals returns true when both are null, false when exactly one is null,
                // and otherwise compares the underlying values, so going from null to false counts
                // as a change and notifies.
                if (!Nullable.Equals(_Flags, value))
                {
                    _Flags = value;
                    OnPropertyChanged("Flags");
                }
            }
        }
        private int? _Flags;

        [DataMember(Name="IsDirectCopy", EmitDefaultValue=false)]
        public bool? IsDirectCopy
        { 
            get { return _IsDirectCopy;} 
            set 
            {
                if (!Nullable.Equals(_IsDirectCopy, value))
                {
                    _IsDirectCopy = value;
                    OnPropertyChanged("IsDirectCopy");
                }
            }
        }
        private bool? _IsDirectCopy;

        [DataMember(Name="IsLinearTransform", EmitDefaultValue=false)]
        public bool? IsLinearTransform
        { 
            get { return _IsLinearTransform;} 
            set 
            {
                if (!Nullable.Equals(_IsLinearTransform, value))
                {
                    _IsLinearTransform = value;
                    OnPropertyChanged("IsLinearTransform");
                }
            }
        }
        private bool? _IsLinearTransform;

        [DataMember(Name="IsLinearRangeMap", EmitDefaultValue=false)]
        public bool? IsLinearRangeMap
        { 
            get { return _IsLinearRangeMap;} 
            set 
            {
                if (!Nullable.Equals(_IsLinearRangeMap, value))
                {
                    _IsLinearRangeMap = value;
                    OnPropertyChanged("IsLinearRangeMap");
                }
            }
        }
        private bool? _IsLinearRangeMap;

        /// <summary>
        /// No code in this class relates IsForward to IsInverse or the other flags to each other;
        /// any combination, including both true, is stored and serialized as given.
        /// </summary>
        [DataMember(Name="IsForward", EmitDefaultValue=false)]
        public bool? IsForward
        { 
            get { return _IsForward;} 
            set 
            {
                if (!Nullable.Equals(_IsForward, value))
                {
                    _IsForward = value;
                    OnPropertyChanged("IsForward");
                }
            }
        }
        private bool? _IsForward;

        [DataMember(Name="IsInverse", EmitDefaultValue=false)]
        public bool? IsInverse
        { 
            get { return _IsInverse;} 
            set 
            {
                if (!Nullable.Equals(_IsInverse, value))
                {
                    _IsInverse = value;
                    OnPropertyChanged("IsInverse");
                }
            }
        }
        private bool? _IsInverse;

        [DataMember(Name="IsForceConsistency", EmitDefaultValue=false)]
        public bool? IsForceConsistency
        { 
            get { return _IsForceConsistency;} 
            set 
            {
                if (!Nullable.Equals(_IsForceConsistency, value))
                {
                    _IsForceConsistency = value;
                    OnPropertyChanged("IsForceConsistency");
                }
            }
        }
        private bool? _IsForceConsistency;

        [DataMember(Name="IsClampMin", EmitDefaultValue=false)]
        public bool? IsClampMin
        { 
            get { return _IsClampMin;} 
            set 
            {
                if (!Nullable.Equals(_IsClampMin, value))
                {
                    _IsClampMin = value;
                    OnPropertyChanged("IsClampMin");
                }
            }
        }
        private bool? _IsClampMin;

        [DataMember(Name="IsClampMax", EmitDefaultValue=false)]
        public bool? IsClampMax
        { 
            get { return _IsClampMax;} 
            set 
            {
                if (!Nullable.Equals(_IsClampMax, value))
                {
                    _IsClampMax = value;
                    OnPropertyChanged("IsClampMax");
                }
            }
        }
        private bool? _IsClampMax;

        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        { 
            get { return _IsEnabled;} 
            set 
            {
                if (!Nullable.Equals(_IsEnabled, value))
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        private bool? _IsEnabled;

        [DataMember(Name="Multiply", EmitDefaultValue=false)]
        public double? Multiply
        { 
            get { return _Multiply;} 
            set 
            {
                // For doubles the underlying comparison is double.Equals, which treats NaN as
                // equal to NaN, so assigning NaN over NaN raises no event, while 0.0 and -0.0 also
                // compare equal.
                if (!Nullable.Equals(_Multiply, value))
                {
                    _Multiply = value;
                    OnPropertyChanged("Multiply");
                }
            }
        }
        private double? _Multiply;

        [DataMember(Name="Add", EmitDefaultValue=false)]
        public double? Add
        { 
            get { return _Add;} 
            set 
            {
                if (!Nullable.Equals(_Add, value))
                {
                    _Add = value;
                    OnPropertyChanged("Add");
                }
            }
        }
        private double? _Add;

        /// <summary>
        /// SrcMin, SrcMax, DstMin and DstMax are stored independently; nothing here checks that a
        /// minimum is below its maximum or that all four are set together.
        /// </summary>
        [DataMember(Name="SrcMin", EmitDefaultValue=false)]
        public double? SrcMin
        { 
            get { return _SrcMin;} 
            set 
            {
                if (!Nullable.Equals(_SrcMin, value))
                {
                    _SrcMin = value;
                    OnPropertyChanged("SrcMin");
                }
            }
        }
        private double? _SrcMin;

        [DataMember(Name="SrcMax", EmitDefaultValue=false)]
        public double? SrcMax
        { 
            get { return _SrcMax;} 
            set 
            {
                if (!Nullable.Equals(_SrcMax, value))
                {
                    _SrcMax = value;
                    OnPropertyChanged("SrcMax");
                }
            }
        }
        private double? _SrcMax;

        [DataMember(Name="DstMin", EmitDefaultValue=false)]
        public double? DstMin
        { 
            get { return _DstMin;} 
            set 
            {
                if (!Nullable.Equals(_DstMin, value))
                {
                    _DstMin = value;
                    OnPropertyChanged("DstMin");
                }
            }
        }
        private double? _DstMin;

        [DataMember(Name="DstMax", EmitDefaultValue=false)]
        public double? DstMax
        { 
            get { return _DstMax;} 
            set 
            {
                if (!Nullable.Equals(_DstMax, value))
                {
                    _DstMax = value;
                    OnPropertyChanged("DstMax");
                }
            }
        }
        private double? _DstMax;

        [DataMember(Name="IsSelected", EmitDefaultValue=false)]
        public bool? IsSelected
        { 
            get { return _IsSelected;} 
            set 
            {
                if (!Nullable.Equals(_IsSelected, value))
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        private bool? _IsSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="Bridge" /> class.
        /// </summary>
        public Bridge(){}

        /// <summary>
        /// Initializes a new instance of the <see cref="Bridge" /> class.
        /// </summary>
        /// <param name="Source">Source.</param>
        /// <param name="Destination">Destination.</param>
        /// <param name="Flags">Flags.</param>
        /// <param name="IsDirectCopy">IsDirectCopy.</param>
        /// <param name="IsLinearTransform">IsLinearTransform.</param>
        /// <param name="IsLinearRangeMap">IsLinearRangeMap.</param>
        /// <param name="IsForward">IsForward.</param>
        /// <param name="IsInverse">IsInverse.</param>
        /// <param name="IsForceConsistency">IsForceConsistency.</param>
        /// <param name="IsClampMin">IsClampMin.</param>
        /// <param name="IsClampMax">IsClampMax.</param>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="Multiply">Multiply.</param>
        /// <param name="Add">Add.</param>
        /// <param name="SrcMin">SrcMin.</param>
        /// <param name="SrcMax">SrcMax.</param>
        /// <param name="DstMin">DstMin.</param>
        /// <param name="DstMax">DstMax.</param>
        /// <param name="IsSelected">IsSelected.</param>
        public Bridge(string Source = default, string Destination = default, int? Flags = default, bool? IsDirectCopy = default, bool? IsLinearTransform = default, bool? IsLinearRangeMap = default, bool? IsForward = default, bool? IsInverse = default, bool? IsForceConsistency = default, bool? IsClampMin = default, bool? IsClampMax = default, bool? IsEnabled = default, double? Multiply = default, double? Add = default, double? SrcMin = default, double? SrcMax = default, double? DstMin = default, double? DstMax = default, bool? IsSelected = default)
        {
            
            // Assignments go through the property setters, but on a new object nobody has
            // subscribed yet, so the PropertyChanged calls made here reach no handler.
            this.Source = Source;
            
            this.Destination = Destination;
            
            this.Flags = Flags;
            
            this.IsDirectCopy = IsDirectCopy;
            
            this.IsLinearTransform = IsLinearTransform;
            
            this.IsLinearRangeMap = IsLinearRangeMap;
            
            this.IsForward = IsForward;
            
            this.IsInverse = IsInverse;
            
            this.IsForceConsistency = IsForceConsistency;
            
            this.IsClampMin = IsClampMin;
            
            this.IsClampMax = IsClampMax;
            
            this.IsEnabled = IsEnabled;
            
            this.Multiply = Multiply;
            
            this.Add = Add;
            
            this.SrcMin = SrcMin;
            
            this.SrcMax = SrcMax;
            
            this.DstMin = DstMin;
            
            this.DstMax = DstMax;
            
            this.IsSelected = IsSelected;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // The text form lists every property on its own line in declaration order, wrapped in
            // "class Bridge {" and "}", with no JSON quoting or escaping.
            var sb = new StringBuilder();
            sb.Append("class Bridge {\n");
            sb.Append("  Source: ").Append(Source).Append("\n");
            sb.Append("  Destination: ").Append(Destination).Append("\n");
            // StringBuilder.Append(object) appends nothing for a null nullable, so an unset Flags
            // prints as "  Flags: " followed by a newline; booleans print as True or False and
            // doubles use the current culture.
            sb.Append("  Flags: ").Append(Flags).Append("\n");
            sb.Append("  IsDirectCopy: ").Append(IsDirectCopy).Append("\n");
            sb.Append("  IsLinearTransform: ").Append(IsLinearTransform).Append("\n");
            sb.Append("  IsLinearRangeMap: ").Append(IsLinearRangeMap).Append("\n");
            sb.Append("  IsForward: ").Append(IsForward).Append("\n");
            sb.Append("  IsInverse: ").Append(IsInverse).Append("\n");
            sb.Append("  IsForceConsistency: ").Append(IsForceConsistency).Append("\n");
            sb.Append("  IsClampMin: ").Append(IsClampMin).Append("\n");
            sb.Append("  IsClampMax: ").Append(IsClampMax).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  Multiply: ").Append(Multiply).Append("\n");
            sb.Append("  Add: ").Append(Add).Append("\n");
            sb.Append("  SrcMin: ").Append(SrcMin).Append("\n");
            sb.Append("  SrcMax: ").Append(SrcMax).Append("\n");
            sb.Append("  DstMin: ").Append(DstMin).Append("\n");
            sb.Append("  DstMax: ").Append(DstMax).Append("\n");
            sb.Append("  IsSelected: ").Append(IsSelected).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Because of the DataContract attributes, Newtonsoft.Json writes only the DataMember
            // properties under their Name values and skips null ones, producing indented output.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // A non-Bridge argument becomes null through the "as" cast, and the typed overload
            // then returns false.
            return this.Equals(obj as Bridge);
        }

        /// <summary>
        /// Returns true if Bridge instances are equal
        /// </summary>
        /// <param name="other">Instance of Bridge to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(Bridge other)
        {
            // Null is never equal to an existing instance.
            if (other == null)
                return false;

            // The base is object, so this is reference identity: two separate Bridge objects with
            // identical values compare unequal, and only the same instance compares equal.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Identity-based hashing matches the identity-based Equals, so an instance keeps the
            // same hash in a dictionary even after its properties change.
            return base.GetHashCode();
        }

        /// <summary>
        /// CopyProperty returns immutable-style values unchanged and deep-copies anything else by
        /// calling its Copy method at run time.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            // Null is passed straight through, so an unset property on the source stays unset on
            // the target.
            if (other == null)
                return other;

            // A non-null nullable is boxed as its underlying value, so GetType yields, for
            // example, int for a Flags of 5 rather than int?.
            var otherType = other.GetType();
            if (Nullable.GetUnderlyingType(otherType) != null)
            {
                otherType = Nullable.GetUnderlyingType(otherType);
            }
            // Primitives, enums and strings are returned as is; with Flags = 5 the type is int,
            // IsPrimitive is true, and 5 comes back unchanged, which covers every property this
            // class declares.
            if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof (string))
            {
                return other;
            }
            // Other types are cast to dynamic, so the Copy call is bound at run time and throws if
            // the value's type has no accessible Copy method.
            return (T) ((dynamic) other).Copy();
        }

        /// <summary>
        /// Copies all properties from the passed in instance
        /// </summary>
        /// <param name="other">Instance of Bridge to be copied</param>
        public virtual void CopyFrom(Bridge other)
        {
            // CopyFrom dereferences other at once, so a null argument throws
            // NullReferenceException before anything is copied. Each value passes through the
            // target's setter, so the target raises PropertyChanged only for properties whose
            // values differ, one event per property in declaration order.
            this.Source = CopyProperty(other.Source);

            this.Destination = CopyProperty(other.Destination);

            this.Flags = CopyProperty(other.Flags);

            this.IsDirectCopy = CopyProperty(other.IsDirectCopy);

            this.IsLinearTransform = CopyProperty(other.IsLinearTransform);

            this.IsLinearRangeMap = CopyProperty(other.IsLinearRangeMap);

            this.IsForward = CopyProperty(other.IsForward);

            this.IsInverse = CopyProperty(other.IsInverse);

            this.IsForceConsistency = CopyProperty(other.IsForceConsistency);

            this.IsClampMin = CopyProperty(other.IsClampMin);

            this.IsClampMax = CopyProperty(other.IsClampMax);

            this.IsEnabled = CopyProperty(other.IsEnabled);

            this.Multiply = CopyProperty(other.Multiply);

            this.Add = CopyProperty(other.Add);

            this.SrcMin = CopyProperty(other.SrcMin);

            this.SrcMax = CopyProperty(other.SrcMax);

            this.DstMin = CopyProperty(other.DstMin);

            this.DstMax = CopyProperty(other.DstMax);

            this.IsSelected = CopyProperty(other.IsSelected);
        }
        /// <summary>
        /// Default implementation of Copy -- override in derived types to return the correct instance
        /// </summary>
        public virtual Bridge Copy()
        {
            // The new instance starts with no subscribers, so the events raised while copying go
            // nowhere, and the copy shares no handlers with the original.
            var copy = new Bridge();
            copy.CopyFrom(this);
            return copy;
        }
        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invoke to signal observers
        /// </summary>
        /// <param name="propertyName">Name of property that has been changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means a handler removed on another thread
            // between the null check and the call cannot turn the invocation into a null
            // dereference.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // The iterator yields no results, so validation through IValidatableObject always
            // passes whatever the property values are; attribute-based checks would need
            // DataAnnotations attributes, and none are declared here.
            yield break;
        }
    }
}
