/*
 * Wraps a list of browse items in a serializable, observable model whose Items property raises
 * PropertyChanged only when the collection reference itself changes. Copy creates an empty
 * instance and lets CopyFrom fill it with per-item copies from the source, so the copy owns its
 * own collection.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model {
  [DataContract]
  public class OpcBrowseResult : IEquatable<OpcBrowseResult>, IValidatableObject, INotifyPropertyChanged {
    // Private backing field
    private ObservableCollection<OpcDaBrowseItem> _Items;

    // Empty Constructor for serialization
public OpcBrowseResult() { }

    /// <summary>
    /// Stores the given collection reference itself, so later edits to the caller's collection show
    /// up in Items.
    /// </summary>
    public OpcBrowseResult(ObservableCollection<OpcDaBrowseItem> Items = null) {
      
        this.Items = Items;
    }

    /// <summary>
    /// Gets or Sets Items
    /// </summary>
    [DataMember(Name="Items", EmitDefaultValue=false)]
    public ObservableCollection<OpcDaBrowseItem> Items {
      get {
        return _Items;
      }
      set {
        // ObservableCollection compares by reference, so replacing Items with another instance
        // raises the event, while adding or removing items raises only the collection's own
        // CollectionChanged.
        if (Object.Equals(_Items, value))
          return;

        _Items = value;
        OnPropertyChanged("Items");
      }
    }


    /// <summary>
    /// Gets the string presentation of the object
    /// </summary>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class OpcBrowseResult {\n");
  // ObservableCollection does not override ToString, so this prints the collection's type name,
  // not its items.
  sb.Append("  Items: ").Append(Items).Append("\n");
  sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Gets the JSON string presentation of the object
    /// </summary>
    public string ToJson() {
      return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return this.Equals(obj as OpcBrowseResult);
    }

    /// <summary>
    /// Returns true if OpcBrowseResult instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcBrowseResult to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(OpcBrowseResult other) {

      if (other == null)
        return false;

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

    /// <summary>
    /// Reuses the existing collection when there is one, so bound observers see a Clear followed by
    /// one Add per item rather than a new Items reference; only when Items is null is a new
    /// collection created and assigned, which raises PropertyChanged. other must not be null.
    /// </summary>
    public virtual void CopyFrom(OpcBrowseResult other) {
      var localItems = Items;
      if (localItems == null) {
        Items = localItems = new ObservableCollection<OpcDaBrowseItem>();
      }
      localItems.Clear();
      // A null source collection leaves this instance with an empty, non-null Items, so copying an
      // instance whose Items is null gives zero items, not null.
      if (other.Items != null) {
        foreach (var item in other.Items) {
          // Each element is duplicated with its own Copy, so a null entry in other.Items throws
          // NullReferenceException.
          localItems.Add(item.Copy());
        }
      }
    }

    /// <summary>
    /// The new instance starts with null Items, so CopyFrom takes the branch that creates a fresh
    /// collection.
    /// </summary>
    public virtual OpcBrowseResult Copy() {
      var copy = new OpcBrowseResult();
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
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      yield break;
    }
#endregion

  }
}
