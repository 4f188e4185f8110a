using System;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// Class for a Historian Plugin
    /// </summary>
    [DataContract]
    public class HistorianPluginType:  IEquatable<HistorianPluginType>, IValidatableObject, INotifyPropertyChanged
    {
        private string _id;
        private string _name;
        private string _licenseKey;
        private string _type;
        private bool? _canRead;
        private bool? _isForwardingSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="HistorianPluginType" /> class.
        /// </summary>
        public HistorianPluginType()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HistorianPluginType" /> class.
        /// </summary>
        /// <param name="Id">ID of the HistorianPlugin</param>
        /// <param name="Name">Name of the plugin</param>
        /// <param name="LicenseKey">Base64 Encoded License Key for Unlicensed plugins</param>
        /// <param name="Type">Type of the historian plugin</param>
        /// <param name="CanRead">Whether this Historian can read</param>
        /// <param name="IsForwardingSource">Whether this is an CNA Forwarding source</param>
        public HistorianPluginType(string Id = null, string Name = null, string LicenseKey = null, string Type = null, bool? CanRead = default(bool?), bool? IsForwardingSource = default(bool?))
        {
            // Runs through the setters, but no listener can be attached yet, so no events reach
            // anyone.
            this.Id = Id;
            this.Name = Name;
            this.LicenseKey = LicenseKey;
            this.Type = Type;
            this.CanRead = CanRead;
            this.IsForwardingSource = IsForwardingSource;
        }

        /// <summary>
        /// ID of the HistorianPlugin
        /// </summary>
        /// <value>
        /// ID of the HistorianPlugin
        /// </value>
        [DataMember(Name="Id", EmitDefaultValue=false)]
        public string Id
        {
            get { return _id; }
            set
            {
                // Ordinal comparison with no culture or case folding, so "abc" to "ABC" counts as
                // a change and raises PropertyChanged, while assigning the same text does not.
                if (String.Equals(_id, value, StringComparison.Ordinal)) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Name of the plugin
        /// </summary>
        /// <value>
        /// Name of the plugin
        /// </value>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get { return _name; }
            set
            {
                if (String.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Base64 Encoded License Key for Unlicensed plugins
        /// </summary>
        /// <value>
        /// Base64 Encoded License Key for Unlicensed plugins
        /// </value>
        [DataMember(Name="LicenseKey", EmitDefaultValue=false)]
        public string LicenseKey
        {
            get { return _licenseKey; }
            set
            {
                if (String.Equals(_licenseKey, value, StringComparison.Ordinal)) return;
                _licenseKey = value;
                OnPropertyChanged("LicenseKey");
            }
        }

        /// <summary>
        /// Type of the historian plugin
        /// </summary>
        /// <value>
        /// Type of the historian plugin
        /// </value>
        [DataMember(Name="Type", EmitDefaultValue=false)]
        public string Type
        {
            get { return _type; }
            set
            {
                if (String.Equals(_type, value, StringComparison.Ordinal)) return;
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this Historian can read
        /// </summary>
        /// <value>
        /// Gets or sets a value indicating whether this Historian can read
        /// </value>
        [DataMember(Name="CanRead", EmitDefaultValue=false)]
        public bool? CanRead
        {
            get { return _canRead; }
            set
            {
                // Nullable.Equals treats two nulls as equal, so null to null raises nothing, while
                // null to false is a change.
                if (Nullable.Equals(_canRead, value)) return;
                _canRead = value;
                OnPropertyChanged("CanRead");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is an CNA Forwarding source.
        /// </summary>
        /// <value>
        /// Gets or sets a value indicating whether this is an CNA Forwarding source.
        /// </value>
        [DataMember(Name="IsForwardingSource", EmitDefaultValue=false)]
        public bool? IsForwardingSource
        {
            get { return _isForwardingSource; }
            set
            {
                if (Nullable.Equals(_isForwardingSource, value)) return;
                _isForwardingSource = value;
                OnPropertyChanged("IsForwardingSource");
            }
        }
        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()  {
            var sb = new StringBuilder();
            sb.Append("class HistorianPluginType {\n");
            // StringBuilder.Append of a null string appends nothing, so a null Id prints as "  Id:
            // " with nothing after it.
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  LicenseKey: ").Append(LicenseKey).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            // A null bool? prints empty; true and false print as "True" and "False".
            sb.Append("  CanRead: ").Append(CanRead).Append("\n");
            sb.Append("  IsForwardingSource: ").Append(IsForwardingSource).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            // Newtonsoft.Json ignores the DataMember EmitDefaultValue=false setting for nulls
            // unless configured, so null properties may still appear in the output.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            return this.Equals(obj as HistorianPluginType);
        }

        /// <summary>
        /// Returns true if HistorianPluginType instances are equal
        /// </summary>
        /// <param name="other">Instance of HistorianPluginType to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(HistorianPluginType other) {
            if (other == null)
                return false;

            // Reference equality: base.Equals is object.Equals, so two instances with identical
            // field values are unequal, and only the same instance compares equal.
            return base.Equals(other) ;
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Kept as the identity hash so it agrees with the reference Equals above; an
            // instance's hash does not change when its properties are edited.
            return base.GetHashCode();
        }



        private T CopyProperty<T>(T other)
        {
            // A null reference or an empty nullable passes straight through, so CopyFrom leaves
            // the target null too.
            if (other == null) {
                return other;
            }

            // GetType on a boxed bool? yields bool, never Nullable<bool>, so the unwrap below is
            // defensive.
            var type = other.GetType();
            var nonNullableType = Nullable.GetUnderlyingType(type);
            if (nonNullableType != null)
            {
                type = nonNullableType;
            }

            // Strings, primitives and enums are shared rather than copied, because strings are
            // immutable and the others are value types.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }

            // Any other type is copied by late binding to its own Copy method; a runtime binder
            // error is raised if that type has none. None of this class's properties reach this
            // line.
            return (T) ((dynamic) other).Copy();
        }

        public virtual void CopyFrom(HistorianPluginType other) {
            // Each assignment goes through the setter, so this instance raises PropertyChanged
            // once for every value that actually differs. A null other throws
            // NullReferenceException.
            Id = CopyProperty(other.Id);
            Name = CopyProperty(other.Name);
            LicenseKey = CopyProperty(other.LicenseKey);
            Type = CopyProperty(other.Type);
            CanRead = CopyProperty(other.CanRead);
            IsForwardingSource = CopyProperty(other.IsForwardingSource);
        }

        public virtual HistorianPluginType Copy() {
            // The new instance has no subscribers yet, so the copy raises no events to outside
            // listeners.
            var retval = new HistorianPluginType();
            retval.CopyFrom(this);
            return retval;
        }

        /// <summary>
        /// Event triggered when any property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Executed whenever any public property is modified
        /// </summary>
        /// <param name="propertyName">Name of the property that was changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Checked rather than invoked directly, because the event is null while nobody is
            // subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules apply: every property may be null and any string is accepted.
            yield break;
        }
    }
}
