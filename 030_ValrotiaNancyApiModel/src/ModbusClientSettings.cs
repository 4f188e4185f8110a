namespace Valrotia.NancyApi.Model
{

    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Text;
    using System.Collections.ObjectModel;
    using RestSharp;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// This class follows the same pattern as the other settings models: nullable properties,
    /// events only on real change, and DataMember names as JSON keys. Clients is a mutable
    /// collection shared by reference unless copied.
    /// </summary>
    [DataContract]
    public class ModbusClientSettings : IEquatable<ModbusClientSettings>, IValidatableObject, INotifyPropertyChanged
    {
        public ModbusClientSettings()
        {
        }

        public ModbusClientSettings(bool? IsEnabled = null, ObservableCollection<ModbusClientSpec> Clients = null)
        {
            this.IsEnabled = IsEnabled;
            this.Clients = Clients;
        }
        
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get {return _IsEnabled;}
            set
            {
                if (Nullable.Equals(_IsEnabled, value)) return;
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        private bool? _IsEnabled;

        /// <summary>
        /// Gets or Sets Clients
        /// </summary>
        [DataMember(Name="Clients", EmitDefaultValue=false)]
        public ObservableCollection<ModbusClientSpec> Clients
        {
            get {return _Clients;}
            set
            {
                // ObservableCollection does not override Equals, so this compares references.
                // Assigning the same collection raises nothing, and edits inside the collection
                // never raise PropertyChanged here. Those edits show up only through
                // CollectionChanged.
                if (Object.Equals(_Clients, value)) return;
                _Clients = value;
                OnPropertyChanged("Clients");
            }
        }
        private ObservableCollection<ModbusClientSpec> _Clients;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string  ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ModbusClientSettings {\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            // ObservableCollection does not override ToString, so this line prints the
            // collection's type name, not its items.
            sb.Append("  Clients: ").Append(Clients).Append("\n");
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
            return this.Equals(obj as ModbusClientSettings);
        }

        /// <summary>
        /// Returns true if ModbusClientSettings instances are equal
        /// </summary>
        /// <param name="other">Instance of ModbusClientSettings to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ModbusClientSettings other)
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

        #region Helpers

        /// <summary>
        /// Provides a deep-copy of the given value ('other')
        /// </summary>
        /// <param name="other">Value to be cloned</param>
        /// <returns>A deep copy of 'other'</returns>
        private TResult CopyProperty<TResult>(TResult other)
        {
            if (other == null)
                return other;

            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) is Type) type = Nullable.GetUnderlyingType(type);
            if (type.IsPrimitive ||
                type.IsEnum ||
                type == typeof(string))
            {
                return other;
            }

            dynamic otherAsDynamic = other;
            dynamic copy = otherAsDynamic.Copy();
            return copy;
        }

        #endregion

        /// <summary>
        /// Copies the values of another instance into this one
        /// </summary>
        /// <param name="other">Instance to copy from</param>
        public virtual void CopyFrom(ModbusClientSettings other)
        {
            // other must not be null, because reading its properties would throw
            // NullReferenceException.
            this.IsEnabled = CopyProperty(other.IsEnabled);
            // The existing collection is kept so that CollectionChanged subscribers on
            // this.Clients stay attached. A new collection is created and assigned only when none
            // exists, and that assignment raises PropertyChanged for "Clients".
            var Clients = this.Clients;
            if (Clients == null)
            {
                Clients = new ObservableCollection<ModbusClientSpec>();
                this.Clients = Clients;
            }
            // other must be a different instance. Clear runs before the loop, so copying from
            // itself would empty the shared collection. For example, CopyFrom(this) with 3 clients
            // leaves 0. Subscribers see one Reset here, then one Add per copied client.
            Clients.Clear();
            if (other.Clients != null)
            {
                // Each client is copied so that later edits to other's clients do not reach this
                // instance. A null entry in the list throws NullReferenceException. When
                // other.Clients is null, this.Clients ends up empty rather than null.
                foreach (var o in other.Clients) 
                    Clients.Add(o.Copy());
            }

            return;
        }
        
        /// <summary>
        /// Makes a deep-copy of this instance
        /// </summary>
        /// <returns>A deep copy of this instance</returns>
        public virtual ModbusClientSettings Copy()
        {
            // The new instance has no subscribers, so the events raised while CopyFrom fills it
            // reach nobody.
            var copy = new ModbusClientSettings();
            copy.CopyFrom(this);
            return copy;
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            var copy = PropertyChanged;
            if (copy != null)
                copy(this, new PropertyChangedEventArgs(propertyName));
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
    }
}
