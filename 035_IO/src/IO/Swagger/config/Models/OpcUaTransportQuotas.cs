using System;

using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Transport settings for the OPC UA Servers
  /// </summary>
  public sealed class OpcUaTransportQuotas : IEquatable<OpcUaTransportQuotas> {
    
    /// <summary>
    /// Lifetime in milliseconds for the token specifying which security settings the client is using.
    /// </summary>
    /// <value>Lifetime in milliseconds for the token specifying which security settings the client is using.</value>
    public int? ChannelLifetime { get; set;}
    
    /// <summary>
    /// The maximum size of an array in a OPC UA message (number of objects or simpleTypes)
    /// </summary>
    /// <value>The maximum size of an array in a OPC UA message (number of objects or simpleTypes)</value>
    public int? MaxArrayLength { get; set;}
    
    /// <summary>
    /// The maximum size of all buffers returned by the channel
    /// </summary>
    /// <value>The maximum size of all buffers returned by the channel</value>
    public int? MaxBufferSize { get; set;}
    
    /// <summary>
    /// The maximum byte string length in a OPC UA message
    /// </summary>
    /// <value>The maximum byte string length in a OPC UA message</value>
    public int? MaxByteStringLength { get; set;}
    
    /// <summary>
    /// The maximum total size in bytes of a OPC UA message
    /// </summary>
    /// <value>The maximum total size in bytes of a OPC UA message</value>
    public int? MaxMessageSize { get; set;}
    
    /// <summary>
    /// The maximum length of a string in a OPC UA message
    /// </summary>
    /// <value>The maximum length of a string in a OPC UA message</value>
    public int? MaxStringLength { get; set;}
    
    /// <summary>
    /// Timeout in milliseconds for the server to wait for the end of a OPC UA operation
    /// </summary>
    /// <value>Timeout in milliseconds for the server to wait for the end of a OPC UA operation</value>
    public int? OperationTimeout { get; set;}
    
    /// <summary>
    /// Lifetime in milliseconds for security settings the server is using.
    /// </summary>
    /// <value>Lifetime in milliseconds for security settings the server is using.</value>
    public int? SecurityTokenLifetime { get; set;}
    

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaTransportQuotas" /> class. 
    /// </summary>
    [Obsolete("Use the Builder pattern to create new instances by calling: 'OpcUaTransportQuotas.Builder()'")]
    public OpcUaTransportQuotas() { }

    /// <summary>
    /// Time quotas are in milliseconds: 60000 ChannelLifetime is one minute. Size quotas are counts
    /// or bytes as their doc comments say. Null means not set, and no value is range-checked.
    /// </summary>
    private OpcUaTransportQuotas(int? ChannelLifetime, int? MaxArrayLength, int? MaxBufferSize, int? MaxByteStringLength, int? MaxMessageSize, int? MaxStringLength, int? OperationTimeout, int? SecurityTokenLifetime) {
      this.ChannelLifetime = ChannelLifetime;
      this.MaxArrayLength = MaxArrayLength;
      this.MaxBufferSize = MaxBufferSize;
      this.MaxByteStringLength = MaxByteStringLength;
      this.MaxMessageSize = MaxMessageSize;
      this.MaxStringLength = MaxStringLength;
      this.OperationTimeout = OperationTimeout;
      this.SecurityTokenLifetime = SecurityTokenLifetime;
    }

    /// <summary>
    /// Create a new instance of a builder of OpcUaTransportQuotas
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaTransportQuotas.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaTransportQuotas" /></returns>
    public static OpcUaTransportQuotasBuilder Builder() {
      return new OpcUaTransportQuotasBuilder();
    }

    /// <summary>
    /// Create a new instance of a builder based on this <see cref="OpcUaTransportQuotas"/> instance
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaTransportQuotas based on an existing instance.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaTransportQuotas"/></returns>
    public OpcUaTransportQuotasBuilder With() {
      // Copies all eight quotas. They are value types, so the builder shares nothing mutable with
      // this instance.
      return Builder().ChannelLifetime(ChannelLifetime).MaxArrayLength(MaxArrayLength).MaxBufferSize(MaxBufferSize).MaxByteStringLength(MaxByteStringLength).MaxMessageSize(MaxMessageSize).MaxStringLength(MaxStringLength).OperationTimeout(OperationTimeout).SecurityTokenLifetime(SecurityTokenLifetime);
    }

    public override string ToString() {
      // Prints every quota, with null ones included.
      return this.PropertiesToString();
    }
    
    public override bool Equals(object obj) {
      // Reference identity. Two quota sets with identical limits are not equal.
      return base.Equals(obj);
    }
    
    public bool Equals(OpcUaTransportQuotas other) {
      return Equals((object) other);
    }

    /// <summary>
    /// Identity hash, matching Equals.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode();

    public static bool operator ==(OpcUaTransportQuotas left, OpcUaTransportQuotas right) {
      // True for two nulls or the same object.
      return Equals(left, right);
    }

    public static bool operator !=(OpcUaTransportQuotas left, OpcUaTransportQuotas right) {
      return !Equals(left, right);
    }

    /// <summary>
    /// Builder class for OpcUaTransportQuotas
    /// </summary>
    /// <remarks>This class is using the builder pattern. Use this to create instances instead of using constructor directly. This allows for both required and optional builder properties (constructors with large argument list can be confusing)</remarks>
    public sealed class OpcUaTransportQuotasBuilder {
      
      /// <summary>
      /// All eight fields start null, so an unset quota is passed on as null rather than 0.
      /// </summary>
      private int? _ChannelLifetime;
      private int? _MaxArrayLength;
      private int? _MaxBufferSize;
      private int? _MaxByteStringLength;
      private int? _MaxMessageSize;
      private int? _MaxStringLength;
      private int? _OperationTimeout;
      private int? _SecurityTokenLifetime;

      internal OpcUaTransportQuotasBuilder() { 
        // SetupDefaults assigns nothing.
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      /// <summary>
      /// Sets the optional ChannelLifetime for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaTransportQuotasBuilder ChannelLifetime(int? value) {
        this._ChannelLifetime = value;
        return this;
      }

      /// <summary>
      /// Sets the optional MaxArrayLength for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaTransportQuotasBuilder MaxArrayLength(int? value) {
        this._MaxArrayLength = value;
        return this;
      }

      /// <summary>
      /// Sets the optional MaxBufferSize for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaTransportQuotasBuilder MaxBufferSize(int? value) {
        this._MaxBufferSize = value;
        return this;
      }

      /// <summary>
      /// Sets the optional MaxByteStringLength for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaTransportQuotasBuilder MaxByteStringLength(int? value) {
        this._MaxByteStringLength = value;
        return this;
      }

      /// <summary>
      /// Sets the optional MaxMessageSize for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaTransportQuotasBuilder MaxMessageSize(int? value) {
        this._MaxMessageSize = value;
        return this;
      }

      /// <summary>
      /// Sets the optional MaxStringLength for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaTransportQuotasBuilder MaxStringLength(int? value) {
        this._MaxStringLength = value;
        return this;
      }

      /// <summary>
      /// Sets the optional OperationTimeout for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaTransportQuotasBuilder OperationTimeout(int? value) {
        this._OperationTimeout = value;
        return this;
      }

      /// <summary>
      /// Sets the optional SecurityTokenLifetime for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaTransportQuotasBuilder SecurityTokenLifetime(int? value) {
        this._SecurityTokenLifetime = value;
        return this;
      }

      /// <summary>
      /// Builds a new <see cref="OpcUaTransportQuotas" />.
      /// </summary>
      /// <returns>A new <see cref="OpcUaTransportQuotas" />.</returns>
      public OpcUaTransportQuotas Build() {
        Validate();
        // Eight int? arguments in a row: any swap compiles silently, so keep the order identical
        // to the constructor.
        return new OpcUaTransportQuotas(_ChannelLifetime, _MaxArrayLength, _MaxBufferSize, _MaxByteStringLength, _MaxMessageSize, _MaxStringLength, _OperationTimeout, _SecurityTokenLifetime);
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
