using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;


namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Represents a Condition statement
    /// </summary>
    [DataContract]
        public class Condition : IEquatable<Condition>, IValidatableObject, INotifyPropertyChanged
    { 
        private bool? _Arranged;

        private ObservableCollection<ConditionClause> _ConditionClauses;

        /// <summary>
        /// Initializes a new instance of the <see cref="Condition" /> class.
        /// </summary>

        public Condition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Condition" /> class.
        /// </summary>

        public Condition(bool? Arranged = null, ObservableCollection<ConditionClause> ConditionClauses = null)
        {
            this.Arranged = Arranged;
            this.ConditionClauses = ConditionClauses;
        }
        
        /// <summary>
        /// Gets or Sets Arranged
        /// </summary>
        [DataMember(Name="arranged", EmitDefaultValue=false)]
        public bool? Arranged
        {
            // The JSON member is "arranged" in lowercase, unlike the other members. Renaming the
            // property leaves that wire name unchanged.
            get{ return _Arranged;}
            set
            {
                // This is a lifted comparison: null, false and true are distinct, so any switch
                // between them notifies.
                if (_Arranged == value)
                {
                    return;
                }
                _Arranged = value;
                OnPropertyChanged("Arranged");
            }
        }

        /// <summary>
        /// Gets or Sets ConditionClauses
        /// </summary>
        [DataMember(Name="ConditionClauses", EmitDefaultValue=false)]
        public ObservableCollection<ConditionClause> ConditionClauses
        {
            get{ return _ConditionClauses;}
            set
            {
                // ObservableCollection compares by reference, so a different list with the same
                // clauses still notifies. Changes inside the list raise no PropertyChanged here.
                if (Object.Equals(_ConditionClauses, value))
                {
                    return;
                }
                _ConditionClauses = value;
                OnPropertyChanged("ConditionClauses");
            }
        }
          
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class Condition {\n");
            sb.Append("  Arranged: ").Append(Arranged).Append("\n");
            // Append prints the collection's type name, not the clauses. A null list prints
            // nothing.
            sb.Append("  ConditionClauses: ").Append(ConditionClauses).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // A null Arranged or a null clause list is omitted because of EmitDefaultValue=false.
            // Arranged false is still written.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as Condition);
        }

        /// <summary>
        /// Returns true if Condition instances are equal
        /// </summary>
        /// <param name="other">Instance of Condition to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(Condition other)
        {
            if (other == null)
                return false;
                
            // Equality is object identity, so conditions with equal clauses are not equal. The
            // hash code follows the same rule.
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
        
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            var type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            if (type.IsPrimitive || type.IsEnum || type == typeof (string))
                return other;

            return ((dynamic) other).Copy();
        }

        public virtual void CopyFrom(Condition other)
        {
            // other must not be null. Arranged is set before the clauses, so its PropertyChanged
            // comes first when it differs.
            Arranged = CopyProperty(other.Arranged);
            // The existing list is reused, so bound views see a Clear followed by Adds. Afterwards
            // the list is never null, so copying a condition with no list yields an empty one that
            // serializes as [].
            var destination = ConditionClauses ?? (ConditionClauses = new ObservableCollection<ConditionClause>());

            // other must not be this instance. The source list would be cleared before the loop
            // reads it.
            destination.Clear();

            if (other.ConditionClauses != null)
            {
                foreach (var item in other.ConditionClauses)
                {
                    // Each clause is cloned, so the copy shares no clause objects with the source.
                    // A null clause in the source list throws here.
                    destination.Add(item.Copy());
                }
            }
        }

        public virtual Condition Copy()
        {
            var copy = new Condition();
            copy.CopyFrom(this);
            return copy;
        }
        
        /// <summary>
        /// Property that raises notifications that a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so a concurrent unsubscribe cannot null it between
            // the check and the call.
            var propertyChanged = PropertyChanged;

            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation always succeeds.
            yield break;
        }
    }
}
