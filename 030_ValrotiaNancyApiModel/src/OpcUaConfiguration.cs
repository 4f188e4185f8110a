using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{ 
    /// <summary>
    /// Holds the three parts of the configuration as nested objects. The JSON names match the
    /// property names, and null parts are left out.
    /// </summary>
    [DataContract]
    public class OpcUaConfiguration : IEquatable<OpcUaConfiguration>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        private OpcUaSecurityConfiguration _SecurityConfiguration;

        private OpcUaServerConfiguration _OpcUaServer;

        private OpcUaClientConfiguration _OpcUaClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaConfiguration" /> class.
        /// </summary>
        public OpcUaConfiguration() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaConfiguration" /> class.
        /// </summary>
        /// <param name="SecurityConfiguration">SecurityConfiguration.</param>
        /// <param name="OpcUaServer">OpcUaServer.</param>
        /// <param name="OpcUaClient">OpcUaClient.</param>
        public OpcUaConfiguration(OpcUaSecurityConfiguration SecurityConfiguration = null, OpcUaServerConfiguration OpcUaServer = null, OpcUaClientConfiguration OpcUaClient = null)
        {
            // The parts are stored as given, so they stay shared with the caller until Copy is
            // used.
            this.SecurityConfiguration = SecurityConfiguration;
            this.OpcUaServer = OpcUaServer;
            this.OpcUaClient = OpcUaClient;

        }

        /// <summary>
        /// Gets or Sets SecurityConfiguration
        /// </summary>
        [DataMember(Name="SecurityConfiguration", EmitDefaultValue=false)]
        public OpcUaSecurityConfiguration SecurityConfiguration
        {
            get{ return _SecurityConfiguration;}
            set
            {
                // Only replacing a part raises the event here. A change inside a part raises that
                // part's own PropertyChanged, not this one's.
                if (!object.Equals(_SecurityConfiguration, value))
                {
                    _SecurityConfiguration = value;
                    
                    OnPropertyChanged("SecurityConfiguration");
                }
            }
        }
        /// <summary>
        /// Gets or Sets OpcUaServer
        /// </summary>
        [DataMember(Name="OpcUaServer", EmitDefaultValue=false)]
        public OpcUaServerConfiguration OpcUaServer
        {
            get{ return _OpcUaServer;}
            set
            {
                if (!object.Equals(_OpcUaServer, value))
                {
                    _OpcUaServer = value;
                    
                    OnPropertyChanged("OpcUaServer");
                }
            }
        }
        /// <summary>
        /// Gets or Sets OpcUaClient
        /// </summary>
        [DataMember(Name="OpcUaClient", EmitDefaultValue=false)]
        public OpcUaClientConfiguration OpcUaClient
        {
            get{ return _OpcUaClient;}
            set
            {
                if (!object.Equals(_OpcUaClient, value))
                {
                    _OpcUaClient = value;
                    
                    OnPropertyChanged("OpcUaClient");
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
            sb.Append("class OpcUaConfiguration {\n");
            sb.Append("  SecurityConfiguration: ").Append(SecurityConfiguration).Append("\n");
            sb.Append("  OpcUaServer: ").Append(OpcUaServer).Append("\n");
            // The nested ToString output follows the label on the same line, for example "
            // OpcUaClient: class OpcUaClientConfiguration {" followed by its own lines and closing
            // brace.
            sb.Append("  OpcUaClient: ").Append(OpcUaClient).Append("\n");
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
            return this.Equals(obj as OpcUaConfiguration);
        }

        /// <summary>
        /// Returns true if OpcUaConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaConfiguration other)
        {
            if (other == null)
                return false;

            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                var hashCode = base.GetHashCode();
                
                return hashCode;
            }
        }

        /// <summary>
        /// None of the parts is a primitive, an enum or a string, so every non-null part goes
        /// through its dynamic Copy().
        /// </summary>
        T CopyProperty<T>(T other)
        {
            if (other == null) return other;
            Type t = other.GetType();
            if (Nullable.GetUnderlyingType(t) != null)
                t = Nullable.GetUnderlyingType(t);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return other;
            return (T)((dynamic)other).Copy();
        }
        #region <INotifyPropertyChanged> implementation

        /// <summary>
        /// Event is raised when PropertyValue has been changed
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Relay the changes between <NotifyPropertyChanged> and <INotifyPropertyChanged>
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Setters call this only on a real change. It is virtual so a subclass can observe or
            // forward every notification.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        #endregion

        /// <summary>
        /// Sync properties of <OpcUaConfiguration> <paramref name="other"/> to local variables
        /// </summary>
        /// <param name="other"><OpcUaConfiguration> Instance</param>
        public virtual void CopyFrom(OpcUaConfiguration other)
        {
            // other must not be null. Each part is replaced by its own copy and a null part stays
            // null. Because the instances are replaced rather than refilled, handlers attached to
            // the old parts no longer follow this object.
            SecurityConfiguration = CopyProperty(other.SecurityConfiguration);
            OpcUaServer = CopyProperty(other.OpcUaServer);
            OpcUaClient = CopyProperty(other.OpcUaClient);
        }
        
        /// <summary>
        /// To make a copy of <OpcUaConfiguration>
        /// </summary>
        /// <returns>OpcUaConfiguration</returns>
        public virtual OpcUaConfiguration Copy()
        {
            // The copy is filled before anyone can subscribe, so the events raised while filling
            // it reach no handler.
            var other = new OpcUaConfiguration();
            other.CopyFrom(this);

            return other;
        }
        /// <summary>
        /// Validate of <OpcUaConfiguration>
        /// </summary>
        /// <param name="validationContext">Context to be validated</param>
        /// <returns>
        /// A sequence of validation results.
        /// </returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No results are yielded, so this level of validation always passes.
            yield break;
        }
    }

}
