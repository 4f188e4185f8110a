using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Sharpility.Extensions;
using Swagger = IO.Swagger;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Client-side OPC UA settings: a nullable on/off switch and the per-server connection list.
  /// </summary>
  public sealed class OpcUaClientConfiguration : System.IEquatable<OpcUaClientConfiguration>
  {
    
    // <summary>
    // Get or set the state of the OPC UA-Client 
    // </summary>
    public bool? IsEnabled
    { get; set; }

/// <summary>
/// Gets or Sets Connections
/// </summary>

    public List<OpcUaConnection> Connections
    { get; set; }

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaClientConfiguration" /> class.
    /// </summary>
    [System.Obsolete]
    public OpcUaClientConfiguration()
    {
      
    }

    /// <summary>
    /// Builder-only constructor. A null IsEnabled means the value was not set, which is distinct
    /// from false.
    /// </summary>
    private OpcUaClientConfiguration(bool? IsEnabled, List<OpcUaConnection> Connections) 
    {

      this.IsEnabled = IsEnabled;
      this.Connections = Connections;
    }

    /// <summary>
    /// Creates a builder for this type
    /// </summary>
    public static OpcUaClientConfigurationBuilder Builder()
    {
      // A fresh builder has IsEnabled null and Connections null.
      return new OpcUaClientConfigurationBuilder();
    }

    /// <summary>
    /// Declares a builder using the object's current state
    /// </summary>
    public OpcUaClientConfigurationBuilder With()
    {
      
      // Connections is handed over as the same list instance, so the new object and this one share
      // the connections.
      return Builder()
        .IsEnabled(IsEnabled)
        .Connections(Connections);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // Property listing via Sharpility. Nested connections appear through their own ToString.
      return this.PropertiesToString();
    }

    /// <summary>
    /// Returns true if the objects are equal
    /// </summary>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      // Reference identity only. Two configurations with equal settings are not equal.
      return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if OpcUaClientConfiguration instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcUaClientConfiguration to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(OpcUaClientConfiguration other)
    {
      // Goes through the object overload, so null gives false.
      return this.Equals((object)other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // Identity hash, consistent with Equals.
      return base.GetHashCode();
    }

    /// <summary>
    /// Determine if two objects are the same
    /// </summary>
    public static bool operator ==(OpcUaClientConfiguration left, OpcUaClientConfiguration right)
    {
      // Handles nulls on either side before it falls back to the identity check.
      return Object.Equals(left, right);
    }

    /// <summary>
    /// Determine if two objects not same
    /// </summary>
    public static bool operator !=(OpcUaClientConfiguration left, OpcUaClientConfiguration right)
    {
      return !Object.Equals(left, right);
    }
        


/// <summary>
    /// Enables fluent creation of OpcUaClientConfiguration objects.
    /// </summary>
    public sealed class OpcUaClientConfigurationBuilder {

      
      private bool? _IsEnabled;
      private List<OpcUaConnection> _Connections;
      /// <summary>
      /// Initializes a new instance of the <see cref="OpcUaClientConfigurationBuilder" /> class.
      /// </summary>
      internal OpcUaClientConfigurationBuilder() {
        // Nothing is defaulted, so unset fields remain null.
        SetupDefaults();
      }
      private void SetupDefaults()
      {
      }

      /// <summary>
      /// Sets the IsEnabled property
      /// </summary>
      public OpcUaClientConfigurationBuilder IsEnabled(bool? value)
      {
        _IsEnabled = value;
        return this;
      }
      
      /// <summary>
      /// Sets the Connections property
      /// </summary>
      public OpcUaClientConfigurationBuilder Connections(List<OpcUaConnection> value)
      {
        _Connections = value;
        return this;
      }
      
      /// <summary>
      /// Builds a new OpcUaClientConfiguration using the provided values
      /// </summary>
      public OpcUaClientConfiguration Build()
      {
        // No validation takes place, so a configuration with a null or empty Connections list is
        // accepted.
        Validate();
        return new OpcUaClientConfiguration(_IsEnabled, _Connections);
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
