/*
 * Describes a publish format as a name, its text and three nullable flags, where null means the
 * value was not set. It follows the same pattern as the other models here. An obsolete public
 * constructor creates an empty instance. A nested builder's chainable setters feed a private
 * positional constructor through Build(), and With() returns a builder pre-filled from an existing
 * instance. Equality and hashing stay at reference identity.
 */
using Sharpility.Extensions;
using System;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// A publish format defintion
    /// </summary>
    public sealed class MqttPublishFormat : IEquatable<MqttPublishFormat>
    {
        public string Name { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// The flags are independent nullable values. Nothing here stops several instances from all
        /// having IsDefaultPublishFormat set to true.
        /// </summary>
        public bool? IsMultiPoint { get; set; }

        public bool? IsDefaultPublishFormat { get; set; }

        public bool? ShowNameEditor { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttPublishFormat" /> class.
        /// </summary>
        [Obsolete]
        public MqttPublishFormat()
        {
        }

        /// <summary>
        /// Name and Text are both strings, as are three of the other parameters bool?, so the order
        /// in Build's call must match this list exactly or values land in the wrong property
        /// without a compile error.
        /// </summary>
        private MqttPublishFormat(string Name, string Text, bool? IsMultiPoint, bool? IsDefaultPublishFormat, bool? ShowNameEditor)
        {
            this.Name = Name;
            this.Text = Text;
            this.IsMultiPoint = IsMultiPoint;
            this.IsDefaultPublishFormat = IsDefaultPublishFormat;
            this.ShowNameEditor = ShowNameEditor;
        }

        public static MqttPublishFormatBuilder Builder() => new MqttPublishFormatBuilder();

        /// <summary>
        /// Builds a new builder from this instance's current values, so Build on it gives an
        /// independent object that can be edited without touching this one.
        /// </summary>
        public MqttPublishFormatBuilder With() => Builder()
            .Name(Name)
            .Text(Text)
            .IsMultiPoint(IsMultiPoint)
            .IsDefaultPublishFormat(IsDefaultPublishFormat)
            .ShowNameEditor(ShowNameEditor);

        public sealed class MqttPublishFormatBuilder
        {
            private string _Name;
            private string _Text;
            private bool? _IsMultiPoint;
            private bool? _IsDefaultPublishFormat;
            private bool? _ShowNameEditor;

            /// <summary>
            /// Reachable from outside the assembly only through Builder() or With(); SetupDefaults
            /// is empty, so unset fields remain null.
            /// </summary>
            internal MqttPublishFormatBuilder()
            {
                this.SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public MqttPublishFormatBuilder Name(string value)
            {
                this._Name = value;
                return this;
            }

            public MqttPublishFormatBuilder Text(string value)
            {
                this._Text = value;
                return this;
            }

            public MqttPublishFormatBuilder IsMultiPoint(bool? value)
            {
                this._IsMultiPoint = value;
                return this;
            }

            public MqttPublishFormatBuilder IsDefaultPublishFormat(bool? value)
            {
                this._IsDefaultPublishFormat = value;
                return this;
            }

            public MqttPublishFormatBuilder ShowNameEditor(bool? value)
            {
                this._ShowNameEditor = value;
                return this;
            }

            /// <summary>
            /// Validate has no body, so Build accepts every combination, including an empty name or
            /// text.
            /// </summary>
            public MqttPublishFormat Build()
            {
                this.Validate();
                return new MqttPublishFormat(_Name, _Text, _IsMultiPoint, _IsDefaultPublishFormat, _ShowNameEditor);
            }

            private void Validate()
            {
            }
        }

        public override string ToString() => this.PropertiesToString();
        /// <summary>
        /// GetHashCode below is also object's, so hash-based collections treat each instance as a
        /// separate key unless the same reference is reused.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public bool Equals(MqttPublishFormat other) => Equals((object)other);
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(MqttPublishFormat left, MqttPublishFormat right) => Object.Equals(left, right);

        public static bool operator !=(MqttPublishFormat left, MqttPublishFormat right) => !Object.Equals(left, right);
    }
}
