/*
 * Wraps a single GenericTreeItem as the root of an OPC AE hierarchy. An instance is created
 * through the nested builder or by the obsolete empty constructor, and equality is by reference.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    public sealed class OpcAeHierarchy: System.IEquatable<OpcAeHierarchy>
    {
        /// <summary>
        /// Only the root reference is held; this class neither copies nor inspects the node.
        /// </summary>
        public GenericTreeItem RootNode { get; set; }

        [Obsolete]
        public OpcAeHierarchy()
        {
        }

        private OpcAeHierarchy(GenericTreeItem RootNode)
        {
            this.RootNode = RootNode;
        }

        public sealed class OpcAeHierarchyBuilder
        {
            private GenericTreeItem _RootNode;

            internal OpcAeHierarchyBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public OpcAeHierarchy.OpcAeHierarchyBuilder RootNode(GenericTreeItem value)
            {
                _RootNode = value;
                return this;
            }

            public OpcAeHierarchy Build()
            {
                Validate();
                return new OpcAeHierarchy(_RootNode);
            }

            private void Validate()
            {
            }
        }

        public static OpcAeHierarchy.OpcAeHierarchyBuilder Builder() => new OpcAeHierarchy.OpcAeHierarchyBuilder();
        /// <summary>
        /// The copy and the original point to the same root node, so changes made inside that tree
        /// show through both.
        /// </summary>
        public OpcAeHierarchy.OpcAeHierarchyBuilder With() => Builder().RootNode(RootNode);

        public override string ToString()
        {
            return this.PropertiesToString(false);
        }

        /// <summary>
        /// Two hierarchies that wrap the same root node are still unequal unless they are the same
        /// instance.
        /// </summary>
        public override bool Equals(object obj) => base.Equals(obj);
        public bool Equals(OpcAeHierarchy other) => Equals((object)other);

        public override int GetHashCode() => base.GetHashCode();

        public static bool operator ==(OpcAeHierarchy left, OpcAeHierarchy right) => object.Equals(left, right);
        public static bool operator !=(OpcAeHierarchy left, OpcAeHierarchy right) => !object.Equals(left, right);
    }
}
