/*
 * Holds eleven nullable values (five flags, a port number, four strings and a nested
 * EmailActionSet) as a data contract that Json.NET or a DataContract serializer reads and writes
 * by member name. Every assignment, whether from the constructor, CopyFrom or caller code, goes
 * through a setter that stores the value only when it differs from the current one and then raises
 * PropertyChanged. Copy builds an empty instance and fills it through CopyFrom, which passes each
 * value through CopyProperty so that values and strings are shared while the nested object is
 * cloned by its own Copy method. Equality and hashing are those of object, and validation reports
 * no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Text;

namespace Valrotia.NancyApi.Model
{
    [DataContract]
    public partial class EmailConfiguration : IEquatable<EmailConfiguration>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields start as null, so a fresh instance has every setting unset; only the
        /// public property setters write them, and each write that changes a value raises
        /// PropertyChanged.
        /// </summary>
        private bool? __IsEnabled = null;
        
        private int? __Port = null;
        
        private string __Server = null;
        
        private string __Sender = null;
        
        private string __UserName = null;
        
        private string __Password = null;
        
        private bool? __SslAlways = null;
        
        private bool? __SslNever = null;
        
        private bool? __SslAuto = null;
        
        private bool? __SslAcceptInvalid = null;
        
        /// <summary>
        /// Nested object held by reference; CopyFrom gives the copy the result of this value's own
        /// Copy method instead of the same reference.
        /// </summary>
        private EmailActionSet __EmailActions = null;

        /// <summary>
        /// Leaves every field null. A call with no arguments binds here rather than to the
        /// all-optional constructor, because overload resolution prefers a candidate that needs no
        /// default arguments filled in.
        /// </summary>
        public EmailConfiguration(){}

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailConfiguration" /> class.
        /// </summary>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="Port">Port.</param>
        /// <param name="Server">Server.</param>
        /// <param name="Sender">Sender.</param>
        /// <param name="UserName">UserName.</param>
        /// <param name="Password">Password.</param>
        /// <param name="SslAlways">SslAlways.</param>
        /// <param name="SslNever">SslNever.</param>
        /// <param name="SslAuto">SslAuto.</param>
        /// <param name="SslAcceptInvalid">SslAcceptInvalid.</param>
        /// <param name="EmailActions">EmailActions.</param>
        public EmailConfiguration(bool? IsEnabled = null, int? Port = null, string Server = null, string Sender = null, string UserName = null, string Password = null, bool? SslAlways = null, bool? SslNever = null, bool? SslAuto = null, bool? SslAcceptInvalid = null, EmailActionSet EmailActions = null)
        {
            // Assigns through the properties, so each non-null argument passes the change check
            // and raises PropertyChanged, though the event has no subscribers yet; a null argument
            // matches the null field and raises nothing.
            this.IsEnabled = IsEnabled;
            this.Port = Port;
            this.Server = Server;
            this.Sender = Sender;
            this.UserName = UserName;
            this.Password = Password;
            this.SslAlways = SslAlways;
            this.SslNever = SslNever;
            this.SslAuto = SslAuto;
            this.SslAcceptInvalid = SslAcceptInvalid;
            this.EmailActions = EmailActions;
        }

        
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name = "IsEnabled", EmitDefaultValue = false)]
        public bool? IsEnabled { 
            // The DataMember name fixes the serialized key, and with EmitDefaultValue false a null
            // value is left out of the output while false is still written, because the default of
            // bool? is null.
            get { return __IsEnabled; }
            set
            {
                // Lifted comparison on bool?: going from null to false counts as a change and
                // raises the event, while assigning the current value again raises nothing.
                if (__IsEnabled != value)
                {
                    __IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets Port
        /// </summary>
        [DataMember(Name = "Port", EmitDefaultValue = false)]
        public int? Port { 
            get { return __Port; }
            set
            {
                // Example: with Port at 25, setting 25 again raises nothing, and setting null
                // raises one PropertyChanged for "Port".
                if (__Port != value)
                {
                    __Port = value;
                    OnPropertyChanged("Port");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets Server
        /// </summary>
        [DataMember(Name = "Server", EmitDefaultValue = false)]
        public string Server { 
            get { return __Server; }
            set
            {
                // String != compares contents, so assigning an equal string held in a different
                // instance keeps the old reference and raises no event.
                if (__Server != value)
                {
                    __Server = value;
                    OnPropertyChanged("Server");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets Sender
        /// </summary>
        [DataMember(Name = "Sender", EmitDefaultValue = false)]
        public string Sender { 
            get { return __Sender; }
            set
            {
                if (__Sender != value)
                {
                    __Sender = value;
                    OnPropertyChanged("Sender");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        [DataMember(Name = "UserName", EmitDefaultValue = false)]
        public string UserName { 
            get { return __UserName; }
            set
            {
                if (__UserName != value)
                {
                    __UserName = value;
                    OnPropertyChanged("UserName");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        [DataMember(Name = "Password", EmitDefaultValue = false)]
        public string Password { 
            get { return __Password; }
            set
            {
                if (__Password != value)
                {
                    __Password = value;
                    OnPropertyChanged("Password");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets SslAlways
        /// </summary>
        [DataMember(Name = "SslAlways", EmitDefaultValue = false)]
        public bool? SslAlways { 
            get { return __SslAlways; }
            set
            {
                // Each Ssl flag is stored and notified on its own; the class keeps no rule linking
                // SslAlways, SslNever, SslAuto and SslAcceptInvalid.
                if (__SslAlways != value)
                {
                    __SslAlways = value;
                    OnPropertyChanged("SslAlways");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets SslNever
        /// </summary>
        [DataMember(Name = "SslNever", EmitDefaultValue = false)]
        public bool? SslNever { 
            get { return __SslNever; }
            set
            {
                if (__SslNever != value)
                {
                    __SslNever = value;
                    OnPropertyChanged("SslNever");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets SslAuto
        /// </summary>
        [DataMember(Name = "SslAuto", EmitDefaultValue = false)]
        public bool? SslAuto { 
            get { return __SslAuto; }
            set
            {
                if (__SslAuto != value)
                {
                    __SslAuto = value;
                    OnPropertyChanged("SslAuto");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets SslAcceptInvalid
        /// </summary>
        [DataMember(Name = "SslAcceptInvalid", EmitDefaultValue = false)]
        public bool? SslAcceptInvalid { 
            get { return __SslAcceptInvalid; }
            set
            {
                if (__SslAcceptInvalid != value)
                {
                    __SslAcceptInvalid = value;
                    OnPropertyChanged("SslAcceptInvalid");
                    
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets EmailActions
        /// </summary>
        [DataMember(Name = "EmailActions", EmitDefaultValue = false)]
        public EmailActionSet EmailActions { 
            get { return __EmailActions; }
            set
            {
                // Uses object.Equals so two nulls count as equal, null against non-null counts as
                // a change, and two non-null values are compared by EmailActionSet's own Equals.
                if (!object.Equals(__EmailActions, value))
                {
                    __EmailActions = value;
                    OnPropertyChanged("EmailActions");
                    
                }
            }
        }
        

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null property appends nothing after its label, so an unset Port gives the line "
            // Port: "; nullable values go through Append(object), and EmailActions through its own
            // ToString.
            var sb = new StringBuilder();
            sb.Append("class EmailConfiguration {\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  Port: ").Append(Port).Append("\n");
            sb.Append("  Server: ").Append(Server).Append("\n");
            sb.Append("  Sender: ").Append(Sender).Append("\n");
            sb.Append("  UserName: ").Append(UserName).Append("\n");
            sb.Append("  Password: ").Append(Password).Append("\n");
            sb.Append("  SslAlways: ").Append(SslAlways).Append("\n");
            sb.Append("  SslNever: ").Append(SslNever).Append("\n");
            sb.Append("  SslAuto: ").Append(SslAuto).Append("\n");
            sb.Append("  SslAcceptInvalid: ").Append(SslAcceptInvalid).Append("\n");
            sb.Append("  EmailActions: ").Append(EmailActions).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
        // Json.NET honours the DataContract attributes: only DataMember properties are written,
        // under their Name, and null members are skipped, so an instance with only Port 587 set
        // yields a single Port key. The PropertyChanged event is never written.
        return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for any object that isn't an EmailConfiguration, so such
            // comparisons reach the typed overload and return false.
            return Equals(obj as EmailConfiguration);
        }
        /// <summary>
        /// Returns true if EmailConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of EmailConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(EmailConfiguration other)
        {
            if (other == null)
                return false;

            // base is object, so equality is reference identity: two instances holding identical
            // values compare unequal, and so does a Copy with its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Reference-based hash to match the reference equality above; it stays the same while
            // properties change.
            return base.GetHashCode();
        }

        /// <summary>
        /// Produces the value to store in a copy: null is returned as is, primitives such as bool
        /// and int, enums and immutable strings are returned unchanged, and anything else is cloned
        /// by a Copy method looked up at runtime through dynamic dispatch, which throws a
        /// RuntimeBinderException if the runtime type has no parameterless Copy.
        /// </summary>
        T CopyProperty<T>(T other)
        {
            if(other == null) return other;

            var type = other.GetType();
            if(Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            if(type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            // The result of Copy is cast back to T, so it must be assignable to the property's
            // type or the cast throws.
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Overwrites each property of this instance with other's value, in declaration order and
        /// through the setters, so subscribers get one PropertyChanged per property that differs.
        /// other must not be null, or the first read of other.IsEnabled throws
        /// NullReferenceException. The method is virtual so a derived type can copy its own members
        /// as well.
        /// </summary>
        public virtual void CopyFrom(EmailConfiguration other)
        {
            
            this.IsEnabled = CopyProperty(other.IsEnabled);
            
            this.Port = CopyProperty(other.Port);
            
            this.Server = CopyProperty(other.Server);
            
            this.Sender = CopyProperty(other.Sender);
            
            this.UserName = CopyProperty(other.UserName);
            
            this.Password = CopyProperty(other.Password);
            
            this.SslAlways = CopyProperty(other.SslAlways);
            
            this.SslNever = CopyProperty(other.SslNever);
            
            this.SslAuto = CopyProperty(other.SslAuto);
            
            this.SslAcceptInvalid = CopyProperty(other.SslAcceptInvalid);
            
            // Of the eleven assignments, only this one can take the dynamic Copy branch; the
            // others store the same values.
            this.EmailActions = CopyProperty(other.EmailActions);
        }

        /// <summary>
        /// The new instance has no subscribers, so the notifications CopyFrom raises reach nobody;
        /// the copy holds the same flags, port and strings, yet Equals reports it unequal to the
        /// source.
        /// </summary>
        public virtual EmailConfiguration Copy()
        {
            var copiedEmailConfiguration = new EmailConfiguration();
            copiedEmailConfiguration.CopyFrom(this);
            return copiedEmailConfiguration;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Reads the event into a local before the null check so that a handler removed on another
        /// thread between the check and the call cannot leave a null delegate to invoke.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if(handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Explicit implementation, reached only through an IValidatableObject reference, for
        /// example from the DataAnnotations Validator; it yields no results, so every instance
        /// passes, even one with all values null.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
        
    }
}
