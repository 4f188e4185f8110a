/*
 * Describes one item in a tree. Each item holds identifiers, path strings, namespace data, a
 * selection flag, a list of path elements and a list of child items of the same type, so nested
 * Children give any depth. Objects come either from deserialization through the parameterless
 * constructor and public setters, or from the nested builder, whose Build() hands its eleven
 * fields unchanged to the private constructor. With() preloads a builder from an existing item so
 * that a modified copy can be made. Equality and hash codes are those of object, so items compare
 * by reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using IO.Swagger.config.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sharpility.Extensions;
namespace IO.Swagger.config.Models
{ 
    public sealed class OpcUaManualNode : IEquatable<OpcUaManualNode>
    {
    public string Id { get; set; }
    public string FullPath { get; set; }
    /// <summary>
    /// FullPath and ParentFullPath are independent strings. Nothing in this class derives one from
    /// the other or checks either against PathElements or against the node's place in the tree.
    /// </summary>
    public string ParentFullPath { get; set; }
    public string Name { get; set; }
    public string NamespaceUri { get; set; }
    public int? NamespaceId { get; set; }
    public string NodeClass { get; set; }
    public int? ElementType { get; set; }
    public bool? IsSelected { get; set; }
    public List<OpcUaPathElement> PathElements { get; set; }
    /// <summary>
    /// Children is stored by reference, so a node's subtree is whatever list object was assigned.
    /// Changing that list after Build changes the node's children.
    /// </summary>
    public List<OpcUaManualNode> Children { get; set; }
    [System.Obsolete("Use only for deserialization.")]
    public OpcUaManualNode()
    {
    }
    private OpcUaManualNode(string Id, string FullPath, string ParentFullPath, string Name, string NamespaceUri, int? NamespaceId, string NodeClass, int? ElementType, bool? IsSelected, List<OpcUaPathElement> PathElements, List<OpcUaManualNode> Children)
    {
        this.Id = Id;
        this.FullPath = FullPath;
        this.ParentFullPath = ParentFullPath;
        this.Name = Name;
        this.NamespaceUri = NamespaceUri;
        this.NamespaceId = NamespaceId;
        this.NodeClass = NodeClass;
        this.ElementType = ElementType;
        this.IsSelected = IsSelected;
        this.PathElements = PathElements;
        this.Children = Children;
    }
    public static OpcUaManualNodeBuilder Builder()
        => new OpcUaManualNodeBuilder();

    /// <summary>
    /// The copy is shallow: n.With().IsSelected(true).Build() gives a new node with the flag set,
    /// but its Children and PathElements are the same lists as n's. The child nodes are therefore
    /// shared, not duplicated.
    /// </summary>
    public OpcUaManualNodeBuilder With()
        => Builder()
            .Id(Id)
            .FullPath(FullPath)
            .ParentFullPath(ParentFullPath)
            .Name(Name)
            .NamespaceUri(NamespaceUri)
            .NamespaceId(NamespaceId)
            .NodeClass(NodeClass)
            .ElementType(ElementType)
            .IsSelected(IsSelected)
            .PathElements(PathElements)
            .Children(Children);

    public sealed class OpcUaManualNodeBuilder
    {
            string _Id;
            string _FullPath;
            string _ParentFullPath;
            string _Name;
            string _NamespaceUri;
            int? _NamespaceId;
            string _NodeClass;
            int? _ElementType;
            bool? _IsSelected;
            List<OpcUaPathElement> _PathElements;
            List<OpcUaManualNode> _Children;
        /// <summary>
        /// With no setter called, every field is null, because all eleven fields are nullable or
        /// reference types.
        /// </summary>
        internal OpcUaManualNodeBuilder()
        {
            SetupDefaults();
        }
        void SetupDefaults()
        {
        }
        public OpcUaManualNodeBuilder Id(string value)
        {
            _Id = value;
            return this;
        }
        public OpcUaManualNodeBuilder FullPath(string value)
        {
            _FullPath = value;
            return this;
        }
        public OpcUaManualNodeBuilder ParentFullPath(string value)
        {
            _ParentFullPath = value;
            return this;
        }
        public OpcUaManualNodeBuilder Name(string value)
        {
            _Name = value;
            return this;
        }
        public OpcUaManualNodeBuilder NamespaceUri(string value)
        {
            _NamespaceUri = value;
            return this;
        }
        public OpcUaManualNodeBuilder NamespaceId(int? value)
        {
            _NamespaceId = value;
            return this;
        }
        public OpcUaManualNodeBuilder NodeClass(string value)
        {
            _NodeClass = value;
            return this;
        }
        public OpcUaManualNodeBuilder ElementType(int? value)
        {
            _ElementType = value;
            return this;
        }
        public OpcUaManualNodeBuilder IsSelected(bool? value)
        {
            _IsSelected = value;
            return this;
        }
        public OpcUaManualNodeBuilder PathElements(List<OpcUaPathElement> value)
        {
            _PathElements = value;
            return this;
        }
        public OpcUaManualNodeBuilder Children(List<OpcUaManualNode> value)
        {
            _Children = value;
            return this;
        }
        public OpcUaManualNode Build()
        {
            Validate();
            return new OpcUaManualNode(_Id ,_FullPath ,_ParentFullPath ,_Name ,_NamespaceUri ,_NamespaceId ,_NodeClass ,_ElementType ,_IsSelected ,_PathElements ,_Children);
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
    /// <summary>
    /// Because equality is by reference, a lookup such as Children.Contains(node) finds only that
    /// exact instance, not a node with a matching Id or FullPath.
    /// </summary>
    public bool Equals(OpcUaManualNode other)
    { 
        return base.Equals(other);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    /// <summary>
    /// Object.Equals deals with null operands before any Equals call, so comparing a missing child
    /// to null does not throw.
    /// </summary>
    public static bool operator == (OpcUaManualNode left, OpcUaManualNode right) 
    {
        return Object.Equals(left, right);
    }
    public static bool operator != (OpcUaManualNode left, OpcUaManualNode right) 
    {
        return !Object.Equals(left, right);
    }
    }
}
