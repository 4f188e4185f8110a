/*
 * Holds a set of protocol, port, encoding and policy settings as a mutable object, with a nested
 * fluent builder as a second way to create it. A deserializer uses the parameterless constructor
 * and the public setters. Code can instead call Builder(), chain setters and end with Build(),
 * which passes each stored field unchanged to the private constructor. With() seeds a fresh
 * builder from an existing instance so that a changed copy can be built. Equality and hashing fall
 * through to object, so two instances match only when they are the same reference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{ 
    public sealed class OpcUaEndPoint : IEquatable<OpcUaEndPoint>
    {
    public OpcUaProtocolType ProtocolType { get; set; }
    public int? Port { get; set; }
    public bool? IsEnabled { get; set; }
    public string Encoding { get; set; }
    public List<OpcUaEndpointSecurityPolicy> SecurityPolicies { get; set; }
    public List<OpcUaEndpointTokenPolicy> UserTokenPolicies { get; set; }
    public int? SecurityPolicy { get; set; }
    public int? UserTokenType { get; set; }
    /// <summary>
    /// The Obsolete attribute makes direct calls warn at compile time, which steers code to
    /// Builder() while deserializers can still use this constructor.
    /// </summary>
    [System.Obsolete("Use only for deserialization.")]
    public OpcUaEndPoint()
    {
    }
    private OpcUaEndPoint(OpcUaProtocolType ProtocolType, int? Port, bool? IsEnabled, string Encoding, List<OpcUaEndpointSecurityPolicy> SecurityPolicies, List<OpcUaEndpointTokenPolicy> UserTokenPolicies, int? SecurityPolicy, int? UserTokenType)
    {
        this.ProtocolType = ProtocolType;
        this.Port = Port;
        this.IsEnabled = IsEnabled;
        this.Encoding = Encoding;
        this.SecurityPolicies = SecurityPolicies;
        this.UserTokenPolicies = UserTokenPolicies;
        this.SecurityPolicy = SecurityPolicy;
        this.UserTokenType = UserTokenType;
    }
    public static OpcUaEndPointBuilder Builder()
        => new OpcUaEndPointBuilder();

    /// <summary>
    /// For example, e.With().Port(4841).Build() gives a new instance with e's values except Port.
    /// Both instances hold the same SecurityPolicies and UserTokenPolicies list objects, so adding
    /// to one instance's list changes the other's.
    /// </summary>
    public OpcUaEndPointBuilder With()
        => Builder()
            .ProtocolType(ProtocolType)
            .Port(Port)
            .IsEnabled(IsEnabled)
            .Encoding(Encoding)
            .SecurityPolicies(SecurityPolicies)
            .UserTokenPolicies(UserTokenPolicies)
            .SecurityPolicy(SecurityPolicy)
            .UserTokenType(UserTokenType);

    /// <summary>
    /// A setter that is never called leaves its field at the type default, so Build yields null for
    /// that nullable or reference property.
    /// </summary>
    public sealed class OpcUaEndPointBuilder
    {
            OpcUaProtocolType _ProtocolType;
            int? _Port;
            bool? _IsEnabled;
            string _Encoding;
            List<OpcUaEndpointSecurityPolicy> _SecurityPolicies;
            List<OpcUaEndpointTokenPolicy> _UserTokenPolicies;
            int? _SecurityPolicy;
            int? _UserTokenType;
        internal OpcUaEndPointBuilder()
        {
            SetupDefaults();
        }
        void SetupDefaults()
        {
        }
        public OpcUaEndPointBuilder ProtocolType(OpcUaProtocolType value)
        {
            _ProtocolType = value;
            return this;
        }
        public OpcUaEndPointBuilder Port(int? value)
        {
            _Port = value;
            return this;
        }
        public OpcUaEndPointBuilder IsEnabled(bool? value)
        {
            _IsEnabled = value;
            return this;
        }
        public OpcUaEndPointBuilder Encoding(string value)
        {
            _Encoding = value;
            return this;
        }
        public OpcUaEndPointBuilder SecurityPolicies(List<OpcUaEndpointSecurityPolicy> value)
        {
            _SecurityPolicies = value;
            return this;
        }
        public OpcUaEndPointBuilder UserTokenPolicies(List<OpcUaEndpointTokenPolicy> value)
        {
            _UserTokenPolicies = value;
            return this;
        }
        public OpcUaEndPointBuilder SecurityPolicy(int? value)
        {
            _SecurityPolicy = value;
            return this;
        }
        public OpcUaEndPointBuilder UserTokenType(int? value)
        {
            _UserTokenType = value;
            return this;
        }
        public OpcUaEndPoint Build()
        {
            Validate();
            return new OpcUaEndPoint(_ProtocolType ,_Port ,_IsEnabled ,_Encoding ,_SecurityPolicies ,_UserTokenPolicies ,_SecurityPolicy ,_UserTokenType);
        }

        void Validate()
        {
        }
    }
    public override string ToString()
        => this.PropertiesToString();
    /// <summary>
    /// Both Equals overloads defer to object, which compares references, so two instances built
    /// from identical values are not equal.
    /// </summary>
    public override bool Equals(object obj)
    {   
        return base.Equals(obj);
    }
    public bool Equals(OpcUaEndPoint other)
    { 
        return base.Equals(other);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    /// <summary>
    /// Object.Equals returns true for two nulls and false when only one side is null, before it
    /// calls Equals, so == does not throw on null operands.
    /// </summary>
    public static bool operator == (OpcUaEndPoint left, OpcUaEndPoint right) 
    {
        return Object.Equals(left, right);
    }
    public static bool operator != (OpcUaEndPoint left, OpcUaEndPoint right) 
    {
        return !Object.Equals(left, right);
    }
    }
}
