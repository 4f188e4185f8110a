using System.Linq;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Connection identity for an ODBC action: the DSN, credentials and async flag. All keys are
    /// serialized in lower case.
    /// </summary>
    [DataContract]
    public class ODBCIdent :  IEquatable<ODBCIdent>, IValidatableObject, INotifyPropertyChanged
    {
        private bool? _Async;
        private string _Dsn;
        private string _Username;
        private string _Password;

        /// <summary>
        /// Initializes a new instance of the <see cref="ODBCIdent" /> class.
        /// </summary>
        public ODBCIdent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ODBCIdent" /> class.
        /// Initializes a new instance of the <see cref="ODBCIdent" />class.
        /// </summary>
        /// <param name="Async">Whether or not the ODBC connection should use async operations.</param>
        /// <param name="Dsn">The DSN of the ODBC connection.</param>
        /// <param name="Username">Username credential for the DSN connection.</param>
        /// <param name="Password">Password credential for the DSN connection.</param>
        public ODBCIdent(bool? Async = default(bool?), string Dsn = default(string), string Username = default(string), string Password = default(string))
        {
            // Setters run their checks, but no handler exists yet, so nothing is notified.
            this.Async = Async;
            this.Dsn = Dsn;
            this.Username = Username;
            this.Password = Password;
        }
        
        /// <summary>
        /// Whether or not the ODBC connection should use async operations.
        /// </summary>
        /// <value>Whether or not the ODBC connection should use async operations.</value>
        [DataMember(Name="async", EmitDefaultValue=false)]
        public bool? Async
        {
            get { return _Async; }
            set 
            {
                // null to null is equal and silent, while null to false raises the event.
                if (!Nullable.Equals(_Async, value))
                {
                    _Async = value;
                    OnPropertyChanged("Async");
                }
            }
        }

        /// <summary>
        /// The DSN of the ODBC connection
        /// </summary>
        /// <value>The DSN of the ODBC connection</value>
        [DataMember(Name="dsn", EmitDefaultValue=false)]
        public string Dsn
        {
            get { return _Dsn; }
            set 
            {
                // Comparison is ordinal, so a DSN differing only in case counts as a change.
                if (!string.Equals(_Dsn, value, StringComparison.Ordinal))
                {
                    _Dsn = value;
                    OnPropertyChanged("Dsn");
                }
            }
        }

        /// <summary>
        /// Username credential for the DSN connection
        /// </summary>
        /// <value>Username credential for the DSN connection</value>
        [DataMember(Name="username", EmitDefaultValue=false)]
        public string Username
        {
            get { return _Username; }
            set 
            {
                // Ordinal as well, so case differences and null versus an empty string each raise
                // the event.
                if (!string.Equals(_Username, value, StringComparison.Ordinal))
                {
                    _Username = value;
                    OnPropertyChanged("Username");
                }
            }
        }

        /// <summary>
        /// Password credential for the DSN connection
        /// </summary>
        /// <value>Password credential for the DSN connection</value>
        [DataMember(Name="password", EmitDefaultValue=false)]
        public string Password
        {
            get { return _Password; }
            set 
            {
                // Compared ordinally like the other strings, so any character-level difference
                // raises the event.
                if (!string.Equals(_Password, value, StringComparison.Ordinal))
                {
                    _Password = value;
                    OnPropertyChanged("Password");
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
            sb.Append("class ODBCIdent {\n");
            sb.Append("  Async: ").Append(Async).Append("\n");
            sb.Append("  Dsn: ").Append(Dsn).Append("\n");
            sb.Append("  Username: ").Append(Username).Append("\n");
            sb.Append("  Password: ").Append(Password).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null members are skipped because EmitDefaultValue is false. The rest are written
            // under their lower-case DataMember names.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Non-ODBCIdent objects and null end up unequal.
            return Equals(obj as ODBCIdent);
        }

        /// <summary>
        /// Returns true if ODBCIdent instances are equal
        /// </summary>
        /// <param name="other">Instance of ODBCIdent to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ODBCIdent other)
        {
            if (other == null)
                return false;

            // Equality is object identity, so two identities with the same DSN and credentials are
            // not equal, and a setter holding one treats the other as a change.
            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Identity hash, matching the identity Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// Strings and nullable bools, the only field types here, are returned as they are.
        /// Anything else would need a public Copy() bound at run time.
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
        public virtual void CopyFrom(ODBCIdent other)
        {
            
            // other must not be null. Strings are shared rather than duplicated, which is fine
            // because they are immutable.
            Async = CopyProperty(other.Async);
            
            Dsn = CopyProperty(other.Dsn);
            
            Username = CopyProperty(other.Username);
            
            Password = CopyProperty(other.Password);
        }

        /// <summary>
        /// Creates a copy of this instance
        /// </summary>
        public virtual ODBCIdent Copy()
        {
            var copy = new ODBCIdent();
            // No handler is attached to the new copy, so the change events raised by CopyFrom go
            // nowhere.
            copy.CopyFrom(this);
            return copy;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate once protects against a concurrent unsubscribe between the null
            // check and the call.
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
            // No rules are checked, so validation always passes.
            yield break;
        }
    }

}
