using System;
using Sharpility.Extensions;


namespace IO.Swagger.config.Models {
  /// <summary>
  /// LicensingConfiguration
  /// </summary>
  public sealed class LicensingConfiguration : IEquatable<LicensingConfiguration> {
    /// <summary>
    /// Gets or sets LicenseInfo
    /// </summary>
    public UiLicenseInfo LicenseInfo { get; set; }
    /// <summary>
    /// Gets or sets HideUnlicensedComponents
    /// </summary>
    public bool? HideUnlicensedComponents { get; set; }
    /// <summary>
    /// Gets or sets ShowUnusedLicenses
    /// </summary>
    public bool? ShowUnusedLicenses { get; set; }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="LicensingConfiguration" /> class.
    /// </summary>
    [Obsolete]
    public LicensingConfiguration() { }
      /// <summary>
      /// LicenseInfo is stored by reference, and the two flags may be null, which is distinct from
      /// false.
      /// </summary>
      private LicensingConfiguration(UiLicenseInfo LicenseInfo, bool? HideUnlicensedComponents, bool? ShowUnusedLicenses) {
      this.LicenseInfo = LicenseInfo;
      this.HideUnlicensedComponents = HideUnlicensedComponents;
      this.ShowUnusedLicenses = ShowUnusedLicenses;
    }

    public static LicensingConfigurationBuilder Builder() {
      return new LicensingConfigurationBuilder();
    }

    /// <summary>
    /// Shallow copy: the new builder shares the same LicenseInfo object rather than a clone.
    /// </summary>
    public LicensingConfigurationBuilder With() {
      return LicensingConfiguration.Builder().
        LicenseInfo(LicenseInfo).
        HideUnlicensedComponents(HideUnlicensedComponents).
        ShowUnusedLicenses(ShowUnusedLicenses);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      // Sharpility builds the text from the public properties, so adding a property changes this
      // output.
      return this.PropertiesToString();
    }
    
    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      // Reference equality only: two configurations with identical settings compare unequal.
      return base.Equals(obj);
    }
    
    /// <param name="other">Instance of LicensingConfiguration to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(LicensingConfiguration other) {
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
      
      public static bool operator ==(LicensingConfiguration left, LicensingConfiguration right) {
        // Null-tolerant through static object.Equals. Both null gives true, one null gives false.
        return Equals(left, right);
      }
      
      public static bool operator !=(LicensingConfiguration left, LicensingConfiguration right) {
        return !Equals(left, right);
      }
      #endregion Operators
      
    

    /// <summary>
    /// The constructor is internal, so outside code gets a builder only from Builder() or With().
    /// </summary>
    public sealed class LicensingConfigurationBuilder {
      private UiLicenseInfo _LicenseInfo;
      private bool? _HideUnlicensedComponents;
      private bool? _ShowUnusedLicenses;
      internal LicensingConfigurationBuilder() {
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      public LicensingConfigurationBuilder LicenseInfo(UiLicenseInfo value) {
        _LicenseInfo = value;
        return this;
      }
      public LicensingConfigurationBuilder HideUnlicensedComponents(bool? value) {
        _HideUnlicensedComponents = value;
        return this;
      }
      public LicensingConfigurationBuilder ShowUnusedLicenses(bool? value) {
        _ShowUnusedLicenses = value;
        return this;
      }

      /// <summary>
      /// Validate is empty, so Build accepts a null LicenseInfo and unset flags.
      /// </summary>
      public LicensingConfiguration Build(){
        Validate();
        return new LicensingConfiguration(_LicenseInfo, _HideUnlicensedComponents, _ShowUnusedLicenses);
      }

      private void Validate() {
      }
    }
  }
}
