/* 
 * Dynamic Node
 *
 * Dynamic Node API
 *
 * OpenAPI spec version: 1.0.0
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

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// TemplateList
    /// </summary>
    [DataContract]
    public class TemplateList : IEquatable<TemplateList>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateList" /> class.
        /// </summary>
        public TemplateList() {}
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateList" /> class.
        /// </summary>
        /// <param name="TemplateType">TemplateType.</param>
        /// <param name="Templates">Templates.</param>
        public TemplateList(string TemplateType = default(string), ObservableCollection<SaveTemplateParameters> Templates = default(ObservableCollection<SaveTemplateParameters>))
        {
            // No handler can be attached during construction, so these assignments raise nothing
            // observable.
            this.TemplateType = TemplateType;
            this.Templates = Templates;
        }

        /// <summary>
        /// Gets or Sets TemplateType
        /// </summary>
        [DataMember(Name="TemplateType", EmitDefaultValue=false)]
        public string TemplateType
        {
            get
            {
                return _TemplateType;
            }
            set
            {
                // The comparison is ordinal, so "Report" replacing "report" counts as a change and
                // raises PropertyChanged, while null replacing null does not.
                if (string.Equals(_TemplateType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _TemplateType = value;
                OnPropertyChanged("TemplateType");
            }
        }
        private string _TemplateType;

        /// <summary>
        /// Gets or Sets Templates
        /// </summary>
        [DataMember(Name="Templates", EmitDefaultValue=false)]
        public ObservableCollection<SaveTemplateParameters> Templates
        {
            get
            {
                return _Templates;
            }
            set
            {
                // This is a reference comparison, because ObservableCollection does not override
                // Equals. In-place edits to the list raise no PropertyChanged here.
                if (Equals(_Templates, value))
                {
                    return;
                }
                _Templates = value;
                OnPropertyChanged("Templates");
            }
        }
        private ObservableCollection<SaveTemplateParameters> _Templates;

        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class TemplateList {\n");
            sb.Append("  TemplateType: ").Append(TemplateType).Append("\n");
            // This writes the collection's type name, not the templates it holds.
            sb.Append("  Templates: ").Append(Templates).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Only DataMember properties are serialized, and null ones are omitted because
            // EmitDefaultValue is false.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as TemplateList);
        }

        /// <summary>
        /// Returns true if TemplateList instances are equal
        /// </summary>
        /// <param name="other">Instance of TemplateList to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(TemplateList other)
        {
            // Equality and the hash code below are reference identity from object. They do not
            // compare TemplateType or Templates.
            if (other == null)
            {
                return false;
            }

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
        /// Returns a deep copy of the given object or value
        /// Simple properties are copied over, but nested properties are only
        /// copied over if they are of object type that has a Copy() method.
        /// </summary>
        /// <param name="other">Any type of value or object</param>
        /// <returns>Deep copy of the given instance</returns>
        private T CopyProperty<T>(T other)
        {
            // pass through primitive types
            if (other == null)
            {
                return other;
            }

            var type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            // Strings are immutable, so TemplateType is shared rather than duplicated. Other types
            // need a Copy(), or the dynamic call throws at run time.
            if (type.IsPrimitive || type.IsEnum || type == typeof (string))
            {
                return other;
            }
            
            return (T)((dynamic) other).Copy();
        }

        /// <summary>
        /// Sets all properties to be deep copies of another instance of object of same type,
        /// if the properties have a Copy() method defined, and are not primitive types.
        /// Properties without a Copy() are not touched.
        /// </summary>
        /// <param name="other">Instance of TemplateList to be copied.</param>
        public virtual void CopyFrom(TemplateList other)
        {
            // other must not be null.
            TemplateType = CopyProperty(other.TemplateType);
            
            // Refilling the existing list keeps subscribers to its CollectionChanged attached;
            // they see a Reset and then one Add per template. A null source list leaves this one
            // empty, not null.
            var templates = Templates;
            if (templates == null)
                Templates = templates = new ObservableCollection<SaveTemplateParameters>();
            // A null template in the source list throws NullReferenceException during the refill.
            templates.Clear();
            if(other.Templates != null)
                foreach (var _item in other.Templates)
                    templates.Add(_item.Copy());
        }

        /// <summary>
        /// Returns a deep copy of this instance
        /// </summary>
        /// <returns>Deep copy of this instance</returns>
        public virtual TemplateList Copy()
        {
            // The copy always has a non-null Templates list, even when this instance's list is
            // null.
            var copy = new TemplateList();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Event fires whenever a property changes on this object.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Call the PropertyChangedEventHandler with given propertyName
        /// </summary>
        /// <param name="propertyName">Name of updated property</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy stops a handler removed between the null check and the call from
            // causing a null reference.
            var propertyChanged = PropertyChanged;
            if(propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // This always succeeds because no rules are checked.
            yield break;
        }
    }

}
