/*
 * Holds one history group's settings as a data-contract model that Json.NET and DataContract
 * serializers can read and write, with change notification on every property. Each setter compares
 * the incoming value with its backing field and, only when they differ, stores it and raises
 * PropertyChanged through OnPropertyChanged. Copy builds an empty instance and fills it with
 * CopyFrom. CopyFrom passes scalar and string values across as they are, asks nested settings
 * objects for their own Copy, and refills this instance's Points collection from the source.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{ [DataContract]
  public class HistoryGroup :  IEquatable<HistoryGroup>, IValidatableObject, INotifyPropertyChanged
  {
    // Properties
    [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
    public bool? IsEnabled {
      get {
        return _IsEnabled;
      }
      set {
        // object.Equals compares the boxed values, so assigning the same flag, or null over null,
        // neither stores nor notifies, while true over null counts as a change.
        if (object.Equals(_IsEnabled,value)) return;
          _IsEnabled = value;
          OnPropertyChanged("IsEnabled");
      }
    }

    [DataMember(Name="IsNameByDate", EmitDefaultValue=false)]
    public bool? IsNameByDate {
      get {
        return _IsNameByDate;
      }
      set {
        if (object.Equals(_IsNameByDate,value)) return;
          _IsNameByDate = value;
          OnPropertyChanged("IsNameByDate");
      }
    }

    [DataMember(Name="Name", EmitDefaultValue=false)]
    public string Name {
      get {
        return _Name;
      }
      set {
        // Ordinal comparison, so "Log" over "log" is a change and raises the event, and null over
        // an empty string is also a change.
        if (string.Equals(_Name,value,StringComparison.Ordinal)) return;
          _Name = value;
          OnPropertyChanged("Name");
      }
    }

    [DataMember(Name="Directory", EmitDefaultValue=false)]
    public string Directory {
      get {
        return _Directory;
      }
      set {
        if (string.Equals(_Directory,value,StringComparison.Ordinal)) return;
          _Directory = value;
          OnPropertyChanged("Directory");
      }
    }

    [DataMember(Name="Extension", EmitDefaultValue=false)]
    public string Extension {
      get {
        return _Extension;
      }
      set {
        if (string.Equals(_Extension,value,StringComparison.Ordinal)) return;
          _Extension = value;
          OnPropertyChanged("Extension");
      }
    }

    [DataMember(Name="CacheSize", EmitDefaultValue=false)]
    public int? CacheSize {
      get {
        return _CacheSize;
      }
      set {
        if (object.Equals(_CacheSize,value)) return;
          _CacheSize = value;
          OnPropertyChanged("CacheSize");
      }
    }

    [DataMember(Name="FileRotateTimes", EmitDefaultValue=false)]
    public HistoryGroupTimes FileRotateTimes {
      get {
        return _FileRotateTimes;
      }
      set {
        if (object.Equals(_FileRotateTimes,value)) return;
          _FileRotateTimes = value;
          OnPropertyChanged("FileRotateTimes");
      }
    }

    [DataMember(Name="MaxStorageTimes", EmitDefaultValue=false)]
    public HistoryGroupTimes MaxStorageTimes {
      get {
        return _MaxStorageTimes;
      }
      set {
        if (object.Equals(_MaxStorageTimes,value)) return;
          _MaxStorageTimes = value;
          OnPropertyChanged("MaxStorageTimes");
      }
    }

    [DataMember(Name="FlushTimes", EmitDefaultValue=false)]
    public HistoryGroupTimes FlushTimes {
      get {
        return _FlushTimes;
      }
      set {
        if (object.Equals(_FlushTimes,value)) return;
          _FlushTimes = value;
          OnPropertyChanged("FlushTimes");
      }
    }

    [DataMember(Name="Deadbands", EmitDefaultValue=false)]
    public HistoryGroupDeadbands Deadbands {
      get {
        return _Deadbands;
      }
      set {
        // object.Equals falls through to HistoryGroupDeadbands.Equals, which compares references,
        // so assigning a fresh copy with identical values still counts as a change and raises the
        // event.
        if (object.Equals(_Deadbands,value)) return;
          _Deadbands = value;
          OnPropertyChanged("Deadbands");
      }
    }

    [DataMember(Name="Points", EmitDefaultValue=false)]
    public System.Collections.ObjectModel.ObservableCollection<string> Points {
      get {
        return _Points;
      }
      set {
        // The collection is compared by reference. Replacing it with a different collection
        // holding the same strings raises PropertyChanged, while edits inside the current
        // collection raise only its own CollectionChanged, not this event.
        if (object.Equals(_Points,value)) return;
          _Points = value;
          OnPropertyChanged("Points");
      }
    }

    // Private backing fields
    private bool? _IsEnabled;
    private bool? _IsNameByDate;
    private string _Name;
    private string _Directory;
    private string _Extension;
    private int? _CacheSize;
    private HistoryGroupTimes _FileRotateTimes;
    private HistoryGroupTimes _MaxStorageTimes;
    private HistoryGroupTimes _FlushTimes;
    private HistoryGroupDeadbands _Deadbands;
    private System.Collections.ObjectModel.ObservableCollection<string> _Points;

    // Constructors
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistoryGroup" /> class.
    /// </summary>
        public HistoryGroup() {
      // The fields already default to null, and _Name, _Directory, _Extension and _Points are left
      // at that default. A call with no arguments binds to this constructor rather than the
      // all-optional one below, so no setter runs.
      this._IsEnabled = null;
      this._IsNameByDate = null;
      this._CacheSize = null;
      this._FileRotateTimes = null;
      this._MaxStorageTimes = null;
      this._FlushTimes = null;
      this._Deadbands = null;
    }

    
    
    /// <summary>
    /// Initializes a new instance of the <see cref="HistoryGroup" /> class.
    /// </summary>

    public HistoryGroup(bool? IsEnabled = null, bool? IsNameByDate = null, string Name = null, string Directory = null, string Extension = null, int? CacheSize = null, HistoryGroupTimes FileRotateTimes = null, HistoryGroupTimes MaxStorageTimes = null, HistoryGroupTimes FlushTimes = null, HistoryGroupDeadbands Deadbands = null, System.Collections.ObjectModel.ObservableCollection<string> Points = null) {
      
      // Assigning through the setters runs their comparisons, but no handler can be attached yet
      // during construction, so no notification reaches anyone.
      this.IsEnabled = IsEnabled;
      this.IsNameByDate = IsNameByDate;
      this.Name = Name;
      this.Directory = Directory;
      this.Extension = Extension;
      this.CacheSize = CacheSize;
      this.FileRotateTimes = FileRotateTimes;
      this.MaxStorageTimes = MaxStorageTimes;
      this.FlushTimes = FlushTimes;
      this.Deadbands = Deadbands;
      this.Points = Points;
    }


    /// <summary>Returns a string to debug the object</summary>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class HistoryGroup {\n");
      
      // Appending a null value writes nothing, so unset values show as blank. Nested objects print
      // through their own ToString, while Points prints the collection's type name rather than its
      // items.
      sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
      sb.Append("  IsNameByDate: ").Append(IsNameByDate).Append("\n");
      sb.Append("  Name: ").Append(Name).Append("\n");
      sb.Append("  Directory: ").Append(Directory).Append("\n");
      sb.Append("  Extension: ").Append(Extension).Append("\n");
      sb.Append("  CacheSize: ").Append(CacheSize).Append("\n");
      sb.Append("  FileRotateTimes: ").Append(FileRotateTimes).Append("\n");
      sb.Append("  MaxStorageTimes: ").Append(MaxStorageTimes).Append("\n");
      sb.Append("  FlushTimes: ").Append(FlushTimes).Append("\n");
      sb.Append("  Deadbands: ").Append(Deadbands).Append("\n");
      sb.Append("  Points: ").Append(Points).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
    
    /// <summary>Returns a JSON string for the object</summary>
    public string ToJson() {
      // Json.NET honours the DataContract and DataMember attributes, so only the listed properties
      // are written, under their DataMember names. EmitDefaultValue=false drops those left null,
      // and the PropertyChanged event is not included.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }
    
    /// <summary>Returns true if objects are equal</summary>
    public override bool Equals(object obj) {
      return Equals(obj as HistoryGroup);
    }

    /// <summary>Returns true if HistoryGroup instances are equal</summary>
    public virtual bool Equals(HistoryGroup other) {
      if (other == null)
        return false;

      // The base here is object, so equality is by reference: two groups with identical settings
      // compare unequal unless they are the same instance.
      return base.Equals(other);
    }

    /// <summary>Gets the hash code</summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
        // This matches the reference equality above, and the hash stays the same when properties
        // change, so an instance stays findable in a hash set after edits.
        return base.GetHashCode();
    }

    // Internal method to use with the Copy methods
    private T CopyProperty<T>(T other) {
      // Don't copy if the other object is null
      if(other == null)
        return other;

      // Value types and strings are returned as they are. Any other type is copied by calling its
      // public Copy method through dynamic binding, which throws at run time if the type has none.
      var type = other.GetType();
      // Unbox the underlying type if the current type is a nullable type
      if(Nullable.GetUnderlyingType(type) != null)
        type = Nullable.GetUnderlyingType(type);

      // See if the property is a primitive, nullable or enum type
      if(type.IsPrimitive || type.IsEnum || type == typeof(string))
        return other;

      // Call copy on the property
      return ((dynamic)other).Copy();
    }
    /// <summary>
    /// Copies the data of the other object into this one
    /// </summary>
    public virtual void CopyFrom(HistoryGroup other) {
      // other must not be null. Each assignment goes through the setter, so this instance raises
      // PropertyChanged for every property whose value actually differs.
      IsEnabled = CopyProperty(other.IsEnabled);
      IsNameByDate = CopyProperty(other.IsNameByDate);
      Name = CopyProperty(other.Name);
      Directory = CopyProperty(other.Directory);
      Extension = CopyProperty(other.Extension);
      CacheSize = CopyProperty(other.CacheSize);
      FileRotateTimes = CopyProperty(other.FileRotateTimes);
      MaxStorageTimes = CopyProperty(other.MaxStorageTimes);
      FlushTimes = CopyProperty(other.FlushTimes);
      // HistoryGroupDeadbands.Copy returns a new instance, so this group never shares that object
      // with other, and because that type compares by reference the setter raises Deadbands unless
      // both sides are null.
      Deadbands = CopyProperty(other.Deadbands);
      (Points = Points ?? new System.Collections.ObjectModel.ObservableCollection<string>()).Clear();
      
      // The existing Points collection is kept, or created if null, and then refilled. Anything
      // bound to its CollectionChanged sees a Clear followed by one Add per item, not a new
      // collection. The strings themselves are shared, and a null source leaves this list empty
      // rather than null.
      if(other.Points != null) {
        foreach (string _item in other.Points)
          Points.Add(_item);
      }
    }

    /// <summary>
    /// Returns a copy of the object
    /// </summary>
    public virtual HistoryGroup Copy() {
      // The new instance has no subscribers yet, so the notifications raised while CopyFrom fills
      // it go nowhere.
      var HistoryGroupCopy = new HistoryGroup();
      HistoryGroupCopy.CopyFrom(this);
      return HistoryGroupCopy;
    }

    public event PropertyChangedEventHandler PropertyChanged;
    
    public virtual void OnPropertyChanged(string propertyName)
    {        
      // Taking a local copy of the delegate means a handler removed on another thread between the
      // null check and the call cannot cause a null invocation.
      var handler = PropertyChanged;
      if (handler != null) {
          handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    /// <summary>
    /// This explicit implementation yields nothing, so validation through IValidatableObject always
    /// reports these settings as valid.
    /// </summary>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      yield break;
    }
  }
}
