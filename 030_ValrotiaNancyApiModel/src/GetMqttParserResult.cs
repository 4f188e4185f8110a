using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Valrotia.NancyApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Valrotia.NancyApi.Model{
	/// <summary>
	/// Result returning one parser template: its type, its name and the template itself in Body.
	/// </summary>
	[DataContract]
	public class GetMqttParserResult : IEquatable<GetMqttParserResult>, IValidatableObject, INotifyPropertyChanged {

		private string _TemplateType;
		private string _TemplateName;
		private MqttAdvancedFormatTemplate _Body;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GetMqttParserResult" /> class.
		/// </summary>
		public GetMqttParserResult() {}
		

		/// <summary>
		/// Initializes a new instance of the <see cref="GetMqttParserResult" />class.
		/// </summary>
		/// <param name="TemplateType">TemplateType.</param>
		/// <param name="TemplateName">TemplateName.</param>
		/// <param name="Body">Body.</param>
		public GetMqttParserResult(string TemplateType = null, string TemplateName = null, MqttAdvancedFormatTemplate Body = null) {
			this.TemplateType = TemplateType;
			this.TemplateName = TemplateName;
			this.Body = Body;
		}
		
		/// <summary>
		/// Gets or Sets TemplateType
		/// </summary>
		[DataMember(Name="TemplateType", EmitDefaultValue=false)]
		public string TemplateType {
			get {return _TemplateType;}
			set {
				if (string.Equals(_TemplateType,value)) return;
				_TemplateType = value;
				OnPropertyChanged("TemplateType");
			}
		}
		
		/// <summary>
		/// Gets or Sets TemplateName
		/// </summary>
		[DataMember(Name="TemplateName", EmitDefaultValue=false)]
		public string TemplateName {
			get {return _TemplateName;}
			set {
				if (string.Equals(_TemplateName,value)) return;
				_TemplateName = value;
				OnPropertyChanged("TemplateName");
			}
		}
		
		/// <summary>
		/// Gets or Sets Body
		/// </summary>
		[DataMember(Name="Body", EmitDefaultValue=false)]
		public MqttAdvancedFormatTemplate Body {
			get {return _Body;}
			set {
				// The Equals of MqttAdvancedFormatTemplate decides whether an assignment counts as
				// a change and raises the event.
				if (Equals(_Body,value)) return;
				_Body = value;
				OnPropertyChanged("Body");
			}
		}

		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString() {
			var sb = new StringBuilder();
			sb.Append("class GetMqttParserResult {\n");
			sb.Append("  TemplateType: ").Append(TemplateType).Append("\n");
			sb.Append("  TemplateName: ").Append(TemplateName).Append("\n");
			sb.Append("  Body: ").Append(Body).Append("\n");
			sb.Append("}\n");
			return sb.ToString();
		}

		/// <summary>
		/// Returns the JSON string presentation of the object
		/// </summary>
		/// <returns>JSON string presentation of the object</returns>
		public string ToJson() {
			// Newtonsoft honours the DataContract and DataMember attributes. Only marked members
			// are written, under their Name, and null ones are left out because EmitDefaultValue
			// is false.
			return JsonConvert.SerializeObject(this, Formatting.Indented);
		}

		/// <summary>
		/// Returns true if objects are equal
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Boolean</returns>
		public override bool Equals(object obj) {
			return this.Equals(obj as GetMqttParserResult);
		}

		/// <summary>
		/// Returns true if GetMqttParserResult instances are equal
		/// </summary>
		/// <param name="other">Instance of GetMqttParserResult to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(GetMqttParserResult other) {
			if (other == null)
				return false;

			// object.Equals compares references, so two results holding the same template are
			// still unequal. GetHashCode below follows the same rule.
			return base.Equals(other);
		}

		/// <summary>
		/// Gets the hash code
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		private T CopyProperty<T>(T other) {
			if (other == null)
				return other;
            Type copyType = other.GetType();
            if (Nullable.GetUnderlyingType(copyType) != null)
                copyType = Nullable.GetUnderlyingType(copyType);
            if (copyType.IsPrimitive || copyType.IsEnum || copyType == typeof(string))
				return other;
			// Null and primitives, enums and strings are returned as they are. Anything else,
			// which here is only Body, is copied by calling its Copy method through dynamic. That
			// call throws at run time if the type has no such method.
			return ((dynamic)other).Copy();
		}
        /// <summary>
        /// Copy the values of the GetMqttParserResult to this instance
        /// </summary>
        /// <param name="other">GetMqttParserResult to be copied</param>
        public virtual void CopyFrom(GetMqttParserResult other) {
            // other must not be null. The two strings are shared, Body gets its own copy, and each
            // value that differs raises PropertyChanged.
            this.TemplateType = CopyProperty(other.TemplateType);
            this.TemplateName = CopyProperty(other.TemplateName);
            this.Body = CopyProperty(other.Body);
        }

        /// <summary>
        /// Returns a copy of the current object
        /// </summary>
        /// <returns>GetMqttParserResult</returns>
        public virtual GetMqttParserResult Copy() {
            // The fresh instance has no handlers, so events raised by CopyFrom reach no one.
            var result = new GetMqttParserResult();
            result.CopyFrom(this);
            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invoke Property Change event for the given property
        /// </summary>
        /// <param name="propertyName">Name of property that was changed</param>
        public virtual void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
	    /// <returns>Validation Result</returns>
	    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
	        // No rules are checked, so validation always succeeds.
	        yield break;
	    }
		
	}
}
