using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Data Model for Influx2 Connection Configuration
    /// </summary>
    [DataContract]
    public class Influx2ConnectionConfig : IEquatable<Influx2ConnectionConfig>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Influx2ConnectionConfig" /> class.
        /// </summary>
        public Influx2ConnectionConfig()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Influx2ConnectionConfig" /> class.
        /// </summary>
        /// <param name="Id">Id.</param>
        /// <param name="Label">Label.</param>
        /// <param name="Status">Status.</param>
        /// <param name="Settings">Settings.</param>
        /// <param name="IsReadConnection">IsReadConnection.</param>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="CanRead">CanRead.</param>
        /// <param name="SequenceNumber">SequenceNumber.</param>
        /// <param name="ConnectionFlags">ConnectionFlags.</param>
        /// <param name="HistorianType">HistorianType.</param>
        /// <param name="IsValid">IsValid (default to true).</param>
        public Influx2ConnectionConfig(string Id = null, string Label = null, string Status = null, HistorianSettings Settings = null, bool? IsReadConnection = null, bool? IsEnabled = null, bool? CanRead = null, int? SequenceNumber = null, int? ConnectionFlags = null, HistorianPluginType HistorianType = null, bool? IsValid = true)
        {
            // Each argument goes through its property setter, so a listener attached later sees
            // nothing, but the setters' equality checks still run.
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
            // use default value if no "IsValid" provided
            if (IsValid == null)
            {
                // IsValid defaults to true, so passing null explicitly still yields true rather
                // than an unset value; callers can never construct with IsValid null.
                this.IsValid = true;
            }
            else
            {
                // Only non-null values reach here, so IsValid is true or false after construction
                // until the setter assigns null later.
                this.IsValid = IsValid;
            }
        }

        private string _Id;
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name="Id", EmitDefaultValue=false)]
        public string Id
        {
            get { return _Id; }
            set
            {
                // Ordinal comparison means a change in letter case counts as a change and raises
                // PropertyChanged; assigning an identical string raises nothing.
                if (String.Equals(_Id, value, System.StringComparison.Ordinal))
                    return;

                _Id = value;
                OnPropertyChanged("Id");
            }
        }
        private string _Label;
        /// <summary>
        /// Gets or Sets Label
        /// </summary>
        [DataMember(Name="Label", EmitDefaultValue=false)]
        public string Label
        {
            get { return _Label; }
            set
            {
                if (String.Equals(_Label, value, System.StringComparison.Ordinal))
                    return;

                _Label = value;
                OnPropertyChanged("Label");
            }
        }
        private string _Status;
        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public string Status
        {
            get { return _Status; }
            set
            {
                if (String.Equals(_Status, value, System.StringComparison.Ordinal))
                    return;

                _Status = value;
                OnPropertyChanged("Status");
            }
        }
        private HistorianSettings _Settings;
        /// <summary>
        /// Gets or Sets Settings
        /// </summary>
        [DataMember(Name="Settings", EmitDefaultValue=false)]
        public HistorianSettings Settings
        {
            get { return _Settings; }
            set
            {
                // Object.Equals defers to HistorianSettings' own Equals, so whether an equal but
                // distinct instance is stored and announced depends on that type.
                if (Object.Equals(_Settings, value))
                    return;

                _Settings = value;
                OnPropertyChanged("Settings");
            }
        }
        private bool? _IsReadConnection;
        /// <summary>
        /// Gets or Sets IsReadConnection
        /// </summary>
        [DataMember(Name="IsReadConnection", EmitDefaultValue=false)]
        public bool? IsReadConnection
        {
            get { return _IsReadConnection; }
            set
            {
                // Nullable.Equals treats null and null as equal and null and false as different,
                // so clearing a set flag raises PropertyChanged.
                if (Nullable.Equals(_IsReadConnection, value))
                    return;

                _IsReadConnection = value;
                OnPropertyChanged("IsReadConnection");
            }
        }
        private bool? _IsEnabled;
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (Nullable.Equals(_IsEnabled, value))
                    return;

                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        private bool? _CanRead;
        /// <summary>
        /// Gets or Sets CanRead
        /// </summary>
        [DataMember(Name="CanRead", EmitDefaultValue=false)]
        public bool? CanRead
        {
            get { return _CanRead; }
            set
            {
                if (Nullable.Equals(_CanRead, value))
                    return;

                _CanRead = value;
                OnPropertyChanged("CanRead");
            }
        }
        private int? _SequenceNumber;
        /// <summary>
        /// Gets or Sets SequenceNumber
        /// </summary>
        [DataMember(Name="SequenceNumber", EmitDefaultValue=false)]
        public int? SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                if (Nullable.Equals(_SequenceNumber, value))
                    return;

                _SequenceNumber = value;
                OnPropertyChanged("SequenceNumber");
            }
        }
        private int? _ConnectionFlags;
        /// <summary>
        /// Gets or Sets ConnectionFlags
        /// </summary>
        [DataMember(Name="ConnectionFlags", EmitDefaultValue=false)]
        public int? ConnectionFlags
        {
            get { return _ConnectionFlags; }
            set
            {
                if (Nullable.Equals(_ConnectionFlags, value))
                    return;

                _ConnectionFlags = value;
                OnPropertyChanged("ConnectionFlags");
            }
        }
        private HistorianPluginType _HistorianType;
        /// <summary>
        /// Gets or Sets HistorianType
        /// </summary>
        [DataMember(Name="HistorianType", EmitDefaultValue=false)]
        public HistorianPluginType HistorianType
        {
            get { return _HistorianType; }
            set
            {
                // Same rule as Settings: an instance that HistorianPluginType considers equal is
                // not stored, so the old reference stays in place.
                if (Object.Equals(_HistorianType, value))
                    return;

                _HistorianType = value;
                OnPropertyChanged("HistorianType");
            }
        }
        private bool? _IsValid;
        /// <summary>
        /// Gets or Sets IsValid
        /// </summary>
        [DataMember(Name="IsValid", EmitDefaultValue=false)]
        public bool? IsValid
        {
            get { return _IsValid; }
            set
            {
                if (Nullable.Equals(_IsValid, value))
                    return;

                _IsValid = value;
                OnPropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class Influx2ConnectionConfig {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  Label: ").Append(Label).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            // StringBuilder.Append(object) calls the nested object's ToString, so this text nests
            // that object's own multi-line output; null appends nothing.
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
            // Serialization goes through the public properties, so members that are null are
            // written according to Newtonsoft defaults, not the EmitDefaultValue=false flags used
            // by data-contract serialization.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as Influx2ConnectionConfig);
        }

        /// <summary>
        /// Returns true if Influx2ConnectionConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of Influx2ConnectionConfig to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(Influx2ConnectionConfig other)
        {
            // The == here is the default reference comparison because the class does not overload
            // the operator, so it is a plain null check.
            if (other == null)
               return false;

            // base.Equals is object reference equality, so two configs with identical values
            // compare unequal; only the same instance is equal to itself.
            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Kept consistent with Equals: the hash is per instance, so instances are safe as
            // dictionary keys only by identity, not by content.
            return base.GetHashCode();
        }

        #pragma warning disable 612, 618
        /// <summary>
        /// Gets a helper to make copies of different property types in a Copy From function/>
        /// </summary>
        /// <returns>Copied object of type T</returns>
        private T CopyProperty<T>(T other)
        {
            // Null is passed through unchanged, so a null source property stays null on the
            // target.
            if(null == other)
            {
                return other;
            }

            var type = other.GetType();

            // A boxed nullable reports its underlying type from GetType, so this branch is a
            // guard; int? and bool? values are handled by the primitive check either way.
            if(Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            // Strings are immutable and primitives and enums are values, so sharing them between
            // source and copy is equivalent to copying.
            if(type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                // Return Primitive type
                return other;
            }
            
            // Return Copy of non-primitive
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Copy all property values from parameter into the current object
        /// </summary>
        /// <returns>None</returns>
        public virtual void CopyFrom(Influx2ConnectionConfig other)
        {
			// other must not be null; its first property read throws NullReferenceException before
			// anything on this object changes.
			Id = CopyProperty<string>(other.Id);
			Label = CopyProperty<string>(other.Label);
			Status = CopyProperty<string>(other.Status);
			// Settings is replaced by a fresh copy, so later edits to the source's Settings do not
			// reach this object.
			Settings = CopyProperty<HistorianSettings>(other.Settings);
			IsReadConnection = CopyProperty<bool?>(other.IsReadConnection);
			IsEnabled = CopyProperty<bool?>(other.IsEnabled);
			CanRead = CopyProperty<bool?>(other.CanRead);
			SequenceNumber = CopyProperty<int?>(other.SequenceNumber);
			ConnectionFlags = CopyProperty<int?>(other.ConnectionFlags);
			HistorianType = CopyProperty<HistorianPluginType>(other.HistorianType);
			IsValid = CopyProperty<bool?>(other.IsValid);
        }
        #pragma warning restore 612, 618

        /// <summary>
        /// Create a copy of the current object
        /// </summary>
        /// <returns>Copy of the current object with same property values</returns>
        public virtual Influx2ConnectionConfig Copy()
        {
            // A fresh instance has no PropertyChanged subscribers, so the copy raises no events
            // while it is filled, and the original's subscribers are not carried over.
            var copy = new Influx2ConnectionConfig();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Event triggered when property is changed
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires event to notify the given property has been changed
        /// </summary>
        /// <param name="propertyName">Property name</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read into a local once, so an unsubscribe from another thread between
            // the null check and the call cannot cause a null invocation.
            var PropertyChanged = this.PropertyChanged;
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No property carries validation rules, so validation never reports errors for this
            // type.
            yield break;
        }
    }
}
