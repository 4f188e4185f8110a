using System;
using System.Linq;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Valrotia.NancyApi.Client;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Object representing a list of Azure Security Rules.
    /// </summary>
    [DataContract]
    public class AzureSecurityRules :  IEquatable<AzureSecurityRules>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AzureSecurityRules" /> class.
        /// </summary>
        public AzureSecurityRules() 
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AzureSecurityRules" /> class.
        /// </summary>
        /// <param name="Rules">Rules.</param>
        public AzureSecurityRules(ObservableCollection<AzureSecurityRule> Rules = null)
        {
            // The collection is stored by reference, so later changes made through the caller's
            // reference appear in Rules.
            this.Rules = Rules;
        }
        
        /// <summary>
        /// Gets or Sets Rules
        /// </summary>
        [DataMember(Name="Rules", EmitDefaultValue=false)]
        public ObservableCollection<AzureSecurityRule> Rules
        {
           
          get {
            return this._Rules;
          } 
          set {
            // Object.Equals compares references here. Reassigning the same instance raises
            // nothing, and adding or removing rules never raises Rules; listen to the collection's
            // CollectionChanged event instead.
            if (Object.Equals(this._Rules, value))
                return;
            this._Rules = value;
            OnPropertyChanged("Rules");
          }
        }
        private ObservableCollection<AzureSecurityRule> _Rules;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class AzureSecurityRules {\n");
            // Prints the collection's type name rather than the rules. A null Rules prints nothing
            // after the label.
            sb.Append("  Rules: ").Append(Rules).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Each rule is serialized through its own DataMember attributes, nested under "Rules".
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // A null or any other type compares unequal.
            return this.Equals(obj as AzureSecurityRules);
        }

        /// <summary>
        /// Returns true if AzureSecurityRules instances are equal
        /// </summary>
        /// <param name="other">Instance of AzureSecurityRules to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(AzureSecurityRules other)
        {
            if (other == null)
                return false;

            // object.Equals gives reference identity. Two lists holding the same rules are not
            // equal unless they are the same instance.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Kept consistent with the reference equality above.
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies property or returns original value if the original value is null, enum or primitive.
        /// ===============================================
        /// BEWARE this is an approximation! don't rely on memberwise copies produced by this function to be timely accurate.
        /// ===============================================
        /// </summary>
        /// <typeparam name="T">The type of property to copy. CopyProperty&lt;string&gt;/CopyProperty&lt;int?&gt;, et al.</typeparam>
        /// <param name="other">Value to be copied. </param>
        /// <returns>Memberwise copy of a value</returns>
        private T CopyProperty<T>(T other)
        {
            // Returns null unchanged. This class has no value-typed members, so only Copy-bearing
            // types reach the dynamic call.
            if (other == null)
                return other;

            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            if (type.IsPrimitive || type.IsEnum || type == typeof(String)) {
                //The difference between copying a reference and copying a value
                return other;
            }
            
            // Requires a public Copy() on the runtime type. Otherwise a binder exception is thrown
            // at run time.
            return ((dynamic)other).Copy();
        
        }

        /// <summary>
        /// Copies an instance into the current object. ONLY copies values for documented properties.
        /// ===============================================
        /// BEWARE this is an approximation! don't rely on memberwise copies produced by this function to be timely accurate.
        /// ===============================================
        /// </summary>
        /// <param name="other">The instance to copy.</param>
        public virtual void CopyFrom(AzureSecurityRules other)
        {   
            // other must not be null. Accessing other.Rules throws NullReferenceException
            // otherwise.
            var vRules = this.Rules;
            if (vRules == null)
                this.Rules = vRules = new ObservableCollection<AzureSecurityRule>();
            // After the clear, the result mirrors other's rules one for one, in the same order. A
            // null source leaves an empty list, never null.
            vRules.Clear();
            if (other.Rules != null)
            {
              // Every rule is deep copied through AzureSecurityRule.Copy, so editing a rule in one
              // list never affects the other. Each copy has fresh inner collections and no
              // subscribers.
              foreach(var item in other.Rules)
                vRules.Add(item.Copy());
            }
        }

        /// <summary>
        /// Returns a new object initialized with this instance's properties. ONLY copies values for documented properties.
        /// ===============================================
        /// BEWARE this is an approximation! don't rely on memberwise copies produced by this function to be timely accurate.
        /// ===============================================
        /// </summary>
        /// <returns>An instance copied from this object.</returns>
        public virtual AzureSecurityRules Copy()
        {
            // The new list starts with null Rules, so CopyFrom allocates a fresh collection that
            // is never shared with this instance.
            var clone = new AzureSecurityRules();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// Implementing INotifyPropertyChanged interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires when any property of this instance changes.
        /// </summary>
        /// <param name="propertyName">The name of the property which changed.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // A local copy of the delegate keeps a concurrent unsubscribe from causing a null
            // invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No checks are made. An empty or null Rules list and invalid inner rules all validate
            // without errors.
            yield break;
        }
    }
}
