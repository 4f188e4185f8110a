using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// Serialization is opt-in. Only members marked DataMember are written, under the names given
    /// here. This holds for data-contract serializers and for Json.NET in ToJson. The private
    /// backing fields are never written on their own.
    /// </summary>
    [DataContract]
    public class MqttGoogleConfig : IEquatable<MqttGoogleConfig>, IValidatableObject, INotifyPropertyChanged {
        private string _projectId;
        private string _registryId;
        private string _deviceId;
        private string _cloudRegion;

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttGoogleConfig" /> class.
        /// </summary>
        /// <param name="ProjectId">ProjectId.</param>
        /// <param name="RegistryId">RegistryId.</param>
        /// <param name="DeviceId">DeviceId.</param>
        /// <param name="CloudRegion">CloudRegion.</param>
        public MqttGoogleConfig(string ProjectId = default(string), string RegistryId = default(string), string DeviceId = default(string), string CloudRegion = default(string)) {
            // Assigning through the properties runs each setter's change check. No listener can be
            // attached during construction, though, so nobody sees these events.
            this.ProjectId = ProjectId;
            this.RegistryId = RegistryId;
            this.DeviceId = DeviceId;
            this.CloudRegion = CloudRegion;
        }

        /// <summary>
        /// Plain "new MqttGoogleConfig()" resolves to this overload, leaving every property null.
        /// Copy builds its result with it.
        /// </summary>
        public MqttGoogleConfig() {
        }


        /// <summary>
        /// Gets or Sets ProjectId
        /// </summary>
        [DataMember(Name = "ProjectId", EmitDefaultValue = false)]
        public string ProjectId {
            get {
                return _projectId;
            }
            set {
                // The comparison is ordinal. Replacing "Europe" with "europe" counts as a change
                // and raises the event, and null and empty string also differ. Assigning the
                // current value again raises nothing.
                if (!string.Equals(_projectId, value, StringComparison.Ordinal)) {
                    _projectId = value;
                    OnPropertyChanged("ProjectId");
                }
            }
        }


        /// <summary>
        /// Gets or Sets RegistryId
        /// </summary>
        [DataMember(Name = "RegistryId", EmitDefaultValue = false)]
        public string RegistryId {
            get {
                return _registryId;
            }
            set {
                if (!string.Equals(_registryId, value, StringComparison.Ordinal)) {
                    _registryId = value;
                    OnPropertyChanged("RegistryId");
                }
            }
        }


        /// <summary>
        /// Gets or Sets DeviceId
        /// </summary>
        [DataMember(Name = "DeviceId", EmitDefaultValue = false)]
        public string DeviceId {
            get {
                return _deviceId;
            }
            set {
                if (!string.Equals(_deviceId, value, StringComparison.Ordinal)) {
                    _deviceId = value;
                    OnPropertyChanged("DeviceId");
                }
            }
        }


        /// <summary>
        /// Gets or Sets CloudRegion
        /// </summary>
        [DataMember(Name = "CloudRegion", EmitDefaultValue = false)]
        public string CloudRegion {
            get {
                return _cloudRegion;
            }
            set {
                if (!string.Equals(_cloudRegion, value, StringComparison.Ordinal)) {
                    _cloudRegion = value;
                    OnPropertyChanged("CloudRegion");
                }
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString() {
            var sb = new StringBuilder();
            // A null property appends nothing, so the line reads e.g. "  DeviceId: " with an empty
            // value.
            sb.Append("class MqttGoogleConfig {\n");
            sb.Append("  ProjectId: ").Append(ProjectId).Append("\n");
            sb.Append("  RegistryId: ").Append(RegistryId).Append("\n");
            sb.Append("  DeviceId: ").Append(DeviceId).Append("\n");
            sb.Append("  CloudRegion: ").Append(CloudRegion).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            // Because of EmitDefaultValue = false, null properties are left out of the JSON
            // entirely. An instance with only ProjectId set gives a one-member object.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            // Anything that is not a MqttGoogleConfig, including null, becomes null here and
            // compares unequal.
            return this.Equals(obj as MqttGoogleConfig);
        }

        /// <summary>
        /// Returns true if MqttGoogleConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttGoogleConfig to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttGoogleConfig other) {
            if (other == null)
                return false;

            // This is reference equality. Two instances holding the same four values are not
            // equal, and a Copy never equals its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // This is an identity hash, matching Equals. It stays the same while properties
            // change, so an instance keeps its place in a hashed collection.
            return base.GetHashCode();;
        }
        /// <summary>
        /// Null is returned as is. Strings, primitives, enums and nullables of them are shared,
        /// since strings are immutable. Any other type is copied by calling a Copy method looked up
        /// at run time, which throws if the type has none.
        /// </summary>
        private T CopyProperty<T>(T other) {
            if (other == null)
                return other;
            Type type = other.GetType();
            var notNullableType = Nullable.GetUnderlyingType(type);
            if (notNullableType != null)
                type = notNullableType;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;
            return (T) ((dynamic) other).Copy();
        }
        public virtual void CopyFrom(MqttGoogleConfig other) {
            // other must not be null. Each assignment goes through the setter, so listeners on
            // this instance get one event per property whose value actually changes.
            this.ProjectId = CopyProperty(other.ProjectId);
            this.RegistryId = CopyProperty(other.RegistryId);
            this.DeviceId = CopyProperty(other.DeviceId);
            this.CloudRegion = CopyProperty(other.CloudRegion);
        }
        public virtual MqttGoogleConfig Copy() {
            // Listeners are not carried over, so the copy starts with none.
            var ret = new MqttGoogleConfig();
            ret.CopyFrom(this);
            return ret;
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName) {
            // Reading the handler once means a listener removed on another thread between the
            // check and the call cannot cause a null dereference.
            var evt = PropertyChanged;
            if (evt != null) {
                evt(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // There are no rules here. It always yields an empty sequence, so validating this
            // model never reports an error.
            yield break;
        }
    }
}
