using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Sharpility.Extensions;
using Swagger = IO.Swagger;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Top-level OPC UA configuration that groups the security, server and client sections. Any
  /// section may be null.
  /// </summary>
  public sealed class OpcUaConfiguration : System.IEquatable<OpcUaConfiguration>
  {
    
    // <summary>
    // Gets or Sets SecurityConfiguration
    // </summary>
    public OpcUaSecurityConfiguration SecurityConfiguration
    { get; set; }

/// <summary>
/// Gets or Sets OpcUaServer
/// </summary>

    public OpcUaServerConfiguration OpcUaServer
    { get; set; }
/// <summary>
/// Gets or Sets OpcUaClient
/// </summary>

    public OpcUaClientConfiguration OpcUaClient
    { get; set; }

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaConfiguration" /> class.
    /// </summary>
    [System.Obsolete]
    public OpcUaConfiguration()
    {
      
    }

    /// <summary>
    /// Builder-only constructor. Section objects are stored by reference, not copied.
    /// </summary>
    private OpcUaConfiguration(OpcUaSecurityConfiguration SecurityConfiguration, OpcUaServerConfiguration OpcUaServer, OpcUaClientConfiguration OpcUaClient) 
    {

      this.SecurityConfiguration = SecurityConfiguration;
      this.OpcUaServer = OpcUaServer;
      // Because the client section is shared by reference, edits made through it change every
      // configuration holding that instance.
      this.OpcUaClient = OpcUaClient;
    }

    /// <summary>
    /// Creates a builder for this type
    /// </summary>
    public static OpcUaConfigurationBuilder Builder()
    {
      // A new builder starts with all three sections null.
      return new OpcUaConfigurationBuilder();
    }

    /// <summary>
    /// Declares a builder using the object's current state
    /// </summary>
    public OpcUaConfigurationBuilder With()
    {
      
      // A shallow copy. The new configuration points at the same section instances as this one.
      return Builder()
        .SecurityConfiguration(SecurityConfiguration)
        .OpcUaServer(OpcUaServer)
        .OpcUaClient(OpcUaClient);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // Sharpility renders each property, and nested sections are rendered through their own
      // ToString.
      return this.PropertiesToString();
    }

    /// <summary>
    /// Returns true if the objects are equal
    /// </summary>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      // Reference identity. Equal section contents do not make two configurations equal.
      return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if OpcUaConfiguration instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcUaConfiguration to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(OpcUaConfiguration other)
    {
      // Delegates to the object overload, so null gives false.
      return this.Equals((object)other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // Identity hash, matching Equals.
      return base.GetHashCode();
    }

    /// <summary>
    /// Determine if two objects are the same
    /// </summary>
    public static bool operator ==(OpcUaConfiguration left, OpcUaConfiguration right)
    {
      // Null-aware: two nulls compare equal, and otherwise the identity check decides.
      return Object.Equals(left, right);
    }

    /// <summary>
    /// Determine if two objects not same
    /// </summary>
    public static bool operator !=(OpcUaConfiguration left, OpcUaConfiguration right)
    {
      // Exact negation of the equality operator.
      return !Object.Equals(left, right);
    }


/// <summary>
    /// Enables fluent creation of OpcUaConfiguration objects.
    /// </summary>
    public sealed class OpcUaConfigurationBuilder {

      
      private OpcUaSecurityConfiguration _SecurityConfiguration;
      private OpcUaServerConfiguration _OpcUaServer;
      private OpcUaClientConfiguration _OpcUaClient;
      /// <summary>
      /// Initializes a new instance of the <see cref="OpcUaConfigurationBuilder" /> class.
      /// </summary>
      internal OpcUaConfigurationBuilder() {
        // No defaults are set, so a section left unset stays null after Build.
        SetupDefaults();
      }
      private void SetupDefaults()
      {
      }

      /// <summary>
      /// Sets the SecurityConfiguration property
      /// </summary>
      public OpcUaConfigurationBuilder SecurityConfiguration(OpcUaSecurityConfiguration value)
      {
        _SecurityConfiguration = value;
        return this;
      }
      
      /// <summary>
      /// Sets the OpcUaServer property
      /// </summary>
      public OpcUaConfigurationBuilder OpcUaServer(OpcUaServerConfiguration value)
      {
        _OpcUaServer = value;
        return this;
      }
      
      /// <summary>
      /// Sets the OpcUaClient property
      /// </summary>
      public OpcUaConfigurationBuilder OpcUaClient(OpcUaClientConfiguration value)
      {
        _OpcUaClient = value;
        return this;
      }
      
      /// <summary>
      /// Builds a new OpcUaConfiguration using the provided values
      /// </summary>
      public OpcUaConfiguration Build()
      {
        // Validate is empty, so Build accepts any mix of null sections.
        Validate();
        return new OpcUaConfiguration(_SecurityConfiguration, _OpcUaServer, _OpcUaClient);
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
