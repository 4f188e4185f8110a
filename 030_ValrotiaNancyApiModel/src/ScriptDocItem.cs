using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

using System.Collections.ObjectModel;

namespace Valrotia.NancyApi.Model
{
  /// <summary>
  /// One node in a tree of script documentation. Children holds the nodes below and Parent the node
  /// above, and both are serialized like the text members.
  /// </summary>
  [DataContract]
  public class ScriptDocItem : IEquatable<ScriptDocItem>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    
    /// <summary>
    /// Initializes a new instance of the <see cref="ScriptDocItem" /> class.
    /// </summary>
    public ScriptDocItem() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ScriptDocItem" /> class.
    /// </summary>
    /// <param name="Name">Name.</param>
    /// <param name="Body">Body.</param>
    /// <param name="Description">Description.</param>
    /// <param name="Children">Children.</param>
    /// <param name="Parent">Parent.</param>
    public ScriptDocItem(string Name = null, string Body = null, string Description = null, ObservableCollection<ScriptDocItem> Children = null, ScriptDocItem Parent = null)
    {
        this.Name = Name;
        this.Body = Body;
        this.Description = Description;
        // The collection is stored as given, not copied, and the Parent members of the children
        // are left unchanged.
        this.Children = Children;
        this.Parent = Parent;
    }

    /// <summary>
    /// Gets or Sets Name
    /// </summary>
    [DataMember(Name="Name", EmitDefaultValue=false)]
    public string Name {
        get { return _Name;}
        set {
          if (!string.Equals(_Name, value)) {
            _Name = value;
            OnPropertyChanged("Name");
          }
        }
    }
    private string _Name;

    /// <summary>
    /// Gets or Sets Body
    /// </summary>
    [DataMember(Name="Body", EmitDefaultValue=false)]
    public string Body {
        get { return _Body;}
        set {
          if (!string.Equals(_Body, value)) {
            _Body = value;
            OnPropertyChanged("Body");
          }
        }
    }
    private string _Body;

    /// <summary>
    /// Gets or Sets Description
    /// </summary>
    [DataMember(Name="Description", EmitDefaultValue=false)]
    public string Description {
        get { return _Description;}
        set {
          if (!string.Equals(_Description, value)) {
            _Description = value;
            OnPropertyChanged("Description");
          }
        }
    }
    private string _Description;

    /// <summary>
    /// Gets or Sets Children
    /// </summary>
    [DataMember(Name="Children", EmitDefaultValue=false)]
    public ObservableCollection<ScriptDocItem> Children {
        get { return _Children;}
        set {
          // Reference comparison. Assigning a different collection with the same items raises the
          // event, but adding or removing items in the current collection does not. Those changes
          // surface only through the collection's own CollectionChanged.
          if (!object.Equals(_Children, value)) {
            _Children = value;
            OnPropertyChanged("Children");
          }
        }
    }
    private ObservableCollection<ScriptDocItem> _Children;

    /// <summary>
    /// Gets or Sets Parent
    /// </summary>
    [DataMember(Name="Parent", EmitDefaultValue=false)]
    public ScriptDocItem Parent {
        get { return _Parent;}
        set {
          // Reference comparison, so the event fires when a different node object is assigned,
          // even with equal content.
          if (!object.Equals(_Parent, value)) {
            _Parent = value;
            OnPropertyChanged("Parent");
          }
        }
    }
    private ScriptDocItem _Parent;


    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class ScriptDocItem {\n");
      sb.Append("  Name: ").Append(Name).Append("\n");
      sb.Append("  Body: ").Append(Body).Append("\n");
      sb.Append("  Description: ").Append(Description).Append("\n");
      // ObservableCollection does not override ToString, so this prints its type name, not the
      // items.
      sb.Append("  Children: ").Append(Children).Append("\n");
      // The parent's own ToString is used, so the output nests one block per ancestor.
      sb.Append("  Parent: ").Append(Parent).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson()
    {
      return JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      return Equals(obj as ScriptDocItem);
    }

    /// <summary>
    /// Returns true if ScriptDocItem instances are equal
    /// </summary>
    /// <param name="other">Instance of ScriptDocItem to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(ScriptDocItem other)
    {
      if (other == null)
        return false;

      // Reference identity means a node and its Copy() are unequal. Contains or IndexOf on a
      // copied tree finds only the copied instances.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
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

      // This is never true for a ScriptDocItem, so a non-null Parent always goes through Copy()
      // below.
      if (t.IsPrimitive || t.IsEnum || t == typeof(string))
        return other;

      dynamic otherDyn = other;
      return otherDyn.Copy();
    }

    /// <summary>
    /// Copies all property values from the supplied instance of ScriptDocItem
    /// to "this" instance.
    /// 
    /// Property values that are arrays or objects (complex types), themselves,
    /// have a Copy() method that is invoked to reset their values before copying
    /// over the other instance's value.
    /// 
    /// Primitive &amp; simple properties are reset to the other instance's value with
    /// no additional calls.
    /// </summary>
    /// <param name="other">Instance of ScriptDocItem to be copied</param>
    public virtual void CopyFrom(ScriptDocItem other)
    {
      Name = CopyProperty<string>(other.Name);
      
      Body = CopyProperty<string>(other.Body);
      
      Description = CopyProperty<string>(other.Description);
      
      // The existing collection is kept and cleared rather than replaced. Anything subscribed to
      // its CollectionChanged stays attached and sees a Reset followed by one Add per child.
      if (Children == null) Children = new ObservableCollection<ScriptDocItem>();
      Children.Clear();
      // A source with null Children still leaves an empty collection here. Copying an item whose
      // Children is null gives Children.Count == 0, not null.
      if (other.Children != null)
      {
        // Each child is deep-copied, and a null entry in the source collection throws here.
        foreach (var x in other.Children)
          Children.Add(x.Copy());
      }
      
      
      // The parent reference is shared when the parent lists the source node among its Children.
      // Otherwise Copy() builds a separate parent object, and that object is not any node of this tree.
      Parent = other.Parent != null && other.Parent.Children != null && other.Parent.Children.Contains(other)
        ? other.Parent : CopyProperty<ScriptDocItem>(other.Parent);
      
    }

    /// <summary>
    /// Instantiates a clone of "this" ScriptDocItem.
    /// </summary>
    /// <returns>A clone of this ScriptDocItem.</returns>
    public virtual ScriptDocItem Copy()
    {
      var clone = new ScriptDocItem();
      clone.CopyFrom(this);
      return clone;
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName)
    {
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
      yield break;
    }
  }
}
