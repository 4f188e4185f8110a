using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Valrotia.NancyApi.Model;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Valrotia.NancyApi.Model
{ 

    /// <summary>
    /// Top-level client settings: an enabled flag and the list of connections.
    /// </summary>
    [DataContract]
    public class MqttClientConfiguration : IEquatable<MqttClientConfiguration>, IValidatableObject, INotifyPropertyChanged
    {
        private bool? _IsEnabled;
        private ObservableCollection<MqttConnectionConfig> _Connections;
        public MqttClientConfiguration() {}

        public MqttClientConfiguration(bool? IsEnabled = null, ObservableCollection<MqttConnectionConfig> Connections = null)
        {
            
            this.IsEnabled = IsEnabled;
            this.Connections = Connections;
        }
        
        /// <summary>
        /// Get or Set IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get {return _IsEnabled;}
            set
            {
                if (Nullable.Equals(_IsEnabled, value))
                    return;

                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        /// <summary>
        /// Get or Set Connections
        /// </summary>
        [DataMember(Name="Connections", EmitDefaultValue=false)]
        public ObservableCollection<MqttConnectionConfig> Connections
        {
            get {return _Connections;}
            set
            {
                // object.Equals compares the collections by reference. Swapping in another
                // collection with the same items still raises the event, while edits inside the
                // current collection raise none here.
                if (object.Equals(_Connections, value))
                    return;

                _Connections = value;
                OnPropertyChanged("Connections");
            }
        }

        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class MqttClientConfiguration {\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            // ObservableCollection does not override ToString, so this prints the collection's
            // type name, not the connections.
            sb.Append("  Connections: ").Append(Connections).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Gets the JSON string presentation of the object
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
            return Equals(obj as MqttClientConfiguration);
        }

        /// <summary>
        /// Returns true if MqttClientConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttClientConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttClientConfiguration other)
        {
            if (other == null)
                return false;

            return base.Equals(other);
        }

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

        /// <summary>
        /// Copy values from another instance of MqttClientConfiguration
        /// </summary>
        public virtual void CopyFrom(MqttClientConfiguration other)
        {
            IsEnabled = CopyProperty(other.IsEnabled);
            // The existing collection is kept and refilled instead of replaced, so handlers on its
            // CollectionChanged stay attached. A null collection is first replaced by an empty
            // one.
            Connections = Connections ?? new ObservableCollection<MqttConnectionConfig>();
            // Clear raises one reset notification, and then each Add raises its own change
            // notification.
            Connections.Clear();
            // A null source list leaves an empty list here, not null. Each entry is copied through
            // its own Copy, so a null entry throws.
            if (other.Connections != null)
                    foreach(var item in other.Connections)
                        Connections.Add(item.Copy());
        }

        /// <summary>
        /// Returns a deep copy of the instance of MqttClientConfiguration
        /// </summary>
        public virtual MqttClientConfiguration Copy()
        {
            MqttClientConfiguration other = new MqttClientConfiguration();

            other.CopyFrom(this);
            return other;
        }

        /// <summary>
        /// property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
