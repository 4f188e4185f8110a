using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Linq;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Holds the list of client connection statuses. Like the server model, it is serialized
    /// through DataContract and announces property changes.
    /// </summary>
    [DataContract]
    public class InfluxDBStatusInformation : IEquatable<InfluxDBStatusInformation>, IValidatableObject, INotifyPropertyChanged
    {
        public InfluxDBStatusInformation() { }
        /// <summary>
        /// The given collection is stored by reference, not copied. Later changes to it by the
        /// caller show through here.
        /// </summary>
        public InfluxDBStatusInformation(ObservableCollection<ClientConnectionStatus> ClientStatusList = null)
        {
            this.ClientStatusList = ClientStatusList;
        }

        private ObservableCollection<ClientConnectionStatus> _ClientStatusList;
        /// <summary>
        /// Gets or Sets ClientStatusList
        /// </summary>
        [DataMember(Name = "ClientStatusList", EmitDefaultValue = false)]
        public ObservableCollection<ClientConnectionStatus> ClientStatusList
        {
            get{ return _ClientStatusList;}
            set
            {
                // Object.Equals on the collection is reference equality, so assigning a different
                // collection with the same items still raises the event. Item changes inside the
                // collection never raise this property's event.
                if (Object.Equals(_ClientStatusList, value))
                    return;
                _ClientStatusList = value;
                OnPropertyChanged("ClientStatusList");
            }
        }

        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InfluxDBStatusInformation {\n");
            // Appends the collection's own ToString, which prints the collection type rather than
            // the items.
            sb.Append("  ClientStatusList: ").Append(ClientStatusList).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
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
            return Equals(obj as InfluxDBStatusInformation);
        }

        /// <summary>
        /// Returns true if InfluxDBStatusInformation instances are equal
        /// </summary>
        /// <param name="other">Instance of InfluxDBStatusInformation to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(InfluxDBStatusInformation other)
        {
            if (other == null)
                return false;

            // Equality is reference identity. Two instances holding the same statuses are not
            // equal.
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
            Type type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;
            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Creates a copy of the other object
        /// </summary>
        /// <param name="other">The object to copy from</param>
        public virtual void CopyFrom(InfluxDBStatusInformation other)
        {
            // The existing collection is reused rather than replaced, so anyone holding or
            // observing it keeps seeing current contents. A new one is created, with a change
            // event, only when none exists.
            var clientstatuslist = ClientStatusList;
            if (clientstatuslist == null)
                ClientStatusList = clientstatuslist = new ObservableCollection<ClientConnectionStatus>();
            // Clearing raises the collection's own change notification before the items are
            // refilled one at a time. Each item is copied through its Copy method, so a null entry
            // in the source throws NullReferenceException.
            clientstatuslist.Clear();
            // A null source list leaves this list empty rather than null.
            if (other.ClientStatusList != null)
                foreach (var value in other.ClientStatusList)
                    clientstatuslist.Add(value.Copy());
        }

        /// <summary>
        /// Creates a deep copy of this instance
        /// </summary>
        /// <returns>New instance</returns>
        public virtual InfluxDBStatusInformation Copy()
        {
            // CopyFrom always gives the copy a non-null list, even when this instance's list is
            // null.
            var copy = new InfluxDBStatusInformation();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
