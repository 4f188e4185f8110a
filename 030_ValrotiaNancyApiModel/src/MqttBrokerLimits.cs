/*
 * Describes a set of optional numeric limits for an MQTT broker connection: subscription counts
 * and rates, publish rate, message and topic-name lengths, and a pause between subscriptions. Each
 * value is a nullable int whose setter stores it and raises PropertyChanged only on an actual
 * change. CopyFrom copies the seven values through the setters, so a listener on the target sees
 * one notification per differing field, and Copy uses it to produce an independent instance.
 * ToString and ToJson give text and JSON views in which unset limits appear blank or are left out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Valrotia.NancyApi.Model;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{ 

    /// <summary>
    /// Serialization is opt-in through DataMember, so only the seven limit properties are written,
    /// each under its own property name.
    /// </summary>
    [DataContract]
    public class MqttBrokerLimits : IEquatable<MqttBrokerLimits>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the limits; null stands for a limit that was never given and is
        /// omitted from serialized output.
        /// </summary>
        private int? _MaxSubscriptions;
        private int? _MaxSubscriptionsPerMessage;
        private int? _MaxSubscriptionsPerSecond;
        private int? _MaxPublishPerSecond;
        private int? _MaxMessageLength;
        private int? _MaxTopicNameLength;
        private int? _InterSubscriptionPauseMs;
        /// <summary>
        /// Used by Copy and by deserializers that set properties after construction.
        /// </summary>
        public MqttBrokerLimits() {}

        /// <summary>
        /// Every parameter defaults to null, so new MqttBrokerLimits(MaxSubscriptions: 10) sets one
        /// limit and leaves the other six unset.
        /// </summary>
        public MqttBrokerLimits(int? MaxSubscriptions = null, int? MaxSubscriptionsPerMessage = null, int? MaxSubscriptionsPerSecond = null, int? MaxPublishPerSecond = null, int? MaxMessageLength = null, int? MaxTopicNameLength = null, int? InterSubscriptionPauseMs = null)
        {
            
            this.MaxSubscriptions = MaxSubscriptions;
            this.MaxSubscriptionsPerMessage = MaxSubscriptionsPerMessage;
            this.MaxSubscriptionsPerSecond = MaxSubscriptionsPerSecond;
            this.MaxPublishPerSecond = MaxPublishPerSecond;
            this.MaxMessageLength = MaxMessageLength;
            this.MaxTopicNameLength = MaxTopicNameLength;
            this.InterSubscriptionPauseMs = InterSubscriptionPauseMs;
        }
        
        /// <summary>
        /// Get or Set MaxSubscriptions
        /// </summary>
        [DataMember(Name="MaxSubscriptions", EmitDefaultValue=false)]
        public int? MaxSubscriptions
        {
            get {return _MaxSubscriptions;}
            set
            {
                // Nullable.Equals compares presence and value: null against null returns early,
                // while null against 0 counts as a change, so 0 is stored and reported as a real
                // value distinct from unset.
                if (Nullable.Equals(_MaxSubscriptions, value))
                    return;

                _MaxSubscriptions = value;
                OnPropertyChanged("MaxSubscriptions");
            }
        }
        /// <summary>
        /// Get or Set MaxSubscriptionsPerMessage
        /// </summary>
        [DataMember(Name="MaxSubscriptionsPerMessage", EmitDefaultValue=false)]
        public int? MaxSubscriptionsPerMessage
        {
            get {return _MaxSubscriptionsPerMessage;}
            set
            {
                if (Nullable.Equals(_MaxSubscriptionsPerMessage, value))
                    return;

                _MaxSubscriptionsPerMessage = value;
                OnPropertyChanged("MaxSubscriptionsPerMessage");
            }
        }
        /// <summary>
        /// Get or Set MaxSubscriptionsPerSecond
        /// </summary>
        [DataMember(Name="MaxSubscriptionsPerSecond", EmitDefaultValue=false)]
        public int? MaxSubscriptionsPerSecond
        {
            get {return _MaxSubscriptionsPerSecond;}
            set
            {
                if (Nullable.Equals(_MaxSubscriptionsPerSecond, value))
                    return;

                _MaxSubscriptionsPerSecond = value;
                OnPropertyChanged("MaxSubscriptionsPerSecond");
            }
        }
        /// <summary>
        /// Get or Set MaxPublishPerSecond
        /// </summary>
        [DataMember(Name="MaxPublishPerSecond", EmitDefaultValue=false)]
        public int? MaxPublishPerSecond
        {
            get {return _MaxPublishPerSecond;}
            set
            {
                if (Nullable.Equals(_MaxPublishPerSecond, value))
                    return;

                _MaxPublishPerSecond = value;
                OnPropertyChanged("MaxPublishPerSecond");
            }
        }
        /// <summary>
        /// Get or Set MaxMessageLength
        /// </summary>
        [DataMember(Name="MaxMessageLength", EmitDefaultValue=false)]
        public int? MaxMessageLength
        {
            get {return _MaxMessageLength;}
            set
            {
                if (Nullable.Equals(_MaxMessageLength, value))
                    return;

                _MaxMessageLength = value;
                OnPropertyChanged("MaxMessageLength");
            }
        }
        /// <summary>
        /// Get or Set MaxTopicNameLength
        /// </summary>
        [DataMember(Name="MaxTopicNameLength", EmitDefaultValue=false)]
        public int? MaxTopicNameLength
        {
            get {return _MaxTopicNameLength;}
            set
            {
                if (Nullable.Equals(_MaxTopicNameLength, value))
                    return;

                _MaxTopicNameLength = value;
                OnPropertyChanged("MaxTopicNameLength");
            }
        }
        /// <summary>
        /// Get or Set InterSubscriptionPauseMs
        /// </summary>
        [DataMember(Name="InterSubscriptionPauseMs", EmitDefaultValue=false)]
        public int? InterSubscriptionPauseMs
        {
            get {return _InterSubscriptionPauseMs;}
            set
            {
                if (Nullable.Equals(_InterSubscriptionPauseMs, value))
                    return;

                _InterSubscriptionPauseMs = value;
                OnPropertyChanged("InterSubscriptionPauseMs");
            }
        }

        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class MqttBrokerLimits {\n");
            // An unset limit prints as a label with nothing after it; MaxSubscriptions = 10 gives
            // "  MaxSubscriptions: 10\n", and null gives "  MaxSubscriptions: \n".
            sb.Append("  MaxSubscriptions: ").Append(MaxSubscriptions).Append("\n");
            sb.Append("  MaxSubscriptionsPerMessage: ").Append(MaxSubscriptionsPerMessage).Append("\n");
            sb.Append("  MaxSubscriptionsPerSecond: ").Append(MaxSubscriptionsPerSecond).Append("\n");
            sb.Append("  MaxPublishPerSecond: ").Append(MaxPublishPerSecond).Append("\n");
            sb.Append("  MaxMessageLength: ").Append(MaxMessageLength).Append("\n");
            sb.Append("  MaxTopicNameLength: ").Append(MaxTopicNameLength).Append("\n");
            sb.Append("  InterSubscriptionPauseMs: ").Append(InterSubscriptionPauseMs).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Gets the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Indented JSON through Newtonsoft; with the DataContract attributes, null limits are
            // skipped, so an instance with only MaxMessageLength set serializes to a single-member
            // object.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast turns any other type into null, which the typed overload rejects.
            return Equals(obj as MqttBrokerLimits);
        }

        /// <summary>
        /// Returns true if MqttBrokerLimits instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttBrokerLimits to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttBrokerLimits other)
        {
            if (other == null)
                return false;

            // Falls back to object reference equality, so copies with identical limits are not
            // equal to each other.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            // Hash follows object identity, matching the reference-based Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// A non-null int? arrives boxed as int, which is primitive, so every limit is returned as
        /// is; the Copy branch is never taken for this type's properties.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            // Primitives, enums and strings are value-copied or immutable, so sharing them between
            // instances is harmless.
            if (type.IsPrimitive || type.IsEnum || type == typeof (string))
                return other;
            // Fallback for other types: their Copy method is bound at runtime and throws if none
            // exists.
            return ((dynamic) other).Copy();
        }

        /// <summary>
        /// Copy values from another instance of MqttBrokerLimits
        /// </summary>
        public virtual void CopyFrom(MqttBrokerLimits other)
        {
            // other must not be null. Assigning through the setters means only limits that differ
            // from the current ones raise PropertyChanged.
            MaxSubscriptions = CopyProperty(other.MaxSubscriptions);
            MaxSubscriptionsPerMessage = CopyProperty(other.MaxSubscriptionsPerMessage);
            MaxSubscriptionsPerSecond = CopyProperty(other.MaxSubscriptionsPerSecond);
            MaxPublishPerSecond = CopyProperty(other.MaxPublishPerSecond);
            MaxMessageLength = CopyProperty(other.MaxMessageLength);
            MaxTopicNameLength = CopyProperty(other.MaxTopicNameLength);
            InterSubscriptionPauseMs = CopyProperty(other.InterSubscriptionPauseMs);
        }

        /// <summary>
        /// Returns a deep copy of the instance of MqttBrokerLimits
        /// </summary>
        public virtual MqttBrokerLimits Copy()
        {
            // Built empty first, so every non-null limit of the source shows up as a change inside
            // CopyFrom, but nothing is subscribed yet to hear it.
            MqttBrokerLimits other = new MqttBrokerLimits();

            other.CopyFrom(this);
            return other;
        }

        /// <summary>
        /// property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is captured once so that a handler removed after the null check does not
            // cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields an empty sequence, so no limit values are checked by IValidatableObject
            // validation.
            yield break;
        }
    }
}
