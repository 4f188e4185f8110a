using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using OpenAPIDateConverter = Valrotia.NancyApi.Client.OpenAPIDateConverter;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Only members marked DataMember are serialised, under the names given. EmitDefaultValue=false
    /// leaves null members out of the output, so an unset setting is absent rather than null.
    /// </summary>
    [DataContract]
    public class OpcUaServerConfiguration : IEquatable<OpcUaServerConfiguration>, IValidatableObject, INotifyPropertyChanged
    {
        private Boolean? _isEnabled;
        private String _domainName;
        private String _serverName;
        private ObservableCollection<OpcUaUserGroup> _userGroups;
        private ObservableCollection<OpcUaEndPoint> _endpoints;
        private Boolean? _autoAcceptUntrustedCertificate;
        private Boolean? _acceptExpiredCertificate;
        private Boolean? _diagnosticsEnabled;
        private Boolean? _registerToLds;
        private Boolean? _isAlarmServerEnabled;
        private ObservableCollection<String> _alarmDomains;
        private String _discoveryServerURL;
        private OpcUaServerCapabilities _serverCapabilities;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaServerConfiguration" /> class.
        /// </summary>
        public OpcUaServerConfiguration()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaServerConfiguration" /> class.
        /// </summary>
        /// <param name="IsEnabled">Indicates if the Valrotia OPC UA Server is enabled..</param>
        /// <param name="DomainName">Valrotia OPC UA Server domain name..</param>
        /// <param name="ServerName">Valrotia OPC UA Server name..</param>
        /// <param name="UserGroups">List of Authorized UserGroups.</param>
        /// <param name="Endpoints">Supported OPC UA Endpoints.</param>
        /// <param name="AutoAcceptUntrustedCertificate">Accept all certificate for clients who are not yet trusted by the servers..</param>
        /// <param name="AcceptExpiredCertificate">Allow use the expired certificate for clients..</param>
        /// <param name="DiagnosticsEnabled">Specified if diagnostics is enabled for the server..</param>
        /// <param name="RegisterToLds">Register the server with the Local Discovery Server (LDS)..</param>
        /// <param name="IsAlarmServerEnabled">Indicates if the Valrotia Alarm Service is enabled..</param>
        /// <param name="AlarmDomains">List of Alarm Server Domains.</param>
        /// <param name="DiscoveryServerURL">OPC UA Discovery server URL where the server should register..</param>
        /// <param name="ServerCapabilities">Supported OPC UA server capabilities..</param>
        public OpcUaServerConfiguration(Boolean? IsEnabled = default, String DomainName = default, String ServerName = default, ObservableCollection<OpcUaUserGroup> UserGroups = default, ObservableCollection<OpcUaEndPoint> Endpoints = default, Boolean? AutoAcceptUntrustedCertificate = default, Boolean? AcceptExpiredCertificate = default, Boolean? DiagnosticsEnabled = default, Boolean? RegisterToLds = default, Boolean? IsAlarmServerEnabled = default, ObservableCollection<String> AlarmDomains = default, String DiscoveryServerURL = default, OpcUaServerCapabilities ServerCapabilities = default)
        {
            // Arguments go through the setters, so PropertyChanged is raised, but no handler can
            // be subscribed yet. Collections are stored by reference, not copied.
            this.IsEnabled = IsEnabled;
            this.DomainName = DomainName;
            this.ServerName = ServerName;
            this.UserGroups = UserGroups;
            this.Endpoints = Endpoints;
            this.AutoAcceptUntrustedCertificate = AutoAcceptUntrustedCertificate;
            this.AcceptExpiredCertificate = AcceptExpiredCertificate;
            this.DiagnosticsEnabled = DiagnosticsEnabled;
            this.RegisterToLds = RegisterToLds;
            this.IsAlarmServerEnabled = IsAlarmServerEnabled;
            this.AlarmDomains = AlarmDomains;
            this.DiscoveryServerURL = DiscoveryServerURL;
            this.ServerCapabilities = ServerCapabilities;
        }
        
        /// <summary>
        /// Indicates if the Valrotia OPC UA Server is enabled.
        /// </summary>
        /// <value>Indicates if the Valrotia OPC UA Server is enabled.</value>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public Boolean? IsEnabled
        {
            get{ return _isEnabled;}
            set
            {
                // This calls the static object.Equals: two nulls count as equal and nullable
                // values compare by value. Setting the same value again raises no event.
                if (!Equals(_isEnabled, value))
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// Valrotia OPC UA Server domain name.
        /// </summary>
        /// <value>Valrotia OPC UA Server domain name.</value>
        [DataMember(Name="DomainName", EmitDefaultValue=false)]
        public String DomainName
        {
            get{ return _domainName;}
            set
            {
                if (!Equals(_domainName, value))
                {
                    _domainName = value;
                    OnPropertyChanged("DomainName");
                }
            }
        }
        /// <summary>
        /// Valrotia OPC UA Server name.
        /// </summary>
        /// <value>Valrotia OPC UA Server name.</value>
        [DataMember(Name="ServerName", EmitDefaultValue=false)]
        public String ServerName
        {
            get{ return _serverName;}
            set
            {
                if (!Equals(_serverName, value))
                {
                    _serverName = value;
                    OnPropertyChanged("ServerName");
                }
            }
        }
        /// <summary>
        /// List of Authorized UserGroups
        /// </summary>
        /// <value>List of Authorized UserGroups</value>
        [DataMember(Name="UserGroups", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaUserGroup> UserGroups
        {
            get{ return _userGroups;}
            set
            {
                // Collections compare by reference here. A different collection instance with the
                // same items still replaces the field and raises the event.
                if (!Equals(_userGroups, value))
                {
                    _userGroups = value;
                    OnPropertyChanged("UserGroups");
                }
            }
        }
        /// <summary>
        /// Supported OPC UA Endpoints
        /// </summary>
        /// <value>Supported OPC UA Endpoints</value>
        [DataMember(Name="Endpoints", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaEndPoint> Endpoints
        {
            get{ return _endpoints;}
            set
            {
                if (!Equals(_endpoints, value))
                {
                    _endpoints = value;
                    OnPropertyChanged("Endpoints");
                }
            }
        }
        /// <summary>
        /// Accept all certificate for clients who are not yet trusted by the servers.
        /// </summary>
        /// <value>Accept all certificate for clients who are not yet trusted by the servers.</value>
        [DataMember(Name="AutoAcceptUntrustedCertificate", EmitDefaultValue=false)]
        public Boolean? AutoAcceptUntrustedCertificate
        {
            get{ return _autoAcceptUntrustedCertificate;}
            set
            {
                if (!Equals(_autoAcceptUntrustedCertificate, value))
                {
                    _autoAcceptUntrustedCertificate = value;
                    OnPropertyChanged("AutoAcceptUntrustedCertificate");
                }
            }
        }
        /// <summary>
        /// Allow use the expired certificate for clients.
        /// </summary>
        /// <value>Allow use the expired certificate for clients.</value>
        [DataMember(Name="AcceptExpiredCertificate", EmitDefaultValue=false)]
        public Boolean? AcceptExpiredCertificate
        {
            get{ return _acceptExpiredCertificate;}
            set
            {
                if (!Equals(_acceptExpiredCertificate, value))
                {
                    _acceptExpiredCertificate = value;
                    OnPropertyChanged("AcceptExpiredCertificate");
                }
            }
        }
        /// <summary>
        /// Specified if diagnostics is enabled for the server.
        /// </summary>
        /// <value>Specified if diagnostics is enabled for the server.</value>
        [DataMember(Name="DiagnosticsEnabled", EmitDefaultValue=false)]
        public Boolean? DiagnosticsEnabled
        {
            get{ return _diagnosticsEnabled;}
            set
            {
                if (!Equals(_diagnosticsEnabled, value))
                {
                    _diagnosticsEnabled = value;
                    OnPropertyChanged("DiagnosticsEnabled");
                }
            }
        }
        /// <summary>
        /// Register the server with the Local Discovery Server (LDS).
        /// </summary>
        /// <value>Register the server with the Local Discovery Server (LDS).</value>
        [DataMember(Name="RegisterToLds", EmitDefaultValue=false)]
        public Boolean? RegisterToLds
        {
            get{ return _registerToLds;}
            set
            {
                if (!Equals(_registerToLds, value))
                {
                    _registerToLds = value;
                    OnPropertyChanged("RegisterToLds");
                }
            }
        }
        /// <summary>
        /// Indicates if the Valrotia Alarm Service is enabled.
        /// </summary>
        /// <value>Indicates if the Valrotia Alarm Service is enabled.</value>
        [DataMember(Name="IsAlarmServerEnabled", EmitDefaultValue=false)]
        public Boolean? IsAlarmServerEnabled
        {
            get{ return _isAlarmServerEnabled;}
            set
            {
                if (!Equals(_isAlarmServerEnabled, value))
                {
                    _isAlarmServerEnabled = value;
                    OnPropertyChanged("IsAlarmServerEnabled");
                }
            }
        }
        /// <summary>
        /// List of Alarm Server Domains
        /// </summary>
        /// <value>List of Alarm Server Domains</value>
        [DataMember(Name="AlarmDomains", EmitDefaultValue=false)]
        public ObservableCollection<String> AlarmDomains
        {
            get{ return _alarmDomains;}
            set
            {
                if (!Equals(_alarmDomains, value))
                {
                    _alarmDomains = value;
                    OnPropertyChanged("AlarmDomains");
                }
            }
        }
        /// <summary>
        /// OPC UA Discovery server URL where the server should register.
        /// </summary>
        /// <value>OPC UA Discovery server URL where the server should register.</value>
        [DataMember(Name="DiscoveryServerURL", EmitDefaultValue=false)]
        public String DiscoveryServerURL
        {
            get{ return _discoveryServerURL;}
            set
            {
                if (!Equals(_discoveryServerURL, value))
                {
                    _discoveryServerURL = value;
                    OnPropertyChanged("DiscoveryServerURL");
                }
            }
        }
        /// <summary>
        /// Supported OPC UA server capabilities.
        /// </summary>
        /// <value>Supported OPC UA server capabilities.</value>
        [DataMember(Name="ServerCapabilities", EmitDefaultValue=false)]
        public OpcUaServerCapabilities ServerCapabilities
        {
            get{ return _serverCapabilities;}
            set
            {
                if (!Equals(_serverCapabilities, value))
                {
                    _serverCapabilities = value;
                    OnPropertyChanged("ServerCapabilities");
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
            sb.Append("class OpcUaServerConfiguration {\n");
            // A null value appends nothing, so an unset flag prints as "IsEnabled: " with an empty
            // value.
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  DomainName: ").Append(DomainName).Append("\n");
            sb.Append("  ServerName: ").Append(ServerName).Append("\n");
            // ObservableCollection does not override ToString, so this prints the collection's
            // type name, not its items.
            sb.Append("  UserGroups: ").Append(UserGroups).Append("\n");
            sb.Append("  Endpoints: ").Append(Endpoints).Append("\n");
            sb.Append("  AutoAcceptUntrustedCertificate: ").Append(AutoAcceptUntrustedCertificate).Append("\n");
            sb.Append("  AcceptExpiredCertificate: ").Append(AcceptExpiredCertificate).Append("\n");
            sb.Append("  DiagnosticsEnabled: ").Append(DiagnosticsEnabled).Append("\n");
            sb.Append("  RegisterToLds: ").Append(RegisterToLds).Append("\n");
            sb.Append("  IsAlarmServerEnabled: ").Append(IsAlarmServerEnabled).Append("\n");
            sb.Append("  AlarmDomains: ").Append(AlarmDomains).Append("\n");
            sb.Append("  DiscoveryServerURL: ").Append(DiscoveryServerURL).Append("\n");
            sb.Append("  ServerCapabilities: ").Append(ServerCapabilities).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Uses the DataMember names and omits null members. Indented output is for reading,
            // not for compact transport.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as OpcUaServerConfiguration);
        }

        /// <summary>
        /// Returns true if OpcUaServerConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaServerConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaServerConfiguration other)
        {
            if (other == null)
                return false;

            // Equality is reference identity only. A Copy() of an instance is never equal to its
            // source, even with identical values.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Kept as the object hash so it stays consistent with the reference equality above.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns null unchanged. Primitives, enums and strings are returned as they are. Any
        /// other type must have a parameterless Copy() method, which is bound at run time through
        /// dynamic.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            Type t = other.GetType();

            if (Nullable.GetUnderlyingType(t) != null)
            {
                t = Nullable.GetUnderlyingType(t);
            }

            // String is listed explicitly because it is not primitive. Non-primitive structs such
            // as DateTime or decimal do not match here and fall through to the Copy() path.
            if (t.IsPrimitive || t.IsEnum || t == typeof (String))
            {
                return other;
            }

            // If the runtime type has no Copy() method, this throws a RuntimeBinderException at
            // run time, not a compile error. The result of Copy() must be convertible to T.
            return (T) ((dynamic) other).Copy();
        }

        /// <summary>
        /// Makes a copy of the values in another object to this one.
        /// </summary>
        /// <param name="other">The object from which to copy values</param>
        public virtual void CopyFrom(OpcUaServerConfiguration other)
        {            
            // other must not be null, or the first access throws. Scalar setters raise
            // PropertyChanged only for values that actually differ.
            this.IsEnabled = CopyProperty(other.IsEnabled);            
            this.DomainName = CopyProperty(other.DomainName);            
            this.ServerName = CopyProperty(other.ServerName);
            
            // The existing collection is reused so that handlers bound to its CollectionChanged
            // keep working. Clear raises a Reset event, and each Add raises its own event.
            if (this.UserGroups == null)
            {
                this.UserGroups = new ObservableCollection<OpcUaUserGroup>();
            }
            // After this method, the three lists are never null. If the source list is null, this
            // one ends up empty, and it then serialises as [] instead of being omitted.
            this.UserGroups.Clear();
            if (other.UserGroups != null)
            {
                foreach (var elem in other.UserGroups)
                {
                    // Each group is deep-copied so edits through the copy do not reach the source.
                    // A null element throws here.
                    this.UserGroups.Add(elem.Copy());
                }
            }
            if (this.Endpoints == null)
            {
                this.Endpoints = new ObservableCollection<OpcUaEndPoint>();
            }
            this.Endpoints.Clear();
            if (other.Endpoints != null)
            {
                foreach (var elem in other.Endpoints)
                {
                    // Endpoints are deep-copied element by element, the same as user groups.
                    this.Endpoints.Add(elem.Copy());
                }
            }            
            this.AutoAcceptUntrustedCertificate = CopyProperty(other.AutoAcceptUntrustedCertificate);
            
            this.AcceptExpiredCertificate = CopyProperty(other.AcceptExpiredCertificate);
            
            this.DiagnosticsEnabled = CopyProperty(other.DiagnosticsEnabled);
            
            this.RegisterToLds = CopyProperty(other.RegisterToLds);
            
            this.IsAlarmServerEnabled = CopyProperty(other.IsAlarmServerEnabled);
            
            if (this.AlarmDomains == null)
            {
                this.AlarmDomains = new ObservableCollection<String>();
            }
            this.AlarmDomains.Clear();
            if (other.AlarmDomains != null)
            {
                foreach (var elem in other.AlarmDomains)
                {
                    // Strings are immutable, so sharing them between source and copy is harmless.
                    // Null entries are kept as they are.
                    this.AlarmDomains.Add(elem);
                }
            }            
            this.DiscoveryServerURL = CopyProperty(other.DiscoveryServerURL);            
            // This reaches OpcUaServerCapabilities.Copy() through the dynamic call in
            // CopyProperty.
            this.ServerCapabilities = CopyProperty(other.ServerCapabilities);
        }

        /// <summary>
        /// Makes a copy of this instance
        /// </summary>        
        public virtual OpcUaServerConfiguration Copy()
        {
            // Starts from the parameterless constructor, so every field is null before CopyFrom
            // runs. The new instance has no subscribers, so no events are observed.
            var copy = new OpcUaServerConfiguration();
            copy.CopyFrom(this);

            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies anything that's subscribed that the property of the object has changed.
        /// </summary>
        /// <param name="propertyName">The property that has changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read into a local once, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Validation hook so we can add operation specific rules to the reflection based validation constraints.
        /// </summary>
        /// <param name="validationContext">Context object for the type being validated</param>
        /// <returns>Always returns an empty enumerator</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Adds no rules of its own. Only attribute-based validation applies, and this method
            // yields no results.
            yield break;
        }
    }
}
