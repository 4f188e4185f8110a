/*
 * Holds the Modbus server configuration: an optional enabled flag and an observable list of
 * ModbusServerSpec entries. Each property raises PropertyChanged only when its value changes. Copy
 * makes a deep copy by creating an empty instance and running CopyFrom, which copies the flag and
 * rebuilds the server list from each spec's own Copy; that Copy in turn copies the spec's points.
 * JSON output comes from Newtonsoft.Json using the DataMember names, while equality and hashing
 * compare references only.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Linq;

namespace Valrotia.NancyApi.Model
{
    [DataContract]
    public class ModbusServerSettings : IEquatable<ModbusServerSettings>, IValidatableObject, INotifyPropertyChanged
    {
        private bool? _isEnabled;
        private ObservableCollection<ModbusServerSpec> _servers;

        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (Nullable.Equals(_isEnabled, value))
                    return;
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        [DataMember(Name="Servers", EmitDefaultValue=false)]
        public ObservableCollection<ModbusServerSpec> Servers
        {
            get { return _servers; }
            set
            {
                // ObservableCollection does not override Equals, so only assigning the same
                // collection instance is skipped. A different list holding the same servers still
                // raises PropertyChanged.
                if (object.Equals(_servers, value))
                    return;
                _servers = value;
                OnPropertyChanged("Servers");
            }
        }

        public ModbusServerSettings() {}

        public ModbusServerSettings(bool? IsEnabled = null, ObservableCollection<ModbusServerSpec> Servers = null)
        {
            
            this.IsEnabled = IsEnabled;
            
            this.Servers = Servers;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ModbusServerSettings {\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            // The collection is rendered by its inherited ToString, which gives its type name
            // rather than the servers inside it.
            sb.Append("  Servers: ").Append(Servers).Append("\n");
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
            return this.Equals(obj as ModbusServerSettings);
        }

        /// <summary>
        /// Returns true if ModbusServerSettings instances are equal
        /// </summary>
        /// <param name="other">Instance of ModbusServerSettings to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ModbusServerSettings other)
        {
            if (other == null)
                return false;

            // This is reference equality through object.Equals, so a settings object and its Copy
            // are not equal.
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

        private T CopyProperty<T>(T other) {
            if (other == null)
                return other;
                
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null) {
                type = Nullable.GetUnderlyingType(type);
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            return ((dynamic) other).Copy();
        }

        public virtual void CopyFrom(ModbusServerSettings other) {
            this.IsEnabled = CopyProperty<bool? >(other.IsEnabled);
                
            // Reuses the existing collection instead of replacing it, so anything watching
            // this.Servers for CollectionChanged sees a reset followed by one add per server.
            // PropertyChanged for Servers fires only when a new list has to be created because the
            // old one was null.
            var _thisServers = this.Servers;
            if (_thisServers == null)
                this.Servers = _thisServers = new ObservableCollection<ModbusServerSpec>();
            _thisServers.Clear();
            // A null source list leaves this.Servers empty but not null. Copying from settings
            // with two servers, for example, yields a list of two new ModbusServerSpec copies,
            // neither shared with the source.
            if (other.Servers != null) {
                foreach (var o in other.Servers) {
                    // Copy is called directly on each element, so a null entry in the source list
                    // throws here.
                    _thisServers.Add(o.Copy());
                }
            }
                
        }

        public virtual ModbusServerSettings Copy() {
            var o = new ModbusServerSettings();
            o.CopyFrom(this);
            return o;
        }

        #region Property changed event handling

        /// <summary>
        /// Event fired after any property of this object changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName) 
        {
            // Reading the event into a local keeps the check and the call on one delegate, even if
            // a handler is removed concurrently.
            var handler = PropertyChanged;
            if(handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


        /// <summary>
        /// Yields no results, so object-level validation adds no errors to these settings.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
