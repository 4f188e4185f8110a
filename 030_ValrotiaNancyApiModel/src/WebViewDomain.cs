using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Valrotia.RestSharp;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// One entry of WebViewConfiguration.DataDomains. Name and Enabled are left out of JSON output
    /// when null.
    /// </summary>
    [DataContract]
    public class WebViewDomain : IEquatable<WebViewDomain>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name { 
			get { return _Name; } 
			set 
			{
				// The comparison is ordinal and case-sensitive. Two nulls count as equal, so no
				// event is raised.
				if (String.Equals(_Name, value, StringComparison.Ordinal))
					return;

				_Name = value;
				OnPropertyChanged("Name");
			}
		}
        private string _Name;

        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        [DataMember(Name="Enabled", EmitDefaultValue=false)]
        public bool? Enabled { 
			get { return _Enabled; } 
			set 
			{
				// null and false differ here, so going from null to false raises the event.
				if (Nullable.Equals<bool>(_Enabled, value))
					return;

				_Enabled = value;
				OnPropertyChanged("Enabled");
			}
		}
        private bool? _Enabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebViewDomain" /> class.
        /// </summary>
        public WebViewDomain() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="WebViewDomain" /> class.
        /// </summary>
        /// <param name="Name">Name.</param>
        /// <param name="Enabled">Enabled.</param>
        public WebViewDomain(string Name = default(string), bool? Enabled = default(bool?))
        {
            this.Name = Name;
            this.Enabled = Enabled;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class WebViewDomain {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return obj is WebViewDomain && Equals((WebViewDomain)obj);
        }

        /// <summary>
        /// Returns true if WebViewDomain instances are equal
        /// </summary>
        /// <param name="other">Instance of WebViewDomain to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(WebViewDomain other)
        {
            if (other == null)
                return false;

            // Equality is object identity. A copy never equals its source, so Contains or Remove
            // on DataDomains match only the same instance.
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
        /// Null, primitives, enums and strings pass through unchanged. Any other type needs an
        /// accessible Copy method, or the dynamic call throws at run time.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            Type t = other.GetType();
            if (Nullable.GetUnderlyingType(t) != null)
            {
                t = Nullable.GetUnderlyingType(t);
            }

            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return other;
            }

            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Copies data from the object
        /// </summary>
        public virtual void CopyFrom(WebViewDomain other)
        {
            // other must not be null. Both members are immutable values, so the copy shares
            // nothing mutable with the source.
            this.Name = CopyProperty(other.Name);

            this.Enabled = CopyProperty(other.Enabled);
        }

        /// <summary>
        /// Makes a copy of this object
        /// </summary>
        public virtual WebViewDomain Copy()
        {
            // This always builds the base type, even when called on a subclass that does not
            // override Copy.
            var y = new WebViewDomain();
            y.CopyFrom(this);
            return y;
        }

        /// <summary>
        /// Event for PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Method for raising events
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read once into a local so that an unsubscribe between the check and
            // the call cannot cause a NullReferenceException.
            var handler = this.PropertyChanged;
            if(handler != null)
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are declared, so every instance passes validation.
            yield break;
        }            
    }
}
