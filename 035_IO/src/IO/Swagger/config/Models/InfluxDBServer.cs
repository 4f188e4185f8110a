/*
 * Holds the settings of one server entry as mutable public properties: a name, config and template
 * file locations, executable locations and arguments, a working directory, four nullable flags, a
 * status and a URL. Instances come from the nested builder. Builder() hands out an empty builder,
 * its chained setters store values, and Build() passes them to the private constructor. With()
 * runs the other way, loading a builder from an existing instance so a changed copy can be built.
 * Equality, hashing and both operators come down to reference identity, and ToString is handed to
 * the Sharpility PropertiesToString extension.
 */
using System;
using Sharpility.Extensions;


namespace IO.Swagger.config.Models {
  /// <summary>
  /// InfluxDBServer
  /// </summary>
  public sealed class InfluxDBServer : IEquatable<InfluxDBServer> {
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
    /// Initializes a new instance of the <see cref="InfluxDBServer" /> class.
    /// </summary>
    [Obsolete]
    public InfluxDBServer() { }
      /// <summary>
      /// Being private, this constructor can be called only from inside this class and its nested
      /// builder, which does so in Build. Fourteen of the twenty parameters are strings, so Build
      /// must pass its fields in exactly this order. Swapping two string arguments still compiles
      /// and silently puts, say, a directory into a file-path property.
      /// </summary>
      private InfluxDBServer(string Name, ConfigProperties ConfigFileProperties, InfluxServerStatus Status, string ConfigFilePath, string ConfigFileTemplatePath, string ConfigDir, string ConfigFileName, string ConfigFileTemplateName, string ConfigFileTemplateDir, string Arguments, string ExecutableName, string ExecutableDir, string ExecutableFilePath, string ExecutableRelativeDir, string WorkingDir, bool? IsAvailableForLocalHostConfiguration, bool? IsAvailableForRemoteConfiguration, bool? IsEnabled, bool? CanBrowse, string Url) {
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
    /// Each call returns a separate builder whose string and nullable-flag fields start as null.
    /// Building it straight away yields an instance with none of those properties set.
    /// </summary>
    public static InfluxDBServerBuilder Builder() {
      return new InfluxDBServerBuilder();
    }

    /// <summary>
    /// Copies all twenty current property values into a fresh builder without touching this
    /// instance. For example, server.With().Url("u").Build() gives a new object that matches server
    /// in every property except Url, while server keeps its old Url. The two still compare unequal,
    /// because equality is by reference.
    /// </summary>
    public InfluxDBServerBuilder With() {
      return InfluxDBServer.Builder().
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
      // All formatting is left to the PropertiesToString extension from Sharpility.Extensions;
      // nothing here chooses or orders the properties.
      return this.PropertiesToString();
    }
    
    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      // Delegates to object.Equals, which compares references. Two separately built instances with
      // identical property values are therefore not equal, and an instance equals only itself.
      return base.Equals(obj);
    }
    
    /// <param name="other">Instance of InfluxDBServer to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(InfluxDBServer other) {
      // The cast makes this call bind to the Equals(object) override. Without it, overload
      // resolution would pick this same method, which would call itself until the stack
      // overflowed.
      return this.Equals((object) other);
    }
    
    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      // Uses the identity hash from object, which stays consistent with the reference equality
      // above even after properties are changed through their setters.
      return base.GetHashCode();
    }
      #region Operators
      
      /// <summary>
      /// In this static context, the two-argument Equals resolves to object.Equals. That returns
      /// true when both sides are null and false when exactly one is; otherwise it calls
      /// left.Equals(right). So server == null is safe, and two distinct instances are never ==.
      /// </summary>
      public static bool operator ==(InfluxDBServer left, InfluxDBServer right) {
        return Equals(left, right);
      }
      
      /// <summary>
      /// Exact negation of ==, with the same null handling.
      /// </summary>
      public static bool operator !=(InfluxDBServer left, InfluxDBServer right) {
        return !Equals(left, right);
      }
      #endregion Operators
      
    

    /// <summary>
    /// Each setter overwrites one field and returns this same builder, so calls chain and the last
    /// value given for a field wins. A builder can be built more than once, and every Build makes a
    /// new instance from the values held at that moment.
    /// </summary>
    public sealed class InfluxDBServerBuilder {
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
      /// Being internal, this constructor cannot be called from outside the assembly; such callers
      /// obtain a builder through InfluxDBServer.Builder() or With().
      /// </summary>
      internal InfluxDBServerBuilder() {
        SetupDefaults();
      }

      /// <summary>
      /// Assigns nothing, so every field keeps its type's default until a setter runs.
      /// </summary>
      private void SetupDefaults() {
      }

      public InfluxDBServerBuilder Name(string value) {
        _Name = value;
        return this;
      }
      public InfluxDBServerBuilder ConfigFileProperties(ConfigProperties value) {
        _ConfigFileProperties = value;
        return this;
      }
      public InfluxDBServerBuilder Status(InfluxServerStatus value) {
        _Status = value;
        return this;
      }
      public InfluxDBServerBuilder ConfigFilePath(string value) {
        _ConfigFilePath = value;
        return this;
      }
      public InfluxDBServerBuilder ConfigFileTemplatePath(string value) {
        _ConfigFileTemplatePath = value;
        return this;
      }
      public InfluxDBServerBuilder ConfigDir(string value) {
        _ConfigDir = value;
        return this;
      }
      public InfluxDBServerBuilder ConfigFileName(string value) {
        _ConfigFileName = value;
        return this;
      }
      public InfluxDBServerBuilder ConfigFileTemplateName(string value) {
        _ConfigFileTemplateName = value;
        return this;
      }
      public InfluxDBServerBuilder ConfigFileTemplateDir(string value) {
        _ConfigFileTemplateDir = value;
        return this;
      }
      public InfluxDBServerBuilder Arguments(string value) {
        _Arguments = value;
        return this;
      }
      public InfluxDBServerBuilder ExecutableName(string value) {
        _ExecutableName = value;
        return this;
      }
      public InfluxDBServerBuilder ExecutableDir(string value) {
        _ExecutableDir = value;
        return this;
      }
      public InfluxDBServerBuilder ExecutableFilePath(string value) {
        _ExecutableFilePath = value;
        return this;
      }
      public InfluxDBServerBuilder ExecutableRelativeDir(string value) {
        _ExecutableRelativeDir = value;
        return this;
      }
      public InfluxDBServerBuilder WorkingDir(string value) {
        _WorkingDir = value;
        return this;
      }
      public InfluxDBServerBuilder IsAvailableForLocalHostConfiguration(bool? value) {
        _IsAvailableForLocalHostConfiguration = value;
        return this;
      }
      public InfluxDBServerBuilder IsAvailableForRemoteConfiguration(bool? value) {
        _IsAvailableForRemoteConfiguration = value;
        return this;
      }
      public InfluxDBServerBuilder IsEnabled(bool? value) {
        _IsEnabled = value;
        return this;
      }
      public InfluxDBServerBuilder CanBrowse(bool? value) {
        _CanBrowse = value;
        return this;
      }
      public InfluxDBServerBuilder Url(string value) {
        _Url = value;
        return this;
      }

      public InfluxDBServer Build(){
        // Validate has no statements, so any mix of values, including none at all, reaches the
        // constructor below.
        Validate();
        return new InfluxDBServer(_Name, _ConfigFileProperties, _Status, _ConfigFilePath, _ConfigFileTemplatePath, _ConfigDir, _ConfigFileName, _ConfigFileTemplateName, _ConfigFileTemplateDir, _Arguments, _ExecutableName, _ExecutableDir, _ExecutableFilePath, _ExecutableRelativeDir, _WorkingDir, _IsAvailableForLocalHostConfiguration, _IsAvailableForRemoteConfiguration, _IsEnabled, _CanBrowse, _Url);
      }

      /// <summary>
      /// Empty body: Build never rejects a value and nothing here throws.
      /// </summary>
      private void Validate() {
      }
    }
  }
}
