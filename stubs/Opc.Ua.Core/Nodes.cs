// Stand-in for the client-side node classes of the OPC UA .NET stack (not served): a node as a
// client has read it from a server (its class, names and references), as the OPC UA plugin's
// client (057) finds it in the session's node cache.
using System.Collections.Generic;

namespace Opc.Ua
{
    public interface INode
    {
        ExpandedNodeId NodeId { get; }
        NodeClass NodeClass { get; }
        QualifiedName BrowseName { get; }
        LocalizedText DisplayName { get; }
        ExpandedNodeId TypeDefinitionId { get; }
    }

    /// <summary>
    /// A reference of a node read by a client.
    /// </summary>
    public class ReferenceNode : IReference
    {
        public ReferenceNode(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            ReferenceTypeId = referenceTypeId;
            IsInverse = isInverse;
            TargetId = targetId;
        }

        public NodeId ReferenceTypeId { get; private set; }
        public bool IsInverse { get; private set; }
        public ExpandedNodeId TargetId { get; private set; }
    }

    public class ReferenceTable : List<IReference> { }

    /// <summary>
    /// What the node classes below have in common (named apart from the tree model's Node that
    /// the plugin's dialogs use beside this namespace).
    /// </summary>
    public abstract class NodeBase : INode
    {
        public ExpandedNodeId NodeId { get; set; }
        public NodeClass NodeClass { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public ExpandedNodeId TypeDefinitionId { get; set; }
        public ReferenceTable ReferenceTable { get; } = new ReferenceTable();

        public override string ToString() => DisplayName == null ? base.ToString() : DisplayName.Text;
    }

    public class DataTypeNode : NodeBase { }

    public class VariableNode : NodeBase { }

    public class ObjectNode : NodeBase { }
}
