namespace IO.Swagger.config.Models
{
    using Sharpility.Extensions;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents single processor with its info and custom settings
    /// </summary>
    public sealed class Processor : IEquatable<Processor>
    {
        /// <summary>
        /// Gets or Sets ProcessorType
        /// </summary>
        public HistorianPluginType ProcessorType { get; set; }

        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        public bool? IsEnabled { get; set; }

        /// <summary>
        /// Gets or Sets StateProperties
        /// </summary>
        public List<SettingsProperty> StateProperties { get; set; }

        /// <summary>
        /// Gets or Sets ActionProperties
        /// </summary>
        public List<SettingsProperty> ActionProperties { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Processor" /> class.
        /// </summary>
        /// <remarks>
        /// DO NOT USE, intended for automatic serialization use.
        /// </remarks>
        [Obsolete]
        public Processor() 
        {
            // DO nothing, intentionally   
        }

        /// <summary>
        /// Both lists are stored by reference, not copied. The caller's list and this instance's
        /// list are the same object.
        /// </summary>
        private Processor(HistorianPluginType ProcessorType, bool? IsEnabled, List<SettingsProperty> StateProperties, List<SettingsProperty> ActionProperties)
        {
            this.ProcessorType = ProcessorType;
            this.IsEnabled = IsEnabled;
            this.StateProperties = StateProperties;
            this.ActionProperties = ActionProperties;
        }

        /// <summary>
        /// Builder for trivial creation of new instances.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public static ProcessorBuilder Builder()
        {
            return new ProcessorBuilder();
        }

        /// <summary>
        /// Builder initialized by the current instance.
        /// </summary>
        /// <return>
        /// Builder instance with copied properties
        /// </return>
        public ProcessorBuilder With()
        {
            // The copy receives the same two list objects. Adding to or removing from
            // StateProperties or ActionProperties on the copy also changes this instance.
            return Builder()
                .ProcessorType(ProcessorType)
                .IsEnabled(IsEnabled)
                .StateProperties(StateProperties)
                .ActionProperties(ActionProperties);
        }

        /// <summary>
        /// Builder fluent API.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public sealed class ProcessorBuilder
        {
            private HistorianPluginType _ProcessorType;
            private bool? _IsEnabled;
            private List<SettingsProperty> _StateProperties;
            private List<SettingsProperty> _ActionProperties;

            internal ProcessorBuilder()
            {
                // SetupDefaults is empty, so both lists stay null unless they are set. Callers
                // iterating them must check for null.
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public ProcessorBuilder ProcessorType(HistorianPluginType value)
            {
                _ProcessorType = value;
                return this;
            }

            public ProcessorBuilder IsEnabled(bool? value)
            {
                _IsEnabled = value;
                return this;
            }

            public ProcessorBuilder StateProperties(List<SettingsProperty> value)
            {
                _StateProperties = value;
                return this;
            }

            public ProcessorBuilder ActionProperties(List<SettingsProperty> value)
            {
                _ActionProperties = value;
                return this;
            }

            /// <summary>
            /// Returns built instance.
            /// </summary>
            /// <return>
            /// Built instance
            /// </return>
            public Processor Build()
            {
                Validate();
                // Parameter order must match the constructor. The two lists share a type, so
                // swapping state and action lists would compile without error.
                return new Processor(_ProcessorType, _IsEnabled, _StateProperties, _ActionProperties);
            }

            /// <summary>
            /// No validation is done, so null or empty property lists and a null IsEnabled are all
            /// accepted.
            /// </summary>
            private void Validate()
            {
            }
        }

        /// <summary>
        /// Returns a string containing all property values as obtained by their toString()
        /// </summary>
        public override string ToString()
        {
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if given object is equal to self, false otherwise
        /// </summary>
        public override bool Equals(object obj)
        {
            // Reference equality only. Two processors with the same settings compare unequal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if given value is equal to self, false otherwise
        /// </summary>
        public bool Equals(Processor other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Returns hashcode for self
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Determine if left instance is equal to right instance
        /// </summary>
        public static bool operator ==(Processor left, Processor right)
        {
            // Null-safe. Two null processors are considered equal.
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Determines if left instance is not equal to right instance
        /// </summary>
        public static bool operator !=(Processor left, Processor right)
        {
            return !Object.Equals(left, right);
        }
    }
}
