using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// Licensing display settings exchanged with the web API. Each property is nullable, and unset
  /// values are left out of the serialized form.
  /// </summary>
  [DataContract]
  public class LicensingConfiguration : IEquatable<LicensingConfiguration>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LicensingConfiguration" /> class.
    /// </summary>
    public LicensingConfiguration()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LicensingConfiguration" /> class with the given property values.
    /// </summary>
    public LicensingConfiguration(UiLicenseInfo LicenseInfo = null, bool? HideUnlicensedComponents = null, bool? ShowUnusedLicenses = null)
    {
      // Assignments go through the setters. No handler can be attached yet, so no event is
      // observable here.
      this.LicenseInfo = LicenseInfo;
      this.HideUnlicensedComponents = HideUnlicensedComponents;
      this.ShowUnusedLicenses = ShowUnusedLicenses;
    }

    /// <summary>
    /// Gets or Sets LicenseInfo
    /// </summary>
    
    [DataMember(Name="LicenseInfo", EmitDefaultValue=false)]
    public UiLicenseInfo LicenseInfo {
      get {
        return _LicenseInfo;
      }
      set {
        // For UiLicenseInfo this compares through whatever Equals that type defines. The event is
        // raised only when that comparison reports a difference.
        if (Object.Equals(_LicenseInfo, value))
          return;
        _LicenseInfo = value;
        OnPropertyChanged("LicenseInfo");
      }
    }

    private UiLicenseInfo _LicenseInfo;
    /// <summary>
    /// Flag to indicate that the UI should only display licensed components. [Read-Only]
    /// </summary>
    /// <value>Flag to indicate that the UI should only display licensed components. [Read-Only]</value>
    
    [DataMember(Name="HideUnlicensedComponents", EmitDefaultValue=false)]
    public bool? HideUnlicensedComponents {
      get {
        return _HideUnlicensedComponents;
      }
      set {
        // The event is skipped when the value is unchanged. A nullable bool compares by value, so
        // null, false and true are three distinct states.
        if (Object.Equals(_HideUnlicensedComponents, value))
          return;
        _HideUnlicensedComponents = value;
        OnPropertyChanged("HideUnlicensedComponents");
      }
    }

    private bool? _HideUnlicensedComponents;
    /// <summary>
    /// Flag to indicate that the UI should display all components regardless of licensing. [Read-Only]
    /// </summary>
    /// <value>Flag to indicate that the UI should display all components regardless of licensing. [Read-Only]</value>
    
    [DataMember(Name="ShowUnusedLicenses", EmitDefaultValue=false)]
    public bool? ShowUnusedLicenses {
      get {
        return _ShowUnusedLicenses;
      }
      set {
        if (Object.Equals(_ShowUnusedLicenses, value))
          return;
        _ShowUnusedLicenses = value;
        OnPropertyChanged("ShowUnusedLicenses");
      }
    }

    private bool? _ShowUnusedLicenses;
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("class LicensingConfiguration {\n");
      // A null LicenseInfo appends nothing, so an unset value shows as an empty field.
      sb.Append("  LicenseInfo: ").Append(LicenseInfo).Append("\n");
      sb.Append("  HideUnlicensedComponents: ").Append(HideUnlicensedComponents).Append("\n");
      sb.Append("  ShowUnusedLicenses: ").Append(ShowUnusedLicenses).Append("\n");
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
			return Equals(obj as LicensingConfiguration);
		}

		/// <summary>
		/// Returns true if LicensingConfiguration instances are equal
		/// </summary>
		/// <param name="other">Instance of LicensingConfiguration to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(LicensingConfiguration other)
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
	/// Null, primitives, enums and strings come back unchanged. A boxed bool? reports bool from
	/// GetType.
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
	public virtual void CopyFrom(LicensingConfiguration other) {
		// A non-null LicenseInfo takes the run-time-bound branch of CopyProperty. The two flags
		// are returned as they are. A null other throws NullReferenceException.
		LicenseInfo = CopyProperty<UiLicenseInfo>(other.LicenseInfo);
		HideUnlicensedComponents = CopyProperty<bool?>(other.HideUnlicensedComponents);
		ShowUnusedLicenses = CopyProperty<bool?>(other.ShowUnusedLicenses);
	}
	/// <summary>
	/// Create a copy of this instance
	/// </summary>
	public virtual LicensingConfiguration Copy() {
		// Copy and CopyFrom are virtual, so a subclass that adds fields must override both.
		LicensingConfiguration copy = new LicensingConfiguration();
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
