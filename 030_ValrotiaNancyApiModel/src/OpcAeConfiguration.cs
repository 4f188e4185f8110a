using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{ 
  /// <summary>
  /// Settings sent to and read from the gateway's web API. Only members marked DataMember are
  /// serialized, under the names given, so the event and the backing fields stay out of the JSON.
  /// Nullable members let a payload leave a setting unspecified.
  /// </summary>
  [DataContract]
  public class OpcAeConfiguration : IEquatable<OpcAeConfiguration>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcAeConfiguration" /> class.
    /// </summary>
    public OpcAeConfiguration()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OpcAeConfiguration" /> class with the given values.
    /// </summary>
    public OpcAeConfiguration(bool? EnableClient = null, bool? EnableServer = null, string ServerDomain = null, string ServerDetailDomain = null, bool? AcceptIncompleteAck = null, bool? SendShutdownOnChange = null, bool? AutoRefreshConditions = null, bool? SourceNoArea = null, ObservableCollection<OpcAeServerConnection> ClientConnections = null)
    {
      // Parameter names match the property names, so the this qualifier is what selects the
      // property. Assigning through the setters raises PropertyChanged, though a new instance has
      // no subscribers yet.
      this.EnableClient = EnableClient;
      this.EnableServer = EnableServer;
      this.ServerDomain = ServerDomain;
      this.ServerDetailDomain = ServerDetailDomain;
      this.AcceptIncompleteAck = AcceptIncompleteAck;
      this.SendShutdownOnChange = SendShutdownOnChange;
      this.AutoRefreshConditions = AutoRefreshConditions;
      this.SourceNoArea = SourceNoArea;
      // The collection is stored by reference, not copied, so the caller's later changes to it
      // show through this instance.
      this.ClientConnections = ClientConnections;
    }

    bool? _EnableClient;
    /// <summary>
    /// The client must be explicitly enabled at startup
    /// </summary>
    /// <value>The client must be explicitly enabled at startup</value>
    [DataMember(Name="EnableClient", EmitDefaultValue=false)]
    public bool? EnableClient
    {
      get { return _EnableClient; }
      set
      {
        // Static object.Equals handles null on either side, so assigning the current value again,
        // null over null included, raises no notification.
        if (Equals(_EnableClient, value))
          return;

        _EnableClient = value;
        OnPropertyChanged("EnableClient");
      }
    }
    bool? _EnableServer;
    /// <summary>
    /// The server must be explicitly enabled at startup
    /// </summary>
    /// <value>The server must be explicitly enabled at startup</value>
    [DataMember(Name="EnableServer", EmitDefaultValue=false)]
    public bool? EnableServer
    {
      get { return _EnableServer; }
      set
      {
        if (Equals(_EnableServer, value))
          return;

        _EnableServer = value;
        OnPropertyChanged("EnableServer");
      }
    }

    string _ServerDomain;
    /// <summary>
    /// The domain name displayed in the context menu of the associated server item
    /// </summary>
    /// <value>The domain name displayed in the context menu of the associated server item</value>
    [DataMember(Name="ServerDomain", EmitDefaultValue=false)]
    public string ServerDomain
    {
      get { return _ServerDomain; }
      set
      {
        // The comparison is ordinal, so "Plant" and "plant" count as different and notify.
        if (string.Equals(_ServerDomain, value, StringComparison.Ordinal)) 
            return;

        _ServerDomain = value;
        OnPropertyChanged("ServerDomain");
      }
    }

    string _ServerDetailDomain;
    /// <summary>
    /// The top-level group name seen in the address space hierarchy
    /// </summary>
    /// <value>The top-level group name seen in the address space hierarchy</value>
    [DataMember(Name="ServerDetailDomain", EmitDefaultValue=false)]
    public string ServerDetailDomain
    {
      get { return _ServerDetailDomain; }
      set
      {
        if (string.Equals(_ServerDetailDomain, value, StringComparison.Ordinal)) 
            return;

        _ServerDetailDomain = value;
        OnPropertyChanged("ServerDetailDomain");
      }
    }
    bool? _AcceptIncompleteAck;
    /// <summary>
    /// With EmitDefaultValue false, a null value is left out of the JSON, while false is still
    /// written, since null is the default of bool?. For example, null gives no
    /// "AcceptIncompleteAck" key, and false gives "AcceptIncompleteAck": false.
    /// </summary>
    [DataMember(Name="AcceptIncompleteAck", EmitDefaultValue=false)]
    public bool? AcceptIncompleteAck
    {
      get { return _AcceptIncompleteAck; }
      set
      {
        if (Equals(_AcceptIncompleteAck, value))
          return;

        _AcceptIncompleteAck = value;
        OnPropertyChanged("AcceptIncompleteAck");
      }
    }
    bool? _SendShutdownOnChange;
    /// <summary>
    /// If enabled, will automatically startup/shutdown the server when this configuration is changed
    /// </summary>
    /// <value>If enabled, will automatically startup/shutdown the server when this configuration is changed</value>
    [DataMember(Name="SendShutdownOnChange", EmitDefaultValue=false)]
    public bool? SendShutdownOnChange
    {
      get { return _SendShutdownOnChange; }
      set
      {
        if (Equals(_SendShutdownOnChange, value))
          return;

        _SendShutdownOnChange = value;
        OnPropertyChanged("SendShutdownOnChange");
      }
    }
    bool? _AutoRefreshConditions;
    [DataMember(Name="AutoRefreshConditions", EmitDefaultValue=false)]
    public bool? AutoRefreshConditions
    {
      get { return _AutoRefreshConditions; }
      set
      {
        if (Equals(_AutoRefreshConditions, value))
          return;

        _AutoRefreshConditions = value;
        OnPropertyChanged("AutoRefreshConditions");
      }
    }
    bool? _SourceNoArea;
    /// <summary>
    /// If disabled, the Area name will be assumed to be part of the Source path
    /// </summary>
    /// <value>If disabled, the Area name will be assumed to be part of the Source path</value>
    [DataMember(Name="SourceNoArea", EmitDefaultValue=false)]
    public bool? SourceNoArea
    {
      get { return _SourceNoArea; }
      set
      {
        if (Equals(_SourceNoArea, value))
          return;

        _SourceNoArea = value;
        OnPropertyChanged("SourceNoArea");
      }
    }

    /// <summary>
    /// The list of OPC AE servers to which the gateway will connect
    /// </summary>
    /// <value>The list of OPC AE servers to which the gateway will connect</value>
    ObservableCollection<OpcAeServerConnection> _ClientConnections;
    /// <summary>
    /// The list of OPC AE servers to which the gateway will connect
    /// </summary>
    /// <value>The list of OPC AE servers to which the gateway will connect</value>
    [DataMember(Name="ClientConnections", EmitDefaultValue=false)]
    public ObservableCollection<OpcAeServerConnection> ClientConnections
    {
      get { return _ClientConnections; }
      set
      {
        // This compares collection references, not contents. A new collection holding the same
        // items still raises the notification.
        if (Equals(_ClientConnections, value))
          return;

        _ClientConnections = value;
        OnPropertyChanged("ClientConnections");
      }
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      StringBuilder sb = new StringBuilder();
      sb.Append("class OpcAeConfiguration {\n");
      sb.Append("  EnableClient: ").Append(EnableClient).Append("\n");
      sb.Append("  EnableServer: ").Append(EnableServer).Append("\n");
      sb.Append("  ServerDomain: ").Append(ServerDomain).Append("\n");
      sb.Append("  ServerDetailDomain: ").Append(ServerDetailDomain).Append("\n");
      sb.Append("  AcceptIncompleteAck: ").Append(AcceptIncompleteAck).Append("\n");
      sb.Append("  SendShutdownOnChange: ").Append(SendShutdownOnChange).Append("\n");
      sb.Append("  AutoRefreshConditions: ").Append(AutoRefreshConditions).Append("\n");
      sb.Append("  SourceNoArea: ").Append(SourceNoArea).Append("\n");
      // A collection prints its type name, not its items, and null members print as empty.
      sb.Append("  ClientConnections: ").Append(ClientConnections).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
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
      // The as cast gives null for any other type, which the typed overload turns into false.
      return this.Equals(obj as OpcAeConfiguration);
    }

    /// <summary>
    /// Returns true if OpcAeConfiguration instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcAeConfiguration to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(OpcAeConfiguration other)
    {
      // Check if the other object is null
      if (other == null)
        return false;

      // Equality is reference identity, so a Copy never equals its source. GetHashCode follows the
      // same rule.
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
    /// Return a new instance of 'other' if its a reference class, else it might as well be a primitive
    /// </summary>
    private T CopyProperty<T>(T other) {
      if (other == null)
        return other;

      var type = other.GetType();
      if (Nullable.GetUnderlyingType(type) != null)
          type = Nullable.GetUnderlyingType(type);
      // Primitives, enums and strings are immutable and are returned as they are. Any other type
      // must expose a public Copy method, bound at run time, or the call throws.
      if (type.IsPrimitive || type.IsEnum || (type == typeof(string)))
        return other;

      return (T)((dynamic)other).Copy();
    }

    /// <summary>
    /// other must not be null. Scalars go through the setters, so each value that differs raises
    /// its own notification.
    /// </summary>
    public virtual void CopyFrom(OpcAeConfiguration other) {
      EnableClient = CopyProperty(other.EnableClient);
      EnableServer = CopyProperty(other.EnableServer);
      ServerDomain = CopyProperty(other.ServerDomain);
      ServerDetailDomain = CopyProperty(other.ServerDetailDomain);
      AcceptIncompleteAck = CopyProperty(other.AcceptIncompleteAck);
      SendShutdownOnChange = CopyProperty(other.SendShutdownOnChange);
      AutoRefreshConditions = CopyProperty(other.AutoRefreshConditions);
      SourceNoArea = CopyProperty(other.SourceNoArea);
      // The existing collection is reused and refilled, so anything bound to it keeps receiving
      // CollectionChanged events: a reset, then one add per item. PropertyChanged for the list
      // fires only when it was null and a new one is created here.
      var _ClientConnectionsList = ClientConnections;
      if (_ClientConnectionsList == null)
        ClientConnections = _ClientConnectionsList = new ObservableCollection<OpcAeServerConnection>();
      _ClientConnectionsList.Clear();
      // Each connection is copied, so the two configurations share no connection objects.
      if (other.ClientConnections != null)
        foreach (var _item in other.ClientConnections)
          _ClientConnectionsList.Add(_item.Copy());
    }

    /// <summary>
    /// The new instance starts with a null list, so CopyFrom always gives it a collection. A source
    /// whose ClientConnections is null yields a copy with an empty list, which serializes as
    /// "ClientConnections": [] instead of being omitted.
    /// </summary>
    public virtual OpcAeConfiguration Copy() {
      var result = new OpcAeConfiguration();
      result.CopyFrom(this);
      return result;
    }

    #region INotifyPropertyChanged
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName)
    {
      // Reading the event into a local first means a handler removed on another thread between the
      // check and the call cannot cause a null reference.
      var eh = PropertyChanged;
      if (eh != null)
        eh(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    #endregion

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
      IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        yield break;
    }
  }
}
