using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// As with the connection type, serialization covers only the DataMember-marked Servers list
  /// under its given name.
  /// </summary>
  [DataContract]
  public class ClassicHdaServerList :  IEquatable<ClassicHdaServerList>, IValidatableObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ClassicHdaServerList" /> class.
    /// </summary>
    public ClassicHdaServerList()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ClassicHdaServerList" /> class with the given servers.
    /// </summary>
    public ClassicHdaServerList(ObservableCollection<ClassicHdaServer> Servers = null)
    {
      // Passing null leaves Servers unset, and it is then omitted from the data contract output.
      this.Servers = Servers;
    }

    /// <summary>
    /// Gets or Sets Servers
    /// </summary>
    [DataMember(Name="Servers", EmitDefaultValue=false)]
    public ObservableCollection<ClassicHdaServer> Servers { get{ return _Servers;} set{ if(!object.Equals(_Servers, value)) { _Servers = value; OnPropertyChanged("Servers"); }} }
    /// <summary>
    /// Replacing the collection raises PropertyChanged for Servers only if the new reference
    /// differs. Changes inside the collection are reported by CollectionChanged instead.
    /// </summary>
    private ObservableCollection<ClassicHdaServer> _Servers;

    /// <summary>
    /// Returns a <see cref="string"/> object with information about an instance of this object.
    /// </summary>
    /// <returns>A <see cref="string"/> object.</returns>
    public override string ToString()
    {
      // The collection is rendered through its own ToString, so the individual servers are not
      // listed.
      return new StringBuilder()
              .Append("class ClassicHdaServerList {\n")
              .Append("  Servers: ").Append(Servers).Append("\n")
              .Append("}\n")
              .ToString();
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
      return Equals(obj as ClassicHdaServerList);
    }

    /// <summary>
    /// Returns true if ClassicHdaServerList instances are equal
    /// </summary>
    /// <param name="other">Instance of ClassicHdaServerList to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(ClassicHdaServerList other)
    {
      if (other == null)
        return false;

      // Equality is reference identity, so a list and its Copy are never equal.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // The hash follows the reference equality above and does not change when Servers is edited.
      return base.GetHashCode();
    }

    /// <summary>
    /// Copies a property from another object.
    /// </summary>
    /// <typeparam name="T">Type of the property</typeparam>
    /// <param name="other">The other object to copy the property from</param>
    /// <returns>The copied value</returns>
    private T CopyProperty<T>(T other)
    {
      if (other == null)
        return other;

      var mytype = other.GetType();
      if (Nullable.GetUnderlyingType(mytype) != null)
        mytype = Nullable.GetUnderlyingType(mytype);

      if (mytype.IsPrimitive || mytype.IsEnum || mytype == typeof(string))
        return other;

      // Any non-primitive, non-string value must provide a Copy method, or this throws at run
      // time.
      return ((dynamic) other).Copy();
    }

    /// <summary>
    /// Copies an instance of ClassicHdaServerList into this instance
    /// </summary>
    /// <param name="other">Instance of ClassicHdaServerList to be copied</param>
    public virtual void CopyFrom(ClassicHdaServerList other)
    {
      // The existing Servers collection is kept so CollectionChanged subscribers survive the copy.
      if (this.Servers == null)
        this.Servers = new ObservableCollection<ClassicHdaServer>();
      this.Servers.Clear();
      // A null source list yields an empty list here, not null.
      if (other.Servers != null)
      {
        // Every server is deep-copied through its Copy method. A null element in the source
        // throws.
        foreach (var item in other.Servers)
          this.Servers.Add(item.Copy());
      }
    }

    /// <summary>
    /// Instantiate a copy of this instance
    /// </summary>
    /// <returns>Instance of ClassicHdaServerList</returns>
    public virtual ClassicHdaServerList Copy()
    {
      // A new list with no subscribers receives the copy, so building it raises no events anyone
      // can observe.
      var other = new ClassicHdaServerList();
      other.CopyFrom(this);
      return other;
    }

    /// <summary>
    /// Property changed handler
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// When any property of this object changes, this method is called and
    /// raises PropertyChanged for that property.
    /// </summary>
    public virtual void OnPropertyChanged(string propertyName)
    {
      // The handler is copied into a local so a concurrent unsubscribe cannot null it between the
      // check and the call.
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null) {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
    System.Collections.Generic.IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
      // Validation always returns no results, whatever Servers holds.
      yield break;
    }
  }
}
