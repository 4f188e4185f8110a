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
  /// Wraps a single Primary certificate store. A null Primary is left out of the serialized form.
  /// </summary>
  [DataContract]
  public class OpcUaSecurityCertificateStore : IEquatable<OpcUaSecurityCertificateStore>, IValidatableObject, INotifyPropertyChanged {
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaSecurityCertificateStore" /> class.
    /// </summary>
    public OpcUaSecurityCertificateStore() {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaSecurityCertificateStore" /> class.
    /// </summary>
    /// <param name="Primary">Primary.</param>
    public OpcUaSecurityCertificateStore(OpcUaCertificateStore Primary = null) {
      this.Primary = Primary;
    }



    private OpcUaCertificateStore _primary = default(OpcUaCertificateStore);
    /// <summary>
    /// Gets or Sets Primary
    /// </summary>
    [DataMember(Name = "Primary", EmitDefaultValue = false)]
    public OpcUaCertificateStore Primary {
      get {
        return _primary;
      }
      set {
        // Static object.Equals is true for two nulls or for the same instance. Otherwise the
        // result rests on how OpcUaCertificateStore defines equality.
        if (!Equals(_primary, value)) {
          _primary = value;
          OnPropertyChanged("Primary");
        }
      }
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class OpcUaSecurityCertificateStore {\n");
      // Appending an object writes the result of its ToString. A null Primary leaves nothing after
      // the label.
      sb.Append("  Primary: ").Append(Primary).Append("\n");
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
      return Equals(obj as OpcUaSecurityCertificateStore);
    }

    /// <summary>
    /// Returns true if OpcUaSecurityCertificateStore instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcUaSecurityCertificateStore to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(OpcUaSecurityCertificateStore other) {
      if (other == null)
        return false;
      // Equality is by instance only, and GetHashCode matches it.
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

      if (other_type.IsPrimitive || other_type.IsEnum || other_type == typeof(string))
        return other;
      // Primary is not primitive, enum or string, so its own Copy is called through dynamic. A
      // type without a parameterless Copy throws a RuntimeBinderException.
      return ((dynamic)other).Copy();
    }

    /// <summary>
    /// Copy values from other
    /// </summary>
    /// <param name="other">Instance of OpcUaSecurityCertificateStore to be copied</param>
    public virtual void CopyFrom(OpcUaSecurityCertificateStore other) {
      // other must not be null. A null Primary copies as null, and anything else becomes a
      // separate copy, not a shared reference.
      Primary = CopyProperty(other.Primary);
    }

    /// <summary>
    /// Final copy of this Instance of OpcUaSecurityCertificateStore
    /// </summary>
    /// <returns>Copy of OpcUaSecurityCertificateStore</returns>
    public virtual OpcUaSecurityCertificateStore Copy() {
      var copy = new OpcUaSecurityCertificateStore();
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
      yield break;
    }
    #endregion
  }
}
