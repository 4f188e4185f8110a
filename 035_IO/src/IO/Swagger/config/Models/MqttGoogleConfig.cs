using System;
using System.Diagnostics.CodeAnalysis;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// Holds the four identifiers of a Google Cloud IoT device for one connection. It uses the same
    /// builder, copy and reference-equality pattern as MqttConnectionConfig, and all four strings
    /// may be null.
    /// </summary>
    public sealed class MqttGoogleConfig : IEquatable<MqttGoogleConfig>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="MqttGoogleConfig" /> class.
        /// </summary>
        [Obsolete]
        public MqttGoogleConfig()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MqttGoogleConfig" /> class.
        /// </summary>
        private MqttGoogleConfig(string ProjectId, string RegistryId, string DeviceId, string CloudRegion)
        {
            this.ProjectId = ProjectId;
            this.RegistryId = RegistryId;
            this.DeviceId = DeviceId;
            this.CloudRegion = CloudRegion;
        }

        /// <summary>
        ///     Gets the ProjectId
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        ///     Gets the RegistryId
        /// </summary>
        public string RegistryId { get; set; }

        /// <summary>
        ///     Gets the DeviceId
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        ///     Gets the CloudRegion
        /// </summary>
        public string CloudRegion { get; set; }

        public static MqttGoogleConfigBuilder Builder()
        {
            return new MqttGoogleConfigBuilder();
        }

        /// <summary>
        /// Returns a builder pre-filled with all four identifiers, so one of them can be changed
        /// without retyping the others. Strings are immutable, so the copy cannot share mutable
        /// state with this instance.
        /// </summary>
        public MqttGoogleConfigBuilder With()
        {
            return Builder().ProjectId(ProjectId)
                .RegistryId(RegistryId)
                .DeviceId(DeviceId)
                .CloudRegion(CloudRegion);
        }

        /// <summary>
        ///     Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            return this.PropertiesToString();
        }

        /// <summary>
        ///     Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Delegates to object.Equals, so two instances holding the same four identifiers
            // compare unequal unless they are the same reference.
            return base.Equals(obj);
        }

        /// <summary>
        ///     Returns true if MqttGoogleConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttGoogleConfig to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(MqttGoogleConfig other)
        {
            return base.Equals(other);
        }

        /// <summary>
        ///     Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Reference-based hash, consistent with reference Equals.
            return base.GetHashCode();
        }

        /// <summary>
        ///     Checks if instances are equal
        /// </summary>
        /// <param name="left">The left instance</param>
        /// <param name="right">The right instance</param>
        [SuppressMessage("Microsoft.Usage", "CA2231: Overload operator equals for non-primitive struct types.")]
        public static bool operator ==(MqttGoogleConfig left, MqttGoogleConfig right)
        {
            // This is true for two nulls and false when one side is null. Otherwise it uses
            // reference Equals, so equal identifier values alone do not make == true.
            return object.Equals(left, right);
        }

        /// <summary>
        ///     Checks if instances are not equal
        /// </summary>
        /// <param name="left">The left instance</param>
        /// <param name="right">The right instance</param>
        public static bool operator !=(MqttGoogleConfig left, MqttGoogleConfig right)
        {
            return !object.Equals(left, right);
        }

        /// <summary>
        ///     Builder for the <see cref="MqttGoogleConfig" /> instances
        /// </summary>
        public sealed class MqttGoogleConfigBuilder
        {
            private string _ProjectId;
            private string _RegistryId;
            private string _DeviceId;
            private string _CloudRegion;

            internal MqttGoogleConfigBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            /// <summary>
            ///     Sets the ProjectId and returns the current instance of the <see cref="MqttGoogleConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttGoogleConfigBuilder ProjectId(string value)
            {
                _ProjectId = value;
                return this;
            }

            /// <summary>
            ///     Sets the RegistryId and returns the current instance of the <see cref="MqttGoogleConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttGoogleConfigBuilder RegistryId(string value)
            {
                _RegistryId = value;
                return this;
            }

            /// <summary>
            ///     Sets the DeviceId and returns the current instance of the <see cref="MqttGoogleConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttGoogleConfigBuilder DeviceId(string value)
            {
                _DeviceId = value;
                return this;
            }

            /// <summary>
            ///     Sets the CloudRegion and returns the current instance of the <see cref="MqttGoogleConfigBuilder" />
            /// </summary>
            /// <returns>Current builder instance</returns>
            public MqttGoogleConfigBuilder CloudRegion(string value)
            {
                _CloudRegion = value;
                return this;
            }

            /// <summary>
            ///     Builds a new <see cref="MqttGoogleConfig" /> instance using the provided values in the builder
            /// </summary>
            public MqttGoogleConfig Build()
            {
                Validate();
                // All four arguments are strings, so the compiler cannot catch a swapped pair.
                // They must stay in the constructor's order.
                return new MqttGoogleConfig(_ProjectId, _RegistryId, _DeviceId, _CloudRegion);
            }

            private void Validate()
            {
            }
        }
    }
}
