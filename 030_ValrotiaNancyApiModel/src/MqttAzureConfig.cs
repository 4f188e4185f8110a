/*
 * Holds one connection's settings for a hub-based MQTT link as a serializable, observable model: a
 * hub name, a device name, four optional on/off switches and three nested parser configurations.
 * Every property setter compares the new value with the stored one and raises PropertyChanged only
 * when it differs, so bulk updates through the constructor or CopyFrom notify per changed field.
 * Copy builds a fresh instance and fills it through CopyFrom, which routes each value through
 * CopyProperty so strings and booleans are shared while parser objects are duplicated via their
 * own Copy method. ToString and ToJson render the current state for logs and for the wire.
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
    /// Only members marked DataMember take part in serialization, so the PropertyChanged event and
    /// the backing fields never reach the output; EmitDefaultValue=false leaves unset (null)
    /// properties out entirely.
    /// </summary>
    [DataContract]
    public class MqttAzureConfig : IEquatable<MqttAzureConfig>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields read and written only through the properties below; null means the value
        /// was never set and is omitted when serialized.
        /// </summary>
        private string _IotHubName;
        private string _DeviceName;
        private bool? _SubscribeEvents;
        private bool? _SubscribeDevicebound;
        private bool? _SubscribeFeedback;
        private bool? _SendContentType;
        private MqttParserConfig _EventParser;
        private MqttParserConfig _DeviceboundParser;
        private MqttParserConfig _FeedbackParser;
        /// <summary>
        /// Needed by Copy and by serializers, which create an empty instance and then assign
        /// properties one by one.
        /// </summary>
        public MqttAzureConfig() {}

        /// <summary>
        /// Assigns through the property setters rather than the fields, so the change checks run,
        /// but no handler can be attached yet, so no notification is observed.
        /// </summary>
        public MqttAzureConfig(string IotHubName = null, string DeviceName = null, bool? SubscribeEvents = null, bool? SubscribeDevicebound = null, bool? SubscribeFeedback = null, bool? SendContentType = null, MqttParserConfig EventParser = null, MqttParserConfig DeviceboundParser = null, MqttParserConfig FeedbackParser = null)
        {
            
            this.IotHubName = IotHubName;
            this.DeviceName = DeviceName;
            this.SubscribeEvents = SubscribeEvents;
            this.SubscribeDevicebound = SubscribeDevicebound;
            this.SubscribeFeedback = SubscribeFeedback;
            this.SendContentType = SendContentType;
            this.EventParser = EventParser;
            this.DeviceboundParser = DeviceboundParser;
            this.FeedbackParser = FeedbackParser;
        }
        
        /// <summary>
        /// Get or Set IotHubName
        /// </summary>
        [DataMember(Name="IotHubName", EmitDefaultValue=false)]
        public string IotHubName
        {
            get {return _IotHubName;}
            set
            {
                // Ordinal comparison treats "Hub" and "hub" as different values, so a change of
                // case alone still stores the value and raises the event; null compared with null
                // counts as equal and returns early.
                if (string.Equals(_IotHubName, value, StringComparison.Ordinal))
                    return;

                _IotHubName = value;
                OnPropertyChanged("IotHubName");
            }
        }
        /// <summary>
        /// Get or Set DeviceName
        /// </summary>
        [DataMember(Name="DeviceName", EmitDefaultValue=false)]
        public string DeviceName
        {
            get {return _DeviceName;}
            set
            {
                if (string.Equals(_DeviceName, value, StringComparison.Ordinal))
                    return;

                _DeviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }
        /// <summary>
        /// Get or Set SubscribeEvents
        /// </summary>
        [DataMember(Name="SubscribeEvents", EmitDefaultValue=false)]
        public bool? SubscribeEvents
        {
            get {return _SubscribeEvents;}
            set
            {
                // Nullable.Equals treats two nulls as equal and null versus false as different, so
                // clearing an unset switch is silent while setting false on an unset one notifies.
                if (Nullable.Equals(_SubscribeEvents, value))
                    return;

                _SubscribeEvents = value;
                OnPropertyChanged("SubscribeEvents");
            }
        }
        /// <summary>
        /// Get or Set SubscribeDevicebound
        /// </summary>
        [DataMember(Name="SubscribeDevicebound", EmitDefaultValue=false)]
        public bool? SubscribeDevicebound
        {
            get {return _SubscribeDevicebound;}
            set
            {
                if (Nullable.Equals(_SubscribeDevicebound, value))
                    return;

                _SubscribeDevicebound = value;
                OnPropertyChanged("SubscribeDevicebound");
            }
        }
        /// <summary>
        /// Get or Set SubscribeFeedback
        /// </summary>
        [DataMember(Name="SubscribeFeedback", EmitDefaultValue=false)]
        public bool? SubscribeFeedback
        {
            get {return _SubscribeFeedback;}
            set
            {
                if (Nullable.Equals(_SubscribeFeedback, value))
                    return;

                _SubscribeFeedback = value;
                OnPropertyChanged("SubscribeFeedback");
            }
        }
        /// <summary>
        /// Get or Set SendContentType
        /// </summary>
        [DataMember(Name="SendContentType", EmitDefaultValue=false)]
        public bool? SendContentType
        {
            get {return _SendContentType;}
            set
            {
                if (Nullable.Equals(_SendContentType, value))
                    return;

                _SendContentType = value;
                OnPropertyChanged("SendContentType");
            }
        }
        /// <summary>
        /// Get or Set EventParser
        /// </summary>
        [DataMember(Name="EventParser", EmitDefaultValue=false)]
        public MqttParserConfig EventParser
        {
            get {return _EventParser;}
            set
            {
                // object.Equals returns true for the same reference or both null; whether two
                // distinct parser instances count as equal depends on MqttParserConfig's own
                // Equals.
                if (object.Equals(_EventParser, value))
                    return;

                _EventParser = value;
                OnPropertyChanged("EventParser");
            }
        }
        /// <summary>
        /// Get or Set DeviceboundParser
        /// </summary>
        [DataMember(Name="DeviceboundParser", EmitDefaultValue=false)]
        public MqttParserConfig DeviceboundParser
        {
            get {return _DeviceboundParser;}
            set
            {
                if (object.Equals(_DeviceboundParser, value))
                    return;

                _DeviceboundParser = value;
                OnPropertyChanged("DeviceboundParser");
            }
        }
        /// <summary>
        /// Get or Set FeedbackParser
        /// </summary>
        [DataMember(Name="FeedbackParser", EmitDefaultValue=false)]
        public MqttParserConfig FeedbackParser
        {
            get {return _FeedbackParser;}
            set
            {
                if (object.Equals(_FeedbackParser, value))
                    return;

                _FeedbackParser = value;
                OnPropertyChanged("FeedbackParser");
            }
        }

        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Null properties append nothing after the label, and booleans print as True or False;
            // for example SubscribeEvents = true with DeviceName unset gives "  DeviceName: \n"
            // followed by "  SubscribeEvents: True\n". Parser members are rendered by their own
            // ToString.
            sb.Append("class MqttAzureConfig {\n");
            sb.Append("  IotHubName: ").Append(IotHubName).Append("\n");
            sb.Append("  DeviceName: ").Append(DeviceName).Append("\n");
            sb.Append("  SubscribeEvents: ").Append(SubscribeEvents).Append("\n");
            sb.Append("  SubscribeDevicebound: ").Append(SubscribeDevicebound).Append("\n");
            sb.Append("  SubscribeFeedback: ").Append(SubscribeFeedback).Append("\n");
            sb.Append("  SendContentType: ").Append(SendContentType).Append("\n");
            sb.Append("  EventParser: ").Append(EventParser).Append("\n");
            sb.Append("  DeviceboundParser: ").Append(DeviceboundParser).Append("\n");
            sb.Append("  FeedbackParser: ").Append(FeedbackParser).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Gets the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft honors the DataContract attributes here, so the JSON uses the DataMember
            // names and skips null properties, with nested parsers serialized inline.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // A non-MqttAzureConfig argument becomes null through the as cast and so compares
            // false.
            return Equals(obj as MqttAzureConfig);
        }

        /// <summary>
        /// Returns true if MqttAzureConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttAzureConfig to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttAzureConfig other)
        {
            if (other == null)
                return false;

            // base.Equals is object reference equality, so two separate instances holding
            // identical values compare unequal.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            // Kept consistent with the reference-based Equals, so the hash follows object identity
            // and not the property values.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns null, primitives, enums and strings unchanged, since they are either immutable
        /// or copied by value. A bool? arrives boxed as bool, which is primitive, so switches are
        /// returned as they are.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            if (type.IsPrimitive || type.IsEnum || type == typeof (string))
                return other;
            // Any other type is copied by calling its Copy method, resolved at runtime; a type
            // without a suitable Copy method throws a runtime binder exception here.
            return ((dynamic) other).Copy();
        }

        /// <summary>
        /// Copy values from another instance of MqttAzureConfig
        /// </summary>
        public virtual void CopyFrom(MqttAzureConfig other)
        {
            // other must not be null. Each assignment goes through the setter, so this instance
            // raises PropertyChanged for every field whose value actually changes, in declaration
            // order.
            IotHubName = CopyProperty(other.IotHubName);
            DeviceName = CopyProperty(other.DeviceName);
            SubscribeEvents = CopyProperty(other.SubscribeEvents);
            SubscribeDevicebound = CopyProperty(other.SubscribeDevicebound);
            SubscribeFeedback = CopyProperty(other.SubscribeFeedback);
            SendContentType = CopyProperty(other.SendContentType);
            EventParser = CopyProperty(other.EventParser);
            DeviceboundParser = CopyProperty(other.DeviceboundParser);
            FeedbackParser = CopyProperty(other.FeedbackParser);
        }

        /// <summary>
        /// Returns a deep copy of the instance of MqttAzureConfig
        /// </summary>
        public virtual MqttAzureConfig Copy()
        {
            // The new instance has no subscribers yet, so the notifications raised while CopyFrom
            // fills it go nowhere.
            MqttAzureConfig other = new MqttAzureConfig();

            other.CopyFrom(this);
            return other;
        }

        /// <summary>
        /// property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is read once into a local so the null check and the invocation use the
            // same value even if a handler is removed in between.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Contributes no validation results, so validation through IValidatableObject never
            // reports an error for this type.
            yield break;
        }
    }
}
