/*
 * Holds a web server's settings as nullable values that can be serialized, compared, copied and
 * watched for changes: four on/off flags, a plain port and an SSL port, and five text settings.
 * Every property setter compares the old and new value and raises PropertyChanged only on a real
 * change, so the constructor, CopyFrom and direct assignment all report changes in the same way.
 * Copy builds an empty instance and fills it through CopyFrom, which passes each value through
 * CopyProperty before it reaches the setters. ToString gives a line per property for reading, and
 * ToJson gives indented JSON.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    [DataContract]
    public class WebServerConfiguration :  IEquatable<WebServerConfiguration>, IValidatableObject, INotifyPropertyChanged 
    {
        public WebServerConfiguration() { }
        /// <summary>
        /// Every argument defaults to null, so callers can name only the settings they need. Each
        /// value goes through its property setter, but a new object has no subscribers yet, so no
        /// handler runs here.
        /// </summary>
        public WebServerConfiguration(bool? Enabled = null, bool? IsSsl = null, bool? UsePassword = null, bool? AllowDirListing = null, int? Port = null, int? SslPort = null, string DocumentRoot = null, string AuthenticationRealm = null, string ErrorLog = null, string AccessLog = null, string SslCertificate = null)
        {
            
            this.Enabled = Enabled;
            
            this.IsSsl = IsSsl;
            
            this.UsePassword = UsePassword;
            
            this.AllowDirListing = AllowDirListing;
            
            this.Port = Port;
            
            this.SslPort = SslPort;
            
            this.DocumentRoot = DocumentRoot;
            
            this.AuthenticationRealm = AuthenticationRealm;
            
            this.ErrorLog = ErrorLog;
            
            this.AccessLog = AccessLog;
            
            this.SslCertificate = SslCertificate;
            
        }
        
        /// <summary>
        /// With EmitDefaultValue set to false, a null Enabled is left out of serialized output
        /// instead of being written as null. Json.NET honours this data contract attribute, so
        /// ToJson omits it too.
        /// </summary>
        [DataMember(Name="Enabled", EmitDefaultValue=false)]
        public bool? Enabled 
        {
            get { return _Enabled; }
            set
            {
                // object.Equals treats two nulls as equal and compares values otherwise. Setting
                // null over null, or true over true, therefore raises no event, while true over
                // null does.
                if (!object.Equals(_Enabled, value))
                {
                    _Enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }
        private bool? _Enabled;
        
        [DataMember(Name="IsSsl", EmitDefaultValue=false)]
        public bool? IsSsl 
        {
            get { return _IsSsl; }
            set
            {
                if (!object.Equals(_IsSsl, value))
                {
                    _IsSsl = value;
                    OnPropertyChanged("IsSsl");
                }
            }
        }
        private bool? _IsSsl;
        
        [DataMember(Name="UsePassword", EmitDefaultValue=false)]
        public bool? UsePassword 
        {
            get { return _UsePassword; }
            set
            {
                if (!object.Equals(_UsePassword, value))
                {
                    _UsePassword = value;
                    OnPropertyChanged("UsePassword");
                }
            }
        }
        private bool? _UsePassword;
        
        [DataMember(Name="AllowDirListing", EmitDefaultValue=false)]
        public bool? AllowDirListing 
        {
            get { return _AllowDirListing; }
            set
            {
                if (!object.Equals(_AllowDirListing, value))
                {
                    _AllowDirListing = value;
                    OnPropertyChanged("AllowDirListing");
                }
            }
        }
        private bool? _AllowDirListing;
        
        [DataMember(Name="Port", EmitDefaultValue=false)]
        public int? Port 
        {
            get { return _Port; }
            set
            {
                // For example, with Port at 8080, assigning 8080 again changes nothing, and
                // assigning 8443 stores the value and raises PropertyChanged with the name "Port".
                if (!object.Equals(_Port, value))
                {
                    _Port = value;
                    OnPropertyChanged("Port");
                }
            }
        }
        private int? _Port;
        
        [DataMember(Name="SslPort", EmitDefaultValue=false)]
        public int? SslPort 
        {
            get { return _SslPort; }
            set
            {
                if (!object.Equals(_SslPort, value))
                {
                    _SslPort = value;
                    OnPropertyChanged("SslPort");
                }
            }
        }
        private int? _SslPort;
        
        [DataMember(Name="DocumentRoot", EmitDefaultValue=false)]
        public string DocumentRoot 
        {
            get { return _DocumentRoot; }
            set
            {
                // string.Equals here is ordinal and case-sensitive. Changing "/var/www" to
                // "/VAR/WWW" counts as a change and raises the event, and null to empty string
                // does as well.
                if (!string.Equals(_DocumentRoot, value))
                {
                    _DocumentRoot = value;
                    OnPropertyChanged("DocumentRoot");
                }
            }
        }
        private string _DocumentRoot;
        
        [DataMember(Name="AuthenticationRealm", EmitDefaultValue=false)]
        public string AuthenticationRealm 
        {
            get { return _AuthenticationRealm; }
            set
            {
                if (!string.Equals(_AuthenticationRealm, value))
                {
                    _AuthenticationRealm = value;
                    OnPropertyChanged("AuthenticationRealm");
                }
            }
        }
        private string _AuthenticationRealm;
        
        [DataMember(Name="ErrorLog", EmitDefaultValue=false)]
        public string ErrorLog 
        {
            get { return _ErrorLog; }
            set
            {
                if (!string.Equals(_ErrorLog, value))
                {
                    _ErrorLog = value;
                    OnPropertyChanged("ErrorLog");
                }
            }
        }
        private string _ErrorLog;
        
        [DataMember(Name="AccessLog", EmitDefaultValue=false)]
        public string AccessLog 
        {
            get { return _AccessLog; }
            set
            {
                if (!string.Equals(_AccessLog, value))
                {
                    _AccessLog = value;
                    OnPropertyChanged("AccessLog");
                }
            }
        }
        private string _AccessLog;
        
        [DataMember(Name="SslCertificate", EmitDefaultValue=false)]
        public string SslCertificate 
        {
            get { return _SslCertificate; }
            set
            {
                if (!string.Equals(_SslCertificate, value))
                {
                    _SslCertificate = value;
                    OnPropertyChanged("SslCertificate");
                }
            }
        }
        private string _SslCertificate;
        
        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class WebServerConfiguration {\n");
            // StringBuilder.Append writes nothing for a null value, so an unset flag appears as
            // "Enabled: " with a blank value. A set flag appears as True or False.
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            sb.Append("  IsSsl: ").Append(IsSsl).Append("\n");
            sb.Append("  UsePassword: ").Append(UsePassword).Append("\n");
            sb.Append("  AllowDirListing: ").Append(AllowDirListing).Append("\n");
            sb.Append("  Port: ").Append(Port).Append("\n");
            sb.Append("  SslPort: ").Append(SslPort).Append("\n");
            sb.Append("  DocumentRoot: ").Append(DocumentRoot).Append("\n");
            sb.Append("  AuthenticationRealm: ").Append(AuthenticationRealm).Append("\n");
            sb.Append("  ErrorLog: ").Append(ErrorLog).Append("\n");
            sb.Append("  AccessLog: ").Append(AccessLog).Append("\n");
            sb.Append("  SslCertificate: ").Append(SslCertificate).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
        
        /// <summary>
        /// Gets the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Members left null are dropped because of EmitDefaultValue on their data members, so
            // an object built with only Port set serializes to a single Port entry.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
        
        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as WebServerConfiguration);
        }

        /// <summary>
        /// Returns true if WebServerConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of WebServerConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(WebServerConfiguration other)
        {
            // Reached with null both when the caller passes null and when Equals(object) gets an
            // object of another type, because the "as" cast yields null for it.
            if (other == null)
                return false;

            // Defers to the base object implementation, which compares object identity, and
            // GetHashCode below stays paired with it. Two separate instances with the same
            // settings are therefore not equal here.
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
        /// Helper method for CopyFrom() method.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            // A null input, such as an unset Port or DocumentRoot, is passed back unchanged, so
            // the copy also holds null.
            if (other == null) {
                return other;
            }
            var otherType = other.GetType();
            if (Nullable.GetUnderlyingType(otherType) != null) {
                otherType = Nullable.GetUnderlyingType(otherType);
            }
            // Primitives, enums and strings are returned as they are. Value types are copied by
            // assignment, and a string cannot be changed in place. For example, an int? of 8080
            // reports its type as int, which is primitive, so 8080 comes straight back.
            if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string)) {
                return other;
            }
            // Any other type is bound at run time to a Copy method on the value. If that type has
            // no such method, the runtime binder throws.
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Sets the properties to match another instance's.
        /// </summary>
        /// <param name="other">Other instance to copy the properties from.</param>
        public virtual void CopyFrom(WebServerConfiguration other)
        {
            // Each assignment goes through the property setter, so only the properties whose
            // values differ raise PropertyChanged on this instance. A null argument throws at this
            // first read of other.
            Enabled = CopyProperty(other.Enabled);
            IsSsl = CopyProperty(other.IsSsl);
            UsePassword = CopyProperty(other.UsePassword);
            AllowDirListing = CopyProperty(other.AllowDirListing);
            Port = CopyProperty(other.Port);
            SslPort = CopyProperty(other.SslPort);
            DocumentRoot = CopyProperty(other.DocumentRoot);
            AuthenticationRealm = CopyProperty(other.AuthenticationRealm);
            ErrorLog = CopyProperty(other.ErrorLog);
            AccessLog = CopyProperty(other.AccessLog);
            SslCertificate = CopyProperty(other.SslCertificate);
        }

        /// <summary>
        /// Returns a copy of the object
        /// </summary>
        public virtual WebServerConfiguration Copy()
        {
            // The new instance has no subscribers, so the change events raised while CopyFrom
            // fills it reach no handler. The result is a separate object, so later changes to
            // either one do not affect the other.
            var newCopy = new WebServerConfiguration();
            newCopy.CopyFrom(this);
            return newCopy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is read into a local first, so a handler removed on another thread
            // between the null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields an empty sequence, so validation through IValidatableObject reports no errors
            // for any combination of values.
            yield break;
        }
    }
}
