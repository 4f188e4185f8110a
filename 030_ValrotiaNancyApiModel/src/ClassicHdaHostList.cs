/*
 * Holds a nullable list of strings under Hosts, serialized through its DataMember attribute and
 * reporting replacement of the list through PropertyChanged. Copy builds a new instance and passes
 * it to CopyFrom, which refills a list owned by the target with the source's strings, so the two
 * objects never share the collection. Equality and hashing stay at object identity.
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
  public class ClassicHdaHostList : IEquatable<ClassicHdaHostList>, IValidatableObject, INotifyPropertyChanged
  {
    private ObservableCollection<string> _Hosts;

    public ClassicHdaHostList() { }
    
    public ClassicHdaHostList(ObservableCollection<string> Hosts = default(ObservableCollection<string>))
    {
      this.Hosts = Hosts;
    }
    
    /// <summary>
    /// Gets or Sets Hosts
    /// </summary>
    [DataMember(Name="Hosts", EmitDefaultValue=false)]
    public ObservableCollection<string> Hosts
    {
      get{ return _Hosts;}
      set
      {
        // Reference comparison: only assigning a different collection instance raises the event,
        // and edits inside the list raise none.
        if (object.Equals(_Hosts, value)) 
        {
          return;
        }
        _Hosts = value;
        OnPropertyChanged("Hosts");
      }
    }

    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class ClassicHdaHostList {\n");
      sb.Append("  Hosts: ").Append(Hosts).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    public string ToJson()
    {
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    public override bool Equals(object obj)
    {
      return this.Equals(obj as ClassicHdaHostList);
    }

    public virtual bool Equals(ClassicHdaHostList other)
    {
      if (other == null)
        return false;
      // Reference comparison, so two lists holding the same hosts compare unequal unless they are
      // one instance.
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
    /// The current list is kept and refilled, so no Hosts event fires when it already exists; a
    /// null source list leaves an empty list. The strings are added as they are, since strings are
    /// immutable. A null other throws when other.Hosts is read.
    /// </summary>
    public virtual void CopyFrom(ClassicHdaHostList other) {
      var temp_Hosts = Hosts;
      if (temp_Hosts == null)
      {
        Hosts = temp_Hosts = new ObservableCollection<string>();
      }
      temp_Hosts.Clear();
      if (other.Hosts != null)
      {
        foreach (string item in other.Hosts)
        {
          temp_Hosts.Add(item);
        }
      }
    }

    public virtual ClassicHdaHostList Copy() {
      // Example: copying an instance whose Hosts is null gives a copy whose Hosts is an empty
      // collection.
      var copy = new ClassicHdaHostList();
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
      // Yields nothing, so validation never reports an error.
      yield break;
    }
  }
}
