using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// The DataContract attribute means ToJson writes only members marked DataMember, under the
    /// names given there. A property added without that attribute is left out of the JSON.
    /// </summary>
    [DataContract]
        public class OpcUaSessionStatus : IEquatable<OpcUaSessionStatus>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Each backing field starts null. A setter raises PropertyChanged only when the new value
        /// differs from the field.
        /// </summary>
        private string _Name;
        private string _IpAddress;
        private string _UserType;
        private string _UserName;
        private string _LastContact;
        private string _SessionId;
        private ObservableCollection<OpcUaSubscriptionStatus> _Subscriptions;
        /// <summary>
        /// Initializes a new, empty instance of the <see cref="OpcUaSessionStatus" /> class.
        /// </summary>
        public OpcUaSessionStatus()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaSessionStatus" /> class.
        /// </summary>
        /// <param name="Name">Name.</param>
        /// <param name="IpAddress">IpAddress.</param>
        /// <param name="UserType">UserType.</param>
        /// <param name="UserName">UserName.</param>
        /// <param name="LastContact">LastContact.</param>
        /// <param name="SessionId">SessionId.</param>
        /// <param name="Subscriptions">Subscriptions.</param>
        public OpcUaSessionStatus(string Name = null, string IpAddress = null, string UserType = null, string UserName = null, string LastContact = null, string SessionId = null, ObservableCollection<OpcUaSubscriptionStatus> Subscriptions = null)
        {
            // Assigning through the properties runs their change checks. No listener can be
            // attached yet, so no event reaches anyone. A call with no arguments binds to the
            // parameterless constructor, not to this one.
            this.Name = Name;
            this.IpAddress = IpAddress;
            this.UserType = UserType;
            this.UserName = UserName;
            this.LastContact = LastContact;
            this.SessionId = SessionId;
            this.Subscriptions = Subscriptions;
        }
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get{ return _Name;}
            set
            {
                // The comparison is ordinal, so a change in letter case alone raises the event.
                // Null to null does not.
                if (!string.Equals(_Name, value, StringComparison.Ordinal))
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Gets or Sets IpAddress
        /// </summary>
        [DataMember(Name="IpAddress", EmitDefaultValue=false)]
        public string IpAddress
        {
            get{ return _IpAddress;}
            set
            {
                if (!string.Equals(_IpAddress, value, StringComparison.Ordinal))
                {
                    _IpAddress = value;
                    OnPropertyChanged("IpAddress");
                }
            }
        }
        /// <summary>
        /// Gets or Sets UserType
        /// </summary>
        [DataMember(Name="UserType", EmitDefaultValue=false)]
        public string UserType
        {
            get{ return _UserType;}
            set
            {
                if (!string.Equals(_UserType, value, StringComparison.Ordinal))
                {
                    _UserType = value;
                    OnPropertyChanged("UserType");
                }
            }
        }
        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        [DataMember(Name="UserName", EmitDefaultValue=false)]
        public string UserName
        {
            get{ return _UserName;}
            set
            {
                if (!string.Equals(_UserName, value, StringComparison.Ordinal))
                {
                    _UserName = value;
                    OnPropertyChanged("UserName");
                }
            }
        }
        /// <summary>
        /// Gets or Sets LastContact
        /// </summary>
        [DataMember(Name="LastContact", EmitDefaultValue=false)]
        public string LastContact
        {
            get{ return _LastContact;}
            set
            {
                if (!string.Equals(_LastContact, value, StringComparison.Ordinal))
                {
                    _LastContact = value;
                    OnPropertyChanged("LastContact");
                }
            }
        }
        /// <summary>
        /// Gets or Sets SessionId
        /// </summary>
        [DataMember(Name="SessionId", EmitDefaultValue=false)]
        public string SessionId
        {
            get{ return _SessionId;}
            set
            {
                if (!string.Equals(_SessionId, value, StringComparison.Ordinal))
                {
                    _SessionId = value;
                    OnPropertyChanged("SessionId");
                }
            }
        }
        /// <summary>
        /// Gets or Sets Subscriptions
        /// </summary>
        [DataMember(Name="Subscriptions", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaSubscriptionStatus> Subscriptions
        {
            get{ return _Subscriptions;}
            set
            {
                // This is a reference check. Assigning a different collection raises the event,
                // but adding or removing items in the current one does not. Listeners need the
                // collection's own CollectionChanged for that.
                if (!object.Equals(_Subscriptions, value))
                {
                    _Subscriptions = value;
                    OnPropertyChanged("Subscriptions");
                }
            }
        }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class OpcUaSessionStatus {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  IpAddress: ").Append(IpAddress).Append("\n");
            sb.Append("  UserType: ").Append(UserType).Append("\n");
            sb.Append("  UserName: ").Append(UserName).Append("\n");
            sb.Append("  LastContact: ").Append(LastContact).Append("\n");
            sb.Append("  SessionId: ").Append(SessionId).Append("\n");
            // The collection is written with its own ToString, which for ObservableCollection
            // gives the type name, not the subscriptions. A null value leaves only the label.
            sb.Append("  Subscriptions: ").Append(Subscriptions).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null members are omitted because EmitDefaultValue is false.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as OpcUaSessionStatus);
        }

        /// <summary>
        /// Returns true if OpcUaSessionStatus instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaSessionStatus to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaSessionStatus other)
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
            return base.GetHashCode();
        }

    		private T CopyProperty<T>(T other)
    		{
    			// A null value comes back as null, so an absent value stays absent in the copy.
    			if (other == null) return other;
    			Type type = other.GetType();
    			if (Nullable.GetUnderlyingType(type) != null) type = Nullable.GetUnderlyingType(type);
    			// Strings and primitives are returned as they are. A string cannot be changed, so
    			// sharing it does not tie the copy to the source.
    			if (type.IsPrimitive || type.IsEnum || type == typeof(System.String)) return other;
                // Any other type must have a public Copy method, which is bound at run time; a
                // type without one throws when this line is reached. CopyFrom passes only strings
                // here, so it never reaches this branch.
                dynamic copier = other;
                return copier.Copy();
    		}
    		public virtual void CopyFrom(OpcUaSessionStatus other)
    		{
    			// other must not be null. Each assignment goes through a setter, so only values
    			// that differ from the current ones raise PropertyChanged.
    			Name = CopyProperty(other.Name);
    			IpAddress = CopyProperty(other.IpAddress);
    			UserType = CopyProperty(other.UserType);
    			UserName = CopyProperty(other.UserName);
    			LastContact = CopyProperty(other.LastContact);
    			SessionId = CopyProperty(other.SessionId);
    			// The existing collection is kept and refilled, so holders of it and its
    			// CollectionChanged listeners keep the same instance. PropertyChanged for
    			// Subscriptions is raised only when it was null. After this it is never null, even
    			// if other.Subscriptions is null, so ToJson writes an empty list instead of
    			// omitting it.
    			var tmpSubscriptions = Subscriptions ?? (Subscriptions = new ObservableCollection<OpcUaSubscriptionStatus>());
    			tmpSubscriptions.Clear();
    			if (other.Subscriptions != null)
    				foreach (var item in other.Subscriptions)
                        tmpSubscriptions.Add(item.Copy());
    		}
    		public virtual OpcUaSessionStatus Copy()
    		{
    			// The copy starts empty and without listeners, so the source's subscribers are not
    			// carried over.
    			var copy = new OpcUaSessionStatus();
    			copy.CopyFrom(this);
    			return copy;
    		}
    		/// <summary>
            /// Event Handler for when a property changes so that any observers get notified of the change
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Handler for when a property changes and fires off the event that listeners are listening for
            /// </summary>
            /// <param name="propertyName">Name of property that changed</param>
            public virtual void OnPropertyChanged(string propertyName)
            {
                // Reading the delegate into a local first keeps a handler removed between the
                // check and the call from causing a null invocation.
                PropertyChangedEventHandler handler = PropertyChanged;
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
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rule is checked, so validation returns no results for any instance.
            yield break;
        }
    }
}
