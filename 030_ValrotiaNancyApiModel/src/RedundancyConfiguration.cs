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
  /// OPC DA Redundancy configuration.
  /// </summary>

  [DataContract]
  public class RedundancyConfiguration : IEquatable<RedundancyConfiguration>, IValidatableObject, INotifyPropertyChanged {
    /// <summary>
    /// Initializes a new instance of the <see cref="RedundancyConfiguration" />class.
    /// </summary>
    public RedundancyConfiguration() { }
      /// <summary>
      /// Initializes a new instance of the <see cref="RedundancyConfiguration" />class.
      /// </summary>
      /// <param name="Enabled">Enabled.</param>/// <param name="RedundancyPairs">RedundancyPairs.</param>
      public RedundancyConfiguration(bool? Enabled = null, ObservableCollection<RedundancyPair> RedundancyPairs = null) {
      // A new instance has no subscribers yet, so the setters notify no one.
      this.Enabled = Enabled;
      this.RedundancyPairs = RedundancyPairs;
    }
        
    /// <summary>
    /// Gets or Sets Enabled    /// </summary> 
    [DataMember(Name="Enabled", EmitDefaultValue=false)]
    public bool? Enabled {
      get {
        return Enabled_;
      }

      set {
        // Nullable values compare by value: null to true raises the event, true to true does not.
        if (Equals(Enabled_, value)) {
          return;
        }

        Enabled_ = value;
        OnPropertyChanged("Enabled");
      }
    }
    private bool? Enabled_;

    /// <summary>
    /// Gets or Sets RedundancyPairs    /// </summary> 
    [DataMember(Name="RedundancyPairs", EmitDefaultValue=false)]
    public ObservableCollection<RedundancyPair> RedundancyPairs {
      get {
        return RedundancyPairs_;
      }

      set {
        // Collections compare by reference. A new collection raises the event even if it holds the
        // same pairs, and edits to the current collection raise nothing here.
        if (Equals(RedundancyPairs_, value)) {
          return;
        }

        RedundancyPairs_ = value;
        OnPropertyChanged("RedundancyPairs");
      }
    }
    private ObservableCollection<RedundancyPair> RedundancyPairs_;

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class RedundancyConfiguration {\n");
      sb.Append("  Enabled: ").Append(Enabled).Append("\n");
      // A collection prints its type name, not its pairs.
      sb.Append("  RedundancyPairs: ").Append(RedundancyPairs).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      // Null Enabled and null RedundancyPairs are omitted from the JSON. Enabled = false and an
      // empty list are written.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return Equals(obj as RedundancyConfiguration);
    }

    /// <summary>
    /// Returns true if RedundancyConfiguration instances are equal
    /// </summary>
    /// <param name="other">Instance of RedundancyConfiguration to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(RedundancyConfiguration other) {
      // Null is never equal.
      if ((object)other == null) {
        return false;
      }

      // This is reference equality. A configuration and its Copy() are not equal.
      return base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      // The hash follows the reference, so it agrees with Equals and ignores property values.
      return base.GetHashCode();
    }

    /// <summary>
    /// Copy the property values (with the C# keyword 'new') of the new instance based on 'other'
    /// </summary>
    /// <param name="other">The instance being copied</param>
    /// <returns>Property value</returns>
    private T CopyProperty<T> (T other) {
      // Null, or a bool? with no value, is returned as it is.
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
    public virtual void CopyFrom(RedundancyConfiguration other) {
      
        // other must not be null. A differing Enabled value raises PropertyChanged here.
        this.Enabled = CopyProperty(other.Enabled);
        
        // The existing collection is reused, so code holding it stays attached and sees a Clear
        // followed by one Add per pair. A null target gets a new collection, raising
        // PropertyChanged once.
        var redundancyPairs = this.RedundancyPairs;
        if (redundancyPairs == null) {
          this.RedundancyPairs = redundancyPairs = new ObservableCollection<RedundancyPair>();
        }
        redundancyPairs.Clear();
        // A null source list leaves an empty, non-null RedundancyPairs.
        if (other.RedundancyPairs != null) {
          foreach (var item_RedundancyPairs in other.RedundancyPairs) { // copy the list from the other instance
            // Each pair is copied. A null pair in the source throws NullReferenceException.
            redundancyPairs.Add(item_RedundancyPairs.Copy());
          }
        }
      }

    /// <summary>
    ///  Create and a new copy of RedundancyConfiguration object
    /// </summary>
    /// <returns>RedundancyConfiguration</returns>
    public virtual RedundancyConfiguration Copy() {
      var instance = new RedundancyConfiguration();
      // The fresh instance has no handlers yet, so copying raises nothing visible.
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
      // Using a local copy stops a handler removed between the check and the call from causing a
      // NullReferenceException.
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
      // There are no rules, so validation always passes.
      yield break;
    }
  }
}
