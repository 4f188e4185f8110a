using Valrotia.NancyApi.Client;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// Layout of one Modbus value: address count, bytes per address, block, string, sign and parse
    /// type, and optional byte, word and dword swaps. Equality is instance identity, so a copy
    /// never equals its source.
    /// </summary>
    [DataContract]
	public class ModbusDataType: IEquatable<ModbusDataType>, IValidatableObject, INotifyPropertyChanged {
		private string name;
		/// <summary>
		/// Null means unset and is left out of JSON. A value of 0 is still emitted.
		/// </summary>
		private int? nAddrs;
		private int? bytesPerAddr;
		/// <summary>
		/// The parameterless constructor leaves each enum at its type's zero value. That need not
		/// match the defaults named in the other constructor. An enum at its zero value is left out
		/// of JSON, because EmitDefaultValue is false.
		/// </summary>
		private ModbusIoBlockType ioBlockType;
		private ModbusStringType stringType;
		/// <summary>
		/// Null and false differ. Null is left out of JSON, while false is written.
		/// </summary>
		private bool? swapBytes;
		private bool? swapWords;
		private bool? swapDwords;
		private ModbusSignType signType;
		private ModbusParseType parseType;

		/// <summary>
		/// Initializes a new instance of the <see cref="ModbusDataType" /> class.
		/// </summary>
		public ModbusDataType() {
    }
		/// <summary>
		/// Initializes a new instance of the <see cref="ModbusDataType" /> class.
		/// </summary>
		/// <param name="Name">Name..</param>
		/// <param name="NAddrs">NAddrs.</param>
		/// <param name="BytesPerAddr">BytesPerAddr.</param>
		/// <param name="IoBlockType">IoBlockType.</param>
		/// <param name="StringType">StringType.</param>
		/// <param name="SwapBytes">SwapBytes.</param>
		/// <param name="SwapWords">SwapWords.</param>
		/// <param name="SwapDwords">SwapDwords.</param>
		/// <param name="SignType">SignType.</param>
		/// <param name="ParseType">ParseType.</param>
		public ModbusDataType(
            string Name = null, 
            int? NAddrs = null, 
            int? BytesPerAddr = null, 
            ModbusIoBlockType IoBlockType = ModbusIoBlockType.MB_AI, 
            ModbusStringType StringType = ModbusStringType.None, 
            bool? SwapBytes = null, 
            bool? SwapWords = null, 
            bool? SwapDwords = null, 
            ModbusSignType SignType = ModbusSignType.Signed, 
            ModbusParseType ParseType = ModbusParseType.Integer)
		{
      // Assignments go through the setters. No handler can be attached yet, so no notice is seen.
      this.Name = Name;
      this.NAddrs = NAddrs;
      this.BytesPerAddr = BytesPerAddr;
      this.IoBlockType = IoBlockType;
      this.StringType = StringType;
      this.SwapBytes = SwapBytes;
      this.SwapWords = SwapWords;
      this.SwapDwords = SwapDwords;
      this.SignType = SignType;
      this.ParseType = ParseType;
    }

		/// <summary>
		/// Gets or Sets Name
		/// </summary>
		[DataMember(Name="Name", EmitDefaultValue=false)]
		public string Name {
			get {
				return name;
			}
			set {
				if (string.Equals(name, value, StringComparison.Ordinal)) {
					return;
				}
				name = value;
				OnPropertyChanged("Name");
			}
		}

		/// <summary>
		/// Gets or Sets NAddrs
		/// </summary>
		[DataMember(Name="NAddrs", EmitDefaultValue=false)]
		public int? NAddrs {
			get {
				return nAddrs;
			}
			set {
				// Lifted comparison: null equals null, but null and 0 differ, so going from unset
				// to 0 raises a notice.
				if (nAddrs == value) {
					return;
				}
				nAddrs = value;
				OnPropertyChanged("NAddrs");
			}
		}

		/// <summary>
		/// Gets or Sets BytesPerAddr
		/// </summary>
		[DataMember(Name="BytesPerAddr", EmitDefaultValue=false)]
		public int? BytesPerAddr {
			get {
				return bytesPerAddr;
			}
			set {
				if (bytesPerAddr == value) {
					return;
				}
				bytesPerAddr = value;
				OnPropertyChanged("BytesPerAddr");
			}
		}

		/// <summary>
		/// Gets or Sets IoBlockType
		/// </summary>
		[DataMember(Name="IoBlockType", EmitDefaultValue=false)]
		public ModbusIoBlockType IoBlockType {
			get {
				return ioBlockType;
			}
			set {
				if (ioBlockType == value) {
					return;
				}
				ioBlockType = value;
				OnPropertyChanged("IoBlockType");
			}
		}

		/// <summary>
		/// Gets or Sets StringType
		/// </summary>
		[DataMember(Name="StringType", EmitDefaultValue=false)]
		public ModbusStringType StringType {
			get {
				return stringType;
			}
			set {
				if (stringType == value) {
					return;
				}
				stringType = value;
				OnPropertyChanged("StringType");
			}
		}

		/// <summary>
		/// Gets or Sets SwapBytes
		/// </summary>
		[DataMember(Name="SwapBytes", EmitDefaultValue=false)]
		public bool? SwapBytes {
			get {
				return swapBytes;
			}
			set {
				if (swapBytes == value) {
					return;
				}
				swapBytes = value;
				OnPropertyChanged("SwapBytes");
			}
		}

		/// <summary>
		/// Gets or Sets SwapWords
		/// </summary>
		[DataMember(Name="SwapWords", EmitDefaultValue=false)]
		public bool? SwapWords {
			get {
				return swapWords;
			}
			set {
				if (swapWords == value) {
					return;
				}
				swapWords = value;
				OnPropertyChanged("SwapWords");
			}
		}

		/// <summary>
		/// Gets or Sets SwapDwords
		/// </summary>
		[DataMember(Name="SwapDwords", EmitDefaultValue=false)]
		public bool? SwapDwords {
			get {
				return swapDwords;
			}
			set {
				if (swapDwords == value) {
					return;
				}
				swapDwords = value;
				OnPropertyChanged("SwapDwords");
			}
		}

		/// <summary>
		/// Gets or Sets SignType
		/// </summary>
		[DataMember(Name="SignType", EmitDefaultValue=false)]
		public ModbusSignType SignType {
			get {
				return signType;
			}
			set {
				if (signType == value) {
					return;
				}
				signType = value;
				OnPropertyChanged("SignType");
			}
		}

		/// <summary>
		/// Gets or Sets ParseType
		/// </summary>
		[DataMember(Name="ParseType", EmitDefaultValue=false)]
		public ModbusParseType ParseType {
			get {
				return parseType;
			}
			set {
				if (parseType == value) {
					return;
				}
				parseType = value;
				OnPropertyChanged("ParseType");
			}
		}

		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString() {
			const string indent = "  ";
			var sb = new StringBuilder();
			sb.Append("class ModbusDataType {\n");
			sb.Append(indent).Append("Name: ").Append(Name).Append("\n");
			// A null int? appends nothing, so an unset value prints as an empty field.
			sb.Append(indent).Append("NAddrs: ").Append(NAddrs).Append("\n");
			sb.Append(indent).Append("BytesPerAddr: ").Append(BytesPerAddr).Append("\n");
			// An enum prints its member name. A value with no defined member prints as its number.
			sb.Append(indent).Append("IoBlockType: ").Append(IoBlockType).Append("\n");
			sb.Append(indent).Append("StringType: ").Append(StringType).Append("\n");
			sb.Append(indent).Append("SwapBytes: ").Append(SwapBytes).Append("\n");
			sb.Append(indent).Append("SwapWords: ").Append(SwapWords).Append("\n");
			sb.Append(indent).Append("SwapDwords: ").Append(SwapDwords).Append("\n");
			sb.Append(indent).Append("SignType: ").Append(SignType).Append("\n");
			sb.Append(indent).Append("ParseType: ").Append(ParseType).Append("\n");
			sb.Append("}\n");
			return sb.ToString();
		}

  /// <summary>
  /// Returns the JSON string presentation of the object
  /// </summary>
  /// <returns>JSON string presentation of the object</returns>
  public string ToJson() {
			return JsonConvert.SerializeObject(this, Formatting.Indented);
		}

		/// <summary>
		/// Returns true if objects are equal
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Boolean</returns>
		public override bool Equals(object obj) {
          return this.Equals(obj as ModbusDataType);
		}

		/// <summary>
		/// Returns true if ModbusDataType instances are equal
		/// </summary>
		/// <param name="other">Instance of ModbusDataType to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(ModbusDataType other) {
			if (other == null) {
				return false;
			}
      // object.Equals compares references, so this is true only for the same instance.
      return base.Equals(other);
		}

		/// <summary>
		/// Gets the hash code
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode() {
			// The hash matches reference equality and does not change when properties change.
			return base.GetHashCode();
		}

		/// <summary>
		/// Boxing an int? with a value yields the plain int, so value types reach the primitive or
		/// enum branch.
		/// </summary>
		private T CopyProperty<T>(T other) {
			if ((object)other == null) {
				return other;
			}

			var otherType = other.GetType();

			if (Nullable.GetUnderlyingType(otherType) != null) {
				otherType = Nullable.GetUnderlyingType(otherType);
			}

			if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string)) {
				return other;
			}

			return ((dynamic)other).Copy();
		}

		/// <summary>
		/// Copies instances of ModbusDataType to the current instance
		/// </summary>
		/// <param name="other">Instance of ModbusDataType to be copied</param>
		public virtual void CopyFrom(ModbusDataType other) 
		{
			// other must not be null. Each setter raises a notice only when the copied value
			// differs from the current one.
			Name = CopyProperty(other.Name);
			NAddrs = CopyProperty(other.NAddrs);
			BytesPerAddr = CopyProperty(other.BytesPerAddr);
			// Enums come back unchanged from CopyProperty, with no Copy call.
			IoBlockType = CopyProperty(other.IoBlockType);
			StringType = CopyProperty(other.StringType);
			SwapBytes = CopyProperty(other.SwapBytes);
			SwapWords = CopyProperty(other.SwapWords);
			SwapDwords = CopyProperty(other.SwapDwords);
			SignType = CopyProperty(other.SignType);
			ParseType = CopyProperty(other.ParseType);
		}

		/// <summary>
		/// Copies the current instance to a new instance
		/// </summary>
		/// <returns>A cloned instance</returns>
		public virtual ModbusDataType Copy()
		{
			// The copy starts with no subscribers.
			var copyInstance = new ModbusDataType();
			copyInstance.CopyFrom(this);
			return copyInstance;
		}

		/// <summary>
		/// Event that fires after a property has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// This method is called by the Set accessor of each property.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) {
			// Called after the field is set. With no subscribers it does nothing.
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

    /// <summary>
    /// There are no range or consistency checks, so validation always succeeds.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            yield break;
    }
    }
}
