using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// Defines a class containing the variable name and if the definition defines a trigger.
  /// </summary>

  [DataContract]
  public class PointDefinition : IEquatable<PointDefinition>, IValidatableObject, INotifyPropertyChanged {
    /// <summary>
    /// Initializes a new instance of the <see cref="PointDefinition" />class.
    /// </summary>
    public PointDefinition() { }
      /// <summary>
      /// Initializes a new instance of the <see cref="PointDefinition" />class.
      /// </summary>
      /// <param name="VariableName">VariableName.</param>/// <param name="IsTrigger">IsTrigger.</param>/// <param name="VariableType">VariableType.</param>
      public PointDefinition(string VariableName = null, bool? IsTrigger = null, VariableType VariableType = Valrotia.NancyApi.Model.VariableType.Point) {
      // The parameterless constructor leaves VariableType at default(VariableType), whereas this
      // constructor defaults it to VariableType.Point. The two ways of building an instance can
      // therefore differ.
      this.VariableName = VariableName;
      this.IsTrigger = IsTrigger;
      this.VariableType = VariableType;
    }
        
    /// <summary>
    /// Gets or Sets VariableName    /// </summary> 
    [DataMember(Name="VariableName", EmitDefaultValue=false)]
    public string VariableName {
      get {
        return VariableName_;
      }

      set {
        // Ordinal comparison: only an exact character match skips the assignment and the event.
        if (String.Equals(VariableName_, value, StringComparison.Ordinal)) {
          return;
        }

        VariableName_ = value;
        OnPropertyChanged("VariableName");
      }
    }
    private string VariableName_;

    /// <summary>
    /// Gets or Sets IsTrigger    /// </summary> 
    [DataMember(Name="IsTrigger", EmitDefaultValue=false)]
    public bool? IsTrigger {
      get {
        return IsTrigger_;
      }

      set {
        // Nullable values compare by value, so setting IsTrigger from null to false raises the
        // event.
        if (Equals(IsTrigger_, value)) {
          return;
        }

        IsTrigger_ = value;
        OnPropertyChanged("IsTrigger");
      }
    }
    private bool? IsTrigger_;

    /// <summary>
    /// Gets or Sets VariableType    /// </summary> 
    [DataMember(Name="VariableType", EmitDefaultValue=false)]
    public VariableType VariableType {
      get {
        return VariableType_;
      }

      set {
        // Enum values compare directly, so reassigning the current value raises nothing.
        if (VariableType_ == value) {
          return;
        }

        VariableType_ = value;
        OnPropertyChanged("VariableType");
      }
    }
    private VariableType VariableType_;

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class PointDefinition {\n");
      sb.Append("  VariableName: ").Append(VariableName).Append("\n");
      sb.Append("  IsTrigger: ").Append(IsTrigger).Append("\n");
      // An enum prints its member name, and a null IsTrigger prints nothing.
      sb.Append("  VariableType: ").Append(VariableType).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      // EmitDefaultValue=false omits null properties, and also omits VariableType when it holds
      // the enum's zero value.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return Equals(obj as PointDefinition);
    }

    /// <summary>
    /// Returns true if PointDefinition instances are equal
    /// </summary>
    /// <param name="other">Instance of PointDefinition to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(PointDefinition other) {
      // Null is never equal.
      if ((object)other == null) {
        return false;
      }

      // This is reference equality. Two definitions with the same name and type are different
      // unless they are the same object.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      // The hash follows the reference, matching Equals, and stays stable while properties change.
      return base.GetHashCode();
    }

    /// <summary>
    /// Copy the property values (with the C# keyword 'new') of the new instance based on 'other'
    /// </summary>
    /// <param name="other">The instance being copied</param>
    /// <returns>Property value</returns>
    private T CopyProperty<T> (T other) {
      // Null and a bool? without a value are returned unchanged.
      if (other == null) {
        return other;
      }

      // de-nullable
      Type otherType = other.GetType();
      if (Nullable.GetUnderlyingType(otherType) != null) {
        otherType = Nullable.GetUnderlyingType(otherType);
      }

      // primitives or enum or string
      if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string)) {
        // Strings, enums and primitives are shared as they are. Anything else is copied through a
        // public Copy() found at run time.
        return other;
      } else {
        // complex object defined in the model
        return  ((dynamic) other).Copy();
      }
    }

    /// <summary>
    /// Copy the property values (with the C# keyword 'new') of the new instance based on 'other'
    /// </summary>
    /// <param name="other">The instance being copied</param>
    public virtual void CopyFrom(PointDefinition other) {
      
        // other must not be null. Every differing value raises PropertyChanged on this instance.
        this.VariableName = CopyProperty(other.VariableName);
        
        this.IsTrigger = CopyProperty(other.IsTrigger);
        
        // An enum is returned unchanged by CopyProperty.
        this.VariableType = CopyProperty(other.VariableType);
      }

    /// <summary>
    ///  Create and a new copy of PointDefinition object
    /// </summary>
    /// <returns>PointDefinition</returns>
    public virtual PointDefinition Copy() {
      var instance = new PointDefinition();
      // The fresh instance has no handlers, so copying notifies no one.
      instance.CopyFrom(this);
      
      return instance;
    }

    /// <summary>
    /// property changed event
    /// </summary>
	#pragma warning disable 0067
    public event PropertyChangedEventHandler PropertyChanged;
	#pragma warning restore 0067

    /// <summary>
    /// Called when a property is changed
    /// </summary>
    /// <param name="propertyName">name of the changed property</param>    
    public virtual void OnPropertyChanged(string propertyName) {
      // Taking a local copy keeps a concurrent unsubscribe from turning the invoke into a
      // NullReferenceException.
      var handler = PropertyChanged;
      if (handler != null) {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// to validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      // No checks are made; validation always succeeds.
      yield break;
    }
  }
}
