/*
 * Holds a set of MQTT Sparkplug settings as a serializable data contract. Each of the nine
 * nullable members is read and written through a property that stores into a private backing field
 * and raises PropertyChanged only when the new value differs from the stored one. ToString lists
 * every member, and ToJson hands the object to Json.NET. Copy builds a fresh instance and fills it
 * through CopyFrom, which passes each member through CopyProperty and the same change-checking
 * setters. Equality and hashing are those of object, so two separate instances holding the same
 * values are not equal.
 */
namespace Valrotia.NancyApi.Model
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.ComponentModel.DataAnnotations;
        using System.ComponentModel;
    using RestSharp;
    [DataContract]
    public class MqttSparkplugConfig :  IEquatable<MqttSparkplugConfig>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the properties below, each starting as null. Writing them directly
        /// skips the change check and the PropertyChanged notification, so code in this class
        /// should assign through the properties.
        /// </summary>
        string _SparkplugApplicationId;
        string _OutputTopicPrefix;
        bool? _IsReadOnly;
        string _EonGroupName;
        string _EonNodeName;
        bool? _IsEonDevice;
        bool? _IsPrimaryApplication;
        bool? _IsNonPrimaryApplication;
        int? _EonDeviceRemoveLevels;

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttSparkplugConfig" /> class.
        /// </summary>
        public MqttSparkplugConfig() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttSparkplugConfig" /> class.
        /// </summary>
        /// <param name="SparkplugApplicationId">SparkplugApplicationId.</param>
        /// <param name="OutputTopicPrefix">OutputTopicPrefix.</param>
        /// <param name="IsReadOnly">IsReadOnly.</param>
        /// <param name="EonGroupName">EonGroupName.</param>
        /// <param name="EonNodeName">EonNodeName.</param>
        /// <param name="IsEonDevice">IsEonDevice.</param>
        /// <param name="IsPrimaryApplication">IsPrimaryApplication.</param> 
        /// <param name="IsNonPrimaryApplication">IsNonPrimaryApplication.</param>
        /// <param name="EonDeviceRemoveLevels">EonDeviceRemoveLevels.</param>         
        public MqttSparkplugConfig(string SparkplugApplicationId = default(string), string OutputTopicPrefix = default(string), bool? IsReadOnly = default(bool?), string EonGroupName = default(string), string EonNodeName = default(string), bool? IsEonDevice = default(bool?), bool? IsPrimaryApplication = default(bool?), bool? IsNonPrimaryApplication = default(bool?), int? EonDeviceRemoveLevels = default(int?))
        {
            // The parameters are assigned through the properties rather than the fields, so the
            // same comparisons apply. Nothing can have subscribed to PropertyChanged yet, so no
            // event is observed here. Arguments left at their null default find the field already
            // null and leave it untouched.
            this.SparkplugApplicationId = SparkplugApplicationId;
            this.OutputTopicPrefix = OutputTopicPrefix;
            this.IsReadOnly = IsReadOnly;
            this.EonGroupName = EonGroupName;
            this.EonNodeName = EonNodeName;
            this.IsEonDevice = IsEonDevice;
            this.IsPrimaryApplication = IsPrimaryApplication;
            this.IsNonPrimaryApplication = IsNonPrimaryApplication;
            this.EonDeviceRemoveLevels = EonDeviceRemoveLevels;            
        }
        

        /// <summary>
        /// Gets or Sets SparkplugApplicationId
        /// </summary>
        [DataMember(Name="SparkplugApplicationId", EmitDefaultValue=false)]
        public string SparkplugApplicationId
        {
            get
            {
                return _SparkplugApplicationId;
            }
            set
            {
                // The ordinal comparison means a change in letter case only, such as "App1" to
                // "app1", still counts as a change and raises the event. Setting null over null,
                // or an equal string over itself, raises nothing.
                if (!string.Equals(_SparkplugApplicationId, value, StringComparison.Ordinal))
                {
                    _SparkplugApplicationId = value;
                    OnPropertyChanged("SparkplugApplicationId");
                }
            }
        }

        /// <summary>
        /// Gets or Sets OutputTopicPrefix
        /// </summary>
        [DataMember(Name="OutputTopicPrefix", EmitDefaultValue=false)]
        public string OutputTopicPrefix
        {
            get
            {
                return _OutputTopicPrefix;
            }
            set
            {
                if (!string.Equals(_OutputTopicPrefix, value, StringComparison.Ordinal))
                {
                    _OutputTopicPrefix = value;
                    OnPropertyChanged("OutputTopicPrefix");
                }
            }
        }

        /// <summary>
        /// Gets or Sets IsReadOnly
        /// </summary>
        [DataMember(Name="IsReadOnly", EmitDefaultValue=false)]
        public bool? IsReadOnly
        {
            get
            {
                return _IsReadOnly;
            }
            set
            {
                // object.Equals on the two boxed nullables treats null and null as equal and
                // compares the values otherwise. Setting true over true is silent, while true to
                // null or null to false raises PropertyChanged.
                if (!object.Equals(_IsReadOnly, value))
                {
                    _IsReadOnly = value;
                    OnPropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Gets or Sets EonGroupName
        /// </summary>
        [DataMember(Name="EonGroupName", EmitDefaultValue=false)]
        public string EonGroupName
        {
            get
            {
                return _EonGroupName;
            }
            set
            {
                if (!string.Equals(_EonGroupName, value, StringComparison.Ordinal))
                {
                    _EonGroupName = value;
                    OnPropertyChanged("EonGroupName");
                }
            }
        }

        /// <summary>
        /// Gets or Sets EonNodeName
        /// </summary>
        [DataMember(Name="EonNodeName", EmitDefaultValue=false)]
        public string EonNodeName
        {
            get
            {
                return _EonNodeName;
            }
            set
            {
                if (!string.Equals(_EonNodeName, value, StringComparison.Ordinal))
                {
                    _EonNodeName = value;
                    OnPropertyChanged("EonNodeName");
                }
            }
        }

        /// <summary>
        /// Gets or Sets IsEonDevice
        /// </summary>
        [DataMember(Name="IsEonDevice", EmitDefaultValue=false)]
        public bool? IsEonDevice
        {
            get
            {
                return _IsEonDevice;
            }
            set
            {
                if (!object.Equals(_IsEonDevice, value))
                {
                    _IsEonDevice = value;
                    OnPropertyChanged("IsEonDevice");
                }
            }
        }

        /// <summary>
        /// Gets or Sets IsPrimaryApplication
        /// </summary>
        [DataMember(Name="IsPrimaryApplication", EmitDefaultValue=false)]
        public bool? IsPrimaryApplication
        {
            get
            {
                return _IsPrimaryApplication;
            }
            set
            {
                if (!object.Equals(_IsPrimaryApplication, value))
                {
                    _IsPrimaryApplication = value;
                    OnPropertyChanged("IsPrimaryApplication");
                }
            }
        }

        /// <summary>
        /// Gets or Sets IsNonPrimaryApplication
        /// </summary>
        [DataMember(Name="IsNonPrimaryApplication", EmitDefaultValue=false)]
        public bool? IsNonPrimaryApplication
        {
            get
            {
                return _IsNonPrimaryApplication;
            }
            set
            {
                if (!object.Equals(_IsNonPrimaryApplication, value))
                {
                    _IsNonPrimaryApplication = value;
                    OnPropertyChanged("IsNonPrimaryApplication");
                }
            }
        }

        /// <summary>
        /// Gets or Sets EonDeviceRemoveLevels
        /// </summary>
        [DataMember(Name="EonDeviceRemoveLevels", EmitDefaultValue=false)]
        public int? EonDeviceRemoveLevels
        {
            get
            {
                return _EonDeviceRemoveLevels;
            }
            set
            {
                // As with the booleans, the comparison is by value. Replacing 3 with 3 raises
                // nothing, replacing 3 with 0 raises the event, and 0 is a stored value distinct
                // from null.
                if (!object.Equals(_EonDeviceRemoveLevels, value))
                {
                    _EonDeviceRemoveLevels = value;
                    OnPropertyChanged("EonDeviceRemoveLevels");
                }
            }
        }
                
        
        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each line appends the label, the value and a newline. StringBuilder.Append writes
            // nothing for a null string or a null nullable, so an unset member shows as an empty
            // value after its label, and booleans print as True or False.
            var sb = new StringBuilder();
            sb.Append("class MqttSparkplugConfig {\n");
            sb.Append("  SparkplugApplicationId: ").Append(SparkplugApplicationId).Append("\n");
            sb.Append("  OutputTopicPrefix: ").Append(OutputTopicPrefix).Append("\n");
            sb.Append("  IsReadOnly: ").Append(IsReadOnly).Append("\n");
            sb.Append("  EonGroupName: ").Append(EonGroupName).Append("\n");
            sb.Append("  EonNodeName: ").Append(EonNodeName).Append("\n");
            sb.Append("  IsEonDevice: ").Append(IsEonDevice).Append("\n");
            sb.Append("  IsPrimaryApplication: ").Append(IsPrimaryApplication).Append("\n");
            sb.Append("  IsNonPrimaryApplication: ").Append(IsNonPrimaryApplication).Append("\n");
            sb.Append("  EonDeviceRemoveLevels: ").Append(EonDeviceRemoveLevels).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Json.NET reads the DataContract and DataMember attributes, so only the nine marked
            // members are written, under their given names. The PropertyChanged event is not a
            // data member and is left out.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast gives null for null or for any object of another type, and the typed
            // overload then returns false.
            return Equals(obj as MqttSparkplugConfig);
        }

        /// <summary>
        /// Returns true if MqttSparkplugConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttSparkplugConfig to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttSparkplugConfig other)
        {
            if (other == null)
                return false;

            // base.Equals is object's reference comparison, so this is true only when other is
            // this same instance. None of the nine property values is compared.
            return 
                base.Equals(other)
            ;
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Uses object's identity hash, which agrees with the reference equality above, so sets
            // and dictionary keys tell instances apart by identity and not by content.
            return base.GetHashCode();
        }
        #region CopyFrom

        /// <summary>
        /// Null, including a null nullable, goes back as is. For a non-null bool? or int?, GetType
        /// on the boxed value reports bool or int, which are primitive, so the value comes back
        /// unchanged; strings also come back unchanged. Only other types reach the dynamic call,
        /// which binds at runtime to a Copy method on the value and throws if none is found.
        /// </summary>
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

            if (type.IsPrimitive || type.IsEnum || type == typeof(String))
            {
                return other;
            }

            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Set values of the current instance to other instance's properties.
        /// </summary>
        /// <param name="other">Instance from which to copy</param>
        public virtual void CopyFrom(MqttSparkplugConfig other)
        { 
            
            // other must not be null, since its first property read would throw before anything is
            // assigned. Each assignment goes through a setter, so PropertyChanged fires on this
            // instance for every member whose value actually changes, in the order listed here.
            SparkplugApplicationId = CopyProperty(other.SparkplugApplicationId);
            
            OutputTopicPrefix = CopyProperty(other.OutputTopicPrefix);
            
            IsReadOnly = CopyProperty(other.IsReadOnly);
            
            EonGroupName = CopyProperty(other.EonGroupName);
            
            EonNodeName = CopyProperty(other.EonNodeName);
            
            IsEonDevice = CopyProperty(other.IsEonDevice);
            
            IsPrimaryApplication = CopyProperty(other.IsPrimaryApplication);
            
            IsNonPrimaryApplication = CopyProperty(other.IsNonPrimaryApplication);
            
            EonDeviceRemoveLevels = CopyProperty(other.EonDeviceRemoveLevels);
            
        }

        /// <summary>
        /// Return a copy of this instance
        /// </summary>
        public virtual MqttSparkplugConfig Copy()
        {
            // The new instance has no subscribers, so the events CopyFrom raises while filling it
            // reach nobody. Handlers attached to the source are not carried over, because the
            // event is not copied.
            var copy = new MqttSparkplugConfig();
            copy.CopyFrom(this);
            return copy;
        }

        #endregion

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means that a handler removed on another
            // thread between the null check and the call cannot turn the invocation into a call on
            // null. The method is public and virtual, so subclasses can add work on every change
            // and outside code can raise the event for any name.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion


        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields an empty sequence, so validation through IValidatableObject reports every
            // instance as valid whatever its values. The method is implemented explicitly and is
            // reached only through the interface.
            yield break;
        }
    }
}
