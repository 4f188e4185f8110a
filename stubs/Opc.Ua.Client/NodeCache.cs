// Stand-in for the node cache of the OPC UA .NET stack's client (not served): the nodes a session
// has read from its server, kept by node id.
using System.Collections.Generic;

namespace Opc.Ua.Client
{
    public class NodeCache
    {
        readonly Session m_session;
        readonly Dictionary<ExpandedNodeId, INode> m_nodes = new Dictionary<ExpandedNodeId, INode>();

        public NodeCache(Session session) { m_session = session; }

        /// <summary>
        /// The node from the cache, else read from the server (its class, names and forward
        /// references other than to its type definition); null when the server does not know it.
        /// </summary>
        public INode Find(ExpandedNodeId nodeId)
        {
            if (NodeId.IsNull(nodeId)) return null;
            lock (m_nodes) { INode cached; if (m_nodes.TryGetValue(nodeId, out cached)) return cached; }
            NodeId localId = ExpandedNodeId.ToNodeId(nodeId, m_session.NamespaceUris);
            if (localId == null) return null;
            var nodesToRead = new ReadValueIdCollection();
            foreach (uint attribute in new[] { Attributes.NodeClass, Attributes.BrowseName, Attributes.DisplayName })
                nodesToRead.Add(new ReadValueId { NodeId = localId, AttributeId = attribute });
            DataValueCollection values;
            DiagnosticInfoCollection infos;
            m_session.Read(null, 0, TimestampsToReturn.Neither, nodesToRead, out values, out infos);
            if (StatusCode.IsBad(values[0].StatusCode)) return null;
            var nodeClass = (NodeClass)values[0].Value;
            NodeBase node = nodeClass == NodeClass.DataType ? new DataTypeNode() : nodeClass == NodeClass.Variable ? (NodeBase)new VariableNode() : new ObjectNode();
            node.NodeId = nodeId;
            node.NodeClass = nodeClass;
            node.BrowseName = values[1].Value as QualifiedName;
            node.DisplayName = values[2].Value as LocalizedText;
            foreach (ReferenceDescription reference in m_session.FetchReferences(localId))
            {
                if (reference.ReferenceTypeId == ReferenceTypeIds.HasTypeDefinition) { node.TypeDefinitionId = reference.NodeId; continue; }
                if (reference.IsForward) node.ReferenceTable.Add(new ReferenceNode(reference.ReferenceTypeId, false, reference.NodeId));
            }
            lock (m_nodes) m_nodes[nodeId] = node;
            return node;
        }
    }
}
