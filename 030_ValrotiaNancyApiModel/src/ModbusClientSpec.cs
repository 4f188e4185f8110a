/*
 * Holds a set of client settings as nullable properties that can be serialized through its
 * data-contract attributes and watched for changes. Each property setter compares the new value
 * with its backing field and calls OnPropertyChanged only when they differ, so PropertyChanged
 * listeners hear about real changes only. The parameterized constructor fills every property,
 * replacing a missing flag with a fixed default. Copy builds a blank instance and then has
 * CopyFrom overwrite every property, cloning each element of the Points collection. ToString and
 * ToJson give text views, Equals and GetHashCode fall back to object identity, and Validate
 * reports nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// ModbusClientSpec
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ModbusClientSpec : IEquatable<ModbusClientSpec>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusClientSpec" /> class.
        /// </summary>
        public ModbusClientSpec()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusClientSpec" /> class.
        /// </summary>
        /// <param name="DataDomain">DataDomain.</param>
        /// <param name="Points">Points.</param>
        /// <param name="Host">Host.</param>
        /// <param name="Name">Name.</param>
        /// <param name="Status">Status.</param>
        /// <param name="Port">Port.</param>
        /// <param name="UnitNumber">UnitNumber.</param>
        /// <param name="CanWriteMultipleCoils">CanWriteMultipleCoils (default to true).</param>
        /// <param name="CanWriteSingleCoil">CanWriteSingleCoil (default to true).</param>
        /// <param name="CanWriteMultipleRegisters">CanWriteMultipleRegisters (default to true).</param>
        /// <param name="CanWriteSingleRegister">CanWriteSingleRegister (default to true).</param>
        /// <param name="CanMaskWriteRegister">CanMaskWriteRegister (default to true).</param>
        /// <param name="PollingRateMs">PollingRateMs.</param>
        /// <param name="ConnectionRetryMs">ConnectionRetryMs.</param>
        /// <param name="ResponseTimeoutMs">ResponseTimeoutMs.</param>
        /// <param name="IsEnabled">IsEnabled (default to true).</param>
        /// <param name="IsShared">IsShared (default to true).</param>
        /// <param name="OneBasedAddressing">OneBasedAddressing (default to false).</param>
        /// <param name="OneBasedBitAddressing">OneBasedBitAddressing (default to false).</param>
        /// <param name="BitOrderReversed">BitOrderReversed (default to false).</param>
        /// <param name="MaxMessageLength">MaxMessageLength.</param>
        /// <param name="SerializeTransactions">SerializeTransactions (default to true).</param>
        public ModbusClientSpec(string DataDomain = null, System.Collections.ObjectModel.ObservableCollection<ModbusPointOrRangeMap> Points = null, string Host = null, string Name = null, string Status = null, int? Port = null, int? UnitNumber = null, bool? CanWriteMultipleCoils = true, bool? CanWriteSingleCoil = true, bool? CanWriteMultipleRegisters = true, bool? CanWriteSingleRegister = true, bool? CanMaskWriteRegister = true, int? PollingRateMs = null, int? ConnectionRetryMs = null, int? ResponseTimeoutMs = null, bool? IsEnabled = true, bool? IsShared = true, bool? OneBasedAddressing = false, bool? OneBasedBitAddressing = false, bool? BitOrderReversed = false, int? MaxMessageLength = null, bool? SerializeTransactions = true)
        {
            // Plain string, collection and int? arguments are stored exactly as given, so null
            // stays null. Assigning through the properties runs their setters, but no handler can
            // be subscribed yet, so no PropertyChanged event reaches anyone.
            this.DataDomain = DataDomain;
            this.Points = Points;
            this.Host = Host;
            this.Name = Name;
            this.Status = Status;
            this.Port = Port;
            this.UnitNumber = UnitNumber;
            // use default value if no "CanWriteMultipleCoils" provided
            if (CanWriteMultipleCoils == null)
            {
                // The default also applies when a caller passes null explicitly. The parameter
                // default only covers an omitted argument, and this branch covers both cases. For
                // example, new ModbusClientSpec(CanWriteMultipleCoils: null) still ends up with
                // true.
                this.CanWriteMultipleCoils = true;
            }
            else
            {
                this.CanWriteMultipleCoils = CanWriteMultipleCoils;
            }
            // use default value if no "CanWriteSingleCoil" provided
            if (CanWriteSingleCoil == null)
            {
                this.CanWriteSingleCoil = true;
            }
            else
            {
                this.CanWriteSingleCoil = CanWriteSingleCoil;
            }
            // use default value if no "CanWriteMultipleRegisters" provided
            if (CanWriteMultipleRegisters == null)
            {
                this.CanWriteMultipleRegisters = true;
            }
            else
            {
                this.CanWriteMultipleRegisters = CanWriteMultipleRegisters;
            }
            // use default value if no "CanWriteSingleRegister" provided
            if (CanWriteSingleRegister == null)
            {
                this.CanWriteSingleRegister = true;
            }
            else
            {
                this.CanWriteSingleRegister = CanWriteSingleRegister;
            }
            // use default value if no "CanMaskWriteRegister" provided
            if (CanMaskWriteRegister == null)
            {
                this.CanMaskWriteRegister = true;
            }
            else
            {
                this.CanMaskWriteRegister = CanMaskWriteRegister;
            }
            // The three timing values have no fallback, so an omitted argument leaves them null.
            this.PollingRateMs = PollingRateMs;
            this.ConnectionRetryMs = ConnectionRetryMs;
            this.ResponseTimeoutMs = ResponseTimeoutMs;
            // use default value if no "IsEnabled" provided
            if (IsEnabled == null)
            {
                this.IsEnabled = true;
            }
            else
            {
                this.IsEnabled = IsEnabled;
            }
            // use default value if no "IsShared" provided
            if (IsShared == null)
            {
                this.IsShared = true;
            }
            else
            {
                this.IsShared = IsShared;
            }
            // use default value if no "OneBasedAddressing" provided
            if (OneBasedAddressing == null)
            {
                // The three addressing and bit-order flags default to false, while the write,
                // enabled and shared flags above default to true.
                this.OneBasedAddressing = false;
            }
            else
            {
                this.OneBasedAddressing = OneBasedAddressing;
            }
            // use default value if no "OneBasedBitAddressing" provided
            if (OneBasedBitAddressing == null)
            {
                this.OneBasedBitAddressing = false;
            }
            else
            {
                this.OneBasedBitAddressing = OneBasedBitAddressing;
            }
            // use default value if no "BitOrderReversed" provided
            if (BitOrderReversed == null)
            {
                this.BitOrderReversed = false;
            }
            else
            {
                this.BitOrderReversed = BitOrderReversed;
            }
            // MaxMessageLength has no default. It stays null unless a caller supplies it.
            this.MaxMessageLength = MaxMessageLength;
            // use default value if no "SerializeTransactions" provided
            if (SerializeTransactions == null)
            {
                this.SerializeTransactions = true;
            }
            else
            {
                this.SerializeTransactions = SerializeTransactions;
            }
        }

        /// <summary>
        /// Each backing field is written only by its property setter, which keeps the rule that
        /// every actual change raises PropertyChanged exactly once.
        /// </summary>
        private string _DataDomain;
        /// <summary>
        /// Gets or Sets DataDomain
        /// </summary>
        [DataMember(Name="DataDomain", EmitDefaultValue=false)]
        public string DataDomain
        {
            get { return _DataDomain; }
            set
            {
                // string.Equals compares by ordinal value, so assigning an equal string raises no
                // event. Changing null to a non-null value, or the reverse, counts as a change.
                if (!string.Equals(_DataDomain, value))
                {
                    _DataDomain = value;
                    OnPropertyChanged("DataDomain");
                }
            }
        }

        /// <summary>
        /// The parameterless constructor leaves this collection null. CopyFrom creates it if needed
        /// and reuses it after that, so code holding the collection keeps seeing the same instance.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ModbusPointOrRangeMap> _Points;
        /// <summary>
        /// Gets or Sets Points
        /// </summary>
        [DataMember(Name="Points", EmitDefaultValue=false)]
        public System.Collections.ObjectModel.ObservableCollection<ModbusPointOrRangeMap> Points
        {
            get { return _Points; }
            set
            {
                // object.Equals on the collection compares references, not contents. Assigning a
                // different collection with the same elements still raises PropertyChanged, while
                // adding to or removing from the current collection raises no event here.
                if (!object.Equals(_Points, value))
                {
                    _Points = value;
                    OnPropertyChanged("Points");
                }
            }
        }

        private string _Host;
        /// <summary>
        /// Gets or Sets Host
        /// </summary>
        [DataMember(Name="Host", EmitDefaultValue=false)]
        public string Host
        {
            get { return _Host; }
            set
            {
                if (!string.Equals(_Host, value))
                {
                    _Host = value;
                    OnPropertyChanged("Host");
                }
            }
        }

        private string _Name;
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (!string.Equals(_Name, value))
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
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
                if (!string.Equals(_Status, value))
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        private int? _Port;
        /// <summary>
        /// Gets or Sets Port
        /// </summary>
        [DataMember(Name="Port", EmitDefaultValue=false)]
        public int? Port
        {
            get { return _Port; }
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the values.
                // Setting Port from null to null, or from 10 to 10, raises nothing.
                if (!Nullable.Equals(_Port, value))
                {
                    _Port = value;
                    OnPropertyChanged("Port");
                }
            }
        }

        private int? _UnitNumber;
        /// <summary>
        /// Gets or Sets UnitNumber
        /// </summary>
        [DataMember(Name="UnitNumber", EmitDefaultValue=false)]
        public int? UnitNumber
        {
            get { return _UnitNumber; }
            set
            {
                if (!Nullable.Equals(_UnitNumber, value))
                {
                    _UnitNumber = value;
                    OnPropertyChanged("UnitNumber");
                }
            }
        }

        private bool? _CanWriteMultipleCoils;
        /// <summary>
        /// Gets or Sets CanWriteMultipleCoils
        /// </summary>
        [DataMember(Name="CanWriteMultipleCoils", EmitDefaultValue=false)]
        public bool? CanWriteMultipleCoils
        {
            get { return _CanWriteMultipleCoils; }
            set
            {
                // The flags are bool? rather than bool, so null is a third state. The
                // parameterized constructor never leaves these five write flags null, but the
                // parameterless constructor and later assignments can.
                if (!Nullable.Equals(_CanWriteMultipleCoils, value))
                {
                    _CanWriteMultipleCoils = value;
                    OnPropertyChanged("CanWriteMultipleCoils");
                }
            }
        }

        private bool? _CanWriteSingleCoil;
        /// <summary>
        /// Gets or Sets CanWriteSingleCoil
        /// </summary>
        [DataMember(Name="CanWriteSingleCoil", EmitDefaultValue=false)]
        public bool? CanWriteSingleCoil
        {
            get { return _CanWriteSingleCoil; }
            set
            {
                if (!Nullable.Equals(_CanWriteSingleCoil, value))
                {
                    _CanWriteSingleCoil = value;
                    OnPropertyChanged("CanWriteSingleCoil");
                }
            }
        }

        private bool? _CanWriteMultipleRegisters;
        /// <summary>
        /// Gets or Sets CanWriteMultipleRegisters
        /// </summary>
        [DataMember(Name="CanWriteMultipleRegisters", EmitDefaultValue=false)]
        public bool? CanWriteMultipleRegisters
        {
            get { return _CanWriteMultipleRegisters; }
            set
            {
                if (!Nullable.Equals(_CanWriteMultipleRegisters, value))
                {
                    _CanWriteMultipleRegisters = value;
                    OnPropertyChanged("CanWriteMultipleRegisters");
                }
            }
        }

        private bool? _CanWriteSingleRegister;
        /// <summary>
        /// Gets or Sets CanWriteSingleRegister
        /// </summary>
        [DataMember(Name="CanWriteSingleRegister", EmitDefaultValue=false)]
        public bool? CanWriteSingleRegister
        {
            get { return _CanWriteSingleRegister; }
            set
            {
                if (!Nullable.Equals(_CanWriteSingleRegister, value))
                {
                    _CanWriteSingleRegister = value;
                    OnPropertyChanged("CanWriteSingleRegister");
                }
            }
        }

        private bool? _CanMaskWriteRegister;
        /// <summary>
        /// Gets or Sets CanMaskWriteRegister
        /// </summary>
        [DataMember(Name="CanMaskWriteRegister", EmitDefaultValue=false)]
        public bool? CanMaskWriteRegister
        {
            get { return _CanMaskWriteRegister; }
            set
            {
                if (!Nullable.Equals(_CanMaskWriteRegister, value))
                {
                    _CanMaskWriteRegister = value;
                    OnPropertyChanged("CanMaskWriteRegister");
                }
            }
        }

        /// <summary>
        /// No range check is applied to this or any other number, so zero or negative values are
        /// stored as given.
        /// </summary>
        private int? _PollingRateMs;
        /// <summary>
        /// Gets or Sets PollingRateMs
        /// </summary>
        [DataMember(Name="PollingRateMs", EmitDefaultValue=false)]
        public int? PollingRateMs
        {
            get { return _PollingRateMs; }
            set
            {
                if (!Nullable.Equals(_PollingRateMs, value))
                {
                    _PollingRateMs = value;
                    OnPropertyChanged("PollingRateMs");
                }
            }
        }

        private int? _ConnectionRetryMs;
        /// <summary>
        /// Gets or Sets ConnectionRetryMs
        /// </summary>
        [DataMember(Name="ConnectionRetryMs", EmitDefaultValue=false)]
        public int? ConnectionRetryMs
        {
            get { return _ConnectionRetryMs; }
            set
            {
                if (!Nullable.Equals(_ConnectionRetryMs, value))
                {
                    _ConnectionRetryMs = value;
                    OnPropertyChanged("ConnectionRetryMs");
                }
            }
        }

        private int? _ResponseTimeoutMs;
        /// <summary>
        /// Gets or Sets ResponseTimeoutMs
        /// </summary>
        [DataMember(Name="ResponseTimeoutMs", EmitDefaultValue=false)]
        public int? ResponseTimeoutMs
        {
            get { return _ResponseTimeoutMs; }
            set
            {
                if (!Nullable.Equals(_ResponseTimeoutMs, value))
                {
                    _ResponseTimeoutMs = value;
                    OnPropertyChanged("ResponseTimeoutMs");
                }
            }
        }

        /// <summary>
        /// Like the other flags, IsEnabled defaults to true only through the parameterized
        /// constructor. The parameterless constructor leaves it null.
        /// </summary>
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
                if (!Nullable.Equals(_IsEnabled, value))
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        private bool? _IsShared;
        /// <summary>
        /// Gets or Sets IsShared
        /// </summary>
        [DataMember(Name="IsShared", EmitDefaultValue=false)]
        public bool? IsShared
        {
            get { return _IsShared; }
            set
            {
                if (!Nullable.Equals(_IsShared, value))
                {
                    _IsShared = value;
                    OnPropertyChanged("IsShared");
                }
            }
        }

        private bool? _OneBasedAddressing;
        /// <summary>
        /// Gets or Sets OneBasedAddressing
        /// </summary>
        [DataMember(Name="OneBasedAddressing", EmitDefaultValue=false)]
        public bool? OneBasedAddressing
        {
            get { return _OneBasedAddressing; }
            set
            {
                if (!Nullable.Equals(_OneBasedAddressing, value))
                {
                    _OneBasedAddressing = value;
                    OnPropertyChanged("OneBasedAddressing");
                }
            }
        }

        private bool? _OneBasedBitAddressing;
        /// <summary>
        /// Gets or Sets OneBasedBitAddressing
        /// </summary>
        [DataMember(Name="OneBasedBitAddressing", EmitDefaultValue=false)]
        public bool? OneBasedBitAddressing
        {
            get { return _OneBasedBitAddressing; }
            set
            {
                if (!Nullable.Equals(_OneBasedBitAddressing, value))
                {
                    _OneBasedBitAddressing = value;
                    OnPropertyChanged("OneBasedBitAddressing");
                }
            }
        }

        private bool? _BitOrderReversed;
        /// <summary>
        /// Gets or Sets BitOrderReversed
        /// </summary>
        [DataMember(Name="BitOrderReversed", EmitDefaultValue=false)]
        public bool? BitOrderReversed
        {
            get { return _BitOrderReversed; }
            set
            {
                if (!Nullable.Equals(_BitOrderReversed, value))
                {
                    _BitOrderReversed = value;
                    OnPropertyChanged("BitOrderReversed");
                }
            }
        }

        private int? _MaxMessageLength;
        /// <summary>
        /// Gets or Sets MaxMessageLength
        /// </summary>
        [DataMember(Name="MaxMessageLength", EmitDefaultValue=false)]
        public int? MaxMessageLength
        {
            get { return _MaxMessageLength; }
            set
            {
                if (!Nullable.Equals(_MaxMessageLength, value))
                {
                    _MaxMessageLength = value;
                    OnPropertyChanged("MaxMessageLength");
                }
            }
        }

        /// <summary>
        /// EmitDefaultValue=false on every DataMember means a null property is left out when
        /// serialized through the data-contract attributes.
        /// </summary>
        private bool? _SerializeTransactions;
        /// <summary>
        /// Gets or Sets SerializeTransactions
        /// </summary>
        [DataMember(Name="SerializeTransactions", EmitDefaultValue=false)]
        public bool? SerializeTransactions
        {
            get { return _SerializeTransactions; }
            set
            {
                if (!Nullable.Equals(_SerializeTransactions, value))
                {
                    _SerializeTransactions = value;
                    OnPropertyChanged("SerializeTransactions");
                }
            }
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Null properties print as an empty value after their label. Nullable flags print as
            // True or False.
            var sb = new StringBuilder();
            sb.Append("class ModbusClientSpec {\n");
            sb.Append("  DataDomain: ").Append(this.DataDomain).Append("\n");
            // StringBuilder.Append(object) calls ToString on the collection. ObservableCollection
            // does not override ToString, so this line prints the collection's type name and not
            // its elements.
            sb.Append("  Points: ").Append(this.Points).Append("\n");
            sb.Append("  Host: ").Append(this.Host).Append("\n");
            sb.Append("  Name: ").Append(this.Name).Append("\n");
            sb.Append("  Status: ").Append(this.Status).Append("\n");
            sb.Append("  Port: ").Append(this.Port).Append("\n");
            sb.Append("  UnitNumber: ").Append(this.UnitNumber).Append("\n");
            sb.Append("  CanWriteMultipleCoils: ").Append(this.CanWriteMultipleCoils).Append("\n");
            sb.Append("  CanWriteSingleCoil: ").Append(this.CanWriteSingleCoil).Append("\n");
            sb.Append("  CanWriteMultipleRegisters: ").Append(this.CanWriteMultipleRegisters).Append("\n");
            sb.Append("  CanWriteSingleRegister: ").Append(this.CanWriteSingleRegister).Append("\n");
            sb.Append("  CanMaskWriteRegister: ").Append(this.CanMaskWriteRegister).Append("\n");
            sb.Append("  PollingRateMs: ").Append(this.PollingRateMs).Append("\n");
            sb.Append("  ConnectionRetryMs: ").Append(this.ConnectionRetryMs).Append("\n");
            sb.Append("  ResponseTimeoutMs: ").Append(this.ResponseTimeoutMs).Append("\n");
            sb.Append("  IsEnabled: ").Append(this.IsEnabled).Append("\n");
            sb.Append("  IsShared: ").Append(this.IsShared).Append("\n");
            sb.Append("  OneBasedAddressing: ").Append(this.OneBasedAddressing).Append("\n");
            sb.Append("  OneBasedBitAddressing: ").Append(this.OneBasedBitAddressing).Append("\n");
            sb.Append("  BitOrderReversed: ").Append(this.BitOrderReversed).Append("\n");
            sb.Append("  MaxMessageLength: ").Append(this.MaxMessageLength).Append("\n");
            sb.Append("  SerializeTransactions: ").Append(this.SerializeTransactions).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft.Json honours the DataContract and DataMember attributes on this class.
            // Only the marked properties are written, under their DataMember names, and
            // EmitDefaultValue=false makes it skip null ones. The PropertyChanged event is not a
            // data member, so it is not written.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // A non-ModbusClientSpec argument turns into null through the as cast, which makes the
            // typed overload return false.
            return this.Equals(obj as ModbusClientSpec);
        }

        /// <summary>
        /// Returns true if ModbusClientSpec instances are equal
        /// </summary>
        /// <param name="other">Instance of ModbusClientSpec to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ModbusClientSpec other)
        {
            // The explicit null check makes Equals(null) return false instead of reaching
            // base.Equals.
            if (other == null)
                return false;

            // base is object, so this compares references. Two separate instances with identical
            // property values are not equal, and an instance is equal only to itself.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // This uses object's identity hash, which matches the reference-based Equals, so equal
            // instances always share a hash.
            return base.GetHashCode();
        }
        /// <summary>
        /// Returns a value that is safe to assign across instances. Nulls, primitives, enums and
        /// strings are returned unchanged, and any other type must have a parameterless Copy
        /// method, called through dynamic.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            // A null reference, or a nullable with no value, is returned as is, so a null property
            // copies as null.
            if (other == null)
            {
                return other;
            }
            
            // A nullable holding a value is boxed as its underlying type. For Port = 10, T is int?
            // but GetType gives Int32, which the primitive check below accepts.
            var otherType = other.GetType();
            
            if (Nullable.GetUnderlyingType(otherType) != null)
            {
                otherType = Nullable.GetUnderlyingType(otherType);
            }

            // Strings are immutable and primitives and enums are values, so returning the same
            // value cannot link the two instances.
            if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string))
            {
                return other;
            }
            
            // Any other type needs a Copy method returning something castable to T, found at run
            // time. If no such method exists, the dynamic call throws RuntimeBinderException. All
            // properties passed in from CopyFrom are strings or nullable primitives, so they
            // return at the earlier check.
            return (T) ((dynamic) other).Copy();
        }

        /// <summary>
        /// Overwrites every property of this instance with values from other, and raises
        /// PropertyChanged for each property that actually changes. other must not be null, because
        /// its properties are read without a check.
        /// </summary>
        public virtual void CopyFrom(ModbusClientSpec other)
        {
            // Strings come back unchanged from CopyProperty, so this is a plain assignment that
            // goes through the change-detecting setter.
            this.DataDomain = CopyProperty(other.DataDomain);
            // If Points was null, a new collection is assigned through the setter, which raises
            // PropertyChanged("Points"). Otherwise the existing instance is reused and the
            // property itself does not change.
            var PointsRef = this.Points ?? (this.Points = new System.Collections.ObjectModel.ObservableCollection<ModbusPointOrRangeMap>());
            // Clearing first makes the result hold only the source's elements. Subscribers to the
            // collection's own change events see a reset and then one add per element.
            PointsRef.Clear();
            if (other.Points != null) {
                // When other.Points is null, this.Points ends up as an empty collection, not null.
                foreach (var Pointsvar in other.Points)
                {
                    // Each element gets its own Copy, so later changes to the source's elements do
                    // not show up here. The elements must be non-null, because Copy is called on
                    // each one.
                    PointsRef.Add(Pointsvar.Copy());
                }
            }
            // The remaining properties are strings or nullable primitives. For these, CopyProperty
            // returns the value itself and the setter decides whether an event fires.
            this.Host = CopyProperty(other.Host);
            this.Name = CopyProperty(other.Name);
            this.Status = CopyProperty(other.Status);
            // For Port = 10 on other and null here, CopyProperty returns 10, the setter finds the
            // values differ and raises PropertyChanged("Port").
            this.Port = CopyProperty(other.Port);
            this.UnitNumber = CopyProperty(other.UnitNumber);
            this.CanWriteMultipleCoils = CopyProperty(other.CanWriteMultipleCoils);
            this.CanWriteSingleCoil = CopyProperty(other.CanWriteSingleCoil);
            this.CanWriteMultipleRegisters = CopyProperty(other.CanWriteMultipleRegisters);
            this.CanWriteSingleRegister = CopyProperty(other.CanWriteSingleRegister);
            this.CanMaskWriteRegister = CopyProperty(other.CanMaskWriteRegister);
            this.PollingRateMs = CopyProperty(other.PollingRateMs);
            this.ConnectionRetryMs = CopyProperty(other.ConnectionRetryMs);
            this.ResponseTimeoutMs = CopyProperty(other.ResponseTimeoutMs);
            this.IsEnabled = CopyProperty(other.IsEnabled);
            this.IsShared = CopyProperty(other.IsShared);
            this.OneBasedAddressing = CopyProperty(other.OneBasedAddressing);
            this.OneBasedBitAddressing = CopyProperty(other.OneBasedBitAddressing);
            this.BitOrderReversed = CopyProperty(other.BitOrderReversed);
            this.MaxMessageLength = CopyProperty(other.MaxMessageLength);
            this.SerializeTransactions = CopyProperty(other.SerializeTransactions);

        }

        /// <summary>
        /// Returns an independent instance with equal property values and cloned Points elements.
        /// It is not equal to this one under Equals, which compares references.
        /// </summary>
        public virtual ModbusClientSpec Copy()
        {
            // The parameterless constructor leaves every flag null, with none of the true/false
            // defaults. That does not matter here, because CopyFrom overwrites all properties
            // straight away.
            var clone = new ModbusClientSpec();
            // The clone has no subscribers yet, so the events raised during CopyFrom reach nobody.
            clone.CopyFrom(this);
            return clone;
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Raised by every property setter with the property's name, only when the stored value
        /// actually changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public and virtual, so a subclass can add work around notification or call it to
        /// announce a property it changes itself.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region System.ComponentModel.DataAnnotations.IValidatableObject

        /// <summary>
        /// Implemented explicitly, so it is reachable only through the IValidatableObject
        /// interface, as DataAnnotations validators call it.
        /// </summary>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // It yields no results, so object-level validation always passes. It does not check
            // ranges, required values or the Points elements.
            yield break;
        }

        #endregion
    }

}
