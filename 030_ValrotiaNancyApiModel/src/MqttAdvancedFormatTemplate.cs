using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;



namespace Valrotia.NancyApi.Model
{
        /// <summary>
        /// A named MQTT message template paired with a parser. Name and Parser are omitted from the
        /// serialized output when null.
        /// </summary>
        [DataContract]
        public class MqttAdvancedFormatTemplate :  IEquatable<MqttAdvancedFormatTemplate>, IValidatableObject, INotifyPropertyChanged
        {
        #pragma warning disable 1591

                
                private string _name;

        
                private MqttAdvancedParser _parser;


        #pragma warning restore 1591

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAdvancedFormatTemplate" /> class.
        /// </summary>
        public MqttAdvancedFormatTemplate() { }

        
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAdvancedFormatTemplate" />class.
                /// </summary>
                /// <param name="Name">Name.</param>
                /// <param name="Parser">Parser.</param>
                        public MqttAdvancedFormatTemplate(string Name = null, MqttAdvancedParser Parser = null)
            {
                this.Name = Name;
                this.Parser = Parser;
                }
            
            
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get {
                return _name;
            }
            set {
                // Ordinal comparison counts both case and culture differences. Renaming "Temp" to
                // "temp" raises PropertyChanged, while assigning an identical string does not.
                if(string.Equals(_name, value, StringComparison.Ordinal)) {
                    return;
                }
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        
        /// <summary>
        /// Gets or Sets Parser
        /// </summary>
        [DataMember(Name="Parser", EmitDefaultValue=false)]
        public MqttAdvancedParser Parser
        {
            get {
                return _parser;
            }
            set {
                // Change detection here relies on MqttAdvancedParser's Equals. Without an override
                // that is reference identity, so assigning an equal copy still raises
                // PropertyChanged.
                if(object.Equals(_parser, value)) {
                    return;
                }
                _parser = value;
                OnPropertyChanged("Parser");
            }
        }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class MqttAdvancedFormatTemplate {\n");
                            // A null Name prints nothing after the label, and Parser is printed
                            // through its own ToString.
                            sb.Append("  Name: ").Append(Name).Append("\n");
                sb.Append("  Parser: ").Append(Parser).Append("\n");
                        
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as MqttAdvancedFormatTemplate);
        }

        /// <summary>
        /// Returns true if MqttAdvancedFormatTemplate instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttAdvancedFormatTemplate to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttAdvancedFormatTemplate other)
        {
            if (other == null)
                return false;

            // The base is object, so this tests reference identity. Two templates with the same
            // name and parser are not equal.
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


        private T CopyProperty<T>(T other)
        {
            if (other == null)
            {
                return other;
            }

            Type type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            // Strings are immutable, so Name is shared with the source rather than duplicated.
            if (type.IsPrimitive ||
                type.IsEnum ||
                type == typeof(string))
            {
                return other;
            }

            // Parser reaches this line and is copied through a Copy method resolved at run time. A
            // parser type without one throws a RuntimeBinderException.
            return ((dynamic)other).Copy();
        }
        /// <summary>
        /// Copies values from another instance. The object on the left of the operator is the receipient of the copied values
        /// </summary>
        /// <param name="other"></param>
        public virtual void CopyFrom(MqttAdvancedFormatTemplate other)
        {
    
            // other must not be null, or a NullReferenceException is thrown before any member
            // changes.
            Name = CopyProperty(other.Name);

    
            Parser = CopyProperty(other.Parser);

            }

        /// <summary>
        /// Makes a copy
        /// </summary>
        /// <returns></returns>
        public virtual MqttAdvancedFormatTemplate Copy()
        {
                // The copy starts empty and is filled, so its Parser is a separate copy and not
                // the source's instance.
                MqttAdvancedFormatTemplate temp = new MqttAdvancedFormatTemplate();
                temp.CopyFrom(this);
                return temp;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Call to raise the event PropertyChanged
        /// </summary>
        /// <param name="propertyName">Name of property that changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means a handler removed on another thread
            // between the check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
              yield break;
        }
    }
}
