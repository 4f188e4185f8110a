/*
 * Holds name-processing options for an MQTT server configuration as nullable values, where null
 * means the option was never given. An instance comes from the obsolete parameterless constructor
 * with every value null, or from a MqttNameProcessingBuilder. Builder() gives an empty builder and
 * With() gives one pre-filled from an instance. Build() passes the builder's fields in order to
 * the private constructor. Equality and hashing fall through to object, so two instances match
 * only when they are the same reference.
 */
using Sharpility.Extensions;
using System;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// Settings for name processing
    /// </summary>
    public sealed class MqttNameProcessing : IEquatable<MqttNameProcessing>
    {
        /// <summary>
        /// Every property has a public setter, so an instance can still change after Build; null
        /// stands for an unset option.
        /// </summary>
        public bool? UsePrefixDomain { get; set; }

        public string PrefixDomain { get; set; }

        public bool? ConvertSlashToDot { get; set; }

        public bool? AutoCreateHierarchy { get; set; }

        public bool? IsServer { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttNameProcessing" /> class.
        /// </summary>
        [Obsolete]
        public MqttNameProcessing()
        {
        }

        /// <summary>
        /// The parameter names match the properties, so the this. prefix is what sends each value
        /// to the property instead of back to the parameter.
        /// </summary>
        private MqttNameProcessing(bool? UsePrefixDomain, string PrefixDomain, bool? ConvertSlashToDot, bool? AutoCreateHierarchy, bool? IsServer)
        {
            this.UsePrefixDomain = UsePrefixDomain;
            this.PrefixDomain = PrefixDomain;
            this.ConvertSlashToDot = ConvertSlashToDot;
            this.AutoCreateHierarchy = AutoCreateHierarchy;
            this.IsServer = IsServer;
        }

        public static MqttNameProcessingBuilder Builder() => new MqttNameProcessingBuilder();

        /// <summary>
        /// Copies the five current values into a fresh builder and leaves this instance unchanged;
        /// a later Build yields a separate object.
        /// </summary>
        public MqttNameProcessingBuilder With() => Builder()
            .UsePrefixDomain(UsePrefixDomain)
            .PrefixDomain(PrefixDomain)
            .ConvertSlashToDot(ConvertSlashToDot)
            .AutoCreateHierarchy(AutoCreateHierarchy)
            .IsServer(IsServer);

        public sealed class MqttNameProcessingBuilder
        {
            private bool? _UsePrefixDomain;
            private string _PrefixDomain;
            private bool? _ConvertSlashToDot;
            private bool? _AutoCreateHierarchy;
            private bool? _IsServer;

            /// <summary>
            /// Internal, so code outside this assembly gets a builder only through Builder() or
            /// With(). SetupDefaults has no body, so every field starts null.
            /// </summary>
            internal MqttNameProcessingBuilder()
            {
                this.SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public MqttNameProcessingBuilder UsePrefixDomain(bool? value)
            {
                this._UsePrefixDomain = value;
                return this;
            }

            public MqttNameProcessingBuilder PrefixDomain(string value)
            {
                this._PrefixDomain = value;
                return this;
            }

            public MqttNameProcessingBuilder ConvertSlashToDot(bool? value)
            {
                this._ConvertSlashToDot = value;
                return this;
            }

            public MqttNameProcessingBuilder AutoCreateHierarchy(bool? value)
            {
                this._AutoCreateHierarchy = value;
                return this;
            }

            public MqttNameProcessingBuilder IsServer(bool? value)
            {
                this._IsServer = value;
                return this;
            }

            /// <summary>
            /// Validate has no body, so Build accepts any mix of values, including all nulls. It
            /// can be called again to produce more independent instances from the same fields.
            /// </summary>
            public MqttNameProcessing Build()
            {
                this.Validate();
                return new MqttNameProcessing(_UsePrefixDomain, _PrefixDomain, _ConvertSlashToDot, _AutoCreateHierarchy, _IsServer);
            }

            private void Validate()
            {
            }
        }

        public override string ToString() => this.PropertiesToString();
        /// <summary>
        /// The base is object, so this is reference equality: x.With().Build() has the same values
        /// as x but is not equal to x.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public bool Equals(MqttNameProcessing other) => Equals((object)other);
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(MqttNameProcessing left, MqttNameProcessing right) => Object.Equals(left, right);

        public static bool operator !=(MqttNameProcessing left, MqttNameProcessing right) => !Object.Equals(left, right);
    }
}
