using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;



namespace Valrotia.NancyApi.Model
{
        /// <summary>
        /// Holds the connection status of each connected Modbus client. The list is serialized only
        /// when it is not null.
        /// </summary>
        [DataContract]
        public class ModbusStatusInformation :  IEquatable<ModbusStatusInformation>, IValidatableObject, INotifyPropertyChanged
        {
        #pragma warning disable 1591

                
                private ObservableCollection<ClientConnectionStatus> _clientStatusList;


        #pragma warning restore 1591

        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusStatusInformation" /> class.
        /// </summary>
        public ModbusStatusInformation() { }

        
        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusStatusInformation" />class.
                /// </summary>
                        /// <param name="ClientStatusList">ClientStatusList.</param>
                        public ModbusStatusInformation(ObservableCollection<ClientConnectionStatus> ClientStatusList = null)
            {
                this.ClientStatusList = ClientStatusList;
                }
            
            
        /// <summary>
        /// Gets or Sets ClientStatusList
        /// </summary>
        [DataMember(Name="ClientStatusList", EmitDefaultValue=false)]
        public ObservableCollection<ClientConnectionStatus> ClientStatusList
        {
            get {
                return _clientStatusList;
            }
            set {
                // ObservableCollection compares by reference, so assigning a different collection
                // with the same entries still raises PropertyChanged.
                if(object.Equals(_clientStatusList, value)) {
                    return;
                }
                _clientStatusList = value;
                OnPropertyChanged("ClientStatusList");
            }
        }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ModbusStatusInformation {\n");
                            // ObservableCollection does not override ToString, so this prints the
                            // collection's type name rather than the client entries.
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
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ModbusStatusInformation);
        }

        /// <summary>
        /// Returns true if ModbusStatusInformation instances are equal
        /// </summary>
        /// <param name="other">Instance of ModbusStatusInformation to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ModbusStatusInformation other)
        {
            if (other == null)
                return false;

            // The base is object, so this tests reference identity. Two instances listing the same
            // clients are not equal.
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
            {
                return other;
            }

            Type type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            if (type.IsPrimitive ||
                type.IsEnum ||
                type == typeof(string))
            {
                return other;
            }

            return ((dynamic)other).Copy();
        }
        /// <summary>
        /// Copies values from another instance. The object on the left of the operator is the receipient of the copied values
        /// </summary>
        /// <param name="other"></param>
        public virtual void CopyFrom(ModbusStatusInformation other)
        {
    
            // An existing collection is kept, so code subscribed to its CollectionChanged keeps
            // watching the same object. Clear raises one Reset, and each Add raises its own Add
            // notification.
            if (ClientStatusList == null)
            {
                // After CopyFrom the list is never null. A null source list yields an empty one
                // here.
                ClientStatusList = new ObservableCollection<ClientConnectionStatus>();
            }
            else
            {
                // other must not be this instance, because clearing here would also empty the
                // source before the loop reads it.
                ClientStatusList.Clear();
            }

            if (other.ClientStatusList != null)
            {
                foreach (var temp in other.ClientStatusList)
                {
                    // Each entry is copied, so the two lists share no status objects. A null entry
                    // in the source throws a NullReferenceException.
                    ClientStatusList.Add(temp.Copy());
                }
            }

            }

        /// <summary>
        /// Makes a copy
        /// </summary>
        /// <returns></returns>
        public virtual ModbusStatusInformation Copy()
        {
                // The new instance starts with a null list, so CopyFrom always gives the copy a
                // fresh collection of its own.
                ModbusStatusInformation temp = new ModbusStatusInformation();
                temp.CopyFrom(this);
                return temp;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Call to raise the event PropertyChanged
        /// </summary>
        /// <param name="propertyName">Name of property that changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means a handler removed on another thread
            // between the check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
              yield break;
        }
    }
}
