namespace Valrotia.NancyApi.Model
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel;
        
    /// <summary>
    /// a historian connection instance
    /// </summary>
    [DataContract]
    public class HistorianConnection : IEquatable<HistorianConnection>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// With EmitDefaultValue=false, a null Id is left out of the serialized output entirely
        /// instead of being written as null. The same applies to every other DataMember in this
        /// class.
        /// </summary>
        private string _Id;

        /// <summary>
        /// the unique id of the historian connection
        /// </summary>
        /// <value>the unique id of the historian connection</value>
        [DataMember(Name="Id", EmitDefaultValue=false)]
        public string Id
        { 
            get
            {
                return _Id;
            }
            set
            {
                // Return if value has not changed
                if (string.Equals(_Id, value, System.StringComparison.Ordinal))
                    return;
                
                // The field is written before the event so that handlers reading Id see the new
                // value.
                this._Id = value;
                OnPropertyChanged("Id"); 
            }
        }
        
        private string _Label;

        /// <summary>
        /// the label or identifier to use for the connection in the database and UIs
        /// </summary>
        /// <value>the label or identifier to use for the connection in the database and UIs</value>
        [DataMember(Name="Label", EmitDefaultValue=false)]
        public string Label
        { 
            get
            {
                return _Label;
            }
            set
            {
                // Return if value has not changed
                if (string.Equals(_Label, value, System.StringComparison.Ordinal))
                    return;
                
                this._Label = value;
                OnPropertyChanged("Label"); 
            }
        }
        
        private string _Status;

        /// <summary>
        /// the current operating status of the connection
        /// </summary>
        /// <value>the current operating status of the connection</value>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public string Status
        { 
            get
            {
                return _Status;
            }
            set
            {
                // Return if value has not changed
                if (string.Equals(_Status, value, System.StringComparison.Ordinal))
                    return;
                
                this._Status = value;
                OnPropertyChanged("Status"); 
            }
        }
        
        private HistorianSettings _Settings;

        /// <summary>
        /// runtime settings for the historian connection
        /// </summary>
        /// <value>runtime settings for the historian connection</value>
        [DataMember(Name="Settings", EmitDefaultValue=false)]
        public HistorianSettings Settings
        { 
            get
            {
                return _Settings;
            }
            set
            {
                // Return if value has not changed
                if (object.Equals(_Settings, value))
                    return;
                
                this._Settings = value;
                OnPropertyChanged("Settings"); 
            }
        }
        
        private bool? _IsReadConnection;

        /// <summary>
        /// true if this is a read connection
        /// </summary>
        /// <value>true if this is a read connection</value>
        [DataMember(Name="IsReadConnection", EmitDefaultValue=false)]
        public bool? IsReadConnection
        { 
            get
            {
                return _IsReadConnection;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_IsReadConnection, value))
                    return;
                
                this._IsReadConnection = value;
                OnPropertyChanged("IsReadConnection"); 
            }
        }
        
        private bool? _IsEnabled;

        /// <summary>
        /// true if this historian connection is enabled
        /// </summary>
        /// <value>true if this historian connection is enabled</value>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        { 
            get
            {
                return _IsEnabled;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_IsEnabled, value))
                    return;
                
                this._IsEnabled = value;
                OnPropertyChanged("IsEnabled"); 
            }
        }
        
        private bool? _CanRead;

        /// <summary>
        /// true if it is possible to read data at this time from this instance
        /// </summary>
        /// <value>true if it is possible to read data at this time from this instance</value>
        [DataMember(Name="CanRead", EmitDefaultValue=false)]
        public bool? CanRead
        { 
            get
            {
                return _CanRead;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_CanRead, value))
                    return;
                
                this._CanRead = value;
                OnPropertyChanged("CanRead"); 
            }
        }
        
        private int? _SequenceNumber;

        /// <summary>
        /// 0-based UI sort order sequence
        /// </summary>
        /// <value>0-based UI sort order sequence</value>
        [DataMember(Name="SequenceNumber", EmitDefaultValue=false)]
        public int? SequenceNumber
        { 
            get
            {
                return _SequenceNumber;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_SequenceNumber, value))
                    return;
                
                this._SequenceNumber = value;
                OnPropertyChanged("SequenceNumber"); 
            }
        }
        
        /// <summary>
        /// Per the documented flags, the value is a bit mask. For example, 1 | 2 = 3 would mean
        /// both RTP and Write.
        /// </summary>
        private int? _ConnectionFlags;

        /// <summary>
        /// connection specific flags for options. RTP is 1, Write is 2
        /// </summary>
        /// <value>connection specific flags for options. RTP is 1, Write is 2</value>
        [DataMember(Name="ConnectionFlags", EmitDefaultValue=false)]
        public int? ConnectionFlags
        { 
            get
            {
                return _ConnectionFlags;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_ConnectionFlags, value))
                    return;
                
                this._ConnectionFlags = value;
                OnPropertyChanged("ConnectionFlags"); 
            }
        }
        
        private HistorianPluginType _HistorianType;

        /// <summary>
        /// info about the available historian plugin types
        /// </summary>
        /// <value>info about the available historian plugin types</value>
        [DataMember(Name="HistorianType", EmitDefaultValue=false)]
        public HistorianPluginType HistorianType
        { 
            get
            {
                return _HistorianType;
            }
            set
            {
                // Return if value has not changed
                if (object.Equals(_HistorianType, value))
                    return;
                
                this._HistorianType = value;
                OnPropertyChanged("HistorianType"); 
            }
        }
        
        private bool? _IsValid;

        /// <summary>
        /// the isValid
        /// </summary>
        /// <value>the isValid</value>
        [DataMember(Name="IsValid", EmitDefaultValue=false)]
        public bool? IsValid
        { 
            get
            {
                return _IsValid;
            }
            set
            {
                // Return if value has not changed
                if (Nullable.Equals(_IsValid, value))
                    return;
                
                this._IsValid = value;
                OnPropertyChanged("IsValid"); 
            }
        }

        /// <summary>
        /// Initializes a new empty instance of the <see cref="HistorianConnection" /> class.
        /// </summary>
        public HistorianConnection()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="HistorianConnection" /> class.
        /// </summary>
        /// <param name="Id">the unique id of the historian connection.</param>
        /// <param name="Label">the label or identifier to use for the connection in the database and UIs.</param>
        /// <param name="Status">the current operating status of the connection.</param>
        /// <param name="Settings">runtime settings for the historian connection.</param>
        /// <param name="IsReadConnection">true if this is a read connection.</param>
        /// <param name="IsEnabled">true if this historian connection is enabled.</param>
        /// <param name="CanRead">true if it is possible to read data at this time from this instance.</param>
        /// <param name="SequenceNumber">0-based UI sort order sequence.</param>
        /// <param name="ConnectionFlags">connection specific flags for options. RTP is 1, Write is 2.</param>
        /// <param name="HistorianType">info about the available historian plugin types.</param>
        /// <param name="IsValid">the isValid.</param>
        public HistorianConnection(string Id = null, string Label = null, string Status = null, HistorianSettings Settings = null, bool? IsReadConnection = null, bool? IsEnabled = null, bool? CanRead = null, int? SequenceNumber = null, int? ConnectionFlags = null, HistorianPluginType HistorianType = null, bool? IsValid = true)
        {
            // Values go through the setters rather than the fields. No handler can be attached
            // during construction, so no change events are observed.
            this.Id = Id;
            this.Label = Label;
            this.Status = Status;
            this.Settings = Settings;
            this.IsReadConnection = IsReadConnection;
            this.IsEnabled = IsEnabled;
            this.CanRead = CanRead;
            this.SequenceNumber = SequenceNumber;
            this.ConnectionFlags = ConnectionFlags;
            this.HistorianType = HistorianType;
            // A null IsValid, whether passed explicitly or defaulted, is stored as true. A new
            // connection therefore never starts with an unset IsValid, unlike every other
            // property.
            if (IsValid == null)
            {
              this.IsValid = true;
            }
            else
            {
                this.IsValid = IsValid;
            }
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Null members append nothing after their label. Settings and HistorianType are
            // rendered through their own ToString.
            sb.Append("class HistorianConnection {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Label: ").Append(Label).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Settings: ").Append(Settings).Append("\n");
            sb.Append("  IsReadConnection: ").Append(IsReadConnection).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  CanRead: ").Append(CanRead).Append("\n");
            sb.Append("  SequenceNumber: ").Append(SequenceNumber).Append("\n");
            sb.Append("  ConnectionFlags: ").Append(ConnectionFlags).Append("\n");
            sb.Append("  HistorianType: ").Append(HistorianType).Append("\n");
            sb.Append("  IsValid: ").Append(IsValid).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft.Json honours the DataContract and DataMember attributes. Only the marked
            // properties are written, under their DataMember names, so the PropertyChanged event
            // is not serialized.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as HistorianConnection);
        }

        /// <summary>
        /// Returns true if HistorianConnection instances are equal
        /// </summary>
        /// <param name="other">Instance of HistorianConnection to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(HistorianConnection other)
        {
            // Besides an explicit null, this also catches any object passed to Equals(object) that
            // is not a HistorianConnection, because the "as" cast turns it into null.
            if (other == null)
                return false;

            // object.Equals compares references here, so two connections with identical field
            // values are still unequal unless they are the same instance.
            return
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Reference-based hash, matching the reference-based Equals above so the two stay
            // consistent in dictionaries and sets.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a value for CopyFrom to assign, so CopyFrom can treat every property the same
        /// way. Null comes back as null, and no Copy call is attempted on it.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            // handle nullable Type
            var useType = other.GetType();
            if (System.Nullable.GetUnderlyingType(useType) != null)
                useType = System.Nullable.GetUnderlyingType(useType);

            // prevent infinite recursion on primitive and string types
            if (useType.IsPrimitive || useType.IsEnum || useType == typeof(string))
                return (T)other;

            // the funky (T) cast ensures the copied object’s runtime type matches the 
            // copied object’s compile-time type
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Copy from a provided HistorianConnection instance to the current instance.
        /// </summary>
        /// <param name="other">Instance of model to copy from.</param>
        public virtual void CopyFrom(HistorianConnection other)
        {
            // other must not be null, because the first member access throws before any property
            // is assigned. Each assignment goes through the public setter, so PropertyChanged
            // fires once per property whose value actually differs, in the order listed here.
            this.Id = CopyProperty(other.Id);
            this.Label = CopyProperty(other.Label);
            this.Status = CopyProperty(other.Status);
            this.Settings = CopyProperty(other.Settings);
            this.IsReadConnection = CopyProperty(other.IsReadConnection);
            this.IsEnabled = CopyProperty(other.IsEnabled);
            this.CanRead = CopyProperty(other.CanRead);
            this.SequenceNumber = CopyProperty(other.SequenceNumber);
            this.ConnectionFlags = CopyProperty(other.ConnectionFlags);
            this.HistorianType = CopyProperty(other.HistorianType);
            this.IsValid = CopyProperty(other.IsValid);
        }

        /// <summary>
        /// Create a deep copy of the current instance.
        /// </summary>
        /// <returns>A deep copy of the current model instance.</returns>
        public virtual HistorianConnection Copy()
        {
            // The new instance has no subscribers yet, so the setter calls made by CopyFrom raise
            // no observable events.
            var copy = new HistorianConnection();
            copy.CopyFrom(this);  
            return copy;
        }

        /// <summary>
        /// Property Changed Event Handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Fire Property Changed Event
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, and this check skips the invocation.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so object-level validation always passes. Only attribute-based
            // checks, if any are added, could fail.
            yield break;
        }
    }
}
