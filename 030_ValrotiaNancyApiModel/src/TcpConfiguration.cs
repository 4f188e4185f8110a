/*
 * Holds one TCP configuration as a set of nullable settings plus a list of master connections,
 * shaped for data-contract and JSON serialization and for change notification. Every property
 * setter compares the new value with its stored field and, only when they differ, stores it and
 * raises PropertyChanged with the property's name through OnPropertyChanged. Copy creates an empty
 * instance and hands it to CopyFrom, which moves scalar values through CopyProperty and rebuilds
 * the master list from each item's own Copy. Equality and hashing are left to object identity, and
 * validation reports nothing.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{ 
	/// <summary>
	/// Marked as a data contract, so serializers that honor these attributes read only members
	/// tagged with DataMember; every tag below sets EmitDefaultValue to false, so a property left
	/// null is left out of the output rather than written as null.
	/// </summary>
	[DataContract]
	public class TcpConfiguration : IEquatable<TcpConfiguration>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
		/// <summary>
		/// Every scalar field is nullable, so null means the setting was not supplied, which is
		/// distinct from false or zero; all of them start as null.
		/// </summary>
		private System.Nullable<bool> enabled;
		private System.Nullable<bool> autoStart;
		private System.Nullable<bool> enablePlain;
		private System.Nullable<bool> enableSsl;
		private System.Nullable<bool> enableSlave;
		private System.Nullable<int> staleFlags;
		private System.Nullable<bool> isSendSuperseded;
		private System.Nullable<bool> isSendBoolean;
		private System.Nullable<bool> isSendInteger;
		private System.Nullable<bool> isSendFloat;
		private System.Nullable<bool> isSendString;
		private System.Nullable<int> plainPort;
		private System.Nullable<int> sslPort;
		private string sslCertificate;
		/// <summary>
		/// The getter hands out this same collection instance, so callers that add or remove items
		/// change this configuration directly, and no PropertyChanged is raised on the
		/// configuration for such edits.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<TcpMaster> masterConnections;

        /// <summary>
        /// With no arguments, C# picks this constructor over the one whose parameters are all
        /// optional, so every field stays null.
        /// </summary>
        public TcpConfiguration() { }

        /// <summary>
        /// Assigns each argument through its property setter, so the same change check runs; no
        /// handler can be attached yet, so the raised events reach no one. The collection argument
        /// is stored as given, not copied.
        /// </summary>
        public TcpConfiguration(System.Nullable<bool> Enabled = default(System.Nullable<bool>), System.Nullable<bool> AutoStart = default(System.Nullable<bool>), System.Nullable<bool> EnablePlain = default(System.Nullable<bool>), System.Nullable<bool> EnableSsl = default(System.Nullable<bool>), System.Nullable<bool> EnableSlave = default(System.Nullable<bool>), System.Nullable<int> StaleFlags = default(System.Nullable<int>), System.Nullable<bool> IsSendSuperseded = default(System.Nullable<bool>), System.Nullable<bool> IsSendBoolean = default(System.Nullable<bool>), System.Nullable<bool> IsSendInteger = default(System.Nullable<bool>), System.Nullable<bool> IsSendFloat = default(System.Nullable<bool>), System.Nullable<bool> IsSendString = default(System.Nullable<bool>), System.Nullable<int> PlainPort = default(System.Nullable<int>), System.Nullable<int> SslPort = default(System.Nullable<int>), string SslCertificate = null, System.Collections.ObjectModel.ObservableCollection<TcpMaster> MasterConnections = null)
        {
			
			this.Enabled = Enabled;
			
			this.AutoStart = AutoStart;
			
			this.EnablePlain = EnablePlain;
			
			this.EnableSsl = EnableSsl;
			
			this.EnableSlave = EnableSlave;
			
			this.StaleFlags = StaleFlags;
			
			this.IsSendSuperseded = IsSendSuperseded;
			
			this.IsSendBoolean = IsSendBoolean;
			
			this.IsSendInteger = IsSendInteger;
			
			this.IsSendFloat = IsSendFloat;
			
			this.IsSendString = IsSendString;
			
			this.PlainPort = PlainPort;
			
			this.SslPort = SslPort;
			
			this.SslCertificate = SslCertificate;
			
			this.MasterConnections = MasterConnections;
        }
        
		/// <summary>
		/// Gets or Sets Enabled
		/// </summary>
		[DataMember(Name="Enabled", EmitDefaultValue=false)]
		public System.Nullable<bool> Enabled
		{
			get { return this.enabled; }
			set 
			{ 
				// Uses lifted nullable equality: null equals null, and null never equals true or
				// false, so going from null to false counts as a change and raises the event. The
				// same pattern guards every nullable setter below.
				if(this.enabled == value) {
					return;
				}
				this.enabled = value;
				this.OnPropertyChanged("Enabled");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets AutoStart
		/// </summary>
		[DataMember(Name="AutoStart", EmitDefaultValue=false)]
		public System.Nullable<bool> AutoStart
		{
			get { return this.autoStart; }
			set 
			{ 
				if(this.autoStart == value) {
					return;
				}
				this.autoStart = value;
				this.OnPropertyChanged("AutoStart");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets EnablePlain
		/// </summary>
		[DataMember(Name="EnablePlain", EmitDefaultValue=false)]
		public System.Nullable<bool> EnablePlain
		{
			get { return this.enablePlain; }
			set 
			{ 
				if(this.enablePlain == value) {
					return;
				}
				this.enablePlain = value;
				this.OnPropertyChanged("EnablePlain");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets EnableSsl
		/// </summary>
		[DataMember(Name="EnableSsl", EmitDefaultValue=false)]
		public System.Nullable<bool> EnableSsl
		{
			get { return this.enableSsl; }
			set 
			{ 
				if(this.enableSsl == value) {
					return;
				}
				this.enableSsl = value;
				this.OnPropertyChanged("EnableSsl");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets EnableSlave
		/// </summary>
		[DataMember(Name="EnableSlave", EmitDefaultValue=false)]
		public System.Nullable<bool> EnableSlave
		{
			get { return this.enableSlave; }
			set 
			{ 
				if(this.enableSlave == value) {
					return;
				}
				this.enableSlave = value;
				this.OnPropertyChanged("EnableSlave");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets StaleFlags
		/// </summary>
		[DataMember(Name="StaleFlags", EmitDefaultValue=false)]
		public System.Nullable<int> StaleFlags
		{
			get { return this.staleFlags; }
			set 
			{ 
				// For example, setting StaleFlags to 5 when it already holds 5 returns here with
				// no event; setting it to null afterwards stores null and raises "StaleFlags".
				if(this.staleFlags == value) {
					return;
				}
				this.staleFlags = value;
				this.OnPropertyChanged("StaleFlags");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets IsSendSuperseded
		/// </summary>
		[DataMember(Name="IsSendSuperseded", EmitDefaultValue=false)]
		public System.Nullable<bool> IsSendSuperseded
		{
			get { return this.isSendSuperseded; }
			set 
			{ 
				if(this.isSendSuperseded == value) {
					return;
				}
				this.isSendSuperseded = value;
				this.OnPropertyChanged("IsSendSuperseded");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets IsSendBoolean
		/// </summary>
		[DataMember(Name="IsSendBoolean", EmitDefaultValue=false)]
		public System.Nullable<bool> IsSendBoolean
		{
			get { return this.isSendBoolean; }
			set 
			{ 
				if(this.isSendBoolean == value) {
					return;
				}
				this.isSendBoolean = value;
				this.OnPropertyChanged("IsSendBoolean");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets IsSendInteger
		/// </summary>
		[DataMember(Name="IsSendInteger", EmitDefaultValue=false)]
		public System.Nullable<bool> IsSendInteger
		{
			get { return this.isSendInteger; }
			set 
			{ 
				if(this.isSendInteger == value) {
					return;
				}
				this.isSendInteger = value;
				this.OnPropertyChanged("IsSendInteger");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets IsSendFloat
		/// </summary>
		[DataMember(Name="IsSendFloat", EmitDefaultValue=false)]
		public System.Nullable<bool> IsSendFloat
		{
			get { return this.isSendFloat; }
			set 
			{ 
				if(this.isSendFloat == value) {
					return;
				}
				this.isSendFloat = value;
				this.OnPropertyChanged("IsSendFloat");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets IsSendString
		/// </summary>
		[DataMember(Name="IsSendString", EmitDefaultValue=false)]
		public System.Nullable<bool> IsSendString
		{
			get { return this.isSendString; }
			set 
			{ 
				if(this.isSendString == value) {
					return;
				}
				this.isSendString = value;
				this.OnPropertyChanged("IsSendString");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets PlainPort
		/// </summary>
		[DataMember(Name="PlainPort", EmitDefaultValue=false)]
		public System.Nullable<int> PlainPort
		{
			get { return this.plainPort; }
			set 
			{ 
				if(this.plainPort == value) {
					return;
				}
				this.plainPort = value;
				this.OnPropertyChanged("PlainPort");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets SslPort
		/// </summary>
		[DataMember(Name="SslPort", EmitDefaultValue=false)]
		public System.Nullable<int> SslPort
		{
			get { return this.sslPort; }
			set 
			{ 
				if(this.sslPort == value) {
					return;
				}
				this.sslPort = value;
				this.OnPropertyChanged("SslPort");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets SslCertificate
		/// </summary>
		[DataMember(Name="SslCertificate", EmitDefaultValue=false)]
		public string SslCertificate
		{
			get { return this.sslCertificate; }
			set 
			{ 
				// string.Equals compares by ordinal value and treats two nulls as equal, so
				// assigning an equal string held in a different object raises no event.
				if(string.Equals(this.sslCertificate, value)) {
					return;
				}
				this.sslCertificate = value;
				this.OnPropertyChanged("SslCertificate");
			}
		}
		
		
		
		
		/// <summary>
		/// Gets or Sets MasterConnections
		/// </summary>
		[DataMember(Name="MasterConnections", EmitDefaultValue=false)]
		public System.Collections.ObjectModel.ObservableCollection<TcpMaster> MasterConnections
		{
			get { return this.masterConnections; }
			set 
			{ 
				// ObservableCollection does not override Equals, so this is a reference check:
				// assigning a different collection with identical items still raises the event,
				// while assigning the same instance again does not.
				if(object.Equals(this.masterConnections, value)) {
					return;
				}
				this.masterConnections = value;
				this.OnPropertyChanged("MasterConnections");
			}
		}
		
		

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each line is the name, a colon and the value; a null nullable appends nothing, so an
            // unset Enabled shows as "  Enabled: " with no value, while true shows as "True".
            var sb = new StringBuilder();
            sb.Append("class TcpConfiguration {\n");
            
            sb.Append("  Enabled: ").Append(this.Enabled).Append("\n");
            
            sb.Append("  AutoStart: ").Append(this.AutoStart).Append("\n");
            
            sb.Append("  EnablePlain: ").Append(this.EnablePlain).Append("\n");
            
            sb.Append("  EnableSsl: ").Append(this.EnableSsl).Append("\n");
            
            sb.Append("  EnableSlave: ").Append(this.EnableSlave).Append("\n");
            
            sb.Append("  StaleFlags: ").Append(this.StaleFlags).Append("\n");
            
            sb.Append("  IsSendSuperseded: ").Append(this.IsSendSuperseded).Append("\n");
            
            sb.Append("  IsSendBoolean: ").Append(this.IsSendBoolean).Append("\n");
            
            sb.Append("  IsSendInteger: ").Append(this.IsSendInteger).Append("\n");
            
            sb.Append("  IsSendFloat: ").Append(this.IsSendFloat).Append("\n");
            
            sb.Append("  IsSendString: ").Append(this.IsSendString).Append("\n");
            
            sb.Append("  PlainPort: ").Append(this.PlainPort).Append("\n");
            
            sb.Append("  SslPort: ").Append(this.SslPort).Append("\n");
            
            sb.Append("  SslCertificate: ").Append(this.SslCertificate).Append("\n");
            
            // The collection is appended through its default ToString, which gives its type name
            // rather than the items.
            sb.Append("  MasterConnections: ").Append(this.MasterConnections).Append("\n");
            
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Json.NET honors the DataContract and DataMember attributes, so only tagged
            // properties appear, under the names given in each DataMember, with indented
            // formatting.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for any object that is not a TcpConfiguration, which the
            // typed overload then reports as unequal.
            return Equals(obj as TcpConfiguration);
        }

        /// <summary>
        /// Returns true if TcpConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of TcpConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(TcpConfiguration other)
        {
            if (other == null)
                return false;
            // Falls back to object equality, which compares references: two separate instances
            // holding identical settings are not equal, and a Copy is not equal to its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
        	// Matches the reference-based Equals, so the hash follows the instance rather than its
        	// settings and stays the same while properties change.
        	return base.GetHashCode();
        }
		
		
		/// <summary>
		///  Create a copy of the passed in value
		/// </summary>
		/// <returns>Copy of the value</returns>
		private T CopyProperty<T>(T other) 
        {
            // A null reference, or a nullable with no value, is returned unchanged; for a
            // Nullable<T> this comparison checks HasValue.
            if(other == null)
                return other;
			Type type = other.GetType();
			if (Nullable.GetUnderlyingType(type) != null) {
				type = Nullable.GetUnderlyingType(type);
			}
			
            // Primitives, enums and strings are returned as they are: value types are copied on
            // return and strings are immutable, so one instance cannot alter the other's value.
            if(type.IsPrimitive || type.IsEnum || type == typeof(string))
      			return other;
            // Any other type is copied by calling its Copy method through dynamic binding at run
            // time; a type with no such method throws here. Every call in CopyFrom passes a bool?,
            // int? or string, so none of them reaches this line.
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Clone/create a copy of the passed in object
        /// </summary>
        /// <param name="Object to be copied"></param>
        public virtual void CopyFrom(TcpConfiguration other)
        {
        	// other must not be null, since its properties are read at once. Each assignment goes
        	// through a setter, so this instance raises PropertyChanged only for values that
        	// differ from the source.
        	this.Enabled = CopyProperty(other.Enabled);
			this.AutoStart = CopyProperty(other.AutoStart);
			this.EnablePlain = CopyProperty(other.EnablePlain);
			this.EnableSsl = CopyProperty(other.EnableSsl);
			this.EnableSlave = CopyProperty(other.EnableSlave);
			this.StaleFlags = CopyProperty(other.StaleFlags);
			this.IsSendSuperseded = CopyProperty(other.IsSendSuperseded);
			this.IsSendBoolean = CopyProperty(other.IsSendBoolean);
			this.IsSendInteger = CopyProperty(other.IsSendInteger);
			this.IsSendFloat = CopyProperty(other.IsSendFloat);
			this.IsSendString = CopyProperty(other.IsSendString);
			this.PlainPort = CopyProperty(other.PlainPort);
			this.SslPort = CopyProperty(other.SslPort);
			this.SslCertificate = CopyProperty(other.SslCertificate);
			// An existing target collection is reused, so handlers attached to it stay attached
			// and see the clear and the adds; a new collection is created only when none exists.
			if(this.MasterConnections == null) {
				this.MasterConnections = new ObservableCollection<TcpMaster>();
			}
			// Clear runs before the loop reads the source, so other must not share this same
			// collection instance, or the loop finds it empty and both end with no items.
			this.MasterConnections.Clear();
        	// When the source has no collection, the target ends with an empty one rather than
        	// null.
        	if(other.MasterConnections != null) {
				foreach(TcpMaster _item in other.MasterConnections) {
					// Each item is replaced by its own Copy, so the two configurations hold
					// separate master objects; a null item in the source would throw here.
					this.MasterConnections.Add(_item.Copy());
				}
			}
		}
		
		/// <summary>
		/// Create a copy of this instance
		/// </summary>
		public virtual TcpConfiguration Copy()
		{
			// The fresh instance has every field null and no handlers, so the setter events raised
			// during CopyFrom reach no one, and the result shares no master items with this
			// instance.
			TcpConfiguration copy = new TcpConfiguration();
			copy.CopyFrom(this);
			return copy;
		}
        
        
		/// <summary>
        /// Property Changed Event Handler
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property Changed default handler
        /// </summary>
        /// <param name="Property Name"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Handlers receive this instance as sender and the name passed in; with no subscribers
            // the call does nothing. Being public and virtual, it can be raised for any name by
            // callers or overridden by subclasses.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="Validation context"></param>
        /// <returns>Validation result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // Yields no results, so validation through IValidatableObject reports this object as
            // valid whatever its settings hold.
            yield break;
        }
	}
}
