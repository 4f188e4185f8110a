/*
 * Holds eight optional integer limits as a serializable model that reports each real change
 * through PropertyChanged. Every property setter compares the incoming value with its backing
 * field and raises the event only when they differ. CopyFrom pushes another instance's values
 * through those same setters, so copying raises the same change events as assigning by hand, and
 * Copy builds a fresh instance and fills it that way. Equality and hashing come from object, so
 * two instances match only when they are the same reference. Validation never reports a result.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Dynamic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model {
	/// <summary>
	/// Because the class carries DataContract, both DataContractSerializer and Newtonsoft.Json
	/// serialize only the members marked DataMember, under the names given there.
	/// </summary>
	[DataContract]
    public class OpcUaTransportQuotas : IEquatable<OpcUaTransportQuotas>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaTransportQuotas" /> class.
        /// </summary>
        public OpcUaTransportQuotas()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaTransportQuotas" /> class.
        /// </summary>
        public OpcUaTransportQuotas(int? ChannelLifetime = default(int?), int? MaxArrayLength = default(int?), int? MaxBufferSize = default(int?), int? MaxByteStringLength = default(int?), int? MaxMessageSize = default(int?), int? MaxStringLength = default(int?), int? OperationTimeout = default(int?), int? SecurityTokenLifetime = default(int?))
        {
            // Assignments go through the setters, not the fields. All fields start null, so
            // passing null raises no event, and a new object has no subscribers yet anyway.
            this.ChannelLifetime = ChannelLifetime;
            this.MaxArrayLength = MaxArrayLength;
            this.MaxBufferSize = MaxBufferSize;
            this.MaxByteStringLength = MaxByteStringLength;
            this.MaxMessageSize = MaxMessageSize;
            this.MaxStringLength = MaxStringLength;
            this.OperationTimeout = OperationTimeout;
            this.SecurityTokenLifetime = SecurityTokenLifetime;
        }

        // Private backing field
        private int? _channelLifetime;
        /// <summary>
        /// With EmitDefaultValue false, a null quota is left out of the serialized output instead
        /// of being written as null, so absent and unset look the same to a reader.
        /// </summary>
        [DataMember(Name="ChannelLifetime", EmitDefaultValue=false)]
        public int? ChannelLifetime {
            get { return this._channelLifetime;}
            set {
                // Nullable.Equals treats two nulls as equal and compares values otherwise. Setting
                // 5 over 5, or null over null, returns here without raising PropertyChanged.
                if(Nullable.Equals(this._channelLifetime, value)) 
                        return;
                    this._channelLifetime = value;
                        // The event is raised after the field is stored, so a handler that reads
                        // the property sees the new value.
                        OnPropertyChanged("ChannelLifetime");
            }
        }
        // Private backing field
        private int? _maxArrayLength;
        [DataMember(Name="MaxArrayLength", EmitDefaultValue=false)]
        public int? MaxArrayLength {
            get { return this._maxArrayLength;}
            set {
                if(Nullable.Equals(this._maxArrayLength, value)) 
                        return;
                    this._maxArrayLength = value;
                        OnPropertyChanged("MaxArrayLength");
            }
        }
        // Private backing field
        private int? _maxBufferSize;
        [DataMember(Name="MaxBufferSize", EmitDefaultValue=false)]
        public int? MaxBufferSize {
            get { return this._maxBufferSize;}
            set {
                if(Nullable.Equals(this._maxBufferSize, value)) 
                        return;
                    this._maxBufferSize = value;
                        OnPropertyChanged("MaxBufferSize");
            }
        }
        // Private backing field
        private int? _maxByteStringLength;
        [DataMember(Name="MaxByteStringLength", EmitDefaultValue=false)]
        public int? MaxByteStringLength {
            get { return this._maxByteStringLength;}
            set {
                if(Nullable.Equals(this._maxByteStringLength, value)) 
                        return;
                    this._maxByteStringLength = value;
                        OnPropertyChanged("MaxByteStringLength");
            }
        }
        // Private backing field
        private int? _maxMessageSize;
        [DataMember(Name="MaxMessageSize", EmitDefaultValue=false)]
        public int? MaxMessageSize {
            get { return this._maxMessageSize;}
            set {
                if(Nullable.Equals(this._maxMessageSize, value)) 
                        return;
                    this._maxMessageSize = value;
                        OnPropertyChanged("MaxMessageSize");
            }
        }
        // Private backing field
        private int? _maxStringLength;
        [DataMember(Name="MaxStringLength", EmitDefaultValue=false)]
        public int? MaxStringLength {
            get { return this._maxStringLength;}
            set {
                if(Nullable.Equals(this._maxStringLength, value)) 
                        return;
                    this._maxStringLength = value;
                        OnPropertyChanged("MaxStringLength");
            }
        }
        // Private backing field
        private int? _operationTimeout;
        [DataMember(Name="OperationTimeout", EmitDefaultValue=false)]
        public int? OperationTimeout {
            get { return this._operationTimeout;}
            set {
                if(Nullable.Equals(this._operationTimeout, value)) 
                        return;
                    this._operationTimeout = value;
                        OnPropertyChanged("OperationTimeout");
            }
        }
        // Private backing field
        private int? _securityTokenLifetime;
        [DataMember(Name="SecurityTokenLifetime", EmitDefaultValue=false)]
        public int? SecurityTokenLifetime {
            get { return this._securityTokenLifetime;}
            set {
                if(Nullable.Equals(this._securityTokenLifetime, value)) 
                        return;
                    this._securityTokenLifetime = value;
                        OnPropertyChanged("SecurityTokenLifetime");
            }
        }
        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()  {
            var sb = new StringBuilder();
            sb.Append("class OpcUaTransportQuotas {\n");
            // StringBuilder.Append appends nothing for a null value, so an unset quota prints as "
            // ChannelLifetime: " followed only by the newline.
            sb.Append("  ChannelLifetime: ").Append(ChannelLifetime).Append("\n");
            sb.Append("  MaxArrayLength: ").Append(MaxArrayLength).Append("\n");
            sb.Append("  MaxBufferSize: ").Append(MaxBufferSize).Append("\n");
            sb.Append("  MaxByteStringLength: ").Append(MaxByteStringLength).Append("\n");
            sb.Append("  MaxMessageSize: ").Append(MaxMessageSize).Append("\n");
            sb.Append("  MaxStringLength: ").Append(MaxStringLength).Append("\n");
            sb.Append("  OperationTimeout: ").Append(OperationTimeout).Append("\n");
            sb.Append("  SecurityTokenLifetime: ").Append(SecurityTokenLifetime).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Gets the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft honours the DataContract attributes here, so the indented JSON uses the
            // DataMember names and skips null quotas.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            // The as cast yields null for any other type or for null, and the typed overload then
            // returns false.
            return this.Equals(obj as OpcUaTransportQuotas);
        }

        /// <summary>
        /// Returns true if OpcUaTransportQuotas instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaTransportQuotas to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaTransportQuotas other) {
            if (other == null)
                return false;

            // The only check is for null, and base.Equals is object's reference comparison. A Copy
            // with identical values therefore compares unequal to its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // This is object's identity hash, which matches the reference equality above, so
            // instances work as dictionary keys by identity.
            return base.GetHashCode();
        }
        private T CopyProperty<T>(T other)
        {
            // A null input comes straight back, so an unset quota stays null in the copy.
            if (other == null) return other;
            var type = other.GetType();
            // A boxed nullable reports its underlying type from GetType, so an int? holding 7
            // reaches the primitive test below as int and is returned unchanged.
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;
            // Types that are not primitive, enum or string get a member Copy call resolved at run
            // time. A type without Copy throws a binder exception here.
            return (T)((dynamic)other).Copy();
        }
        public virtual void CopyFrom(OpcUaTransportQuotas other)
        {
            // A null other throws on its first property read. Each setter raises PropertyChanged
            // on this instance only for quotas whose values actually differ.
            this.ChannelLifetime = CopyProperty(other.ChannelLifetime);
            this.MaxArrayLength = CopyProperty(other.MaxArrayLength);
            this.MaxBufferSize = CopyProperty(other.MaxBufferSize);
            this.MaxByteStringLength = CopyProperty(other.MaxByteStringLength);
            this.MaxMessageSize = CopyProperty(other.MaxMessageSize);
            this.MaxStringLength = CopyProperty(other.MaxStringLength);
            this.OperationTimeout = CopyProperty(other.OperationTimeout);
            this.SecurityTokenLifetime = CopyProperty(other.SecurityTokenLifetime);
        }
        public virtual OpcUaTransportQuotas Copy()
        {
            // The new instance has no subscribers, so the events that CopyFrom raises while
            // filling it reach no one.
            var other = new OpcUaTransportQuotas();
            other.CopyFrom(this);
            return other;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read into a local first, so an unsubscribe between the null test and
            // the call cannot leave a null delegate to invoke.
            var ev = PropertyChanged;
            if (ev != null)
                ev(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields an empty sequence, so validators accept any combination of values, including
            // negatives and nulls. Being an explicit interface member, it is reachable only
            // through IValidatableObject.
            yield break;
        }
    }
}
