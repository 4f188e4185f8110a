namespace IO.Swagger.config.Models {
  using System;
  using Sharpility.Extensions;
  
  
  /// <summary>
  /// Permissions for a user group
  /// </summary>
  
  public sealed class SecurityGroupPermission : System.IEquatable<SecurityGroupPermission>
  {
      /// <summary>
      /// Gets or Sets GroupID
      /// </summary>
      public string GroupID { get; set; }
      /// <summary>
      /// Gets or Sets PermName
      /// </summary>
      public string PermName { get; set; }
      /// <summary>
      /// Gets or Sets CatName
      /// </summary>
      public string CatName { get; set; }
      /// <summary>
      /// Gets or Sets PermissionID
      /// </summary>
      public string PermissionID { get; set; }
      /// <summary>
      /// Gets or Sets CategoryID
      /// </summary>
      public string CategoryID { get; set; }
      /// <summary>
      /// Gets or Sets IsSelected
      /// </summary>
      public bool? IsSelected { get; set; }
      /// <summary>
      /// Gets or Sets CombineType
      /// </summary>
      public string CombineType { get; set; }
      /// <summary>
      /// Gets or Sets DataType
      /// </summary>
      public string DataType { get; set; }
      /// <summary>
      /// Gets or Sets Value
      /// </summary>
      public string Value { get; set; }
      /// <summary>
      /// Gets or Sets Description
      /// </summary>
      public string Description { get; set; }

      /// <summary>
      /// Initializes a new instance of the <see cref="SecurityGroupPermission" /> class.
      /// </summary>
      [Obsolete]
      public SecurityGroupPermission() 
      {
      }
  
      /// <summary>
      /// All ten values are stored unchanged. Value stays a string whatever DataType says, and
      /// nothing here converts or checks it against DataType. IsSelected is nullable, so unset
      /// differs from false.
      /// </summary>
      private SecurityGroupPermission(
          string GroupID, 
          string PermName, 
          string CatName, 
          string PermissionID, 
          string CategoryID, 
          bool? IsSelected, 
          string CombineType, 
          string DataType, 
          string Value, 
          string Description) 
      {
          this.GroupID = GroupID;
          this.PermName = PermName;
          this.CatName = CatName;
          this.PermissionID = PermissionID;
          this.CategoryID = CategoryID;
          this.IsSelected = IsSelected;
          this.CombineType = CombineType;
          this.DataType = DataType;
          this.Value = Value;
          this.Description = Description;
      }
  
      
      /// <summary>
      /// Fresh builder per call, with all ten fields null and no defaults from SetupDefaults.
      /// </summary>
      public static SecurityGroupPermissionBuilder Builder() {
          return new SecurityGroupPermissionBuilder();
      }
      
      public SecurityGroupPermissionBuilder With() {
          // Copies all ten fields into a new builder. A new field must also be added here, in the
          // builder and in the constructor, or copies will lose it without any error.
          return Builder().GroupID(GroupID).PermName(PermName).CatName(CatName).PermissionID(PermissionID).CategoryID(CategoryID).IsSelected(IsSelected).CombineType(CombineType).DataType(DataType).Value(Value).Description(Description);
      }
  
          
      /// <summary>
      /// Returns the string presentation of the object
      /// </summary>
      /// <returns>String presentation of the object</returns>
      public override string ToString() {
          // The text lists all ten properties via the Sharpility extension.
          return this.PropertiesToString();
      }
      
      /// <summary>
      /// Returns true if the given object is this instance
      /// </summary>
      /// <returns>Boolean</returns>
      public override bool Equals(object obj) {
          // Reference equality: two entries with the same GroupID and PermissionID are not equal.
          // Find existing entries by comparing those IDs explicitly.
          return base.Equals(obj);
      }
  
      /// <summary>
      /// Returns true if SecurityGroupPermission instances are equal
      /// </summary>
      /// <param name="other">Instance of SecurityGroupPermission to be compared</param>
      /// <returns>Boolean</returns>
      public bool Equals(SecurityGroupPermission other) {
          return Equals((object) other);
      }
  
      /// <summary>
      /// Gets the hash code
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode() {
          // Identity hash, matching Equals. It ignores GroupID and PermissionID.
          return base.GetHashCode();
      }
  
      /// <summary>
      /// Compares SecurityGroupPermission instances for equality
      /// </summary>
      /// <param name="left">First instance of SecurityGroupPermission to compare</param>
      /// <param name="right">Second instance of SecurityGroupPermission to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator ==(SecurityGroupPermission left, SecurityGroupPermission right) {
          // Null-safe via Object.Equals.
          return Object.Equals(left, right);
      }
      
      /// <summary>
      /// Compares SecurityGroupPermission instances for inequality
      /// </summary>
      /// <param name="left">First instance of SecurityGroupPermission to compare</param>
      /// <param name="right">Second instance of SecurityGroupPermission to compare</param>
      /// <returns>Boolean</returns>
      public static bool operator !=(SecurityGroupPermission left, SecurityGroupPermission right) {
          // The exact negation of ==.
          return !Object.Equals(left, right);
      }
  
      
      
      /// <summary>
      /// The builder for the <see cref="SecurityGroupPermission" /> class.
      /// </summary>
      public sealed class SecurityGroupPermissionBuilder {
          private string _GroupID;
          private string _PermName;
          private string _CatName;
          private string _PermissionID;
          private string _CategoryID;
          private bool? _IsSelected;
          private string _CombineType;
          private string _DataType;
          private string _Value;
          private string _Description;
          
          internal SecurityGroupPermissionBuilder() {
              SetupDefaults();
          }
  
          private void SetupDefaults() {
          }
  
          
          /// <summary>
          /// Setter for GroupID
          /// </summary>
          public SecurityGroupPermissionBuilder GroupID(string value) {
              // GroupID is kept as plain text. It is not checked against the owning
              // SecurityGroup's ID, so the two can differ.
              _GroupID = value;
              return this;
          }
  
          /// <summary>
          /// Setter for PermName
          /// </summary>
          public SecurityGroupPermissionBuilder PermName(string value) {
              _PermName = value;
              return this;
          }
  
          /// <summary>
          /// Setter for CatName
          /// </summary>
          public SecurityGroupPermissionBuilder CatName(string value) {
              _CatName = value;
              return this;
          }
  
          /// <summary>
          /// Setter for PermissionID
          /// </summary>
          public SecurityGroupPermissionBuilder PermissionID(string value) {
              _PermissionID = value;
              return this;
          }
  
          /// <summary>
          /// Setter for CategoryID
          /// </summary>
          public SecurityGroupPermissionBuilder CategoryID(string value) {
              _CategoryID = value;
              return this;
          }
  
          /// <summary>
          /// Setter for IsSelected
          /// </summary>
          public SecurityGroupPermissionBuilder IsSelected(bool? value) {
              // Nullable: passing null leaves the selection state unset rather than false.
              _IsSelected = value;
              return this;
          }
  
          /// <summary>
          /// Setter for CombineType
          /// </summary>
          public SecurityGroupPermissionBuilder CombineType(string value) {
              _CombineType = value;
              return this;
          }
  
          /// <summary>
          /// Setter for DataType
          /// </summary>
          public SecurityGroupPermissionBuilder DataType(string value) {
              _DataType = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Value
          /// </summary>
          public SecurityGroupPermissionBuilder Value(string value) {
              // Stored as text whatever DataType says. Parsing is left to whoever reads it.
              _Value = value;
              return this;
          }
  
          /// <summary>
          /// Setter for Description
          /// </summary>
          public SecurityGroupPermissionBuilder Description(string value) {
              _Description = value;
              return this;
          }
  
          /// <summary>
          /// Builds the actual instance of <see cref="SecurityGroupPermission"/>
          /// </summary>
          public SecurityGroupPermission Build() {
              Validate();
              return new SecurityGroupPermission(_GroupID, _PermName, _CatName, _PermissionID, _CategoryID, _IsSelected, _CombineType, _DataType, _Value, _Description);
          }
  
          /// <summary>
          /// No validation: inconsistent DataType and Value pairs, empty IDs and null IsSelected
          /// are all accepted.
          /// </summary>
          private void Validate() {}
      }
  }
}
