using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// Holds only the root of the alarm area tree. The nodes below it belong to GenericTreeItem.
  /// </summary>
  [DataContract]
  public class OpcAeHierarchy : IEquatable<OpcAeHierarchy>, IValidatableObject, INotifyPropertyChanged {
    // Private backing field
    private GenericTreeItem _RootNode;

    // Empty Constructor for serialization
public OpcAeHierarchy() { }

    /// <summary>
    /// new OpcAeHierarchy() binds to the parameterless constructor, so this one runs only when an
    /// argument is passed. Passing null leaves RootNode null and raises no event.
    /// </summary>
    public OpcAeHierarchy(GenericTreeItem RootNode = null) {
      
        this.RootNode = RootNode;
    }

    /// <summary>
    /// Gets or Sets RootNode
    /// </summary>
    [DataMember(Name="RootNode", EmitDefaultValue=false)]
    public GenericTreeItem RootNode {
      get {
        return _RootNode;
      }
      set {
        if (Object.Equals(_RootNode, value))
          return;

        _RootNode = value;
        OnPropertyChanged("RootNode");
      }
    }


    /// <summary>
    /// Gets the string presentation of the object
    /// </summary>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class OpcAeHierarchy {\n");
  sb.Append("  RootNode: ").Append(RootNode).Append("\n");
  sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Gets the JSON string presentation of the object
    /// </summary>
    public string ToJson() {
      return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return this.Equals(obj as OpcAeHierarchy);
    }

    /// <summary>
    /// Returns true if OpcAeHierarchy instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcAeHierarchy to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(OpcAeHierarchy other) {

      if (other == null)
        return false;

      // base.Equals is object identity, so a Copy() never equals its source, whatever the tree
      // holds.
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
      if (null == other) {
        return other;
      } else {
        Type type = other.GetType ();
        Type utype = Nullable.GetUnderlyingType(type);
        if (utype != null)
        {
          type = utype;
        }
        if (type.IsPrimitive || type.IsEnum || type == typeof(string)) {
              return other;
          } else {
              return (T)((dynamic)other).Copy();
          }
      }
    }

    public virtual void CopyFrom(OpcAeHierarchy other) {
      // Throws NullReferenceException if other is null. RootNode is replaced by the result of its
      // own Copy method, found at runtime.
      this.RootNode = (GenericTreeItem)CopyProperty(other.RootNode);
    }

    public virtual OpcAeHierarchy Copy() {
      var copy = new OpcAeHierarchy();
      copy.CopyFrom(this);
      return copy;
    }


    #region INotifyPropertyChanged
    public event PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(String propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

#region IValidatableObject
    /// <summary>
    /// Always yields no results, so validation never fails.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      yield break;
    }
#endregion

  }
}
