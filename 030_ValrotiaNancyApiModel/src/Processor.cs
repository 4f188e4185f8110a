using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// Defines a processor stored in the system.
  /// </summary>

  [DataContract]
  public class Processor : IEquatable<Processor>, IValidatableObject, INotifyPropertyChanged {
    /// <summary>
    /// Initializes a new instance of the <see cref="Processor" />class.
    /// </summary>
    public Processor() { }
      /// <summary>
      /// Initializes a new instance of the <see cref="Processor" />class.
      /// </summary>
      /// <param name="ProcessorType">ProcessorType.</param>/// <param name="IsEnabled">IsEnabled.</param>/// <param name="StateProperties">StateProperties.</param>/// <param name="ActionProperties">ActionProperties.</param>
      public Processor(HistorianPluginType ProcessorType = null, bool? IsEnabled = null, ObservableCollection<SettingsProperty> StateProperties = null, ObservableCollection<SettingsProperty> ActionProperties = null) {
      // The setters run, but a new instance has no subscribers to notify.
      this.ProcessorType = ProcessorType;
      this.IsEnabled = IsEnabled;
      this.StateProperties = StateProperties;
      this.ActionProperties = ActionProperties;
    }
        
    /// <summary>
    /// Gets or Sets ProcessorType    /// </summary> 
    [DataMember(Name="ProcessorType", EmitDefaultValue=false)]
    public HistorianPluginType ProcessorType {
      get {
        return ProcessorType_;
      }

      set {
        // static object.Equals skips only when both values are null or the current value's Equals
        // reports a match.
        if (Equals(ProcessorType_, value)) {
          return;
        }

        ProcessorType_ = value;
        OnPropertyChanged("ProcessorType");
      }
    }
    private HistorianPluginType ProcessorType_;

    /// <summary>
    /// Gets or Sets IsEnabled    /// </summary> 
    [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
    public bool? IsEnabled {
      get {
        return IsEnabled_;
      }

      set {
        if (Equals(IsEnabled_, value)) {
          return;
        }

        IsEnabled_ = value;
        OnPropertyChanged("IsEnabled");
      }
    }
    private bool? IsEnabled_;

    /// <summary>
    /// Gets or Sets StateProperties    /// </summary> 
    [DataMember(Name="StateProperties", EmitDefaultValue=false)]
    public ObservableCollection<SettingsProperty> StateProperties {
      get {
        return StateProperties_;
      }

      set {
        // Collections compare by reference. Assigning a new collection with the same items raises
        // the event, while adding to the current collection raises only its own CollectionChanged.
        if (Equals(StateProperties_, value)) {
          return;
        }

        StateProperties_ = value;
        OnPropertyChanged("StateProperties");
      }
    }
    private ObservableCollection<SettingsProperty> StateProperties_;

    /// <summary>
    /// Gets or Sets ActionProperties    /// </summary> 
    [DataMember(Name="ActionProperties", EmitDefaultValue=false)]
    public ObservableCollection<SettingsProperty> ActionProperties {
      get {
        return ActionProperties_;
      }

      set {
        if (Equals(ActionProperties_, value)) {
          return;
        }

        ActionProperties_ = value;
        OnPropertyChanged("ActionProperties");
      }
    }
    private ObservableCollection<SettingsProperty> ActionProperties_;

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class Processor {\n");
      sb.Append("  ProcessorType: ").Append(ProcessorType).Append("\n");
      sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
      // Appending a collection prints its type name, not its items.
      sb.Append("  StateProperties: ").Append(StateProperties).Append("\n");
      sb.Append("  ActionProperties: ").Append(ActionProperties).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      // A null collection is left out of the JSON, while an empty one is written as [].
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return Equals(obj as Processor);
    }

    /// <summary>
    /// Returns true if Processor instances are equal
    /// </summary>
    /// <param name="other">Instance of Processor to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(Processor other) {
      if ((object)other == null) {
        return false;
      }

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
    /// Copy the property values (with the C# keyword 'new') of the new instance based on 'other'
    /// </summary>
    /// <param name="other">The instance being copied</param>
    /// <returns>Property value</returns>
    private T CopyProperty<T> (T other) {
      if (other == null) {
        return other;
      }

      // de-nullable
      Type otherType = other.GetType();
      if (Nullable.GetUnderlyingType(otherType) != null) {
        otherType = Nullable.GetUnderlyingType(otherType);
      }

      // primitives or enum or string
      if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string)) {
        return other;
      } else {
        // complex object defined in the model
        return  ((dynamic) other).Copy();
      }
    }

    /// <summary>
    /// Copy the property values (with the C# keyword 'new') of the new instance based on 'other'
    /// </summary>
    /// <param name="other">The instance being copied</param>
    public virtual void CopyFrom(Processor other) {
      
        // The run-time Copy() call requires ProcessorType's type to expose a public Copy(). A null
        // value copies as null.
        this.ProcessorType = CopyProperty(other.ProcessorType);
        
        this.IsEnabled = CopyProperty(other.IsEnabled);
        
        // The existing collection is kept and refilled rather than replaced, so code holding it
        // sees a Clear and then one Add per item. Only a null target gets a new collection, which
        // raises PropertyChanged once.
        var stateProperties = this.StateProperties;
        if (stateProperties == null) {
          this.StateProperties = stateProperties = new ObservableCollection<SettingsProperty>();
        }
        stateProperties.Clear();
        // A null source list leaves an empty, non-null list here, so after CopyFrom
        // StateProperties is never null.
        if (other.StateProperties != null) {
          foreach (var item_StateProperties in other.StateProperties) { // copy the list from the other instance
            // Each item is a separate copy. A null element in the source throws
            // NullReferenceException.
            stateProperties.Add(item_StateProperties.Copy());
          }
        }
        
        // The same rules as for StateProperties apply: the collection is reused, and a null source
        // becomes an empty list.
        var actionProperties = this.ActionProperties;
        if (actionProperties == null) {
          this.ActionProperties = actionProperties = new ObservableCollection<SettingsProperty>();
        }
        actionProperties.Clear();
        if (other.ActionProperties != null) {
          foreach (var item_ActionProperties in other.ActionProperties) { // copy the list from the other instance
            // Items are copied one by one, so the two processors never share a SettingsProperty.
            actionProperties.Add(item_ActionProperties.Copy());
          }
        }
      }

    /// <summary>
    ///  Create and a new copy of Processor object
    /// </summary>
    /// <returns>Processor</returns>
    public virtual Processor Copy() {
      var instance = new Processor();
      // A new instance has no handlers, so the copy's events go unobserved.
      instance.CopyFrom(this);
      
      return instance;
    }

    /// <summary>
    /// property changed event
    /// </summary>
	#pragma warning disable 0067
    public event PropertyChangedEventHandler PropertyChanged;
	#pragma warning restore 0067

    /// <summary>
    /// Called when a property is changed
    /// </summary>
    /// <param name="propertyName">name of the changed property</param>    
    public virtual void OnPropertyChanged(string propertyName) {
      // Reading the delegate into a local first prevents a NullReferenceException if the last
      // handler is removed between the check and the call.
      var handler = PropertyChanged;
      if (handler != null) {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// to validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      // No rules are checked; every instance is valid.
      yield break;
    }
  }
}
