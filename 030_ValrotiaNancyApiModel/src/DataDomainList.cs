using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// Data contract model pairing a pattern string with a list of domain names. Equality, copying
  /// and change notification follow the same rules as the other models.
  /// </summary>
  [DataContract]
  public class DataDomainList : IEquatable<DataDomainList>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    string _Pattern = null;
    ObservableCollection<string> _Domains = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataDomainList" /> class.
    /// </summary>
    public DataDomainList()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataDomainList" /> class.
    /// </summary>
    /// <param name="Pattern">Pattern.</param>
    /// <param name="Domains">Domains.</param>
    public DataDomainList(string Pattern = default(string), ObservableCollection<string> Domains = default(ObservableCollection<string>))
    {
      this.Pattern = Pattern;
      // The caller's collection is stored by reference, not copied, so later changes made through
      // either reference are visible to both.
      this.Domains = Domains;
    }

    
    /// <summary>
    /// Gets or Sets Pattern
    /// </summary>
    [DataMember(Name="Pattern", EmitDefaultValue=false)]
    public string Pattern {
      get {return _Pattern; }
      set {
        if (string.Equals(_Pattern, value, StringComparison.Ordinal))
          return;
        _Pattern = value;
        OnPropertyChanged("Pattern");
      }
    }
    
    /// <summary>
    /// Gets or Sets Domains
    /// </summary>
    [DataMember(Name="Domains", EmitDefaultValue=false)]
    public ObservableCollection<string> Domains {
      get {return _Domains; }
      set {
        // ObservableCollection does not override Equals, so this compares references. A different
        // collection with the same items still raises PropertyChanged. Adding or removing items
        // never raises PropertyChanged on this object, only CollectionChanged on the collection.
        if (Object.Equals(_Domains, value))
          return;
        _Domains = value;
        OnPropertyChanged("Domains");
      }
    }
    
    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class DataDomainList {\n");
      sb.Append("  Pattern: ").Append(Pattern).Append("\n");
      // ObservableCollection does not override ToString, so this writes the collection's type name
      // rather than its items.
      sb.Append("  Domains: ").Append(Domains).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return this.Equals(obj as DataDomainList);
    }

    /// <summary>
    /// Returns true if DataDomainList instances are equal
    /// </summary>
    /// <param name="other">Instance of DataDomainList to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(DataDomainList other) {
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

    /// <summary>
    /// Returns a copy of a property value
    /// </summary>
    /// <param name="other">Value to be copied</param>
    private T CopyProperty<T>(T other) {
        if (other == null)
          return other;

        Type otherType = other.GetType();

        if (Nullable.GetUnderlyingType(otherType) != null)
          otherType = Nullable.GetUnderlyingType(otherType);

        if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string))
          return other;

        return (T)((dynamic)other).Copy();
    }

    /// <summary>
    /// Copies the property data from another instance
    /// </summary>
    /// <param name="other">DataDomainList to be copied</param>
    public virtual void CopyFrom(DataDomainList other) {
        this.Pattern = CopyProperty(other.Pattern);
        // The existing collection is reused rather than replaced, so anything subscribed to its
        // CollectionChanged keeps receiving updates after a copy.
        var tempDomains = this.Domains;
        if (tempDomains == null)
          tempDomains = this.Domains = new ObservableCollection<string>();
        // Clear raises a Reset notification, and each Add below raises one Add notification.
        // Copying three domains produces four CollectionChanged events.
        tempDomains.Clear();
        // A null source list leaves an empty collection, not null, so the copy serializes Domains
        // as an empty array where the source omitted it.
        if (other.Domains != null)
            foreach (var item in other.Domains)
              tempDomains.Add(item);
    }
  
    /// <summary>
    /// Returns a copy of the current DataDomainList instance
    /// </summary>
    /// <returns>DataDomainList</returns>
    public virtual DataDomainList Copy() {
      var newInstance = new DataDomainList();
      newInstance.CopyFrom(this);
      return newInstance;
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      yield break;
    }
  }
}
