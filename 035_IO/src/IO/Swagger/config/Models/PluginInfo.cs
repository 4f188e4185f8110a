namespace IO.Swagger.config.Models
{
    using Sharpility.Extensions;
    using System;

    /// <summary>
    /// Groups name and all required data about plugin.
    /// </summary>
    public sealed class PluginInfo : IEquatable<PluginInfo>
    {
        /// <summary>
        /// Gets or Sets PluginName
        /// </summary>
        public string PluginName { get; set; }

        /// <summary>
        /// Gets or Sets DllName
        /// </summary>
        public string DllName { get; set; }

        /// <summary>
        /// Gets or Sets ModuleName
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Gets or Sets ExtensionName
        /// </summary>
        public string ExtensionName { get; set; }

        /// <summary>
        /// Gets or Sets ExtensionLabel
        /// </summary>
        public string ExtensionLabel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginInfo" /> class.
        /// </summary>
        /// <remarks>
        /// DO NOT USE, intended for automatic serialization use.
        /// </remarks>
        [Obsolete]
        public PluginInfo() 
        {
            // DO nothing, intentionally   
        }

        /// <summary>
        /// Only the builder reaches this constructor. Build() always passes every field, so a field
        /// left unset on the builder arrives here as null.
        /// </summary>
        private PluginInfo(string PluginName, string DllName, string ModuleName, string ExtensionName, string ExtensionLabel)
        {
            // Values are stored as given. No null or empty check happens here or in Validate(), so
            // any field may be null after Build().
            this.PluginName = PluginName;
            this.DllName = DllName;
            this.ModuleName = ModuleName;
            this.ExtensionName = ExtensionName;
            this.ExtensionLabel = ExtensionLabel;
        }

        /// <summary>
        /// Builder for trivial creation of new instances.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public static PluginInfoBuilder Builder()
        {
            return new PluginInfoBuilder();
        }

        /// <summary>
        /// Builder initialized by the current instance.
        /// </summary>
        /// <return>
        /// Builder instance with copied properties
        /// </return>
        public PluginInfoBuilder With()
        {
            // Copies every property into a fresh builder so one field can be changed without
            // touching this instance. A property added to the class must also be chained here, or
            // copies will silently drop it.
            return Builder()
                .PluginName(PluginName)
                .DllName(DllName)
                .ModuleName(ModuleName)
                .ExtensionName(ExtensionName)
                .ExtensionLabel(ExtensionLabel);
        }

        /// <summary>
        /// Builder fluent API.
        /// </summary>
        /// <return>
        /// Builder instance
        /// </return>
        public sealed class PluginInfoBuilder
        {
            private string _PluginName;
            private string _DllName;
            private string _ModuleName;
            private string _ExtensionName;
            private string _ExtensionLabel;

            /// <summary>
            /// Internal, so code outside this assembly must start from Builder() or With().
            /// </summary>
            internal PluginInfoBuilder()
            {
                // SetupDefaults is empty, so every field starts null. Build() on an untouched
                // builder gives an instance with all properties null.
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public PluginInfoBuilder PluginName(string value)
            {
                _PluginName = value;
                return this;
            }

            public PluginInfoBuilder DllName(string value)
            {
                _DllName = value;
                return this;
            }

            public PluginInfoBuilder ModuleName(string value)
            {
                _ModuleName = value;
                return this;
            }

            public PluginInfoBuilder ExtensionName(string value)
            {
                _ExtensionName = value;
                return this;
            }

            public PluginInfoBuilder ExtensionLabel(string value)
            {
                _ExtensionLabel = value;
                return this;
            }

            /// <summary>
            /// Returns built instance.
            /// </summary>
            /// <return>
            /// Built instance
            /// </return>
            public PluginInfo Build()
            {
                // Validate is empty, so Build() never rejects input and never throws for null or
                // empty values.
                Validate();
                // Arguments go in by position and are all strings. Swapping two would still
                // compile, so this order must match the constructor signature exactly.
                return new PluginInfo(_PluginName, _DllName, _ModuleName, _ExtensionName, _ExtensionLabel);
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
            // The text form is produced by the Sharpility extension from the public properties.
            // Null properties show up in it rather than causing a failure.
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if given object is equal to self, false otherwise
        /// </summary>
        public override bool Equals(object obj)
        {
            // Falls back to reference equality. Two instances with identical property values are
            // not equal unless they are the same object.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if given value is equal to self, false otherwise
        /// </summary>
        public bool Equals(PluginInfo other)
        {
            // Routes through the object overload, so the typed comparison has the same reference
            // semantics. A null argument gives false.
            return this.Equals((object)other);
        }

        /// <summary>
        /// Returns hashcode for self
        /// </summary>
        public override int GetHashCode()
        {
            // Reference-based hash that stays consistent with Equals above. Instances with equal
            // values will usually land in different hash buckets.
            return base.GetHashCode();
        }

        /// <summary>
        /// Determine if left instance is equal to right instance
        /// </summary>
        public static bool operator ==(PluginInfo left, PluginInfo right)
        {
            // Object.Equals handles null on either side, so comparing with null never throws. Two
            // nulls compare equal.
            return Object.Equals(left, right);
        }

        /// <summary>
        /// Determines if left instance is not equal to right instance
        /// </summary>
        public static bool operator !=(PluginInfo left, PluginInfo right)
        {
            return !Object.Equals(left, right);
        }
    }
}
