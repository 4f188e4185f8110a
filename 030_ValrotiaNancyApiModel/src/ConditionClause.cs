using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Valrotia.NancyApi.Client;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// Only members marked DataMember are serialized, under the lowercase names given. Null members
  /// are left out of the output because EmitDefaultValue is false.
  /// </summary>
  [DataContract]
  public class ConditionClause :  IEquatable<ConditionClause>, IValidatableObject, INotifyPropertyChanged
  {
    bool? active;
    string combine;
    string compare;
    string lhs;
    string rhs;
    public ConditionClause()
    {
    }
    /// <summary>
    /// Values go through the setters, but no handler can be attached yet, so no change events fire
    /// here.
    /// </summary>
    public ConditionClause(bool? Active = default(bool?), string Combine = default(string), string Compare = default(string), string Lhs = default(string), string Rhs = default(string))
    {
      this.Active = Active;
      this.Combine = Combine;
      this.Compare = Compare;
      this.Lhs = Lhs;
      this.Rhs = Rhs;
    }
    
    /// <summary>
    /// Gets or Sets Active
    /// </summary>
    [DataMember(Name="active", EmitDefaultValue=false)]
    public bool? Active
    {
      get {
        return this.active;
      }
      set {
        // The nullable comparison treats null and false as different values, so moving between
        // them raises Active.
        if (this.active != value) {
          this.active = value;
          this.OnPropertyChanged("Active");
        }
      }
    }
    
    /// <summary>
    /// Gets or Sets Combine
    /// </summary>
    [DataMember(Name="combine", EmitDefaultValue=false)]
    public string Combine
    {
      get {
        return this.combine;
      }
      set {
        // The comparison is ordinal, so a change in letter case alone counts as a change and
        // raises the event.
        if (!string.Equals(this.combine, value, StringComparison.Ordinal)) {
          this.combine = value;
          this.OnPropertyChanged("Combine");
        }
      }
    }
    
    /// <summary>
    /// Gets or Sets Compare
    /// </summary>
    [DataMember(Name="compare", EmitDefaultValue=false)]
    public string Compare
    {
      get {
        return this.compare;
      }
      set {
        if (!string.Equals(this.compare, value, StringComparison.Ordinal)) {
          this.compare = value;
          this.OnPropertyChanged("Compare");
        }
      }
    }
    
    /// <summary>
    /// Gets or Sets Lhs
    /// </summary>
    [DataMember(Name="lhs", EmitDefaultValue=false)]
    public string Lhs
    {
      get {
        return this.lhs;
      }
      set {
        if (!string.Equals(this.lhs, value, StringComparison.Ordinal)) {
          this.lhs = value;
          this.OnPropertyChanged("Lhs");
        }
      }
    }
    
    /// <summary>
    /// Gets or Sets Rhs
    /// </summary>
    [DataMember(Name="rhs", EmitDefaultValue=false)]
    public string Rhs
    {
      get {
        return this.rhs;
      }
      set {
        if (!string.Equals(this.rhs, value, StringComparison.Ordinal)) {
          this.rhs = value;
          this.OnPropertyChanged("Rhs");
        }
      }
    }
    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class ConditionClause {\n");
      // A null value appends nothing, so the label is followed by an empty value. True prints as
      // "True".
      sb.Append("  Active: ").Append(Active).Append("\n");
      sb.Append("  Combine: ").Append(Combine).Append("\n");
      sb.Append("  Compare: ").Append(Compare).Append("\n");
      sb.Append("  Lhs: ").Append(Lhs).Append("\n");
      sb.Append("  Rhs: ").Append(Rhs).Append("\n");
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
      return this.Equals(obj as ConditionClause);
    }

    /// <summary>
    /// Returns true if ConditionClause instances are equal
    /// </summary>
    /// <param name="other">Instance of ConditionClause to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(ConditionClause other)
    {
      if (other == null)
        return false;

      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      unchecked 
      {
        return base.GetHashCode();
      }
    }

    

    private T CopyProperty<T>(T other) {
      // Null passes through unchanged, which covers both null strings and a null Active.
      if (other == null) {
        return (T)other;
      }
      var type = other.GetType();
      if (Nullable.GetUnderlyingType(type) != null) {
        type = Nullable.GetUnderlyingType(type);
      }
      // Values of these kinds are returned as the same instance rather than copied.
      if (type.IsPrimitive || type.IsEnum || type == typeof(string)) {
        return (T)other;
      }
      else {
        // This is resolved at run time. A type without a Copy method throws a binder exception
        // here.
        return ((dynamic)other).Copy();
      }
    }
    /// <summary>
    /// Each value goes through its setter, so subscribers get one event per value that actually
    /// differs. A null argument throws.
    /// </summary>
    public virtual void CopyFrom(ConditionClause other) {
      Active = this.CopyProperty(other.Active);
      Combine = this.CopyProperty(other.Combine);
      Compare = this.CopyProperty(other.Compare);
      Lhs = this.CopyProperty(other.Lhs);
      Rhs = this.CopyProperty(other.Rhs);
    }
    public virtual ConditionClause Copy() {
      var res = new ConditionClause();
      res.CopyFrom(this);
      return res;
    }
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName) {
      // Reading the event once means an unsubscribe between the check and the call cannot leave a
      // null handler.
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
      // Reports no errors, since no property carries a constraint.
      yield break;
    }
  }
}
