using System;
using System.Linq;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using System.Collections.Generic;

namespace Valrotia.NancyApi.Model
{
        /// <summary>
        /// Only properties marked DataMember are serialized, under their wire names.
        /// EmitDefaultValue=false leaves null fields out of the output instead of writing them as
        /// null.
        /// </summary>
        [DataContract]
        public class UiLicenseKey : IEquatable<UiLicenseKey>, IValidatableObject, INotifyPropertyChanged
        {

        /// <summary>
        /// Initializes a new instance of the <see cref="UiLicenseKey" /> class.
        /// </summary>
        public UiLicenseKey()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UiLicenseKey" /> class.
        /// </summary>
        public UiLicenseKey(string Key = null, string Expiry = null, string Expirydmy = null, string Licnum = null, bool? IsValid = null, int? Policy = null, int? Count = null, string Product = null)
        { 
            
            // These assignments go through the setters, but no handler can be attached yet, so no
            // events are raised.
            this.Key = Key;
            this.Expiry = Expiry;
            this.Expirydmy = Expirydmy;
            this.Licnum = Licnum;
            this.IsValid = IsValid;
            this.Policy = Policy;
            this.Count = Count;
            this.Product = Product;
            
        }
        
        private string _Key;
        private string _Expiry;
        private string _Expirydmy;
        private string _Licnum;
        private bool? _IsValid;
        private int? _Policy;
        private int? _Count;
        private string _Product;

        /// <summary>
        /// The fields of a licence string that the licensing pane reads from a key entered by hand
        /// (its name, features, type letter and count limit), and that it marks as imported. They
        /// stay in the program: the key itself (Key) carries them to the hub.
        /// </summary>
        public string Name { get; set; }
        public string Features { get; set; }
        public char? Type { get; set; }
        public int? Limit { get; set; }
        public bool? Import { get; set; }
    
    
        /// <summary>
        /// Gets or Sets Key
        /// </summary>
        [DataMember(Name="key", EmitDefaultValue=false)]
        public string Key {get { return _Key; } set {
                // An unchanged value returns early, so assigning the same value again never raises
                // PropertyChanged. The other setters follow the same rule.
                if (string.Equals(_Key, value))
                    return;
                _Key = value;
                OnPropertyChanged("Key");
                }
            }

        /// <summary>
        /// Gets or Sets Expiry
        /// </summary>
        [DataMember(Name="expiry", EmitDefaultValue=false)]
        public string Expiry {get { return _Expiry; } set {
                if (string.Equals(_Expiry, value))
                    return;
                _Expiry = value;
                OnPropertyChanged("Expiry");
                }
            }

        /// <summary>
        /// Gets or Sets Expirydmy
        /// </summary>
        [DataMember(Name="expirydmy", EmitDefaultValue=false)]
        public string Expirydmy {get { return _Expirydmy; } set {
                if (string.Equals(_Expirydmy, value))
                    return;
                _Expirydmy = value;
                OnPropertyChanged("Expirydmy");
                }
            }

        /// <summary>
        /// Gets or Sets Licnum
        /// </summary>
        [DataMember(Name="licnum", EmitDefaultValue=false)]
        public string Licnum {get { return _Licnum; } set {
                if (string.Equals(_Licnum, value))
                    return;
                _Licnum = value;
                OnPropertyChanged("Licnum");
                }
            }

        /// <summary>
        /// Gets or Sets IsValid
        /// </summary>
        [DataMember(Name="IsValid", EmitDefaultValue=false)]
        public bool? IsValid {get { return _IsValid; } set {
                if (Nullable.Equals(_IsValid, value))
                    return;
                _IsValid = value;
                OnPropertyChanged("IsValid");
                }
            }

        /// <summary>
        /// Gets or Sets Policy
        /// </summary>
        [DataMember(Name="policy", EmitDefaultValue=false)]
        public int? Policy {get { return _Policy; } set {
                if (Nullable.Equals(_Policy, value))
                    return;
                _Policy = value;
                OnPropertyChanged("Policy");
                }
            }

        /// <summary>
        /// Gets or Sets Count
        /// </summary>
        [DataMember(Name="count", EmitDefaultValue=false)]
        public int? Count {get { return _Count; } set {
                if (Nullable.Equals(_Count, value))
                    return;
                _Count = value;
                OnPropertyChanged("Count");
                }
            }

        /// <summary>
        /// Gets or Sets Product
        /// </summary>
        [DataMember(Name="product", EmitDefaultValue=false)]
        public string Product {get { return _Product; } set {
                if (string.Equals(_Product, value))
                    return;
                _Product = value;
                OnPropertyChanged("Product");
                }
            }
        
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UiLicenseKey {\n");
            // A null field appends nothing, so it shows as an empty value after its label. Lines
            // always end in "\n" whatever the platform.
            sb.Append("  Key: ").Append(Key).Append("\n");
            sb.Append("  Expiry: ").Append(Expiry).Append("\n");
            sb.Append("  Expirydmy: ").Append(Expirydmy).Append("\n");
            sb.Append("  Licnum: ").Append(Licnum).Append("\n");
            sb.Append("  IsValid: ").Append(IsValid).Append("\n");
            sb.Append("  Policy: ").Append(Policy).Append("\n");
            sb.Append("  Count: ").Append(Count).Append("\n");
            sb.Append("  Product: ").Append(Product).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft.Json honours the DataContract/DataMember attributes, so the JSON keys are
            // the wire names, such as "key" and "IsValid", and null fields are omitted.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as UiLicenseKey);
        }

        /// <summary>
        /// Returns true if UiLicenseKey instances are equal
        /// </summary>
        /// <param name="other">Instance of UiLicenseKey to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(UiLicenseKey other)
        {
            if (other == null)
                return false;

            // Reference equality: two records with identical field values are still unequal unless
            // they are the same object.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Keeps the hash consistent with reference equality, so a record stays findable in a
            // hash set or dictionary even after its fields change.
            return base.GetHashCode();
        }

        private T CopyProperty<T>(T other)
        {
            if (other == null) {
                return default(T);
            }
            Type otherType = other.GetType();
            // A boxed int? or bool? that holds a value reports its underlying type, so the
            // nullable fields here are returned as they are.
            if (Nullable.GetUnderlyingType(otherType) != null) {
                otherType = Nullable.GetUnderlyingType(otherType);
            }
            // Strings are immutable and the other types here are values, so returning the same
            // instance is already a full copy.
            if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string)) {
                return other;
            }
            // Any value that is not a string, primitive or enum must expose a Copy() method, found
            // at run time. If there is none, the call throws a RuntimeBinderException instead of
            // failing at compile time.
            return ((dynamic)other).Copy();
        }
            
        /// <summary>
        /// Copy the values from other into this
        /// </summary>
        /// <param name="other"></param>
        virtual public void CopyFrom(UiLicenseKey other)
        {
            // Throws NullReferenceException if other is null. Each assignment goes through the
            // setter, so PropertyChanged fires only for fields whose value actually differs.
            Key = CopyProperty<string>(other.Key);
            Expiry = CopyProperty<string>(other.Expiry);
            Expirydmy = CopyProperty<string>(other.Expirydmy);
            Licnum = CopyProperty<string>(other.Licnum);
            IsValid = CopyProperty<bool?>(other.IsValid);
            Policy = CopyProperty<int?>(other.Policy);
            Count = CopyProperty<int?>(other.Count);
            Product = CopyProperty<string>(other.Product);
          
        }
            
        /// <summary>
        /// Make a deep copy
        /// </summary>
        /// <returns>UiLicenseKey</returns>
        virtual public UiLicenseKey Copy()
        {
            // The new instance has no subscribers, so copying into it raises no handlers, and the
            // subscribers of this instance are not copied.
            UiLicenseKey copy = new UiLicenseKey();
            copy.CopyFrom(this);
            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        virtual public void OnPropertyChanged(string propertyName)
        {
            // Null when nothing is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
            

            #region IValidatableObject

            IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
            {
                // Reports no errors, so every record passes validation.
                yield break;
            }
            #endregion
        }
}
