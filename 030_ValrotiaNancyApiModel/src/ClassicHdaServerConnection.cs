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
  /// Newtonsoft.Json honours the DataContract attribute here, so only members marked DataMember are
  /// written by ToJson, under the names given in the attribute.
  /// </summary>
  [DataContract]
  public class ClassicHdaServerConnection :  IEquatable<ClassicHdaServerConnection>, IValidatableObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ClassicHdaServerConnection" /> class.
    /// </summary>
    public ClassicHdaServerConnection()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ClassicHdaServerConnection" /> class with the given values.
    /// </summary>
    public ClassicHdaServerConnection(bool? Enabled = default(bool?), string Label = null, string Status = null, string Host = null, string Protocol = null, string ServerId = null, string Domain = null, string Pattern = null, int? UpdateRate = default(int?), int? Flags = default(int?), int? RetryTime = default(int?), int? ReadMethod = default(int?), ObservableCollection<String> Filters = null, int? ConnectWait = default(int?), int? ReadyWait = default(int?), bool? IsUseProps = default(bool?), bool? IsReadOnly = default(bool?), bool? IsTimestampOverride = default(bool?), ObservableCollection<ClassicHdaItem> Items = null)
    {
      // The constructor goes through the property setters, but no handler can be attached yet, so
      // no PropertyChanged event is seen during construction.
      this.Enabled = Enabled;
      this.Label = Label;
      this.Status = Status;
      this.Host = Host;
      this.Protocol = Protocol;
      this.ServerId = ServerId;
      this.Domain = Domain;
      this.Pattern = Pattern;
      this.UpdateRate = UpdateRate;
      this.Flags = Flags;
      this.RetryTime = RetryTime;
      this.ReadMethod = ReadMethod;
      this.Filters = Filters;
      this.ConnectWait = ConnectWait;
      this.ReadyWait = ReadyWait;
      this.IsUseProps = IsUseProps;
      this.IsReadOnly = IsReadOnly;
      this.IsTimestampOverride = IsTimestampOverride;
      this.Items = Items;
    }

    /// <summary>
    /// Gets or Sets Enabled
    /// </summary>
    [DataMember(Name="Enabled", EmitDefaultValue=false)]
    public bool? Enabled { get{ return _Enabled;} set{ if(!object.Equals(_Enabled, value)) { _Enabled = value; OnPropertyChanged("Enabled"); }} }
    /// <summary>
    /// Each setter raises PropertyChanged only when object.Equals reports a different value.
    /// Setting the same value again raises nothing. For the collection properties this compares
    /// references, so adding or removing elements never raises a change for the property itself.
    /// </summary>
    private bool? _Enabled;
    /// <summary>
    /// Gets or Sets Label
    /// </summary>
    [DataMember(Name="Label", EmitDefaultValue=false)]
    public string Label { get{ return _Label;} set{ if(!object.Equals(_Label, value)) { _Label = value; OnPropertyChanged("Label"); }} }
    /// <summary>
    /// EmitDefaultValue=false leaves a null member out of the data contract output, so a reader
    /// cannot tell an unset value from an explicit null.
    /// </summary>
    private string _Label;
    /// <summary>
    /// Gets or Sets Status
    /// </summary>
    [DataMember(Name="Status", EmitDefaultValue=false)]
    public string Status { get{ return _Status;} set{ if(!object.Equals(_Status, value)) { _Status = value; OnPropertyChanged("Status"); }} }
    private string _Status;
    /// <summary>
    /// Gets or Sets Host
    /// </summary>
    [DataMember(Name="Host", EmitDefaultValue=false)]
    public string Host { get{ return _Host;} set{ if(!object.Equals(_Host, value)) { _Host = value; OnPropertyChanged("Host"); }} }
    private string _Host;
    /// <summary>
    /// Gets or Sets Protocol
    /// </summary>
    [DataMember(Name="Protocol", EmitDefaultValue=false)]
    public string Protocol { get{ return _Protocol;} set{ if(!object.Equals(_Protocol, value)) { _Protocol = value; OnPropertyChanged("Protocol"); }} }
    private string _Protocol;
    /// <summary>
    /// Gets or Sets ServerId
    /// </summary>
    [DataMember(Name="ServerId", EmitDefaultValue=false)]
    public string ServerId { get{ return _ServerId;} set{ if(!object.Equals(_ServerId, value)) { _ServerId = value; OnPropertyChanged("ServerId"); }} }
    private string _ServerId;
    /// <summary>
    /// Gets or Sets Domain
    /// </summary>
    [DataMember(Name="Domain", EmitDefaultValue=false)]
    public string Domain { get{ return _Domain;} set{ if(!object.Equals(_Domain, value)) { _Domain = value; OnPropertyChanged("Domain"); }} }
    private string _Domain;
    /// <summary>
    /// Gets or Sets Pattern
    /// </summary>
    [DataMember(Name="Pattern", EmitDefaultValue=false)]
    public string Pattern { get{ return _Pattern;} set{ if(!object.Equals(_Pattern, value)) { _Pattern = value; OnPropertyChanged("Pattern"); }} }
    private string _Pattern;
    /// <summary>
    /// Gets or Sets UpdateRate
    /// </summary>
    [DataMember(Name="UpdateRate", EmitDefaultValue=false)]
    public int? UpdateRate { get{ return _UpdateRate;} set{ if(!object.Equals(_UpdateRate, value)) { _UpdateRate = value; OnPropertyChanged("UpdateRate"); }} }
    private int? _UpdateRate;
    /// <summary>
    /// Gets or Sets Flags
    /// </summary>
    [DataMember(Name="Flags", EmitDefaultValue=false)]
    public int? Flags { get{ return _Flags;} set{ if(!object.Equals(_Flags, value)) { _Flags = value; OnPropertyChanged("Flags"); }} }
    private int? _Flags;
    /// <summary>
    /// Gets or Sets RetryTime
    /// </summary>
    [DataMember(Name="RetryTime", EmitDefaultValue=false)]
    public int? RetryTime { get{ return _RetryTime;} set{ if(!object.Equals(_RetryTime, value)) { _RetryTime = value; OnPropertyChanged("RetryTime"); }} }
    private int? _RetryTime;
    /// <summary>
    /// Gets or Sets ReadMethod
    /// </summary>
    [DataMember(Name="ReadMethod", EmitDefaultValue=false)]
    public int? ReadMethod { get{ return _ReadMethod;} set{ if(!object.Equals(_ReadMethod, value)) { _ReadMethod = value; OnPropertyChanged("ReadMethod"); }} }
    private int? _ReadMethod;
    /// <summary>
    /// Gets or Sets Filters
    /// </summary>
    [DataMember(Name="Filters", EmitDefaultValue=false)]
    public ObservableCollection<String> Filters { get{ return _Filters;} set{ if(!object.Equals(_Filters, value)) { _Filters = value; OnPropertyChanged("Filters"); }} }
    /// <summary>
    /// Subscribers see element changes through the collection's own CollectionChanged event, not
    /// through this object's PropertyChanged.
    /// </summary>
    private ObservableCollection<String> _Filters;
    /// <summary>
    /// Gets or Sets ConnectWait
    /// </summary>
    [DataMember(Name="ConnectWait", EmitDefaultValue=false)]
    public int? ConnectWait { get{ return _ConnectWait;} set{ if(!object.Equals(_ConnectWait, value)) { _ConnectWait = value; OnPropertyChanged("ConnectWait"); }} }
    private int? _ConnectWait;
    /// <summary>
    /// Gets or Sets ReadyWait
    /// </summary>
    [DataMember(Name="ReadyWait", EmitDefaultValue=false)]
    public int? ReadyWait { get{ return _ReadyWait;} set{ if(!object.Equals(_ReadyWait, value)) { _ReadyWait = value; OnPropertyChanged("ReadyWait"); }} }
    private int? _ReadyWait;
    /// <summary>
    /// Gets or Sets IsUseProps
    /// </summary>
    [DataMember(Name="IsUseProps", EmitDefaultValue=false)]
    public bool? IsUseProps { get{ return _IsUseProps;} set{ if(!object.Equals(_IsUseProps, value)) { _IsUseProps = value; OnPropertyChanged("IsUseProps"); }} }
    private bool? _IsUseProps;
    /// <summary>
    /// Gets or Sets IsReadOnly
    /// </summary>
    [DataMember(Name="IsReadOnly", EmitDefaultValue=false)]
    public bool? IsReadOnly { get{ return _IsReadOnly;} set{ if(!object.Equals(_IsReadOnly, value)) { _IsReadOnly = value; OnPropertyChanged("IsReadOnly"); }} }
    private bool? _IsReadOnly;
    /// <summary>
    /// Gets or Sets IsTimestampOverride
    /// </summary>
    [DataMember(Name="IsTimestampOverride", EmitDefaultValue=false)]
    public bool? IsTimestampOverride { get{ return _IsTimestampOverride;} set{ if(!object.Equals(_IsTimestampOverride, value)) { _IsTimestampOverride = value; OnPropertyChanged("IsTimestampOverride"); }} }
    private bool? _IsTimestampOverride;
    /// <summary>
    /// Gets or Sets Items
    /// </summary>
    [DataMember(Name="Items", EmitDefaultValue=false)]
    public ObservableCollection<ClassicHdaItem> Items { get{ return _Items;} set{ if(!object.Equals(_Items, value)) { _Items = value; OnPropertyChanged("Items"); }} }
    private ObservableCollection<ClassicHdaItem> _Items;

    /// <summary>
    /// Returns a <see cref="string"/> object with information about an instance of this object.
    /// </summary>
    /// <returns>A <see cref="string"/> object.</returns>
    public override string ToString()
    {
      // Nullable values that are null append nothing, leaving an empty field after the label. The
      // collections append their type's ToString result, not their elements.
      return new StringBuilder()
              .Append("class ClassicHdaServerConnection {\n")
              .Append("  Enabled: ").Append(Enabled).Append("\n")
              .Append("  Label: ").Append(Label).Append("\n")
              .Append("  Status: ").Append(Status).Append("\n")
              .Append("  Host: ").Append(Host).Append("\n")
              .Append("  Protocol: ").Append(Protocol).Append("\n")
              .Append("  ServerId: ").Append(ServerId).Append("\n")
              .Append("  Domain: ").Append(Domain).Append("\n")
              .Append("  Pattern: ").Append(Pattern).Append("\n")
              .Append("  UpdateRate: ").Append(UpdateRate).Append("\n")
              .Append("  Flags: ").Append(Flags).Append("\n")
              .Append("  RetryTime: ").Append(RetryTime).Append("\n")
              .Append("  ReadMethod: ").Append(ReadMethod).Append("\n")
              .Append("  Filters: ").Append(Filters).Append("\n")
              .Append("  ConnectWait: ").Append(ConnectWait).Append("\n")
              .Append("  ReadyWait: ").Append(ReadyWait).Append("\n")
              .Append("  IsUseProps: ").Append(IsUseProps).Append("\n")
              .Append("  IsReadOnly: ").Append(IsReadOnly).Append("\n")
              .Append("  IsTimestampOverride: ").Append(IsTimestampOverride).Append("\n")
              .Append("  Items: ").Append(Items).Append("\n")
              .Append("}\n")
              .ToString();
    }
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson()
    {
      // The output is indented for readability. Members follow the DataMember names above.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      // A null or an object of another type ends up as false in the typed overload.
      return Equals(obj as ClassicHdaServerConnection);
    }

    /// <summary>
    /// Returns true if ClassicHdaServerConnection instances are equal
    /// </summary>
    /// <param name="other">Instance of ClassicHdaServerConnection to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(ClassicHdaServerConnection other)
    {
      if (other == null)
        return false;

      // This is reference identity from object.Equals. Two instances with identical property
      // values are not equal, and a Copy is never equal to its source.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // The hash stays consistent with the reference equality above. Because of this, instances
      // can be used as dictionary keys even while their properties change.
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
      // A null is returned unchanged, so an unset nullable stays unset in the copy.
      if (other == null)
        return other;

      // A boxed nullable reports its underlying type here. The GetUnderlyingType check only
      // matters if a Nullable type itself is ever seen.
      var mytype = other.GetType();
      if (Nullable.GetUnderlyingType(mytype) != null)
        mytype = Nullable.GetUnderlyingType(mytype);

      // Primitives, enums and strings are returned as-is: value types copy on assignment and
      // strings cannot be changed.
      if (mytype.IsPrimitive || mytype.IsEnum || mytype == typeof(string))
        return other;

      // Any other type must expose a public Copy method. Otherwise the dynamic call throws a
      // RuntimeBinderException at run time, not at compile time.
      return ((dynamic) other).Copy();
    }

    /// <summary>
    /// Copies an instance of ClassicHdaServerConnection into this instance
    /// </summary>
    /// <param name="other">Instance of ClassicHdaServerConnection to be copied</param>
    public virtual void CopyFrom(ClassicHdaServerConnection other)
    {
      // The other argument must not be null; the first property read throws
      // NullReferenceException.
      Enabled = this.CopyProperty(other.Enabled);
      Label = this.CopyProperty(other.Label);
      Status = this.CopyProperty(other.Status);
      Host = this.CopyProperty(other.Host);
      Protocol = this.CopyProperty(other.Protocol);
      ServerId = this.CopyProperty(other.ServerId);
      Domain = this.CopyProperty(other.Domain);
      Pattern = this.CopyProperty(other.Pattern);
      UpdateRate = this.CopyProperty(other.UpdateRate);
      Flags = this.CopyProperty(other.Flags);
      RetryTime = this.CopyProperty(other.RetryTime);
      ReadMethod = this.CopyProperty(other.ReadMethod);
      // An existing Filters collection is kept and refilled rather than replaced. Handlers
      // attached to its CollectionChanged stay attached, and no PropertyChanged for Filters is
      // raised unless the collection had to be created.
      if (this.Filters == null)
        this.Filters = new ObservableCollection<String>();
      // Clear raises a Reset notification on the collection before the new elements are added one
      // by one.
      this.Filters.Clear();
      // A null source list leaves this instance with an empty collection, not null. Copies
      // therefore serialize Filters as an empty array where the source omitted it.
      if (other.Filters != null)
      {
        // The strings are shared with the source, which is harmless because strings cannot be
        // changed.
        foreach (var item in other.Filters)
          this.Filters.Add(item);
      }
      ConnectWait = this.CopyProperty(other.ConnectWait);
      ReadyWait = this.CopyProperty(other.ReadyWait);
      IsUseProps = this.CopyProperty(other.IsUseProps);
      IsReadOnly = this.CopyProperty(other.IsReadOnly);
      IsTimestampOverride = this.CopyProperty(other.IsTimestampOverride);
      // Items follows the same reuse-and-refill rule as Filters. An empty collection results when
      // the source has none.
      if (this.Items == null)
        this.Items = new ObservableCollection<ClassicHdaItem>();
      this.Items.Clear();
      if (other.Items != null)
      {
        // Each item is copied with its own Copy method, so edits to the copy's items never reach
        // the source. A null element in the source list throws here.
        foreach (var item in other.Items)
          this.Items.Add(item.Copy());
      }
    }

    /// <summary>
    /// Instantiate a copy of this instance
    /// </summary>
    /// <returns>Instance of ClassicHdaServerConnection</returns>
    public virtual ClassicHdaServerConnection Copy()
    {
      // Building a fresh instance first means no handlers are attached while CopyFrom runs, so the
      // copy raises no events to anyone.
      var other = new ClassicHdaServerConnection();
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
      // The handler is read into a local first so a subscriber removed on another thread between
      // the check and the call cannot cause a null invocation.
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
      // No rules are checked: validation always succeeds with no results, whatever the values are,
      // including nulls.
      yield break;
    }
  }
}
