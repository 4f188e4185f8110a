/*
 * Defines a data-contract model of twenty named values (fourteen strings, four nullable flags, a
 * status enum and a nested properties object) that tells listeners about each real change and can
 * be printed, serialized to JSON and copied. Every property setter compares the new value with its
 * backing field and calls OnPropertyChanged only when they differ, so the constructor, CopyFrom
 * and ordinary assignments all share one notification path. Copy builds an empty instance and
 * fills it through CopyFrom, which sends each value through CopyProperty so that the nested
 * properties object is replaced by the result of its own Copy method rather than shared. Equality
 * and hashing stay at object identity, and validation reports nothing.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// DataContract makes serialization opt-in: only members marked DataMember are written, under the
  /// given Name, and Json.NET in ToJson follows the same attributes. EmitDefaultValue=false leaves
  /// out members that hold their type's default, so null strings and null flags do not appear in
  /// the output.
  /// </summary>
  [DataContract]
  public class ConsoleServer : IEquatable<ConsoleServer>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// Backing fields for the twenty properties, written in the shown code only by their setters.
    /// Their initial values are null, or None for Status, so assigning those same values to a fresh
    /// instance returns early and raises no event.
    /// </summary>
    string _Name = null;
    ConfigProperties _ConfigFileProperties = null;
    InfluxServerStatus _Status = InfluxServerStatus.None;
    string _ConfigFilePath = null;
    string _ConfigFileTemplatePath = null;
    string _ConfigDir = null;
    string _ConfigFileName = null;
    string _ConfigFileTemplateName = null;
    string _ConfigFileTemplateDir = null;
    string _Arguments = null;
    string _ExecutableName = null;
    string _ExecutableDir = null;
    string _ExecutableFilePath = null;
    string _ExecutableRelativeDir = null;
    string _WorkingDir = null;
    /// <summary>
    /// The four flags are tri-state: null means unset and is distinct from false, so null is left
    /// out of serialized output while false is written, and the setters treat a move between them
    /// as a change.
    /// </summary>
    bool? _IsAvailableForLocalHostConfiguration = null;
    bool? _IsAvailableForRemoteConfiguration = null;
    bool? _IsEnabled = null;
    bool? _CanBrowse = null;
    string _Url = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConsoleServer" /> class.
    /// </summary>
    public ConsoleServer()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ConsoleServer" /> class.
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
    public ConsoleServer(string Name = default(string), ConfigProperties ConfigFileProperties = default(ConfigProperties), InfluxServerStatus Status = InfluxServerStatus.None, string ConfigFilePath = default(string), string ConfigFileTemplatePath = default(string), string ConfigDir = default(string), string ConfigFileName = default(string), string ConfigFileTemplateName = default(string), string ConfigFileTemplateDir = default(string), string Arguments = default(string), string ExecutableName = default(string), string ExecutableDir = default(string), string ExecutableFilePath = default(string), string ExecutableRelativeDir = default(string), string WorkingDir = default(string), bool? IsAvailableForLocalHostConfiguration = default(bool?), bool? IsAvailableForRemoteConfiguration = default(bool?), bool? IsEnabled = default(bool?), bool? CanBrowse = default(bool?), string Url = default(string))
    {
      // Assigns through the property setters rather than the fields, so arguments equal to the
      // field initializers are skipped by the equality checks and the rest pass through the
      // virtual OnPropertyChanged. No handler can be subscribed yet, so nothing is raised unless a
      // subclass overrides that method.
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
    /// Gets or Sets Name
    /// </summary>
    [DataMember(Name="Name", EmitDefaultValue=false)]
    public string Name {
      get {return _Name; }
      set {
        // Ordinal comparison goes character code by character code: changing "abc" to "ABC" raises
        // PropertyChanged, while null to null or "abc" to "abc" returns early without an event.
        if (string.Equals(_Name, value, StringComparison.Ordinal))
          return;
        // The field is written before OnPropertyChanged, so handlers that read Name back see the
        // new value; every setter below follows this same compare, store, notify order.
        _Name = value;
        OnPropertyChanged("Name");
      }
    }
    
    /// <summary>
    /// Gets or Sets ConfigFileProperties
    /// </summary>
    [DataMember(Name="ConfigFileProperties", EmitDefaultValue=false)]
    public ConfigProperties ConfigFileProperties {
      get {return _ConfigFileProperties; }
      set {
        // Object.Equals first checks reference identity and null on either side, then defers to
        // the Equals of ConfigProperties. Whether assigning a different instance with the same
        // contents raises an event therefore depends on that type's Equals.
        if (Object.Equals(_ConfigFileProperties, value))
          return;
        _ConfigFileProperties = value;
        OnPropertyChanged("ConfigFileProperties");
      }
    }
    
    /// <summary>
    /// Gets or Sets Status
    /// </summary>
    [DataMember(Name="Status", EmitDefaultValue=false)]
    public InfluxServerStatus Status {
      get {return _Status; }
      set {
        if (_Status == value)
          return;
        _Status = value;
        OnPropertyChanged("Status");
      }
    }
    
    /// <summary>
    /// Gets or Sets ConfigFilePath
    /// </summary>
    [DataMember(Name="ConfigFilePath", EmitDefaultValue=false)]
    public string ConfigFilePath {
      get {return _ConfigFilePath; }
      set {
        if (string.Equals(_ConfigFilePath, value, StringComparison.Ordinal))
          return;
        _ConfigFilePath = value;
        OnPropertyChanged("ConfigFilePath");
      }
    }
    
    /// <summary>
    /// Gets or Sets ConfigFileTemplatePath
    /// </summary>
    [DataMember(Name="ConfigFileTemplatePath", EmitDefaultValue=false)]
    public string ConfigFileTemplatePath {
      get {return _ConfigFileTemplatePath; }
      set {
        if (string.Equals(_ConfigFileTemplatePath, value, StringComparison.Ordinal))
          return;
        _ConfigFileTemplatePath = value;
        OnPropertyChanged("ConfigFileTemplatePath");
      }
    }
    
    /// <summary>
    /// Gets or Sets ConfigDir
    /// </summary>
    [DataMember(Name="ConfigDir", EmitDefaultValue=false)]
    public string ConfigDir {
      get {return _ConfigDir; }
      set {
        if (string.Equals(_ConfigDir, value, StringComparison.Ordinal))
          return;
        _ConfigDir = value;
        OnPropertyChanged("ConfigDir");
      }
    }
    
    /// <summary>
    /// Gets or Sets ConfigFileName
    /// </summary>
    [DataMember(Name="ConfigFileName", EmitDefaultValue=false)]
    public string ConfigFileName {
      get {return _ConfigFileName; }
      set {
        if (string.Equals(_ConfigFileName, value, StringComparison.Ordinal))
          return;
        _ConfigFileName = value;
        OnPropertyChanged("ConfigFileName");
      }
    }
    
    /// <summary>
    /// Gets or Sets ConfigFileTemplateName
    /// </summary>
    [DataMember(Name="ConfigFileTemplateName", EmitDefaultValue=false)]
    public string ConfigFileTemplateName {
      get {return _ConfigFileTemplateName; }
      set {
        if (string.Equals(_ConfigFileTemplateName, value, StringComparison.Ordinal))
          return;
        _ConfigFileTemplateName = value;
        OnPropertyChanged("ConfigFileTemplateName");
      }
    }
    
    /// <summary>
    /// Gets or Sets ConfigFileTemplateDir
    /// </summary>
    [DataMember(Name="ConfigFileTemplateDir", EmitDefaultValue=false)]
    public string ConfigFileTemplateDir {
      get {return _ConfigFileTemplateDir; }
      set {
        if (string.Equals(_ConfigFileTemplateDir, value, StringComparison.Ordinal))
          return;
        _ConfigFileTemplateDir = value;
        OnPropertyChanged("ConfigFileTemplateDir");
      }
    }
    
    /// <summary>
    /// Gets or Sets Arguments
    /// </summary>
    [DataMember(Name="Arguments", EmitDefaultValue=false)]
    public string Arguments {
      get {return _Arguments; }
      set {
        if (string.Equals(_Arguments, value, StringComparison.Ordinal))
          return;
        _Arguments = value;
        OnPropertyChanged("Arguments");
      }
    }
    
    /// <summary>
    /// Gets or Sets ExecutableName
    /// </summary>
    [DataMember(Name="ExecutableName", EmitDefaultValue=false)]
    public string ExecutableName {
      get {return _ExecutableName; }
      set {
        if (string.Equals(_ExecutableName, value, StringComparison.Ordinal))
          return;
        _ExecutableName = value;
        OnPropertyChanged("ExecutableName");
      }
    }
    
    /// <summary>
    /// Gets or Sets ExecutableDir
    /// </summary>
    [DataMember(Name="ExecutableDir", EmitDefaultValue=false)]
    public string ExecutableDir {
      get {return _ExecutableDir; }
      set {
        if (string.Equals(_ExecutableDir, value, StringComparison.Ordinal))
          return;
        _ExecutableDir = value;
        OnPropertyChanged("ExecutableDir");
      }
    }
    
    /// <summary>
    /// Gets or Sets ExecutableFilePath
    /// </summary>
    [DataMember(Name="ExecutableFilePath", EmitDefaultValue=false)]
    public string ExecutableFilePath {
      get {return _ExecutableFilePath; }
      set {
        if (string.Equals(_ExecutableFilePath, value, StringComparison.Ordinal))
          return;
        _ExecutableFilePath = value;
        OnPropertyChanged("ExecutableFilePath");
      }
    }
    
    /// <summary>
    /// Gets or Sets ExecutableRelativeDir
    /// </summary>
    [DataMember(Name="ExecutableRelativeDir", EmitDefaultValue=false)]
    public string ExecutableRelativeDir {
      get {return _ExecutableRelativeDir; }
      set {
        if (string.Equals(_ExecutableRelativeDir, value, StringComparison.Ordinal))
          return;
        _ExecutableRelativeDir = value;
        OnPropertyChanged("ExecutableRelativeDir");
      }
    }
    
    /// <summary>
    /// Gets or Sets WorkingDir
    /// </summary>
    [DataMember(Name="WorkingDir", EmitDefaultValue=false)]
    public string WorkingDir {
      get {return _WorkingDir; }
      set {
        if (string.Equals(_WorkingDir, value, StringComparison.Ordinal))
          return;
        _WorkingDir = value;
        OnPropertyChanged("WorkingDir");
      }
    }
    
    /// <summary>
    /// Gets or Sets IsAvailableForLocalHostConfiguration
    /// </summary>
    [DataMember(Name="IsAvailableForLocalHostConfiguration", EmitDefaultValue=false)]
    public bool? IsAvailableForLocalHostConfiguration {
      get {return _IsAvailableForLocalHostConfiguration; }
      set {
        // Nullable.Equals treats two nulls as equal and null as different from any value, so
        // moving from null to false raises an event even though neither reads as true.
        if (Nullable.Equals(_IsAvailableForLocalHostConfiguration, value))
          return;
        _IsAvailableForLocalHostConfiguration = value;
        OnPropertyChanged("IsAvailableForLocalHostConfiguration");
      }
    }
    
    /// <summary>
    /// Gets or Sets IsAvailableForRemoteConfiguration
    /// </summary>
    [DataMember(Name="IsAvailableForRemoteConfiguration", EmitDefaultValue=false)]
    public bool? IsAvailableForRemoteConfiguration {
      get {return _IsAvailableForRemoteConfiguration; }
      set {
        if (Nullable.Equals(_IsAvailableForRemoteConfiguration, value))
          return;
        _IsAvailableForRemoteConfiguration = value;
        OnPropertyChanged("IsAvailableForRemoteConfiguration");
      }
    }
    
    /// <summary>
    /// Gets or Sets IsEnabled
    /// </summary>
    [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
    public bool? IsEnabled {
      get {return _IsEnabled; }
      set {
        if (Nullable.Equals(_IsEnabled, value))
          return;
        _IsEnabled = value;
        OnPropertyChanged("IsEnabled");
      }
    }
    
    /// <summary>
    /// Gets or Sets CanBrowse
    /// </summary>
    [DataMember(Name="CanBrowse", EmitDefaultValue=false)]
    public bool? CanBrowse {
      get {return _CanBrowse; }
      set {
        if (Nullable.Equals(_CanBrowse, value))
          return;
        _CanBrowse = value;
        OnPropertyChanged("CanBrowse");
      }
    }
    
    /// <summary>
    /// Gets or Sets Url
    /// </summary>
    [DataMember(Name="Url", EmitDefaultValue=false)]
    public string Url {
      get {return _Url; }
      set {
        if (string.Equals(_Url, value, StringComparison.Ordinal))
          return;
        _Url = value;
        OnPropertyChanged("Url");
      }
    }
    
    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      // Null strings and null flags append nothing, so an unset member prints as its label
      // followed by an empty value. Status prints its enum name, and ConfigFileProperties prints
      // through its own ToString.
      var sb = new StringBuilder();
      sb.Append("class ConsoleServer {\n");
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
      // Json.NET honours the DataContract and DataMember attributes here, so the JSON uses the
      // DataMember names and skips members left at their default, with indented formatting.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      // A null argument or one of another type becomes null through the as cast, and the typed
      // overload then returns false.
      return this.Equals(obj as ConsoleServer);
    }

    /// <summary>
    /// Returns true if ConsoleServer instances are equal
    /// </summary>
    /// <param name="other">Instance of ConsoleServer to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(ConsoleServer other) {
      if (other == null)
        return false;

      // base.Equals is object's reference identity, so two separate instances with identical
      // property values compare unequal, and a Copy result never equals its source.
      return 
        base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      // Object's hash code agrees with the reference equality above and does not change when
      // properties are edited.
      return base.GetHashCode();
    }

    /// <summary>
    /// Returns a copy of a property value
    /// </summary>
    /// <param name="other">Value to be copied</param>
    private T CopyProperty<T>(T other) {
        // Null passes straight through, so a null source value clears the target property.
        if (other == null)
          return other;

        // Boxing a bool? that holds true yields a boxed bool, so otherType comes out as
        // System.Boolean and is caught by the IsPrimitive test below.
        Type otherType = other.GetType();

        if (Nullable.GetUnderlyingType(otherType) != null)
          otherType = Nullable.GetUnderlyingType(otherType);

        // Primitives, enums and strings are returned unchanged: value types are already copied on
        // return and strings are immutable, so later edits on the source cannot reach the target
        // through them.
        if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string))
          return other;

        // Any other type, which among the calls in CopyFrom means only ConfigFileProperties, is
        // cloned through a Copy method found at runtime by dynamic binding. If the runtime type
        // has no accessible parameterless Copy, the binder throws RuntimeBinderException and
        // CopyFrom stops partway, with earlier properties already assigned.
        return (T)((dynamic)other).Copy();
    }

    /// <summary>
    /// Copies the property data from another instance
    /// </summary>
    /// <param name="other">ConsoleServer to be copied</param>
    public virtual void CopyFrom(ConsoleServer other) {
        // other must be non-null: a null argument throws NullReferenceException here, before
        // anything changes. Because each assignment goes through a setter, listeners get one
        // PropertyChanged per differing property, in this order, and none for properties that are
        // already equal.
        this.Name = CopyProperty(other.Name);
        // The nested object is replaced with its Copy result, so later edits to the source's
        // ConfigFileProperties do not reach this instance. If ConfigProperties compares by
        // identity, this assignment raises PropertyChanged even when the contents match.
        this.ConfigFileProperties = CopyProperty(other.ConfigFileProperties);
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
    /// Returns a copy of the current ConsoleServer instance
    /// </summary>
    /// <returns>ConsoleServer</returns>
    public virtual ConsoleServer Copy() {
      // The new instance has no subscribers, so the notifications raised while it is filled reach
      // nobody, and the source's PropertyChanged handlers are not carried over.
      var newInstance = new ConsoleServer();
      newInstance.CopyFrom(this);
      return newInstance;
    }

    /// <summary>
    /// Raised by every setter after its backing field changes. The argument carries the property
    /// name as a string literal, so renaming a property means updating its literal too.
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Public and virtual: subclasses can intercept every notification, including those from the
    /// constructor, and callers can raise a notification for any name without changing a value.
    /// </summary>
    public virtual void OnPropertyChanged(string propertyName)
    {
      // Copying the delegate to a local keeps the call safe from a handler being removed on
      // another thread between the null check and the invocation.
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Implemented explicitly, so it is reachable only through an IValidatableObject reference, as
    /// the DataAnnotations Validator uses. The iterator yields nothing, so object-level validation
    /// reports no errors.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      yield break;
    }
  }
}
