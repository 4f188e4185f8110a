namespace Valrotia.NancyApi.Model
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel;
        
    /// <summary>
    /// runtime deadbanding settings for the historian connection
    /// </summary>
    [DataContract]
    public class HistorianDeadband : IEquatable<HistorianDeadband>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Each Use flag is stored independently of its threshold value, so a flag can be true
        /// while its threshold is still null. Nothing in this class checks that combination.
        /// </summary>
        private bool? _UseAbsoluteDeadband;

        /// <summary>
        /// true if the historian connection should evaluate absolute deadbanding per tag during logging
        /// </summary>
        /// <value>true if the historian connection should evaluate absolute deadbanding per tag during logging</value>
        [DataMember(Name="UseAbsoluteDeadband", EmitDefaultValue=false)]
        public bool? UseAbsoluteDeadband
        { 
            get
            {
                return _UseAbsoluteDeadband;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_UseAbsoluteDeadband, value))
                    return;
                
                this._UseAbsoluteDeadband = value;
                OnPropertyChanged("UseAbsoluteDeadband"); 
            }
        }
        
        private bool? _UsePercentDeadband;

        /// <summary>
        /// true if the historian connection should evaluate percent deadbanding per tag during logging
        /// </summary>
        /// <value>true if the historian connection should evaluate percent deadbanding per tag during logging</value>
        [DataMember(Name="UsePercentDeadband", EmitDefaultValue=false)]
        public bool? UsePercentDeadband
        { 
            get
            {
                return _UsePercentDeadband;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_UsePercentDeadband, value))
                    return;
                
                this._UsePercentDeadband = value;
                OnPropertyChanged("UsePercentDeadband"); 
            }
        }
        
        private bool? _UseMaxSkippedValues;

        /// <summary>
        /// true if the historian connection should evaluate max skipped values condition per tag during logging
        /// </summary>
        /// <value>true if the historian connection should evaluate max skipped values condition per tag during logging</value>
        [DataMember(Name="UseMaxSkippedValues", EmitDefaultValue=false)]
        public bool? UseMaxSkippedValues
        { 
            get
            {
                return _UseMaxSkippedValues;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_UseMaxSkippedValues, value))
                    return;
                
                this._UseMaxSkippedValues = value;
                OnPropertyChanged("UseMaxSkippedValues"); 
            }
        }
        
        private bool? _UseSecondsTimeBetweenValues;

        /// <summary>
        /// true if the historian connection should evaluate seconds time between values condition per tag during logging
        /// </summary>
        /// <value>true if the historian connection should evaluate seconds time between values condition per tag during logging</value>
        [DataMember(Name="UseSecondsTimeBetweenValues", EmitDefaultValue=false)]
        public bool? UseSecondsTimeBetweenValues
        { 
            get
            {
                return _UseSecondsTimeBetweenValues;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_UseSecondsTimeBetweenValues, value))
                    return;
                
                this._UseSecondsTimeBetweenValues = value;
                OnPropertyChanged("UseSecondsTimeBetweenValues"); 
            }
        }
        
        /// <summary>
        /// Null and 0 are distinct states here. Null is omitted from JSON because of
        /// EmitDefaultValue=false, while 0 is written.
        /// </summary>
        private double? _AbsoluteDeadband;

        /// <summary>
        /// an amount from the last stored value, if exceeded, the item value should be logged to the historian
        /// </summary>
        /// <value>an amount from the last stored value, if exceeded, the item value should be logged to the historian</value>
        [DataMember(Name="AbsoluteDeadband", EmitDefaultValue=false)]
        public double? AbsoluteDeadband
        { 
            get
            {
                return _AbsoluteDeadband;
            }
            // Double.Equals treats NaN as equal to NaN, so assigning NaN over NaN raises no event.
            // Assigning 0.0 over null does raise one, because null and 0.0 are not equal.
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_AbsoluteDeadband, value))
                    return;
                
                this._AbsoluteDeadband = value;
                OnPropertyChanged("AbsoluteDeadband"); 
            }
        }
        
        private double? _PercentDeadband;

        /// <summary>
        /// a percentage of change since the last stored value, if exceeded, the item value should be logged to the historian
        /// </summary>
        /// <value>a percentage of change since the last stored value, if exceeded, the item value should be logged to the historian</value>
        [DataMember(Name="PercentDeadband", EmitDefaultValue=false)]
        public double? PercentDeadband
        { 
            get
            {
                return _PercentDeadband;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_PercentDeadband, value))
                    return;
                
                this._PercentDeadband = value;
                OnPropertyChanged("PercentDeadband"); 
            }
        }
        
        /// <summary>
        /// Per the documented rule, 0 disables the condition, but null is a separate value that is
        /// left out of serialized output.
        /// </summary>
        private int? _MaxSkippedValues;

        /// <summary>
        /// the maximum number of skipped values before being forced to be logged to the historian per tag. 0 disables this feature
        /// </summary>
        /// <value>the maximum number of skipped values before being forced to be logged to the historian per tag. 0 disables this feature</value>
        [DataMember(Name="MaxSkippedValues", EmitDefaultValue=false)]
        public int? MaxSkippedValues
        { 
            get
            {
                return _MaxSkippedValues;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_MaxSkippedValues, value))
                    return;
                
                this._MaxSkippedValues = value;
                OnPropertyChanged("MaxSkippedValues"); 
            }
        }
        
        /// <summary>
        /// Stored as a double, so fractional seconds such as 0.5 are representable. Per the
        /// documented rule, 0 disables the condition.
        /// </summary>
        private double? _MaxSecondsBetweenValues;

        /// <summary>
        /// maximum number of seconds which can elapse before a value should be logged to the historian per tag. 0 disables this feature
        /// </summary>
        /// <value>maximum number of seconds which can elapse before a value should be logged to the historian per tag. 0 disables this feature</value>
        [DataMember(Name="MaxSecondsBetweenValues", EmitDefaultValue=false)]
        public double? MaxSecondsBetweenValues
        { 
            get
            {
                return _MaxSecondsBetweenValues;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_MaxSecondsBetweenValues, value))
                    return;
                
                this._MaxSecondsBetweenValues = value;
                OnPropertyChanged("MaxSecondsBetweenValues"); 
            }
        }

        /// <summary>
        /// Initializes a new empty instance of the <see cref="HistorianDeadband" /> class.
        /// </summary>
        public HistorianDeadband()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="HistorianDeadband" /> class.
        /// </summary>
        /// <param name="UseAbsoluteDeadband">true if the historian connection should evaluate absolute deadbanding per tag during logging.</param>
        /// <param name="UsePercentDeadband">true if the historian connection should evaluate percent deadbanding per tag during logging.</param>
        /// <param name="UseMaxSkippedValues">true if the historian connection should evaluate max skipped values condition per tag during logging.</param>
        /// <param name="UseSecondsTimeBetweenValues">true if the historian connection should evaluate seconds time between values condition per tag during logging.</param>
        /// <param name="AbsoluteDeadband">an amount from the last stored value, if exceeded, the item value should be logged to the historian.</param>
        /// <param name="PercentDeadband">a percentage of change since the last stored value, if exceeded, the item value should be logged to the historian.</param>
        /// <param name="MaxSkippedValues">the maximum number of skipped values before being forced to be logged to the historian per tag. 0 disables this feature.</param>
        /// <param name="MaxSecondsBetweenValues">maximum number of seconds which can elapse before a value should be logged to the historian per tag. 0 disables this feature.</param>
        public HistorianDeadband(bool? UseAbsoluteDeadband = null, bool? UsePercentDeadband = null, bool? UseMaxSkippedValues = null, bool? UseSecondsTimeBetweenValues = null, double? AbsoluteDeadband = null, double? PercentDeadband = null, int? MaxSkippedValues = null, double? MaxSecondsBetweenValues = null)
        {
            // Assigned through the setters. Because no handler exists during construction, no
            // events are observed.
            this.UseAbsoluteDeadband = UseAbsoluteDeadband;
            this.UsePercentDeadband = UsePercentDeadband;
            this.UseMaxSkippedValues = UseMaxSkippedValues;
            this.UseSecondsTimeBetweenValues = UseSecondsTimeBetweenValues;
            this.AbsoluteDeadband = AbsoluteDeadband;
            this.PercentDeadband = PercentDeadband;
            this.MaxSkippedValues = MaxSkippedValues;
            this.MaxSecondsBetweenValues = MaxSecondsBetweenValues;
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Null members append nothing after their label, so unset and empty look the same in
            // this output.
            sb.Append("class HistorianDeadband {\n");
            sb.Append("  UseAbsoluteDeadband: ").Append(UseAbsoluteDeadband).Append("\n");
            sb.Append("  UsePercentDeadband: ").Append(UsePercentDeadband).Append("\n");
            sb.Append("  UseMaxSkippedValues: ").Append(UseMaxSkippedValues).Append("\n");
            sb.Append("  UseSecondsTimeBetweenValues: ").Append(UseSecondsTimeBetweenValues).Append("\n");
            sb.Append("  AbsoluteDeadband: ").Append(AbsoluteDeadband).Append("\n");
            sb.Append("  PercentDeadband: ").Append(PercentDeadband).Append("\n");
            sb.Append("  MaxSkippedValues: ").Append(MaxSkippedValues).Append("\n");
            sb.Append("  MaxSecondsBetweenValues: ").Append(MaxSecondsBetweenValues).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Written through Newtonsoft.Json using the DataMember names, and null members are
            // omitted.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as HistorianDeadband);
        }

        /// <summary>
        /// Returns true if HistorianDeadband instances are equal
        /// </summary>
        /// <param name="other">Instance of HistorianDeadband to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(HistorianDeadband other)
        {
            // Also covers a non-HistorianDeadband object passed to Equals(object), since the "as"
            // cast yields null.
            if (other == null)
                return false;

            // Reference equality: two deadband objects with the same settings are still unequal
            // unless they are the same instance.
            return
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Reference-based hash, consistent with the reference-based Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a value for CopyFrom to assign. Null comes back as null, and no Copy call is
        /// attempted on it.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            // handle nullable Type
            var useType = other.GetType();
            if (System.Nullable.GetUnderlyingType(useType) != null)
                useType = System.Nullable.GetUnderlyingType(useType);

            // prevent infinite recursion on primitive and string types
            if (useType.IsPrimitive || useType.IsEnum || useType == typeof(string))
                return (T)other;

            // the funky (T) cast ensures the copied object’s runtime type matches the 
            // copied object’s compile-time type
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Copy from a provided HistorianDeadband instance to the current instance.
        /// </summary>
        /// <param name="other">Instance of model to copy from.</param>
        public virtual void CopyFrom(HistorianDeadband other)
        {
            // other must not be null, because the first member access throws before anything is
            // assigned. Each setter raises PropertyChanged only when its value differs, in the
            // order listed.
            this.UseAbsoluteDeadband = CopyProperty(other.UseAbsoluteDeadband);
            this.UsePercentDeadband = CopyProperty(other.UsePercentDeadband);
            this.UseMaxSkippedValues = CopyProperty(other.UseMaxSkippedValues);
            this.UseSecondsTimeBetweenValues = CopyProperty(other.UseSecondsTimeBetweenValues);
            this.AbsoluteDeadband = CopyProperty(other.AbsoluteDeadband);
            this.PercentDeadband = CopyProperty(other.PercentDeadband);
            this.MaxSkippedValues = CopyProperty(other.MaxSkippedValues);
            this.MaxSecondsBetweenValues = CopyProperty(other.MaxSecondsBetweenValues);
        }

        /// <summary>
        /// Create a deep copy of the current instance.
        /// </summary>
        /// <returns>A deep copy of the current model instance.</returns>
        public virtual HistorianDeadband Copy()
        {
            // A fresh instance has no subscribers, so copying into it raises no observable events.
            var copy = new HistorianDeadband();
            copy.CopyFrom(this);  
            return copy;
        }

        /// <summary>
        /// Property Changed Event Handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Fire Property Changed Event
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, and this check skips the invocation.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing, so validation of a deadband always succeeds. Ranges such as negative
            // thresholds are not rejected here.
            yield break;
        }
    }
}
