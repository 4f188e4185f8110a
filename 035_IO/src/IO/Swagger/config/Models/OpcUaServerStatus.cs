using System;
using System.Collections.Generic;

using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Status of the server
  /// </summary>
  public sealed class OpcUaServerStatus : IEquatable<OpcUaServerStatus> {
    
    /// <summary>
    /// Get or Set Sessions
    /// </summary>
    public List<OpcUaSessionStatus> Sessions { get; set; }
    

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaServerStatus" /> class. 
    /// </summary>
    [Obsolete("Use the Builder pattern to create new instances by calling: 'OpcUaServerStatus.Builder()'")]
    public OpcUaServerStatus() { }

    /// <summary>
    /// Keeps the caller's list reference. A null list means no session data was supplied, which is
    /// different from an empty list.
    /// </summary>
    private OpcUaServerStatus(List<OpcUaSessionStatus> Sessions) {
      this.Sessions = Sessions;
    }

    /// <summary>
    /// Create a new instance of a builder of OpcUaServerStatus
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaServerStatus.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaServerStatus" /></returns>
    public static OpcUaServerStatusBuilder Builder() {
      return new OpcUaServerStatusBuilder();
    }

    /// <summary>
    /// Create a new instance of a builder based on this <see cref="OpcUaServerStatus"/> instance
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaServerStatus based on an existing instance.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaServerStatus"/></returns>
    public OpcUaServerStatusBuilder With() {
      // The new builder holds the same Sessions list, not a copy.
      return Builder().Sessions(Sessions);
    }

    public override string ToString() {
      return this.PropertiesToString();
    }
    
    public override bool Equals(object obj) {
      // Reference identity: two status snapshots with the same sessions are not equal.
      return base.Equals(obj);
    }
    
    public bool Equals(OpcUaServerStatus other) {
      return Equals((object) other);
    }

    /// <summary>
    /// Identity hash, consistent with the identity Equals above.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode();

    public static bool operator ==(OpcUaServerStatus left, OpcUaServerStatus right) {
      // True for two nulls or one shared reference. Otherwise it falls through to the identity
      // Equals.
      return Equals(left, right);
    }

    public static bool operator !=(OpcUaServerStatus left, OpcUaServerStatus right) {
      return !Equals(left, right);
    }

    /// <summary>
    /// Builder class for OpcUaServerStatus
    /// </summary>
    /// <remarks>This class is using the builder pattern. Use this to create instances instead of using constructor directly. This allows for both required and optional builder properties (constructors with large argument list can be confusing)</remarks>
    public sealed class OpcUaServerStatusBuilder {
      
      private List<OpcUaSessionStatus> _Sessions;

      internal OpcUaServerStatusBuilder() { 
        // No defaults are set, so Sessions stays null unless the setter is called.
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      /// <summary>
      /// Sets the optional Sessions for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaServerStatusBuilder Sessions(List<OpcUaSessionStatus> value) {
        this._Sessions = value;
        return this;
      }

      /// <summary>
      /// Builds a new <see cref="OpcUaServerStatus" />.
      /// </summary>
      /// <returns>A new <see cref="OpcUaServerStatus" />.</returns>
      public OpcUaServerStatus Build() {
        Validate();
        // Validate checks nothing, so Build always succeeds, even with a null list.
        return new OpcUaServerStatus(_Sessions);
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
