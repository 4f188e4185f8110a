/*
 * Holds a set of logging and query settings as nullable values. Each value sits behind a property
 * whose setter stores it and raises PropertyChanged only when it differs from the stored one. The
 * DataContract and DataMember attributes give every value a fixed wire name and leave null members
 * out of serialized output, and ToJson hands the whole object to Newtonsoft.Json. Copy builds an
 * empty instance and calls CopyFrom, which passes each value through CopyProperty and then back
 * through the setters, so listeners on the target hear about every setting that changes during a
 * copy. Equality and hashing fall back to object identity, and validation reports no errors.
 */
namespace Valrotia.NancyApi.Model
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Text;
    using RestSharp;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Instances are mutable and take no locks; each property change is announced synchronously, on
    /// the thread that made it, through the PropertyChanged event declared near the end of the
    /// class.
    /// </summary>
    [DataContract]
    public class LoggingConfiguration : IEquatable<LoggingConfiguration>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Leaves every setting null, so an empty instance serializes with none of its members;
        /// Copy starts from this constructor.
        /// </summary>
        public LoggingConfiguration()
        {
        }

        /// <summary>
        /// Every parameter defaults to null, so callers name only what they need: new
        /// LoggingConfiguration(Enable: true, WriteCacheMB: 2.5) leaves the other 21 settings null.
        /// </summary>
        public LoggingConfiguration(bool? Enable = null, bool? EnableOdbc = null, bool? EnableQuery = null, bool? EnableText = null, int? WriteFlags = null, string WriteCacheFolder = null, double? WriteCacheMB = null, int? WriteReconnectSecs = null, int? WriteMaxTransactions = null, bool? EnableStoreAndForward = null, bool? AlwaysWriteToDisk = null, bool? NeverWriteToDisk = null, bool? DelayWriteToDisk = null, bool? AllowDuplicates = null, bool? WriteShowStatistics = null, bool? WriteShowDiagnostics = null, int? QueryFlags = null, int? QueryReconnectSecs = null, bool? QueryShowStatistics = null, bool? QueryShowDiagnostics = null, int? QueryMaxTransactions = null, LOGActionSet LogActions = null, LOGActionSet QueryActions = null)
        {
            // Assignments go through the property setters, not the backing fields. A null argument
            // matches the field's initial null and raises nothing, and a non-null one raises
            // PropertyChanged, though no handler can be attached yet while the constructor runs.
            this.Enable = Enable;
            this.EnableOdbc = EnableOdbc;
            this.EnableQuery = EnableQuery;
            this.EnableText = EnableText;
            this.WriteFlags = WriteFlags;
            this.WriteCacheFolder = WriteCacheFolder;
            this.WriteCacheMB = WriteCacheMB;
            this.WriteReconnectSecs = WriteReconnectSecs;
            this.WriteMaxTransactions = WriteMaxTransactions;
            this.EnableStoreAndForward = EnableStoreAndForward;
            this.AlwaysWriteToDisk = AlwaysWriteToDisk;
            this.NeverWriteToDisk = NeverWriteToDisk;
            this.DelayWriteToDisk = DelayWriteToDisk;
            this.AllowDuplicates = AllowDuplicates;
            this.WriteShowStatistics = WriteShowStatistics;
            this.WriteShowDiagnostics = WriteShowDiagnostics;
            this.QueryFlags = QueryFlags;
            this.QueryReconnectSecs = QueryReconnectSecs;
            this.QueryShowStatistics = QueryShowStatistics;
            this.QueryShowDiagnostics = QueryShowDiagnostics;
            this.QueryMaxTransactions = QueryMaxTransactions;
            this.LogActions = LogActions;
            this.QueryActions = QueryActions;
        }
        
        /// <summary>
        /// Gets or Sets Enable
        /// </summary>
        [DataMember(Name="Enable", EmitDefaultValue=false)]
        public bool? Enable
        {
            get {return _Enable;}
            set
            {
                // The early return keeps repeated assignments silent: setting Enable to true twice
                // raises PropertyChanged once, and setting null over null raises nothing. Every
                // other scalar setter in this class uses the same check.
                if (Nullable.Equals(_Enable, value)) return;
                _Enable = value;
                // The field is written before notifying, so a handler that reads Enable sees the
                // new value.
                OnPropertyChanged("Enable");
            }
        }
        /// <summary>
        /// Backing store for Enable; null means the setting was never given, and it is then omitted
        /// from serialized output.
        /// </summary>
        private bool? _Enable;

        /// <summary>
        /// Gets or Sets EnableOdbc
        /// </summary>
        [DataMember(Name="EnableOdbc", EmitDefaultValue=false)]
        public bool? EnableOdbc
        {
            get {return _EnableOdbc;}
            set
            {
                if (Nullable.Equals(_EnableOdbc, value)) return;
                _EnableOdbc = value;
                OnPropertyChanged("EnableOdbc");
            }
        }
        private bool? _EnableOdbc;

        /// <summary>
        /// Gets or Sets EnableQuery
        /// </summary>
        [DataMember(Name="EnableQuery", EmitDefaultValue=false)]
        public bool? EnableQuery
        {
            get {return _EnableQuery;}
            set
            {
                if (Nullable.Equals(_EnableQuery, value)) return;
                _EnableQuery = value;
                OnPropertyChanged("EnableQuery");
            }
        }
        private bool? _EnableQuery;

        /// <summary>
        /// Gets or Sets EnableText
        /// </summary>
        [DataMember(Name="EnableText", EmitDefaultValue=false)]
        public bool? EnableText
        {
            get {return _EnableText;}
            set
            {
                if (Nullable.Equals(_EnableText, value)) return;
                _EnableText = value;
                OnPropertyChanged("EnableText");
            }
        }
        private bool? _EnableText;

        /// <summary>
        /// Gets or Sets WriteFlags
        /// </summary>
        [DataMember(Name="WriteFlags", EmitDefaultValue=false)]
        public int? WriteFlags
        {
            get {return _WriteFlags;}
            set
            {
                if (Nullable.Equals(_WriteFlags, value)) return;
                _WriteFlags = value;
                OnPropertyChanged("WriteFlags");
            }
        }
        private int? _WriteFlags;

        /// <summary>
        /// Gets or Sets WriteCacheFolder
        /// </summary>
        [DataMember(Name="WriteCacheFolder", EmitDefaultValue=false)]
        public string WriteCacheFolder
        {
            get {return _WriteCacheFolder;}
            set
            {
                // The comparison is ordinal and case-sensitive, so changing the folder from "Logs"
                // to "logs" counts as a change and raises PropertyChanged, while null over null
                // raises nothing.
                if (String.Equals(_WriteCacheFolder, value, StringComparison.Ordinal)) return;
                _WriteCacheFolder = value;
                OnPropertyChanged("WriteCacheFolder");
            }
        }
        private string _WriteCacheFolder;

        /// <summary>
        /// Gets or Sets WriteCacheMB
        /// </summary>
        [DataMember(Name="WriteCacheMB", EmitDefaultValue=false)]
        public double? WriteCacheMB
        {
            get {return _WriteCacheMB;}
            set
            {
                // Nullable.Equals uses double equality, under which NaN equals NaN and 0.0 equals
                // -0.0, so assigning NaN after NaN, or -0.0 after 0.0, raises no notification.
                if (Nullable.Equals(_WriteCacheMB, value)) return;
                _WriteCacheMB = value;
                OnPropertyChanged("WriteCacheMB");
            }
        }
        private double? _WriteCacheMB;

        /// <summary>
        /// Gets or Sets WriteReconnectSecs
        /// </summary>
        [DataMember(Name="WriteReconnectSecs", EmitDefaultValue=false)]
        public int? WriteReconnectSecs
        {
            get {return _WriteReconnectSecs;}
            set
            {
                if (Nullable.Equals(_WriteReconnectSecs, value)) return;
                _WriteReconnectSecs = value;
                OnPropertyChanged("WriteReconnectSecs");
            }
        }
        private int? _WriteReconnectSecs;

        /// <summary>
        /// Gets or Sets WriteMaxTransactions
        /// </summary>
        [DataMember(Name="WriteMaxTransactions", EmitDefaultValue=false)]
        public int? WriteMaxTransactions
        {
            get {return _WriteMaxTransactions;}
            set
            {
                if (Nullable.Equals(_WriteMaxTransactions, value)) return;
                _WriteMaxTransactions = value;
                OnPropertyChanged("WriteMaxTransactions");
            }
        }
        private int? _WriteMaxTransactions;

        /// <summary>
        /// Gets or Sets EnableStoreAndForward
        /// </summary>
        [DataMember(Name="EnableStoreAndForward", EmitDefaultValue=false)]
        public bool? EnableStoreAndForward
        {
            get {return _EnableStoreAndForward;}
            set
            {
                if (Nullable.Equals(_EnableStoreAndForward, value)) return;
                _EnableStoreAndForward = value;
                OnPropertyChanged("EnableStoreAndForward");
            }
        }
        private bool? _EnableStoreAndForward;

        /// <summary>
        /// Gets or Sets AlwaysWriteToDisk
        /// </summary>
        [DataMember(Name="AlwaysWriteToDisk", EmitDefaultValue=false)]
        public bool? AlwaysWriteToDisk
        {
            get {return _AlwaysWriteToDisk;}
            set
            {
                if (Nullable.Equals(_AlwaysWriteToDisk, value)) return;
                _AlwaysWriteToDisk = value;
                OnPropertyChanged("AlwaysWriteToDisk");
            }
        }
        private bool? _AlwaysWriteToDisk;

        /// <summary>
        /// Gets or Sets NeverWriteToDisk
        /// </summary>
        [DataMember(Name="NeverWriteToDisk", EmitDefaultValue=false)]
        public bool? NeverWriteToDisk
        {
            get {return _NeverWriteToDisk;}
            set
            {
                if (Nullable.Equals(_NeverWriteToDisk, value)) return;
                _NeverWriteToDisk = value;
                OnPropertyChanged("NeverWriteToDisk");
            }
        }
        private bool? _NeverWriteToDisk;

        /// <summary>
        /// Gets or Sets DelayWriteToDisk
        /// </summary>
        [DataMember(Name="DelayWriteToDisk", EmitDefaultValue=false)]
        public bool? DelayWriteToDisk
        {
            get {return _DelayWriteToDisk;}
            set
            {
                if (Nullable.Equals(_DelayWriteToDisk, value)) return;
                _DelayWriteToDisk = value;
                OnPropertyChanged("DelayWriteToDisk");
            }
        }
        private bool? _DelayWriteToDisk;

        /// <summary>
        /// Gets or Sets AllowDuplicates
        /// </summary>
        [DataMember(Name="AllowDuplicates", EmitDefaultValue=false)]
        public bool? AllowDuplicates
        {
            get {return _AllowDuplicates;}
            set
            {
                if (Nullable.Equals(_AllowDuplicates, value)) return;
                _AllowDuplicates = value;
                OnPropertyChanged("AllowDuplicates");
            }
        }
        private bool? _AllowDuplicates;

        /// <summary>
        /// Gets or Sets WriteShowStatistics
        /// </summary>
        [DataMember(Name="WriteShowStatistics", EmitDefaultValue=false)]
        public bool? WriteShowStatistics
        {
            get {return _WriteShowStatistics;}
            set
            {
                if (Nullable.Equals(_WriteShowStatistics, value)) return;
                _WriteShowStatistics = value;
                OnPropertyChanged("WriteShowStatistics");
            }
        }
        private bool? _WriteShowStatistics;

        /// <summary>
        /// Gets or Sets WriteShowDiagnostics
        /// </summary>
        [DataMember(Name="WriteShowDiagnostics", EmitDefaultValue=false)]
        public bool? WriteShowDiagnostics
        {
            get {return _WriteShowDiagnostics;}
            set
            {
                if (Nullable.Equals(_WriteShowDiagnostics, value)) return;
                _WriteShowDiagnostics = value;
                OnPropertyChanged("WriteShowDiagnostics");
            }
        }
        private bool? _WriteShowDiagnostics;

        /// <summary>
        /// Gets or Sets QueryFlags
        /// </summary>
        [DataMember(Name="QueryFlags", EmitDefaultValue=false)]
        public int? QueryFlags
        {
            get {return _QueryFlags;}
            set
            {
                if (Nullable.Equals(_QueryFlags, value)) return;
                _QueryFlags = value;
                OnPropertyChanged("QueryFlags");
            }
        }
        private int? _QueryFlags;

        /// <summary>
        /// Gets or Sets QueryReconnectSecs
        /// </summary>
        [DataMember(Name="QueryReconnectSecs", EmitDefaultValue=false)]
        public int? QueryReconnectSecs
        {
            get {return _QueryReconnectSecs;}
            set
            {
                if (Nullable.Equals(_QueryReconnectSecs, value)) return;
                _QueryReconnectSecs = value;
                OnPropertyChanged("QueryReconnectSecs");
            }
        }
        private int? _QueryReconnectSecs;

        /// <summary>
        /// Gets or Sets QueryShowStatistics
        /// </summary>
        [DataMember(Name="QueryShowStatistics", EmitDefaultValue=false)]
        public bool? QueryShowStatistics
        {
            get {return _QueryShowStatistics;}
            set
            {
                if (Nullable.Equals(_QueryShowStatistics, value)) return;
                _QueryShowStatistics = value;
                OnPropertyChanged("QueryShowStatistics");
            }
        }
        private bool? _QueryShowStatistics;

        /// <summary>
        /// Gets or Sets QueryShowDiagnostics
        /// </summary>
        [DataMember(Name="QueryShowDiagnostics", EmitDefaultValue=false)]
        public bool? QueryShowDiagnostics
        {
            get {return _QueryShowDiagnostics;}
            set
            {
                if (Nullable.Equals(_QueryShowDiagnostics, value)) return;
                _QueryShowDiagnostics = value;
                OnPropertyChanged("QueryShowDiagnostics");
            }
        }
        private bool? _QueryShowDiagnostics;

        /// <summary>
        /// Gets or Sets QueryMaxTransactions
        /// </summary>
        [DataMember(Name="QueryMaxTransactions", EmitDefaultValue=false)]
        public int? QueryMaxTransactions
        {
            get {return _QueryMaxTransactions;}
            set
            {
                if (Nullable.Equals(_QueryMaxTransactions, value)) return;
                _QueryMaxTransactions = value;
                OnPropertyChanged("QueryMaxTransactions");
            }
        }
        private int? _QueryMaxTransactions;

        /// <summary>
        /// Gets or Sets LogActions
        /// </summary>
        [DataMember(Name="LogActions", EmitDefaultValue=false)]
        public LOGActionSet LogActions
        {
            get {return _LogActions;}
            set
            {
                // Object.Equals treats two nulls as equal and the same reference as equal, and
                // otherwise defers to LOGActionSet's own Equals. Whether a distinct set with the
                // same contents counts as a change therefore depends on that type.
                if (Object.Equals(_LogActions, value)) return;
                _LogActions = value;
                OnPropertyChanged("LogActions");
            }
        }
        private LOGActionSet _LogActions;

        /// <summary>
        /// Gets or Sets QueryActions
        /// </summary>
        [DataMember(Name="QueryActions", EmitDefaultValue=false)]
        public LOGActionSet QueryActions
        {
            get {return _QueryActions;}
            set
            {
                if (Object.Equals(_QueryActions, value)) return;
                _QueryActions = value;
                OnPropertyChanged("QueryActions");
            }
        }
        private LOGActionSet _QueryActions;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string  ToString()
        {
            // Builds a multi-line dump with one "Name: value" line per property, in declaration
            // order. A null property contributes nothing after its label, so Enable = null yields
            // the line "  Enable: ".
            var sb = new StringBuilder();
            sb.Append("class LoggingConfiguration {\n");
            sb.Append("  Enable: ").Append(Enable).Append("\n");
            sb.Append("  EnableOdbc: ").Append(EnableOdbc).Append("\n");
            sb.Append("  EnableQuery: ").Append(EnableQuery).Append("\n");
            sb.Append("  EnableText: ").Append(EnableText).Append("\n");
            sb.Append("  WriteFlags: ").Append(WriteFlags).Append("\n");
            sb.Append("  WriteCacheFolder: ").Append(WriteCacheFolder).Append("\n");
            // The double is formatted with the current culture, so 1.5 may print as "1,5" on some
            // systems; this text is for reading, not for parsing.
            sb.Append("  WriteCacheMB: ").Append(WriteCacheMB).Append("\n");
            sb.Append("  WriteReconnectSecs: ").Append(WriteReconnectSecs).Append("\n");
            sb.Append("  WriteMaxTransactions: ").Append(WriteMaxTransactions).Append("\n");
            sb.Append("  EnableStoreAndForward: ").Append(EnableStoreAndForward).Append("\n");
            sb.Append("  AlwaysWriteToDisk: ").Append(AlwaysWriteToDisk).Append("\n");
            sb.Append("  NeverWriteToDisk: ").Append(NeverWriteToDisk).Append("\n");
            sb.Append("  DelayWriteToDisk: ").Append(DelayWriteToDisk).Append("\n");
            sb.Append("  AllowDuplicates: ").Append(AllowDuplicates).Append("\n");
            sb.Append("  WriteShowStatistics: ").Append(WriteShowStatistics).Append("\n");
            sb.Append("  WriteShowDiagnostics: ").Append(WriteShowDiagnostics).Append("\n");
            sb.Append("  QueryFlags: ").Append(QueryFlags).Append("\n");
            sb.Append("  QueryReconnectSecs: ").Append(QueryReconnectSecs).Append("\n");
            sb.Append("  QueryShowStatistics: ").Append(QueryShowStatistics).Append("\n");
            sb.Append("  QueryShowDiagnostics: ").Append(QueryShowDiagnostics).Append("\n");
            sb.Append("  QueryMaxTransactions: ").Append(QueryMaxTransactions).Append("\n");
            // The two action sets are rendered by LOGActionSet's own ToString; a null set leaves
            // its label empty, like the scalars.
            sb.Append("  LogActions: ").Append(LogActions).Append("\n");
            sb.Append("  QueryActions: ").Append(QueryActions).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft.Json honors the DataContract and DataMember attributes. Output uses the
            // DataMember names and includes only marked members, so the PropertyChanged event is
            // excluded. Null values are skipped because of EmitDefaultValue=false.
            // Formatting.Indented spreads the result over several lines.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast turns null, or any object of another type, into null, and the typed
            // overload answers that with false.
            return this.Equals(obj as LoggingConfiguration);
        }

        /// <summary>
        /// Returns true if LoggingConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of LoggingConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(LoggingConfiguration other)
        {
            // Answers a null argument with false before the identity comparison.
            if (other == null)
                return false;

            // base.Equals is object's reference comparison, so two separate instances holding
            // identical settings are not equal. Under this method an instance equals only itself,
            // and a Copy() result is not equal to its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Uses the identity hash, which agrees with the reference equality above. It does not
            // change when properties are edited, so an instance keeps its place in a hash set
            // while its settings change.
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
            // A null reference or an empty nullable comes back unchanged, so unset settings stay
            // unset in the copy.
            if (other == null)
                return other;

            // For an int? holding 5, GetType reports System.Int32 because boxing drops the
            // Nullable wrapper. The next line unwraps a Nullable<T> type if one is seen, so either
            // way the checks below see the underlying type.
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) is Type) type = Nullable.GetUnderlyingType(type);
            // bool, int and double are primitives and string cannot be modified, so these are
            // returned as they are. Every scalar setting in this class takes this branch.
            if (type.IsPrimitive ||
                type.IsEnum ||
                type == typeof(string))
            {
                return other;
            }

            // Anything else, here the two LOGActionSet values, is copied by a Copy method bound at
            // run time. If the runtime type has no accessible Copy, the call throws
            // RuntimeBinderException; the result is converted back to TResult when it is returned.
            dynamic otherAsDynamic = other;
            dynamic copy = otherAsDynamic.Copy();
            return copy;
        }

        #endregion

        /// <summary>
        /// Copies the values of another instance into this one
        /// </summary>
        /// <param name="other">Instance to copy from</param>
        public virtual void CopyFrom(LoggingConfiguration other)
        {
            // other must not be null: reading other.Enable throws NullReferenceException before
            // anything on this instance changes. Values are then assigned one by one through the
            // setters, so listeners on this instance receive a PropertyChanged for each setting
            // that differs, in declaration order.
            this.Enable = CopyProperty(other.Enable);
            this.EnableOdbc = CopyProperty(other.EnableOdbc);
            this.EnableQuery = CopyProperty(other.EnableQuery);
            this.EnableText = CopyProperty(other.EnableText);
            this.WriteFlags = CopyProperty(other.WriteFlags);
            // The string reference is shared rather than duplicated, since string instances cannot
            // be changed in place.
            this.WriteCacheFolder = CopyProperty(other.WriteCacheFolder);
            this.WriteCacheMB = CopyProperty(other.WriteCacheMB);
            this.WriteReconnectSecs = CopyProperty(other.WriteReconnectSecs);
            this.WriteMaxTransactions = CopyProperty(other.WriteMaxTransactions);
            this.EnableStoreAndForward = CopyProperty(other.EnableStoreAndForward);
            this.AlwaysWriteToDisk = CopyProperty(other.AlwaysWriteToDisk);
            this.NeverWriteToDisk = CopyProperty(other.NeverWriteToDisk);
            this.DelayWriteToDisk = CopyProperty(other.DelayWriteToDisk);
            this.AllowDuplicates = CopyProperty(other.AllowDuplicates);
            this.WriteShowStatistics = CopyProperty(other.WriteShowStatistics);
            this.WriteShowDiagnostics = CopyProperty(other.WriteShowDiagnostics);
            this.QueryFlags = CopyProperty(other.QueryFlags);
            this.QueryReconnectSecs = CopyProperty(other.QueryReconnectSecs);
            this.QueryShowStatistics = CopyProperty(other.QueryShowStatistics);
            this.QueryShowDiagnostics = CopyProperty(other.QueryShowDiagnostics);
            this.QueryMaxTransactions = CopyProperty(other.QueryMaxTransactions);
            // The action sets are copied last. If copying one of them throws, the 21 scalar
            // settings above have already been overwritten.
            this.LogActions = CopyProperty(other.LogActions);
            this.QueryActions = CopyProperty(other.QueryActions);

            return;
        }
        
        /// <summary>
        /// Makes a deep-copy of this instance
        /// </summary>
        /// <returns>A deep copy of this instance</returns>
        public virtual LoggingConfiguration Copy()
        {
            // The fresh instance has no PropertyChanged subscribers, so the notifications raised
            // by CopyFrom reach no one.
            var copy = new LoggingConfiguration();
            copy.CopyFrom(this);
            return copy;
        }
        
        /// <summary>
        /// Raised synchronously by every setter after the value changes, carrying the property's
        /// name exactly as declared, for example "WriteCacheMB".
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public and virtual, so derived classes can intercept or add notifications, and outside
        /// code can raise a change for any name, including one that matches no property.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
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
            // Reports no errors for any instance, so validation through this method always passes.
            // As an explicit interface member, it is reachable only through an IValidatableObject
            // reference.
            yield break;
        }
    }
}
