/*
 * Pairs a name with a nullable enabled flag. A deserializer creates it through the parameterless
 * constructor and setters; otherwise the nested builder creates it, and its Build() passes both
 * fields unchanged to the private constructor. With() copies the current pair into a new builder
 * so that a variant can be built, and equality is by reference only.
 */
using System;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{ 
    public sealed class OpcUaEndpointSecurityPolicy : IEquatable<OpcUaEndpointSecurityPolicy>
    {
    public string Name { get; set; }
    public bool? IsEnabled { get; set; }
    [System.Obsolete("Use only for deserialization.")]
    public OpcUaEndpointSecurityPolicy()
    {
    }
    private OpcUaEndpointSecurityPolicy(string Name, bool? IsEnabled)
    {
        this.Name = Name;
        this.IsEnabled = IsEnabled;
    }
    public static OpcUaEndpointSecurityPolicyBuilder Builder()
        => new OpcUaEndpointSecurityPolicyBuilder();

    /// <summary>
    /// For example, p.With().IsEnabled(false).Build() gives a new object that keeps p's Name and
    /// leaves p unchanged.
    /// </summary>
    public OpcUaEndpointSecurityPolicyBuilder With()
        => Builder()
            .Name(Name)
            .IsEnabled(IsEnabled);

    /// <summary>
    /// Unset fields stay null, so Builder().Build() gives an object whose Name and IsEnabled are
    /// both null.
    /// </summary>
    public sealed class OpcUaEndpointSecurityPolicyBuilder
    {
            string _Name;
            bool? _IsEnabled;
        internal OpcUaEndpointSecurityPolicyBuilder()
        {
            SetupDefaults();
        }
        void SetupDefaults()
        {
        }
        public OpcUaEndpointSecurityPolicyBuilder Name(string value)
        {
            _Name = value;
            return this;
        }
        public OpcUaEndpointSecurityPolicyBuilder IsEnabled(bool? value)
        {
            _IsEnabled = value;
            return this;
        }
        public OpcUaEndpointSecurityPolicy Build()
        {
            Validate();
            return new OpcUaEndpointSecurityPolicy(_Name ,_IsEnabled);
        }

        void Validate()
        {
        }
    }
    public override string ToString()
        => this.PropertiesToString();
    /// <summary>
    /// Defers to object equality, so two instances with the same Name and IsEnabled compare unequal
    /// unless they are the same reference.
    /// </summary>
    public override bool Equals(object obj)
    {   
        return base.Equals(obj);
    }
    public bool Equals(OpcUaEndpointSecurityPolicy other)
    { 
        return base.Equals(other);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    public static bool operator == (OpcUaEndpointSecurityPolicy left, OpcUaEndpointSecurityPolicy right) 
    {
        return Object.Equals(left, right);
    }
    public static bool operator != (OpcUaEndpointSecurityPolicy left, OpcUaEndpointSecurityPolicy right) 
    {
        return !Object.Equals(left, right);
    }
    }
}
