/*
 * Stores five string settings whose names refer to parsing; no parsing or format checking happens
 * in this code. A MqttParserConfigBuilder collects values through chainable setters, and Build()
 * hands them in order to the private constructor. With() starts a builder preloaded from an
 * existing instance, so an altered copy can be made without changing the source. Equality, hashing
 * and the == and != operators all resolve to reference identity. ToString defers to Sharpility's
 * PropertiesToString extension method.
 */
using Sharpility.Extensions;
using System;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// ParserConfiguration
    /// </summary>
    public sealed class MqttParserConfig : IEquatable<MqttParserConfig>
    {
        /// <summary>
        /// Any string is accepted here, including null or empty; nothing in this class reads or
        /// interprets the text.
        /// </summary>
        public string HttpHeaders { get; set; }

        public string MessageHeaderFormat { get; set; }

        public string MessagePointFormat { get; set; }

        public string MessagePointSeparator { get; set; }

        public string MessageTrailerFormat { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttParserConfig" /> class.
        /// </summary>
        [Obsolete]
        public MqttParserConfig()
        {
        }

        /// <summary>
        /// All five parameters are strings, so a call that passes them in another order still
        /// compiles. Build's argument list and this signature must list them in the same sequence.
        /// </summary>
        private MqttParserConfig(string HttpHeaders, string MessageHeaderFormat, string MessagePointFormat, string MessagePointSeparator, string MessageTrailerFormat)
        {
            this.HttpHeaders = HttpHeaders;
            this.MessageHeaderFormat = MessageHeaderFormat;
            this.MessagePointFormat = MessagePointFormat;
            this.MessagePointSeparator = MessagePointSeparator;
            this.MessageTrailerFormat = MessageTrailerFormat;
        }

        public static MqttParserConfigBuilder Builder() => new MqttParserConfigBuilder();

        /// <summary>
        /// Editing the returned builder, or the object it builds, leaves this instance as it was,
        /// because only string references are copied across.
        /// </summary>
        public MqttParserConfigBuilder With() => Builder()
            .HttpHeaders(HttpHeaders)
            .MessageHeaderFormat(MessageHeaderFormat)
            .MessagePointFormat(MessagePointFormat)
            .MessagePointSeparator(MessagePointSeparator)
            .MessageTrailerFormat(MessageTrailerFormat);

        public sealed class MqttParserConfigBuilder
        {
            private string _HttpHeaders;
            private string _MessageHeaderFormat;
            private string _MessagePointFormat;
            private string _MessagePointSeparator;
            private string _MessageTrailerFormat;

            internal MqttParserConfigBuilder()
            {
                this.SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            /// <summary>
            /// Each setter overwrites its stored value, so the last call wins, and returns the same
            /// builder so calls can be chained.
            /// </summary>
            public MqttParserConfigBuilder HttpHeaders(string value)
            {
                this._HttpHeaders = value;
                return this;
            }

            public MqttParserConfigBuilder MessageHeaderFormat(string value)
            {
                this._MessageHeaderFormat = value;
                return this;
            }

            public MqttParserConfigBuilder MessagePointFormat(string value)
            {
                this._MessagePointFormat = value;
                return this;
            }

            public MqttParserConfigBuilder MessagePointSeparator(string value)
            {
                this._MessagePointSeparator = value;
                return this;
            }

            public MqttParserConfigBuilder MessageTrailerFormat(string value)
            {
                this._MessageTrailerFormat = value;
                return this;
            }

            /// <summary>
            /// Build does not reset the builder; two calls produce two distinct objects that
            /// compare unequal even though their contents match.
            /// </summary>
            public MqttParserConfig Build()
            {
                this.Validate();
                return new MqttParserConfig(_HttpHeaders, _MessageHeaderFormat, _MessagePointFormat, _MessagePointSeparator, _MessageTrailerFormat);
            }

            private void Validate()
            {
            }
        }

        public override string ToString() => this.PropertiesToString();
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// The cast sends the call to the Equals(object) override above, so a null argument gives
        /// false.
        /// </summary>
        public bool Equals(MqttParserConfig other) => Equals((object)other);
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Object.Equals returns true for two nulls and false when only one side is null. Otherwise
        /// it calls Equals above, which compares references.
        /// </summary>
        public static bool operator ==(MqttParserConfig left, MqttParserConfig right) => Object.Equals(left, right);

        public static bool operator !=(MqttParserConfig left, MqttParserConfig right) => !Object.Equals(left, right);
    }
}
