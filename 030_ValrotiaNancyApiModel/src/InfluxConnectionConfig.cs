using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// InfluxDb Connection Configuration
  /// </summary>
  [DataContract]
  public class InfluxConnectionConfig : IEquatable<InfluxConnectionConfig>, IValidatableObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="InfluxConnectionConfig" /> class.
    /// </summary>
    public InfluxConnectionConfig() { }
    /// <summary>
    /// Initializes a new instance of the <see cref="InfluxConnectionConfig" />class.
    /// </summary>
    /// <param name="Id">Id.</param>
    /// <param name="Label">Label.</param>
    /// <param name="Status">Status.</param>
    /// <param name="Settings">Settings.</param>
    /// <param name="IsReadConnection">IsReadConnection.</param>
    /// <param name="IsEnabled">IsEnabled.</param>
    /// <param name="CanRead">CanRead.</param>
    /// <param name="SequenceNumber">SequenceNumber.</param>
    /// <param name="ConnectionFlags">ConnectionFlags.</param>
    /// <param name="HistorianType">HistorianType.</param>
    /// <param name="IsValid">IsValid (default to true).</param>
    public InfluxConnectionConfig(string Id = null, string Label = null, string Status = null, HistorianSettings Settings = null, bool? IsReadConnection = null, bool? IsEnabled = null, bool? CanRead = null, int? SequenceNumber = null, int? ConnectionFlags = null, HistorianPluginType HistorianType = null, bool? IsValid = true)
    {
      
      // use default value if no "IsValid" provided
      if (IsValid == null)
      {
        // A null argument is treated the same as an omitted one, so IsValid starts as true unless
        // false is passed.
        this.IsValid = true;
      }
      else
      {
        this.IsValid = IsValid;
      }
      
      // Assignments go through the setters. No handler can be attached during construction, so no
      // events are raised. Null arguments match the null fields and skip the setter body entirely.
      this.Id = Id;
      this.Label = Label;
      this.Status = Status;
      this.Settings = Settings;
      this.IsReadConnection = IsReadConnection;
      this.IsEnabled = IsEnabled;
      this.CanRead = CanRead;
      this.SequenceNumber = SequenceNumber;
      this.ConnectionFlags = ConnectionFlags;
      this.HistorianType = HistorianType;
    }
    
    /// <summary>
    /// Gets or Sets Id
    /// </summary>
    [DataMember(Name="Id", EmitDefaultValue=false)]
    public string Id
    {
      get { return _id; }
      set
      {
        // Ordinal, case-sensitive comparison. Assigning the same text raises no event, which
        // prevents redundant notifications and feedback loops between bound views. A change only
        // in letter case still notifies.
        if (string.Equals(_id, value, StringComparison.Ordinal))
          return;
        _id = value;
        OnPropertyChanged("Id");
      }
    }
    private string _id;

    /// <summary>
    /// Gets or Sets Label
    /// </summary>
    [DataMember(Name="Label", EmitDefaultValue=false)]
    public string Label
    {
      get { return _label; }
      set
      {
        if (string.Equals(_label, value, StringComparison.Ordinal))
          return;
        _label = value;
        OnPropertyChanged("Label");
      }
    }
    private string _label;

    /// <summary>
    /// Gets or Sets Status
    /// </summary>
    [DataMember(Name="Status", EmitDefaultValue=false)]
    public string Status
    {
      get { return _status; }
      set
      {
        if (string.Equals(_status, value, StringComparison.Ordinal))
          return;
        _status = value;
        OnPropertyChanged("Status");
      }
    }
    private string _status;

    /// <summary>
    /// Gets or Sets Settings
    /// </summary>
    [DataMember(Name="Settings", EmitDefaultValue=false)]
    public HistorianSettings Settings
    {
      get { return _settings; }
      set
      {
        // This uses the equality of HistorianSettings, so whether an equal but distinct instance
        // raises an event depends on that type.
        if (object.Equals(_settings, value))
          return;
        _settings = value;
        OnPropertyChanged("Settings");
      }
    }
    private HistorianSettings _settings;

    /// <summary>
    /// Gets or Sets IsReadConnection
    /// </summary>
    [DataMember(Name="IsReadConnection", EmitDefaultValue=false)]
    public bool? IsReadConnection
    {
      get { return _isReadConnection; }
      set
      {
        // Boxed comparison of nullable values. Null to null and true to true are no-ops, while
        // null to false notifies.
        if (object.Equals(_isReadConnection, value))
          return;
        _isReadConnection = value;
        OnPropertyChanged("IsReadConnection");
      }
    }
    private bool? _isReadConnection;

    /// <summary>
    /// Gets or Sets IsEnabled
    /// </summary>
    [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
    public bool? IsEnabled
    {
      get { return _isEnabled; }
      set
      {
        if (object.Equals(_isEnabled, value))
          return;
        _isEnabled = value;
        OnPropertyChanged("IsEnabled");
      }
    }
    private bool? _isEnabled;

    /// <summary>
    /// Gets or Sets CanRead
    /// </summary>
    [DataMember(Name="CanRead", EmitDefaultValue=false)]
    public bool? CanRead
    {
      get { return _canRead; }
      set
      {
        if (object.Equals(_canRead, value))
          return;
        _canRead = value;
        OnPropertyChanged("CanRead");
      }
    }
    private bool? _canRead;

    /// <summary>
    /// Gets or Sets SequenceNumber
    /// </summary>
    [DataMember(Name="SequenceNumber", EmitDefaultValue=false)]
    public int? SequenceNumber
    {
      get { return _sequenceNumber; }
      set
      {
        if (object.Equals(_sequenceNumber, value))
          return;
        _sequenceNumber = value;
        OnPropertyChanged("SequenceNumber");
      }
    }
    private int? _sequenceNumber;

    /// <summary>
    /// Gets or Sets ConnectionFlags
    /// </summary>
    [DataMember(Name="ConnectionFlags", EmitDefaultValue=false)]
    public int? ConnectionFlags
    {
      get { return _connectionFlags; }
      set
      {
        if (object.Equals(_connectionFlags, value))
          return;
        _connectionFlags = value;
        OnPropertyChanged("ConnectionFlags");
      }
    }
    private int? _connectionFlags;

    /// <summary>
    /// Gets or Sets HistorianType
    /// </summary>
    [DataMember(Name="HistorianType", EmitDefaultValue=false)]
    public HistorianPluginType HistorianType
    {
      get { return _historianType; }
      set
      {
        if (object.Equals(_historianType, value))
          return;
        _historianType = value;
        OnPropertyChanged("HistorianType");
      }
    }
    private HistorianPluginType _historianType;

    /// <summary>
    /// Gets or Sets IsValid
    /// </summary>
    [DataMember(Name="IsValid", EmitDefaultValue=false)]
    public bool? IsValid
    {
      get { return _isValid; }
      set
      {
        if (object.Equals(_isValid, value))
          return;
        _isValid = value;
        OnPropertyChanged("IsValid");
      }
    }
    private bool? _isValid;

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class InfluxConnectionConfig {\n");
      sb.Append("  Id: ").Append(Id).Append("\n");
      sb.Append("  Label: ").Append(Label).Append("\n");
      sb.Append("  Status: ").Append(Status).Append("\n");
      // Null members append nothing, leaving the label alone on its line. Nested objects print
      // through their own ToString.
      sb.Append("  Settings: ").Append(Settings).Append("\n");
      sb.Append("  IsReadConnection: ").Append(IsReadConnection).Append("\n");
      sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
      sb.Append("  CanRead: ").Append(CanRead).Append("\n");
      sb.Append("  SequenceNumber: ").Append(SequenceNumber).Append("\n");
      sb.Append("  ConnectionFlags: ").Append(ConnectionFlags).Append("\n");
      sb.Append("  HistorianType: ").Append(HistorianType).Append("\n");
      sb.Append("  IsValid: ").Append(IsValid).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson()
    {
      // Member names come from the DataMember attributes, because the class is marked
      // DataContract.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      return this.Equals(obj as InfluxConnectionConfig);
    }

    /// <summary>
    /// Returns true if InfluxConnectionConfig instances are equal
    /// </summary>
    /// <param name="other">Instance of InfluxConnectionConfig to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(InfluxConnectionConfig other)
    {
      if (other == null)
        return false;
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // Reference-based hash, matching Equals above. Changing property values never moves an
      // instance within a dictionary or hash set.
      return base.GetHashCode();
    }

    /// <summary>
    /// Strings, primitives and enums are immutable, so they are shared as they are. Any other
    /// runtime type is copied through a Copy method bound at run time. A type without a public Copy
    /// method throws RuntimeBinderException here.
    /// </summary>
    T CopyProperty<T>(T other)
    {
      if (other == null)
        return other;
      var t = other.GetType();
      // A boxed nullable reports its underlying type from GetType, so this mostly guards direct
      // calls with a Nullable type.
      if (Nullable.GetUnderlyingType(t) != null)
        t = Nullable.GetUnderlyingType(t);
      if (t.IsPrimitive || t.IsEnum || t == typeof(string))
        return other;
      return ((dynamic)other).Copy();
    }

    /// <summary>
    /// Copy instance
    /// </summary>
    /// <param name="other">Instance to copy from</param>
    public virtual void CopyFrom(InfluxConnectionConfig other)
    {
      // Throws NullReferenceException when other is null. Each assignment goes through its setter,
      // so PropertyChanged is raised once per field whose value actually changes, in the order
      // listed. Settings gets its own copy when non-null rather than being shared with other.
      Id = CopyProperty(other.Id);
      Label = CopyProperty(other.Label);
      Status = CopyProperty(other.Status);
      Settings = CopyProperty(other.Settings);
      IsReadConnection = CopyProperty(other.IsReadConnection);
      IsEnabled = CopyProperty(other.IsEnabled);
      CanRead = CopyProperty(other.CanRead);
      SequenceNumber = CopyProperty(other.SequenceNumber);
      ConnectionFlags = CopyProperty(other.ConnectionFlags);
      HistorianType = CopyProperty(other.HistorianType);
      IsValid = CopyProperty(other.IsValid);
    }

    /// <summary>
    /// Create a copy of this instance
    /// </summary>
    /// <returns>A copy of the instance</returns>
    public virtual InfluxConnectionConfig Copy()
    {
      // Built with the parameterless constructor, which leaves IsValid null. CopyFrom then
      // overwrites it with the source's value. The new instance has no subscribers yet, so no
      // events escape.
      var copy = new InfluxConnectionConfig();
      copy.CopyFrom(this);
      return copy;
    }
    public event PropertyChangedEventHandler PropertyChanged;
    public virtual void OnPropertyChanged(string propertyName)
    {
      // The handler is copied first, so an unsubscribe on another thread between the check and the
      // call cannot cause a null invocation.
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }
    /// <summary>
    /// Validation yields no results, so validators always treat an instance as valid whatever its
    /// fields hold.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
      yield break;
    }
  }
}
