/*
 * Maps a nullable integer Id to a Uri string. It is created either by deserialization through the
 * parameterless constructor, or by chaining Id and Uri on the nested builder and calling Build().
 * With() preloads a builder from an existing pair, and equality compares references only.
 */
using System;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{ 
    public sealed class OpcUaNamespace : IEquatable<OpcUaNamespace>
    {
    public int? Id { get; set; }
    public string Uri { get; set; }
    [System.Obsolete("Use only for deserialization.")]
    public OpcUaNamespace()
    {
    }
    private OpcUaNamespace(int? Id, string Uri)
    {
        this.Id = Id;
        this.Uri = Uri;
    }
    public static OpcUaNamespaceBuilder Builder()
        => new OpcUaNamespaceBuilder();

    /// <summary>
    /// For example, ns.With().Uri("urn:a").Build() gives a new object that keeps ns's Id.
    /// </summary>
    public OpcUaNamespaceBuilder With()
        => Builder()
            .Id(Id)
            .Uri(Uri);

    public sealed class OpcUaNamespaceBuilder
    {
            int? _Id;
            string _Uri;
        internal OpcUaNamespaceBuilder()
        {
            SetupDefaults();
        }
        void SetupDefaults()
        {
        }
        public OpcUaNamespaceBuilder Id(int? value)
        {
            _Id = value;
            return this;
        }
        public OpcUaNamespaceBuilder Uri(string value)
        {
            _Uri = value;
            return this;
        }
        /// <summary>
        /// Both fields pass through unchanged, so an Id that was never set stays null rather than
        /// zero.
        /// </summary>
        public OpcUaNamespace Build()
        {
            Validate();
            return new OpcUaNamespace(_Id ,_Uri);
        }

        void Validate()
        {
        }
    }
    public override string ToString()
        => this.PropertiesToString();
    /// <summary>
    /// Object's Equals is used, so two objects with the same Id and Uri are unequal unless they are
    /// the same instance.
    /// </summary>
    public override bool Equals(object obj)
    {   
        return base.Equals(obj);
    }
    public bool Equals(OpcUaNamespace other)
    { 
        return base.Equals(other);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    public static bool operator == (OpcUaNamespace left, OpcUaNamespace right) 
    {
        return Object.Equals(left, right);
    }
    public static bool operator != (OpcUaNamespace left, OpcUaNamespace right) 
    {
        return !Object.Equals(left, right);
    }
    }
}
