using System.Linq;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Client model of a notifier. Only members marked DataMember are serialized, under the names
    /// given there. Each property raises PropertyChanged only when its value actually differs.
    /// </summary>
    [DataContract]
    public class Notifier :  IEquatable<Notifier>, IValidatableObject, INotifyPropertyChanged
    {
        private bool? _IsEnabled;
        private string _Name;
        private string _NotifierType;
        private ObservableCollection<SettingsProperty> _Settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="Notifier" /> class.
        /// </summary>
        public Notifier()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Notifier" /> class.
        /// Initializes a new instance of the <see cref="Notifier" />class.
        /// </summary>
        /// <param name="IsEnabled">Is the notifier enabled, and therefore included in background operations for X (where supported).</param>
        /// <param name="Name">The name of the notifier.</param>
        /// <param name="NotifierType">The type of the notifier which will determine the provider (i.e. which channel the messages are sent through).</param>
        /// <param name="Settings">Settings.</param>
        public Notifier(bool? IsEnabled = default(bool?), string Name = default(string), string NotifierType = default(string), ObservableCollection<SettingsProperty> Settings = default(ObservableCollection<SettingsProperty>))
        {
            // Assigning through the properties runs their change checks, but nothing can have
            // subscribed yet, so no event reaches anyone here.
            this.IsEnabled = IsEnabled;
            this.Name = Name;
            this.NotifierType = NotifierType;
            this.Settings = Settings;
        }
        
        /// <summary>
        /// Is the notifier enabled, and therefore included in background operations for X (where supported).
        /// </summary>
        /// <value>Is the notifier enabled, and therefore included in background operations for X (where supported).</value>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get { return _IsEnabled; }
            set 
            {
                // Nullable.Equals treats two nulls as equal, so null to null raises nothing, while
                // null to false raises the event.
                if (!Nullable.Equals(_IsEnabled, value))
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// The name of the notifier
        /// </summary>
        /// <value>The name of the notifier</value>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get { return _Name; }
            set 
            {
                // The comparison is ordinal, so a change of case alone counts as a change, and so
                // does null to an empty string.
                if (!string.Equals(_Name, value, StringComparison.Ordinal))
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The type of the notifier which will determine the provider (i.e. which channel the messages are sent through)
        /// </summary>
        /// <value>The type of the notifier which will determine the provider (i.e. which channel the messages are sent through)</value>
        [DataMember(Name="NotifierType", EmitDefaultValue=false)]
        public string NotifierType
        {
            get { return _NotifierType; }
            set 
            {
                if (!string.Equals(_NotifierType, value, StringComparison.Ordinal))
                {
                    _NotifierType = value;
                    OnPropertyChanged("NotifierType");
                }
            }
        }

        /// <summary>
        /// Gets or Sets Settings
        /// </summary>
        [DataMember(Name="Settings", EmitDefaultValue=false)]
        public ObservableCollection<SettingsProperty> Settings
        {
            get { return _Settings; }
            set 
            {
                // ObservableCollection compares by reference. Assigning another collection holding
                // the same items still raises the event, while editing the current collection in
                // place does not.
                if (!object.Equals(_Settings, value))
                {
                    _Settings = value;
                    OnPropertyChanged("Settings");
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
            sb.Append("class Notifier {\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  NotifierType: ").Append(NotifierType).Append("\n");
            // The collection does not override ToString, so this prints its type name rather than
            // the items.
            sb.Append("  Settings: ").Append(Settings).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Because DataContract is present, Json.NET writes only DataMember members, under
            // their given names. Null members are left out because EmitDefaultValue is false.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Anything that is not a Notifier, including null, arrives here as null and compares
            // unequal.
            return Equals(obj as Notifier);
        }

        /// <summary>
        /// Returns true if Notifier instances are equal
        /// </summary>
        /// <param name="other">Instance of Notifier to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(Notifier other)
        {
            if (other == null)
                return false;

            // Equality is object identity, so a Copy() never equals its source.
            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Identity hash, consistent with the identity Equals above.
            return base.GetHashCode();
        }

        /// <summary>
        /// Null, primitives, enums and strings come back unchanged. Any other value must have a
        /// public Copy() that dynamic binding can find at run time, or the call throws.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);
            
            if (type.IsPrimitive || type.IsEnum || type == typeof (string)) 
                return other;

            return (T) ((dynamic) other).Copy();
        }

        /// <summary>
        /// Copies all properties into a new instance
        /// </summary>
        /// <param name="other">Instance to be copied</param>
        public virtual void CopyFrom(Notifier other)
        {
            
            // other must not be null. Each assignment goes through its setter and raises the event
            // only for values that differ.
            IsEnabled = CopyProperty(other.IsEnabled);
            
            Name = CopyProperty(other.Name);
            
            NotifierType = CopyProperty(other.NotifierType);
            
            // An existing collection is kept and refilled, so its handlers see Clear and Add
            // notifications instead of a Settings change. A new collection is assigned only when
            // Settings was null.
            Settings = Settings ?? new ObservableCollection<SettingsProperty>();
            Settings.Clear();
            if (other.Settings != null)
                foreach (var otherSettings in other.Settings)
                    Settings.Add(otherSettings.Copy());
        }

        /// <summary>
        /// Creates a copy of this instance
        /// </summary>
        public virtual Notifier Copy()
        {
            var copy = new Notifier();
            // The new instance has no subscribers, so the events raised while filling it go
            // nowhere.
            copy.CopyFrom(this);
            return copy;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate once means that a handler removed on another thread between the
            // check and the call cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validating this type always passes.
            yield break;
        }
    }

}
