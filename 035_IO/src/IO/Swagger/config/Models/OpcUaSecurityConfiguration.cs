/*
 * Groups a certificate subject name, three wrapped certificate stores and a nullable integer of
 * validation options into one mutable object. A deserializer fills it through the parameterless
 * constructor and setters. Code can instead chain the nested builder's setters and call Build(),
 * which hands the five fields unchanged to the private constructor. With() preloads a builder from
 * an existing configuration, and equality and hashing are by reference.
 */
using System;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{ 
    public sealed class OpcUaSecurityConfiguration : IEquatable<OpcUaSecurityConfiguration>
    {
    public string CertificateSubjectName { get; set; }
    /// <summary>
    /// The three store properties share one type, so swapping TrustedPeerCertificates and
    /// TrustedIssuerCertificates compiles without error; only the property names tell their roles
    /// apart.
    /// </summary>
    public OpcUaSecurityCertificateStore TrustedPeerCertificates { get; set; }
    public OpcUaSecurityCertificateStore TrustedIssuerCertificates { get; set; }
    public OpcUaSecurityCertificateStore RejectedCertificates { get; set; }
    /// <summary>
    /// ValidationOptions is a plain nullable integer here; this class defines no flags for it and
    /// checks no range.
    /// </summary>
    public int? ValidationOptions { get; set; }
    [System.Obsolete("Use only for deserialization.")]
    public OpcUaSecurityConfiguration()
    {
    }
    private OpcUaSecurityConfiguration(string CertificateSubjectName, OpcUaSecurityCertificateStore TrustedPeerCertificates, OpcUaSecurityCertificateStore TrustedIssuerCertificates, OpcUaSecurityCertificateStore RejectedCertificates, int? ValidationOptions)
    {
        this.CertificateSubjectName = CertificateSubjectName;
        this.TrustedPeerCertificates = TrustedPeerCertificates;
        this.TrustedIssuerCertificates = TrustedIssuerCertificates;
        this.RejectedCertificates = RejectedCertificates;
        this.ValidationOptions = ValidationOptions;
    }
    public static OpcUaSecurityConfigurationBuilder Builder()
        => new OpcUaSecurityConfigurationBuilder();

    /// <summary>
    /// The copy is shallow: c.With().CertificateSubjectName("CN=x").Build() gives a new
    /// configuration whose three store properties point at the same objects as c's. Setting Primary
    /// on one of those stores therefore shows in both configurations.
    /// </summary>
    public OpcUaSecurityConfigurationBuilder With()
        => Builder()
            .CertificateSubjectName(CertificateSubjectName)
            .TrustedPeerCertificates(TrustedPeerCertificates)
            .TrustedIssuerCertificates(TrustedIssuerCertificates)
            .RejectedCertificates(RejectedCertificates)
            .ValidationOptions(ValidationOptions);

    /// <summary>
    /// Holds values between setter calls. Each setter returns the builder itself, so calls chain,
    /// and a later call to the same setter overwrites the earlier value.
    /// </summary>
    public sealed class OpcUaSecurityConfigurationBuilder
    {
            string _CertificateSubjectName;
            OpcUaSecurityCertificateStore _TrustedPeerCertificates;
            OpcUaSecurityCertificateStore _TrustedIssuerCertificates;
            OpcUaSecurityCertificateStore _RejectedCertificates;
            int? _ValidationOptions;
        internal OpcUaSecurityConfigurationBuilder()
        {
            SetupDefaults();
        }
        void SetupDefaults()
        {
        }
        public OpcUaSecurityConfigurationBuilder CertificateSubjectName(string value)
        {
            _CertificateSubjectName = value;
            return this;
        }
        public OpcUaSecurityConfigurationBuilder TrustedPeerCertificates(OpcUaSecurityCertificateStore value)
        {
            _TrustedPeerCertificates = value;
            return this;
        }
        public OpcUaSecurityConfigurationBuilder TrustedIssuerCertificates(OpcUaSecurityCertificateStore value)
        {
            _TrustedIssuerCertificates = value;
            return this;
        }
        public OpcUaSecurityConfigurationBuilder RejectedCertificates(OpcUaSecurityCertificateStore value)
        {
            _RejectedCertificates = value;
            return this;
        }
        public OpcUaSecurityConfigurationBuilder ValidationOptions(int? value)
        {
            _ValidationOptions = value;
            return this;
        }
        /// <summary>
        /// Fields not set before Build stay null, so a configuration given only a subject name has
        /// all three stores null.
        /// </summary>
        public OpcUaSecurityConfiguration Build()
        {
            Validate();
            return new OpcUaSecurityConfiguration(_CertificateSubjectName ,_TrustedPeerCertificates ,_TrustedIssuerCertificates ,_RejectedCertificates ,_ValidationOptions);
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
    public bool Equals(OpcUaSecurityConfiguration other)
    { 
        return base.Equals(other);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    /// <summary>
    /// Object.Equals handles null operands first and then compares references through the Equals
    /// override.
    /// </summary>
    public static bool operator == (OpcUaSecurityConfiguration left, OpcUaSecurityConfiguration right) 
    {
        return Object.Equals(left, right);
    }
    public static bool operator != (OpcUaSecurityConfiguration left, OpcUaSecurityConfiguration right) 
    {
        return !Object.Equals(left, right);
    }
    }
}
