using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
 
namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Holds a list of e-mail actions. Only DataMember properties reach the JSON, and a null list
    /// is left out.
    /// </summary>
    [DataContract]
    public class EmailActionSet : IEquatable<EmailActionSet>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    { 
        public EmailActionSet() { }
            
        /// <summary>
        /// The collection is stored as given, not copied, so later changes to it show through here.
        /// </summary>
        public EmailActionSet(ObservableCollection<EmailAction> EmailActions = null)
        {
            this.EmailActions = EmailActions;
        }

        /// <summary>
        /// Quick summary of EmailActions
        /// </summary>
        /// <value>Quick summary of EmailActions</value>
        [DataMember(Name="EmailActions", EmitDefaultValue=false)]
        public ObservableCollection<EmailAction> EmailActions
        {
            get { return _EmailActions; }
            set 
            {
                // ObservableCollection keeps reference Equals, so only a different collection
                // instance raises a change. Adding or removing items raises just the collection's
                // own events.
                if(!object.Equals(_EmailActions, value))
                {
                    _EmailActions = value;
                    this.OnPropertyChanged("EmailActions");
                }
            }
        }
        private ObservableCollection<EmailAction> _EmailActions;

  
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class EmailActionSet {\n");
            // ObservableCollection has no ToString of its own, so this prints its type name, not
            // the actions.
            sb.Append("  EmailActions: ").Append(EmailActions).Append("\n");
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
            return this.Equals(obj as EmailActionSet);
        }

        /// <summary>
        /// Returns true if EmailActionSet instances are equal
        /// </summary>
        /// <param name="other">Instance of EmailActionSet to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(EmailActionSet other)
        {
            if (other == null)
                return false;

            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
         }

        #region Operators

        /// <summary>
        /// Copies a value, calling its Copy method unless it is a primitive, an enum or a string.
        /// </summary>
        /// <param name="other">The value to copy.</param>
        /// <returns>The copied value.</returns>
        private T CopyProperty<T>(T other)
        {
            if (other == null) return other;

            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null) type = Nullable.GetUnderlyingType(type);

            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }

            dynamic d = other;
            return (T)d.Copy();
        }

        /// <summary>
        /// Copies all properties from the other object into the current instance.
        /// </summary>
        /// <param name="other">The object to copy properties from.</param>
        public virtual void CopyFrom(EmailActionSet other)
        {
            // The existing collection is kept and refilled, so CollectionChanged subscribers stay
            // attached. PropertyChanged fires only when a new list has to be created.
            if (EmailActions == null)
                EmailActions = new ObservableCollection<EmailAction>();
            
            // Clear runs before other is read, so copying an instance into itself leaves the list
            // empty. Clear raises a reset, then each Add raises its own event.
            EmailActions.Clear();
            // A null source list gives an empty list, not null. Each item is copied, so no
            // EmailAction is shared; a null item throws.
            if (other.EmailActions != null)
                foreach (var item in other.EmailActions)
                    EmailActions.Add(item.Copy());
        }

        /// <summary>
        /// Clones the current instance.
        /// </summary>
        public virtual EmailActionSet Copy()
        {
            // The copy never has a null EmailActions, even if this one does.
            EmailActionSet instance = new EmailActionSet();
            instance.CopyFrom(this);
            return instance;
        }

#endregion Operators

#region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
#endregion INotifyPropertyChanged

#region IValidatableObject
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
#endregion IValidatableObject
    }

}
