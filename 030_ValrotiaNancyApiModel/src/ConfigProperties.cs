using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Valrotia.NancyApi.Client;

namespace Valrotia.NancyApi.Model {
  [DataContract]
  public class ConfigProperties :  IEquatable<ConfigProperties>, IValidatableObject, INotifyPropertyChanged
  {
    ObservableCollection<SettingsProperty> properties;
    public ConfigProperties()
    {
    }
    public ConfigProperties(ObservableCollection<SettingsProperty> Properties = default(ObservableCollection<SettingsProperty>))
    {
      this.Properties = Properties;
    }
    
    /// <summary>
    /// This is serialized under the capitalized name "Properties". A null list is omitted from the
    /// output.
    /// </summary>
    [DataMember(Name="Properties", EmitDefaultValue=false)]
    public ObservableCollection<SettingsProperty> Properties
    {
      get {
        return this.properties;
      }
      set {
        // For a collection this compares references. Assigning a different list with the same
        // items still raises the event, while adding or removing items raises nothing from this
        // class.
        if (!object.Equals(this.properties, value)) {
          this.properties = value;
          this.OnPropertyChanged("Properties");
        }
      }
    }
    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class ConfigProperties {\n");
      // The list prints as its type name, not its items.
      sb.Append("  Properties: ").Append(Properties).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson()
    {
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      return this.Equals(obj as ConfigProperties);
    }

    /// <summary>
    /// Returns true if ConfigProperties instances are equal
    /// </summary>
    /// <param name="other">Instance of ConfigProperties to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(ConfigProperties other)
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
      unchecked 
      {
        return base.GetHashCode();
      }
    }

    

    private T CopyProperty<T>(T other) {
      if (other == null) {
        return (T)other;
      }
      var type = other.GetType();
      if (Nullable.GetUnderlyingType(type) != null) {
        type = Nullable.GetUnderlyingType(type);
      }
      if (type.IsPrimitive || type.IsEnum || type == typeof(string)) {
        return (T)other;
      }
      else {
        return ((dynamic)other).Copy();
      }
    }
    /// <summary>
    /// An existing list is kept, cleared and refilled, so its own collection-change subscribers see
    /// the clear and each add. Properties is raised only when the list was null. Every item is
    /// copied through its own Copy, so the source list must hold no null items.
    /// </summary>
    public virtual void CopyFrom(ConfigProperties other) {
      (Properties = Properties ?? new ObservableCollection<SettingsProperty>()).Clear();
      if (other.Properties != null) {
        foreach (var i_Properties in other.Properties) {
          Properties.Add(i_Properties.Copy());
        }
      }
    }
    public virtual ConfigProperties Copy() {
      // A fresh instance has no subscribers, so filling it raises nothing outside.
      var res = new ConfigProperties();
      res.CopyFrom(this);
      return res;
    }
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName) {
      // Reading the event once means an unsubscribe between the check and the call cannot leave a
      // null handler.
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    /// <summary>
    /// To validate all properties of the instance
    /// </summary>
    /// <param name="validationContext">Validation context</param>
    /// <returns>Validation result</returns>
    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
      // Reports no errors, since the list carries no constraint.
      yield break;
    }
  }
}
