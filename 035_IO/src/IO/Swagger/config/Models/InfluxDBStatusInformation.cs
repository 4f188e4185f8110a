using System;
using System.Collections.Generic;
using Sharpility.Extensions;


namespace IO.Swagger.config.Models {
  /// <summary>
  /// InfluxDBStatusInformation
  /// </summary>
  public sealed class InfluxDBStatusInformation : IEquatable<InfluxDBStatusInformation> {
    /// <summary>
    /// Gets or sets ClientStatusList
    /// </summary>
    public List<ClientConnectionStatus> ClientStatusList { get; set; }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="InfluxDBStatusInformation" /> class.
    /// </summary>
    [Obsolete]
    public InfluxDBStatusInformation() { }
      /// <summary>
      /// Stores the caller's list reference itself, so later changes to that list show through this
      /// instance.
      /// </summary>
      private InfluxDBStatusInformation(List<ClientConnectionStatus> ClientStatusList) {
      this.ClientStatusList = ClientStatusList;
    }

    public static InfluxDBStatusInformationBuilder Builder() {
      return new InfluxDBStatusInformationBuilder();
    }

    /// <summary>
    /// Shallow copy: the new builder holds the same list object, so adding a status to either one
    /// affects both.
    /// </summary>
    public InfluxDBStatusInformationBuilder With() {
      return InfluxDBStatusInformation.Builder().
        ClientStatusList(ClientStatusList);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      return this.PropertiesToString();
    }
    
    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      // Reference equality: two instances holding lists with equal contents still compare unequal.
      return base.Equals(obj);
    }
    
    /// <param name="other">Instance of InfluxDBStatusInformation to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(InfluxDBStatusInformation other) {
      return this.Equals((object) other);
    }
    
    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      return base.GetHashCode();
    }
      #region Operators
      
      public static bool operator ==(InfluxDBStatusInformation left, InfluxDBStatusInformation right) {
        // Null-tolerant through static object.Equals. Both null gives true, one null gives false.
        return Equals(left, right);
      }
      
      public static bool operator !=(InfluxDBStatusInformation left, InfluxDBStatusInformation right) {
        return !Equals(left, right);
      }
      #endregion Operators
      
    

    /// <summary>
    /// Builders come only from Builder() or With(), because the constructor is internal.
    /// </summary>
    public sealed class InfluxDBStatusInformationBuilder {
      private List<ClientConnectionStatus> _ClientStatusList;
      internal InfluxDBStatusInformationBuilder() {
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      public InfluxDBStatusInformationBuilder ClientStatusList(List<ClientConnectionStatus> value) {
        _ClientStatusList = value;
        return this;
      }

      /// <summary>
      /// Validate is empty, so a null or empty ClientStatusList passes straight through.
      /// </summary>
      public InfluxDBStatusInformation Build(){
        Validate();
        return new InfluxDBStatusInformation(_ClientStatusList);
      }

      private void Validate() {
      }
    }
  }
}
