using System;
using System.Collections.Generic;

using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// User group
  /// </summary>
  public sealed class OpcUaUserGroup : IEquatable<OpcUaUserGroup> {
    
    /// <summary>
    /// Unique identification number of the user group \n0 = Adminstrator/AccessRights.NamespaceAdmin\n1 = Default user group/.....
    /// </summary>
    /// <value>Unique identification number of the user group \n0 = Adminstrator/AccessRights.NamespaceAdmin\n1 = Default user group/.....</value>
    public int? Id { get; set;}
    
    /// <summary>
    /// Name/title of the user group
    /// </summary>
    /// <value>Name/title of the user group</value>
    public string GroupName { get; set;}
    
    /// <summary>
    /// OPC UA AccessLevels \nCurrentRead = 0x1,\nCurrentWrite = 0x2,\nHistoryRead = 0x4,\nHistoryWrite = 0x8,\nSemanticChange = 0x10,\nStatusWrite = 0x20,\nTimestampWrite = 0x40\n
    /// </summary>
    /// <value>OPC UA AccessLevels \nCurrentRead = 0x1,\nCurrentWrite = 0x2,\nHistoryRead = 0x4,\nHistoryWrite = 0x8,\nSemanticChange = 0x10,\nStatusWrite = 0x20,\nTimestampWrite = 0x40\n</value>
    public int? AccessLevels { get; set;}
    
    /// <summary>
    /// Get or Set AllBrowse
    /// </summary>
    public bool? AllBrowse { get; set;}
    
    /// <summary>
    /// Get or Set AllowedDataDomains
    /// </summary>
    public List<OpcUaAllowedDataDomain> AllowedDataDomains { get; set; }
    

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaUserGroup" /> class. 
    /// </summary>
    [Obsolete("Use the Builder pattern to create new instances by calling: 'OpcUaUserGroup.Builder()'")]
    public OpcUaUserGroup() { }

    /// <summary>
    /// AccessLevels is a bit mask of the values in its doc comment: CurrentRead|CurrentWrite =
    /// 0x1|0x2 = 3, and adding HistoryRead gives 7. Nothing here masks or checks the bits.
    /// </summary>
    private OpcUaUserGroup(int? Id, string GroupName, int? AccessLevels, bool? AllBrowse, List<OpcUaAllowedDataDomain> AllowedDataDomains) {
      this.Id = Id;
      this.GroupName = GroupName;
      this.AccessLevels = AccessLevels;
      this.AllBrowse = AllBrowse;
      this.AllowedDataDomains = AllowedDataDomains;
    }

    /// <summary>
    /// Create a new instance of a builder of OpcUaUserGroup
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaUserGroup.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaUserGroup" /></returns>
    public static OpcUaUserGroupBuilder Builder() {
      return new OpcUaUserGroupBuilder();
    }

    /// <summary>
    /// Create a new instance of a builder based on this <see cref="OpcUaUserGroup"/> instance
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaUserGroup based on an existing instance.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaUserGroup"/></returns>
    public OpcUaUserGroupBuilder With() {
      // Copies every property. AllowedDataDomains stays the same list reference as in this
      // instance.
      return Builder().Id(Id).GroupName(GroupName).AccessLevels(AccessLevels).AllBrowse(AllBrowse).AllowedDataDomains(AllowedDataDomains);
    }

    public override string ToString() {
      // AccessLevels prints as a plain integer, for example 3, not as flag names.
      return this.PropertiesToString();
    }
    
    public override bool Equals(object obj) {
      // Reference identity. Two groups with the same Id are not equal.
      return base.Equals(obj);
    }
    
    public bool Equals(OpcUaUserGroup other) {
      return Equals((object) other);
    }

    /// <summary>
    /// Identity hash, matching Equals.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode();

    public static bool operator ==(OpcUaUserGroup left, OpcUaUserGroup right) {
      // True for two nulls or the same reference.
      return Equals(left, right);
    }

    public static bool operator !=(OpcUaUserGroup left, OpcUaUserGroup right) {
      return !Equals(left, right);
    }

    /// <summary>
    /// Builder class for OpcUaUserGroup
    /// </summary>
    /// <remarks>This class is using the builder pattern. Use this to create instances instead of using constructor directly. This allows for both required and optional builder properties (constructors with large argument list can be confusing)</remarks>
    public sealed class OpcUaUserGroupBuilder {
      
      /// <summary>
      /// Unset fields stay null. Uniqueness of Id across groups is not checked here.
      /// </summary>
      private int? _Id;
      private string _GroupName;
      private int? _AccessLevels;
      private bool? _AllBrowse;
      private List<OpcUaAllowedDataDomain> _AllowedDataDomains;

      internal OpcUaUserGroupBuilder() { 
        // SetupDefaults assigns nothing.
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      /// <summary>
      /// Sets the optional Id for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaUserGroupBuilder Id(int? value) {
        this._Id = value;
        return this;
      }

      /// <summary>
      /// Sets the optional GroupName for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaUserGroupBuilder GroupName(string value) {
        this._GroupName = value;
        return this;
      }

      /// <summary>
      /// Sets the optional AccessLevels for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaUserGroupBuilder AccessLevels(int? value) {
        this._AccessLevels = value;
        return this;
      }

      /// <summary>
      /// Sets the optional AllBrowse for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaUserGroupBuilder AllBrowse(bool? value) {
        this._AllBrowse = value;
        return this;
      }

      /// <summary>
      /// Sets the optional AllowedDataDomains for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaUserGroupBuilder AllowedDataDomains(List<OpcUaAllowedDataDomain> value) {
        this._AllowedDataDomains = value;
        return this;
      }

      /// <summary>
      /// Builds a new <see cref="OpcUaUserGroup" />.
      /// </summary>
      /// <returns>A new <see cref="OpcUaUserGroup" />.</returns>
      public OpcUaUserGroup Build() {
        Validate();
        // Validate checks neither Id uniqueness nor AccessLevels bits, so any values are accepted.
        return new OpcUaUserGroup(_Id, _GroupName, _AccessLevels, _AllBrowse, _AllowedDataDomains);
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
