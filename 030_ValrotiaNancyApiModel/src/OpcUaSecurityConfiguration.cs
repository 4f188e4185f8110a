using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Settings model for certificate security. Only members marked DataMember are serialized, so
    /// the backing fields and the PropertyChanged event stay out of JSON. Validation never reports
    /// an error.
    /// </summary>
    [DataContract]
    public class OpcUaSecurityConfiguration : IEquatable<OpcUaSecurityConfiguration>, IValidatableObject, INotifyPropertyChanged
    {
        private string _CertificateSubjectName;
        private OpcUaSecurityCertificateStore _TrustedPeerCertificates;
        private OpcUaSecurityCertificateStore _TrustedIssuerCertificates;
        private OpcUaSecurityCertificateStore _RejectedCertificates;
        private int? _ValidationOptions;

        /// <summary>
        /// Copy() relies on this constructor. It leaves every property null.
        /// </summary>
        public OpcUaSecurityConfiguration()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaSecurityConfiguration" /> class.
        /// </summary>
        /// <param name="CertificateSubjectName">The Subject Name on the OPC-UA Security Certificate.</param>
        /// <param name="TrustedPeerCertificates">TrustedPeerCertificates.</param>
        /// <param name="TrustedIssuerCertificates">TrustedIssuerCertificates.</param>
        /// <param name="RejectedCertificates">RejectedCertificates.</param>
        /// <param name="ValidationOptions">Specifies the Certificate Validation Options for Client Certs.</param>
        public OpcUaSecurityConfiguration(string CertificateSubjectName  = null, OpcUaSecurityCertificateStore TrustedPeerCertificates  = null, OpcUaSecurityCertificateStore TrustedIssuerCertificates  = null, OpcUaSecurityCertificateStore RejectedCertificates  = null, int? ValidationOptions  = null)
        {
            // Assignments go through the setters. A new instance has no subscribers yet, so no
            // PropertyChanged handler runs here.
            this.CertificateSubjectName = CertificateSubjectName;
            this.TrustedPeerCertificates = TrustedPeerCertificates;
            this.TrustedIssuerCertificates = TrustedIssuerCertificates;
            this.RejectedCertificates = RejectedCertificates;
            this.ValidationOptions = ValidationOptions;
        }
        
        /// <summary>
        /// The Subject Name on the OPC-UA Security Certificate
        /// </summary>
        /// <value>The Subject Name on the OPC-UA Security Certificate</value>
        [DataMember(Name="CertificateSubjectName", EmitDefaultValue=false)]
        public string CertificateSubjectName
        {
            get { return _CertificateSubjectName; }
            set 
            {
                // The comparison is ordinal and case-sensitive, so a change of casing alone still
                // counts as a change and raises the event.
                if(!System.String.Equals(_CertificateSubjectName, value, StringComparison.Ordinal))
                {
                    _CertificateSubjectName = value;
                    OnPropertyChanged("CertificateSubjectName");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets TrustedPeerCertificates
        /// </summary>
        [DataMember(Name="TrustedPeerCertificates", EmitDefaultValue=false)]
        public OpcUaSecurityCertificateStore TrustedPeerCertificates
        {
            get { return _TrustedPeerCertificates; }
            set 
            {
                // Equality here is whatever the store type's Equals reports. Assigning a store it
                // considers equal raises no event.
                if(!Object.Equals(_TrustedPeerCertificates, value))
                {
                    _TrustedPeerCertificates = value;
                    OnPropertyChanged("TrustedPeerCertificates");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets TrustedIssuerCertificates
        /// </summary>
        [DataMember(Name="TrustedIssuerCertificates", EmitDefaultValue=false)]
        public OpcUaSecurityCertificateStore TrustedIssuerCertificates
        {
            get { return _TrustedIssuerCertificates; }
            set 
            {
                if(!Object.Equals(_TrustedIssuerCertificates, value))
                {
                    _TrustedIssuerCertificates = value;
                    OnPropertyChanged("TrustedIssuerCertificates");
                }
            }
        }
        
        /// <summary>
        /// Gets or Sets RejectedCertificates
        /// </summary>
        [DataMember(Name="RejectedCertificates", EmitDefaultValue=false)]
        public OpcUaSecurityCertificateStore RejectedCertificates
        {
            get { return _RejectedCertificates; }
            set 
            {
                if(!Object.Equals(_RejectedCertificates, value))
                {
                    _RejectedCertificates = value;
                    OnPropertyChanged("RejectedCertificates");
                }
            }
        }
        
        /// <summary>
        /// Specifies the Certificate Validation Options for Client Certs
        /// </summary>
        /// <value>Specifies the Certificate Validation Options for Client Certs</value>
        [DataMember(Name="ValidationOptions", EmitDefaultValue=false)]
        public int? ValidationOptions
        {
            get { return _ValidationOptions; }
            set 
            {
                // Both null and same value count as equal, so only a real change (for example null
                // to 3, or 3 to 4) raises the event.
                if(!Nullable<int>.Equals(_ValidationOptions, value))
                {
                    _ValidationOptions = value;
                    OnPropertyChanged("ValidationOptions");
                }
            }
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OpcUaSecurityConfiguration {\n");
            // Append(object) calls ToString on nested stores. A null property appends nothing,
            // leaving the text after the colon empty.
            sb.Append("  CertificateSubjectName: ").Append(CertificateSubjectName).Append("\n");
            sb.Append("  TrustedPeerCertificates: ").Append(TrustedPeerCertificates).Append("\n");
            sb.Append("  TrustedIssuerCertificates: ").Append(TrustedIssuerCertificates).Append("\n");
            sb.Append("  RejectedCertificates: ").Append(RejectedCertificates).Append("\n");
            sb.Append("  ValidationOptions: ").Append(ValidationOptions).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // With EmitDefaultValue=false, null properties are left out of the JSON rather than
            // written as null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as OpcUaSecurityConfiguration);
        }

        /// <summary>
        /// Returns true if OpcUaSecurityConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaSecurityConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaSecurityConfiguration other)
        {
            if (other == null)
              return false;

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
        /// Copy property value, rather than copying the object reference.
        /// </summary>
        /// <param name="other">Object that property value will be copied from</param>
        /// <returns>T</returns>
        private T CopyProperty<T>(T other)
        {
            // Null is returned unchanged, so a null source property becomes null here.
            if (other == null)
                return other;
            
            var type = other.GetType();
            var nullableType = Nullable.GetUnderlyingType(type);
            
            // if object is nullable...
            if (nullableType != null)
                type = nullableType;

            // primitive types are completely copied
            if(type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            // otherwise, recursively copy property value using its own copy function
            return (T)((dynamic)other).Copy();
         }

        /// <summary>
        /// Update the personal fields, those not contained in the validation Attributes, from the given object.
        /// </summary>
        /// <param name="other">Source object to copy from.</param>
        public virtual void CopyFrom(OpcUaSecurityConfiguration other)
        {
            // A null argument throws NullReferenceException on the first access. Each assignment
            // goes through a setter, so subscribers on this instance get one event per property
            // whose value changes.
            this.CertificateSubjectName = CopyProperty(other.CertificateSubjectName);
            this.TrustedPeerCertificates = CopyProperty(other.TrustedPeerCertificates);
            this.TrustedIssuerCertificates = CopyProperty(other.TrustedIssuerCertificates);
            this.RejectedCertificates = CopyProperty(other.RejectedCertificates);
            this.ValidationOptions = CopyProperty(other.ValidationOptions);
        }

        public virtual OpcUaSecurityConfiguration Copy()
        {
            var copy = new OpcUaSecurityConfiguration();
            copy.CopyFrom(this);
            return copy;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read once into a local so that an unsubscribe between the null check
            // and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IValidatableObject

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always yields no results, so any instance passes IValidatableObject validation.
            yield break;
        }

        #endregion
    }
}
