/*
 * Holds one connection's settings and state as a data-contract model that can be serialized to
 * JSON, printed and copied. Every property keeps its value in a private backing field and goes
 * through OnPropertyChanged only when an assignment actually changes the value, so the
 * constructor, CopyFrom and ordinary callers all share one notification path. Copy builds an empty
 * instance and runs CopyFrom, which routes each value through CopyProperty: strings and nullable
 * primitives are taken over directly, while the nested Filters object is asked for its own Copy.
 * Equality and hashing depend on object identity, and validation reports nothing.
 */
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
  /// With DataContract on the class, only members marked DataMember are serialized, and Json.NET
  /// honours the same attributes, so ToJson writes exactly these eighteen properties under their
  /// Name values.
  /// </summary>
  [DataContract]
  public class OpcAeServerConnection : IEquatable<OpcAeServerConnection>, IValidatableObject, INotifyPropertyChanged {
    // Private backing field
    private bool? _Enabled;
    // Private backing field
    private string _Label;
    // Private backing field
    private string _Status;
    // Private backing field
    private string _Host;
    // Private backing field
    private string _Protocol;
    // Private backing field
    private string _ServerId;
    // Private backing field
    private string _Domain;
    // Private backing field
    private string _DetailDomain;
    // Private backing field
    private int? _ConnectWait;
    // Private backing field
    private int? _RetryTime;
    // Private backing field
    private bool? _IsReadOnly;
    // Private backing field
    private bool? _AcceptIncompleteAck;
    // Private backing field
    private bool? _AcceptOutOfOrderEvents;
    // Private backing field
    private bool? _NoInitialConditionLoad;
    // Private backing field
    private bool? _WriteDetailPoints;
    // Private backing field
    private bool? _UseDetailDomain;
    // Private backing field
    private OpcAeFilterSpec _Filters;
    // Private backing field
    private bool? _SourceNoArea;

    // Empty Constructor for serialization
public OpcAeServerConnection() { }

    /// <summary>
    /// Every argument defaults to null, so callers can name just the settings they have; each one
    /// is assigned through its property setter, and since no handler can be attached to
    /// PropertyChanged while the constructor runs, those assignments notify no one.
    /// </summary>
    public OpcAeServerConnection(bool? Enabled = default(bool?), string Label = null, string Status = null, string Host = null, string Protocol = null, string ServerId = null, string Domain = null, string DetailDomain = null, int? ConnectWait = default(int?), int? RetryTime = default(int?), bool? IsReadOnly = default(bool?), bool? AcceptIncompleteAck = default(bool?), bool? AcceptOutOfOrderEvents = default(bool?), bool? NoInitialConditionLoad = default(bool?), bool? WriteDetailPoints = default(bool?), bool? UseDetailDomain = default(bool?), OpcAeFilterSpec Filters = null, bool? SourceNoArea = default(bool?)) {
      
        // Assigning null to a field that is still null counts as no change in the setter, so an
        // omitted argument returns early and does nothing.
        this.Enabled = Enabled;
      
        this.Label = Label;
      
        this.Status = Status;
      
        this.Host = Host;
      
        this.Protocol = Protocol;
      
        this.ServerId = ServerId;
      
        this.Domain = Domain;
      
        this.DetailDomain = DetailDomain;
      
        this.ConnectWait = ConnectWait;
      
        this.RetryTime = RetryTime;
      
        this.IsReadOnly = IsReadOnly;
      
        this.AcceptIncompleteAck = AcceptIncompleteAck;
      
        this.AcceptOutOfOrderEvents = AcceptOutOfOrderEvents;
      
        this.NoInitialConditionLoad = NoInitialConditionLoad;
      
        this.WriteDetailPoints = WriteDetailPoints;
      
        this.UseDetailDomain = UseDetailDomain;
      
        this.Filters = Filters;
      
        this.SourceNoArea = SourceNoArea;
    }

    /// <summary>
    /// Gets or Sets Enabled
    /// </summary>
    [DataMember(Name="Enabled", EmitDefaultValue=false)]
    public bool? Enabled {
      get {
        return _Enabled;
      }
      set {
        // Object.Equals compares the two nullable values by content, so true against true or null
        // against null counts as no change and skips both the store and the event; only a real
        // transition such as null to false notifies.
        if (Object.Equals(_Enabled, value))
          return;

        _Enabled = value;
        // Raised after the field is updated, so a handler that reads Enabled sees the new value.
        OnPropertyChanged("Enabled");
      }
    }


    /// <summary>
    /// Gets or Sets Label
    /// </summary>
    [DataMember(Name="Label", EmitDefaultValue=false)]
    public string Label {
      get {
        return _Label;
      }
      set {
        // Ordinal comparison treats strings that differ only in case, such as "Main" and "main",
        // as a change and raises the event; two nulls compare equal and do not.
        if (string.Equals(_Label, value, StringComparison.Ordinal))
          return;
        _Label = value;
        OnPropertyChanged("Label");
      }
    }
    

    /// <summary>
    /// Gets or Sets Status
    /// </summary>
    [DataMember(Name="Status", EmitDefaultValue=false)]
    public string Status {
      get {
        return _Status;
      }
      set {
        if (string.Equals(_Status, value, StringComparison.Ordinal))
          return;
        _Status = value;
        OnPropertyChanged("Status");
      }
    }
    

    /// <summary>
    /// Gets or Sets Host
    /// </summary>
    [DataMember(Name="Host", EmitDefaultValue=false)]
    public string Host {
      get {
        return _Host;
      }
      set {
        if (string.Equals(_Host, value, StringComparison.Ordinal))
          return;
        _Host = value;
        OnPropertyChanged("Host");
      }
    }
    

    /// <summary>
    /// Gets or Sets Protocol
    /// </summary>
    [DataMember(Name="Protocol", EmitDefaultValue=false)]
    public string Protocol {
      get {
        return _Protocol;
      }
      set {
        if (string.Equals(_Protocol, value, StringComparison.Ordinal))
          return;
        _Protocol = value;
        OnPropertyChanged("Protocol");
      }
    }
    

    /// <summary>
    /// Gets or Sets ServerId
    /// </summary>
    [DataMember(Name="ServerId", EmitDefaultValue=false)]
    public string ServerId {
      get {
        return _ServerId;
      }
      set {
        if (string.Equals(_ServerId, value, StringComparison.Ordinal))
          return;
        _ServerId = value;
        OnPropertyChanged("ServerId");
      }
    }
    

    /// <summary>
    /// Gets or Sets Domain
    /// </summary>
    [DataMember(Name="Domain", EmitDefaultValue=false)]
    public string Domain {
      get {
        return _Domain;
      }
      set {
        if (string.Equals(_Domain, value, StringComparison.Ordinal))
          return;
        _Domain = value;
        OnPropertyChanged("Domain");
      }
    }
    

    /// <summary>
    /// Gets or Sets DetailDomain
    /// </summary>
    [DataMember(Name="DetailDomain", EmitDefaultValue=false)]
    public string DetailDomain {
      get {
        return _DetailDomain;
      }
      set {
        if (string.Equals(_DetailDomain, value, StringComparison.Ordinal))
          return;
        _DetailDomain = value;
        OnPropertyChanged("DetailDomain");
      }
    }
    

    /// <summary>
    /// Gets or Sets ConnectWait
    /// </summary>
    [DataMember(Name="ConnectWait", EmitDefaultValue=false)]
    public int? ConnectWait {
      get {
        return _ConnectWait;
      }
      set {
        // Null and 0 are distinct values here, so assigning 0 to an unset ConnectWait counts as a
        // change and raises the event.
        if (Object.Equals(_ConnectWait, value))
          return;

        _ConnectWait = value;
        OnPropertyChanged("ConnectWait");
      }
    }


    /// <summary>
    /// Gets or Sets RetryTime
    /// </summary>
    [DataMember(Name="RetryTime", EmitDefaultValue=false)]
    public int? RetryTime {
      get {
        return _RetryTime;
      }
      set {
        if (Object.Equals(_RetryTime, value))
          return;

        _RetryTime = value;
        OnPropertyChanged("RetryTime");
      }
    }


    /// <summary>
    /// Gets or Sets IsReadOnly
    /// </summary>
    [DataMember(Name="IsReadOnly", EmitDefaultValue=false)]
    public bool? IsReadOnly {
      get {
        return _IsReadOnly;
      }
      set {
        if (Object.Equals(_IsReadOnly, value))
          return;

        _IsReadOnly = value;
        OnPropertyChanged("IsReadOnly");
      }
    }


    /// <summary>
    /// Gets or Sets AcceptIncompleteAck
    /// </summary>
    [DataMember(Name="AcceptIncompleteAck", EmitDefaultValue=false)]
    public bool? AcceptIncompleteAck {
      get {
        return _AcceptIncompleteAck;
      }
      set {
        if (Object.Equals(_AcceptIncompleteAck, value))
          return;

        _AcceptIncompleteAck = value;
        OnPropertyChanged("AcceptIncompleteAck");
      }
    }


    /// <summary>
    /// Gets or Sets AcceptOutOfOrderEvents
    /// </summary>
    [DataMember(Name="AcceptOutOfOrderEvents", EmitDefaultValue=false)]
    public bool? AcceptOutOfOrderEvents {
      get {
        return _AcceptOutOfOrderEvents;
      }
      set {
        if (Object.Equals(_AcceptOutOfOrderEvents, value))
          return;

        _AcceptOutOfOrderEvents = value;
        OnPropertyChanged("AcceptOutOfOrderEvents");
      }
    }


    /// <summary>
    /// Gets or Sets NoInitialConditionLoad
    /// </summary>
    [DataMember(Name="NoInitialConditionLoad", EmitDefaultValue=false)]
    public bool? NoInitialConditionLoad {
      get {
        return _NoInitialConditionLoad;
      }
      set {
        if (Object.Equals(_NoInitialConditionLoad, value))
          return;

        _NoInitialConditionLoad = value;
        OnPropertyChanged("NoInitialConditionLoad");
      }
    }


    /// <summary>
    /// Gets or Sets WriteDetailPoints
    /// </summary>
    [DataMember(Name="WriteDetailPoints", EmitDefaultValue=false)]
    public bool? WriteDetailPoints {
      get {
        return _WriteDetailPoints;
      }
      set {
        if (Object.Equals(_WriteDetailPoints, value))
          return;

        _WriteDetailPoints = value;
        OnPropertyChanged("WriteDetailPoints");
      }
    }


    /// <summary>
    /// Gets or Sets UseDetailDomain
    /// </summary>
    [DataMember(Name="UseDetailDomain", EmitDefaultValue=false)]
    public bool? UseDetailDomain {
      get {
        return _UseDetailDomain;
      }
      set {
        if (Object.Equals(_UseDetailDomain, value))
          return;

        _UseDetailDomain = value;
        OnPropertyChanged("UseDetailDomain");
      }
    }


    /// <summary>
    /// Gets or Sets Filters
    /// </summary>
    [DataMember(Name="Filters", EmitDefaultValue=false)]
    public OpcAeFilterSpec Filters {
      get {
        return _Filters;
      }
      set {
        // When both values are non-null, Object.Equals calls Equals on the current Filters object,
        // so whether a different instance with the same contents counts as a change depends on how
        // OpcAeFilterSpec defines Equals.
        if (Object.Equals(_Filters, value))
          return;

        _Filters = value;
        OnPropertyChanged("Filters");
      }
    }


    /// <summary>
    /// Gets or Sets SourceNoArea
    /// </summary>
    [DataMember(Name="SourceNoArea", EmitDefaultValue=false)]
    public bool? SourceNoArea {
      get {
        return _SourceNoArea;
      }
      set {
        if (Object.Equals(_SourceNoArea, value))
          return;

        _SourceNoArea = value;
        OnPropertyChanged("SourceNoArea");
      }
    }


    /// <summary>
    /// Gets the string presentation of the object
    /// </summary>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class OpcAeServerConnection {\n");
  // Appending a nullable with no value adds nothing, so an unset Enabled prints as "  Enabled: "
  // while true prints as "  Enabled: True".
  sb.Append("  Enabled: ").Append(Enabled).Append("\n");
  sb.Append("  Label: ").Append(Label).Append("\n");
  sb.Append("  Status: ").Append(Status).Append("\n");
  sb.Append("  Host: ").Append(Host).Append("\n");
  sb.Append("  Protocol: ").Append(Protocol).Append("\n");
  sb.Append("  ServerId: ").Append(ServerId).Append("\n");
  sb.Append("  Domain: ").Append(Domain).Append("\n");
  sb.Append("  DetailDomain: ").Append(DetailDomain).Append("\n");
  sb.Append("  ConnectWait: ").Append(ConnectWait).Append("\n");
  sb.Append("  RetryTime: ").Append(RetryTime).Append("\n");
  sb.Append("  IsReadOnly: ").Append(IsReadOnly).Append("\n");
  sb.Append("  AcceptIncompleteAck: ").Append(AcceptIncompleteAck).Append("\n");
  sb.Append("  AcceptOutOfOrderEvents: ").Append(AcceptOutOfOrderEvents).Append("\n");
  sb.Append("  NoInitialConditionLoad: ").Append(NoInitialConditionLoad).Append("\n");
  sb.Append("  WriteDetailPoints: ").Append(WriteDetailPoints).Append("\n");
  sb.Append("  UseDetailDomain: ").Append(UseDetailDomain).Append("\n");
  // Filters is rendered through its own ToString, and that text, including any line breaks in it,
  // is placed after the label as is.
  sb.Append("  Filters: ").Append(Filters).Append("\n");
  sb.Append("  SourceNoArea: ").Append(SourceNoArea).Append("\n");
  sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Gets the JSON string presentation of the object
    /// </summary>
    public string ToJson() {
      // Because EmitDefaultValue is false, Json.NET leaves out every property whose value is null,
      // so an instance with nothing set serializes as an empty JSON object, while a bool? set to
      // false is still written.
      return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      // The as-cast yields null for any object that is not an OpcAeServerConnection, and the typed
      // overload turns that null into false.
      return this.Equals(obj as OpcAeServerConnection);
    }

    /// <summary>
    /// Returns true if OpcAeServerConnection instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcAeServerConnection to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(OpcAeServerConnection other) {

      if (other == null)
        return false;

      // Object's Equals compares references, so two separate instances with identical settings,
      // such as an object and its Copy, compare as not equal; only the same instance does.
      return 
          base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      // Matches the reference-based Equals: the hash follows the instance, not its property
      // values, so changing properties never changes it.
      return base.GetHashCode();
    }

    
    /// <summary>
    /// Returns null as is; strings, primitives and enums are immutable values, so they come back
    /// unchanged, while any other type is duplicated by calling its Copy method.
    /// </summary>
    private T CopyProperty<T>(T other) {
      if (null == other) {
        return other;
      } else {
        // A nullable that has a value is boxed as its underlying type when GetType is called, so
        // an int? holding 5 reports Int32 and takes the primitive branch below.
        Type type = other.GetType ();
        Type utype = Nullable.GetUnderlyingType(type);
        if (utype != null)
        {
          type = utype;
        }
        if (type.IsPrimitive || type.IsEnum || type == typeof(string)) {
              return other;
          } else {
              // Copy is bound at run time through dynamic, so a type that reaches here without a
              // public parameterless Copy throws a RuntimeBinderException instead of failing at
              // compile time; the result is cast back to T.
              return (T)((dynamic)other).Copy();
          }
      }
    }

    /// <summary>
    /// other must not be null, since every line reads from it; each value passes through the
    /// matching setter, so this instance raises PropertyChanged once for every property whose value
    /// differs from other's.
    /// </summary>
    public virtual void CopyFrom(OpcAeServerConnection other) {
      this.Enabled = (bool?)CopyProperty(other.Enabled);
      // CopyProperty returns the same string reference, which is enough because strings cannot be
      // modified.
      this.Label = (string)CopyProperty(other.Label);
      this.Status = (string)CopyProperty(other.Status);
      this.Host = (string)CopyProperty(other.Host);
      this.Protocol = (string)CopyProperty(other.Protocol);
      this.ServerId = (string)CopyProperty(other.ServerId);
      this.Domain = (string)CopyProperty(other.Domain);
      this.DetailDomain = (string)CopyProperty(other.DetailDomain);
      this.ConnectWait = (int?)CopyProperty(other.ConnectWait);
      this.RetryTime = (int?)CopyProperty(other.RetryTime);
      this.IsReadOnly = (bool?)CopyProperty(other.IsReadOnly);
      this.AcceptIncompleteAck = (bool?)CopyProperty(other.AcceptIncompleteAck);
      this.AcceptOutOfOrderEvents = (bool?)CopyProperty(other.AcceptOutOfOrderEvents);
      this.NoInitialConditionLoad = (bool?)CopyProperty(other.NoInitialConditionLoad);
      this.WriteDetailPoints = (bool?)CopyProperty(other.WriteDetailPoints);
      this.UseDetailDomain = (bool?)CopyProperty(other.UseDetailDomain);
      // Filters is the only member that goes through a Copy call: CopyProperty invokes
      // OpcAeFilterSpec's Copy, so this instance receives whatever that method returns instead of
      // sharing other's reference.
      this.Filters = (OpcAeFilterSpec)CopyProperty(other.Filters);
      this.SourceNoArea = (bool?)CopyProperty(other.SourceNoArea);
    }

    /// <summary>
    /// The new instance has no subscribers yet, so the notifications raised while CopyFrom fills it
    /// reach no one.
    /// </summary>
    public virtual OpcAeServerConnection Copy() {
      var copy = new OpcAeServerConnection();
      copy.CopyFrom(this);
      return copy;
    }


    #region INotifyPropertyChanged
    public event PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(String propertyName)
    {
      // Reading the delegate into a local first means a handler removed on another thread after
      // the null check cannot leave a null delegate to invoke.
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

#region IValidatableObject
    /// <summary>
    /// Yields no results, so the DataAnnotations Validator treats every instance as valid
    /// regardless of its property values.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      yield break;
    }
#endregion

  }
}
