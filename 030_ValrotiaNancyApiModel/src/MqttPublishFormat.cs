using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// MqttPublishFormat
    /// </summary>
    [DataContract]
    public class MqttPublishFormat : IEquatable<MqttPublishFormat>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttPublishFormat" /> class.
        /// </summary>
        public MqttPublishFormat()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttPublishFormat" /> class.
        /// </summary>
        /// <param name="Name">Name.</param>
        /// <param name="Text">Text.</param>
        /// <param name="IsMultiPoint">IsMultiPoint</param>
        /// <param name="IsDefaultPublishFormat">IsDefaultPublishFormat</param>
        /// <param name="ShowNameEditor">ShowNameEditor</param>
        public MqttPublishFormat(string Name = null, string Text = null, bool? IsMultiPoint = default(bool?), bool? IsDefaultPublishFormat = default(bool?), bool? ShowNameEditor = default(bool?))
        {
            this.Name = Name;
            this.Text = Text;
            this.IsMultiPoint = IsMultiPoint;
            this.IsDefaultPublishFormat = IsDefaultPublishFormat;
            this.ShowNameEditor = ShowNameEditor;
        }
        
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get { return _Name; }
            set
            {
                // Setting an equal value returns early, so no PropertyChanged event is raised and
                // listeners see only real changes. string.Equals is ordinal and treats two nulls
                // as equal.
                if (string.Equals(_Name, value))
                    return;
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
        private string _Name;

        /// <summary>
        /// Gets or Sets Text
        /// </summary>
        [DataMember(Name="Text", EmitDefaultValue=false)]
        public string Text
        {
            get { return _Text; }
            set
            {
                if (string.Equals(_Text, value))
                    return;
                _Text = value;
                OnPropertyChanged("Text");
            }
        }
        private string _Text;

        /// <summary>
        /// Gets or Sets IsMultiPoint
        /// </summary>
        [DataMember(Name="IsMultiPoint", EmitDefaultValue=false)]
        public bool? IsMultiPoint
        {
            get { return _IsMultiPoint; }
            set
            {
                // Nullable.Equals treats null and null as equal and null and false as different,
                // so moving from unset to false still raises a change.
                if (Nullable<bool>.Equals(_IsMultiPoint, value))
                    return;
                _IsMultiPoint = value;
                OnPropertyChanged("IsMultiPoint");
            }
        }
        private bool? _IsMultiPoint;

        /// <summary>
        /// Gets or Sets IsDefaultPublishFormat
        /// </summary>
        [DataMember(Name="IsDefaultPublishFormat", EmitDefaultValue=false)]
        public bool? IsDefaultPublishFormat
        {
            get { return _IsDefaultPublishFormat; }
            set
            {
                if (Nullable<bool>.Equals(_IsDefaultPublishFormat, value))
                    return;
                _IsDefaultPublishFormat = value;
                OnPropertyChanged("IsDefaultPublishFormat");
            }
        }
        private bool? _IsDefaultPublishFormat;

        /// <summary>
        /// Gets or Sets ShowNameEditor
        /// </summary>
        [DataMember(Name="ShowNameEditor", EmitDefaultValue=false)]
        public bool? ShowNameEditor
        {
            get { return _ShowNameEditor; }
            set
            {
                if (Nullable<bool>.Equals(_ShowNameEditor, value))
                    return;
                _ShowNameEditor = value;
                OnPropertyChanged("ShowNameEditor");
            }
        }
        private bool? _ShowNameEditor;
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class MqttPublishFormat {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Text: ").Append(Text).Append("\n");
            // A null bool? appends nothing, so an unset flag prints as an empty value rather than
            // False.
            sb.Append("  IsMultiPoint: ").Append(IsMultiPoint).Append("\n");
            sb.Append("  IsDefaultPublishFormat: ").Append(IsDefaultPublishFormat).Append("\n");
            sb.Append("  ShowNameEditor: ").Append(ShowNameEditor).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft honours the DataContract and DataMember attributes here, so the private
            // backing fields and the PropertyChanged event are left out of the JSON. Null
            // properties are omitted because EmitDefaultValue is false.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as MqttPublishFormat);
        }

        /// <summary>
        /// Returns true if MqttPublishFormat instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttPublishFormat to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttPublishFormat other)
        {
            if (other == null)
                return false;

            // Falls to object.Equals, so two instances with identical field values still compare
            // unequal; only the same reference is equal.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Kept consistent with Equals above: the hash is reference-based, so an instance stays
            // findable in a hash set even after its properties change.
            return base.GetHashCode();
        }

        private T CopyProperty<T>(T other)
        {
           // A null property is returned as null, so a copied instance keeps unset values unset
           // rather than gaining defaults.
           if (other == null)
               return other;
            Type type = other.GetType();

            // A boxed bool? reports typeof(bool) from GetType, so this unwrap only matters for
            // Nullable types seen some other way; either path ends at a primitive.
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            // Strings are immutable and value types are copied on assignment, so returning the
            // same value still gives an independent copy.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;
            // Any non-primitive, non-enum, non-string value must expose a parameterless Copy
            // method, or this dynamic call throws at runtime. Every property of this class is a
            // string or bool?, so this line is never reached from CopyFrom.
            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Makes a deep copy from another MqttPublishFormat instance.
        /// Changes in the returned copy should not effect the original NancyApi.MqttPublishFormat values.
        /// </summary>
        /// <param name="other">Instance of NancyApi.MqttPublishFormat to be copied.</param>      
        public virtual void CopyFrom(MqttPublishFormat other)
        {
            // Assigning through the setters raises PropertyChanged for every property that differs
            // from the current value. A null other throws NullReferenceException here.
            Name = CopyProperty(other.Name);
            Text = CopyProperty(other.Text);
            IsMultiPoint = CopyProperty(other.IsMultiPoint);
            IsDefaultPublishFormat = CopyProperty(other.IsDefaultPublishFormat);
            ShowNameEditor = CopyProperty(other.ShowNameEditor);
        }
        
        /// <summary>
        /// Makes a duplicate (deep copy) from NancyApi.MqttPublishFormat.
        /// Changes in the returned copy should not effect the original NancyApi.MqttPublishFormat values.
        /// </summary>
        public virtual MqttPublishFormat Copy()
        {
            // The new instance has no subscribers yet, so the setter notifications raised while
            // copying reach no one.
            MqttPublishFormat output = new MqttPublishFormat();
            output.CopyFrom(this);
            return output;
        }
        
        /// <summary>
        /// To support property-mutation notification.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raises an event when a property is modified.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first keeps a handler that unsubscribes on another
            // thread between the check and the call from causing a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // No cross-property rules apply, so every instance passes object-level validation.
            yield break;
        }
    }
}
