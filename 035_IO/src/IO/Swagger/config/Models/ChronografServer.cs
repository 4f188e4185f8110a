/*
 * Describes one server entry: its name, a ConfigProperties object, an InfluxServerStatus object,
 * the paths of its config file, template and executable, a launch argument string, a working
 * directory, availability flags, a browse flag and a URL. Like the other models, it has public
 * setters plus a nested builder whose Build() passes 20 values in a fixed order to a private
 * constructor, and With() copies an existing instance back into a builder. Equality and hashing
 * use object identity. The path fields are plain strings that this class never combines or checks
 * against each other.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models { 
/// <summary>
/// InfluxDB configuration on a server
/// </summary>
public sealed class ChronografServer : IEquatable<ChronografServer> {

        public string Name { get; set; }

        /// <summary>
        /// ConfigFileProperties and Status are reference types held by reference, so an instance
        /// made through With().Build() shares these two objects with the original, and changes to
        /// their contents show in both.
        /// </summary>
        public ConfigProperties ConfigFileProperties { get; set; }

        public InfluxServerStatus Status { get; set; }

        /// <summary>
        /// Stored as given, not derived from ConfigDir and ConfigFileName. Changing ConfigDir alone
        /// leaves ConfigFilePath at its old value, so a caller that moves the file has to set each
        /// of these fields.
        /// </summary>
        public string ConfigFilePath { get; set; }

        /// <summary>
        /// Independent of ConfigFileTemplateName and ConfigFileTemplateDir in the same way; no
        /// field here is computed from another.
        /// </summary>
        public string ConfigFileTemplatePath { get; set; }

        public string ConfigDir { get; set; }

        public string ConfigFileName { get; set; }

        public string ConfigFileTemplateName { get; set; }

        public string ConfigFileTemplateDir { get; set; }

        /// <summary>
        /// A single string rather than a list; this class does no splitting or quoting of it.
        /// </summary>
        public string Arguments { get; set; }

        public string ExecutableName { get; set; }

        public string ExecutableDir { get; set; }

        /// <summary>
        /// Not built from ExecutableDir, ExecutableName or ExecutableRelativeDir; all four are kept
        /// separately and can disagree.
        /// </summary>
        public string ExecutableFilePath { get; set; }

        public string ExecutableRelativeDir { get; set; }

        public string WorkingDir { get; set; }

        /// <summary>
        /// This flag and IsAvailableForRemoteConfiguration are separate nullable values. True for
        /// one says nothing about the other, and null means not given.
        /// </summary>
        public bool? IsAvailableForLocalHostConfiguration { get; set; }

        public bool? IsAvailableForRemoteConfiguration { get; set; }

        public bool? IsEnabled { get; set; }

        public bool? CanBrowse { get; set; }

        /// <summary>
        /// Kept as a plain string with no parsing or format check.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Using this constructor raises an obsolete warning; the builder path avoids the warning,
        /// and the public setters still allow filling in fields afterwards.
        /// </summary>
        [Obsolete]
        public ChronografServer() { }

        /// <summary>
        /// Private, so only the nested builder reaches it; it assigns all 20 arguments to their
        /// properties unchanged.
        /// </summary>
        private ChronografServer(string Name, ConfigProperties ConfigFileProperties, InfluxServerStatus Status, string ConfigFilePath, string ConfigFileTemplatePath, string ConfigDir, string ConfigFileName, string ConfigFileTemplateName, string ConfigFileTemplateDir, string Arguments, string ExecutableName, string ExecutableDir, string ExecutableFilePath, string ExecutableRelativeDir, string WorkingDir, bool? IsAvailableForLocalHostConfiguration, bool? IsAvailableForRemoteConfiguration, bool? IsEnabled, bool? CanBrowse, string Url) {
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

        public static ChronografServerBuilder Builder() {
            return new ChronografServerBuilder();
        }

        /// <summary>
        /// Copies all 20 current values into a new builder. For example,
        /// server.With().IsEnabled(false).Build() gives a new server that is disabled and otherwise
        /// the same, while the original keeps its old flag and still shares ConfigFileProperties
        /// and Status with the copy.
        /// </summary>
        public ChronografServerBuilder With() {
            return new ChronografServerBuilder()
                .Name(this.Name)
                .ConfigFileProperties(this.ConfigFileProperties)
                .Status(this.Status)
                .ConfigFilePath(this.ConfigFilePath)
                .ConfigFileTemplatePath(this.ConfigFileTemplatePath)
                .ConfigDir(this.ConfigDir)
                .ConfigFileName(this.ConfigFileName)
                .ConfigFileTemplateName(this.ConfigFileTemplateName)
                .ConfigFileTemplateDir(this.ConfigFileTemplateDir)
                .Arguments(this.Arguments)
                .ExecutableName(this.ExecutableName)
                .ExecutableDir(this.ExecutableDir)
                .ExecutableFilePath(this.ExecutableFilePath)
                .ExecutableRelativeDir(this.ExecutableRelativeDir)
                .WorkingDir(this.WorkingDir)
                .IsAvailableForLocalHostConfiguration(this.IsAvailableForLocalHostConfiguration)
                .IsAvailableForRemoteConfiguration(this.IsAvailableForRemoteConfiguration)
                .IsEnabled(this.IsEnabled)
                .CanBrowse(this.CanBrowse)
                .Url(this.Url);
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            return this.PropertiesToString(false);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            // The base type is object, so two servers are equal only if they are the same
            // instance.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if ChronografServer instances are equal
        /// </summary>
        /// <param name="other">Instance of ChronografServer to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ChronografServer other) {
            // Goes through the object override, so both overloads always agree.
            return this.Equals((object) other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Identity hash, which stays stable when properties change and matches the reference
            // Equals.
            return base.GetHashCode();
        }

    /// <summary>
    /// Returns true if ChronografServer instances are equal
    /// </summary>
    /// <param name="left">Instance of ChronografServer to be compared</param>
    /// <param name="right">Instance of ChronografServer to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator ==(ChronografServer left, ChronografServer right) {
        // Object.Equals deals with null on either side before calling Equals, so comparing two
        // null servers gives true and comparing one null server gives false.
        return Object.Equals(left, right);
    }

    /// <summary>
    /// Returns true if ChronografServer instances are not equal
    /// </summary>
    /// <param name="left">Instance of ChronografServer to be compared</param>
    /// <param name="right">Instance of ChronografServer to be compared</param>
    /// <returns>Boolean</returns>
    public static bool operator !=(ChronografServer left, ChronografServer right) {
        return !Object.Equals(left, right);
    }

    /// <summary>
    /// Nested so it can call the private constructor; the internal constructor leaves Builder() and
    /// With() as the only entry points outside this assembly.
    /// </summary>
    public sealed class ChronografServerBuilder {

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

        internal ChronografServerBuilder() {
          SetupDefaults();
        }

        /// <summary>
        /// Empty, so all 20 fields stay null until a setter assigns them.
        /// </summary>
        private void SetupDefaults() {
        }

        /// <summary>
        /// Each setter overwrites one field and returns this, so calls chain and the last value set
        /// for a field is the one that is built.
        /// </summary>
        public ChronografServerBuilder Name(string value) {
            _Name = value;
            return this;
        }

        public ChronografServerBuilder ConfigFileProperties(ConfigProperties value) {
            _ConfigFileProperties = value;
            return this;
        }

        public ChronografServerBuilder Status(InfluxServerStatus value) {
            _Status = value;
            return this;
        }

        public ChronografServerBuilder ConfigFilePath(string value) {
            _ConfigFilePath = value;
            return this;
        }

        public ChronografServerBuilder ConfigFileTemplatePath(string value) {
            _ConfigFileTemplatePath = value;
            return this;
        }

        public ChronografServerBuilder ConfigDir(string value) {
            _ConfigDir = value;
            return this;
        }

        public ChronografServerBuilder ConfigFileName(string value) {
            _ConfigFileName = value;
            return this;
        }

        public ChronografServerBuilder ConfigFileTemplateName(string value) {
            _ConfigFileTemplateName = value;
            return this;
        }

        public ChronografServerBuilder ConfigFileTemplateDir(string value) {
            _ConfigFileTemplateDir = value;
            return this;
        }

        public ChronografServerBuilder Arguments(string value) {
            _Arguments = value;
            return this;
        }

        public ChronografServerBuilder ExecutableName(string value) {
            _ExecutableName = value;
            return this;
        }

        public ChronografServerBuilder ExecutableDir(string value) {
            _ExecutableDir = value;
            return this;
        }

        public ChronografServerBuilder ExecutableFilePath(string value) {
            _ExecutableFilePath = value;
            return this;
        }

        public ChronografServerBuilder ExecutableRelativeDir(string value) {
            _ExecutableRelativeDir = value;
            return this;
        }

        public ChronografServerBuilder WorkingDir(string value) {
            _WorkingDir = value;
            return this;
        }

        public ChronografServerBuilder IsAvailableForLocalHostConfiguration(bool? value) {
            _IsAvailableForLocalHostConfiguration = value;
            return this;
        }

        public ChronografServerBuilder IsAvailableForRemoteConfiguration(bool? value) {
            _IsAvailableForRemoteConfiguration = value;
            return this;
        }

        public ChronografServerBuilder IsEnabled(bool? value) {
            _IsEnabled = value;
            return this;
        }

        public ChronografServerBuilder CanBrowse(bool? value) {
            _CanBrowse = value;
            return this;
        }

        public ChronografServerBuilder Url(string value) {
            _Url = value;
            return this;
        }

        /// <summary>
        /// Can be called repeatedly; each call creates a separate ChronografServer from the fields
        /// as they stand at that moment.
        /// </summary>
        public ChronografServer Build() {
            Validate();
            // The arguments are positional. Twelve string parameters run in a row from
            // _ConfigFilePath to _WorkingDir, followed by four bool? parameters, so swapping two
            // of them still compiles. For example, exchanging _ConfigDir and _ConfigFileName would
            // store the directory "cfg" as the file name and "a.conf" as the directory.
            return new ChronografServer(_Name, _ConfigFileProperties, _Status, _ConfigFilePath, _ConfigFileTemplatePath, _ConfigDir, _ConfigFileName, _ConfigFileTemplateName, _ConfigFileTemplateDir, _Arguments, _ExecutableName, _ExecutableDir, _ExecutableFilePath, _ExecutableRelativeDir, _WorkingDir, _IsAvailableForLocalHostConfiguration, _IsAvailableForRemoteConfiguration, _IsEnabled, _CanBrowse, _Url);
        }

        /// <summary>
        /// The body is empty, so Build accepts any mix of values, including all nulls.
        /// </summary>
        private void Validate() {
        }
    }
 }
}
