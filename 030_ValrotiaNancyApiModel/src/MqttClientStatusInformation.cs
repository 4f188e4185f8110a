using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{ 
    /// <summary>
    /// Holds one list of client connection states. Instances compare by reference, so two objects
    /// with equal lists are still unequal.
    /// </summary>
    [DataContract]
    public class MqttClientStatusInformation : IEquatable<MqttClientStatusInformation>, IValidatableObject, INotifyPropertyChanged
    { 
        // Backing field for property ClientStatusList
        private ObservableCollection<ClientConnectionStatus> _clientStatusList;
    
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttClientStatusInformation" /> class.
        /// </summary>
        public MqttClientStatusInformation()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttClientStatusInformation" /> class.
        /// </summary>
        public MqttClientStatusInformation(ObservableCollection<ClientConnectionStatus> ClientStatusList = null)
        {
            this.ClientStatusList = ClientStatusList;
        }
  
        /// <summary>
        /// Gets or Sets ClientStatusList
        /// </summary>
        [DataMember(Name="ClientStatusList", EmitDefaultValue=false)]
        public ObservableCollection<ClientConnectionStatus> ClientStatusList
        {
            get {return _clientStatusList;}
            set 
			{ 
				// ObservableCollection does not override Equals, so this compares references.
				// Assigning the same instance raises no event, and changes inside the list never
				// raise PropertyChanged here.
				if (! Object.Equals(_clientStatusList, value))
				{
					_clientStatusList = value;
					OnPropertyChanged("ClientStatusList");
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
            sb.Append("class MqttClientStatusInformation {\n");
            sb.Append("  ClientStatusList: ").Append(ClientStatusList).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // With DataContract, Json.NET writes only DataMember members, and
            // EmitDefaultValue=false leaves a null list out of the output entirely.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as MqttClientStatusInformation);
        }

        /// <summary>
        /// Returns true if MqttClientStatusInformation instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttClientStatusInformation to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttClientStatusInformation other)
        {
            // Return false if the other object is null
            if (other == null )
                return false;
                
            // Reference equality from object; this stays consistent with GetHashCode below.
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
        /// Copy the property value and return the copy (for nullable, value, primitive, string type)
        /// </summary>
        /// <param name="other">Instance of property</param>
        /// <returns>Copy of property</returns>
        private T CopyProperty<T>(T other)
        {
            // Simple case, return the same reference for null or immutable objects
            if (other == null) return other;
            
            // Get the real type first
            var underlyingType = other.GetType();
            // If the type is a nullable type, get the underlying type first
            if (Nullable.GetUnderlyingType(underlyingType) != null)
                // Actually, we don't have to do this. We may treat a nullable as an object
                underlyingType = Nullable.GetUnderlyingType(underlyingType);
            // Nullables, values, primitives, strings are immutable, return the same reference
            if (underlyingType.IsPrimitive
                || underlyingType.IsEnum
                || underlyingType == typeof(string))
                return other;
            // Call the Copy function
            dynamic otherObject = other;
            return otherObject.Copy();
        }

        /// <summary>
        /// Copy the values of another object into this instance
        /// </summary>
        /// <param name="other">The other instance, where values come from</param>
        public virtual void CopyFrom(MqttClientStatusInformation other)
        {
            {  // ClientStatusList
                // The existing collection is reused so that handlers already attached to it keep
                // receiving the Reset and Add notifications.
                var list = ClientStatusList;
                if (list == null)
                { 
                    // This assignment raises PropertyChanged, because the list changes from null
                    // to a new collection.
                    ClientStatusList = list = new ObservableCollection<ClientConnectionStatus>();
                }
                else
                {
                    list.Clear();
                }
                // other must not be null, since it is dereferenced here. A null item in its list
                // would fail at Copy as well.
                if (other.ClientStatusList != null)
                {
                    foreach (var item in other.ClientStatusList)
                    {
                        // Each element is copied rather than shared, so later edits to the source
                        // do not reach this instance.
                        var itemCopy = item.Copy();
                        list.Add(itemCopy);
                    }
                } 
            } 
        }

        /// <summary>
        /// Create a copy of this instance
        /// </summary>
        /// <returns>Copy of this instance</returns>
        public virtual MqttClientStatusInformation Copy()
        {
            var copy = new MqttClientStatusInformation();
            // The new instance starts with a null list, so CopyFrom always creates a fresh
            // collection. A source whose list is null yields a copy with an empty list, not null.
            copy.CopyFrom(this);
            return copy;
        }

#pragma warning disable 1591

        public event PropertyChangedEventHandler PropertyChanged;

        // This method is called by the Set accessor of each property.
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read once into a local, so an unsubscribe between the check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules apply, so every instance validates as valid.
            yield break;
        }
    }
}
