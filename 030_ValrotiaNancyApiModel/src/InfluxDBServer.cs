/*
 * Holds the setup and runtime state of one InfluxDB server process as a serializable model that
 * reports its own changes. Each property setter compares the new value with its backing field and
 * only stores it and raises PropertyChanged when the two differ. Strings are compared ordinally,
 * bool? values with Nullable.Equals, ConfigFileProperties with Object.Equals and the status enum
 * with ==. Copy builds a fresh instance and calls CopyFrom, which sends each property through
 * CopyProperty: strings, enums and primitives are reused as they are, and any other value is
 * cloned by calling its own Copy. Equality and the hash code stay those of object identity, and
 * validation reports nothing.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Linq;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Only members marked DataMember are serialized, under the names given. EmitDefaultValue =
    /// false leaves out a null reference or null bool?, and a Status equal to the enum's zero
    /// value. Json.NET also reads these attributes, so ToJson follows the same member set and
    /// names.
    /// </summary>
    [DataContract]
    public class InfluxDBServer : IEquatable<InfluxDBServer>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Leaves every backing field at its default and raises no events. Copy relies on it to get
        /// an empty target before filling it through CopyFrom.
        /// </summary>
        public InfluxDBServer() { }
        /// <summary>
        /// Every argument is optional and is stored through its property setter. An argument equal
        /// to the field's default, such as null or InfluxServerStatus.None when that is the zero
        /// value, is skipped by the setter's equality check. No handler can be attached yet, so no
        /// notifications are seen during construction.
        /// </summary>
        public InfluxDBServer(string Name = null, ConfigProperties ConfigFileProperties = null, InfluxServerStatus Status = InfluxServerStatus.None, string ConfigFilePath = null, string ConfigFileTemplatePath = null, string ConfigDir = null, string ConfigFileName = null, string ConfigFileTemplateName = null, string ConfigFileTemplateDir = null, string Arguments = null, string ExecutableName = null, string ExecutableDir = null, string ExecutableFilePath = null, string ExecutableRelativeDir = null, string WorkingDir = null, bool? IsAvailableForLocalHostConfiguration = null, bool? IsAvailableForRemoteConfiguration = null, bool? IsEnabled = null, bool? CanBrowse = null, string Url = null)
        {
            // The parameters share the properties' names, so this. is required. Without it, each
            // line would assign a parameter to itself and leave the property unset.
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

        private string _Name;
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name = "Name", EmitDefaultValue = false)]
        public string Name
        {
            get{ return _Name;}
            set
            {
                // The ordinal comparison is case-sensitive. Changing "Influx" to "influx" raises
                // PropertyChanged("Name"), but assigning "Influx" again, or null over null,
                // returns without an event.
                if (string.Equals(_Name, value, StringComparison.Ordinal))
                    return;
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        private ConfigProperties _ConfigFileProperties;
        /// <summary>
        /// Gets or Sets ConfigFileProperties
        /// </summary>
        [DataMember(Name = "ConfigFileProperties", EmitDefaultValue = false)]
        public ConfigProperties ConfigFileProperties
        {
            get{ return _ConfigFileProperties;}
            set
            {
                // The static Object.Equals treats two nulls as equal and otherwise defers to the
                // current value's Equals. Whether a distinct ConfigProperties instance with the
                // same content counts as unchanged depends on how that type defines Equals.
                if (Object.Equals(_ConfigFileProperties, value))
                    return;
                _ConfigFileProperties = value;
                OnPropertyChanged("ConfigFileProperties");
            }
        }

        private InfluxServerStatus _Status;
        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name = "Status", EmitDefaultValue = false)]
        public InfluxServerStatus Status
        {
            get{ return _Status;}
            set
            {
                // Enum values are compared by their underlying number, so assigning the current
                // status again raises no event.
                if (this._Status == value)
                    return;
                _Status = value;
                OnPropertyChanged("Status");
            }
        }

        private string _ConfigFilePath;
        /// <summary>
        /// Gets or Sets ConfigFilePath
        /// </summary>
        [DataMember(Name = "ConfigFilePath", EmitDefaultValue = false)]
        public string ConfigFilePath
        {
            get{ return _ConfigFilePath;}
            set
            {
                if (string.Equals(_ConfigFilePath, value, StringComparison.Ordinal))
                    return;
                _ConfigFilePath = value;
                OnPropertyChanged("ConfigFilePath");
            }
        }

        private string _ConfigFileTemplatePath;
        /// <summary>
        /// Gets or Sets ConfigFileTemplatePath
        /// </summary>
        [DataMember(Name = "ConfigFileTemplatePath", EmitDefaultValue = false)]
        public string ConfigFileTemplatePath
        {
            get{ return _ConfigFileTemplatePath;}
            set
            {
                if (string.Equals(_ConfigFileTemplatePath, value, StringComparison.Ordinal))
                    return;
                _ConfigFileTemplatePath = value;
                OnPropertyChanged("ConfigFileTemplatePath");
            }
        }

        private string _ConfigDir;
        /// <summary>
        /// Gets or Sets ConfigDir
        /// </summary>
        [DataMember(Name = "ConfigDir", EmitDefaultValue = false)]
        public string ConfigDir
        {
            get{ return _ConfigDir;}
            set
            {
                if (string.Equals(_ConfigDir, value, StringComparison.Ordinal))
                    return;
                _ConfigDir = value;
                OnPropertyChanged("ConfigDir");
            }
        }

        private string _ConfigFileName;
        /// <summary>
        /// Gets or Sets ConfigFileName
        /// </summary>
        [DataMember(Name = "ConfigFileName", EmitDefaultValue = false)]
        public string ConfigFileName
        {
            get{ return _ConfigFileName;}
            set
            {
                if (string.Equals(_ConfigFileName, value, StringComparison.Ordinal))
                    return;
                _ConfigFileName = value;
                OnPropertyChanged("ConfigFileName");
            }
        }

        private string _ConfigFileTemplateName;
        /// <summary>
        /// Gets or Sets ConfigFileTemplateName
        /// </summary>
        [DataMember(Name = "ConfigFileTemplateName", EmitDefaultValue = false)]
        public string ConfigFileTemplateName
        {
            get{ return _ConfigFileTemplateName;}
            set
            {
                if (string.Equals(_ConfigFileTemplateName, value, StringComparison.Ordinal))
                    return;
                _ConfigFileTemplateName = value;
                OnPropertyChanged("ConfigFileTemplateName");
            }
        }

        private string _ConfigFileTemplateDir;
        /// <summary>
        /// Gets or Sets ConfigFileTemplateDir
        /// </summary>
        [DataMember(Name = "ConfigFileTemplateDir", EmitDefaultValue = false)]
        public string ConfigFileTemplateDir
        {
            get{ return _ConfigFileTemplateDir;}
            set
            {
                if (string.Equals(_ConfigFileTemplateDir, value, StringComparison.Ordinal))
                    return;
                _ConfigFileTemplateDir = value;
                OnPropertyChanged("ConfigFileTemplateDir");
            }
        }

        private string _Arguments;
        /// <summary>
        /// Gets or Sets Arguments
        /// </summary>
        [DataMember(Name = "Arguments", EmitDefaultValue = false)]
        public string Arguments
        {
            get{ return _Arguments;}
            set
            {
                if (string.Equals(_Arguments, value, StringComparison.Ordinal))
                    return;
                _Arguments = value;
                OnPropertyChanged("Arguments");
            }
        }

        private string _ExecutableName;
        /// <summary>
        /// Gets or Sets ExecutableName
        /// </summary>
        [DataMember(Name = "ExecutableName", EmitDefaultValue = false)]
        public string ExecutableName
        {
            get{ return _ExecutableName;}
            set
            {
                if (string.Equals(_ExecutableName, value, StringComparison.Ordinal))
                    return;
                _ExecutableName = value;
                OnPropertyChanged("ExecutableName");
            }
        }

        private string _ExecutableDir;
        /// <summary>
        /// Gets or Sets ExecutableDir
        /// </summary>
        [DataMember(Name = "ExecutableDir", EmitDefaultValue = false)]
        public string ExecutableDir
        {
            get{ return _ExecutableDir;}
            set
            {
                if (string.Equals(_ExecutableDir, value, StringComparison.Ordinal))
                    return;
                _ExecutableDir = value;
                OnPropertyChanged("ExecutableDir");
            }
        }

        private string _ExecutableFilePath;
        /// <summary>
        /// Gets or Sets ExecutableFilePath
        /// </summary>
        [DataMember(Name = "ExecutableFilePath", EmitDefaultValue = false)]
        public string ExecutableFilePath
        {
            get{ return _ExecutableFilePath;}
            set
            {
                if (string.Equals(_ExecutableFilePath, value, StringComparison.Ordinal))
                    return;
                _ExecutableFilePath = value;
                OnPropertyChanged("ExecutableFilePath");
            }
        }

        private string _ExecutableRelativeDir;
        /// <summary>
        /// Gets or Sets ExecutableRelativeDir
        /// </summary>
        [DataMember(Name = "ExecutableRelativeDir", EmitDefaultValue = false)]
        public string ExecutableRelativeDir
        {
            get{ return _ExecutableRelativeDir;}
            set
            {
                if (string.Equals(_ExecutableRelativeDir, value, StringComparison.Ordinal))
                    return;
                _ExecutableRelativeDir = value;
                OnPropertyChanged("ExecutableRelativeDir");
            }
        }

        private string _WorkingDir;
        /// <summary>
        /// Gets or Sets WorkingDir
        /// </summary>
        [DataMember(Name = "WorkingDir", EmitDefaultValue = false)]
        public string WorkingDir
        {
            get{ return _WorkingDir;}
            set
            {
                if (string.Equals(_WorkingDir, value, StringComparison.Ordinal))
                    return;
                _WorkingDir = value;
                OnPropertyChanged("WorkingDir");
            }
        }

        private bool? _IsAvailableForLocalHostConfiguration;
        /// <summary>
        /// Gets or Sets IsAvailableForLocalHostConfiguration
        /// </summary>
        [DataMember(Name = "IsAvailableForLocalHostConfiguration", EmitDefaultValue = false)]
        public bool? IsAvailableForLocalHostConfiguration
        {
            get{ return _IsAvailableForLocalHostConfiguration;}
            set
            {
                // Nullable.Equals treats null and false as different values. Going from null to
                // false raises an event, while null to null or true to true does not.
                if (Nullable.Equals(_IsAvailableForLocalHostConfiguration, value))
                    return;
                _IsAvailableForLocalHostConfiguration = value;
                OnPropertyChanged("IsAvailableForLocalHostConfiguration");
            }
        }

        private bool? _IsAvailableForRemoteConfiguration;
        /// <summary>
        /// Gets or Sets IsAvailableForRemoteConfiguration
        /// </summary>
        [DataMember(Name = "IsAvailableForRemoteConfiguration", EmitDefaultValue = false)]
        public bool? IsAvailableForRemoteConfiguration
        {
            get{ return _IsAvailableForRemoteConfiguration;}
            set
            {
                if (Nullable.Equals(_IsAvailableForRemoteConfiguration, value))
                    return;
                _IsAvailableForRemoteConfiguration = value;
                OnPropertyChanged("IsAvailableForRemoteConfiguration");
            }
        }

        private bool? _IsEnabled;
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name = "IsEnabled", EmitDefaultValue = false)]
        public bool? IsEnabled
        {
            get{ return _IsEnabled;}
            set
            {
                // IsEnabled is tri-state: null, true and false are distinct and each change
                // between them is notified.
                if (Nullable.Equals(_IsEnabled, value))
                    return;
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        private bool? _CanBrowse;
        /// <summary>
        /// Gets or Sets CanBrowse
        /// </summary>
        [DataMember(Name = "CanBrowse", EmitDefaultValue = false)]
        public bool? CanBrowse
        {
            get{ return _CanBrowse;}
            set
            {
                if (Nullable.Equals(_CanBrowse, value))
                    return;
                _CanBrowse = value;
                OnPropertyChanged("CanBrowse");
            }
        }

        private string _Url;
        /// <summary>
        /// Gets or Sets Url
        /// </summary>
        [DataMember(Name = "Url", EmitDefaultValue = false)]
        public string Url
        {
            get{ return _Url;}
            set
            {
                if (string.Equals(_Url, value, StringComparison.Ordinal))
                    return;
                _Url = value;
                OnPropertyChanged("Url");
            }
        }

        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // StringBuilder.Append writes nothing for a null string or a null object. An unset
            // property therefore shows as its label followed directly by the newline.
            var sb = new StringBuilder();
            sb.Append("class InfluxDBServer {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            // ConfigFileProperties contributes whatever its own ToString returns; a null value
            // leaves the line empty after the label.
            sb.Append("  ConfigFileProperties: ").Append(ConfigFileProperties).Append("\n");
            // The enum is appended by its member name, for example "Status: None" rather than a
            // number.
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
            // A bool? with no value is boxed as null and prints nothing.
            // "IsAvailableForLocalHostConfiguration: " with no text after it means unset, which
            // differs from "False".
            sb.Append("  IsAvailableForLocalHostConfiguration: ").Append(IsAvailableForLocalHostConfiguration).Append("\n");
            sb.Append("  IsAvailableForRemoteConfiguration: ").Append(IsAvailableForRemoteConfiguration).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  CanBrowse: ").Append(CanBrowse).Append("\n");
            sb.Append("  Url: ").Append(Url).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Json.NET serializes the object with indentation. PropertyChanged is an event, not a
            // DataMember, so it never appears in the output.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for any object that is not an InfluxDBServer, and the typed
            // overload then returns false.
            return Equals(obj as InfluxDBServer);
        }

        /// <summary>
        /// Returns true if InfluxDBServer instances are equal
        /// </summary>
        /// <param name="other">Instance of InfluxDBServer to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(InfluxDBServer other)
        {
            // A null argument is never equal, which keeps x.Equals(null) false without a
            // NullReferenceException.
            if (other == null)
                return false;

            // The base class here is object, so this is reference equality. Two instances with
            // identical property values, such as an instance and the result of its Copy(), are not
            // equal.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Matches the reference-based Equals. The hash does not depend on property values, so
            // an instance keeps the same hash while its properties change.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a value safe to assign into another instance without sharing mutable objects.
        /// Value-like types are passed straight through and anything else is cloned.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            // Null references, and a bool? with no value, compare equal to null here and are
            // returned unchanged.
            if (other == null)
                return other;
            Type type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);
            // Primitives, enums and strings are returned as they are. A bool? true comes back as
            // true and a Status as the same enum value. Strings are immutable in .NET, so sharing
            // the reference is enough.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;
            // The Copy call is bound at runtime through dynamic. For ConfigFileProperties it
            // invokes that type's Copy and converts the result back to T. A type without a
            // suitable Copy method would fail here with a runtime binder exception.
            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Creates a copy of the other object
        /// </summary>
        /// <param name="other">The object to copy from</param>
        public virtual void CopyFrom(InfluxDBServer other)
        {
            // other must not be null, because its properties are read directly. Each assignment
            // goes through the setter, so handlers on this instance get one notification per
            // property whose value actually changes, in the order of these lines. Copying Name "a"
            // onto an instance already named "a" raises nothing.
            Name = CopyProperty(other.Name);
            // The target receives its own clone of the properties object rather than a shared
            // reference. A null source value stays null.
            ConfigFileProperties = CopyProperty(other.ConfigFileProperties);
            // Status is an enum, so CopyProperty returns it unchanged. The setter only notifies if
            // it differs from the current status.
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
            // Nullable flags pass through CopyProperty unchanged, including null. A target flag of
            // true copied from a null source becomes null and raises a notification.
            IsAvailableForLocalHostConfiguration = CopyProperty(other.IsAvailableForLocalHostConfiguration);
            IsAvailableForRemoteConfiguration = CopyProperty(other.IsAvailableForRemoteConfiguration);
            IsEnabled = CopyProperty(other.IsEnabled);
            CanBrowse = CopyProperty(other.CanBrowse);
            Url = CopyProperty(other.Url);
        }

        /// <summary>
        /// Creates a deep copy of this instance
        /// </summary>
        /// <returns>New instance</returns>
        public virtual InfluxDBServer Copy()
        {
            // The new instance has no PropertyChanged handlers, so the notifications raised inside
            // CopyFrom reach no one.
            var copy = new InfluxDBServer();
            copy.CopyFrom(this);
            // The result holds equal values but is a different object, so Equals against the
            // original returns false.
            return copy;
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No object-level rules are checked; this iterator yields no results, so validation
            // through IValidatableObject always passes.
            yield break;
        }

        /// <summary>
        /// Raised by OnPropertyChanged with the property's name as a plain string. Those strings
        /// must match the property names for data-bound listeners to react.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a derived class can intercept or extend notification for every property
        /// setter and for CopyFrom.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means a handler removed between the null
            // check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
