/*
 * Wraps a single Primary certificate store object, set either by a deserializer through the
 * parameterless constructor and setter or by the nested builder. Build() passes the held reference
 * on unchanged. With() seeds a builder with the current Primary, so a copy built from it points at
 * the same store object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{ 
    public sealed class OpcUaSecurityCertificateStore : IEquatable<OpcUaSecurityCertificateStore>
    {
    public OpcUaCertificateStore Primary { get; set; }
    [System.Obsolete("Use only for deserialization.")]
    public OpcUaSecurityCertificateStore()
    {
    }
    private OpcUaSecurityCertificateStore(OpcUaCertificateStore Primary)
    {
        this.Primary = Primary;
    }
    public static OpcUaSecurityCertificateStoreBuilder Builder()
        => new OpcUaSecurityCertificateStoreBuilder();

    public OpcUaSecurityCertificateStoreBuilder With()
        => Builder()
            .Primary(Primary);

    public sealed class OpcUaSecurityCertificateStoreBuilder
    {
            OpcUaCertificateStore _Primary;
        internal OpcUaSecurityCertificateStoreBuilder()
        {
            SetupDefaults();
        }
        void SetupDefaults()
        {
        }
        /// <summary>
        /// Stores the reference it is given. Null is accepted and leaves Primary null in the built
        /// object.
        /// </summary>
        public OpcUaSecurityCertificateStoreBuilder Primary(OpcUaCertificateStore value)
        {
            _Primary = value;
            return this;
        }
        public OpcUaSecurityCertificateStore Build()
        {
            Validate();
            return new OpcUaSecurityCertificateStore(_Primary);
        }

        void Validate()
        {
        }
    }
    public override string ToString()
        => this.PropertiesToString();
    /// <summary>
    /// Equality is inherited from object, so two wrappers around the same Primary instance are
    /// still unequal unless the wrappers are the same object.
    /// </summary>
    public override bool Equals(object obj)
    {   
        return base.Equals(obj);
    }
    public bool Equals(OpcUaSecurityCertificateStore other)
    { 
        return base.Equals(other);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    public static bool operator == (OpcUaSecurityCertificateStore left, OpcUaSecurityCertificateStore right) 
    {
        return Object.Equals(left, right);
    }
    public static bool operator != (OpcUaSecurityCertificateStore left, OpcUaSecurityCertificateStore right) 
    {
        return !Object.Equals(left, right);
    }
    }
}
