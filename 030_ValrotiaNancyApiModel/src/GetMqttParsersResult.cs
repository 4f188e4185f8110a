using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Valrotia.NancyApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Valrotia.NancyApi.Model{
	/// <summary>
	/// Result listing parser templates. It raises PropertyChanged when Templates is replaced, not
	/// when its items change.
	/// </summary>
	[DataContract]
	public class GetMqttParsersResult : IEquatable<GetMqttParsersResult>, IValidatableObject, INotifyPropertyChanged {

		private ObservableCollection<MqttAdvancedFormatTemplate> _Templates;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GetMqttParsersResult" /> class.
		/// </summary>
		public GetMqttParsersResult() {}
		

		/// <summary>
		/// Initializes a new instance of the <see cref="GetMqttParsersResult" />class.
		/// </summary>
		/// <param name="Templates">Templates.</param>
		public GetMqttParsersResult(ObservableCollection<MqttAdvancedFormatTemplate> Templates = null) {
			this.Templates = Templates;
		}
		
		/// <summary>
		/// Gets or Sets Templates
		/// </summary>
		[DataMember(Name="Templates", EmitDefaultValue=false)]
		public ObservableCollection<MqttAdvancedFormatTemplate> Templates {
			get {return _Templates;}
			set {
				// ObservableCollection does not override Equals, so only assigning a different
				// collection instance raises the event. Adding or removing items raises no
				// PropertyChanged here, only the collection's own CollectionChanged.
				if (Equals(_Templates,value)) return;
				_Templates = value;
				OnPropertyChanged("Templates");
			}
		}

		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString() {
			var sb = new StringBuilder();
			sb.Append("class GetMqttParsersResult {\n");
			// A collection prints as its type name, not its templates.
			sb.Append("  Templates: ").Append(Templates).Append("\n");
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
			return this.Equals(obj as GetMqttParsersResult);
		}

		/// <summary>
		/// Returns true if GetMqttParsersResult instances are equal
		/// </summary>
		/// <param name="other">Instance of GetMqttParsersResult to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(GetMqttParsersResult other) {
			if (other == null)
				return false;

			// object.Equals compares references, so two results listing the same templates are
			// equal only when they are the same instance. GetHashCode below follows the same rule.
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
			return ((dynamic)other).Copy();
		}
        /// <summary>
        /// Copy the values of the GetMqttParsersResult to this instance
        /// </summary>
        /// <param name="other">GetMqttParsersResult to be copied</param>
        public virtual void CopyFrom(GetMqttParsersResult other) {
            // The current collection is kept and cleared rather than replaced, so handlers on its
            // CollectionChanged see the reset and each added copy. The setter raises
            // PropertyChanged only when Templates was null and a new collection is created here.
            // other must not be null.
            this.Templates = (Templates ?? new ObservableCollection<MqttAdvancedFormatTemplate>());
            this.Templates.Clear();
            if (other.Templates != null) {
                foreach (MqttAdvancedFormatTemplate item in other.Templates) {
                    // Each template is copied through its own Copy. A null entry in
                    // other.Templates throws here.
                    this.Templates.Add(item.Copy());
                }
            }
        }

        /// <summary>
        /// Returns a copy of the current object
        /// </summary>
        /// <returns>GetMqttParsersResult</returns>
        public virtual GetMqttParsersResult Copy() {
            // The new instance has no PropertyChanged handlers yet, so events raised while copying
            // reach no one.
            var result = new GetMqttParsersResult();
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
