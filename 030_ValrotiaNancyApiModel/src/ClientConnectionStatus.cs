using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;


namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Client Connection Status
    /// </summary>
    [DataContract]
        public class ClientConnectionStatus : IEquatable<ClientConnectionStatus>, IValidatableObject, INotifyPropertyChanged
    { 
        private string _ConnectionName;

        private string _LocalDomain;

        private string _RemoteDomain;

        private string _Status;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientConnectionStatus" /> class.
        /// </summary>

        public ClientConnectionStatus()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientConnectionStatus" /> class.
        /// </summary>

        public ClientConnectionStatus(string ConnectionName = null, string LocalDomain = null, string RemoteDomain = null, string Status = null)
        {
            // Each value goes through its setter. No handler can be attached yet, so construction
            // raises no visible events.
            this.ConnectionName = ConnectionName;
            this.LocalDomain = LocalDomain;
            this.RemoteDomain = RemoteDomain;
            this.Status = Status;
        }
        
        /// <summary>
        /// Gets or Sets ConnectionName
        /// </summary>
        [DataMember(Name="ConnectionName", EmitDefaultValue=false)]
        public string ConnectionName
        {
            get{ return _ConnectionName;}
            set
            {
                // The comparison is ordinal, so only an exact character match counts as unchanged
                // and "Up" to "up" notifies. Assigning the same value raises no PropertyChanged.
                if (string.Equals(_ConnectionName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ConnectionName = value;
                OnPropertyChanged("ConnectionName");
            }
        }

        /// <summary>
        /// Gets or Sets LocalDomain
        /// </summary>
        [DataMember(Name="LocalDomain", EmitDefaultValue=false)]
        public string LocalDomain
        {
            get{ return _LocalDomain;}
            set
            {
                if (string.Equals(_LocalDomain, value, StringComparison.Ordinal))
                {
                    return;
                }
                _LocalDomain = value;
                OnPropertyChanged("LocalDomain");
            }
        }

        /// <summary>
        /// Gets or Sets RemoteDomain
        /// </summary>
        [DataMember(Name="RemoteDomain", EmitDefaultValue=false)]
        public string RemoteDomain
        {
            get{ return _RemoteDomain;}
            set
            {
                if (string.Equals(_RemoteDomain, value, StringComparison.Ordinal))
                {
                    return;
                }
                _RemoteDomain = value;
                OnPropertyChanged("RemoteDomain");
            }
        }

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public string Status
        {
            get{ return _Status;}
            set
            {
                if (string.Equals(_Status, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Status = value;
                OnPropertyChanged("Status");
            }
        }
          
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ClientConnectionStatus {\n");
            // A null value appends nothing, leaving the label with an empty tail.
            sb.Append("  ConnectionName: ").Append(ConnectionName).Append("\n");
            sb.Append("  LocalDomain: ").Append(LocalDomain).Append("\n");
            sb.Append("  RemoteDomain: ").Append(RemoteDomain).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null strings are omitted from the JSON because of EmitDefaultValue=false. An empty
            // string is still written.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ClientConnectionStatus);
        }

        /// <summary>
        /// Returns true if ClientConnectionStatus instances are equal
        /// </summary>
        /// <param name="other">Instance of ClientConnectionStatus to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ClientConnectionStatus other)
        {
            if (other == null)
                return false;
                
            // Equality is object identity, so two instances with the same four strings are not
            // equal. The hash code matches that rule.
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
            // For a value-type T this test is false. For a nullable without a value, that empty
            // value is returned.
            if (other == null)
                return other;

            var type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            // Strings, primitives and enums are immutable or copied by value, so they are returned
            // as they are.
            if (type.IsPrimitive || type.IsEnum || type == typeof (string))
                return other;

            // Any other type is cloned through a Copy() bound at runtime. A type without a public
            // parameterless Copy throws a RuntimeBinderException.
            return ((dynamic) other).Copy();
        }

        public virtual void CopyFrom(ClientConnectionStatus other)
        {
            // other must not be null. Each setter notifies only for values that differ, so copying
            // from an equal instance raises no events.
            ConnectionName = CopyProperty(other.ConnectionName);
            LocalDomain = CopyProperty(other.LocalDomain);
            RemoteDomain = CopyProperty(other.RemoteDomain);
            Status = CopyProperty(other.Status);
        }

        public virtual ClientConnectionStatus Copy()
        {
            var copy = new ClientConnectionStatus();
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
