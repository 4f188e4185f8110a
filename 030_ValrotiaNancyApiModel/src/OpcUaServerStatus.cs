using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using OpenAPIDateConverter = Valrotia.NancyApi.Client.OpenAPIDateConverter;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Serialised through DataMember names. A null Sessions is omitted from the output.
    /// </summary>
    [DataContract]
    public class OpcUaServerStatus : IEquatable<OpcUaServerStatus>, IValidatableObject, INotifyPropertyChanged
    {
        private ObservableCollection<OpcUaSessionStatus> _sessions;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaServerStatus" /> class.
        /// </summary>
        public OpcUaServerStatus()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaServerStatus" /> class.
        /// </summary>
        /// <param name="Sessions">List of OPC UA sessions and their statuses..</param>
        public OpcUaServerStatus(ObservableCollection<OpcUaSessionStatus> Sessions = default)
        {
            // The collection is kept by reference, so later changes to the caller's list show up
            // here.
            this.Sessions = Sessions;
        }
        
        /// <summary>
        /// List of OPC UA sessions and their statuses.
        /// </summary>
        /// <value>List of OPC UA sessions and their statuses.</value>
        [DataMember(Name="Sessions", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaSessionStatus> Sessions
        {
            get{ return _sessions;}
            set
            {
                // Static object.Equals compares the collection by reference. Assigning the same
                // instance again raises no event.
                if (!Equals(_sessions, value))
                {
                    _sessions = value;
                    OnPropertyChanged("Sessions");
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
            sb.Append("class OpcUaServerStatus {\n");
            sb.Append("  Sessions: ").Append(Sessions).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Any object that is not an OpcUaServerStatus, including null, compares as not equal.
            return this.Equals(obj as OpcUaServerStatus);
        }

        /// <summary>
        /// Returns true if OpcUaServerStatus instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaServerStatus to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaServerStatus other)
        {
            if (other == null)
                return false;

            // Equality is reference identity only, so a Copy() is never equal to its source.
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

        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            Type t = other.GetType();

            if (Nullable.GetUnderlyingType(t) != null)
            {
                t = Nullable.GetUnderlyingType(t);
            }

            if (t.IsPrimitive || t.IsEnum || t == typeof (String))
            {
                return other;
            }

            return (T) ((dynamic) other).Copy();
        }

        /// <summary>
        /// Makes a copy of the values in another object to this one.
        /// </summary>
        /// <param name="other">The object from which to copy values</param>
        public virtual void CopyFrom(OpcUaServerStatus other)
        {            
            // The existing collection is reused so that CollectionChanged subscribers stay
            // attached. Afterwards Sessions is never null, so a null source becomes an empty list.
            if (this.Sessions == null)
            {
                this.Sessions = new ObservableCollection<OpcUaSessionStatus>();
            }
            this.Sessions.Clear();
            if (other.Sessions != null)
            {
                foreach (var elem in other.Sessions)
                {
                    // Each session is deep-copied. other and every element must be non-null, or a
                    // NullReferenceException is thrown.
                    this.Sessions.Add(elem.Copy());
                }
            }
        }

        /// <summary>
        /// Makes a copy of this instance
        /// </summary>        
        public virtual OpcUaServerStatus Copy()
        {
            var copy = new OpcUaServerStatus();
            copy.CopyFrom(this);

            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies anything that's subscribed that the property of the object has changed.
        /// </summary>
        /// <param name="propertyName">The property that has changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is taken as a local snapshot so a concurrent unsubscribe cannot null it
            // between the check and the call.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Validation hook so we can add operation specific rules to the reflection based validation constraints.
        /// </summary>
        /// <param name="validationContext">Context object for the type being validated</param>
        /// <returns>Always returns an empty enumerator</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
