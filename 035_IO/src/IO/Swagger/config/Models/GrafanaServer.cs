/*
 * Describes a server entry: its name, its config file properties, a status of type
 * InfluxServerStatus, paths for the config file, its template and the executable, start arguments,
 * availability and enable flags, and a URL. Values arrive either through a deserializer using the
 * public setters or through the nested builder, whose twenty setters fill private fields that
 * Build hands, in the same order, to the private constructor. With loads a builder from an
 * instance so that a few fields can be changed before a new one is built. Equality and hashing are
 * by reference.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
  public sealed class GrafanaServer : IEquatable<GrafanaServer>
  {
    public string Name { get; set; }
    public ConfigProperties ConfigFileProperties { get; set; }
    public InfluxServerStatus Status { get; set; }
    /// <summary>
    /// Each full path and its parts (directory, file name) are stored independently. Nothing here
    /// combines ConfigDir and ConfigFileName into ConfigFilePath or keeps them in step, so changing
    /// one leaves the others as they were.
    /// </summary>
    public string ConfigFilePath { get; set; }
    public string ConfigFileTemplatePath { get; set; }
    public string ConfigDir { get; set; }
    public string ConfigFileName { get; set; }
    public string ConfigFileTemplateName { get; set; }
    public string ConfigFileTemplateDir { get; set; }
    /// <summary>
    /// This is kept as a single string, and this class does no splitting or quoting of it.
    /// </summary>
    public string Arguments { get; set; }
    public string ExecutableName { get; set; }
    public string ExecutableDir { get; set; }
    public string ExecutableFilePath { get; set; }
    public string ExecutableRelativeDir { get; set; }
    public string WorkingDir { get; set; }
    /// <summary>
    /// These are nullable flags, so null means unset and is distinct from false; the builder leaves
    /// them null unless they are set.
    /// </summary>
    public bool? IsAvailableForLocalHostConfiguration { get; set; }
    public bool? IsAvailableForRemoteConfiguration { get; set; }
    public bool? IsEnabled { get; set; }
    public bool? CanBrowse { get; set; }
    public string Url { get; set; }

    [Obsolete]
    public GrafanaServer() { } // For Json Deserializer

    /// <summary>
    /// The parameter order must match the argument order in Build exactly. Many neighbouring
    /// parameters are strings, so a swap would still compile and put values into the wrong
    /// properties.
    /// </summary>
    private GrafanaServer(string Name, ConfigProperties ConfigFileProperties, InfluxServerStatus Status, string ConfigFilePath, string ConfigFileTemplatePath, string ConfigDir, string ConfigFileName, string ConfigFileTemplateName, string ConfigFileTemplateDir, string Arguments, string ExecutableName, string ExecutableDir, string ExecutableFilePath, string ExecutableRelativeDir, string WorkingDir, bool? IsAvailableForLocalHostConfiguration, bool? IsAvailableForRemoteConfiguration, bool? IsEnabled, bool? CanBrowse, string Url)
    {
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

    public static GrafanaServerBuilder Builder()
    {
      return new GrafanaServerBuilder();
    }

    /// <summary>
    /// ConfigFileProperties and Status are passed on as the same objects, so a server built from
    /// this builder shares them with this one.
    /// </summary>
    public GrafanaServerBuilder With()
    {
      return Builder().Name(Name).ConfigFileProperties(ConfigFileProperties).Status(Status).ConfigFilePath(ConfigFilePath).ConfigFileTemplatePath(ConfigFileTemplatePath).ConfigDir(ConfigDir).ConfigFileName(ConfigFileName).ConfigFileTemplateName(ConfigFileTemplateName).ConfigFileTemplateDir(ConfigFileTemplateDir).Arguments(Arguments).ExecutableName(ExecutableName).ExecutableDir(ExecutableDir).ExecutableFilePath(ExecutableFilePath).ExecutableRelativeDir(ExecutableRelativeDir).WorkingDir(WorkingDir).IsAvailableForLocalHostConfiguration(IsAvailableForLocalHostConfiguration).IsAvailableForRemoteConfiguration(IsAvailableForRemoteConfiguration).IsEnabled(IsEnabled).CanBrowse(CanBrowse).Url(Url);
    }

    public override string ToString()
    {
      return this.PropertiesToString();
    }

    /// <summary>
    /// Two servers with identical field values are unequal unless they are the same object.
    /// </summary>
    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    public bool Equals(GrafanaServer other)
    {
      return this.Equals((object)other);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Object.Equals gives true for two nulls and false for one null before it calls Equals, so
    /// comparing with null never throws.
    /// </summary>
    public static bool operator ==(GrafanaServer left, GrafanaServer right)
    {
      return Object.Equals(left, right);
    }

    public static bool operator !=(GrafanaServer left, GrafanaServer right)
    {
      return !Object.Equals(left, right);
    }

    /// <summary>
    /// The builder starts with every field null, since SetupDefaults is empty. Each setter
    /// overwrites its field and returns the builder so that calls chain, and a later call for the
    /// same field replaces the earlier value.
    /// </summary>
    public sealed class GrafanaServerBuilder
    {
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

      internal GrafanaServerBuilder()
      {
        SetupDefaults();
      }

      private void SetupDefaults()
      {
      }

      public GrafanaServerBuilder Name(string value)
      {
        _Name = value;
        return this;
      }

      public GrafanaServerBuilder ConfigFileProperties(ConfigProperties value)
      {
        _ConfigFileProperties = value;
        return this;
      }

      /// <summary>
      /// The builder stores whatever status object is passed, including null, without reading or
      /// checking it.
      /// </summary>
      public GrafanaServerBuilder Status(InfluxServerStatus value)
      {
        _Status = value;
        return this;
      }

      public GrafanaServerBuilder ConfigFilePath(string value)
      {
        _ConfigFilePath = value;
        return this;
      }

      public GrafanaServerBuilder ConfigFileTemplatePath(string value)
      {
        _ConfigFileTemplatePath = value;
        return this;
      }

      public GrafanaServerBuilder ConfigDir(string value)
      {
        _ConfigDir = value;
        return this;
      }

      public GrafanaServerBuilder ConfigFileName(string value)
      {
        _ConfigFileName = value;
        return this;
      }

      public GrafanaServerBuilder ConfigFileTemplateName(string value)
      {
        _ConfigFileTemplateName = value;
        return this;
      }

      public GrafanaServerBuilder ConfigFileTemplateDir(string value)
      {
        _ConfigFileTemplateDir = value;
        return this;
      }

      public GrafanaServerBuilder Arguments(string value)
      {
        _Arguments = value;
        return this;
      }

      public GrafanaServerBuilder ExecutableName(string value)
      {
        _ExecutableName = value;
        return this;
      }

      public GrafanaServerBuilder ExecutableDir(string value)
      {
        _ExecutableDir = value;
        return this;
      }

      public GrafanaServerBuilder ExecutableFilePath(string value)
      {
        _ExecutableFilePath = value;
        return this;
      }

      public GrafanaServerBuilder ExecutableRelativeDir(string value)
      {
        _ExecutableRelativeDir = value;
        return this;
      }

      public GrafanaServerBuilder WorkingDir(string value)
      {
        _WorkingDir = value;
        return this;
      }

      /// <summary>
      /// The local-host and remote availability flags are set independently, so both may be true,
      /// false or null at the same time.
      /// </summary>
      public GrafanaServerBuilder IsAvailableForLocalHostConfiguration(bool? value)
      {
        _IsAvailableForLocalHostConfiguration = value;
        return this;
      }

      public GrafanaServerBuilder IsAvailableForRemoteConfiguration(bool? value)
      {
        _IsAvailableForRemoteConfiguration = value;
        return this;
      }

      public GrafanaServerBuilder IsEnabled(bool? value)
      {
        _IsEnabled = value;
        return this;
      }

      public GrafanaServerBuilder CanBrowse(bool? value)
      {
        _CanBrowse = value;
        return this;
      }

      public GrafanaServerBuilder Url(string value)
      {
        _Url = value;
        return this;
      }

      /// <summary>
      /// Build can be called more than once. Each call makes a new server from the current fields,
      /// and servers from the same builder share reference-typed values such as
      /// ConfigFileProperties.
      /// </summary>
      public GrafanaServer Build()
      {
        Validate();

        return new GrafanaServer(_Name, _ConfigFileProperties, _Status, _ConfigFilePath, _ConfigFileTemplatePath, _ConfigDir, _ConfigFileName, _ConfigFileTemplateName, _ConfigFileTemplateDir, _Arguments, _ExecutableName, _ExecutableDir, _ExecutableFilePath, _ExecutableRelativeDir, _WorkingDir, _IsAvailableForLocalHostConfiguration, _IsAvailableForRemoteConfiguration, _IsEnabled, _CanBrowse, _Url);
      }
      
      /// <summary>
      /// No checks are made, so a server may be built with no Name, Url or paths.
      /// </summary>
      private void Validate()
      {
      }
    }
  }
}
