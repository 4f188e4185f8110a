namespace IO.Swagger.config.Models
{
    using Sharpility.Extensions;
    using System;

    /// <summary>
    /// Specifies if the measured value is nominal/analog data or
    /// whether there are only 2 valid states to be declared (1/0
    /// or on/off) and no intermediate states
    /// </summary>
    public sealed class PointDefinition : IEquatable<PointDefinition>
    {
        /// <summary>
        /// Gets or Sets VariableName
        /// </summary>
        public string VariableName { get; set; }

        /// <summary>
        /// Gets or Sets IsTrigger
        /// </summary>
        public bool? IsTrigger { get; set; }

        /// <summary>
        /// Gets or Sets VariableType
        /// </summary>
        public VariableType VariableType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointDefinition" /> class.
        /// </summary>
        /// <remarks>
        /// DO NOT USE, intended for automatic serialization use.
        /// </remarks>
        [Obsolete]
        public PointDefinition() 
        {
            // DO nothing, intentionally   
        }

        /// <summary>
        /// The constructor is private, so outside code can only create instances through the
        /// builder or the obsolete parameterless constructor.
        /// </summary>
        private PointDefinition(string VariableName, bool? IsTrigger, VariableType VariableType)
        {
            this.VariableName = VariableName;
            this.IsTrigger = IsTrigger;
            this.VariableType = VariableType;
        }

        /// <summary>
        /// Builder for trivial creation of new instances.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public static PointDefinitionBuilder Builder()
        {
            return new PointDefinitionBuilder();
        }

        /// <summary>
        /// Builder initialized by the current instance.
        /// </summary>
        /// <return>
        /// Builder instance with copied properties
        /// </return>
        public PointDefinitionBuilder With()
        {
            // Each property must be chained here. A field missing from this chain is lost when the
            // instance is copied through With().
            return Builder()
                .VariableName(VariableName)
                .IsTrigger(IsTrigger)
                .VariableType(VariableType);
        }

        /// <summary>
        /// Builder fluent API.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public sealed class PointDefinitionBuilder
        {
            private string _VariableName;
            private bool? _IsTrigger;
            private VariableType _VariableType;

            internal PointDefinitionBuilder()
            {
                // No defaults are set. VariableType, being a value type, starts at its default
                // enum value, and IsTrigger starts null.
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public PointDefinitionBuilder VariableName(string value)
            {
                _VariableName = value;
                return this;
            }

            public PointDefinitionBuilder IsTrigger(bool? value)
            {
                _IsTrigger = value;
                return this;
            }

            public PointDefinitionBuilder VariableType(VariableType value)
            {
                _VariableType = value;
                return this;
            }

            /// <summary>
            /// Returns built instance.
            /// </summary>
            /// <return>
            /// Built instance
            /// </return>
            public PointDefinition Build()
            {
                Validate();
                // Build applies no checks, so a definition with a null VariableName is accepted.
                return new PointDefinition(_VariableName, _IsTrigger, _VariableType);
            }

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
            // Reference equality. Identical definitions built separately are not equal and give
            // different hash codes.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if given value is equal to self, false otherwise
        /// </summary>
        public bool Equals(PointDefinition other)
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
        public static bool operator ==(PointDefinition left, PointDefinition right)
        {
            // Null-safe through Object.Equals. Both sides null gives true.
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Determines if left instance is not equal to right instance
        /// </summary>
        public static bool operator !=(PointDefinition left, PointDefinition right)
        {
            return !Object.Equals(left, right);
        }
    }
}
