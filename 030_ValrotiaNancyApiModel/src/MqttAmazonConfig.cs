using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model { 
    /// <summary>
    /// Settings for Amazon Aws IoT Hub
    /// </summary>
    [DataContract]
    public class MqttAmazonConfig :  IEquatable<MqttAmazonConfig>, IValidatableObject, INotifyPropertyChanged
    {

        /// <summary>
        /// The three values are held as plain strings with no format check; Validate reports
        /// nothing for them.
        /// </summary>
        private string _ClientCertificate;
        private string _ClientPrivateKey;
        private string _CaRootCertificate;

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAmazonConfig" /> class.
        /// </summary>
        public MqttAmazonConfig()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAmazonConfig" /> class.
        /// </summary>
        public MqttAmazonConfig(string ClientCertificate = null, string ClientPrivateKey = null, string CaRootCertificate = null)
        {
            this.ClientCertificate = ClientCertificate;
            this.ClientPrivateKey = ClientPrivateKey;
            this.CaRootCertificate = CaRootCertificate;
        }

        /// <summary>
        /// Gets or Sets ClientCertificate
        /// </summary>
        [DataMember(Name="ClientCertificate", EmitDefaultValue=false)]
        public string ClientCertificate
        {
            get{ return _ClientCertificate;}
            set
            {
                
                // Ordinal comparison: null and an empty string differ, and any whitespace change
                // counts as a change.
                if (String.Equals(_ClientCertificate, value, StringComparison.Ordinal) )
                    return; 
                
                
                _ClientCertificate = value;
                
                OnPropertyChanged("ClientCertificate");
            }
        }

        /// <summary>
        /// Gets or Sets ClientPrivateKey
        /// </summary>
        [DataMember(Name="ClientPrivateKey", EmitDefaultValue=false)]
        public string ClientPrivateKey
        {
            get{ return _ClientPrivateKey;}
            set
            {
                
                if (String.Equals(_ClientPrivateKey, value, StringComparison.Ordinal) )
                    return; 
                
                
                _ClientPrivateKey = value;
                
                OnPropertyChanged("ClientPrivateKey");
            }
        }

        /// <summary>
        /// Gets or Sets CaRootCertificate
        /// </summary>
        [DataMember(Name="CaRootCertificate", EmitDefaultValue=false)]
        public string CaRootCertificate
        {
            get{ return _CaRootCertificate;}
            set
            {
                
                if (String.Equals(_CaRootCertificate, value, StringComparison.Ordinal) )
                    return; 
                
                
                _CaRootCertificate = value;
                
                OnPropertyChanged("CaRootCertificate");
            }
        }


        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class MqttAmazonConfig {\n");
            // Every field is written as stored, ClientPrivateKey included; a null value leaves the
            // label empty.
            sb.Append("  ClientCertificate: ").Append(ClientCertificate).Append("\n");
            sb.Append("  ClientPrivateKey: ").Append(ClientPrivateKey).Append("\n");
            sb.Append("  CaRootCertificate: ").Append(CaRootCertificate).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null members are omitted from the JSON; any set value, the private key included, is
            // written unchanged.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as MqttAmazonConfig);
        }

        /// <summary>
        /// Returns true if MqttAmazonConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttAmazonConfig to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttAmazonConfig other)
        {
            if (other == null)
                return false;

            // Reference equality: two configs holding the same certificates are unequal unless
            // they are the same instance.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Checks if the property is not a primitive.
        /// If so returns it, otherwise invokes recursively the Copy method on it.
        /// </summary>
        /// <param name="other">Converter<T></param>
        /// <returns>T converted property to be copied</returns>
        private T CopyProperty<T>(T other) {
            // return the property itself in case of a null value or a primitive type
            if (other == null)
                return other;

            // determine the correct property type
            var type = other.GetType();

            // return also nullable primitives
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            // return the property if a type is primitive
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            // handle all the remaining object types
            dynamic copy = other;

            return copy.Copy();
        }

        /// <summary>
        /// Copy from another instance
        /// </summary>
        /// <param name="other">Original MqttAmazonConfig instance</param>
        public virtual void CopyFrom(MqttAmazonConfig other) {
            // All three are strings, so CopyProperty returns them unchanged; sharing immutable
            // strings is a full copy. A null other throws here.
            ClientCertificate = this.CopyProperty(other.ClientCertificate);
            ClientPrivateKey = this.CopyProperty(other.ClientPrivateKey);
            CaRootCertificate = this.CopyProperty(other.CaRootCertificate);

        }

        /// <summary>
        /// Copy to new instance
        /// </summary>
        /// <returns>Copy of MqttAmazonConfig</returns>
        public virtual MqttAmazonConfig Copy() {
            // The copy has no PropertyChanged subscribers.
            var copy = new MqttAmazonConfig();
            copy.CopyFrom(this);
            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Local copy guards against a concurrent unsubscribe between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // Yields no results, so validation always passes.
            yield break;
        }
    }

}
