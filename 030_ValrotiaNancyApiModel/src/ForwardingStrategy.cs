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
  /// Describes how messages are forwarded. It follows the same change-notification, copy and
  /// reference-equality rules as the other models.
  /// </summary>
  [DataContract]
  public class ForwardingStrategy :  IEquatable<ForwardingStrategy>, IValidatableObject, INotifyPropertyChanged
  {
    private string _Label;
    private string _HistoryLabel;
    private int? _ChunkSize;
    private string _ChunkQuery;
    private int? _UseCount;
    private bool? _NoAck;
    private ObservableCollection<SettingsProperty> _Settings;

    public ForwardingStrategy() {
    }

    public ForwardingStrategy(string Label = null, string HistoryLabel = null, int? ChunkSize = null, string ChunkQuery = null, int? UseCount = null, bool? NoAck = null, ObservableCollection<SettingsProperty> Settings = null) {
      this.Label = Label;
      this.HistoryLabel = HistoryLabel;
      this.ChunkSize = ChunkSize;
      this.ChunkQuery = ChunkQuery;
      this.UseCount = UseCount;
      this.NoAck = NoAck;
      this.Settings = Settings;
    }
    
    /// <summary>
    /// Gets or Sets Label
    /// </summary>
    [DataMember(Name="Label", EmitDefaultValue=false)]
    public string Label {
      get { 
			  return _Label;
		  }
		  set {
			  // This is an ordinal comparison: a change in letter case alone raises the event,
			  // while null over null does not.
			  if (String.Equals(_Label, value, StringComparison.Ordinal)) {
				  return;
			  }

			  _Label = value;
			  OnPropertyChanged("Label");
		  } 
		}

		/// <summary>
    /// Gets or Sets HistoryLabel
    /// </summary>
    [DataMember(Name="HistoryLabel", EmitDefaultValue=false)]
    public string HistoryLabel {
      get { 
			  return _HistoryLabel;
		  }
		  set {
			  if (String.Equals(_HistoryLabel, value, StringComparison.Ordinal)) {
				  return;
			  }

			  _HistoryLabel = value;
			  OnPropertyChanged("HistoryLabel");
		  } 
		}

		/// <summary>
    /// Gets or Sets ChunkSize
    /// </summary>
    [DataMember(Name="ChunkSize", EmitDefaultValue=false)]
    public int? ChunkSize {
      get { 
			  return _ChunkSize;
		  }
		  set {
			  // A boxed int? compares by value, so re-assigning the same chunk size is silent; 0
			  // replacing null is a change.
			  if (Object.Equals(_ChunkSize, value)) {
				  return;
			  }

			  _ChunkSize = value;
			  OnPropertyChanged("ChunkSize");
		  } 
		}

		/// <summary>
    /// Gets or Sets ChunkQuery
    /// </summary>
    [DataMember(Name="ChunkQuery", EmitDefaultValue=false)]
    public string ChunkQuery {
      get { 
			  return _ChunkQuery;
		  }
		  set {
			  if (String.Equals(_ChunkQuery, value, StringComparison.Ordinal)) {
				  return;
			  }

			  _ChunkQuery = value;
			  OnPropertyChanged("ChunkQuery");
		  } 
		}

		/// <summary>
    /// Gets or Sets UseCount
    /// </summary>
    [DataMember(Name="UseCount", EmitDefaultValue=false)]
    public int? UseCount {
      get { 
			  return _UseCount;
		  }
		  set {
			  if (Object.Equals(_UseCount, value)) {
				  return;
			  }

			  _UseCount = value;
			  OnPropertyChanged("UseCount");
		  } 
		}

		/// <summary>
    /// Gets or Sets NoAck
    /// </summary>
    [DataMember(Name="NoAck", EmitDefaultValue=false)]
    public bool? NoAck {
      get { 
			  return _NoAck;
		  }
		  set {
			  if (Object.Equals(_NoAck, value)) {
				  return;
			  }

			  _NoAck = value;
			  OnPropertyChanged("NoAck");
		  } 
		}

		/// <summary>
    /// Gets or Sets Settings
    /// </summary>
    [DataMember(Name="Settings", EmitDefaultValue=false)]
    public ObservableCollection<SettingsProperty> Settings {
      get { 
			  return _Settings;
		  }
		  set {
			  // This is a reference check. A different collection with the same items still raises
			  // the event, and in-place edits to Settings raise nothing on this object.
			  if (Object.Equals(_Settings, value)) {
				  return;
			  }

			  _Settings = value;
			  OnPropertyChanged("Settings");
		  } 
		}


    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class ForwardingStrategy {\n");
      sb.Append("  Label: ").Append(Label).Append("\n");
      sb.Append("  HistoryLabel: ").Append(HistoryLabel).Append("\n");
      sb.Append("  ChunkSize: ").Append(ChunkSize).Append("\n");
      sb.Append("  ChunkQuery: ").Append(ChunkQuery).Append("\n");
      sb.Append("  UseCount: ").Append(UseCount).Append("\n");
      sb.Append("  NoAck: ").Append(NoAck).Append("\n");
      // Prints the collection's type name, not its items.
      sb.Append("  Settings: ").Append(Settings).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      // Null members are omitted because EmitDefaultValue is false, and the names come from the
      // DataMember attributes.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return this.Equals(obj as ForwardingStrategy);
    }

    /// <summary>
    /// Returns true if ForwardingStrategy instances are equal
    /// </summary>
    /// <param name="other">Instance of ForwardingStrategy to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(ForwardingStrategy other) {
      // Check if other is null
      if (other == null) {
        return false;
      }

      // Only the same instance is equal, so a copy never equals its original.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      return base.GetHashCode();
    }

    /// <summary>
    /// Helper method to create a copy of expected type. The cloning retains derived types 
    /// e.g. in the paged response case
    /// </summary>
    /// <returns>Copy with base type</returns>
    private T CopyProperty<T>(T other) {
      if (other == null) {
        return other;
      }

      Type type = other.GetType();
      if (Nullable.GetUnderlyingType(type) != null) {
        type = Nullable.GetUnderlyingType(type);
      }
      // Immutable values are returned as-is; anything else must expose Copy() or the dynamic call
      // fails at runtime.
      if (type.IsPrimitive || type.IsEnum || type == typeof(string)) {
        return other;
      }

      // This will call the Copy() method of the actual derived object which might be derived i.e. in paged response
      return ((dynamic) other).Copy();
    }

    /// <summary>
    /// Create a lightweight copy for caching purposes
    /// </summary>
    public virtual void CopyFrom(ForwardingStrategy other) {
      Label = CopyProperty (other.Label);
      HistoryLabel = CopyProperty (other.HistoryLabel);
      ChunkSize = CopyProperty (other.ChunkSize);
      ChunkQuery = CopyProperty (other.ChunkQuery);
      UseCount = CopyProperty (other.UseCount);
      NoAck = CopyProperty (other.NoAck);

      // The current Settings instance is reused so existing subscribers keep receiving its
      // collection events. A null source list leaves this one empty rather than null.
      if (Settings == null) {
        Settings = new ObservableCollection<SettingsProperty> (); 
      }
      Settings.Clear();

      if (other.Settings != null) {
        foreach (var item in other.Settings) {
          // Each item gets its own copy, so editing a copied setting never touches the original. A
          // null entry would throw.
          Settings.Add(item.Copy());
        }
      }
    }

    /// <summary>
    /// The copy always has a non-null Settings, which may differ from a source whose Settings was
    /// null.
    /// </summary>
    public virtual ForwardingStrategy Copy() {
      var result = new ForwardingStrategy();
      result.CopyFrom(this);
      return result;
    }
	  public event PropertyChangedEventHandler PropertyChanged;

	  public virtual void OnPropertyChanged(string propertyName) {
		  // The handler is captured before the call so a concurrent unsubscribe cannot null it
		  // mid-check.
		  var handler = PropertyChanged;
		  if (handler != null) {
			  handler(this, new PropertyChangedEventArgs(propertyName));
		  }
	  }

    
    /// <summary>
    /// There are no rules, so every instance is reported valid, including a null ChunkSize or a
    /// missing Label.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
      yield break;
    }
  }
}
