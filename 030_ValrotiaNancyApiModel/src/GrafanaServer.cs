/*
 * Holds the settings of one Grafana server: executable and config-file locations, launch
 * arguments, working directory, availability flags, status and URL. It is a data contract that
 * Newtonsoft.Json turns into indented JSON through ToJson. Every setter compares the new value
 * with the stored one and raises PropertyChanged only when it differs, so bound views refresh just
 * for real changes. Copy builds a fresh instance and fills it through CopyFrom, which sends each
 * value through CopyProperty: strings, the enum and the nullable flags are taken as they are,
 * while ConfigFileProperties is replaced by the result of its own Copy method. Equality and hash
 * code stay those of object, so two instances match only when they are the same reference.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Describes a Grafana server and its configuration.
    /// </summary>
    [DataContract]
    public class GrafanaServer : IEquatable<GrafanaServer>, IValidatableObject, INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GrafanaServer" /> class.
        /// </summary>
        
        
        public GrafanaServer()  
        { 
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GrafanaServer" /> class.
        /// </summary>
        /// <param name="Name">Name.</param>
        /// <param name="ConfigFileProperties">ConfigFileProperties.</param>
        /// <param name="Status">Status.</param>
        /// <param name="ConfigFilePath">ConfigFilePath.</param>
        /// <param name="ConfigFileTemplatePath">ConfigFileTemplatePath.</param>
        /// <param name="ConfigDir">ConfigDir.</param>
        /// <param name="ConfigFileName">ConfigFileName.</param>
        /// <param name="ConfigFileTemplateName">ConfigFileTemplateName.</param>
        /// <param name="ConfigFileTemplateDir">ConfigFileTemplateDir.</param>
        /// <param name="Arguments">Arguments.</param>
        /// <param name="ExecutableName">ExecutableName.</param>
        /// <param name="ExecutableDir">ExecutableDir.</param>
        /// <param name="ExecutableFilePath">ExecutableFilePath.</param>
        /// <param name="ExecutableRelativeDir">ExecutableRelativeDir.</param>
        /// <param name="WorkingDir">WorkingDir.</param>
        /// <param name="IsAvailableForLocalHostConfiguration">IsAvailableForLocalHostConfiguration.</param>
        /// <param name="IsAvailableForRemoteConfiguration">IsAvailableForRemoteConfiguration.</param>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="CanBrowse">CanBrowse.</param>
        /// <param name="Url">Url.</param>
        public GrafanaServer(string  Name = null, ConfigProperties  ConfigFileProperties = null, InfluxServerStatus  Status = InfluxServerStatus.None, string  ConfigFilePath = null, string  ConfigFileTemplatePath = null, string  ConfigDir = null, string  ConfigFileName = null, string  ConfigFileTemplateName = null, string  ConfigFileTemplateDir = null, string  Arguments = null, string  ExecutableName = null, string  ExecutableDir = null, string  ExecutableFilePath = null, string  ExecutableRelativeDir = null, string  WorkingDir = null, Boolean?  IsAvailableForLocalHostConfiguration = null, Boolean?  IsAvailableForRemoteConfiguration = null, Boolean?  IsEnabled = null, Boolean?  CanBrowse = null, string  Url = null)
        {
            // Every assignment goes through the property setter, not the backing field; no handler
            // can be attached yet, so the events raised here reach nobody. A null argument leaves
            // its field at null and raises nothing, because the setter sees no change.
            this.Name = Name;
            this.ConfigFileProperties = ConfigFileProperties;
            // Status falls back to InfluxServerStatus.None when omitted, and the setter compares
            // it with the field's default enum value.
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
            // The four flags are nullable, so null ("not given") stays distinct from false here
            // and in the JSON, where null members are left out.
            this.IsAvailableForLocalHostConfiguration = IsAvailableForLocalHostConfiguration;
            this.IsAvailableForRemoteConfiguration = IsAvailableForRemoteConfiguration;
            this.IsEnabled = IsEnabled;
            this.CanBrowse = CanBrowse;
            this.Url = Url;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get { return _Name; }
            set
            {
                // The comparison is ordinal and null-safe: "grafana" replacing "Grafana" counts as
                // a change and raises PropertyChanged, while assigning the same text, or null over
                // null, raises nothing.
                if (!string.Equals(_Name, value, StringComparison.Ordinal))
                {                    
                    _Name = value;
                    // Raised after the field is updated, so a handler reading Name already sees
                    // the new value.
                    OnPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Writing this field directly skips change notification; code inside the class assigns the
        /// property instead.
        /// </summary>
        private string _Name;

        /// <summary>
        /// Gets or Sets ConfigFileProperties
        /// </summary>
        [DataMember(Name="ConfigFileProperties", EmitDefaultValue=false)]
        public ConfigProperties ConfigFileProperties
        {
            get { return _ConfigFileProperties; }
            set
            {
                // Object.Equals first handles the same reference and nulls, then defers to the
                // ConfigProperties Equals method. Whether assigning a separate but equal-looking
                // instance raises PropertyChanged therefore depends on how that type defines
                // equality.
                if (!Object.Equals(_ConfigFileProperties, value))
                {                    
                    _ConfigFileProperties = value;
                    OnPropertyChanged("ConfigFileProperties");
                }
            }
        }
        private ConfigProperties _ConfigFileProperties;

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public InfluxServerStatus Status
        {
            get { return _Status; }
            set
            {
                // Enums compare by underlying value, so reassigning the current status raises no
                // event.
                if (_Status != value)
                {                    
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }
        private InfluxServerStatus _Status;

        /// <summary>
        /// Gets or Sets ConfigFilePath
        /// </summary>
        [DataMember(Name="ConfigFilePath", EmitDefaultValue=false)]
        public string ConfigFilePath
        {
            get { return _ConfigFilePath; }
            set
            {
                // Same ordinal rule as Name: a path differing only in letter case, such as
                // "C:\Conf" versus "c:\conf", still counts as a change.
                if (!string.Equals(_ConfigFilePath, value, StringComparison.Ordinal))
                {                    
                    _ConfigFilePath = value;
                    OnPropertyChanged("ConfigFilePath");
                }
            }
        }
        private string _ConfigFilePath;

        /// <summary>
        /// Gets or Sets ConfigFileTemplatePath
        /// </summary>
        [DataMember(Name="ConfigFileTemplatePath", EmitDefaultValue=false)]
        public string ConfigFileTemplatePath
        {
            get { return _ConfigFileTemplatePath; }
            set
            {
                if (!string.Equals(_ConfigFileTemplatePath, value, StringComparison.Ordinal))
                {                    
                    _ConfigFileTemplatePath = value;
                    OnPropertyChanged("ConfigFileTemplatePath");
                }
            }
        }
        private string _ConfigFileTemplatePath;

        /// <summary>
        /// Gets or Sets ConfigDir
        /// </summary>
        [DataMember(Name="ConfigDir", EmitDefaultValue=false)]
        public string ConfigDir
        {
            get { return _ConfigDir; }
            set
            {
                if (!string.Equals(_ConfigDir, value, StringComparison.Ordinal))
                {                    
                    _ConfigDir = value;
                    OnPropertyChanged("ConfigDir");
                }
            }
        }
        private string _ConfigDir;

        /// <summary>
        /// Gets or Sets ConfigFileName
        /// </summary>
        [DataMember(Name="ConfigFileName", EmitDefaultValue=false)]
        public string ConfigFileName
        {
            get { return _ConfigFileName; }
            set
            {
                if (!string.Equals(_ConfigFileName, value, StringComparison.Ordinal))
                {                    
                    _ConfigFileName = value;
                    OnPropertyChanged("ConfigFileName");
                }
            }
        }
        private string _ConfigFileName;

        /// <summary>
        /// Gets or Sets ConfigFileTemplateName
        /// </summary>
        [DataMember(Name="ConfigFileTemplateName", EmitDefaultValue=false)]
        public string ConfigFileTemplateName
        {
            get { return _ConfigFileTemplateName; }
            set
            {
                if (!string.Equals(_ConfigFileTemplateName, value, StringComparison.Ordinal))
                {                    
                    _ConfigFileTemplateName = value;
                    OnPropertyChanged("ConfigFileTemplateName");
                }
            }
        }
        private string _ConfigFileTemplateName;

        /// <summary>
        /// Gets or Sets ConfigFileTemplateDir
        /// </summary>
        [DataMember(Name="ConfigFileTemplateDir", EmitDefaultValue=false)]
        public string ConfigFileTemplateDir
        {
            get { return _ConfigFileTemplateDir; }
            set
            {
                if (!string.Equals(_ConfigFileTemplateDir, value, StringComparison.Ordinal))
                {                    
                    _ConfigFileTemplateDir = value;
                    OnPropertyChanged("ConfigFileTemplateDir");
                }
            }
        }
        private string _ConfigFileTemplateDir;

        /// <summary>
        /// Gets or Sets Arguments
        /// </summary>
        [DataMember(Name="Arguments", EmitDefaultValue=false)]
        public string Arguments
        {
            get { return _Arguments; }
            set
            {
                if (!string.Equals(_Arguments, value, StringComparison.Ordinal))
                {                    
                    _Arguments = value;
                    OnPropertyChanged("Arguments");
                }
            }
        }
        private string _Arguments;

        /// <summary>
        /// Gets or Sets ExecutableName
        /// </summary>
        [DataMember(Name="ExecutableName", EmitDefaultValue=false)]
        public string ExecutableName
        {
            get { return _ExecutableName; }
            set
            {
                if (!string.Equals(_ExecutableName, value, StringComparison.Ordinal))
                {                    
                    _ExecutableName = value;
                    OnPropertyChanged("ExecutableName");
                }
            }
        }
        private string _ExecutableName;

        /// <summary>
        /// Gets or Sets ExecutableDir
        /// </summary>
        [DataMember(Name="ExecutableDir", EmitDefaultValue=false)]
        public string ExecutableDir
        {
            get { return _ExecutableDir; }
            set
            {
                if (!string.Equals(_ExecutableDir, value, StringComparison.Ordinal))
                {                    
                    _ExecutableDir = value;
                    OnPropertyChanged("ExecutableDir");
                }
            }
        }
        private string _ExecutableDir;

        /// <summary>
        /// Gets or Sets ExecutableFilePath
        /// </summary>
        [DataMember(Name="ExecutableFilePath", EmitDefaultValue=false)]
        public string ExecutableFilePath
        {
            get { return _ExecutableFilePath; }
            set
            {
                if (!string.Equals(_ExecutableFilePath, value, StringComparison.Ordinal))
                {                    
                    _ExecutableFilePath = value;
                    OnPropertyChanged("ExecutableFilePath");
                }
            }
        }
        private string _ExecutableFilePath;

        /// <summary>
        /// Gets or Sets ExecutableRelativeDir
        /// </summary>
        [DataMember(Name="ExecutableRelativeDir", EmitDefaultValue=false)]
        public string ExecutableRelativeDir
        {
            get { return _ExecutableRelativeDir; }
            set
            {
                if (!string.Equals(_ExecutableRelativeDir, value, StringComparison.Ordinal))
                {                    
                    _ExecutableRelativeDir = value;
                    OnPropertyChanged("ExecutableRelativeDir");
                }
            }
        }
        private string _ExecutableRelativeDir;

        /// <summary>
        /// Gets or Sets WorkingDir
        /// </summary>
        [DataMember(Name="WorkingDir", EmitDefaultValue=false)]
        public string WorkingDir
        {
            get { return _WorkingDir; }
            set
            {
                if (!string.Equals(_WorkingDir, value, StringComparison.Ordinal))
                {                    
                    _WorkingDir = value;
                    OnPropertyChanged("WorkingDir");
                }
            }
        }
        private string _WorkingDir;

        /// <summary>
        /// Gets or Sets IsAvailableForLocalHostConfiguration
        /// </summary>
        [DataMember(Name="IsAvailableForLocalHostConfiguration", EmitDefaultValue=false)]
        public Boolean? IsAvailableForLocalHostConfiguration
        {
            get { return _IsAvailableForLocalHostConfiguration; }
            set
            {
                // Nullable.Equals treats null and false as different values, so moving from null
                // to false raises PropertyChanged.
                if (!Nullable.Equals(_IsAvailableForLocalHostConfiguration, value))
                {                    
                    _IsAvailableForLocalHostConfiguration = value;
                    OnPropertyChanged("IsAvailableForLocalHostConfiguration");
                }
            }
        }
        private Boolean? _IsAvailableForLocalHostConfiguration;

        /// <summary>
        /// Gets or Sets IsAvailableForRemoteConfiguration
        /// </summary>
        [DataMember(Name="IsAvailableForRemoteConfiguration", EmitDefaultValue=false)]
        public Boolean? IsAvailableForRemoteConfiguration
        {
            get { return _IsAvailableForRemoteConfiguration; }
            set
            {
                if (!Nullable.Equals(_IsAvailableForRemoteConfiguration, value))
                {                    
                    _IsAvailableForRemoteConfiguration = value;
                    OnPropertyChanged("IsAvailableForRemoteConfiguration");
                }
            }
        }
        private Boolean? _IsAvailableForRemoteConfiguration;

        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public Boolean? IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (!Nullable.Equals(_IsEnabled, value))
                {                    
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        private Boolean? _IsEnabled;

        /// <summary>
        /// Gets or Sets CanBrowse
        /// </summary>
        [DataMember(Name="CanBrowse", EmitDefaultValue=false)]
        public Boolean? CanBrowse
        {
            get { return _CanBrowse; }
            set
            {
                if (!Nullable.Equals(_CanBrowse, value))
                {                    
                    _CanBrowse = value;
                    OnPropertyChanged("CanBrowse");
                }
            }
        }
        private Boolean? _CanBrowse;

        /// <summary>
        /// Gets or Sets Url
        /// </summary>
        [DataMember(Name="Url", EmitDefaultValue=false)]
        public string Url
        {
            get { return _Url; }
            set
            {
                if (!string.Equals(_Url, value, StringComparison.Ordinal))
                {                    
                    _Url = value;
                    OnPropertyChanged("Url");
                }
            }
        }
        private string _Url;
        #endregion

        #region Methods

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Produces a multi-line, human-readable dump rather than JSON. A null string or null
            // flag appends nothing, giving a line such as "  Name: ", and Status prints as its
            // enum member name.
            var sb = new StringBuilder();
            sb.Append("class GrafanaServer {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            // ConfigFileProperties contributes whatever its own ToString returns.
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
        public string ToJson()
        {
            // Because the class carries DataContract, Newtonsoft.Json serializes only the
            // DataMember properties, under their given names. EmitDefaultValue=false makes it
            // leave out members holding their default value, such as null strings and null flags.
            // The PropertyChanged event is not part of the output.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast turns null, or any object that is not a GrafanaServer, into null, which
            // the typed overload rejects.
            return this.Equals(obj as GrafanaServer);
        }

        /// <summary>
        /// Returns true if GrafanaServer instances are equal
        /// </summary>
        /// <param name="other">Instance of GrafanaServer to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(GrafanaServer other)
        {
            // A null argument returns false before base.Equals is reached.
            if (other == null)
                return false;

            // The base type is object, so this is reference equality: two instances with identical
            // property values, including a Copy of this one, compare unequal.
            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Kept as the object hash so it agrees with the reference-based Equals; changing
            // property values never alters it, so an instance keeps its place as a dictionary or
            // set key.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a value to store in a second instance. Null comes back as null, and a value
        /// whose runtime type is primitive, an enum or string is returned unchanged. Anything else
        /// is duplicated by calling its Copy method through dynamic dispatch. For example, a bool?
        /// holding true boxes to a bool, which is primitive, so it is returned as is. The dynamic
        /// call binds at run time, so a type with no accessible parameterless Copy fails with a
        /// RuntimeBinderException rather than a compile error.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null) return other;
            Type propType = other.GetType();
            if (Nullable.GetUnderlyingType(propType) != null)
                propType = Nullable.GetUnderlyingType(propType);
            if (propType.IsPrimitive || propType.IsEnum || propType == typeof(String))
            {
                return other;
            }

            dynamic otherDyn = other;
            return (T)otherDyn.Copy();
        }

        /// <summary>
        /// Overwrites every property of this instance from other through the setters, in the listed
        /// order. PropertyChanged fires once for each property whose value actually differs, and
        /// this instance keeps its own subscribers. other must not be null, since the first line
        /// reads other.Name. ConfigFileProperties receives the result of its Copy method instead of
        /// other's reference.
        /// </summary>
        public virtual void CopyFrom(GrafanaServer other)
        {
            this.Name = CopyProperty(other.Name);
            this.ConfigFileProperties = CopyProperty(other.ConfigFileProperties);
            // Status is an enum, so CopyProperty hands it back unchanged.
            this.Status = CopyProperty(other.Status);
            this.ConfigFilePath = CopyProperty(other.ConfigFilePath);
            this.ConfigFileTemplatePath = CopyProperty(other.ConfigFileTemplatePath);
            this.ConfigDir = CopyProperty(other.ConfigDir);
            this.ConfigFileName = CopyProperty(other.ConfigFileName);
            this.ConfigFileTemplateName = CopyProperty(other.ConfigFileTemplateName);
            this.ConfigFileTemplateDir = CopyProperty(other.ConfigFileTemplateDir);
            this.Arguments = CopyProperty(other.Arguments);
            this.ExecutableName = CopyProperty(other.ExecutableName);
            this.ExecutableDir = CopyProperty(other.ExecutableDir);
            this.ExecutableFilePath = CopyProperty(other.ExecutableFilePath);
            this.ExecutableRelativeDir = CopyProperty(other.ExecutableRelativeDir);
            this.WorkingDir = CopyProperty(other.WorkingDir);
            this.IsAvailableForLocalHostConfiguration = CopyProperty(other.IsAvailableForLocalHostConfiguration);
            this.IsAvailableForRemoteConfiguration = CopyProperty(other.IsAvailableForRemoteConfiguration);
            this.IsEnabled = CopyProperty(other.IsEnabled);
            this.CanBrowse = CopyProperty(other.CanBrowse);
            this.Url = CopyProperty(other.Url);
        }

        /// <summary>
        /// The new instance starts with all fields null and no subscribers, so the events CopyFrom
        /// raises reach nobody. The result shares no handlers with this one, and because Equals
        /// compares references it is not equal to it.
        /// </summary>
        public virtual GrafanaServer Copy()
        {
            var copy = new GrafanaServer();
            copy.CopyFrom(this);
            return copy;
        }
        #endregion

        /// <summary>
        /// Raised by every setter after a real change; it is not a DataMember, so it is neither
        /// serialized nor copied by CopyFrom.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public and virtual, so callers or subclasses can raise notifications for any name; with
        /// no subscribers the null check makes the call do nothing.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Explicit implementation that yields no results, so validation through IValidatableObject
        /// reports no errors for any property values.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
