using System;
using System.Collections.Generic;

using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// The mayor part of the configuration
  /// </summary>
  public sealed class OpcUaServerConfiguration : IEquatable<OpcUaServerConfiguration> {
    
    /// <summary>
    /// Enable OPC UA Nancy module (server).
    /// </summary>
    /// <value>Enable OPC UA Nancy module (server).</value>
    public bool? IsEnabled { get; set;}
    
    /// <summary>
    /// The name of the computer machine. If this is left empty then the servers should use local machine name.
    /// </summary>
    /// <value>The name of the computer machine. If this is left empty then the servers should use local machine name.</value>
    public string DomainName { get; set;}
    
    /// <summary>
    /// Leave this empty to use the default server name. The name will get Adapter Instance name appended.
    /// </summary>
    /// <value>Leave this empty to use the default server name. The name will get Adapter Instance name appended.</value>
    public string ServerName { get; set;}
    
    /// <summary>
    /// Get or Set UserGroups
    /// </summary>
    public List<OpcUaUserGroup> UserGroups { get; set; }
    
    /// <summary>
    /// Get or Set Endpoints
    /// </summary>
    public List<OpcUaEndPoint> Endpoints { get; set; }
    
    /// <summary>
    /// Should untrusted certificates be auto accepted? \n false = WARNING: It is possible to accept expired certificates! Use with caution!\n true   = autoaccept untrusted certificates. (DANGER: it will be possible to connect with untrusted clients!! Leave only for testing.)
    /// </summary>
    /// <value>Should untrusted certificates be auto accepted? \n false = WARNING: It is possible to accept expired certificates! Use with caution!\n true   = autoaccept untrusted certificates. (DANGER: it will be possible to connect with untrusted clients!! Leave only for testing.)</value>
    public bool? AutoAcceptUntrustedCertificate { get; set;}

    /// <summary>
    /// Can rejected certificates be accepted if they are expired?
    /// </summary>
    /// <value>Can rejected certificates be accepted if they are expired?</value>
    public bool? AcceptExpiredCertificate { get; set;}

    /// <summary>
    /// Should server diagnostic information be collected?
    /// </summary>
    /// <value>Should server diagnostic information be collected?</value>
    public bool? DiagnosticsEnabled { get; set;}

    /// <summary>
    /// Should this server be registered to the local discovery server?
    /// </summary>
    /// <value>Should this server be registered to the local discovery server?</value>
    public bool? RegisterToLds { get; set;}

    /// <summary>
    /// Is alarm server included in the endpoint.\nIn order to use the alarm server 'Active Alarm Server' needs to be activated and a Notifier is required as well
    /// </summary>
    /// <value>Is alarm server included in the endpoint.\nIn order to use the alarm server 'Active Alarm Server' needs to be activated and a Notifier is required as well</value>
    public bool? IsAlarmServerEnabled { get; set;}
    /// <summary>
    /// Alarm domain names. Unlike the other settings it has no doc comment, but the builder and
    /// With() carry it like any other field.
    /// </summary>
    public List<string> AlarmDomains { get; set; }

    /// <summary>
    /// If the LDS is discoverable over the network
    /// </summary>
    /// <value>If the LDS is discoverable over the network</value>
    public string DiscoveryServerURL { get; set;}

    /// <summary>
    /// Get or Set ServerCapabilities
    /// </summary>
    public OpcUaServerCapabilities ServerCapabilities { get; set; }
    

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaServerConfiguration" /> class. 
    /// </summary>
    [Obsolete("Use the Builder pattern to create new instances by calling: 'OpcUaServerConfiguration.Builder()'")]
    public OpcUaServerConfiguration() { }

    /// <summary>
    /// Stores each argument as given. Lists are kept by reference, so a later change to a caller's
    /// list shows up in this instance.
    /// </summary>
    private OpcUaServerConfiguration(bool? IsEnabled, string DomainName, string ServerName, List<OpcUaUserGroup> UserGroups, List<OpcUaEndPoint> Endpoints, bool? AutoAcceptUntrustedCertificate, bool? AcceptExpiredCertificate, bool? DiagnosticsEnabled, bool? RegisterToLds, bool? IsAlarmServerEnabled, List<string> AlarmDomains, string DiscoveryServerURL, OpcUaServerCapabilities ServerCapabilities) {
      this.IsEnabled = IsEnabled;
      this.DomainName = DomainName;
      this.ServerName = ServerName;
      this.UserGroups = UserGroups;
      this.Endpoints = Endpoints;
      this.AutoAcceptUntrustedCertificate = AutoAcceptUntrustedCertificate;
      this.AcceptExpiredCertificate = AcceptExpiredCertificate;
      this.DiagnosticsEnabled = DiagnosticsEnabled;
      this.RegisterToLds = RegisterToLds;
      this.IsAlarmServerEnabled = IsAlarmServerEnabled;
      this.AlarmDomains = AlarmDomains;
      this.DiscoveryServerURL = DiscoveryServerURL;
      this.ServerCapabilities = ServerCapabilities;
    }

    /// <summary>
    /// Create a new instance of a builder of OpcUaServerConfiguration
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaServerConfiguration.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaServerConfiguration" /></returns>
    public static OpcUaServerConfigurationBuilder Builder() {
      return new OpcUaServerConfigurationBuilder();
    }

    /// <summary>
    /// Create a new instance of a builder based on this <see cref="OpcUaServerConfiguration"/> instance
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaServerConfiguration based on an existing instance.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaServerConfiguration"/></returns>
    public OpcUaServerConfigurationBuilder With() {
      // Copies every property into a fresh builder. The lists are passed as the same references,
      // so a copy built from it shares UserGroups, Endpoints and AlarmDomains with this instance.
      // Replace a list instead of editing it in place if the two must stay apart.
      return Builder().IsEnabled(IsEnabled).DomainName(DomainName).ServerName(ServerName).UserGroups(UserGroups).Endpoints(Endpoints).AutoAcceptUntrustedCertificate(AutoAcceptUntrustedCertificate).AcceptExpiredCertificate(AcceptExpiredCertificate).DiagnosticsEnabled(DiagnosticsEnabled).RegisterToLds(RegisterToLds).IsAlarmServerEnabled(IsAlarmServerEnabled).AlarmDomains(AlarmDomains).DiscoveryServerURL(DiscoveryServerURL).ServerCapabilities(ServerCapabilities);
    }

    public override string ToString() {
      // Sharpility lists the property names and values, so new properties appear in the text
      // without further changes here.
      return this.PropertiesToString();
    }
    
    public override bool Equals(object obj) {
      // Equality is reference identity. Two configurations with identical settings are not equal
      // unless they are the same object.
      return base.Equals(obj);
    }
    
    public bool Equals(OpcUaServerConfiguration other) {
      // The cast routes to the override above, so this typed overload gives the same identity
      // result.
      return Equals((object) other);
    }

    /// <summary>
    /// The hash code is identity-based to match Equals. Instances in a dictionary or set are told
    /// apart by object, not by content.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode();

    public static bool operator ==(OpcUaServerConfiguration left, OpcUaServerConfiguration right) {
      // The static object.Equals is true when both sides are null or the same reference. Otherwise
      // it asks left.Equals(right), which is identity again.
      return Equals(left, right);
    }

    public static bool operator !=(OpcUaServerConfiguration left, OpcUaServerConfiguration right) {
      return !Equals(left, right);
    }

    /// <summary>
    /// Builder class for OpcUaServerConfiguration
    /// </summary>
    /// <remarks>This class is using the builder pattern. Use this to create instances instead of using constructor directly. This allows for both required and optional builder properties (constructors with large argument list can be confusing)</remarks>
    public sealed class OpcUaServerConfigurationBuilder {
      
      /// <summary>
      /// Every field starts as null and stays null unless its setter is called. A null bool? or
      /// list means "not set", not false or empty.
      /// </summary>
      private bool? _IsEnabled;
      private string _DomainName;
      private string _ServerName;
      private List<OpcUaUserGroup> _UserGroups;
      private List<OpcUaEndPoint> _Endpoints;
      private bool? _AutoAcceptUntrustedCertificate;
      private bool? _AcceptExpiredCertificate;
      private bool? _DiagnosticsEnabled;
      private bool? _RegisterToLds;
      private bool? _IsAlarmServerEnabled;
      private List<string> _AlarmDomains;
      private string _DiscoveryServerURL;
      private OpcUaServerCapabilities _ServerCapabilities;

      internal OpcUaServerConfigurationBuilder() { 
        // SetupDefaults sets nothing, so a fresh builder yields an instance with all properties
        // null.
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      /// <summary>
      /// Sets the optional IsEnabled for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder IsEnabled(bool? value) {
        this._IsEnabled = value;
        return this;
      }

      /// <summary>
      /// Sets the optional DomainName for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder DomainName(string value) {
        this._DomainName = value;
        return this;
      }

      /// <summary>
      /// Sets the optional ServerName for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder ServerName(string value) {
        this._ServerName = value;
        return this;
      }

      /// <summary>
      /// Sets the optional UserGroups for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder UserGroups(List<OpcUaUserGroup> value) {
        this._UserGroups = value;
        return this;
      }

      /// <summary>
      /// Sets the optional Endpoints for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder Endpoints(List<OpcUaEndPoint> value) {
        this._Endpoints = value;
        return this;
      }

      /// <summary>
      /// Sets the optional AutoAcceptUntrustedCertificate for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder AutoAcceptUntrustedCertificate(bool? value) {
        this._AutoAcceptUntrustedCertificate = value;
        return this;
      }

      /// <summary>
      /// Sets the optional AcceptExpiredCertificate for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder AcceptExpiredCertificate(bool? value) {
        this._AcceptExpiredCertificate = value;
        return this;
      }

      /// <summary>
      /// Sets the optional DiagnosticsEnabled for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder DiagnosticsEnabled(bool? value) {
        this._DiagnosticsEnabled = value;
        return this;
      }

      /// <summary>
      /// Sets the optional RegisterToLds for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder RegisterToLds(bool? value) {
        this._RegisterToLds = value;
        return this;
      }

      /// <summary>
      /// Sets the optional IsAlarmServerEnabled for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder IsAlarmServerEnabled(bool? value) {
        this._IsAlarmServerEnabled = value;
        return this;
      }

      /// <summary>
      /// Sets the optional AlarmDomains for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder AlarmDomains(List<string> value) {
        this._AlarmDomains = value;
        return this;
      }

      /// <summary>
      /// Sets the optional DiscoveryServerURL for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder DiscoveryServerURL(string value) {
        this._DiscoveryServerURL = value;
        return this;
      }

      /// <summary>
      /// Sets the optional ServerCapabilities for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerConfigurationBuilder ServerCapabilities(OpcUaServerCapabilities value) {
        this._ServerCapabilities = value;
        return this;
      }

      /// <summary>
      /// Builds a new <see cref="OpcUaServerConfiguration" />.
      /// </summary>
      /// <returns>A new <see cref="OpcUaServerConfiguration" />.</returns>
      public OpcUaServerConfiguration Build() {
        // Validate accepts every combination, so Build never throws for missing or conflicting
        // settings.
        Validate();
        // The argument order must match the private constructor exactly. Several neighbours share
        // a type (bool? and string), so a swap would still compile.
        return new OpcUaServerConfiguration(_IsEnabled, _DomainName, _ServerName, _UserGroups, _Endpoints, _AutoAcceptUntrustedCertificate, _AcceptExpiredCertificate, _DiagnosticsEnabled, _RegisterToLds, _IsAlarmServerEnabled, _AlarmDomains, _DiscoveryServerURL, _ServerCapabilities);
      }

      /// <summary>
      /// Validate the Builder instance
      /// </summary>
      /// <exception cref="InvalidOperationException">Will throw an exception if any argument fails the validation</exception>
      private void Validate() {
      }
    } 
  }
}
