namespace IO.Swagger.config.Models
{
    using Sharpility.Extensions;
    using System;

    /// <summary>
    /// Connection between sensor, variable and its type
    /// </summary>
    public sealed class PointBinding : IEquatable<PointBinding>
    {
        /// <summary>
        /// Gets or Sets Definition
        /// </summary>
        public PointDefinition Definition { get; set; }

        /// <summary>
        /// Gets or Sets StringValue
        /// </summary>
        public string StringValue { get; set; }

        /// <summary>
        /// Gets or Sets VariableName
        /// </summary>
        public string VariableName { get; set; }

        /// <summary>
        /// Gets or Sets IsRegex
        /// </summary>
        public bool? IsRegex { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointBinding" /> class.
        /// </summary>
        /// <remarks>
        /// DO NOT USE, intended for automatic serialization use.
        /// </remarks>
        [Obsolete]
        public PointBinding() 
        {
            // DO nothing, intentionally   
        }

        private PointBinding(PointDefinition Definition, string StringValue, string VariableName, bool? IsRegex)
        {
            // Stores the Definition reference as passed. A later change to that PointDefinition
            // object is seen through this binding too.
            this.Definition = Definition;
            this.StringValue = StringValue;
            this.VariableName = VariableName;
            this.IsRegex = IsRegex;
        }

        /// <summary>
        /// Builder for trivial creation of new instances.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public static PointBindingBuilder Builder()
        {
            return new PointBindingBuilder();
        }

        /// <summary>
        /// Builder initialized by the current instance.
        /// </summary>
        /// <return>
        /// Builder instance with copied properties
        /// </return>
        public PointBindingBuilder With()
        {
            // The copy shares the same Definition object, not a new one. Changing the definition
            // through either instance affects both.
            return Builder()
                .Definition(Definition)
                .StringValue(StringValue)
                .VariableName(VariableName)
                .IsRegex(IsRegex);
        }

        /// <summary>
        /// Builder fluent API.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public sealed class PointBindingBuilder
        {
            private PointDefinition _Definition;
            private string _StringValue;
            private string _VariableName;
            private bool? _IsRegex;

            internal PointBindingBuilder()
            {
                // SetupDefaults is empty, so IsRegex starts null rather than false. Readers must
                // handle the null case.
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public PointBindingBuilder Definition(PointDefinition value)
            {
                _Definition = value;
                return this;
            }

            public PointBindingBuilder StringValue(string value)
            {
                _StringValue = value;
                return this;
            }

            public PointBindingBuilder VariableName(string value)
            {
                _VariableName = value;
                return this;
            }

            public PointBindingBuilder IsRegex(bool? value)
            {
                _IsRegex = value;
                return this;
            }

            /// <summary>
            /// Returns built instance.
            /// </summary>
            /// <return>
            /// Built instance
            /// </return>
            public PointBinding Build()
            {
                Validate();
                // Argument order must follow the constructor. StringValue and VariableName are
                // both strings, so a swap would not be caught by the compiler.
                return new PointBinding(_Definition, _StringValue, _VariableName, _IsRegex);
            }

            /// <summary>
            /// Nothing is checked, so a binding can be built with a null Definition or null names.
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
            // Reference equality only. Two bindings with the same values compare unequal, so list
            // lookups by value will not find them.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if given value is equal to self, false otherwise
        /// </summary>
        public bool Equals(PointBinding other)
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
        public static bool operator ==(PointBinding left, PointBinding right)
        {
            // Null-safe. Comparing two null bindings gives true.
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Determines if left instance is not equal to right instance
        /// </summary>
        public static bool operator !=(PointBinding left, PointBinding right)
        {
            return !Object.Equals(left, right);
        }
    }
}
