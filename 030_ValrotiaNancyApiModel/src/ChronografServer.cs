/*
 * Holds one server entry as a serializable, change-notifying data object: names, config and
 * template file locations, executable location and arguments, a status value, availability flags
 * and a URL. Every property setter first compares the new value with the stored one and, only on a
 * real change, stores it and raises PropertyChanged through OnPropertyChanged. Copy builds a fresh
 * instance and has it pull each value from the source through CopyFrom, which uses CopyProperty to
 * keep simple values as they are and to duplicate other objects through their own Copy method.
 * Equality and hashing stay with object identity, and validation reports nothing.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;


namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// DataContract makes serialization opt-in: only members marked DataMember are written, under
    /// the Name given there. Json.NET honors these attributes as well. EmitDefaultValue=false drops
    /// members that hold their type's default, so a null string or a null bool? is left out, while
    /// a bool? set to false is still written because the default of bool? is null.
    /// </summary>
    [DataContract]
    public class ChronografServer : IEquatable<ChronografServer>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChronografServer" /> class.
        /// </summary>
        public ChronografServer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChronografServer" /> class.
        /// </summary>
        public ChronografServer(string Name = null, ConfigProperties ConfigFileProperties = null, InfluxServerStatus Status = InfluxServerStatus.None, string ConfigFilePath = null, string ConfigFileTemplatePath = null, string ConfigDir = null, string ConfigFileName = null, string ConfigFileTemplateName = null, string ConfigFileTemplateDir = null, string Arguments = null, string ExecutableName = null, string ExecutableDir = null, string ExecutableFilePath = null, string ExecutableRelativeDir = null, string WorkingDir = null, bool? IsAvailableForLocalHostConfiguration = default(bool?), bool? IsAvailableForRemoteConfiguration = default(bool?), bool? IsEnabled = default(bool?), bool? CanBrowse = default(bool?), string Url = null)
        {
            // Each argument goes through its property setter, so the change check runs, but
            // nothing can have subscribed to PropertyChanged yet, so no handler is called. All
            // parameters are optional, so new ChronografServer(Name: "a") leaves every other
            // string and flag null and Status at InfluxServerStatus.None.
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
        /// Backing field for Name, as with the other private fields below. Writing the field
        /// directly skips the change check and the notification, so code inside the class should
        /// assign through the property when listeners must hear about it.
        /// </summary>
        string name;
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get { return name; }
            set
            {
                // The comparison is ordinal and case-sensitive, so changing "Srv" to "srv" counts
                // as a change and raises the event. Assigning null over null raises nothing, but
                // null and "" are treated as different values.
                if (string.Equals(name,value,StringComparison.Ordinal)) return;
                name = value;
                OnPropertyChanged("Name");
            }
        }

        ConfigProperties configFileProperties;
        /// <summary>
        /// Gets or Sets ConfigFileProperties
        /// </summary>
        [DataMember(Name="ConfigFileProperties", EmitDefaultValue=false)]
        public ConfigProperties ConfigFileProperties
        {
            get { return configFileProperties; }
            set
            {
                // object.Equals returns true when both values are the same reference or both are
                // null, and otherwise asks the stored instance's own Equals. A different
                // ConfigProperties instance therefore raises the event unless that type's Equals
                // reports it equal.
                if (object.Equals(configFileProperties,value)) return;
                configFileProperties = value;
                OnPropertyChanged("ConfigFileProperties");
            }
        }

        InfluxServerStatus status;
        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public InfluxServerStatus Status
        {
            get { return status; }
            set
            {
                // Enum values are compared by value, so setting the current Status again raises no
                // event.
                if (status == value) return;
                status = value;
                OnPropertyChanged("Status");
            }
        }

        string configFilePath;
        /// <summary>
        /// Gets or Sets ConfigFilePath
        /// </summary>
        [DataMember(Name="ConfigFilePath", EmitDefaultValue=false)]
        public string ConfigFilePath
        {
            get { return configFilePath; }
            set
            {
                if (string.Equals(configFilePath,value,StringComparison.Ordinal)) return;
                configFilePath = value;
                OnPropertyChanged("ConfigFilePath");
            }
        }

        string configFileTemplatePath;
        /// <summary>
        /// Gets or Sets ConfigFileTemplatePath
        /// </summary>
        [DataMember(Name="ConfigFileTemplatePath", EmitDefaultValue=false)]
        public string ConfigFileTemplatePath
        {
            get { return configFileTemplatePath; }
            set
            {
                if (string.Equals(configFileTemplatePath,value,StringComparison.Ordinal)) return;
                configFileTemplatePath = value;
                OnPropertyChanged("ConfigFileTemplatePath");
            }
        }

        string configDir;
        /// <summary>
        /// Gets or Sets ConfigDir
        /// </summary>
        [DataMember(Name="ConfigDir", EmitDefaultValue=false)]
        public string ConfigDir
        {
            get { return configDir; }
            set
            {
                if (string.Equals(configDir,value,StringComparison.Ordinal)) return;
                configDir = value;
                OnPropertyChanged("ConfigDir");
            }
        }

        string configFileName;
        /// <summary>
        /// Gets or Sets ConfigFileName
        /// </summary>
        [DataMember(Name="ConfigFileName", EmitDefaultValue=false)]
        public string ConfigFileName
        {
            get { return configFileName; }
            set
            {
                if (string.Equals(configFileName,value,StringComparison.Ordinal)) return;
                configFileName = value;
                OnPropertyChanged("ConfigFileName");
            }
        }

        string configFileTemplateName;
        /// <summary>
        /// Gets or Sets ConfigFileTemplateName
        /// </summary>
        [DataMember(Name="ConfigFileTemplateName", EmitDefaultValue=false)]
        public string ConfigFileTemplateName
        {
            get { return configFileTemplateName; }
            set
            {
                if (string.Equals(configFileTemplateName,value,StringComparison.Ordinal)) return;
                configFileTemplateName = value;
                OnPropertyChanged("ConfigFileTemplateName");
            }
        }

        string configFileTemplateDir;
        /// <summary>
        /// Gets or Sets ConfigFileTemplateDir
        /// </summary>
        [DataMember(Name="ConfigFileTemplateDir", EmitDefaultValue=false)]
        public string ConfigFileTemplateDir
        {
            get { return configFileTemplateDir; }
            set
            {
                if (string.Equals(configFileTemplateDir,value,StringComparison.Ordinal)) return;
                configFileTemplateDir = value;
                OnPropertyChanged("ConfigFileTemplateDir");
            }
        }

        string arguments;
        /// <summary>
        /// Gets or Sets Arguments
        /// </summary>
        [DataMember(Name="Arguments", EmitDefaultValue=false)]
        public string Arguments
        {
            get { return arguments; }
            set
            {
                if (string.Equals(arguments,value,StringComparison.Ordinal)) return;
                arguments = value;
                OnPropertyChanged("Arguments");
            }
        }

        string executableName;
        /// <summary>
        /// Gets or Sets ExecutableName
        /// </summary>
        [DataMember(Name="ExecutableName", EmitDefaultValue=false)]
        public string ExecutableName
        {
            get { return executableName; }
            set
            {
                if (string.Equals(executableName,value,StringComparison.Ordinal)) return;
                executableName = value;
                OnPropertyChanged("ExecutableName");
            }
        }

        string executableDir;
        /// <summary>
        /// Gets or Sets ExecutableDir
        /// </summary>
        [DataMember(Name="ExecutableDir", EmitDefaultValue=false)]
        public string ExecutableDir
        {
            get { return executableDir; }
            set
            {
                if (string.Equals(executableDir,value,StringComparison.Ordinal)) return;
                executableDir = value;
                OnPropertyChanged("ExecutableDir");
            }
        }

        string executableFilePath;
        /// <summary>
        /// Gets or Sets ExecutableFilePath
        /// </summary>
        [DataMember(Name="ExecutableFilePath", EmitDefaultValue=false)]
        public string ExecutableFilePath
        {
            get { return executableFilePath; }
            set
            {
                if (string.Equals(executableFilePath,value,StringComparison.Ordinal)) return;
                executableFilePath = value;
                OnPropertyChanged("ExecutableFilePath");
            }
        }

        string executableRelativeDir;
        /// <summary>
        /// Gets or Sets ExecutableRelativeDir
        /// </summary>
        [DataMember(Name="ExecutableRelativeDir", EmitDefaultValue=false)]
        public string ExecutableRelativeDir
        {
            get { return executableRelativeDir; }
            set
            {
                if (string.Equals(executableRelativeDir,value,StringComparison.Ordinal)) return;
                executableRelativeDir = value;
                OnPropertyChanged("ExecutableRelativeDir");
            }
        }

        string workingDir;
        /// <summary>
        /// Gets or Sets WorkingDir
        /// </summary>
        [DataMember(Name="WorkingDir", EmitDefaultValue=false)]
        public string WorkingDir
        {
            get { return workingDir; }
            set
            {
                if (string.Equals(workingDir,value,StringComparison.Ordinal)) return;
                workingDir = value;
                OnPropertyChanged("WorkingDir");
            }
        }

        bool? isAvailableForLocalHostConfiguration;
        /// <summary>
        /// Gets or Sets IsAvailableForLocalHostConfiguration
        /// </summary>
        [DataMember(Name="IsAvailableForLocalHostConfiguration", EmitDefaultValue=false)]
        public bool? IsAvailableForLocalHostConfiguration
        {
            get { return isAvailableForLocalHostConfiguration; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null as different from both true
                // and false. Going from null to false therefore raises the event, and so does
                // going from false to null.
                if (Nullable.Equals(isAvailableForLocalHostConfiguration,value)) return;
                isAvailableForLocalHostConfiguration = value;
                OnPropertyChanged("IsAvailableForLocalHostConfiguration");
            }
        }

        bool? isAvailableForRemoteConfiguration;
        /// <summary>
        /// Gets or Sets IsAvailableForRemoteConfiguration
        /// </summary>
        [DataMember(Name="IsAvailableForRemoteConfiguration", EmitDefaultValue=false)]
        public bool? IsAvailableForRemoteConfiguration
        {
            get { return isAvailableForRemoteConfiguration; }
            set
            {
                if (Nullable.Equals(isAvailableForRemoteConfiguration,value)) return;
                isAvailableForRemoteConfiguration = value;
                OnPropertyChanged("IsAvailableForRemoteConfiguration");
            }
        }

        bool? isEnabled;
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (Nullable.Equals(isEnabled,value)) return;
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        bool? canBrowse;
        /// <summary>
        /// Gets or Sets CanBrowse
        /// </summary>
        [DataMember(Name="CanBrowse", EmitDefaultValue=false)]
        public bool? CanBrowse
        {
            get { return canBrowse; }
            set
            {
                if (Nullable.Equals(canBrowse,value)) return;
                canBrowse = value;
                OnPropertyChanged("CanBrowse");
            }
        }

        string url;
        /// <summary>
        /// Gets or Sets Url
        /// </summary>
        [DataMember(Name="Url", EmitDefaultValue=false)]
        public string Url
        {
            get { return url; }
            set
            {
                if (string.Equals(url,value,StringComparison.Ordinal)) return;
                url = value;
                OnPropertyChanged("Url");
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()  {
            // Builds a multi-line dump with one "  Name: value" line per property. A null string
            // or a null bool? appends nothing, which leaves the label with an empty value. A flag
            // shows as True or False, and ConfigFileProperties prints through its own ToString.
            var sb = new StringBuilder();
            sb.Append("class ChronografServer {\n");
            
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  ConfigFileProperties: ").Append(ConfigFileProperties).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  ConfigFilePath: ").Append(ConfigFilePath).Append("\n");
            sb.Append("  ConfigFileTemplatePath: ").Append(ConfigFileTemplatePath).Append("\n");
            sb.Append("  ConfigDir: ").Append(ConfigDir).Append("\n");
            sb.Append("  ConfigFileName: ").Append(ConfigFileName).Append("\n");
            sb.Append("  ConfigFileTemplateName: ").Append(ConfigFileTemplateName).Append("\n");
            sb.Append("  ConfigFileTemplateDir: ").Append(ConfigFileTemplateDir).Append("\n");
            sb.Append("  Arguments: ").Append(Arguments).Append("\n");
            sb.Append("  ExecutableName: ").Append(ExecutableName).Append("\n");
            sb.Append("  ExecutableDir: ").Append(ExecutableDir).Append("\n");
            sb.Append("  ExecutableFilePath: ").Append(ExecutableFilePath).Append("\n");
            sb.Append("  ExecutableRelativeDir: ").Append(ExecutableRelativeDir).Append("\n");
            sb.Append("  WorkingDir: ").Append(WorkingDir).Append("\n");
            sb.Append("  IsAvailableForLocalHostConfiguration: ").Append(IsAvailableForLocalHostConfiguration).Append("\n");
            sb.Append("  IsAvailableForRemoteConfiguration: ").Append(IsAvailableForRemoteConfiguration).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  CanBrowse: ").Append(CanBrowse).Append("\n");
            sb.Append("  Url: ").Append(Url).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            // Serializes with Json.NET and indentation. Because of the DataContract attributes,
            // the output uses the DataMember names and leaves out members that are at their
            // default.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            // The 'as' cast yields null for an argument of any other type, and the typed overload
            // returns false for null.
            return Equals(obj as ChronografServer);
        }

        /// <summary>
        /// Returns true if ChronografServer instances are equal
        /// </summary>
        /// <param name="other">Instance of ChronografServer to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ChronografServer other) {
            if (other == null)
                return false;

            // base is object here, so this is reference equality. Two instances with identical
            // property values are not equal, and a result of Copy is never equal to its source.
            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Identity hashing matches the identity-based Equals. An instance's hash therefore
            // does not change when its properties change, so it stays findable as a dictionary
            // key.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a value suitable for assigning to the copy. Primitives, enums and strings come
        /// back unchanged, and any other object is duplicated by calling its Copy method.
        /// </summary>
        T CopyProperty<T>(T other)
        {
            // A null reference, or a bool? with no value, is handed back as it is, so a null
            // source property stays null in the copy.
            if (other == null)
                return other;

            Type otherType = other.GetType();
            if (Nullable.GetUnderlyingType(otherType) != null)
                otherType = Nullable.GetUnderlyingType(otherType);
            // Strings are immutable and primitives and enums are values, so sharing them between
            // the source and the copy is harmless.
            if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string))
                return other;
            // The call binds at runtime, so any other property type must expose a public
            // parameterless Copy method. If it does not, the call throws a RuntimeBinderException
            // instead of failing at compile time.
            dynamic val = other;
            return val.Copy();
        }

        /// <summary>
        /// Copies every property from other through its setter, so this instance raises
        /// PropertyChanged once for each property whose value differs, in the order listed below. A
        /// null argument throws on the first read.
        /// </summary>
        public virtual void CopyFrom(ChronografServer other)
        {
            Name = CopyProperty(other.Name);
            // ConfigProperties is not primitive, enum or string, so it is duplicated through its
            // own Copy. The result therefore does not share that instance with the source.
            ConfigFileProperties = CopyProperty(other.ConfigFileProperties);
            // Status is an enum and is returned unchanged by CopyProperty.
            Status = CopyProperty(other.Status);
            ConfigFilePath = CopyProperty(other.ConfigFilePath);
            ConfigFileTemplatePath = CopyProperty(other.ConfigFileTemplatePath);
            ConfigDir = CopyProperty(other.ConfigDir);
            ConfigFileName = CopyProperty(other.ConfigFileName);
            ConfigFileTemplateName = CopyProperty(other.ConfigFileTemplateName);
            ConfigFileTemplateDir = CopyProperty(other.ConfigFileTemplateDir);
            Arguments = CopyProperty(other.Arguments);
            ExecutableName = CopyProperty(other.ExecutableName);
            ExecutableDir = CopyProperty(other.ExecutableDir);
            ExecutableFilePath = CopyProperty(other.ExecutableFilePath);
            ExecutableRelativeDir = CopyProperty(other.ExecutableRelativeDir);
            WorkingDir = CopyProperty(other.WorkingDir);
            IsAvailableForLocalHostConfiguration = CopyProperty(other.IsAvailableForLocalHostConfiguration);
            IsAvailableForRemoteConfiguration = CopyProperty(other.IsAvailableForRemoteConfiguration);
            IsEnabled = CopyProperty(other.IsEnabled);
            CanBrowse = CopyProperty(other.CanBrowse);
            Url = CopyProperty(other.Url);
        }

        /// <summary>
        /// The clone starts empty and takes its values through CopyFrom. Handlers attached to the
        /// source's PropertyChanged are not carried over, and since the new instance has none yet,
        /// filling it raises nothing. Two-way notification between copies needs fresh
        /// subscriptions.
        /// </summary>
        public virtual ChronografServer Copy()
        {
            var clone = new ChronografServer();
            clone.CopyFrom(this);
            return clone;
        }
        #region INotifyPropertyChanged
        /// <summary>
        /// Raised by OnPropertyChanged with the property's name after a setter stores a value that
        /// differs from the old one.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName) {
            // Reading the delegate into a local first means the null check and the call use the
            // same delegate, even if another thread unsubscribes in between.
            var handler = PropertyChanged;
                        if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Returns an empty sequence, so validating this object never yields an error from this
            // method.
            yield break;
        }
    }
}
