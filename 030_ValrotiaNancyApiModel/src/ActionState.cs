using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Holds an enabled flag and its own settings list. Equality is reference identity, and Copy is
    /// deep.
    /// </summary>
    [DataContract]
    public class ActionState : IEquatable<ActionState>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionState" /> class.
        /// </summary>
        public ActionState()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionState" /> class.
        /// </summary>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="Properties">Properties.</param>
        public ActionState(bool? IsEnabled = null, ObservableCollection<SettingsProperty> Properties = null)
        {
            this.IsEnabled = IsEnabled;
            this.Properties = Properties;
        }

        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                // Reassigning an equal value, null included, raises no event.
                if (Nullable.Equals(_IsEnabled, value))
                {
                    return;
                }
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        private bool? _IsEnabled;

        /// <summary>
        /// Gets or Sets Properties
        /// </summary>
        [DataMember(Name="Properties", EmitDefaultValue=false)]
        public ObservableCollection<SettingsProperty> Properties
        {
            get
            {
                return _Properties;
            }
            set
            {
                // This compares by reference, so only assigning a different collection instance
                // raises the event. Mutating the current list raises nothing here.
                if (object.Equals(_Properties, value))
                {
                    return;
                }
                _Properties = value;
                OnPropertyChanged("Properties");
            }
        }
        private ObservableCollection<SettingsProperty> _Properties;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ActionState {\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            // Shows the collection's type name, not its items.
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
            return Equals(obj as ActionState);
        }

        /// <summary>
        /// Returns true if ActionState instances are equal
        /// </summary>
        /// <param name="other">Instance of ActionState to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ActionState other)
        {
            if (other == null)
                return false;

            // Reference identity. Equal field values do not make two states equal.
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
        /// Null, strings, primitives and enums are returned as-is. Any other type is copied through
        /// a run-time Copy() call, which throws if that type lacks one.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null) {
                return other;
            }

            Type valueType = other.GetType();

            if (Nullable.GetUnderlyingType(valueType) != null)
            {
                valueType = Nullable.GetUnderlyingType(valueType);
            }

            if (valueType.IsPrimitive || valueType.IsEnum || valueType == typeof(string))
            {
                return other;
            }

            return (T)(other as dynamic).Copy();
        }

        /// <summary>
        /// other must not be null. The existing Properties list is kept and refilled, so its
        /// subscribers see Clear then Add.
        /// </summary>
        public virtual void CopyFrom(ActionState other)
        {
            IsEnabled = CopyProperty(other.IsEnabled);
            if (Properties == null) Properties = new ObservableCollection<SettingsProperty>();
            Properties.Clear();
            // A null source list yields an empty target list. JSON then emits [] instead of
            // omitting the member.
            if (other.Properties != null)
            {
                foreach (var subitem in other.Properties)
                {
                    Properties.Add(subitem.Copy());
                }
            }
        }

        public virtual ActionState Copy()
        {
            var newobj = new ActionState();
            newobj.CopyFrom(this);
            return newobj;
        }
    
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // Always valid, because nothing is checked.
            yield break;
        }
    }
}
