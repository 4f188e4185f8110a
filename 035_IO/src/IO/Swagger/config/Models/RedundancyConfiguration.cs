namespace IO.Swagger.config.Models
{
    using Sharpility.Extensions;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Redundancy configuration. Is it enabled and list pairs.
    /// </summary>
    public sealed class RedundancyConfiguration : IEquatable<RedundancyConfiguration>
    {
        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        public bool? Enabled { get; set; }

        /// <summary>
        /// Gets or Sets RedundancyPairs
        /// </summary>
        public List<RedundancyPair> RedundancyPairs { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RedundancyConfiguration" /> class.
        /// </summary>
        /// <remarks>
        /// DO NOT USE, intended for automatic serialization use.
        /// </remarks>
        [Obsolete]
        public RedundancyConfiguration() 
        {
            // DO nothing, intentionally   
        }

        /// <summary>
        /// The pair list is kept by reference. A later change to it is visible through this
        /// configuration.
        /// </summary>
        private RedundancyConfiguration(bool? Enabled, List<RedundancyPair> RedundancyPairs)
        {
            this.Enabled = Enabled;
            this.RedundancyPairs = RedundancyPairs;
        }

        /// <summary>
        /// Builder for trivial creation of new instances.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public static RedundancyConfigurationBuilder Builder()
        {
            return new RedundancyConfigurationBuilder();
        }

        /// <summary>
        /// Builder initialized by the current instance.
        /// </summary>
        /// <return>
        /// Builder instance with copied properties
        /// </return>
        public RedundancyConfigurationBuilder With()
        {
            // With() passes the same RedundancyPairs list to the copy. Editing the list on one
            // configuration edits it on both.
            return Builder()
                .Enabled(Enabled)
                .RedundancyPairs(RedundancyPairs);
        }

        /// <summary>
        /// Builder fluent API.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public sealed class RedundancyConfigurationBuilder
        {
            private bool? _Enabled;
            private List<RedundancyPair> _RedundancyPairs;

            internal RedundancyConfigurationBuilder()
            {
                // Enabled starts null and RedundancyPairs starts null, not empty, when they are
                // not set.
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public RedundancyConfigurationBuilder Enabled(bool? value)
            {
                _Enabled = value;
                return this;
            }

            public RedundancyConfigurationBuilder RedundancyPairs(List<RedundancyPair> value)
            {
                _RedundancyPairs = value;
                return this;
            }

            /// <summary>
            /// Returns built instance.
            /// </summary>
            /// <return>
            /// Built instance
            /// </return>
            public RedundancyConfiguration Build()
            {
                Validate();
                // Nothing is checked. The list may be null, empty or hold duplicate pairs.
                return new RedundancyConfiguration(_Enabled, _RedundancyPairs);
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
            // Reference equality. Configurations are not compared by their pairs.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if given value is equal to self, false otherwise
        /// </summary>
        public bool Equals(RedundancyConfiguration other)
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
        public static bool operator ==(RedundancyConfiguration left, RedundancyConfiguration right)
        {
            // Null-safe. Two null configurations are equal.
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Determines if left instance is not equal to right instance
        /// </summary>
        public static bool operator !=(RedundancyConfiguration left, RedundancyConfiguration right)
        {
            return !Object.Equals(left, right);
        }
    }
}
