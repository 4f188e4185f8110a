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
  /// Defines a class that represents a mapping of a specific type of data source against a specific OPC point address.
  /// </summary>

  [DataContract]
  public class PointBinding : IEquatable<PointBinding>, IValidatableObject, INotifyPropertyChanged {
    /// <summary>
    /// Initializes a new instance of the <see cref="PointBinding" />class.
    /// </summary>
    public PointBinding() { }
      /// <summary>
      /// Initializes a new instance of the <see cref="PointBinding" />class.
      /// </summary>
      /// <param name="Definition">Definition.</param>/// <param name="StringValue">StringValue.</param>/// <param name="VariableName">VariableName.</param>/// <param name="IsRegex">IsRegex.</param>
      public PointBinding(PointDefinition Definition = null, string StringValue = null, string VariableName = null, bool? IsRegex = null) {
      // Assignments go through the setters, but a new instance has no subscribers yet, so nothing
      // is notified.
      this.Definition = Definition;
      this.StringValue = StringValue;
      this.VariableName = VariableName;
      this.IsRegex = IsRegex;
    }
        
    /// <summary>
    /// Gets or Sets Definition    /// </summary> 
    [DataMember(Name="Definition", EmitDefaultValue=false)]
    public PointDefinition Definition {
      get {
        return Definition_;
      }

      set {
        // The static object.Equals call ends in PointDefinition's reference comparison, so
        // assigning a different but identical definition still counts as a change and raises
        // PropertyChanged.
        if (Equals(Definition_, value)) {
          return;
        }

        Definition_ = value;
        OnPropertyChanged("Definition");
      }
    }
    private PointDefinition Definition_;

    /// <summary>
    /// Gets or Sets StringValue    /// </summary> 
    [DataMember(Name="StringValue", EmitDefaultValue=false)]
    public string StringValue {
      get {
        return StringValue_;
      }

      set {
        // Ordinal comparison: "Tag" replacing "tag" is stored and raises the event, while null
        // replacing null returns silently.
        if (String.Equals(StringValue_, value, StringComparison.Ordinal)) {
          return;
        }

        StringValue_ = value;
        OnPropertyChanged("StringValue");
      }
    }
    private string StringValue_;

    /// <summary>
    /// Gets or Sets VariableName    /// </summary> 
    [DataMember(Name="VariableName", EmitDefaultValue=false)]
    public string VariableName {
      get {
        return VariableName_;
      }

      set {
        if (String.Equals(VariableName_, value, StringComparison.Ordinal)) {
          return;
        }

        VariableName_ = value;
        OnPropertyChanged("VariableName");
      }
    }
    private string VariableName_;

    /// <summary>
    /// Gets or Sets IsRegex    /// </summary> 
    [DataMember(Name="IsRegex", EmitDefaultValue=false)]
    public bool? IsRegex {
      get {
        return IsRegex_;
      }

      set {
        // Nullable values compare by value: null to false raises the event, true to true does not.
        if (Equals(IsRegex_, value)) {
          return;
        }

        IsRegex_ = value;
        OnPropertyChanged("IsRegex");
      }
    }
    private bool? IsRegex_;

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class PointBinding {\n");
      // A null property appends nothing, leaving "  Definition: " followed directly by the
      // newline.
      sb.Append("  Definition: ").Append(Definition).Append("\n");
      sb.Append("  StringValue: ").Append(StringValue).Append("\n");
      sb.Append("  VariableName: ").Append(VariableName).Append("\n");
      sb.Append("  IsRegex: ").Append(IsRegex).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      // Under [DataContract], Json.NET writes only DataMember properties, and
      // EmitDefaultValue=false drops nulls. So a new PointBinding() serializes as "{}", while
      // IsRegex = false is still written because the default of bool? is null.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return Equals(obj as PointBinding);
    }

    /// <summary>
    /// Returns true if PointBinding instances are equal
    /// </summary>
    /// <param name="other">Instance of PointBinding to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(PointBinding other) {
      // Null is never equal.
      if ((object)other == null) {
        return false;
      }

      // This is object reference equality. A copy made by Copy() is not equal to its source, even
      // with identical values.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      // This is a reference-based hash, consistent with Equals, and it does not change when
      // properties change.
      return base.GetHashCode();
    }

    /// <summary>
    /// Copy the property values (with the C# keyword 'new') of the new instance based on 'other'
    /// </summary>
    /// <param name="other">The instance being copied</param>
    /// <returns>Property value</returns>
    private T CopyProperty<T> (T other) {
      // Null in gives null out, including a bool? with no value.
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
        // Value types, enums and strings are returned as they are. Any other type is copied by
        // calling its public Copy() at run time, which throws RuntimeBinderException if the
        // runtime type has none.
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
    public virtual void CopyFrom(PointBinding other) {
      
        // other must not be null. Each assignment goes through a setter, so this instance raises
        // PropertyChanged for every value that differs. Definition becomes a separate
        // PointDefinition copy.
        this.Definition = CopyProperty(other.Definition);
        
        this.StringValue = CopyProperty(other.StringValue);
        
        this.VariableName = CopyProperty(other.VariableName);
        
        this.IsRegex = CopyProperty(other.IsRegex);
      }

    /// <summary>
    ///  Create and a new copy of PointBinding object
    /// </summary>
    /// <returns>PointBinding</returns>
    public virtual PointBinding Copy() {
      // Events raised during CopyFrom reach no one, because the new instance has no handlers yet.
      var instance = new PointBinding();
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
      // Reading the delegate into a local first means a handler removed between the check and the
      // call cannot cause a NullReferenceException.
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
      // There are no rules, so every instance validates.
      yield break;
    }
  }
}
