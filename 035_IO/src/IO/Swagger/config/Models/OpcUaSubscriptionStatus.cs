using System;

using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Information of a OPC UA subscription.
  /// </summary>
  public sealed class OpcUaSubscriptionStatus : IEquatable<OpcUaSubscriptionStatus> {
    
    /// <summary>
    /// ID of this subscription.\nFormat: [{Namespace, Numeric, String/Guid, ByteString, Type}]
    /// </summary>
    /// <value>ID of this subscription.\nFormat: [{Namespace, Numeric, String/Guid, ByteString, Type}]</value>
    public string SubscriptionId { get; set;}
    
    /// <summary>
    /// The publication interval of the subscription in milliseconds. This is the time in between data updates and events that is delivered to the client.
    /// </summary>
    /// <value>The publication interval of the subscription in milliseconds. This is the time in between data updates and events that is delivered to the client.</value>
    public int? PublishingInterval { get; set;}
    
    /// <summary>
    /// The amount of monitored items in this subscription.
    /// </summary>
    /// <value>The amount of monitored items in this subscription.</value>
    public int? ItemCount { get; set;}
    

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaSubscriptionStatus" /> class. 
    /// </summary>
    [Obsolete("Use the Builder pattern to create new instances by calling: 'OpcUaSubscriptionStatus.Builder()'")]
    public OpcUaSubscriptionStatus() { }

    /// <summary>
    /// PublishingInterval is in milliseconds, so 1000 means one update per second. None of the
    /// values is range-checked.
    /// </summary>
    private OpcUaSubscriptionStatus(string SubscriptionId, int? PublishingInterval, int? ItemCount) {
      this.SubscriptionId = SubscriptionId;
      this.PublishingInterval = PublishingInterval;
      this.ItemCount = ItemCount;
    }

    /// <summary>
    /// Create a new instance of a builder of OpcUaSubscriptionStatus
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaSubscriptionStatus.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaSubscriptionStatus" /></returns>
    public static OpcUaSubscriptionStatusBuilder Builder() {
      return new OpcUaSubscriptionStatusBuilder();
    }

    /// <summary>
    /// Create a new instance of a builder based on this <see cref="OpcUaSubscriptionStatus"/> instance
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaSubscriptionStatus based on an existing instance.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaSubscriptionStatus"/></returns>
    public OpcUaSubscriptionStatusBuilder With() {
      // All three values are immutable or value types, so this builder shares no mutable state
      // with the instance.
      return Builder().SubscriptionId(SubscriptionId).PublishingInterval(PublishingInterval).ItemCount(ItemCount);
    }

    public override string ToString() {
      // Lists SubscriptionId, PublishingInterval and ItemCount through Sharpility.
      return this.PropertiesToString();
    }
    
    public override bool Equals(object obj) {
      // Reference identity, even for subscriptions with the same SubscriptionId.
      return base.Equals(obj);
    }
    
    public bool Equals(OpcUaSubscriptionStatus other) {
      return Equals((object) other);
    }

    /// <summary>
    /// Identity hash, matching Equals.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode();

    public static bool operator ==(OpcUaSubscriptionStatus left, OpcUaSubscriptionStatus right) {
      // True for two nulls or the same reference.
      return Equals(left, right);
    }

    public static bool operator !=(OpcUaSubscriptionStatus left, OpcUaSubscriptionStatus right) {
      return !Equals(left, right);
    }

    /// <summary>
    /// Builder class for OpcUaSubscriptionStatus
    /// </summary>
    /// <remarks>This class is using the builder pattern. Use this to create instances instead of using constructor directly. This allows for both required and optional builder properties (constructors with large argument list can be confusing)</remarks>
    public sealed class OpcUaSubscriptionStatusBuilder {
      
      private string _SubscriptionId;
      private int? _PublishingInterval;
      /// <summary>
      /// Null means the value was not provided. ItemCount 0 means a subscription with no monitored
      /// items.
      /// </summary>
      private int? _ItemCount;

      internal OpcUaSubscriptionStatusBuilder() { 
        // SetupDefaults assigns nothing.
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      /// <summary>
      /// Sets the optional SubscriptionId for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaSubscriptionStatusBuilder SubscriptionId(string value) {
        this._SubscriptionId = value;
        return this;
      }

      /// <summary>
      /// Sets the optional PublishingInterval for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaSubscriptionStatusBuilder PublishingInterval(int? value) {
        this._PublishingInterval = value;
        return this;
      }

      /// <summary>
      /// Sets the optional ItemCount for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaSubscriptionStatusBuilder ItemCount(int? value) {
        this._ItemCount = value;
        return this;
      }

      /// <summary>
      /// Builds a new <see cref="OpcUaSubscriptionStatus" />.
      /// </summary>
      /// <returns>A new <see cref="OpcUaSubscriptionStatus" />.</returns>
      public OpcUaSubscriptionStatus Build() {
        Validate();
        // Validate checks nothing, so zero or negative intervals pass through. PublishingInterval
        // and ItemCount are both int?, so swapping them would compile.
        return new OpcUaSubscriptionStatus(_SubscriptionId, _PublishingInterval, _ItemCount);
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
