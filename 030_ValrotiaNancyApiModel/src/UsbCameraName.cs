using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// Only DataMember properties are serialized, under the Pascal-case wire names "Name" and
  /// "Moniker".
  /// </summary>
  [DataContract]
  public class UsbCameraName : IEquatable<UsbCameraName>, IValidatableObject, INotifyPropertyChanged {

    // Constructors
    public UsbCameraName() { }
    public UsbCameraName(string Name = null, string Moniker = null) {
      
      this.Name = Name;
      this.Moniker = Moniker;
    }
    
    /// <summary>
    /// Gets or sets name
    /// </summary>
    /// <value>Gets or sets name</value>
    [DataMember(Name="Name", EmitDefaultValue=false)]
    public string Name { get {
      return _Name;
    }
    set {
      // The ordinal comparison counts a case-only change as a change and raises PropertyChanged.
      // An equal value raises nothing.
      if (String.Equals(_Name, value, StringComparison.Ordinal))
        return;

      _Name = value;
      OnPropertyChanged("Name");
    }
    }

    private string _Name;
    /// <summary>
    /// Gets or sets moniker
    /// </summary>
    /// <value>Gets or sets moniker</value>
    [DataMember(Name="Moniker", EmitDefaultValue=false)]
    public string Moniker { get {
      return _Moniker;
    }
    set {
      if (String.Equals(_Moniker, value, StringComparison.Ordinal))
        return;

      _Moniker = value;
      OnPropertyChanged("Moniker");
    }
    }

    private string _Moniker;

    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class UsbCameraName {\n");
      sb.Append("  Name: ").Append(Name).Append("\n");
      sb.Append("  Moniker: ").Append(Moniker).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Get the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return Equals(obj as UsbCameraName);
    }

    /// <summary>
    /// Returns true if UsbCameraName instances are equal
    /// </summary>
    /// <param name="other">Instance of UsbCameraName to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(UsbCameraName other) {
      if (other == null)
        return false;

      // This is object reference equality. Two instances with the same Name and Moniker are
      // unequal unless they are the same instance.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      // The hash matches the reference-based Equals and never changes when properties change.
      return base.GetHashCode();
    }

    /// <summary>
    /// Will perform a deep copy
    /// </summary>
    private T CopyProperty<T>(T other) {
      if (other == null) return other;

      var type = other.GetType();
      if (Nullable.GetUnderlyingType(type) != null)
          type = Nullable.GetUnderlyingType(type);

      // Both properties are strings, so each comes back as the same reference and nothing is
      // cloned.
      if (type.IsPrimitive || type.IsEnum || (type == typeof(string)))
        return other;
      return ((dynamic)other).Copy();
    }

    /// <summary>
    /// Will perform a deep copy
    /// </summary>
    public virtual void CopyFrom(UsbCameraName other) {
      // other must not be null. One PropertyChanged is raised per property whose value differs.
      Name = CopyProperty(other.Name);
      Moniker = CopyProperty(other.Moniker);
    }

    /// <summary>
    /// Will perform a deep copy
    /// </summary>
    public virtual UsbCameraName Copy() {
      var copy = new UsbCameraName();
      copy.CopyFrom(this);
      return copy;
    }

    /// <summary>
    /// Event that is raised when a property changes value
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Called when a property changes
    /// </summary>
    /// <param name="propertyName">Property Name</param>
    public virtual void OnPropertyChanged(string propertyName) {
      // The local copy keeps a handler removed between the check and the call from causing a
      // NullReferenceException.
      var ev = PropertyChanged;
      if (ev != null) {
        ev(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)  {
      // No rules are checked, so validation always yields no errors.
      yield break;
    }
  }
}
