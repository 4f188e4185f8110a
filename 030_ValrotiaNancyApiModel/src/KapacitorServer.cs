/*
 * Holds a description of a server as plain data: a name, a nested config-properties object, a
 * status, several config-file, template, executable and working-directory paths, launch arguments,
 * four optional flags and a URL. Every property setter compares the incoming value with its
 * backing field and, only when they differ, stores it and calls OnPropertyChanged, so subscribers
 * get one PropertyChanged event per real change. CopyFrom reads each property of another instance
 * through CopyProperty, which returns immutable values unchanged and asks other objects for their
 * own Copy. Copy builds an empty instance and runs CopyFrom on it. Equals and GetHashCode fall
 * back to Object, so they compare identity, not property values.
 */
namespace Valrotia.NancyApi.Model {
    using System;
    using System.Linq;
    using System.Text;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    
    /// <summary>
    /// Serialization is opt-in: only members marked DataMember are written, each under the explicit
    /// Name given, so renaming a C# property does not change the serialized key as long as the Name
    /// string stays the same.
    /// </summary>
    [DataContract]
    public class KapacitorServer :  IEquatable<KapacitorServer>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the public properties. Code that writes a field directly skips the
        /// equality check and raises no PropertyChanged event, so outside the setters they should
        /// only be read.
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
        /// <summary>
        /// Nullable flags have three states. Null means the flag was never set, and with
        /// EmitDefaultValue=false a null flag is left out of serializers that honour that setting,
        /// instead of being written as false.
        /// </summary>
        private bool? _IsAvailableForLocalHostConfiguration;
        private bool? _IsAvailableForRemoteConfiguration;
        private bool? _IsEnabled;
        private bool? _CanBrowse;
        private string _Url;
        
        /// <summary>
        /// Returns the Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name { get { return this._Name; } set { if (string.Equals(this._Name, value, StringComparison.Ordinal)) { return; } this._Name = value; this.OnPropertyChanged("Name"); } }
        
        /// <summary>
        /// Returns the ConfigFileProperties
        /// </summary>
        [DataMember(Name="ConfigFileProperties", EmitDefaultValue=false)]
        public ConfigProperties ConfigFileProperties { get { return this._ConfigFileProperties; } set { if (object.Equals(this._ConfigFileProperties, value)) { return; } this._ConfigFileProperties = value; this.OnPropertyChanged("ConfigFileProperties"); } }
        
        /// <summary>
        /// Returns the Status
        /// </summary>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public InfluxServerStatus Status { get { return this._Status; } set { if (this._Status == value) { return; } this._Status = value; this.OnPropertyChanged("Status"); } }
        
        /// <summary>
        /// Returns the ConfigFilePath
        /// </summary>
        [DataMember(Name="ConfigFilePath", EmitDefaultValue=false)]
        public string ConfigFilePath { get { return this._ConfigFilePath; } set { if (string.Equals(this._ConfigFilePath, value, StringComparison.Ordinal)) { return; } this._ConfigFilePath = value; this.OnPropertyChanged("ConfigFilePath"); } }
        
        /// <summary>
        /// Returns the ConfigFileTemplatePath
        /// </summary>
        [DataMember(Name="ConfigFileTemplatePath", EmitDefaultValue=false)]
        public string ConfigFileTemplatePath { get { return this._ConfigFileTemplatePath; } set { if (string.Equals(this._ConfigFileTemplatePath, value, StringComparison.Ordinal)) { return; } this._ConfigFileTemplatePath = value; this.OnPropertyChanged("ConfigFileTemplatePath"); } }
        
        /// <summary>
        /// Returns the ConfigDir
        /// </summary>
        [DataMember(Name="ConfigDir", EmitDefaultValue=false)]
        public string ConfigDir { get { return this._ConfigDir; } set { if (string.Equals(this._ConfigDir, value, StringComparison.Ordinal)) { return; } this._ConfigDir = value; this.OnPropertyChanged("ConfigDir"); } }
        
        /// <summary>
        /// Returns the ConfigFileName
        /// </summary>
        [DataMember(Name="ConfigFileName", EmitDefaultValue=false)]
        public string ConfigFileName { get { return this._ConfigFileName; } set { if (string.Equals(this._ConfigFileName, value, StringComparison.Ordinal)) { return; } this._ConfigFileName = value; this.OnPropertyChanged("ConfigFileName"); } }
        
        /// <summary>
        /// Returns the ConfigFileTemplateName
        /// </summary>
        [DataMember(Name="ConfigFileTemplateName", EmitDefaultValue=false)]
        public string ConfigFileTemplateName { get { return this._ConfigFileTemplateName; } set { if (string.Equals(this._ConfigFileTemplateName, value, StringComparison.Ordinal)) { return; } this._ConfigFileTemplateName = value; this.OnPropertyChanged("ConfigFileTemplateName"); } }
        
        /// <summary>
        /// Returns the ConfigFileTemplateDir
        /// </summary>
        [DataMember(Name="ConfigFileTemplateDir", EmitDefaultValue=false)]
        public string ConfigFileTemplateDir { get { return this._ConfigFileTemplateDir; } set { if (string.Equals(this._ConfigFileTemplateDir, value, StringComparison.Ordinal)) { return; } this._ConfigFileTemplateDir = value; this.OnPropertyChanged("ConfigFileTemplateDir"); } }
        
        /// <summary>
        /// Returns the Arguments
        /// </summary>
        [DataMember(Name="Arguments", EmitDefaultValue=false)]
        public string Arguments { get { return this._Arguments; } set { if (string.Equals(this._Arguments, value, StringComparison.Ordinal)) { return; } this._Arguments = value; this.OnPropertyChanged("Arguments"); } }
        
        /// <summary>
        /// Returns the ExecutableName
        /// </summary>
        [DataMember(Name="ExecutableName", EmitDefaultValue=false)]
        public string ExecutableName { get { return this._ExecutableName; } set { if (string.Equals(this._ExecutableName, value, StringComparison.Ordinal)) { return; } this._ExecutableName = value; this.OnPropertyChanged("ExecutableName"); } }
        
        /// <summary>
        /// Returns the ExecutableDir
        /// </summary>
        [DataMember(Name="ExecutableDir", EmitDefaultValue=false)]
        public string ExecutableDir { get { return this._ExecutableDir; } set { if (string.Equals(this._ExecutableDir, value, StringComparison.Ordinal)) { return; } this._ExecutableDir = value; this.OnPropertyChanged("ExecutableDir"); } }
        
        /// <summary>
        /// Returns the ExecutableFilePath
        /// </summary>
        [DataMember(Name="ExecutableFilePath", EmitDefaultValue=false)]
        public string ExecutableFilePath { get { return this._ExecutableFilePath; } set { if (string.Equals(this._ExecutableFilePath, value, StringComparison.Ordinal)) { return; } this._ExecutableFilePath = value; this.OnPropertyChanged("ExecutableFilePath"); } }
        
        /// <summary>
        /// Returns the ExecutableRelativeDir
        /// </summary>
        [DataMember(Name="ExecutableRelativeDir", EmitDefaultValue=false)]
        public string ExecutableRelativeDir { get { return this._ExecutableRelativeDir; } set { if (string.Equals(this._ExecutableRelativeDir, value, StringComparison.Ordinal)) { return; } this._ExecutableRelativeDir = value; this.OnPropertyChanged("ExecutableRelativeDir"); } }
        
        /// <summary>
        /// Returns the WorkingDir
        /// </summary>
        [DataMember(Name="WorkingDir", EmitDefaultValue=false)]
        public string WorkingDir { get { return this._WorkingDir; } set { if (string.Equals(this._WorkingDir, value, StringComparison.Ordinal)) { return; } this._WorkingDir = value; this.OnPropertyChanged("WorkingDir"); } }
        
        /// <summary>
        /// Returns the IsAvailableForLocalHostConfiguration
        /// </summary>
        [DataMember(Name="IsAvailableForLocalHostConfiguration", EmitDefaultValue=false)]
        public bool? IsAvailableForLocalHostConfiguration { get { return this._IsAvailableForLocalHostConfiguration; } set { if (Nullable.Equals(this._IsAvailableForLocalHostConfiguration, value)) { return; } this._IsAvailableForLocalHostConfiguration = value; this.OnPropertyChanged("IsAvailableForLocalHostConfiguration"); } }
        
        /// <summary>
        /// Returns the IsAvailableForRemoteConfiguration
        /// </summary>
        [DataMember(Name="IsAvailableForRemoteConfiguration", EmitDefaultValue=false)]
        public bool? IsAvailableForRemoteConfiguration { get { return this._IsAvailableForRemoteConfiguration; } set { if (Nullable.Equals(this._IsAvailableForRemoteConfiguration, value)) { return; } this._IsAvailableForRemoteConfiguration = value; this.OnPropertyChanged("IsAvailableForRemoteConfiguration"); } }
        
        /// <summary>
        /// Returns the IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled { get { return this._IsEnabled; } set { if (Nullable.Equals(this._IsEnabled, value)) { return; } this._IsEnabled = value; this.OnPropertyChanged("IsEnabled"); } }
        
        /// <summary>
        /// Returns the CanBrowse
        /// </summary>
        [DataMember(Name="CanBrowse", EmitDefaultValue=false)]
        public bool? CanBrowse { get { return this._CanBrowse; } set { if (Nullable.Equals(this._CanBrowse, value)) { return; } this._CanBrowse = value; this.OnPropertyChanged("CanBrowse"); } }
        
        /// <summary>
        /// Returns the Url
        /// </summary>
        [DataMember(Name="Url", EmitDefaultValue=false)]
        public string Url { get { return this._Url; } set { if (string.Equals(this._Url, value, StringComparison.Ordinal)) { return; } this._Url = value; this.OnPropertyChanged("Url"); } }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="KapacitorServer" /> class.
        /// </summary>
        public KapacitorServer()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="KapacitorServer" /> class.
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
        public KapacitorServer(string Name = null, ConfigProperties ConfigFileProperties = null, InfluxServerStatus Status = InfluxServerStatus.None, string ConfigFilePath = null, string ConfigFileTemplatePath = null, string ConfigDir = null, string ConfigFileName = null, string ConfigFileTemplateName = null, string ConfigFileTemplateDir = null, string Arguments = null, string ExecutableName = null, string ExecutableDir = null, string ExecutableFilePath = null, string ExecutableRelativeDir = null, string WorkingDir = null, bool? IsAvailableForLocalHostConfiguration = null, bool? IsAvailableForRemoteConfiguration = null, bool? IsEnabled = null, bool? CanBrowse = null, string Url = null)
        {
            
            // Each argument goes through its property setter, not the field. Arguments left at
            // their default of null match the null fields and raise nothing. OnPropertyChanged is
            // virtual, so a derived override runs here, before the derived constructor body has
            // run.
            this.Name = Name;
            // The reference passed in is stored as is, so the caller and this instance share the
            // same ConfigProperties object.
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
        /// Converts to string
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            // Builds a multi-line dump with one "  Name: value" line per property, wrapped in
            // "class KapacitorServer {" and "}".
            var sb = new StringBuilder();
            sb.Append("class KapacitorServer {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            // The nested object is shown through its own ToString, and a null one prints as an
            // empty value.
            sb.Append("  ConfigFileProperties: ").Append(ConfigFileProperties).Append("\n");
            // The enum is written by its member name, for example "  Status: None".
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
            // StringBuilder.Append boxes the nullable, so null prints nothing and true prints
            // "True", giving "  IsAvailableForLocalHostConfiguration: True".
            sb.Append("  IsAvailableForLocalHostConfiguration: ").Append(IsAvailableForLocalHostConfiguration).Append("\n");
            sb.Append("  IsAvailableForRemoteConfiguration: ").Append(IsAvailableForRemoteConfiguration).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  CanBrowse: ").Append(CanBrowse).Append("\n");
            sb.Append("  Url: ").Append(Url).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Converts to JSON string
        /// </summary>
        /// <returns>JSON string</returns>
        public string ToJson()
        {
            // Json.NET serializes the whole object with indentation and takes its member selection
            // and key names from the DataContract and DataMember attributes. The PropertyChanged
            // event has no DataMember, so it is not written.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null both for a null argument and for an object of another type,
            // and the typed overload turns either case into false.
            return this.Equals(obj as KapacitorServer);
        }

        /// <summary>
        /// Returns true if KapacitorServer instances are equal
        /// </summary>
        /// <param name="other">Instance of KapacitorServer to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(KapacitorServer other)
        {
            // Guards the typed overload when it is called directly with null.
            if (other == null)
                return false;
            // The class declares no base type, so this is Object.Equals: true only when other is
            // this same instance. A result of Copy() is therefore not equal to its source, even
            // though every property matches.
            return
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Matches the identity-based Equals. The hash does not change when properties are set,
            // so an instance stays findable in a hash set or dictionary after it is edited.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a value fit to store in a second instance. A null comes back unchanged.
        /// Primitives, enums and strings are returned as they are, because they are values or
        /// immutable. Any other object is asked for its own Copy().
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            // A null comes back unchanged, so a null Name or Url on the source stays null on the
            // target.
            if (other == null)
                return other;

            // GetType runs on the boxed runtime value, so for a nullable with a value this already
            // gives the underlying type, for example bool for IsEnabled.
            var type = other.GetType();
            // Unwraps a Nullable<T> type so the primitive and enum test below sees the inner type.
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);
            // Example: IsEnabled = true arrives as a boxed bool, passes IsPrimitive and is
            // returned. Status passes IsEnum, and every string property passes the string test.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            // A late-bound call to a method named Copy on the runtime type. If that type has no
            // such accessible method, the runtime binder throws a RuntimeBinderException. Of this
            // class's properties, only ConfigFileProperties can reach this line.
            dynamic tmp = other;
            // The result of Copy() is cast back to T, so a Copy that returns another type fails
            // here with an invalid cast.
            return (T)tmp.Copy();
        }

        /// <summary>
        /// Overwrites every property of this instance with a copy of the matching property of
        /// other. Other must not be null: reading other.Name would throw a NullReferenceException
        /// before anything changes. Each assignment goes through a setter, so subscribers on this
        /// instance get an event for each property whose value actually changed.
        /// </summary>
        public virtual void CopyFrom(KapacitorServer other)
        {
            
            // Properties are copied in declaration order, so PropertyChanged events fire in that
            // order too.
            Name = CopyProperty(other.Name);
            // The nested object is duplicated through its own Copy, so editing it on one instance
            // does not change the other. The strings are shared, which is harmless because strings
            // cannot be changed.
            ConfigFileProperties = CopyProperty(other.ConfigFileProperties);
            // An enum value is returned unchanged by CopyProperty.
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
            // The nullable flags keep their three states: null stays null and a set value is
            // copied.
            IsAvailableForLocalHostConfiguration = CopyProperty(other.IsAvailableForLocalHostConfiguration);
            IsAvailableForRemoteConfiguration = CopyProperty(other.IsAvailableForRemoteConfiguration);
            IsEnabled = CopyProperty(other.IsEnabled);
            CanBrowse = CopyProperty(other.CanBrowse);
            Url = CopyProperty(other.Url);
        }
        
        /// <summary>
        /// Builds a new instance with the parameterless constructor, which overload resolution
        /// prefers over the all-optional one, and fills it with CopyFrom. The clone has no
        /// subscribers yet, so filling it raises no events that anyone receives, and handlers on
        /// the source are not carried over. It is virtual so a derived type can return its own
        /// copy.
        /// </summary>
        public virtual KapacitorServer Copy()
        {
            var clone = new KapacitorServer();
            clone.CopyFrom(this);
            return clone;
        }
        
        /// <summary>
        /// This event is not a DataMember and CopyFrom does not touch it, so subscriptions belong
        /// to one instance and are neither serialized nor cloned.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Called by every property setter after a real change, with the property name as it
        /// appears in the DataMember attribute, so a listener can switch on that string.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName) 
        { 
            // Copying the delegate to a local means that a handler removed after the null check
            // cannot leave a null delegate to be invoked.
            var handler = PropertyChanged; 
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName)); 
        } 

        /// <summary>
        /// Explicit interface implementation, so it is reached only through an IValidatableObject
        /// reference, for example by System.ComponentModel.DataAnnotations.Validator.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so validation of this object's own rules always reports success
            // and an empty sequence.
            yield break;
        }
    }
}
