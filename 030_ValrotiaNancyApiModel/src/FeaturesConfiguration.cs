/*
 * Holds a set of nullable feature, update and version settings plus a list of LicenseState
 * entries, in a form that can be serialized and observed for changes. Each property setter
 * compares the new value with the stored one and raises PropertyChanged only when they differ, so
 * listeners get one event per real change. Copy creates a fresh instance and has CopyFrom fill it
 * property by property. CopyFrom uses CopyProperty, which passes primitive, enum and string values
 * through unchanged and calls Copy on any other object; the license list is rebuilt from each
 * entry's Copy result. Equality and hashing come from object, so they follow reference identity.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// Only members marked DataMember take part in data-contract serialization, and Json.NET applies
  /// the same opt-in rule, so the PropertyChanged event is never serialized. EmitDefaultValue=false
  /// means a null property is left out of the output rather than written as null.
  /// </summary>
  [DataContract]
  public class FeaturesConfiguration :  IEquatable<FeaturesConfiguration>, IValidatableObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Backing fields start as null, meaning unset. They are assigned through the property setters,
    /// both in the constructors and in CopyFrom, so every real change goes through the equality
    /// check and the change notification.
    /// </summary>
    private bool? _EnableRemoteUpdates;
    private bool? _AllowRemoteVersionUpdates;
    private bool? _AllowFileServerUpdates;
    private bool? _IsFileServerQueryPending;
    private string _InstallBranch;
    private string _CurrentDataHubVersion;
    private string _AvailableDataHubFileServerVersion;
    private int? _DataHubFileServerVersionComparison;
    private string _StatusOfDataHubFileServerVersionComparison;
    private bool? _CanUpgradeDataHubFileServerVersion;
    private bool? _CanRestartDataHub;
    private string _PublicKeyFile;
    private ObservableCollection<LicenseState> _LicenseStates;

    /// <summary>
    /// Leaves every field null. Copy uses this constructor before filling the new instance through
    /// CopyFrom.
    /// </summary>
    public FeaturesConfiguration() {
    }

    /// <summary>
    /// Each argument goes through its property setter. A null argument hits the setter's equality
    /// check against the already-null field and returns early. A non-null argument raises
    /// PropertyChanged, but no handler can be attached yet, so nobody receives it.
    /// </summary>
    public FeaturesConfiguration(bool? EnableRemoteUpdates = null, bool? AllowRemoteVersionUpdates = null, bool? AllowFileServerUpdates = null, bool? IsFileServerQueryPending = null, string InstallBranch = null, string CurrentDataHubVersion = null, string AvailableDataHubFileServerVersion = null, int? DataHubFileServerVersionComparison = null, string StatusOfDataHubFileServerVersionComparison = null, bool? CanUpgradeDataHubFileServerVersion = null, bool? CanRestartDataHub = null, string PublicKeyFile = null, ObservableCollection<LicenseState> LicenseStates = null) {
      this.EnableRemoteUpdates = EnableRemoteUpdates;
      this.AllowRemoteVersionUpdates = AllowRemoteVersionUpdates;
      this.AllowFileServerUpdates = AllowFileServerUpdates;
      this.IsFileServerQueryPending = IsFileServerQueryPending;
      this.InstallBranch = InstallBranch;
      this.CurrentDataHubVersion = CurrentDataHubVersion;
      this.AvailableDataHubFileServerVersion = AvailableDataHubFileServerVersion;
      this.DataHubFileServerVersionComparison = DataHubFileServerVersionComparison;
      this.StatusOfDataHubFileServerVersionComparison = StatusOfDataHubFileServerVersionComparison;
      this.CanUpgradeDataHubFileServerVersion = CanUpgradeDataHubFileServerVersion;
      this.CanRestartDataHub = CanRestartDataHub;
      this.PublicKeyFile = PublicKeyFile;
      this.LicenseStates = LicenseStates;
    }
    
    /// <summary>
    /// Gets or Sets EnableRemoteUpdates
    /// </summary>
    [DataMember(Name="EnableRemoteUpdates", EmitDefaultValue=false)]
    public bool? EnableRemoteUpdates {
      get { 
			  return _EnableRemoteUpdates;
		  }
		  set {
			  // Object.Equals on two boxed bool? values treats two nulls as equal and compares
			  // values otherwise. Setting null on an unset property, or true over true, returns
			  // here without an event, while null to false does raise one.
			  if (Object.Equals(_EnableRemoteUpdates, value)) {
				  return;
			  }

			  _EnableRemoteUpdates = value;
			  OnPropertyChanged("EnableRemoteUpdates");
		  } 
		}

		/// <summary>
    /// Gets or Sets AllowRemoteVersionUpdates
    /// </summary>
    [DataMember(Name="AllowRemoteVersionUpdates", EmitDefaultValue=false)]
    public bool? AllowRemoteVersionUpdates {
      get { 
			  return _AllowRemoteVersionUpdates;
		  }
		  set {
			  if (Object.Equals(_AllowRemoteVersionUpdates, value)) {
				  return;
			  }

			  _AllowRemoteVersionUpdates = value;
			  OnPropertyChanged("AllowRemoteVersionUpdates");
		  } 
		}

		/// <summary>
    /// Gets or Sets AllowFileServerUpdates
    /// </summary>
    [DataMember(Name="AllowFileServerUpdates", EmitDefaultValue=false)]
    public bool? AllowFileServerUpdates {
      get { 
			  return _AllowFileServerUpdates;
		  }
		  set {
			  if (Object.Equals(_AllowFileServerUpdates, value)) {
				  return;
			  }

			  _AllowFileServerUpdates = value;
			  OnPropertyChanged("AllowFileServerUpdates");
		  } 
		}

		/// <summary>
    /// Gets or Sets IsFileServerQueryPending
    /// </summary>
    [DataMember(Name="IsFileServerQueryPending", EmitDefaultValue=false)]
    public bool? IsFileServerQueryPending {
      get { 
			  return _IsFileServerQueryPending;
		  }
		  set {
			  if (Object.Equals(_IsFileServerQueryPending, value)) {
				  return;
			  }

			  _IsFileServerQueryPending = value;
			  OnPropertyChanged("IsFileServerQueryPending");
		  } 
		}

		/// <summary>
    /// Gets or Sets InstallBranch
    /// </summary>
    [DataMember(Name="InstallBranch", EmitDefaultValue=false)]
    public string InstallBranch {
      get { 
			  return _InstallBranch;
		  }
		  set {
			  // Ordinal comparison is case-sensitive. Changing "main" to "Main" counts as a change
			  // and raises the event, and null and "" are also treated as different.
			  if (String.Equals(_InstallBranch, value, StringComparison.Ordinal)) {
				  return;
			  }

			  _InstallBranch = value;
			  OnPropertyChanged("InstallBranch");
		  } 
		}

		/// <summary>
    /// Gets or Sets CurrentDataHubVersion
    /// </summary>
    [DataMember(Name="CurrentDataHubVersion", EmitDefaultValue=false)]
    public string CurrentDataHubVersion {
      get { 
			  return _CurrentDataHubVersion;
		  }
		  set {
			  if (String.Equals(_CurrentDataHubVersion, value, StringComparison.Ordinal)) {
				  return;
			  }

			  _CurrentDataHubVersion = value;
			  OnPropertyChanged("CurrentDataHubVersion");
		  } 
		}

		/// <summary>
    /// Gets or Sets AvailableDataHubFileServerVersion
    /// </summary>
    [DataMember(Name="AvailableDataHubFileServerVersion", EmitDefaultValue=false)]
    public string AvailableDataHubFileServerVersion {
      get { 
			  return _AvailableDataHubFileServerVersion;
		  }
		  set {
			  if (String.Equals(_AvailableDataHubFileServerVersion, value, StringComparison.Ordinal)) {
				  return;
			  }

			  _AvailableDataHubFileServerVersion = value;
			  OnPropertyChanged("AvailableDataHubFileServerVersion");
		  } 
		}

		/// <summary>
    /// Gets or Sets DataHubFileServerVersionComparison
    /// </summary>
    [DataMember(Name="DataHubFileServerVersionComparison", EmitDefaultValue=false)]
    public int? DataHubFileServerVersionComparison {
      get { 
			  return _DataHubFileServerVersionComparison;
		  }
		  set {
			  if (Object.Equals(_DataHubFileServerVersionComparison, value)) {
				  return;
			  }

			  _DataHubFileServerVersionComparison = value;
			  OnPropertyChanged("DataHubFileServerVersionComparison");
		  } 
		}

		/// <summary>
    /// Gets or Sets StatusOfDataHubFileServerVersionComparison
    /// </summary>
    [DataMember(Name="StatusOfDataHubFileServerVersionComparison", EmitDefaultValue=false)]
    public string StatusOfDataHubFileServerVersionComparison {
      get { 
			  return _StatusOfDataHubFileServerVersionComparison;
		  }
		  set {
			  if (String.Equals(_StatusOfDataHubFileServerVersionComparison, value, StringComparison.Ordinal)) {
				  return;
			  }

			  _StatusOfDataHubFileServerVersionComparison = value;
			  OnPropertyChanged("StatusOfDataHubFileServerVersionComparison");
		  } 
		}

		/// <summary>
    /// Gets or Sets CanUpgradeDataHubFileServerVersion
    /// </summary>
    [DataMember(Name="CanUpgradeDataHubFileServerVersion", EmitDefaultValue=false)]
    public bool? CanUpgradeDataHubFileServerVersion {
      get { 
			  return _CanUpgradeDataHubFileServerVersion;
		  }
		  set {
			  if (Object.Equals(_CanUpgradeDataHubFileServerVersion, value)) {
				  return;
			  }

			  _CanUpgradeDataHubFileServerVersion = value;
			  OnPropertyChanged("CanUpgradeDataHubFileServerVersion");
		  } 
		}

		/// <summary>
    /// Gets or Sets CanRestartDataHub
    /// </summary>
    [DataMember(Name="CanRestartDataHub", EmitDefaultValue=false)]
    public bool? CanRestartDataHub {
      get { 
			  return _CanRestartDataHub;
		  }
		  set {
			  if (Object.Equals(_CanRestartDataHub, value)) {
				  return;
			  }

			  _CanRestartDataHub = value;
			  OnPropertyChanged("CanRestartDataHub");
		  } 
		}

		/// <summary>
    /// Gets or Sets PublicKeyFile
    /// </summary>
    [DataMember(Name="PublicKeyFile", EmitDefaultValue=false)]
    public string PublicKeyFile {
      get { 
			  return _PublicKeyFile;
		  }
		  set {
			  if (String.Equals(_PublicKeyFile, value, StringComparison.Ordinal)) {
				  return;
			  }

			  _PublicKeyFile = value;
			  OnPropertyChanged("PublicKeyFile");
		  } 
		}

		/// <summary>
    /// Gets or Sets LicenseStates
    /// </summary>
    [DataMember(Name="LicenseStates", EmitDefaultValue=false)]
    public ObservableCollection<LicenseState> LicenseStates {
      get { 
			  return _LicenseStates;
		  }
		  set {
			  // ObservableCollection does not override Equals, so this is a reference comparison.
			  // Assigning a different collection with the same items still raises the event.
			  // Adding or removing items in the current collection raises only that collection's
			  // own CollectionChanged, not this property's event.
			  if (Object.Equals(_LicenseStates, value)) {
				  return;
			  }

			  _LicenseStates = value;
			  OnPropertyChanged("LicenseStates");
		  } 
		}


    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      // StringBuilder.Append(object) appends nothing for null, so an unset property shows as an
      // empty value after its colon. The collection line shows the collection's own ToString text
      // rather than its entries.
      var sb = new StringBuilder();
      sb.Append("class FeaturesConfiguration {\n");
      sb.Append("  EnableRemoteUpdates: ").Append(EnableRemoteUpdates).Append("\n");
      sb.Append("  AllowRemoteVersionUpdates: ").Append(AllowRemoteVersionUpdates).Append("\n");
      sb.Append("  AllowFileServerUpdates: ").Append(AllowFileServerUpdates).Append("\n");
      sb.Append("  IsFileServerQueryPending: ").Append(IsFileServerQueryPending).Append("\n");
      sb.Append("  InstallBranch: ").Append(InstallBranch).Append("\n");
      sb.Append("  CurrentDataHubVersion: ").Append(CurrentDataHubVersion).Append("\n");
      sb.Append("  AvailableDataHubFileServerVersion: ").Append(AvailableDataHubFileServerVersion).Append("\n");
      sb.Append("  DataHubFileServerVersionComparison: ").Append(DataHubFileServerVersionComparison).Append("\n");
      sb.Append("  StatusOfDataHubFileServerVersionComparison: ").Append(StatusOfDataHubFileServerVersionComparison).Append("\n");
      sb.Append("  CanUpgradeDataHubFileServerVersion: ").Append(CanUpgradeDataHubFileServerVersion).Append("\n");
      sb.Append("  CanRestartDataHub: ").Append(CanRestartDataHub).Append("\n");
      sb.Append("  PublicKeyFile: ").Append(PublicKeyFile).Append("\n");
      sb.Append("  LicenseStates: ").Append(LicenseStates).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      // Indented JSON through Json.NET. Because of the DataContract/DataMember attributes, null
      // properties are omitted from the output.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      // The 'as' cast yields null for null or for any object that is not a FeaturesConfiguration,
      // and the typed overload then returns false.
      return this.Equals(obj as FeaturesConfiguration);
    }

    /// <summary>
    /// Returns true if FeaturesConfiguration instances are equal
    /// </summary>
    /// <param name="other">Instance of FeaturesConfiguration to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(FeaturesConfiguration other) {
      // Check if other is null
      if (other == null) {
        return false;
      }

      // object.Equals compares references. Two separate instances holding identical values, such
      // as an object and its Copy, are therefore not equal.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      // Reference-based, consistent with Equals, so the value does not change when properties are
      // modified after the object is stored in a hash set or dictionary.
      return base.GetHashCode();
    }

    /// <summary>
    /// Helper method to create a copy of expected type. The cloning retains derived types 
    /// e.g. in the paged response case
    /// </summary>
    /// <returns>Copy with base type</returns>
    private T CopyProperty<T>(T other) {
      // Null passes straight through, so an unset property copies as unset.
      if (other == null) {
        return other;
      }

      // For a nullable argument such as a bool? holding true, GetType works on the boxed value and
      // returns Boolean. The unwrap step leaves a non-nullable type as it is.
      Type type = other.GetType();
      if (Nullable.GetUnderlyingType(type) != null) {
        type = Nullable.GetUnderlyingType(type);
      }
      // String is not primitive, so it is listed explicitly. Strings are immutable, so returning
      // the same reference is enough. For example, an int? of 5 resolves to Int32, passes
      // IsPrimitive and is returned as is.
      if (type.IsPrimitive || type.IsEnum || type == typeof(string)) {
        return other;
      }

      // This will call the Copy() method of the actual derived object which might be derived i.e. in paged response
      return ((dynamic) other).Copy();
    }

    /// <summary>
    /// Create a lightweight copy for caching purposes
    /// </summary>
    public virtual void CopyFrom(FeaturesConfiguration other) {
      // Other must be non-null; a null argument throws at this first property access. Each
      // assignment goes through a setter, so this instance raises PropertyChanged for every
      // property whose value differs from other's.
      EnableRemoteUpdates = CopyProperty (other.EnableRemoteUpdates);
      AllowRemoteVersionUpdates = CopyProperty (other.AllowRemoteVersionUpdates);
      AllowFileServerUpdates = CopyProperty (other.AllowFileServerUpdates);
      IsFileServerQueryPending = CopyProperty (other.IsFileServerQueryPending);
      InstallBranch = CopyProperty (other.InstallBranch);
      CurrentDataHubVersion = CopyProperty (other.CurrentDataHubVersion);
      AvailableDataHubFileServerVersion = CopyProperty (other.AvailableDataHubFileServerVersion);
      DataHubFileServerVersionComparison = CopyProperty (other.DataHubFileServerVersionComparison);
      StatusOfDataHubFileServerVersionComparison = CopyProperty (other.StatusOfDataHubFileServerVersionComparison);
      CanUpgradeDataHubFileServerVersion = CopyProperty (other.CanUpgradeDataHubFileServerVersion);
      CanRestartDataHub = CopyProperty (other.CanRestartDataHub);
      PublicKeyFile = CopyProperty (other.PublicKeyFile);

      // An existing collection is kept and refilled rather than replaced, so anything bound to its
      // CollectionChanged stays attached. After CopyFrom, LicenseStates is never null, even when
      // other's list is null, in which case it ends up empty.
      if (LicenseStates == null) {
        LicenseStates = new ObservableCollection<LicenseState> (); 
      }
      // Clearing before adding means entries already present are not kept alongside the copied
      // ones.
      LicenseStates.Clear();

      // Each entry is added as the result of calling Copy on it, rather than as the same reference
      // taken from other's list.
      if (other.LicenseStates != null) {
        foreach (var item in other.LicenseStates) {
          LicenseStates.Add(item.Copy());
        }
      }
    }

    /// <summary>
    /// Virtual so a derived type can return its own type. That is what CopyProperty relies on when
    /// it calls Copy dynamically on nested objects.
    /// </summary>
    public virtual FeaturesConfiguration Copy() {
      var result = new FeaturesConfiguration();
      result.CopyFrom(this);
      return result;
    }
	  /// <summary>
	  /// Raised by the setters with the property's name. A clear of the license list raises no
	  /// event here.
	  /// </summary>
	  public event PropertyChangedEventHandler PropertyChanged;

	  public virtual void OnPropertyChanged(string propertyName) {
		  // Reads the delegate into a local once, so a handler removed between the null check and
		  // the call cannot cause a null invocation.
		  var handler = PropertyChanged;
		  if (handler != null) {
			  handler(this, new PropertyChangedEventArgs(propertyName));
		  }
	  }

    
    /// <summary>
    /// Explicit interface implementation that returns an empty sequence, so object-level validation
    /// through DataAnnotations' Validator finds no errors from this type.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
      yield break;
    }
  }
}
