using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// License state exchanged with the web API. Every property is nullable so that an unset value
  /// can be told apart from false or zero, and unset values are left out of the serialized form.
  /// </summary>
  [DataContract]
  public class LicenseState : IEquatable<LicenseState>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseState" /> class.
    /// </summary>
    public LicenseState()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseState" /> class with the given property values.
    /// </summary>
    public LicenseState(bool? IsEnabled = null, bool? IsHidden = null, bool? IsReadOnly = null, int? Flags = null, string LicenseCode = null, string Features = null, string Description = null, ObservableCollection<PluginInfo> Plugins = null)
    {
      // Assignments go through the setters. No handler can be attached yet, so no PropertyChanged
      // event is observable from the constructor.
      this.IsEnabled = IsEnabled;
      this.IsHidden = IsHidden;
      this.IsReadOnly = IsReadOnly;
      this.Flags = Flags;
      this.LicenseCode = LicenseCode;
      this.Features = Features;
      this.Description = Description;
      this.Plugins = Plugins;
    }

    /// <summary>
    /// Is license enabled
    /// </summary>
    /// <value>Is license enabled</value>
    
    [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
    public bool? IsEnabled {
      get {
        return _IsEnabled;
      }
      set {
        // The event is skipped when the value is unchanged. Nullable values compare by value, so
        // setting true over true raises nothing.
        if (Object.Equals(_IsEnabled, value))
          return;
        _IsEnabled = value;
        OnPropertyChanged("IsEnabled");
      }
    }

    private bool? _IsEnabled;
    /// <summary>
    /// Is configuration shown
    /// </summary>
    /// <value>Is configuration shown</value>
    
    [DataMember(Name="IsHidden", EmitDefaultValue=false)]
    public bool? IsHidden {
      get {
        return _IsHidden;
      }
      set {
        if (Object.Equals(_IsHidden, value))
          return;
        _IsHidden = value;
        OnPropertyChanged("IsHidden");
      }
    }

    private bool? _IsHidden;
    /// <summary>
    /// Is configuration shown as read only
    /// </summary>
    /// <value>Is configuration shown as read only</value>
    
    [DataMember(Name="IsReadOnly", EmitDefaultValue=false)]
    public bool? IsReadOnly {
      get {
        return _IsReadOnly;
      }
      set {
        if (Object.Equals(_IsReadOnly, value))
          return;
        _IsReadOnly = value;
        OnPropertyChanged("IsReadOnly");
      }
    }

    private bool? _IsReadOnly;
    /// <summary>
    /// Bitmask flag value
    /// </summary>
    /// <value>Bitmask flag value</value>
    
    [DataMember(Name="Flags", EmitDefaultValue=false)]
    public int? Flags {
      get {
        return _Flags;
      }
      set {
        // Flags is one integer mask. A null mask and a zero mask are distinct: only null is
        // omitted from JSON, because null is the default of int?.
        if (Object.Equals(_Flags, value))
          return;
        _Flags = value;
        OnPropertyChanged("Flags");
      }
    }

    private int? _Flags;
    /// <summary>
    /// License code string. Used to enable components at runtime. Typically this cannot be modified by user.
    /// </summary>
    /// <value>License code string. Used to enable components at runtime. Typically this cannot be modified by user.</value>
    
    [DataMember(Name="LicenseCode", EmitDefaultValue=false)]
    public string LicenseCode {
      get {
        return _LicenseCode;
      }
      set {
        if (Object.Equals(_LicenseCode, value))
          return;
        _LicenseCode = value;
        OnPropertyChanged("LicenseCode");
      }
    }

    private string _LicenseCode;
    /// <summary>
    /// License features string. Used to display extra information on license status.
    /// </summary>
    /// <value>License features string. Used to display extra information on license status.</value>
    
    [DataMember(Name="Features", EmitDefaultValue=false)]
    public string Features {
      get {
        return _Features;
      }
      set {
        if (Object.Equals(_Features, value))
          return;
        _Features = value;
        OnPropertyChanged("Features");
      }
    }

    private string _Features;
    /// <summary>
    /// Description of what the license does.
    /// </summary>
    /// <value>Description of what the license does.</value>
    
    [DataMember(Name="Description", EmitDefaultValue=false)]
    public string Description {
      get {
        return _Description;
      }
      set {
        if (Object.Equals(_Description, value))
          return;
        _Description = value;
        OnPropertyChanged("Description");
      }
    }

    private string _Description;
    /// <summary>
    /// Collection of Plugins associated with the selected license
    /// </summary>
    /// <value>Collection of Plugins associated with the selected license</value>
    
    [DataMember(Name="Plugins", EmitDefaultValue=false)]
    public ObservableCollection<PluginInfo> Plugins {
      get {
        return _Plugins;
      }
      set {
        // ObservableCollection does not override Equals, so this is a reference check. Assigning a
        // different collection that holds the same plugins still raises the event.
        if (Object.Equals(_Plugins, value))
          return;
        _Plugins = value;
        OnPropertyChanged("Plugins");
      }
    }

    private ObservableCollection<PluginInfo> _Plugins;
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("class LicenseState {\n");
      sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
      sb.Append("  IsHidden: ").Append(IsHidden).Append("\n");
      sb.Append("  IsReadOnly: ").Append(IsReadOnly).Append("\n");
      sb.Append("  Flags: ").Append(Flags).Append("\n");
      sb.Append("  LicenseCode: ").Append(LicenseCode).Append("\n");
      sb.Append("  Features: ").Append(Features).Append("\n");
      sb.Append("  Description: ").Append(Description).Append("\n");
      // This appends the collection's own ToString, which is its type name and not the plugins it
      // holds.
      sb.Append("  Plugins: ").Append(Plugins).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Get the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson()
    {
      // Newtonsoft honours the DataContract attributes, so names come from DataMember and null
      // properties are left out.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

		/// <summary>
		/// Returns true if objects are equal
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Boolean</returns>
		public override bool Equals(object obj)
		{
			return Equals(obj as LicenseState);
		}

		/// <summary>
		/// Returns true if LicenseState instances are equal
		/// </summary>
		/// <param name="other">Instance of LicenseState to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(LicenseState other)
		{

			if (other == null)
				return false;

			return base.Equals(other);
		}

		/// <summary>
		/// Gets the hash code
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

	/// <summary>
	/// Null is returned as is. A boxed nullable reports its underlying type from GetType, so a
	/// bool? arrives here as bool. Primitives, enums and strings are returned unchanged, and
	/// strings are immutable.
	/// </summary>
	private T CopyProperty<T>(T other) {
		if (other == null)
			return other;
		Type otherType = other.GetType();
		if (Nullable.GetUnderlyingType(otherType) != null)
			otherType = Nullable.GetUnderlyingType(otherType);
		
		if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string))
			return other;
		// Any other type is resolved at run time against a Copy overload on this instance.
		dynamic dThis = this;
		return (T)dThis.Copy(other);
	}
	/// <summary>
	/// Set all properties to match other instance
	/// </summary>
	public virtual void CopyFrom(LicenseState other) {
		// Scalars go through the setters, so PropertyChanged fires only for those that differ. A
		// null other throws NullReferenceException.
		IsEnabled = CopyProperty<bool?>(other.IsEnabled);
		IsHidden = CopyProperty<bool?>(other.IsHidden);
		IsReadOnly = CopyProperty<bool?>(other.IsReadOnly);
		Flags = CopyProperty<int?>(other.Flags);
		LicenseCode = CopyProperty<string>(other.LicenseCode);
		Features = CopyProperty<string>(other.Features);
		Description = CopyProperty<string>(other.Description);
    
    // The existing collection is kept and refilled rather than replaced, so handlers on its
    // CollectionChanged stay attached. Clear raises one Reset, then each Add raises its own event.
    // Plugins raises PropertyChanged only when it was null.
    if (Plugins == null)
    	Plugins = new ObservableCollection<PluginInfo>();
    Plugins.Clear();
    // A null source list leaves this one empty, not null. Each item goes through its own Copy, so
    // the two lists hold no shared PluginInfo instance. A null item would throw.
    if (other.Plugins != null)
    	foreach (var item in other.Plugins)
    		Plugins.Add(item.Copy());
	}
	/// <summary>
	/// Create a copy of this instance
	/// </summary>
	public virtual LicenseState Copy() {
		// CopyFrom finds Plugins null here, so the copy always gets a new collection of its own.
		LicenseState copy = new LicenseState();
		copy.CopyFrom(this);
		return copy;
	}

	/// <summary>
	/// Property Changed event
	/// </summary>
	public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	
	/// <summary>
	/// Raises event to indicate property has changed
	/// </summary>
	public virtual void OnPropertyChanged(string propertyName) {
	    // Reading the delegate once means a handler removed between the check and the call cannot
	    // leave a null to invoke.
	    var ev = PropertyChanged;
	    if (ev != null) {
        ev(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    	}
	}

    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation Result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
      // No rules apply, so validation always yields no results.
      yield break;
    }
  }
}
