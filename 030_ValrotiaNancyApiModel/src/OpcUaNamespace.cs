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
  /// A namespace entry that pairs an Id with a Uri. Only DataMember properties are serialized, and
  /// a null Id or Uri is omitted from the output, not written as null.
  /// </summary>
  [DataContract]
  public class OpcUaNamespace : IEquatable<OpcUaNamespace>, IValidatableObject, INotifyPropertyChanged {
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaNamespace" /> class.
    /// </summary>
    public OpcUaNamespace() {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaNamespace" /> class.
    /// </summary>
    /// <param name="Id">Id.</param>
    /// <param name="Uri">Uri.</param>
    public OpcUaNamespace(int? Id = null, string Uri = null) {
      this.Id = Id;
      this.Uri = Uri;
    }



    private int? _id = default(int?);
    /// <summary>
    /// Gets or Sets Id
    /// </summary>
    [DataMember(Name = "Id", EmitDefaultValue = false)]
    public int? Id {
      get {
        return _id;
      }
      set {
        // Static object.Equals on the boxed int? values: null against null is no change, so no
        // event is raised.
        if (!Equals(_id, value)) {
          _id = value;
          OnPropertyChanged("Id");
        }
      }
    }

    private string _uri = default(string);
    /// <summary>
    /// Gets or Sets Uri
    /// </summary>
    [DataMember(Name = "Uri", EmitDefaultValue = false)]
    public string Uri {
      get {
        return _uri;
      }
      set {
        // This is an ordinal, case-sensitive comparison, so two URIs that differ only in case
        // still raise the event.
        if (!string.Equals(_uri, value)) {
          _uri = value;
          OnPropertyChanged("Uri");
        }
      }
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class OpcUaNamespace {\n");
      sb.Append("  Id: ").Append(Id).Append("\n");
      sb.Append("  Uri: ").Append(Uri).Append("\n");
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
      return Equals(obj as OpcUaNamespace);
    }

    /// <summary>
    /// Returns true if OpcUaNamespace instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcUaNamespace to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(OpcUaNamespace other) {
      if (other == null)
        return false;
      // Equality is by instance, not by Id and Uri. Two separately built namespaces with the same
      // values compare unequal, and GetHashCode agrees with that.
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

    /// <summary>
    /// An int? arrives boxed as its underlying primitive, and a string is immutable, so both
    /// properties here are returned as they are.
    /// </summary>
    private T CopyProperty<T>(T other) {
      if (other == null)
        return other;

      Type other_type = other.GetType();
      if (Nullable.GetUnderlyingType(other_type) != null)
        other_type = Nullable.GetUnderlyingType(other_type);

      if (other_type.IsPrimitive || other_type.IsEnum || other_type == typeof(string))
        return other;
      return ((dynamic)other).Copy();
    }

    /// <summary>
    /// Copy values from other
    /// </summary>
    /// <param name="other">Instance of OpcUaNamespace to be copied</param>
    public virtual void CopyFrom(OpcUaNamespace other) {
      // other must not be null. Only the properties that actually change raise PropertyChanged on
      // this instance.
      Id = CopyProperty(other.Id);
      Uri = CopyProperty(other.Uri);
    }

    /// <summary>
    /// Final copy of this Instance of OpcUaNamespace
    /// </summary>
    /// <returns>Copy of OpcUaNamespace</returns>
    public virtual OpcUaNamespace Copy() {
      var copy = new OpcUaNamespace();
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

    /// <summary>
    /// Yields nothing, so every namespace passes validation.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      yield break;
    }
    #endregion
  }
}
