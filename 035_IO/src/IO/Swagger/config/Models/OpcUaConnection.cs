using System;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Sharpility.Extensions;
using Swagger = IO.Swagger;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Settings for one OPC UA server connection. Nullable bools and ints use null to mean "not set",
  /// which is distinct from false or zero. The enum-typed properties always carry a value.
  /// </summary>
  public sealed class OpcUaConnection : System.IEquatable<OpcUaConnection>
  {
    
    // <summary>
    // Gets or Sets IsEnabled
    // </summary>
    public bool? IsEnabled
    { get; set; }

/// <summary>
/// Gets or Sets ProtocolType
/// </summary>

    public OpcUaProtocolType ProtocolType
    { get; set; }
/// <summary>
/// Gets or Sets Encoding
/// </summary>

    public OpcUaEncodingType Encoding
    { get; set; }
/// <summary>
/// Gets or Sets SecurityPolicy
/// </summary>

    public string SecurityPolicy
    { get; set; }
/// <summary>
/// Gets or Sets UserTokenType
/// </summary>

    public OpcUaUserTokenType UserTokenType
    { get; set; }
/// <summary>
/// Gets or Sets ConnectionName
/// </summary>

    public string ConnectionName
    { get; set; }
/// <summary>
/// Gets or Sets DiscoveryServerURI
/// </summary>

    public string DiscoveryServerURI
    { get; set; }
/// <summary>
/// Gets or Sets EndpointURI
/// </summary>

    public string EndpointURI
    { get; set; }
/// <summary>
/// Gets or Sets IsSelectAllVariableNodes
/// </summary>

    public bool? IsSelectAllVariableNodes
    { get; set; }
/// <summary>
/// Gets or Sets IsManuallySelectNodes
/// </summary>

    public bool? IsManuallySelectNodes
    { get; set; }
/// <summary>
/// Gets or Sets UserTokenKey
/// </summary>

    public string UserTokenKey
    { get; set; }
/// <summary>
/// Gets or Sets UserTokenValue
/// </summary>

    public string UserTokenValue
    { get; set; }
/// <summary>
/// Gets or Sets DataDomain
/// </summary>

    public string DataDomain
    { get; set; }
/// <summary>
/// Gets or Sets IsTransmitOnlyGood
/// </summary>

    public bool? IsTransmitOnlyGood
    { get; set; }
/// <summary>
/// Gets or Sets IsLoadMetadata
/// </summary>

    public bool? IsLoadMetadata
    { get; set; }
/// <summary>
/// Gets or Sets UseMultipleSubscriptions
/// </summary>

    public bool? UseMultipleSubscriptions
    { get; set; }
/// <summary>
/// Gets or Sets IgnoreServerState
/// </summary>

    public bool? IgnoreServerState
    { get; set; }
/// <summary>
/// Gets or Sets NotReceiveNullValue
/// </summary>

    public bool? NotReceiveNullValue
    { get; set; }
/// <summary>
/// Gets or Sets MaximumUpdateRate
/// </summary>

    public int? MaximumUpdateRate
    { get; set; }
/// <summary>
/// Gets or Sets QueueSize
/// </summary>

    public int? QueueSize
    { get; set; }

/// <summary>
/// Gets or Sets ReadBehaviorType
/// </summary>

    public OpcUaReadBehaviourType ReadBehaviorType
    { get; set; }

/// <summary>
/// Gets or Sets WriteBehaviorType
/// </summary>

    public OpcUaWriteBehaviourType WriteBehaviorType
    { get; set; }
/// <summary>
/// Gets or Sets ValidationOptions
/// </summary>

    public int? ValidationOptions
    { get; set; }
/// <summary>
/// Gets or Sets AcceptInvalidServerCert
/// </summary>

    public bool? AcceptInvalidServerCert
    { get; set; }
/// <summary>
/// Gets or Sets AcceptExpiredServerCert
/// </summary>

    public bool? AcceptExpiredServerCert
    { get; set; }
/// <summary>
/// Gets or Sets MaxRequestItemCount
/// </summary>

    public int? MaxRequestItemCount
    { get; set; }
/// <summary>
/// Gets or Sets Status
/// </summary>

    public string Status
    { get; set; }
/// <summary>
/// Gets or Sets AlarmDataDomain
/// </summary>

    public string AlarmDataDomain
    { get; set; }
/// <summary>
/// Gets or Sets ReadAlarms
/// </summary>

    public bool? ReadAlarms
    { get; set; }
/// <summary>
/// Gets or Sets IsAcceptIncompleteAck
/// </summary>

    public bool? IsAcceptIncompleteAck
    { get; set; }
/// <summary>
/// Gets or Sets TransportQuotas
/// </summary>

    public OpcUaTransportQuotas TransportQuotas
    { get; set; }
/// <summary>
/// Gets or Sets Namespaces
/// </summary>

    public List<OpcUaNamespace> Namespaces
    { get; set; }
/// <summary>
/// Gets or Sets ManuallySelectNodes
/// </summary>

    public List<OpcUaManualNode> ManuallySelectNodes
    { get; set; }
/// <summary>
/// Gets or Sets MaximumBrowseNodes
/// </summary>

    public int? MaximumBrowseNodes
    { get; set; }
/// <summary>
/// Gets or Sets IsReadOnly
/// </summary>

    public bool? IsReadOnly
    { get; set; }
/// <summary>
/// Gets or Sets WaitForRunningMs
/// </summary>

    public int? WaitForRunningMs
    { get; set; }
/// <summary>
/// Gets or Sets PauseBeforeReadingMs
/// </summary>

    public int? PauseBeforeReadingMs
    { get; set; }
/// <summary>
/// Gets or Sets ModelPropsAsValues
/// </summary>

    public bool? ModelPropsAsValues
    { get; set; }

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaConnection" /> class.
    /// </summary>
    [System.Obsolete]
    public OpcUaConnection()
    {
      
      
    }

    /// <summary>
    /// Builder-only constructor with 38 positional arguments. Their order must match both the Build
    /// call and the assignments below, and several arguments share a type, so a swapped pair would
    /// still compile.
    /// </summary>
    private OpcUaConnection(bool? IsEnabled, OpcUaProtocolType ProtocolType, OpcUaEncodingType Encoding, string SecurityPolicy, OpcUaUserTokenType UserTokenType, string ConnectionName, string DiscoveryServerURI, string EndpointURI, bool? IsSelectAllVariableNodes, bool? IsManuallySelectNodes, string UserTokenKey, string UserTokenValue, string DataDomain, bool? IsTransmitOnlyGood, bool? IsLoadMetadata, bool? UseMultipleSubscriptions, bool? IgnoreServerState, bool? NotReceiveNullValue, int? MaximumUpdateRate, int? QueueSize, OpcUaReadBehaviourType ReadBehaviorType, OpcUaWriteBehaviourType WriteBehaviorType, int? ValidationOptions, bool? AcceptInvalidServerCert, bool? AcceptExpiredServerCert, int? MaxRequestItemCount, string Status, string AlarmDataDomain, bool? ReadAlarms, bool? IsAcceptIncompleteAck, OpcUaTransportQuotas TransportQuotas, List<OpcUaNamespace> Namespaces, List<OpcUaManualNode> ManuallySelectNodes, int? MaximumBrowseNodes, bool? IsReadOnly, int? WaitForRunningMs, int? PauseBeforeReadingMs, bool? ModelPropsAsValues) 
    {
      // Each argument is assigned unchanged, with no range or null checks.
      this.IsEnabled = IsEnabled;
      this.ProtocolType = ProtocolType;
      this.Encoding = Encoding;
      this.SecurityPolicy = SecurityPolicy;
      this.UserTokenType = UserTokenType;
      this.ConnectionName = ConnectionName;
      this.DiscoveryServerURI = DiscoveryServerURI;
      this.EndpointURI = EndpointURI;
      this.IsSelectAllVariableNodes = IsSelectAllVariableNodes;
      this.IsManuallySelectNodes = IsManuallySelectNodes;
      this.UserTokenKey = UserTokenKey;
      this.UserTokenValue = UserTokenValue;
      this.DataDomain = DataDomain;
      this.IsTransmitOnlyGood = IsTransmitOnlyGood;
      this.IsLoadMetadata = IsLoadMetadata;
      this.UseMultipleSubscriptions = UseMultipleSubscriptions;
      this.IgnoreServerState = IgnoreServerState;
      this.NotReceiveNullValue = NotReceiveNullValue;
      this.MaximumUpdateRate = MaximumUpdateRate;
      this.QueueSize = QueueSize;
      this.ReadBehaviorType = ReadBehaviorType;
      this.WriteBehaviorType = WriteBehaviorType;
      this.ValidationOptions = ValidationOptions;
      this.AcceptInvalidServerCert = AcceptInvalidServerCert;
      // Both certificate acceptance flags are stored as given. Nothing here restricts their
      // combination.
      this.AcceptExpiredServerCert = AcceptExpiredServerCert;
      this.MaxRequestItemCount = MaxRequestItemCount;
      this.Status = Status;
      this.AlarmDataDomain = AlarmDataDomain;
      this.ReadAlarms = ReadAlarms;
      this.IsAcceptIncompleteAck = IsAcceptIncompleteAck;
      // The TransportQuotas object is stored by reference.
      this.TransportQuotas = TransportQuotas;
      this.Namespaces = Namespaces;
      // Both node lists are stored by reference, not copied.
      this.ManuallySelectNodes = ManuallySelectNodes;
      this.MaximumBrowseNodes = MaximumBrowseNodes;
      this.IsReadOnly = IsReadOnly;
      this.WaitForRunningMs = WaitForRunningMs;
      this.PauseBeforeReadingMs = PauseBeforeReadingMs;
      this.ModelPropsAsValues = ModelPropsAsValues;
    }

    /// <summary>
    /// Creates a builder for this type
    /// </summary>
    public static OpcUaConnectionBuilder Builder()
    {
      // A fresh builder holds null for every nullable and reference field and the zero value for
      // every enum field.
      return new OpcUaConnectionBuilder();
    }

    /// <summary>
    /// Declares a builder using the object's current state
    /// </summary>
    public OpcUaConnectionBuilder With()
    {
      
      // Copies every field back into a builder. Any property added later must also be added here,
      // in Build and in the constructor, or it will be lost on copy. The lists and TransportQuotas
      // are shared with this instance, not duplicated.
      return Builder()
        .IsEnabled(IsEnabled)
        .ProtocolType(ProtocolType)
        .Encoding(Encoding)
        .SecurityPolicy(SecurityPolicy)
        .UserTokenType(UserTokenType)
        .ConnectionName(ConnectionName)
        .DiscoveryServerURI(DiscoveryServerURI)
        .EndpointURI(EndpointURI)
        .IsSelectAllVariableNodes(IsSelectAllVariableNodes)
        .IsManuallySelectNodes(IsManuallySelectNodes)
        .UserTokenKey(UserTokenKey)
        .UserTokenValue(UserTokenValue)
        .DataDomain(DataDomain)
        .IsTransmitOnlyGood(IsTransmitOnlyGood)
        .IsLoadMetadata(IsLoadMetadata)
        .UseMultipleSubscriptions(UseMultipleSubscriptions)
        .IgnoreServerState(IgnoreServerState)
        .NotReceiveNullValue(NotReceiveNullValue)
        .MaximumUpdateRate(MaximumUpdateRate)
        .QueueSize(QueueSize)
        .ReadBehaviorType(ReadBehaviorType)
        .WriteBehaviorType(WriteBehaviorType)
        .ValidationOptions(ValidationOptions)
        .AcceptInvalidServerCert(AcceptInvalidServerCert)
        .AcceptExpiredServerCert(AcceptExpiredServerCert)
        .MaxRequestItemCount(MaxRequestItemCount)
        .Status(Status)
        .AlarmDataDomain(AlarmDataDomain)
        .ReadAlarms(ReadAlarms)
        .IsAcceptIncompleteAck(IsAcceptIncompleteAck)
        .TransportQuotas(TransportQuotas)
        .Namespaces(Namespaces)
        .ManuallySelectNodes(ManuallySelectNodes)
        .MaximumBrowseNodes(MaximumBrowseNodes)
        .IsReadOnly(IsReadOnly)
        .WaitForRunningMs(WaitForRunningMs)
        .PauseBeforeReadingMs(PauseBeforeReadingMs)
        .ModelPropsAsValues(ModelPropsAsValues);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // A Sharpility property listing that includes every property, UserTokenKey and
      // UserTokenValue among them.
      return this.PropertiesToString();
    }

    /// <summary>
    /// Returns true if the objects are equal
    /// </summary>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      // Reference identity. Two connections to the same endpoint with the same settings are
      // unequal.
      return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if OpcUaConnection instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcUaConnection to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(OpcUaConnection other)
    {
      // Routes to the object overload, so a null argument yields false.
      return this.Equals((object)other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // Identity hash, so deduplicating in a set only removes the same instance.
      return base.GetHashCode();
    }

    /// <summary>
    /// Determine if two objects are the same
    /// </summary>
    public static bool operator ==(OpcUaConnection left, OpcUaConnection right)
    {
      // Handles null on either side, then uses the identity check.
      return Object.Equals(left, right);
    }

    /// <summary>
    /// Determine if two objects not same
    /// </summary>
    public static bool operator !=(OpcUaConnection left, OpcUaConnection right)
    {
      return !Object.Equals(left, right);
    }


/// <summary>
    /// Enables fluent creation of OpcUaConnection objects.
    /// </summary>
    public sealed class OpcUaConnectionBuilder {

      
      private bool? _IsEnabled;
      /// <summary>
      /// With no setter call, the enum fields keep their zero-valued member.
      /// </summary>
      private OpcUaProtocolType _ProtocolType;
      private OpcUaEncodingType _Encoding;
      private string _SecurityPolicy;
      private OpcUaUserTokenType _UserTokenType;
      private string _ConnectionName;
      private string _DiscoveryServerURI;
      private string _EndpointURI;
      private bool? _IsSelectAllVariableNodes;
      private bool? _IsManuallySelectNodes;
      private string _UserTokenKey;
      private string _UserTokenValue;
      private string _DataDomain;
      private bool? _IsTransmitOnlyGood;
      private bool? _IsLoadMetadata;
      private bool? _UseMultipleSubscriptions;
      private bool? _IgnoreServerState;
      private bool? _NotReceiveNullValue;
      private int? _MaximumUpdateRate;
      private int? _QueueSize;
      private OpcUaReadBehaviourType _ReadBehaviorType;
      private OpcUaWriteBehaviourType _WriteBehaviorType;
      private int? _ValidationOptions;
      private bool? _AcceptInvalidServerCert;
      private bool? _AcceptExpiredServerCert;
      private int? _MaxRequestItemCount;
      private string _Status;
      private string _AlarmDataDomain;
      private bool? _ReadAlarms;
      private bool? _IsAcceptIncompleteAck;
      private OpcUaTransportQuotas _TransportQuotas;
      /// <summary>
      /// The lists are held by reference until Build.
      /// </summary>
      private List<OpcUaNamespace> _Namespaces;
      private List<OpcUaManualNode> _ManuallySelectNodes;
      private int? _MaximumBrowseNodes;
      private bool? _IsReadOnly;
      private int? _WaitForRunningMs;
      private int? _PauseBeforeReadingMs;
      private bool? _ModelPropsAsValues;
      /// <summary>
      /// Initializes a new instance of the <see cref="OpcUaConnectionBuilder" /> class.
      /// </summary>
      internal OpcUaConnectionBuilder() {
        // SetupDefaults sets nothing, so there are no fallback values for rates, sizes or
        // timeouts.
        SetupDefaults();
      }
      private void SetupDefaults()
      {
      }

      /// <summary>
      /// Sets the IsEnabled property
      /// </summary>
      public OpcUaConnectionBuilder IsEnabled(bool? value)
      {
        _IsEnabled = value;
        return this;
      }
      
      /// <summary>
      /// Sets the ProtocolType property
      /// </summary>
      public OpcUaConnectionBuilder ProtocolType(OpcUaProtocolType value)
      {
        _ProtocolType = value;
        return this;
      }
      
      /// <summary>
      /// Sets the Encoding property
      /// </summary>
      public OpcUaConnectionBuilder Encoding(OpcUaEncodingType value)
      {
        _Encoding = value;
        return this;
      }
      
      /// <summary>
      /// Sets the SecurityPolicy property
      /// </summary>
      public OpcUaConnectionBuilder SecurityPolicy(string value)
      {
        _SecurityPolicy = value;
        return this;
      }
      
      /// <summary>
      /// Sets the UserTokenType property
      /// </summary>
      public OpcUaConnectionBuilder UserTokenType(OpcUaUserTokenType value)
      {
        _UserTokenType = value;
        return this;
      }
      
      /// <summary>
      /// Sets the ConnectionName property
      /// </summary>
      public OpcUaConnectionBuilder ConnectionName(string value)
      {
        _ConnectionName = value;
        return this;
      }
      
      /// <summary>
      /// Sets the DiscoveryServerURI property
      /// </summary>
      public OpcUaConnectionBuilder DiscoveryServerURI(string value)
      {
        _DiscoveryServerURI = value;
        return this;
      }
      
      /// <summary>
      /// Sets the EndpointURI property
      /// </summary>
      public OpcUaConnectionBuilder EndpointURI(string value)
      {
        _EndpointURI = value;
        return this;
      }
      
      /// <summary>
      /// Sets the IsSelectAllVariableNodes property
      /// </summary>
      public OpcUaConnectionBuilder IsSelectAllVariableNodes(bool? value)
      {
        _IsSelectAllVariableNodes = value;
        return this;
      }
      
      /// <summary>
      /// Sets the IsManuallySelectNodes property
      /// </summary>
      public OpcUaConnectionBuilder IsManuallySelectNodes(bool? value)
      {
        _IsManuallySelectNodes = value;
        return this;
      }
      
      /// <summary>
      /// Sets the UserTokenKey property
      /// </summary>
      public OpcUaConnectionBuilder UserTokenKey(string value)
      {
        _UserTokenKey = value;
        return this;
      }
      
      /// <summary>
      /// Sets the UserTokenValue property
      /// </summary>
      public OpcUaConnectionBuilder UserTokenValue(string value)
      {
        _UserTokenValue = value;
        return this;
      }
      
      /// <summary>
      /// Sets the DataDomain property
      /// </summary>
      public OpcUaConnectionBuilder DataDomain(string value)
      {
        _DataDomain = value;
        return this;
      }
      
      /// <summary>
      /// Sets the IsTransmitOnlyGood property
      /// </summary>
      public OpcUaConnectionBuilder IsTransmitOnlyGood(bool? value)
      {
        _IsTransmitOnlyGood = value;
        return this;
      }
      
      /// <summary>
      /// Sets the IsLoadMetadata property
      /// </summary>
      public OpcUaConnectionBuilder IsLoadMetadata(bool? value)
      {
        _IsLoadMetadata = value;
        return this;
      }
      
      /// <summary>
      /// Sets the UseMultipleSubscriptions property
      /// </summary>
      public OpcUaConnectionBuilder UseMultipleSubscriptions(bool? value)
      {
        _UseMultipleSubscriptions = value;
        return this;
      }
      
      /// <summary>
      /// Sets the IgnoreServerState property
      /// </summary>
      public OpcUaConnectionBuilder IgnoreServerState(bool? value)
      {
        _IgnoreServerState = value;
        return this;
      }
      
      /// <summary>
      /// Sets the NotReceiveNullValue property
      /// </summary>
      public OpcUaConnectionBuilder NotReceiveNullValue(bool? value)
      {
        _NotReceiveNullValue = value;
        return this;
      }
      
      /// <summary>
      /// Sets the MaximumUpdateRate property
      /// </summary>
      public OpcUaConnectionBuilder MaximumUpdateRate(int? value)
      {
        // Any int, including zero, negative numbers or null, is accepted without checks.
        _MaximumUpdateRate = value;
        return this;
      }
      
      /// <summary>
      /// Sets the QueueSize property
      /// </summary>
      public OpcUaConnectionBuilder QueueSize(int? value)
      {
        _QueueSize = value;
        return this;
      }
      
      /// <summary>
      /// Sets the ReadBehaviorType property
      /// </summary>
      public OpcUaConnectionBuilder ReadBehaviorType(OpcUaReadBehaviourType value)
      {
        _ReadBehaviorType = value;
        return this;
      }
      
      /// <summary>
      /// Sets the WriteBehaviorType property
      /// </summary>
      public OpcUaConnectionBuilder WriteBehaviorType(OpcUaWriteBehaviourType value)
      {
        _WriteBehaviorType = value;
        return this;
      }
      
      /// <summary>
      /// Sets the ValidationOptions property
      /// </summary>
      public OpcUaConnectionBuilder ValidationOptions(int? value)
      {
        // Stored as a raw nullable int, so no meaning is enforced on its value.
        _ValidationOptions = value;
        return this;
      }
      
      /// <summary>
      /// Sets the AcceptInvalidServerCert property
      /// </summary>
      public OpcUaConnectionBuilder AcceptInvalidServerCert(bool? value)
      {
        _AcceptInvalidServerCert = value;
        return this;
      }
      
      /// <summary>
      /// Sets the AcceptExpiredServerCert property
      /// </summary>
      public OpcUaConnectionBuilder AcceptExpiredServerCert(bool? value)
      {
        _AcceptExpiredServerCert = value;
        return this;
      }
      
      /// <summary>
      /// Sets the MaxRequestItemCount property
      /// </summary>
      public OpcUaConnectionBuilder MaxRequestItemCount(int? value)
      {
        _MaxRequestItemCount = value;
        return this;
      }
      
      /// <summary>
      /// Sets the Status property
      /// </summary>
      public OpcUaConnectionBuilder Status(string value)
      {
        _Status = value;
        return this;
      }
      
      /// <summary>
      /// Sets the AlarmDataDomain property
      /// </summary>
      public OpcUaConnectionBuilder AlarmDataDomain(string value)
      {
        _AlarmDataDomain = value;
        return this;
      }
      
      /// <summary>
      /// Sets the ReadAlarms property
      /// </summary>
      public OpcUaConnectionBuilder ReadAlarms(bool? value)
      {
        _ReadAlarms = value;
        return this;
      }
      
      /// <summary>
      /// Sets the IsAcceptIncompleteAck property
      /// </summary>
      public OpcUaConnectionBuilder IsAcceptIncompleteAck(bool? value)
      {
        _IsAcceptIncompleteAck = value;
        return this;
      }
      
      /// <summary>
      /// Sets the TransportQuotas property
      /// </summary>
      public OpcUaConnectionBuilder TransportQuotas(OpcUaTransportQuotas value)
      {
        _TransportQuotas = value;
        return this;
      }
      
      /// <summary>
      /// Sets the Namespaces property
      /// </summary>
      public OpcUaConnectionBuilder Namespaces(List<OpcUaNamespace> value)
      {
        _Namespaces = value;
        return this;
      }
      
      /// <summary>
      /// Sets the ManuallySelectNodes property
      /// </summary>
      public OpcUaConnectionBuilder ManuallySelectNodes(List<OpcUaManualNode> value)
      {
        _ManuallySelectNodes = value;
        return this;
      }
      
      /// <summary>
      /// Sets the MaximumBrowseNodes property
      /// </summary>
      public OpcUaConnectionBuilder MaximumBrowseNodes(int? value)
      {
        _MaximumBrowseNodes = value;
        return this;
      }
      
      /// <summary>
      /// Sets the IsReadOnly property
      /// </summary>
      public OpcUaConnectionBuilder IsReadOnly(bool? value)
      {
        _IsReadOnly = value;
        return this;
      }
      
      /// <summary>
      /// Sets the WaitForRunningMs property
      /// </summary>
      public OpcUaConnectionBuilder WaitForRunningMs(int? value)
      {
        // Stored as given. A negative or null value is not rejected here.
        _WaitForRunningMs = value;
        return this;
      }
      
      /// <summary>
      /// Sets the PauseBeforeReadingMs property
      /// </summary>
      public OpcUaConnectionBuilder PauseBeforeReadingMs(int? value)
      {
        _PauseBeforeReadingMs = value;
        return this;
      }
      
      /// <summary>
      /// Sets the ModelPropsAsValues property
      /// </summary>
      public OpcUaConnectionBuilder ModelPropsAsValues(bool? value)
      {
        _ModelPropsAsValues = value;
        return this;
      }
      
      /// <summary>
      /// Builds a new OpcUaConnection using the provided values
      /// </summary>
      public OpcUaConnection Build()
      {
        // Validate checks nothing, so required-looking fields such as EndpointURI may be null in
        // the result.
        Validate();
        // The argument order must match the constructor signature exactly. The ints, bools and
        // strings are positional and share types, so a mismatch would still compile.
        return new OpcUaConnection(_IsEnabled, _ProtocolType, _Encoding, _SecurityPolicy, _UserTokenType, _ConnectionName, _DiscoveryServerURI, _EndpointURI, _IsSelectAllVariableNodes, _IsManuallySelectNodes, _UserTokenKey, _UserTokenValue, _DataDomain, _IsTransmitOnlyGood, _IsLoadMetadata, _UseMultipleSubscriptions, _IgnoreServerState, _NotReceiveNullValue, _MaximumUpdateRate, _QueueSize, _ReadBehaviorType, _WriteBehaviorType, _ValidationOptions, _AcceptInvalidServerCert, _AcceptExpiredServerCert, _MaxRequestItemCount, _Status, _AlarmDataDomain, _ReadAlarms, _IsAcceptIncompleteAck, _TransportQuotas, _Namespaces, _ManuallySelectNodes, _MaximumBrowseNodes, _IsReadOnly, _WaitForRunningMs, _PauseBeforeReadingMs, _ModelPropsAsValues);
      }

      /// <summary>
      /// Validates the state within the builder
      /// </summary>
      private void Validate()
      {
        
        
      }
    }
  }
}
