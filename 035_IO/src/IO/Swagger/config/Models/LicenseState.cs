using System;
using System.Collections.Generic;
using Sharpility.Extensions;


namespace IO.Swagger.config.Models {
  /// <summary>
  /// LicenseState
  /// </summary>
  public sealed class LicenseState : IEquatable<LicenseState> {
    /// <summary>
    /// Gets or sets IsEnabled
    /// </summary>
    public bool? IsEnabled { get; set; }
    /// <summary>
    /// Gets or sets IsHidden
    /// </summary>
    public bool? IsHidden { get; set; }
    /// <summary>
    /// Gets or sets IsReadOnly
    /// </summary>
    public bool? IsReadOnly { get; set; }
    /// <summary>
    /// Gets or sets Flags
    /// </summary>
    public int? Flags { get; set; }
    /// <summary>
    /// Gets or sets LicenseCode
    /// </summary>
    public string LicenseCode { get; set; }
    /// <summary>
    /// Gets or sets Features
    /// </summary>
    public string Features { get; set; }
    /// <summary>
    /// Gets or sets Description
    /// </summary>
    public string Description { get; set; }
    /// <summary>
    /// Gets or sets Plugins
    /// </summary>
    public List<PluginInfo> Plugins { get; set; }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseState" /> class.
    /// </summary>
    [Obsolete]
    public LicenseState() { }
      /// <summary>
      /// Stores every value as given. The Plugins list is kept by reference, not copied.
      /// </summary>
      private LicenseState(bool? IsEnabled, bool? IsHidden, bool? IsReadOnly, int? Flags, string LicenseCode, string Features, string Description, List<PluginInfo> Plugins) {
      this.IsEnabled = IsEnabled;
      this.IsHidden = IsHidden;
      this.IsReadOnly = IsReadOnly;
      this.Flags = Flags;
      this.LicenseCode = LicenseCode;
      this.Features = Features;
      this.Description = Description;
      this.Plugins = Plugins;
    }

    public static LicenseStateBuilder Builder() {
      return new LicenseStateBuilder();
    }

    /// <summary>
    /// Shallow copy: the new builder shares the same Plugins list object, so editing it through
    /// either one affects both.
    /// </summary>
    public LicenseStateBuilder With() {
      return LicenseState.Builder().
        IsEnabled(IsEnabled).
        IsHidden(IsHidden).
        IsReadOnly(IsReadOnly).
        Flags(Flags).
        LicenseCode(LicenseCode).
        Features(Features).
        Description(Description).
        Plugins(Plugins);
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
      // Reference equality: equal flags, code and plugins do not make two instances equal.
      return base.Equals(obj);
    }
    
    /// <param name="other">Instance of LicenseState to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(LicenseState other) {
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
      
      public static bool operator ==(LicenseState left, LicenseState right) {
        // Static object.Equals gives true for two nulls and false when only one side is null.
        return Equals(left, right);
      }
      
      public static bool operator !=(LicenseState left, LicenseState right) {
        return !Equals(left, right);
      }
      #endregion Operators
      
    

    /// <summary>
    /// The constructor is internal, so outside code gets a builder only from Builder() or With().
    /// </summary>
    public sealed class LicenseStateBuilder {
      private bool? _IsEnabled;
      private bool? _IsHidden;
      private bool? _IsReadOnly;
      private int? _Flags;
      private string _LicenseCode;
      private string _Features;
      private string _Description;
      private List<PluginInfo> _Plugins;
      internal LicenseStateBuilder() {
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      public LicenseStateBuilder IsEnabled(bool? value) {
        _IsEnabled = value;
        return this;
      }
      public LicenseStateBuilder IsHidden(bool? value) {
        _IsHidden = value;
        return this;
      }
      public LicenseStateBuilder IsReadOnly(bool? value) {
        _IsReadOnly = value;
        return this;
      }
      /// <summary>
      /// Flags is stored as any int or null. Nothing here checks its range or bits.
      /// </summary>
      public LicenseStateBuilder Flags(int? value) {
        _Flags = value;
        return this;
      }
      public LicenseStateBuilder LicenseCode(string value) {
        _LicenseCode = value;
        return this;
      }
      public LicenseStateBuilder Features(string value) {
        _Features = value;
        return this;
      }
      public LicenseStateBuilder Description(string value) {
        _Description = value;
        return this;
      }
      public LicenseStateBuilder Plugins(List<PluginInfo> value) {
        _Plugins = value;
        return this;
      }

      /// <summary>
      /// Validate is empty, so null or empty values for every field are accepted.
      /// </summary>
      public LicenseState Build(){
        Validate();
        return new LicenseState(_IsEnabled, _IsHidden, _IsReadOnly, _Flags, _LicenseCode, _Features, _Description, _Plugins);
      }

      private void Validate() {
      }
    }
  }
}
