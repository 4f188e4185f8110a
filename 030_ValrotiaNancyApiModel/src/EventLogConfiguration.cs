using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using RestSharp;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Event Log configuration.
    /// </summary>
    [DataContract]
    public partial class EventLogConfiguration :  IEquatable<EventLogConfiguration>, IValidatableObject, INotifyPropertyChanged
    {
        // Backing variables
        private string _LogFile;
        /// <summary>
        /// Every field is nullable so that null can mean "not set". Because of
        /// EmitDefaultValue=false, a null member is left out of the JSON entirely. A set value such
        /// as false or 0 is still written, because the default of bool? and int? is null, not false
        /// or 0.
        /// </summary>
        private bool? _LogToFile;
        private bool? _LogGeneral;
        private bool? _LogServer;
        private bool? _LogClient;
        private bool? _LogError;
        private bool? _LogWarning;
        private bool? _LogInfo;
        private bool? _LogDebug;
        private int? _LogFileLimitKb;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventLogConfiguration" /> class.
        /// </summary>
        public EventLogConfiguration() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventLogConfiguration" /> class.
        /// </summary>
        /// <param name="LogFile">Full path to output log file (required if LogToFile is true).</param>
        /// <param name="LogToFile">If true, log events are logged to a file (required to log any events).</param>
        /// <param name="LogGeneral">If true, general log messages will be logged (event log must be started).</param>
        /// <param name="LogServer">If true, door server log messages will be logged (event log must be started).</param>
        /// <param name="LogClient">If true, door client log messages will be logged (event log must be started).</param>
        /// <param name="LogError">If true, error log messages will be logged (event log must be started).</param>
        /// <param name="LogWarning">If true, warning log messages will be logged (event log must be started).</param>
        /// <param name="LogInfo">If true, information log messages will be logged (event log must be started).</param>
        /// <param name="LogDebug">If true, debug log messages will be logged (event log must be started).</param>
        /// <param name="LogFileLimitKb">Max log file size in bytes (default value is 1,000,000). New file is created when log file size limit is exceeded..</param>
        public EventLogConfiguration(string LogFile = null, bool? LogToFile = null, bool? LogGeneral = null, bool? LogServer = null, bool? LogClient = null, bool? LogError = null, bool? LogWarning = null, bool? LogInfo = null, bool? LogDebug = null, int? LogFileLimitKb = null)
        {
            // Each assignment goes through its setter, so each non-null argument raises
            // PropertyChanged. No handler can be subscribed yet, so only an override of
            // OnPropertyChanged in a derived class would observe these calls.
            this.LogFile = LogFile;
            this.LogToFile = LogToFile;
            this.LogGeneral = LogGeneral;
            this.LogServer = LogServer;
            this.LogClient = LogClient;
            this.LogError = LogError;
            this.LogWarning = LogWarning;
            this.LogInfo = LogInfo;
            this.LogDebug = LogDebug;
            this.LogFileLimitKb = LogFileLimitKb;
        }
        
        /// <summary>
        /// Full path to output log file (required if LogToFile is true)
        /// </summary>
        /// <value>Full path to output log file (required if LogToFile is true)</value>
        [DataMember(Name="LogFile", EmitDefaultValue=false)]
        public string LogFile
        {
            get { return _LogFile; }
            set
            {
                // String.Equals is ordinal and case-sensitive, and two nulls count as equal.
                // Changing "a.log" to "A.log", or null to "", counts as a change and raises the
                // event.
                if ( String.Equals(_LogFile, value) )
                {
                    return;
                }
                // The field is written before notifying, so a handler that reads LogFile sees the
                // new value.
                _LogFile = value;
                OnPropertyChanged("LogFile");
            }
        }

        /// <summary>
        /// If true, log events are logged to a file (required to log any events)
        /// </summary>
        /// <value>If true, log events are logged to a file (required to log any events)</value>
        [DataMember(Name="LogToFile", EmitDefaultValue=false)]
        public bool? LogToFile
        {
            get { return _LogToFile; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null as different from false.
                // Going from null to false raises the event; setting true twice raises it once.
                if ( Nullable.Equals(_LogToFile, value) )
                {
                    return;
                }
                _LogToFile = value;
                OnPropertyChanged("LogToFile");
            }
        }

        /// <summary>
        /// If true, general log messages will be logged (event log must be started)
        /// </summary>
        /// <value>If true, general log messages will be logged (event log must be started)</value>
        [DataMember(Name="LogGeneral", EmitDefaultValue=false)]
        public bool? LogGeneral
        {
            get { return _LogGeneral; }
            set
            {
                if ( Nullable.Equals(_LogGeneral, value) )
                {
                    return;
                }
                _LogGeneral = value;
                OnPropertyChanged("LogGeneral");
            }
        }

        /// <summary>
        /// If true, door server log messages will be logged (event log must be started)
        /// </summary>
        /// <value>If true, door server log messages will be logged (event log must be started)</value>
        [DataMember(Name="LogServer", EmitDefaultValue=false)]
        public bool? LogServer
        {
            get { return _LogServer; }
            set
            {
                if ( Nullable.Equals(_LogServer, value) )
                {
                    return;
                }
                _LogServer = value;
                OnPropertyChanged("LogServer");
            }
        }

        /// <summary>
        /// If true, door client log messages will be logged (event log must be started)
        /// </summary>
        /// <value>If true, door client log messages will be logged (event log must be started)</value>
        [DataMember(Name="LogClient", EmitDefaultValue=false)]
        public bool? LogClient
        {
            get { return _LogClient; }
            set
            {
                if ( Nullable.Equals(_LogClient, value) )
                {
                    return;
                }
                _LogClient = value;
                OnPropertyChanged("LogClient");
            }
        }

        /// <summary>
        /// If true, error log messages will be logged (event log must be started)
        /// </summary>
        /// <value>If true, error log messages will be logged (event log must be started)</value>
        [DataMember(Name="LogError", EmitDefaultValue=false)]
        public bool? LogError
        {
            get { return _LogError; }
            set
            {
                if ( Nullable.Equals(_LogError, value) )
                {
                    return;
                }
                _LogError = value;
                OnPropertyChanged("LogError");
            }
        }

        /// <summary>
        /// If true, warning log messages will be logged (event log must be started)
        /// </summary>
        /// <value>If true, warning log messages will be logged (event log must be started)</value>
        [DataMember(Name="LogWarning", EmitDefaultValue=false)]
        public bool? LogWarning
        {
            get { return _LogWarning; }
            set
            {
                if ( Nullable.Equals(_LogWarning, value) )
                {
                    return;
                }
                _LogWarning = value;
                OnPropertyChanged("LogWarning");
            }
        }

        /// <summary>
        /// If true, information log messages will be logged (event log must be started)
        /// </summary>
        /// <value>If true, information log messages will be logged (event log must be started)</value>
        [DataMember(Name="LogInfo", EmitDefaultValue=false)]
        public bool? LogInfo
        {
            get { return _LogInfo; }
            set
            {
                if ( Nullable.Equals(_LogInfo, value) )
                {
                    return;
                }
                _LogInfo = value;
                OnPropertyChanged("LogInfo");
            }
        }

        /// <summary>
        /// If true, debug log messages will be logged (event log must be started)
        /// </summary>
        /// <value>If true, debug log messages will be logged (event log must be started)</value>
        [DataMember(Name="LogDebug", EmitDefaultValue=false)]
        public bool? LogDebug
        {
            get { return _LogDebug; }
            set
            {
                if ( Nullable.Equals(_LogDebug, value) )
                {
                    return;
                }
                _LogDebug = value;
                OnPropertyChanged("LogDebug");
            }
        }

        /// <summary>
        /// Max log file size in bytes (default value is 1,000,000). New file is created when log file size limit is exceeded.
        /// </summary>
        /// <value>Max log file size in bytes (default value is 1,000,000). New file is created when log file size limit is exceeded.</value>
        [DataMember(Name="LogFileLimitKb", EmitDefaultValue=false)]
        public int? LogFileLimitKb
        {
            get { return _LogFileLimitKb; }
            set
            {
                // For int?, null and 0 are distinct. 0 is a set value and is serialized as 0,
                // while null omits the key.
                if ( Nullable.Equals(_LogFileLimitKb, value) )
                {
                    return;
                }
                _LogFileLimitKb = value;
                OnPropertyChanged("LogFileLimitKb");
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class EventLogConfiguration {\n");
            // Appending a null property writes nothing, so an unset member appears as "LogToFile:
            // " with an empty value. Set booleans print as True or False.
            sb.Append("  LogFile: ").Append(LogFile).Append("\n");
            sb.Append("  LogToFile: ").Append(LogToFile).Append("\n");
            sb.Append("  LogGeneral: ").Append(LogGeneral).Append("\n");
            sb.Append("  LogServer: ").Append(LogServer).Append("\n");
            sb.Append("  LogClient: ").Append(LogClient).Append("\n");
            sb.Append("  LogError: ").Append(LogError).Append("\n");
            sb.Append("  LogWarning: ").Append(LogWarning).Append("\n");
            sb.Append("  LogInfo: ").Append(LogInfo).Append("\n");
            sb.Append("  LogDebug: ").Append(LogDebug).Append("\n");
            sb.Append("  LogFileLimitKb: ").Append(LogFileLimitKb).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() 
        {
            // The class is a DataContract, so only DataMember properties are serialized and the
            // PropertyChanged event never is. JSON keys come from each DataMember Name, not from
            // the C# property name.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as-cast yields null for null or any other type, and the typed overload turns
            // that into false.
            return Equals(obj as EventLogConfiguration);
        }

        /// <summary>
        /// Returns true if EventLogConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of EventLogConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(EventLogConfiguration other)
        {
            if (other == null)
                return false;

            // This is object reference comparison. Two instances holding identical values compare
            // unequal, and a Copy() never equals its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash is reference-based, matching Equals, so it does not change when a property
            // is set. An instance stays findable in a hash set after mutation.
            return base.GetHashCode();
        }

        private T CopyProperty<T>(T other) 
        {
            // Null is passed back as is; for a Nullable<T> argument this is the no-value case.
            if (other == null) 
            {
                return other;
            }
            
            // Boxing a Nullable<T> that has a value yields the bare value, so GetType never
            // reports Nullable<>. The GetUnderlyingType fallback then keeps the type unchanged; a
            // bool? holding true reports Boolean.
            var otherType = other.GetType();

            var normalizedType = Nullable.GetUnderlyingType(otherType) ?? otherType;

            // if the object is a primitive then simply return the value; no need to recursively Copy
            if (normalizedType.IsPrimitive || normalizedType.IsEnum || normalizedType == typeof (string)) 
                return other;           

            // Any other type is copied by calling its Copy() through late binding. A type without
            // a parameterless Copy() fails at run time with a RuntimeBinderException rather than
            // at compile time.
            dynamic dynamicObject = other;

            return dynamicObject.Copy();
        }

        public virtual void CopyFrom(EventLogConfiguration other) 
        {
            // other must not be null, or the first read throws NullReferenceException. Each value
            // goes through the setter, so only members whose values differ raise PropertyChanged
            // on this instance, in member order.
            LogFile = CopyProperty(other.LogFile);
            LogToFile = CopyProperty(other.LogToFile);
            LogGeneral = CopyProperty(other.LogGeneral);
            LogServer = CopyProperty(other.LogServer);
            LogClient = CopyProperty(other.LogClient);
            LogError = CopyProperty(other.LogError);
            LogWarning = CopyProperty(other.LogWarning);
            LogInfo = CopyProperty(other.LogInfo);
            LogDebug = CopyProperty(other.LogDebug);
            LogFileLimitKb = CopyProperty(other.LogFileLimitKb);
        }
        public virtual EventLogConfiguration Copy() 
        {
            // The new instance starts with no PropertyChanged subscribers, and CopyFrom copies
            // none. Handlers attached to the source are not carried over to the copy.
            var copy = new EventLogConfiguration();
            copy.CopyFrom(this);
            return copy;
        }
        /// <summary>
        /// Event raised when object's property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event handler for changed properties.
        /// </summary>
        /// <param name="propertyName">Name of property that has changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is read into a local once. A handler removed on another thread between
            // the null check and the call then cannot cause a NullReferenceException.
            var eventListener = PropertyChanged;
            if (eventListener != null)
            {
                eventListener(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so validation through IValidatableObject accepts every instance,
            // including one with LogToFile true and no LogFile.
            yield break;
        }
    }
}
