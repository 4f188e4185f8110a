using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Pairs a name with an ActionDefinition. Copy duplicates the definition deeply rather than
    /// sharing it.
    /// </summary>
    [DataContract]
    public class ActionTemplate : IEquatable<ActionTemplate>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionTemplate" /> class.
        /// </summary>
        public ActionTemplate()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionTemplate" /> class.
        /// </summary>
        /// <param name="TemplateName">TemplateName.</param>
        /// <param name="ActionDefinition">ActionDefinition.</param>
        public ActionTemplate(string TemplateName = null, ActionDefinition ActionDefinition = null)
        {
            this.TemplateName = TemplateName;
            this.ActionDefinition = ActionDefinition;
        }

        /// <summary>
        /// Gets or Sets TemplateName
        /// </summary>
        [DataMember(Name="TemplateName", EmitDefaultValue=false)]
        public string TemplateName
        {
            get
            {
                return _TemplateName;
            }
            set
            {
                // Ordinal comparison, so a case-only difference counts as a change.
                if (string.Equals(_TemplateName, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _TemplateName = value;
                OnPropertyChanged("TemplateName");
            }
        }
        private string _TemplateName;

        /// <summary>
        /// Gets or Sets ActionDefinition
        /// </summary>
        [DataMember(Name="ActionDefinition", EmitDefaultValue=false)]
        public ActionDefinition ActionDefinition
        {
            get
            {
                return _ActionDefinition;
            }
            set
            {
                // ActionDefinition equality is reference identity. Assigning a separate but
                // identical definition raises the event.
                if (object.Equals(_ActionDefinition, value))
                {
                    return;
                }
                _ActionDefinition = value;
                OnPropertyChanged("ActionDefinition");
            }
        }
        private ActionDefinition _ActionDefinition;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ActionTemplate {\n");
            sb.Append("  TemplateName: ").Append(TemplateName).Append("\n");
            // Embeds the definition's own multi-line text, so the nested output is not indented.
            sb.Append("  ActionDefinition: ").Append(ActionDefinition).Append("\n");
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
            return Equals(obj as ActionTemplate);
        }

        /// <summary>
        /// Returns true if ActionTemplate instances are equal
        /// </summary>
        /// <param name="other">Instance of ActionTemplate to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ActionTemplate other)
        {
            if (other == null)
                return false;

            // Reference identity, consistent with GetHashCode.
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
        /// A non-null ActionDefinition falls through to the dynamic Copy() call, so it is cloned,
        /// not shared.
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

        public virtual void CopyFrom(ActionTemplate other)
        {
            TemplateName = CopyProperty(other.TemplateName);
            // The template always receives a fresh definition instance, so PropertyChanged fires
            // even when the source content matches. A null source definition sets null.
            ActionDefinition = CopyProperty(other.ActionDefinition);
        }

        /// <summary>
        /// The copy's definition is detached: editing one template's definition never changes the
        /// other's.
        /// </summary>
        public virtual ActionTemplate Copy()
        {
            var newobj = new ActionTemplate();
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
            // No members are checked, so validation always succeeds.
            yield break;
        }
    }
}
