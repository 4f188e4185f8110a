/*
 * Holds the deadband settings of a history group as a data-contract model with change
 * notification: four numeric values, each paired with a nullable flag. Every property is nullable,
 * so an unset one can be left out of serialized output. Setters store and notify only on a real
 * change, and Copy with CopyFrom yields an independent duplicate because every property is a value
 * type. HistoryGroup holds one instance in its Deadbands property and duplicates it through Copy.
 * Nothing here checks that a value is present when its flag is set, or the reverse.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{ [DataContract]
  public class HistoryGroupDeadbands :  IEquatable<HistoryGroupDeadbands>, IValidatableObject, INotifyPropertyChanged
  {
    // Properties
    [DataMember(Name="UseAbsoluteChange", EmitDefaultValue=false)]
    public bool? UseAbsoluteChange {
      get {
        return _UseAbsoluteChange;
      }
      set {
        // object.Equals works on the boxed nullables, so false over null is a change and null over
        // null is not.
        if (object.Equals(_UseAbsoluteChange,value)) return;
          _UseAbsoluteChange = value;
          OnPropertyChanged("UseAbsoluteChange");
      }
    }

    [DataMember(Name="AbsoluteChange", EmitDefaultValue=false)]
    public double? AbsoluteChange {
      get {
        return _AbsoluteChange;
      }
      set {
        // Boxed doubles compare with Double.Equals, so NaN over NaN is ignored, and -0.0 over 0.0
        // is also ignored because the two compare equal. 1.5 over 1.50 is the same value and
        // raises nothing.
        if (object.Equals(_AbsoluteChange,value)) return;
          _AbsoluteChange = value;
          OnPropertyChanged("AbsoluteChange");
      }
    }

    [DataMember(Name="UsePercentChange", EmitDefaultValue=false)]
    public bool? UsePercentChange {
      get {
        return _UsePercentChange;
      }
      set {
        if (object.Equals(_UsePercentChange,value)) return;
          _UsePercentChange = value;
          OnPropertyChanged("UsePercentChange");
      }
    }

    [DataMember(Name="PercentChange", EmitDefaultValue=false)]
    public double? PercentChange {
      get {
        return _PercentChange;
      }
      set {
        if (object.Equals(_PercentChange,value)) return;
          _PercentChange = value;
          OnPropertyChanged("PercentChange");
      }
    }

    [DataMember(Name="UseMaxDeadbandTime", EmitDefaultValue=false)]
    public bool? UseMaxDeadbandTime {
      get {
        return _UseMaxDeadbandTime;
      }
      set {
        if (object.Equals(_UseMaxDeadbandTime,value)) return;
          _UseMaxDeadbandTime = value;
          OnPropertyChanged("UseMaxDeadbandTime");
      }
    }

    [DataMember(Name="MaxDeadbandTime", EmitDefaultValue=false)]
    public double? MaxDeadbandTime {
      get {
        return _MaxDeadbandTime;
      }
      set {
        if (object.Equals(_MaxDeadbandTime,value)) return;
          _MaxDeadbandTime = value;
          OnPropertyChanged("MaxDeadbandTime");
      }
    }

    [DataMember(Name="UseMaxSkippedValues", EmitDefaultValue=false)]
    public bool? UseMaxSkippedValues {
      get {
        return _UseMaxSkippedValues;
      }
      set {
        if (object.Equals(_UseMaxSkippedValues,value)) return;
          _UseMaxSkippedValues = value;
          OnPropertyChanged("UseMaxSkippedValues");
      }
    }

    [DataMember(Name="MaxSkippedValues", EmitDefaultValue=false)]
    public double? MaxSkippedValues {
      get {
        return _MaxSkippedValues;
      }
      set {
        if (object.Equals(_MaxSkippedValues,value)) return;
          _MaxSkippedValues = value;
          OnPropertyChanged("MaxSkippedValues");
      }
    }

    // Private backing fields
    private bool? _UseAbsoluteChange;
    private double? _AbsoluteChange;
    private bool? _UsePercentChange;
    private double? _PercentChange;
    private bool? _UseMaxDeadbandTime;
    private double? _MaxDeadbandTime;
    private bool? _UseMaxSkippedValues;
    private double? _MaxSkippedValues;

    // Constructors
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistoryGroupDeadbands" /> class.
    /// </summary>
        public HistoryGroupDeadbands() {
      // This repeats the default null values. A call with no arguments binds here, not to the
      // all-optional constructor below.
      this._UseAbsoluteChange = null;
      this._AbsoluteChange = null;
      this._UsePercentChange = null;
      this._PercentChange = null;
      this._UseMaxDeadbandTime = null;
      this._MaxDeadbandTime = null;
      this._UseMaxSkippedValues = null;
      this._MaxSkippedValues = null;
    }

    
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistoryGroupDeadbands" /> class.
    /// </summary>

    public HistoryGroupDeadbands(bool? UseAbsoluteChange = null, double? AbsoluteChange = null, bool? UsePercentChange = null, double? PercentChange = null, bool? UseMaxDeadbandTime = null, double? MaxDeadbandTime = null, bool? UseMaxSkippedValues = null, double? MaxSkippedValues = null) {
      
      // Assignment goes through the setters, but no handler can be attached yet, so nothing is
      // notified.
      this.UseAbsoluteChange = UseAbsoluteChange;
      this.AbsoluteChange = AbsoluteChange;
      this.UsePercentChange = UsePercentChange;
      this.PercentChange = PercentChange;
      this.UseMaxDeadbandTime = UseMaxDeadbandTime;
      this.MaxDeadbandTime = MaxDeadbandTime;
      this.UseMaxSkippedValues = UseMaxSkippedValues;
      this.MaxSkippedValues = MaxSkippedValues;
    }


    /// <summary>Returns a string to debug the object</summary>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class HistoryGroupDeadbands {\n");
      
      // Unset values append nothing and leave the field blank. Doubles are formatted with the
      // current culture, so 0.5 may print as "0,5".
      sb.Append("  UseAbsoluteChange: ").Append(UseAbsoluteChange).Append("\n");
      sb.Append("  AbsoluteChange: ").Append(AbsoluteChange).Append("\n");
      sb.Append("  UsePercentChange: ").Append(UsePercentChange).Append("\n");
      sb.Append("  PercentChange: ").Append(PercentChange).Append("\n");
      sb.Append("  UseMaxDeadbandTime: ").Append(UseMaxDeadbandTime).Append("\n");
      sb.Append("  MaxDeadbandTime: ").Append(MaxDeadbandTime).Append("\n");
      sb.Append("  UseMaxSkippedValues: ").Append(UseMaxSkippedValues).Append("\n");
      sb.Append("  MaxSkippedValues: ").Append(MaxSkippedValues).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
    
    /// <summary>Returns a JSON string for the object</summary>
    public string ToJson() {
      // Json.NET follows the DataMember names, and EmitDefaultValue=false leaves out null values,
      // so a fresh instance serializes as an empty object.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }
    
    /// <summary>Returns true if objects are equal</summary>
    public override bool Equals(object obj) {
      return Equals(obj as HistoryGroupDeadbands);
    }

    /// <summary>Returns true if HistoryGroupDeadbands instances are equal</summary>
    public virtual bool Equals(HistoryGroupDeadbands other) {
      if (other == null)
        return false;

      // This is reference equality through object.Equals, so two instances with identical settings
      // are unequal, which is why HistoryGroup's Deadbands setter treats an equal-valued copy as a
      // change.
      return base.Equals(other);
    }

    /// <summary>Gets the hash code</summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
        // This is consistent with reference equality and stays fixed when values change.
        return base.GetHashCode();
    }

    // Internal method to use with the Copy methods
    private T CopyProperty<T>(T other) {
      // Don't copy if the other object is null
      if(other == null)
        return other;

      // Every property here is a nullable bool or double, and the boxed type is the bare bool or
      // double, both primitive. So CopyProperty returns each value unchanged, and the dynamic Copy
      // branch is never reached from this class.
      var type = other.GetType();
      // Unbox the underlying type if the current type is a nullable type
      if(Nullable.GetUnderlyingType(type) != null)
        type = Nullable.GetUnderlyingType(type);

      // See if the property is a primitive, nullable or enum type
      if(type.IsPrimitive || type.IsEnum || type == typeof(string))
        return other;

      // Call copy on the property
      return ((dynamic)other).Copy();
    }
    /// <summary>
    /// Copies the data of the other object into this one
    /// </summary>
    public virtual void CopyFrom(HistoryGroupDeadbands other) {
      // other must not be null. Each assignment uses the setter, so only properties whose values
      // differ raise PropertyChanged.
      UseAbsoluteChange = CopyProperty(other.UseAbsoluteChange);
      AbsoluteChange = CopyProperty(other.AbsoluteChange);
      UsePercentChange = CopyProperty(other.UsePercentChange);
      PercentChange = CopyProperty(other.PercentChange);
      UseMaxDeadbandTime = CopyProperty(other.UseMaxDeadbandTime);
      MaxDeadbandTime = CopyProperty(other.MaxDeadbandTime);
      UseMaxSkippedValues = CopyProperty(other.UseMaxSkippedValues);
      MaxSkippedValues = CopyProperty(other.MaxSkippedValues);
    }

    /// <summary>
    /// Returns a copy of the object
    /// </summary>
    public virtual HistoryGroupDeadbands Copy() {
      // Handlers are not carried over: the copy starts with no subscribers, so the notifications
      // from CopyFrom go nowhere.
      var HistoryGroupDeadbandsCopy = new HistoryGroupDeadbands();
      HistoryGroupDeadbandsCopy.CopyFrom(this);
      return HistoryGroupDeadbandsCopy;
    }

    public event PropertyChangedEventHandler PropertyChanged;
    
    public virtual void OnPropertyChanged(string propertyName)
    {        
      // The local copy guards against the last handler being removed between the null check and
      // the call.
      var handler = PropertyChanged;
      if (handler != null) {
          handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    /// <summary>
    /// This yields no results, so these settings always pass validation, including a flag set with
    /// no matching value.
    /// </summary>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      yield break;
    }
  }
}
