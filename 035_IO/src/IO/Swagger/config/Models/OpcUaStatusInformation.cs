using System;
using System.Collections.Generic;

using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Status of the OPC UA Servers
  /// </summary>
  public sealed class OpcUaStatusInformation : IEquatable<OpcUaStatusInformation> {
    
    /// <summary>
    /// Number of rejected certificates the server has received
    /// </summary>
    /// <value>Number of rejected certificates the server has received</value>
    public int? RejectedCertificateCount { get; set;}
    
    /// <summary>
    /// Number of temporary certificates the server has received
    /// </summary>
    /// <value>Number of temporary certificates the server has received</value>
    public int? TemporaryCertificateCount { get; set;}
    
    /// <summary>
    /// The status of the server as a text string
    /// </summary>
    /// <value>The status of the server as a text string</value>
    public string ServerStatus { get; set;}
    
    /// <summary>
    /// Number of client sessions
    /// </summary>
    /// <value>Number of client sessions</value>
    public int? SessionCount { get; set;}
    
    /// <summary>
    /// Number of subscriptions
    /// </summary>
    /// <value>Number of subscriptions</value>
    public int? SubscriptionCount { get; set;}
    
    /// <summary>
    /// Get or Set ClientStatusList
    /// </summary>
    public List<ClientConnectionStatus> ClientStatusList { get; set; }
    

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaStatusInformation" /> class. 
    /// </summary>
    [Obsolete("Use the Builder pattern to create new instances by calling: 'OpcUaStatusInformation.Builder()'")]
    public OpcUaStatusInformation() { }

    /// <summary>
    /// The counts are int? so "not reported" (null) is kept apart from zero. Nothing checks that
    /// they are non-negative, or that SessionCount matches the length of any list.
    /// </summary>
    private OpcUaStatusInformation(int? RejectedCertificateCount, int? TemporaryCertificateCount, string ServerStatus, int? SessionCount, int? SubscriptionCount, List<ClientConnectionStatus> ClientStatusList) {
      this.RejectedCertificateCount = RejectedCertificateCount;
      this.TemporaryCertificateCount = TemporaryCertificateCount;
      this.ServerStatus = ServerStatus;
      this.SessionCount = SessionCount;
      this.SubscriptionCount = SubscriptionCount;
      this.ClientStatusList = ClientStatusList;
    }

    /// <summary>
    /// Create a new instance of a builder of OpcUaStatusInformation
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaStatusInformation.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaStatusInformation" /></returns>
    public static OpcUaStatusInformationBuilder Builder() {
      return new OpcUaStatusInformationBuilder();
    }

    /// <summary>
    /// Create a new instance of a builder based on this <see cref="OpcUaStatusInformation"/> instance
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaStatusInformation based on an existing instance.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaStatusInformation"/></returns>
    public OpcUaStatusInformationBuilder With() {
      // Copies the counts by value. ClientStatusList is passed as the same list reference.
      return Builder().RejectedCertificateCount(RejectedCertificateCount).TemporaryCertificateCount(TemporaryCertificateCount).ServerStatus(ServerStatus).SessionCount(SessionCount).SubscriptionCount(SubscriptionCount).ClientStatusList(ClientStatusList);
    }

    public override string ToString() {
      // Sharpility output includes null counts and the client list.
      return this.PropertiesToString();
    }
    
    public override bool Equals(object obj) {
      // Reference identity, so two snapshots with equal counts are not equal.
      return base.Equals(obj);
    }
    
    public bool Equals(OpcUaStatusInformation other) {
      return Equals((object) other);
    }

    /// <summary>
    /// Identity hash, matching Equals.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode();

    public static bool operator ==(OpcUaStatusInformation left, OpcUaStatusInformation right) {
      // True for two nulls or the same object, and otherwise identity comparison.
      return Equals(left, right);
    }

    public static bool operator !=(OpcUaStatusInformation left, OpcUaStatusInformation right) {
      return !Equals(left, right);
    }

    /// <summary>
    /// Builder class for OpcUaStatusInformation
    /// </summary>
    /// <remarks>This class is using the builder pattern. Use this to create instances instead of using constructor directly. This allows for both required and optional builder properties (constructors with large argument list can be confusing)</remarks>
    public sealed class OpcUaStatusInformationBuilder {
      
      /// <summary>
      /// Unset counts stay null rather than 0, because SetupDefaults assigns nothing.
      /// </summary>
      private int? _RejectedCertificateCount;
      private int? _TemporaryCertificateCount;
      private string _ServerStatus;
      private int? _SessionCount;
      private int? _SubscriptionCount;
      private List<ClientConnectionStatus> _ClientStatusList;

      internal OpcUaStatusInformationBuilder() { 
        // SetupDefaults assigns nothing.
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      /// <summary>
      /// Sets the optional RejectedCertificateCount for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaStatusInformationBuilder RejectedCertificateCount(int? value) {
        this._RejectedCertificateCount = value;
        return this;
      }

      /// <summary>
      /// Sets the optional TemporaryCertificateCount for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaStatusInformationBuilder TemporaryCertificateCount(int? value) {
        this._TemporaryCertificateCount = value;
        return this;
      }

      /// <summary>
      /// Sets the optional ServerStatus for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaStatusInformationBuilder ServerStatus(string value) {
        this._ServerStatus = value;
        return this;
      }

      /// <summary>
      /// Sets the optional SessionCount for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaStatusInformationBuilder SessionCount(int? value) {
        this._SessionCount = value;
        return this;
      }

      /// <summary>
      /// Sets the optional SubscriptionCount for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaStatusInformationBuilder SubscriptionCount(int? value) {
        this._SubscriptionCount = value;
        return this;
      }

      /// <summary>
      /// Sets the optional ClientStatusList for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaStatusInformationBuilder ClientStatusList(List<ClientConnectionStatus> value) {
        this._ClientStatusList = value;
        return this;
      }

      /// <summary>
      /// Builds a new <see cref="OpcUaStatusInformation" />.
      /// </summary>
      /// <returns>A new <see cref="OpcUaStatusInformation" />.</returns>
      public OpcUaStatusInformation Build() {
        Validate();
        // Validate accepts anything, including negative counts. The order of the four int?
        // arguments must match the constructor, since a swap would still compile.
        return new OpcUaStatusInformation(_RejectedCertificateCount, _TemporaryCertificateCount, _ServerStatus, _SessionCount, _SubscriptionCount, _ClientStatusList);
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
