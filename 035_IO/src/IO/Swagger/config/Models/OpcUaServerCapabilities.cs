/*
 * Carries server limits as two pairs of a nullable enabled flag and a nullable count, one pair for
 * sessions and one for subscriptions, plus two nullable switches. A deserializer fills instances
 * through the parameterless constructor and setters. Otherwise the nested builder builds them, and
 * its Build() forwards all six fields unchanged to the private constructor. With() seeds a builder
 * from an existing instance, and equality compares references.
 */
using System;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{ 
    public sealed class OpcUaServerCapabilities : IEquatable<OpcUaServerCapabilities>
    {
    /// <summary>
    /// Each flag and its count are independent fields. Nothing here requires a count when the flag
    /// is true or clears the count when it is false, so whoever reads a pair decides how to combine
    /// the two values.
    /// </summary>
    public bool? MaxSessionCountEnabled { get; set; }
    /// <summary>
    /// Counts are nullable ints with no range check, so null, zero and negative values all pass
    /// through Build unchanged.
    /// </summary>
    public int? MaxSessionCount { get; set; }
    public bool? MaxSubscriptionCountEnabled { get; set; }
    public int? MaxSubscriptionCount { get; set; }
    public bool? NotValidateTimeBetweenSystem { get; set; }
    public bool? AllowCreateNodes { get; set; }
    [System.Obsolete("Use only for deserialization.")]
    public OpcUaServerCapabilities()
    {
    }
    private OpcUaServerCapabilities(bool? MaxSessionCountEnabled, int? MaxSessionCount, bool? MaxSubscriptionCountEnabled, int? MaxSubscriptionCount, bool? NotValidateTimeBetweenSystem, bool? AllowCreateNodes)
    {
        this.MaxSessionCountEnabled = MaxSessionCountEnabled;
        this.MaxSessionCount = MaxSessionCount;
        this.MaxSubscriptionCountEnabled = MaxSubscriptionCountEnabled;
        this.MaxSubscriptionCount = MaxSubscriptionCount;
        this.NotValidateTimeBetweenSystem = NotValidateTimeBetweenSystem;
        this.AllowCreateNodes = AllowCreateNodes;
    }
    public static OpcUaServerCapabilitiesBuilder Builder()
        => new OpcUaServerCapabilitiesBuilder();

    /// <summary>
    /// For example, caps.With().MaxSessionCount(50).Build() keeps caps's other five values. The new
    /// instance is not == to caps, even if 50 was already the value.
    /// </summary>
    public OpcUaServerCapabilitiesBuilder With()
        => Builder()
            .MaxSessionCountEnabled(MaxSessionCountEnabled)
            .MaxSessionCount(MaxSessionCount)
            .MaxSubscriptionCountEnabled(MaxSubscriptionCountEnabled)
            .MaxSubscriptionCount(MaxSubscriptionCount)
            .NotValidateTimeBetweenSystem(NotValidateTimeBetweenSystem)
            .AllowCreateNodes(AllowCreateNodes);

    public sealed class OpcUaServerCapabilitiesBuilder
    {
            bool? _MaxSessionCountEnabled;
            int? _MaxSessionCount;
            bool? _MaxSubscriptionCountEnabled;
            int? _MaxSubscriptionCount;
            bool? _NotValidateTimeBetweenSystem;
            bool? _AllowCreateNodes;
        internal OpcUaServerCapabilitiesBuilder()
        {
            SetupDefaults();
        }
        void SetupDefaults()
        {
        }
        public OpcUaServerCapabilitiesBuilder MaxSessionCountEnabled(bool? value)
        {
            _MaxSessionCountEnabled = value;
            return this;
        }
        public OpcUaServerCapabilitiesBuilder MaxSessionCount(int? value)
        {
            _MaxSessionCount = value;
            return this;
        }
        public OpcUaServerCapabilitiesBuilder MaxSubscriptionCountEnabled(bool? value)
        {
            _MaxSubscriptionCountEnabled = value;
            return this;
        }
        public OpcUaServerCapabilitiesBuilder MaxSubscriptionCount(int? value)
        {
            _MaxSubscriptionCount = value;
            return this;
        }
        public OpcUaServerCapabilitiesBuilder NotValidateTimeBetweenSystem(bool? value)
        {
            _NotValidateTimeBetweenSystem = value;
            return this;
        }
        public OpcUaServerCapabilitiesBuilder AllowCreateNodes(bool? value)
        {
            _AllowCreateNodes = value;
            return this;
        }
        /// <summary>
        /// Build can be called more than once; each call yields a new instance from the fields'
        /// current values.
        /// </summary>
        public OpcUaServerCapabilities Build()
        {
            Validate();
            return new OpcUaServerCapabilities(_MaxSessionCountEnabled ,_MaxSessionCount ,_MaxSubscriptionCountEnabled ,_MaxSubscriptionCount ,_NotValidateTimeBetweenSystem ,_AllowCreateNodes);
        }

        void Validate()
        {
        }
    }
    public override string ToString()
        => this.PropertiesToString();
    /// <summary>
    /// Delegates to object, so two capability sets with identical values compare unequal.
    /// </summary>
    public override bool Equals(object obj)
    {   
        return base.Equals(obj);
    }
    public bool Equals(OpcUaServerCapabilities other)
    { 
        return base.Equals(other);
    }
    /// <summary>
    /// The hash code follows object identity, which matches the reference equality above.
    /// </summary>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    public static bool operator == (OpcUaServerCapabilities left, OpcUaServerCapabilities right) 
    {
        return Object.Equals(left, right);
    }
    public static bool operator != (OpcUaServerCapabilities left, OpcUaServerCapabilities right) 
    {
        return !Object.Equals(left, right);
    }
    }
}
