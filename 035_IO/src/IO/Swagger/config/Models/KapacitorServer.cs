/*
 * Describes one server entry with the same twenty mutable properties as InfluxDBServer, including
 * its InfluxServerStatus status type. Construction goes through the nested KapacitorServerBuilder:
 * setters fill private fields, and Build() forwards them positionally to the private constructor.
 * With() seeds a builder from an existing object so an altered copy can be made while the source
 * stays unchanged. Equals, GetHashCode, == and != all rest on object identity, and the text form
 * comes from the Sharpility PropertiesToString extension.
 */
using System;
using Sharpility.Extensions;


namespace IO.Swagger.config.Models {
  /// <summary>
  /// KapacitorServer
  /// </summary>
  public sealed class KapacitorServer : IEquatable<KapacitorServer> {
    /// <summary>
    /// Gets or sets Name
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets ConfigFileProperties
    /// </summary>
    public ConfigProperties ConfigFileProperties { get; set; }
    /// <summary>
    /// Gets or sets Status
    /// </summary>
    public InfluxServerStatus Status { get; set; }
    /// <summary>
    /// Gets or sets ConfigFilePath
    /// </summary>
    public string ConfigFilePath { get; set; }
    /// <summary>
    /// Gets or sets ConfigFileTemplatePath
    /// </summary>
    public string ConfigFileTemplatePath { get; set; }
    /// <summary>
    /// Gets or sets ConfigDir
    /// </summary>
    public string ConfigDir { get; set; }
    /// <summary>
    /// Gets or sets ConfigFileName
    /// </summary>
    public string ConfigFileName { get; set; }
    /// <summary>
    /// Gets or sets ConfigFileTemplateName
    /// </summary>
    public string ConfigFileTemplateName { get; set; }
    /// <summary>
    /// Gets or sets ConfigFileTemplateDir
    /// </summary>
    public string ConfigFileTemplateDir { get; set; }
    /// <summary>
    /// Gets or sets Arguments
    /// </summary>
    public string Arguments { get; set; }
    /// <summary>
    /// Gets or sets ExecutableName
    /// </summary>
    public string ExecutableName { get; set; }
    /// <summary>
    /// Gets or sets ExecutableDir
    /// </summary>
    public string ExecutableDir { get; set; }
    /// <summary>
    /// Gets or sets ExecutableFilePath
    /// </summary>
    public string ExecutableFilePath { get; set; }
    /// <summary>
    /// Gets or sets ExecutableRelativeDir
    /// </summary>
    public string ExecutableRelativeDir { get; set; }
    /// <summary>
    /// Gets or sets WorkingDir
    /// </summary>
    public string WorkingDir { get; set; }
    /// <summary>
    /// Gets or sets IsAvailableForLocalHostConfiguration
    /// </summary>
    public bool? IsAvailableForLocalHostConfiguration { get; set; }
    /// <summary>
    /// Gets or sets IsAvailableForRemoteConfiguration
    /// </summary>
    public bool? IsAvailableForRemoteConfiguration { get; set; }
    /// <summary>
    /// Gets or sets IsEnabled
    /// </summary>
    public bool? IsEnabled { get; set; }
    /// <summary>
    /// Gets or sets CanBrowse
    /// </summary>
    public bool? CanBrowse { get; set; }
    /// <summary>
    /// Gets or sets Url
    /// </summary>
    public string Url { get; set; }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="KapacitorServer" /> class.
    /// </summary>
    [Obsolete]
    public KapacitorServer() { }
      /// <summary>
      /// Reachable only from this class and its nested builder, since it is private. Its parameters
      /// are positional, and fourteen of them are strings. Build must therefore list its fields in
      /// this same order; a reordering compiles cleanly but stores values under the wrong
      /// properties.
      /// </summary>
      private KapacitorServer(string Name, ConfigProperties ConfigFileProperties, InfluxServerStatus Status, string ConfigFilePath, string ConfigFileTemplatePath, string ConfigDir, string ConfigFileName, string ConfigFileTemplateName, string ConfigFileTemplateDir, string Arguments, string ExecutableName, string ExecutableDir, string ExecutableFilePath, string ExecutableRelativeDir, string WorkingDir, bool? IsAvailableForLocalHostConfiguration, bool? IsAvailableForRemoteConfiguration, bool? IsEnabled, bool? CanBrowse, string Url) {
      this.Name = Name;
      this.ConfigFileProperties = ConfigFileProperties;
      this.Status = Status;
      this.ConfigFilePath = ConfigFilePath;
      this.ConfigFileTemplatePath = ConfigFileTemplatePath;
      this.ConfigDir = ConfigDir;
      this.ConfigFileName = ConfigFileName;
      this.ConfigFileTemplateName = ConfigFileTemplateName;
      this.ConfigFileTemplateDir = ConfigFileTemplateDir;
      this.Arguments = Arguments;
      this.ExecutableName = ExecutableName;
      this.ExecutableDir = ExecutableDir;
      this.ExecutableFilePath = ExecutableFilePath;
      this.ExecutableRelativeDir = ExecutableRelativeDir;
      this.WorkingDir = WorkingDir;
      this.IsAvailableForLocalHostConfiguration = IsAvailableForLocalHostConfiguration;
      this.IsAvailableForRemoteConfiguration = IsAvailableForRemoteConfiguration;
      this.IsEnabled = IsEnabled;
      this.CanBrowse = CanBrowse;
      this.Url = Url;
    }

    /// <summary>
    /// Returns a new, independent builder each time. Its string and nullable-flag fields are null
    /// until set.
    /// </summary>
    public static KapacitorServerBuilder Builder() {
      return new KapacitorServerBuilder();
    }

    /// <summary>
    /// Loads a builder with every current property value and leaves this object alone. Tracing
    /// kapacitor.With().IsEnabled(false).Build(): the builder starts with all twenty values,
    /// IsEnabled is overwritten, and Build returns a separate object. The result differs from
    /// kapacitor only in IsEnabled, and it is still != kapacitor because comparison is by
    /// reference.
    /// </summary>
    public KapacitorServerBuilder With() {
      return KapacitorServer.Builder().
        Name(Name).
        ConfigFileProperties(ConfigFileProperties).
        Status(Status).
        ConfigFilePath(ConfigFilePath).
        ConfigFileTemplatePath(ConfigFileTemplatePath).
        ConfigDir(ConfigDir).
        ConfigFileName(ConfigFileName).
        ConfigFileTemplateName(ConfigFileTemplateName).
        ConfigFileTemplateDir(ConfigFileTemplateDir).
        Arguments(Arguments).
        ExecutableName(ExecutableName).
        ExecutableDir(ExecutableDir).
        ExecutableFilePath(ExecutableFilePath).
        ExecutableRelativeDir(ExecutableRelativeDir).
        WorkingDir(WorkingDir).
        IsAvailableForLocalHostConfiguration(IsAvailableForLocalHostConfiguration).
        IsAvailableForRemoteConfiguration(IsAvailableForRemoteConfiguration).
        IsEnabled(IsEnabled).
        CanBrowse(CanBrowse).
        Url(Url);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      // Delegates the whole text to PropertiesToString from Sharpility.Extensions; no property is
      // picked or formatted here.
      return this.PropertiesToString();
    }
    
    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      // Uses object's reference comparison, so the result is true only when obj is this very
      // instance, regardless of property values.
      return base.Equals(obj);
    }
    
    /// <param name="other">Instance of KapacitorServer to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(KapacitorServer other) {
      // Casting to object routes the call to the override above. Passing other uncast would select
      // this overload again and recurse without end.
      return this.Equals((object) other);
    }
    
    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      // Returns object's identity hash, which matches the identity-based Equals. A property change
      // after insertion does not move an instance within a hash set.
      return base.GetHashCode();
    }
      #region Operators
      
      /// <summary>
      /// The unqualified two-argument Equals here is the static object.Equals. It treats null ==
      /// null as true and one null side as false, and otherwise defers to the instance Equals, so
      /// neither operand may cause a null dereference.
      /// </summary>
      public static bool operator ==(KapacitorServer left, KapacitorServer right) {
        return Equals(left, right);
      }
      
      public static bool operator !=(KapacitorServer left, KapacitorServer right) {
        // Negates object.Equals, giving != the same null handling as ==.
        return !Equals(left, right);
      }
      #endregion Operators
      
    

    /// <summary>
    /// Collects the twenty values for one KapacitorServer. Setters return the builder itself for
    /// chaining, and a repeated setter call replaces the earlier value. Calling Build several times
    /// yields distinct objects built from whatever the fields hold at each call.
    /// </summary>
    public sealed class KapacitorServerBuilder {
      private string _Name;
      private ConfigProperties _ConfigFileProperties;
      private InfluxServerStatus _Status;
      private string _ConfigFilePath;
      private string _ConfigFileTemplatePath;
      private string _ConfigDir;
      private string _ConfigFileName;
      private string _ConfigFileTemplateName;
      private string _ConfigFileTemplateDir;
      private string _Arguments;
      private string _ExecutableName;
      private string _ExecutableDir;
      private string _ExecutableFilePath;
      private string _ExecutableRelativeDir;
      private string _WorkingDir;
      private bool? _IsAvailableForLocalHostConfiguration;
      private bool? _IsAvailableForRemoteConfiguration;
      private bool? _IsEnabled;
      private bool? _CanBrowse;
      private string _Url;
      /// <summary>
      /// Marked internal, so outside the assembly the only routes to a builder are
      /// KapacitorServer.Builder() and With().
      /// </summary>
      internal KapacitorServerBuilder() {
        SetupDefaults();
      }

      /// <summary>
      /// Sets nothing; fields begin at their type's default values.
      /// </summary>
      private void SetupDefaults() {
      }

      public KapacitorServerBuilder Name(string value) {
        _Name = value;
        return this;
      }
      public KapacitorServerBuilder ConfigFileProperties(ConfigProperties value) {
        _ConfigFileProperties = value;
        return this;
      }
      public KapacitorServerBuilder Status(InfluxServerStatus value) {
        _Status = value;
        return this;
      }
      public KapacitorServerBuilder ConfigFilePath(string value) {
        _ConfigFilePath = value;
        return this;
      }
      public KapacitorServerBuilder ConfigFileTemplatePath(string value) {
        _ConfigFileTemplatePath = value;
        return this;
      }
      public KapacitorServerBuilder ConfigDir(string value) {
        _ConfigDir = value;
        return this;
      }
      public KapacitorServerBuilder ConfigFileName(string value) {
        _ConfigFileName = value;
        return this;
      }
      public KapacitorServerBuilder ConfigFileTemplateName(string value) {
        _ConfigFileTemplateName = value;
        return this;
      }
      public KapacitorServerBuilder ConfigFileTemplateDir(string value) {
        _ConfigFileTemplateDir = value;
        return this;
      }
      public KapacitorServerBuilder Arguments(string value) {
        _Arguments = value;
        return this;
      }
      public KapacitorServerBuilder ExecutableName(string value) {
        _ExecutableName = value;
        return this;
      }
      public KapacitorServerBuilder ExecutableDir(string value) {
        _ExecutableDir = value;
        return this;
      }
      public KapacitorServerBuilder ExecutableFilePath(string value) {
        _ExecutableFilePath = value;
        return this;
      }
      public KapacitorServerBuilder ExecutableRelativeDir(string value) {
        _ExecutableRelativeDir = value;
        return this;
      }
      public KapacitorServerBuilder WorkingDir(string value) {
        _WorkingDir = value;
        return this;
      }
      public KapacitorServerBuilder IsAvailableForLocalHostConfiguration(bool? value) {
        _IsAvailableForLocalHostConfiguration = value;
        return this;
      }
      public KapacitorServerBuilder IsAvailableForRemoteConfiguration(bool? value) {
        _IsAvailableForRemoteConfiguration = value;
        return this;
      }
      public KapacitorServerBuilder IsEnabled(bool? value) {
        _IsEnabled = value;
        return this;
      }
      public KapacitorServerBuilder CanBrowse(bool? value) {
        _CanBrowse = value;
        return this;
      }
      public KapacitorServerBuilder Url(string value) {
        _Url = value;
        return this;
      }

      public KapacitorServer Build(){
        // With no checks in Validate, Build accepts every combination of values, including a
        // builder where no setter was ever called.
        Validate();
        return new KapacitorServer(_Name, _ConfigFileProperties, _Status, _ConfigFilePath, _ConfigFileTemplatePath, _ConfigDir, _ConfigFileName, _ConfigFileTemplateName, _ConfigFileTemplateDir, _Arguments, _ExecutableName, _ExecutableDir, _ExecutableFilePath, _ExecutableRelativeDir, _WorkingDir, _IsAvailableForLocalHostConfiguration, _IsAvailableForRemoteConfiguration, _IsEnabled, _CanBrowse, _Url);
      }

      /// <summary>
      /// No statements, so validation never fails and never throws.
      /// </summary>
      private void Validate() {
      }
    }
  }
}
