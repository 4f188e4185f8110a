namespace IO.Swagger.config.Models {
  using System;
  using System.Collections.Generic;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// Security settings. able to change security groups, users and permissions
  /// </summary>
  
  public sealed class SecurityConfiguration : System.IEquatable<SecurityConfiguration>
  {
      /// <summary>
      /// List of users
      /// </summary>
      public System.Collections.Generic.List<SecurityUser> Users { get; set; }
      /// <summary>
      /// List of groups
      /// </summary>
      public System.Collections.Generic.List<SecurityGroup> Groups { get; set; }
      /// <summary>
      /// List of available permissions
      /// </summary>
      public System.Collections.Generic.List<SecurityPermission> Permissions { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="SecurityConfiguration" /> class.
      /// </summary>
      [Obsolete]
      public SecurityConfiguration() 
      {
      }
  
      /// <summary>
      /// The three lists are stored by reference. Nothing checks that group permissions or user
      /// group memberships point at entries in these lists.
      /// </summary>
      private SecurityConfiguration(
          System.Collections.Generic.List<SecurityUser> Users, 
          System.Collections.Generic.List<SecurityGroup> Groups, 
          System.Collections.Generic.List<SecurityPermission> Permissions) 
      {
          this.Users = Users;
          this.Groups = Groups;
          this.Permissions = Permissions;
      }
  
      
      /// <summary>
      /// Fresh builder. Each list left unset builds as null, not empty.
      /// </summary>
      public static SecurityConfigurationBuilder Builder() {
          return new SecurityConfigurationBuilder();
      }
      
      public SecurityConfigurationBuilder With() {
          // The copy shares all three lists with this instance. Adding a user through the copy
          // adds it here too.
          return Builder().Users(Users).Groups(Groups).Permissions(Permissions);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // The text covers all three lists via property values.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Reference equality: two configurations with the same users, groups and permissions are
          // unequal. Detecting changes needs a field-by-field comparison.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if SecurityConfiguration instances are equal
      /// </summary>
      /// <param name="other">Instance of SecurityConfiguration to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(SecurityConfiguration other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Identity hash. Stable across edits to the lists.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares SecurityConfiguration instances for equality
      /// </summary>
      /// <param name="left">First instance of SecurityConfiguration to compare</param>
      /// <param name="right">Second instance of SecurityConfiguration to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(SecurityConfiguration left, SecurityConfiguration right) {
          // Null-safe via Object.Equals.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares SecurityConfiguration instances for inequality
      /// </summary>
      /// <param name="left">First instance of SecurityConfiguration to compare</param>
      /// <param name="right">Second instance of SecurityConfiguration to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(SecurityConfiguration left, SecurityConfiguration right) {
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="SecurityConfiguration" /> class.
      /// </summary>
      public sealed class SecurityConfigurationBuilder {
          private System.Collections.Generic.List<SecurityUser> _Users;
          private System.Collections.Generic.List<SecurityGroup> _Groups;
          private System.Collections.Generic.List<SecurityPermission> _Permissions;
          
          internal SecurityConfigurationBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for Users
          /// </summary>
          public SecurityConfigurationBuilder Users(System.Collections.Generic.List<SecurityUser> value) {
              _Users = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Groups
          /// </summary>
          public SecurityConfigurationBuilder Groups(System.Collections.Generic.List<SecurityGroup> value) {
              _Groups = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Permissions
          /// </summary>
          public SecurityConfigurationBuilder Permissions(System.Collections.Generic.List<SecurityPermission> value) {
              _Permissions = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="SecurityConfiguration"/>
          /// </summary>
          public SecurityConfiguration Build() {
              Validate();
              return new SecurityConfiguration(_Users, _Groups, _Permissions);
          }
  
          /// <summary>
          /// No cross-checks run: duplicate IDs, dangling references and null lists all pass.
          /// </summary>
          private void Validate() {}
      }
  }
}
