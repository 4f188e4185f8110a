using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// One step of a node path: a NamespaceId plus a Name. The DataMember attributes set the
  /// serialized names, and a null member is dropped from the output.
  /// </summary>
  [DataContract]
  public class OpcUaPathElement : IEquatable<OpcUaPathElement>, IValidatableObject, INotifyPropertyChanged {
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaPathElement" /> class.
    /// </summary>
    public OpcUaPathElement() {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaPathElement" /> class.
    /// </summary>
    /// <param name="NamespaceId">NamespaceId.</param>
    /// <param name="Name">Name.</param>
    public OpcUaPathElement(int? NamespaceId = null, string Name = null) {
      this.NamespaceId = NamespaceId;
      this.Name = Name;
    }



    private int? _namespaceId = default(int?);
    /// <summary>
    /// Gets or Sets NamespaceId
    /// </summary>
    [DataMember(Name = "NamespaceId", EmitDefaultValue = false)]
    public int? NamespaceId {
      get {
        return _namespaceId;
      }
      set {
        // Object.Equals on the boxed values makes null to null no change, so only a real change of
        // the id raises the event.
        if (!Equals(_namespaceId, value)) {
          _namespaceId = value;
          OnPropertyChanged("NamespaceId");
        }
      }
    }

    private string _name = default(string);
    /// <summary>
    /// Gets or Sets Name
    /// </summary>
    [DataMember(Name = "Name", EmitDefaultValue = false)]
    public string Name {
      get {
        return _name;
      }
      set {
        // The comparison is ordinal and case-sensitive. Renaming "a" to "A" counts as a change.
        if (!string.Equals(_name, value)) {
          _name = value;
          OnPropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class OpcUaPathElement {\n");
      // A null NamespaceId or Name leaves the text after its label empty.
      sb.Append("  NamespaceId: ").Append(NamespaceId).Append("\n");
      sb.Append("  Name: ").Append(Name).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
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
      return Equals(obj as OpcUaPathElement);
    }

    /// <summary>
    /// Returns true if OpcUaPathElement instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcUaPathElement to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(OpcUaPathElement other) {
      if (other == null)
        return false;
      // Two elements are equal only when they are the same instance, even when both members match.
      // GetHashCode uses the same identity rule.
      return
        base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      return base.GetHashCode();
    }

    private T CopyProperty<T>(T other) {
      if (other == null)
        return other;

      Type other_type = other.GetType();
      if (Nullable.GetUnderlyingType(other_type) != null)
        other_type = Nullable.GetUnderlyingType(other_type);

      // Both members are an int? and a string, so the copy shares their values directly and never
      // reaches the dynamic Copy call.
      if (other_type.IsPrimitive || other_type.IsEnum || other_type == typeof(string))
        return other;
      return ((dynamic)other).Copy();
    }

    /// <summary>
    /// Copy values from other
    /// </summary>
    /// <param name="other">Instance of OpcUaPathElement to be copied</param>
    public virtual void CopyFrom(OpcUaPathElement other) {
      // other must not be null. Assigning through the setters raises PropertyChanged for each
      // member whose value changes.
      NamespaceId = CopyProperty(other.NamespaceId);
      Name = CopyProperty(other.Name);
    }

    /// <summary>
    /// Final copy of this Instance of OpcUaPathElement
    /// </summary>
    /// <returns>Copy of OpcUaPathElement</returns>
    public virtual OpcUaPathElement Copy() {
      var copy = new OpcUaPathElement();
      copy.CopyFrom(this);
      return copy;
    }

    #region NotifyPropertyChanged
    public event PropertyChangedEventHandler PropertyChanged;
    public virtual void OnPropertyChanged(string propertyName) {
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    

    #region IValidatableObject

    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      // No results are produced, so validation of a path element always succeeds.
      yield break;
    }
    #endregion
  }
}
