namespace IO.Swagger.config.Models {
  using System;
  using System.Collections.Generic;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// Model class for a user group.
  /// </summary>
  
  public sealed class SecurityGroup : System.IEquatable<SecurityGroup>
  {
      /// <summary>
      /// Gets or Sets ID
      /// </summary>
      public string ID { get; set; }
      /// <summary>
      /// Gets or Sets GroupName
      /// </summary>
      public string GroupName { get; set; }
      /// <summary>
      /// Gets or Sets Permissions
      /// </summary>
      public System.Collections.Generic.List<SecurityGroupPermission> Permissions { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="SecurityGroup" /> class.
      /// </summary>
      [Obsolete]
      public SecurityGroup() 
      {
      }
  
      /// <summary>
      /// ID, name and permission list are stored as given. The list is not copied, so callers
      /// sharing it share changes.
      /// </summary>
      private SecurityGroup(
          string ID, 
          string GroupName, 
          System.Collections.Generic.List<SecurityGroupPermission> Permissions) 
      {
          this.ID = ID;
          this.GroupName = GroupName;
          this.Permissions = Permissions;
      }
  
      
      /// <summary>
      /// Fresh builder. An unset ID builds as null, and no ID is generated here.
      /// </summary>
      public static SecurityGroupBuilder Builder() {
          return new SecurityGroupBuilder();
      }
      
      public SecurityGroupBuilder With() {
          // The copy keeps the same ID and the same Permissions list instance. Changing
          // permissions on the copy changes them here as well.
          return Builder().ID(ID).GroupName(GroupName).Permissions(Permissions);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // Property-based text including the permission list.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Reference equality, not ID equality: two objects with the same ID are unequal. Match
          // groups by comparing ID explicitly.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if SecurityGroup instances are equal
      /// </summary>
      /// <param name="other">Instance of SecurityGroup to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(SecurityGroup other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Identity hash, consistent with Equals and independent of ID.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares SecurityGroup instances for equality
      /// </summary>
      /// <param name="left">First instance of SecurityGroup to compare</param>
      /// <param name="right">Second instance of SecurityGroup to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(SecurityGroup left, SecurityGroup right) {
          // Null-safe via Object.Equals.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares SecurityGroup instances for inequality
      /// </summary>
      /// <param name="left">First instance of SecurityGroup to compare</param>
      /// <param name="right">Second instance of SecurityGroup to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(SecurityGroup left, SecurityGroup right) {
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="SecurityGroup" /> class.
      /// </summary>
      public sealed class SecurityGroupBuilder {
          private string _ID;
          private string _GroupName;
          private System.Collections.Generic.List<SecurityGroupPermission> _Permissions;
          
          internal SecurityGroupBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for ID
          /// </summary>
          public SecurityGroupBuilder ID(string value) {
              _ID = value;
              return this;
          }
  
          /// <summary>
          /// Setter for GroupName
          /// </summary>
          public SecurityGroupBuilder GroupName(string value) {
              _GroupName = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Permissions
          /// </summary>
          public SecurityGroupBuilder Permissions(System.Collections.Generic.List<SecurityGroupPermission> value) {
              _Permissions = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="SecurityGroup"/>
          /// </summary>
          public SecurityGroup Build() {
              Validate();
              return new SecurityGroup(_ID, _GroupName, _Permissions);
          }
  
          /// <summary>
          /// Nothing is checked: an empty ID, a duplicate name or a null Permissions list are all
          /// accepted.
          /// </summary>
          private void Validate() {}
      }
  }
}
