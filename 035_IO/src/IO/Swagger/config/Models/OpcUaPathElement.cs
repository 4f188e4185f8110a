/*
 * Holds one step of a path as a nullable namespace index and a name, and is the element type of
 * the manual-node model's PathElements list. A deserializer fills it through the parameterless
 * constructor and setters; otherwise the nested fluent builder builds it, and its Build() forwards
 * both fields to the private constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{ 
    public sealed class OpcUaPathElement : IEquatable<OpcUaPathElement>
    {
    public int? NamespaceId { get; set; }
    public string Name { get; set; }
    [System.Obsolete("Use only for deserialization.")]
    public OpcUaPathElement()
    {
    }
    private OpcUaPathElement(int? NamespaceId, string Name)
    {
        this.NamespaceId = NamespaceId;
        this.Name = Name;
    }
    public static OpcUaPathElementBuilder Builder()
        => new OpcUaPathElementBuilder();

    /// <summary>
    /// Returns a new builder that holds this element's values. Building from it yields a separate
    /// object and leaves this one unchanged.
    /// </summary>
    public OpcUaPathElementBuilder With()
        => Builder()
            .NamespaceId(NamespaceId)
            .Name(Name);

    public sealed class OpcUaPathElementBuilder
    {
            int? _NamespaceId;
            string _Name;
        internal OpcUaPathElementBuilder()
        {
            SetupDefaults();
        }
        void SetupDefaults()
        {
        }
        public OpcUaPathElementBuilder NamespaceId(int? value)
        {
            _NamespaceId = value;
            return this;
        }
        public OpcUaPathElementBuilder Name(string value)
        {
            _Name = value;
            return this;
        }
        public OpcUaPathElement Build()
        {
            Validate();
            return new OpcUaPathElement(_NamespaceId ,_Name);
        }

        void Validate()
        {
        }
    }
    public override string ToString()
        => this.PropertiesToString();
    /// <summary>
    /// Equality is by reference, so SequenceEqual on two lists that hold distinct elements with
    /// equal values returns false.
    /// </summary>
    public override bool Equals(object obj)
    {   
        return base.Equals(obj);
    }
    public bool Equals(OpcUaPathElement other)
    { 
        return base.Equals(other);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    public static bool operator == (OpcUaPathElement left, OpcUaPathElement right) 
    {
        return Object.Equals(left, right);
    }
    public static bool operator != (OpcUaPathElement left, OpcUaPathElement right) 
    {
        return !Object.Equals(left, right);
    }
    }
}
