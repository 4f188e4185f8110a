namespace IO.Swagger.config.Models
{
    using Sharpility.Extensions;
    using System;

    /// <summary>
    /// Describes one feature, the module it belongs to, whether it may be edited remotely, and the
    /// reason it was excluded. It follows the same builder and equality pattern as the other
    /// models.
    /// </summary>
    public sealed class RemoteFeature : IEquatable<RemoteFeature>
    {
        /// <summary>
        /// Gets or Sets FeatureName
        /// </summary>
        public string FeatureName { get; set; }

        /// <summary>
        /// Gets or Sets ModuleName
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Gets or Sets CanEdit
        /// </summary>
        public bool? CanEdit { get; set; }

        /// <summary>
        /// Gets or Sets ReasonExcluded
        /// </summary>
        public string ReasonExcluded { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteFeature" /> class.
        /// </summary>
        /// <remarks>
        /// DO NOT USE, intended for automatic serialization use.
        /// </remarks>
        [Obsolete]
        public RemoteFeature() 
        {
            // DO nothing, intentionally   
        }

        /// <summary>
        /// Stored as given. CanEdit may be null, which is neither true nor false.
        /// </summary>
        private RemoteFeature(string FeatureName, string ModuleName, bool? CanEdit, string ReasonExcluded)
        {
            this.FeatureName = FeatureName;
            this.ModuleName = ModuleName;
            this.CanEdit = CanEdit;
            this.ReasonExcluded = ReasonExcluded;
        }

        /// <summary>
        /// Builder for trivial creation of new instances.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public static RemoteFeatureBuilder Builder()
        {
            return new RemoteFeatureBuilder();
        }

        /// <summary>
        /// Builder initialized by the current instance.
        /// </summary>
        /// <return>
        /// Builder instance with copied properties
        /// </return>
        public RemoteFeatureBuilder With()
        {
            // Chains all four properties. A new property must be added here to survive a copy.
            return Builder()
                .FeatureName(FeatureName)
                .ModuleName(ModuleName)
                .CanEdit(CanEdit)
                .ReasonExcluded(ReasonExcluded);
        }

        /// <summary>
        /// Builder fluent API.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public sealed class RemoteFeatureBuilder
        {
            private string _FeatureName;
            private string _ModuleName;
            private bool? _CanEdit;
            private string _ReasonExcluded;

            internal RemoteFeatureBuilder()
            {
                // Every field starts null, including CanEdit.
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public RemoteFeatureBuilder FeatureName(string value)
            {
                _FeatureName = value;
                return this;
            }

            public RemoteFeatureBuilder ModuleName(string value)
            {
                _ModuleName = value;
                return this;
            }

            public RemoteFeatureBuilder CanEdit(bool? value)
            {
                _CanEdit = value;
                return this;
            }

            public RemoteFeatureBuilder ReasonExcluded(string value)
            {
                _ReasonExcluded = value;
                return this;
            }

            /// <summary>
            /// Returns built instance.
            /// </summary>
            /// <return>
            /// Built instance
            /// </return>
            public RemoteFeature Build()
            {
                Validate();
                // FeatureName, ModuleName and ReasonExcluded are all strings, so the order must
                // follow the constructor exactly.
                return new RemoteFeature(_FeatureName, _ModuleName, _CanEdit, _ReasonExcluded);
            }

            /// <summary>
            /// Nothing is checked. CanEdit true can be combined with a ReasonExcluded value.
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
            // Reference equality only, so features with the same name and module are not equal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if given value is equal to self, false otherwise
        /// </summary>
        public bool Equals(RemoteFeature other)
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
        public static bool operator ==(RemoteFeature left, RemoteFeature right)
        {
            // Null-safe. Two nulls are equal.
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Determines if left instance is not equal to right instance
        /// </summary>
        public static bool operator !=(RemoteFeature left, RemoteFeature right)
        {
            return !Object.Equals(left, right);
        }
    }
}
