using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;


namespace Valrotia.NancyApi.Model
{
  /// <summary>
  /// Wrapper for a single script text. An instance with a null ScriptText serializes to an empty
  /// JSON object.
  /// </summary>
  [DataContract]
  public class ScriptDefinition : IEquatable<ScriptDefinition>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    
    /// <summary>
    /// Initializes a new instance of the <see cref="ScriptDefinition" /> class.
    /// </summary>
    public ScriptDefinition() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ScriptDefinition" /> class.
    /// </summary>
    /// <param name="ScriptText">ScriptText.</param>
    public ScriptDefinition(string ScriptText = null)
    {
        // Runs through the setter. Passing null leaves the field at null and raises nothing.
        this.ScriptText = ScriptText;
    }

    /// <summary>
    /// Gets or Sets ScriptText
    /// </summary>
    [DataMember(Name="ScriptText", EmitDefaultValue=false)]
    public string ScriptText {
        get { return _ScriptText;}
        set {
          // The comparison is ordinal, so setting the same text again raises no event.
          if (!string.Equals(_ScriptText, value)) {
            _ScriptText = value;
            OnPropertyChanged("ScriptText");
          }
        }
    }
    private string _ScriptText;


    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class ScriptDefinition {\n");
      // A null ScriptText prints as an empty value.
      sb.Append("  ScriptText: ").Append(ScriptText).Append("\n");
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
      return Equals(obj as ScriptDefinition);
    }

    /// <summary>
    /// Returns true if ScriptDefinition instances are equal
    /// </summary>
    /// <param name="other">Instance of ScriptDefinition to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(ScriptDefinition other)
    {
      if (other == null)
        return false;

      // Reference equality only, so two definitions with identical text compare unequal.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // Identity hash, consistent with Equals.
      return base.GetHashCode();
    }


    /// <summary>
    /// Private helper method for merging array &amp; object properties.
    /// </summary>
    private T CopyProperty<T>(T other)
    {
      if (other == null)
        return other;

      var t = other.GetType();
      if (Nullable.GetUnderlyingType(t) != null)
        t = Nullable.GetUnderlyingType(t);

      // A string is returned as the same reference, which is enough because strings are immutable.
      if (t.IsPrimitive || t.IsEnum || t == typeof(string))
        return other;

      // Needs a public Copy() on the runtime type. Other types throw at run time.
      dynamic otherDyn = other;
      return otherDyn.Copy();
    }

    /// <summary>
    /// Copies all property values from the supplied instance of ScriptDefinition
    /// to "this" instance.
    /// 
    /// Property values that are arrays or objects (complex types), themselves,
    /// have a Copy() method that is invoked to reset their values before copying
    /// over the other instance's value.
    /// 
    /// Primitive &amp; simple properties are reset to the other instance's value with
    /// no additional calls.
    /// </summary>
    /// <param name="other">Instance of ScriptDefinition to be copied</param>
    public virtual void CopyFrom(ScriptDefinition other)
    {
      // other must not be null. A null ScriptText in other clears this one.
      ScriptText = CopyProperty<string>(other.ScriptText);
      
    }

    /// <summary>
    /// Instantiates a clone of "this" ScriptDefinition.
    /// </summary>
    /// <returns>A clone of this ScriptDefinition.</returns>
    public virtual ScriptDefinition Copy()
    {
      var clone = new ScriptDefinition();
      clone.CopyFrom(this);
      return clone;
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName)
    {
      // Read once, so a concurrent unsubscribe cannot null it between the check and the invoke.
      var handler = PropertyChanged;
      if (handler != null) handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
    {
      // Nothing is checked, so every instance validates.
      yield break;
    }
  }
}
