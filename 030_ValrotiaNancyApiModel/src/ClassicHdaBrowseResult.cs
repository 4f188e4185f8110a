/*
 * Holds a browse response as one nullable collection of ClassicHdaBrowseItem objects, serialized
 * through its DataMember attribute and reporting replacement of that collection through
 * PropertyChanged. Copy builds a new instance and hands it to CopyFrom, which fills a collection
 * owned by the target with whatever each item's own Copy returns, so the source and the copy never
 * share the collection. Equality and hashing stay at object identity, and validation reports
 * nothing.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valrotia.NancyApi.Model
{ 
  [DataContract]
  public class ClassicHdaBrowseResult : IEquatable<ClassicHdaBrowseResult>, IValidatableObject, INotifyPropertyChanged
  {
    private ObservableCollection<ClassicHdaBrowseItem> _Items;

    /// <summary>
    /// A call with no arguments binds here rather than to the all-optional constructor, leaving
    /// Items null.
    /// </summary>
    public ClassicHdaBrowseResult() { }
    
    public ClassicHdaBrowseResult(ObservableCollection<ClassicHdaBrowseItem> Items = default(ObservableCollection<ClassicHdaBrowseItem>))
    {
      this.Items = Items;
    }
    
    /// <summary>
    /// Gets or Sets Items
    /// </summary>
    [DataMember(Name="Items", EmitDefaultValue=false)]
    public ObservableCollection<ClassicHdaBrowseItem> Items
    {
      get{ return _Items;}
      set
      {
        // object.Equals on two collections compares references, so assigning the current instance
        // raises no event while a different collection with equal contents does; adding or
        // removing items inside the collection raises no Items notification.
        if (object.Equals(_Items, value)) 
        {
          return;
        }
        _Items = value;
        OnPropertyChanged("Items");
      }
    }

    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class ClassicHdaBrowseResult {\n");
      // Appends the collection's own ToString, which gives its type name rather than the items.
      sb.Append("  Items: ").Append(Items).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    public string ToJson()
    {
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    public override bool Equals(object obj)
    {
      return this.Equals(obj as ClassicHdaBrowseResult);
    }

    public virtual bool Equals(ClassicHdaBrowseResult other)
    {
      if (other == null)
        return false;
      // base.Equals is the object reference comparison, so only the same instance compares equal.
      return base.Equals(other);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    private T CopyProperty<T>(T obj) {
        if (obj == null) { return obj; }
        Type type = obj.GetType();
        if (Nullable.GetUnderlyingType(type) != null) { type = Nullable.GetUnderlyingType(type); }
        if (type.IsPrimitive || type.IsEnum || type.Equals(typeof(string)))
        {
            return obj;
        }
        else
        {
            return ((dynamic)obj).Copy();
        }
    }

    /// <summary>
    /// An existing Items collection is kept and refilled, so anyone holding it sees the new
    /// contents and no Items event fires; a null source list leaves an empty collection, not null.
    /// A null other throws when other.Items is read.
    /// </summary>
    public virtual void CopyFrom(ClassicHdaBrowseResult other) {
      var temp_Items = Items;
      if (temp_Items == null)
      {
        Items = temp_Items = new ObservableCollection<ClassicHdaBrowseItem>();
      }
      temp_Items.Clear();
      if (other.Items != null)
      {
        foreach (ClassicHdaBrowseItem item in other.Items)
        {
          temp_Items.Add((ClassicHdaBrowseItem)item.Copy());
        }
      }
    }

    public virtual ClassicHdaBrowseResult Copy() {
      var copy = new ClassicHdaBrowseResult();
      copy.CopyFrom(this);
      return copy;
    }

    /// <summary>
    /// Implements INotifyPropertyChanged interface
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notify changes to property of the object
    /// </summary>
    public virtual void OnPropertyChanged(string propertyName)
    {
        var handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
      yield break;
    }
  }
}
