using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Model for server plugin object.
  /// </summary>
  public sealed class ConsoleServer : IEquatable<ConsoleServer> { 

    /// <summary>
    /// Gets or Sets Name
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or Sets ConfigFileProperties
    /// </summary>
    public ConfigProperties ConfigFileProperties { get; set; }

    /// <summary>
    /// Gets or Sets Status
    /// </summary>
    public InfluxServerStatus Status { get; set; }

    /// <summary>
    /// Root path to the ini configuration file.
    /// </summary>
    /// <value>Root path to the ini configuration file.</value>
    public string ConfigFilePath { get; set; }

    /// <summary>
    /// Ini configuration file template path.
    /// </summary>
    /// <value>Ini configuration file template path.</value>
    public string ConfigFileTemplatePath { get; set; }

    /// <summary>
    /// Root directory of the ini configuration file without the name.
    /// </summary>
    /// <value>Root directory of the ini configuration file without the name.</value>
    public string ConfigDir { get; set; }

    /// <summary>
    /// Configuration file name.
    /// </summary>
    /// <value>Configuration file name.</value>
    public string ConfigFileName { get; set; }

    /// <summary>
    /// Configuration file template name.
    /// </summary>
    /// <value>Configuration file template name.</value>
    public string ConfigFileTemplateName { get; set; }

    /// <summary>
    /// Ini configuration file template directory.
    /// </summary>
    /// <value>Ini configuration file template directory.</value>
    public string ConfigFileTemplateDir { get; set; }

    /// <summary>
    /// Arguments to pass to the executable file.
    /// </summary>
    /// <value>Arguments to pass to the executable file.</value>
    public string Arguments { get; set; }

    /// <summary>
    /// Name of the executable file inside the ExecutableFilePath.
    /// </summary>
    /// <value>Name of the executable file inside the ExecutableFilePath.</value>
    public string ExecutableName { get; set; }

    /// <summary>
    /// Root directory of the executable file without the name.
    /// </summary>
    /// <value>Root directory of the executable file without the name.</value>
    public string ExecutableDir { get; set; }

    /// <summary>
    /// Root path to the executable file.
    /// </summary>
    /// <value>Root path to the executable file.</value>
    public string ExecutableFilePath { get; set; }

    /// <summary>
    /// Executable file relative directory.
    /// </summary>
    /// <value>Executable file relative directory.</value>
    public string ExecutableRelativeDir { get; set; }

    /// <summary>
    /// Working directory of the executable file.
    /// </summary>
    /// <value>Working directory of the executable file.</value>
    public string WorkingDir { get; set; }

    /// <summary>
    /// Availability for configuring a ini file on local host
    /// </summary>
    /// <value>Availability for configuring a ini file on local host</value>
    public bool? IsAvailableForLocalHostConfiguration { get; set; }

    /// <summary>
    /// Availability for configuring a ini file on remote host
    /// </summary>
    /// <value>Availability for configuring a ini file on remote host</value>
    public bool? IsAvailableForRemoteConfiguration { get; set; }

    /// <summary>
    /// Gets or Sets IsEnabled
    /// </summary>
    public bool? IsEnabled { get; set; }

    /// <summary>
    /// Gets or Sets CanBrowse
    /// </summary>
    public bool? CanBrowse { get; set; }

    /// <summary>
    /// Gets or Sets Url
    /// </summary>
    public string Url { get; set; }


    /// <summary>
    /// Default constructor, only accessible on derived types.
    /// </summary>
    [Obsolete]
    public ConsoleServer() { }

  
    /// <summary>
    /// Initializes a new instance of the <see cref="ConsoleServer" />class.
    /// </summary>
    /// <param name="Name">Name.</param>
    /// <param name="ConfigFileProperties">ConfigFileProperties.</param>
    /// <param name="Status">Status.</param>
    /// <param name="ConfigFilePath">Root path to the ini configuration file..</param>
    /// <param name="ConfigFileTemplatePath">Ini configuration file template path..</param>
    /// <param name="ConfigDir">Root directory of the ini configuration file without the name..</param>
    /// <param name="ConfigFileName">Configuration file name..</param>
    /// <param name="ConfigFileTemplateName">Configuration file template name..</param>
    /// <param name="ConfigFileTemplateDir">Ini configuration file template directory..</param>
    /// <param name="Arguments">Arguments to pass to the executable file..</param>
    /// <param name="ExecutableName">Name of the executable file inside the ExecutableFilePath..</param>
    /// <param name="ExecutableDir">Root directory of the executable file without the name..</param>
    /// <param name="ExecutableFilePath">Root path to the executable file..</param>
    /// <param name="ExecutableRelativeDir">Executable file relative directory..</param>
    /// <param name="WorkingDir">Working directory of the executable file..</param>
    /// <param name="IsAvailableForLocalHostConfiguration">Availability for configuring a ini file on local host.</param>
    /// <param name="IsAvailableForRemoteConfiguration">Availability for configuring a ini file on remote host.</param>
    /// <param name="IsEnabled">IsEnabled.</param>
    /// <param name="CanBrowse">CanBrowse.</param>
    /// <param name="Url">Url.</param>
    ConsoleServer(
      string Name,
      ConfigProperties ConfigFileProperties,
      InfluxServerStatus Status,
      string ConfigFilePath,
      string ConfigFileTemplatePath,
      string ConfigDir,
      string ConfigFileName,
      string ConfigFileTemplateName,
      string ConfigFileTemplateDir,
      string Arguments,
      string ExecutableName,
      string ExecutableDir,
      string ExecutableFilePath,
      string ExecutableRelativeDir,
      string WorkingDir,
      bool? IsAvailableForLocalHostConfiguration,
      bool? IsAvailableForRemoteConfiguration,
      bool? IsEnabled,
      bool? CanBrowse,
      string Url
    ) {
      // The constructor is private and copies all twenty values unchanged. The path fields are
      // independent strings, and nothing here keeps ConfigFilePath consistent with ConfigDir and
      // ConfigFileName, or ExecutableFilePath with ExecutableDir and ExecutableName.
      this.Name = Name;
      // ConfigFileProperties and Status are kept by reference, so they are shared with whoever
      // supplied them.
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
    /// Returns a builder for this type.
    /// </summary>
    /// <returns>A builder.</returns>
    public static ConsoleServerBuilder Builder() {
      // Every call returns a new builder with all twenty fields null.
      return new ConsoleServerBuilder();
    }



    /// Creates a builder instance pre-populated with values from this instance. This can be used to create a modified copy of an instance.
    /// </summary>
    /// <returns>A builder.</returns>
    public ConsoleServerBuilder With() {
      // The values are copied in declaration order. ConfigFileProperties and Status are passed by
      // reference, so the copy shares those objects with this instance, and changing either object
      // affects both.
      return ConsoleServer.Builder()
        .Name(Name)
        .ConfigFileProperties(ConfigFileProperties)
        .Status(Status)
        .ConfigFilePath(ConfigFilePath)
        .ConfigFileTemplatePath(ConfigFileTemplatePath)
        .ConfigDir(ConfigDir)
        .ConfigFileName(ConfigFileName)
        .ConfigFileTemplateName(ConfigFileTemplateName)
        .ConfigFileTemplateDir(ConfigFileTemplateDir)
        .Arguments(Arguments)
        .ExecutableName(ExecutableName)
        .ExecutableDir(ExecutableDir)
        .ExecutableFilePath(ExecutableFilePath)
        .ExecutableRelativeDir(ExecutableRelativeDir)
        .WorkingDir(WorkingDir)
        .IsAvailableForLocalHostConfiguration(IsAvailableForLocalHostConfiguration)
        .IsAvailableForRemoteConfiguration(IsAvailableForRemoteConfiguration)
        .IsEnabled(IsEnabled)
        .CanBrowse(CanBrowse)
        .Url(Url);
    }
    
    /// Gets the string presentation of the object.
    /// </summary>
    /// <returns>String presentation of the object.</returns>
    public override string ToString() {
      // Sharpility lists every public property, including the nested ConfigFileProperties and
      // Status.
      return Sharpility.Extensions.ObjectExtensions.PropertiesToString(this, false);
    }

    /// Checks if this object is equal to the given object.
    /// <param name="obj">The object to check with.</param>
    /// <returns>True if the given object is equal to this object.</returns>
    public override bool Equals(object obj) {
      // Equality is by reference. Two servers with the same Name and paths still compare unequal.
      return base.Equals(obj);
    }


    /// Checks if this instance is equal to the given <see cref="ConsoleServer" /> object.
    /// <param name="other">The <see cref="ConsoleServer" /> object to check with.</param>
    /// <returns>True if the given instance is equal to this instance.</returns>
    public bool Equals(ConsoleServer other) {
      // The typed overload uses the same reference rule.
      return this.Equals((object) other);
    }


    /// Gets the hash code of the object.
    /// </summary>
    /// <returns>Hash code of the object.</returns>
    public override int GetHashCode() {
      // The hash code is identity-based and stays stable when any of the path properties is
      // changed.
      return base.GetHashCode();
    }



    /// Checks if two <see cref="ConsoleServer" /> instances are equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are equal.</returns>
    public static bool operator ==(ConsoleServer left, ConsoleServer right) {
      // object.Equals handles null operands.
      return object.Equals(left, right);
    }

    /// Checks if two <see cref="ConsoleServer" /> instances are not equal.
    /// </summary>
    /// <param name="left">First instance to check.</param>
    /// <param name="right">Second instance to check.</param>
    /// <returns>True if the instances are not equal.</returns>
    public static bool operator !=(ConsoleServer left, ConsoleServer right) {
      // This is the exact negation of ==.
      return !object.Equals(left, right);
    }

    /// Builder to build <see cref="ConsoleServer" /> instances.
    /// </summary>
    public sealed class ConsoleServerBuilder {
      /// <summary>
      /// Each field mirrors one ConsoleServer property. A new property needs a field here, a
      /// builder method, an entry in Build, and an entry in ConsoleServer.With, or its value is
      /// lost when copying.
      /// </summary>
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



      internal ConsoleServerBuilder() {
        // SetupDefaults sets nothing, so every flag stays null rather than false unless it is set.
        this.SetupDefaults();
      }



      /// <summary>
      /// Setup defaults if there are any. 
      /// </summary>
      private void SetupDefaults() {
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.Name" />.
      /// </summary>
      /// <param name="value"> Name</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder Name(string value) {
        _Name = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ConfigFileProperties" />.
      /// </summary>
      /// <param name="value"> ConfigFileProperties</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ConfigFileProperties(ConfigProperties value) {
        _ConfigFileProperties = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.Status" />.
      /// </summary>
      /// <param name="value"> Status</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder Status(InfluxServerStatus value) {
        _Status = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ConfigFilePath" />.
      /// </summary>
      /// <param name="value"> Root path to the ini configuration file.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ConfigFilePath(string value) {
        _ConfigFilePath = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ConfigFileTemplatePath" />.
      /// </summary>
      /// <param name="value"> Ini configuration file template path.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ConfigFileTemplatePath(string value) {
        _ConfigFileTemplatePath = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ConfigDir" />.
      /// </summary>
      /// <param name="value"> Root directory of the ini configuration file without the name.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ConfigDir(string value) {
        _ConfigDir = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ConfigFileName" />.
      /// </summary>
      /// <param name="value"> Configuration file name.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ConfigFileName(string value) {
        _ConfigFileName = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ConfigFileTemplateName" />.
      /// </summary>
      /// <param name="value"> Configuration file template name.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ConfigFileTemplateName(string value) {
        _ConfigFileTemplateName = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ConfigFileTemplateDir" />.
      /// </summary>
      /// <param name="value"> Ini configuration file template directory.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ConfigFileTemplateDir(string value) {
        _ConfigFileTemplateDir = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.Arguments" />.
      /// </summary>
      /// <param name="value"> Arguments to pass to the executable file.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder Arguments(string value) {
        _Arguments = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ExecutableName" />.
      /// </summary>
      /// <param name="value"> Name of the executable file inside the ExecutableFilePath.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ExecutableName(string value) {
        _ExecutableName = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ExecutableDir" />.
      /// </summary>
      /// <param name="value"> Root directory of the executable file without the name.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ExecutableDir(string value) {
        _ExecutableDir = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ExecutableFilePath" />.
      /// </summary>
      /// <param name="value"> Root path to the executable file.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ExecutableFilePath(string value) {
        _ExecutableFilePath = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.ExecutableRelativeDir" />.
      /// </summary>
      /// <param name="value"> Executable file relative directory.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder ExecutableRelativeDir(string value) {
        _ExecutableRelativeDir = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.WorkingDir" />.
      /// </summary>
      /// <param name="value"> Working directory of the executable file.</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder WorkingDir(string value) {
        _WorkingDir = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.IsAvailableForLocalHostConfiguration" />.
      /// </summary>
      /// <param name="value"> Availability for configuring a ini file on local host</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder IsAvailableForLocalHostConfiguration(bool? value) {
        _IsAvailableForLocalHostConfiguration = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.IsAvailableForRemoteConfiguration" />.
      /// </summary>
      /// <param name="value"> Availability for configuring a ini file on remote host</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder IsAvailableForRemoteConfiguration(bool? value) {
        _IsAvailableForRemoteConfiguration = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.IsEnabled" />.
      /// </summary>
      /// <param name="value"> IsEnabled</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder IsEnabled(bool? value) {
        _IsEnabled = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.CanBrowse" />.
      /// </summary>
      /// <param name="value"> CanBrowse</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder CanBrowse(bool? value) {
        _CanBrowse = value;
        return this;
      }

      /// <summary>
      /// Builder method for the parameter <see cref="ConsoleServer.Url" />.
      /// </summary>
      /// <param name="value"> Url</param>
      /// <returns>Builder</returns>
      public ConsoleServerBuilder Url(string value) {
        _Url = value;
        return this;
      }



      /// <summary>
      /// Builds a new <see cref="ConsoleServer" />.
      /// </summary>
      /// <returns>A new <see cref="ConsoleServer" />.</returns>
      public ConsoleServer Build() {
        // There is no validation, so no path, name or URL is checked for presence, format or
        // consistency.
        Validate();
        // The argument order must match the constructor's parameter order. Most of the arguments
        // are strings, so a swap would still compile but would put values into the wrong
        // properties.
        return new ConsoleServer(
          _Name,
          _ConfigFileProperties,
          _Status,
          _ConfigFilePath,
          _ConfigFileTemplatePath,
          _ConfigDir,
          _ConfigFileName,
          _ConfigFileTemplateName,
          _ConfigFileTemplateDir,
          _Arguments,
          _ExecutableName,
          _ExecutableDir,
          _ExecutableFilePath,
          _ExecutableRelativeDir,
          _WorkingDir,
          _IsAvailableForLocalHostConfiguration,
          _IsAvailableForRemoteConfiguration,
          _IsEnabled,
          _CanBrowse,
          _Url
        );
      }


      /// Validates the properties and ensures that the builder is ALWAYS in a valid state.
      /// </summary>
      /// <returns>Builder</returns>
      private void Validate() {
      }
    }
  }
}
