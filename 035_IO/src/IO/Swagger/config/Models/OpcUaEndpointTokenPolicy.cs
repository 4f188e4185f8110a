/*
 * Stores a name and a nullable enabled flag. Its fields match the security-policy model, but it is
 * a distinct type, so the two cannot be mixed in each other's typed lists. Instances come either
 * from deserialization through the parameterless constructor or from the nested builder, whose
 * Build() copies its two fields into the private constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{ 
    public sealed class OpcUaEndpointTokenPolicy : IEquatable<OpcUaEndpointTokenPolicy>
    {
    public string Name { get; set; }
    public bool? IsEnabled { get; set; }
    [System.Obsolete("Use only for deserialization.")]
    public OpcUaEndpointTokenPolicy()
    {
    }
    private OpcUaEndpointTokenPolicy(string Name, bool? IsEnabled)
    {
        this.Name = Name;
        this.IsEnabled = IsEnabled;
    }
    public static OpcUaEndpointTokenPolicyBuilder Builder()
        => new OpcUaEndpointTokenPolicyBuilder();

    /// <summary>
    /// Builds on the current values; for example, t.With().Name("x").Build() yields a new object
    /// that keeps t's IsEnabled.
    /// </summary>
    public OpcUaEndpointTokenPolicyBuilder With()
        => Builder()
            .Name(Name)
            .IsEnabled(IsEnabled);

    public sealed class OpcUaEndpointTokenPolicyBuilder
    {
            string _Name;
            bool? _IsEnabled;
        internal OpcUaEndpointTokenPolicyBuilder()
        {
            SetupDefaults();
        }
        void SetupDefaults()
        {
        }
        public OpcUaEndpointTokenPolicyBuilder Name(string value)
        {
            _Name = value;
            return this;
        }
        public OpcUaEndpointTokenPolicyBuilder IsEnabled(bool? value)
        {
            _IsEnabled = value;
            return this;
        }
        /// <summary>
        /// Each call creates a separate instance from the fields as they stand, so one builder can
        /// produce several objects.
        /// </summary>
        public OpcUaEndpointTokenPolicy Build()
        {
            Validate();
            return new OpcUaEndpointTokenPolicy(_Name ,_IsEnabled);
        }

        void Validate()
        {
        }
    }
    public override string ToString()
        => this.PropertiesToString();
    public override bool Equals(object obj)
    {   
        return base.Equals(obj);
    }
    public bool Equals(OpcUaEndpointTokenPolicy other)
    { 
        return base.Equals(other);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    /// <summary>
    /// Object.Equals handles null operands first and then falls back to reference comparison
    /// through the Equals override.
    /// </summary>
    public static bool operator == (OpcUaEndpointTokenPolicy left, OpcUaEndpointTokenPolicy right) 
    {
        return Object.Equals(left, right);
    }
    public static bool operator != (OpcUaEndpointTokenPolicy left, OpcUaEndpointTokenPolicy right) 
    {
        return !Object.Equals(left, right);
    }
    }
}
