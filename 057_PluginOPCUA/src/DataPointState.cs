/*
 * Exposes one named data point as an OPC UA variable node and translates between the point's
 * variant-style canonical type and OPC UA data types, values, access levels and status codes.
 * Every read handler looks the point up again by name through the server thread, refreshes
 * DataType, ValueRank and ArrayDimensions from it, and copies them onto the node being served.
 * Writes are checked against the node's type, merged with any index range, and queued back to the
 * thread. A string point can carry a serialized UaValueContainer holding an extension object. The
 * first read that sees one remaps clashing node ids and namespaces, registers the container's type
 * nodes in the address space, and sets a flag. From then on, writes are re-serialized through the
 * stored container, and DataType is no longer rebuilt from the point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using Opc.Ua;
using Opc.Ua.Server;
using Valrotia;
using static Valrotia.ThreadClass;
using DataPointValueType = Valrotia.VariantType;
 

namespace Plugin_OPCUA
{
    /// <summary>
    /// A node that represents a data point.
    /// </summary>
    public class DataPointState : BaseVariableState, IAccessibleNodeState
    {
        /// <summary>
        /// Holds a node together with one reference whose target node was not yet in the address
        /// space when the node was added. Such pairs are queued and retried in later passes.
        /// </summary>
        private class NodeReferencePair
        {
            public NodeState    Node;
            public ReferenceDescription Reference;
            public NodeReferencePair(NodeState node, ReferenceDescription reference)
            {
                Node = node;
                Reference = reference;
            }
        }

        /// <summary>
        /// Server thread used for every point lookup, read and write, and for reaching the server
        /// instance. When it or its server instance is missing, StopRequested reports true, so the
        /// handlers throw BadServerHalted instead of dereferencing null.
        /// </summary>
        private OpcUaServerThread m_Thread;
        /// <summary>
        /// The key passed to LookupOrCreatePoint by every handler. The point itself is never
        /// cached, so each call resolves it afresh.
        /// </summary>
        private string m_pointName;
        /// <summary>
        /// Set by OnValueWrite to whether the node's value became null. OnValueRead checks it so
        /// that an empty string coming back from a string point is served as null when the last
        /// write was null.
        /// </summary>
        private bool isNull;
        /// <summary>
        /// Becomes true after the first read that finds an extension-object container. From then
        /// on, DataType keeps the container's type instead of being derived from the point, and
        /// writes serialize through m_container.
        /// </summary>
        private bool m_precessedExObjectTypes;
        /// <summary>
        /// The container from CreateReferenceNodes, replaced on each write of an extension-object
        /// value. It keeps the container's other content when only the object changes.
        /// </summary>
        private UaValueContainer m_container;
        /// <summary>
        /// Group names granted access through IAccessibleNodeState. The default HashSet comparer
        /// matches them ordinally and case-sensitively.
        /// </summary>
        private HashSet<string> m_GroupRoles = new HashSet<string>();

        public NodeId   DefaultDataType
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is changed.
        /// </summary>
        public bool IsChanged
        {
            get;
            set;
        }
        /// <summary>
        /// Gets a value indicating whether this instance's server want to stop or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if stop request; otherwise, <c>false</c>.
        /// </value>
        public bool StopRequested
        {
            get
            {
                // A missing thread or server instance counts as a stop request, so callers never
                // touch a null server.
                if (m_Thread == null || m_Thread.OpcUaServerInstance == null)
                    return true;
                return m_Thread.OpcUaServerInstance.StopRequested;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointState"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="point">The point.</param>
        /// <param name="pointName">Name of the point.</param>
        public DataPointState(NodeState parent, DataPointNode point, string pointName, OpcUaServerThread thread)
        : base(parent)
        {
            // Only the name and thread are kept, and the point argument is not stored. The
            // description shown to clients is the point name.
            m_Thread = thread;
            m_pointName = pointName;
            Description = m_pointName;
        }

        /// <summary>
        /// Handles an read operation on the currentvalue.
        /// </summary>
        internal ServiceResult OnValueRead(
            ISystemContext context,
            NodeState node,
            ref object value)
        {
            // Resolves the point, optionally re-reads it, sets Timestamp and DataType from it,
            // then converts its value to the CLR type matching the canonical type. The converted
            // value goes both to the out parameter and to this node's Value. The point's quality
            // decides the returned status.
            ServiceResult result = ServiceResult.Good;

            // A null result means no point exists for the name, and the method falls to the
            // default-value branch further down.
            DataPoint point = m_Thread.LookupOrCreatePoint(m_pointName, null);
            if (point != null)
            {
                // A DataPointNode with MonitorCount above zero is served from its cached state.
                // Any other point is read synchronously through ReadPoints before its value is
                // used.
                if (!(point as DataPointNode != null && ((DataPointNode)point).MonitorCount > 0))
                {
                    DataPoint[] points = null;
                    // The metadata is captured before the read so that a change made by the read
                    // can be detected afterwards.
                    PointMetaInfo previousMeta = point.MetaInfo;
                    if ((points = m_Thread.ReadPoints(new string[] { point.Name }, true)) == null)
                    {
                        Utils.Trace(Utils.TraceMasks.StackTrace, "read failed of DataPoint list. name=" + point.Name);
                        // A failed read returns Bad before any node attribute is touched.
                        return new ServiceResult(StatusCodes.Bad);
                    }

                    // One name was requested, so the first entry of the result is taken as the
                    // refreshed point.
                    point = points[0];
                    // A missing previous metadata also counts as a change. The server is told
                    // about the new metadata before the value is converted.
                    if (previousMeta == null || !previousMeta.Equals(point.MetaInfo))
                    {
                        m_Thread.OpcUaServerInstance.OnPointMetadataChange(point as DataPointNode, true);
                    }
                }
                // The point's timestamp is an OLE Automation date. It is converted to UTC here,
                // and the outer OnValueRead copies it to the caller.
                Timestamp = point.Timestamp.FromOADateUtc();
                // When the VT_ARRAY bit is set, this switches ValueRank to one dimension, which
                // then decides the scalar-or-array branch below.
                SetDataType(point.CanonicalType, point.Value);
                // An empty point is retyped as a string in place on the point object, with
                // VT_ARRAY added for one- and two-dimensional ranks. For example, a OneDimension
                // node turns VT_EMPTY into VT_BSTR|VT_ARRAY, while a scalar node gets plain
                // VT_BSTR.
                if (point.CanonicalType == (short)DataPointValueType.VT_EMPTY)
                {
                    if (ValueRank == ValueRanks.Scalar || (ValueRank == ValueRanks.OneDimension ||
                         ValueRank == ValueRanks.TwoDimensions))
                    {
                        point.CanonicalType = (short)DataPointValueType.VT_BSTR;
                        if (ValueRank != ValueRanks.Scalar)
                        {
                            point.CanonicalType |= (short)DataPointValueType.VT_ARRAY;
                        }
                    }
                    else
                    {
                        point.CanonicalType = (short)DataPointValueType.VT_BSTR;
                    }
                }

                // Only scalar nodes get a per-type conversion. Array and other ranks receive the
                // point's value unchanged.
                if (ValueRank == ValueRanks.Scalar)
                {
                    if (point.Value == null)
                    {
                        value = Value = null;
                    }
                    else if (point.Value.GetType().IsArray)
                    {
                        // A value that is already an array passes through unconverted, even on a
                        // scalar node.
                        value = Value = point.Value;
                    }
                    else
                    {
                        // Numeric cases use System.Convert, which rounds and checks ranges. For
                        // example, a stored 3.7 under VT_I4 becomes 4, while 70000 under VT_I2
                        // throws OverflowException out of this handler.
                        DataPointValueType type = (DataPointValueType)point.CanonicalType;
                        switch (type)
                        {
                            case DataPointValueType.VT_I2:
                                value = Value = Convert.ToInt16(point.Value);
                                break;
                            case DataPointValueType.VT_I4:
                            case DataPointValueType.VT_INT:
                                value = Value = Convert.ToInt32(point.Value);
                                break;
                            case DataPointValueType.VT_R4:
                                // Converting through double lets strings and other numeric types
                                // be accepted before narrowing to Single, so precision beyond
                                // float range is lost.
                                double d = Convert.ToDouble(point.Value);
                                value = Value = (Single)d;
                                break;
                            case DataPointValueType.VT_R8:
                                value = Value = Convert.ToDouble(point.Value);
                                break;
                            case DataPointValueType.VT_DECIMAL:
                                value = Value = Convert.ToDecimal(point.Value);
                                break;
                            case DataPointValueType.VT_I1:
                                value = Value = Convert.ToSByte(point.Value);
                                break;
                            case DataPointValueType.VT_UI1:
                                value = Value = Convert.ToByte(point.Value);
                                break;
                            case DataPointValueType.VT_UI2:
                                value = Value = Convert.ToUInt16(point.Value);
                                break;
                            case DataPointValueType.VT_UI4:
                            case DataPointValueType.VT_UINT:
                                value = Value = Convert.ToUInt32(point.Value);
                                break;
                            case DataPointValueType.VT_I8:
                                value = Value = Convert.ToInt64(point.Value);
                                break;
                            case DataPointValueType.VT_UI8:
                                value = Value = Convert.ToUInt64(point.Value);
                                break;
                            case DataPointValueType.VT_DATE:
                                if (point.Value is DateTime)
                                {
                                    // 1899-12-30 is OLE Automation date zero. A point holding
                                    // exactly that date is served as default(DateTime) instead.
                                    DateTime dt = new DateTime(1899, 12, 30);
                                    if ((DateTime)point.Value == dt) {
                                        value = Value = default(DateTime);
                                    }
                                    else { 
                                        value = Value = point.Value;
                                    }
                                    break;
                                }

                                DateTime date;
                                // Values that are not DateTime are parsed from their text with the
                                // current culture. Text that cannot be parsed is served raw.
                                if (DateTime.TryParse(point.Value.ToString(), out date))
                                {
                                    value = Value = date;
                                }
                                else
                                {
                                    value = Value = point.Value;
                                }
                                break;
                            case DataPointValueType.VT_BSTR:
                                string nodeWrappedValueStr = point.Value.ToString();
                                // A string value may be a serialized container. A null result, or
                                // a container that does not hold an extension object, leaves the
                                // text to be served as a plain string.
                                UaValueContainer uaValueContainer =
                                    UaValueContainer.Deserialize(nodeWrappedValueStr);
                                if (uaValueContainer != null && uaValueContainer.BuiltInType == BuiltInType.ExtensionObject)
                                {
                                    value = Value = UaValueContainer.UaValueContainerHelper.DeserializeFromContainer(uaValueContainer);
                                    // The extension-object setup runs once per instance. DataType
                                    // is adopted before AdjustNamespaceServer, because that step
                                    // may rewrite DataType when it remaps the matching id. The
                                    // remapping must also finish before CreateReferenceNodes adds
                                    // the nodes under their final ids.
                                    if (!m_precessedExObjectTypes)
                                    {
                                        DataType = uaValueContainer.DataType;
                                        AdjustNamespaceServer(m_Thread.OpcUaServerInstance, m_Thread.OpcUaApplication.ApplicationConfiguration, uaValueContainer);
                                        CreateReferenceNodes(uaValueContainer);
                                        m_precessedExObjectTypes = true;
                                    }
                                }
                                else
                                {
                                    // An empty string becomes null only when the previous write
                                    // left the node null. Any non-empty text clears that flag.
                                    if (String.IsNullOrEmpty(nodeWrappedValueStr) && isNull)
                                    {
                                        value = Value = null;
                                    }
                                    else { 
                                        value = Value = point.Value.ToString();
                                        isNull = false;
                                    }
                                }
                                break;
                            case DataPointValueType.VT_BOOL:
                                bool boolResult;
                                // bool.TryParse accepts "True" or "false" in any case. Other text
                                // falls back to a numeric test: "1" gives true, "0" gives false,
                                // and non-numeric text throws FormatException.
                                if (bool.TryParse(point.Value.ToString(), out boolResult))
                                {
                                    value = Value = boolResult;
                                }
                                else
                                {
                                    if (Convert.ToInt32(point.Value) == 0)
                                        value = Value = false;
                                    else
                                        value = Value = true;
                                }
                                break;
                            default:
                                // Canonical types not listed above are passed through without
                                // conversion.
                                value = Value = point.Value;
                                break;
                        }
                    }
                }
                else
                {
                    value = Value = point.Value;
                }
            }
            else if (point != null && point.CanonicalType != (short)DataPointValueType.VT_EMPTY)
            {
                SetDataType(point.CanonicalType);
                InitializeValue(point.CanonicalType);
                SetScalarDataType(point.CanonicalType, Value);
                value = Value;
            }
            else
            {
                // This branch is reached when no point exists. A zero-like default of the node's
                // declared data type goes only to the out parameter, and this node's Value is left
                // unchanged. The lock serializes with other code that locks the same node object.
                lock (node)
                {
                    BaseVariableState variable = node as BaseVariableState;
                    if (variable.NodeClass == NodeClass.Variable)
                    {
                        // The node's current DataType is mapped back to a canonical type, so the
                        // default matches whatever type the node already advertises.
                        DataPointValueType type = (DataPointValueType)(OpcUaUtils.DataTypeToCanonicalType(variable.DataType));
                        switch (type)
                        {
                            case DataPointValueType.VT_I2:
                                value = (short)0;
                                DataType = TypeInfo.GetDataTypeId(typeof(Int16));
                                break;
                            case DataPointValueType.VT_I4:
                            case DataPointValueType.VT_INT:
                                value = 0;
                                DataType = TypeInfo.GetDataTypeId(typeof(Int32));
                                break;
                            case DataPointValueType.VT_R4:
                                value = (Single)0;
                                DataType = TypeInfo.GetDataTypeId(typeof(Single));
                                break;
                            case DataPointValueType.VT_R8:
                                value = (double)0;
                                DataType = TypeInfo.GetDataTypeId(typeof(Double));
                                break;
                            case DataPointValueType.VT_DECIMAL:
                                value = (decimal)0;
                                DataType = TypeInfo.GetDataTypeId(typeof(decimal));
                                break;
                            case DataPointValueType.VT_I1:
                                value = (sbyte)0;
                                DataType = TypeInfo.GetDataTypeId(typeof(sbyte));
                                break;
                            case DataPointValueType.VT_UI1:
                                value = (byte)0;
                                DataType = TypeInfo.GetDataTypeId(typeof(byte));
                                break;
                            case DataPointValueType.VT_UI2:
                                value = (UInt16)0;
                                DataType = TypeInfo.GetDataTypeId(typeof(UInt16));
                                break;
                            case DataPointValueType.VT_UI4:
                            case DataPointValueType.VT_UINT:
                                value = (UInt32)0;
                                DataType = TypeInfo.GetDataTypeId(typeof(UInt32));
                                break;
                            case DataPointValueType.VT_I8:
                                value = (Int64)0;
                                DataType = TypeInfo.GetDataTypeId(typeof(Int64));
                                break;
                            case DataPointValueType.VT_UI8:
                                value = (UInt64)0;
                                DataType = TypeInfo.GetDataTypeId(typeof(UInt64));
                                break;
                            case DataPointValueType.VT_DATE:
                                value = default(DateTime);
                                DataType = TypeInfo.GetDataTypeId(typeof(DateTime));
                                break;
                            case DataPointValueType.VT_BSTR:
                                value = String.Empty;
                                DataType = TypeInfo.GetDataTypeId(typeof(String));
                                break;
                            case DataPointValueType.VT_BOOL:
                                value = (bool)false;
                                DataType = TypeInfo.GetDataTypeId(typeof(bool));
                                break;
                            default:
                                // For an unmapped type the caller gets null, and DataType keeps
                                // its current value.
                                value = null;
                                break;
                        }
                    }
                }
            }

            // With a point, the status comes from its quality via GetServiceResult. Without one,
            // the result is Good, together with the default value.
            return point != null ? GetServiceResult(point.Quality) : result;
            
        }
         
        private NodeState GetNodeState(ExpandedNodeId nodeId, out INodeManager nodeManager )
        {
            // nodeManager is cleared first so that every early return leaves it defined.
            nodeManager = null;
            // Null ids, and ids qualified with a server index, are never resolved here.
            if (NodeId.IsNull(nodeId) || nodeId.IsAbsolute)
            {
                return null;
            }

            NodeHandle handle = m_Thread.OpcUaServerInstance.ServerInstance.NodeManager.GetManagerHandle((NodeId)nodeId, out nodeManager) as NodeHandle;
            if (nodeManager == null)
            {
                // When no handle is found, the manager responsible for the namespace index is
                // still returned. This lets CreateReferenceNodes add a missing node into that
                // namespace.
                nodeManager = m_Thread.OpcUaServerInstance.ServerInstance.NodeManager.GetNodeManager(nodeId.NamespaceIndex);

            }

            if (handle == null)
            {
                return null;
            }

            return handle.Node;
        }
        /// <summary>
        /// Creates the reference nodes.
        /// </summary>
        /// <param name="container">The container.</param>
        public void CreateReferenceNodes(UaValueContainer container)
        {
            // A null container is ignored. A container without References is still stored in
            // m_container, so later writes can serialize through it.
            if (container == null)
            {
                return;
            }
            
            if (m_Thread == null || m_Thread.OpcUaServerInstance == null || m_Thread.OpcUaServerInstance.ServerInstance == null ||
                m_Thread.OpcUaServerInstance.ServerInstance.NodeManager == null)
                return;

            m_container = container;
            if (container.References == null)
            {
                return;
            }
            // Collects references whose target did not exist when their node was added. They are
            // retried after all nodes in the container have been created.
            List<NodeReferencePair> afterRegitNodes = new List<NodeReferencePair>();
            try
            {
                // ======================================================================================           
                // add local references to the existing node.
                foreach (UaValueContainer.UaReferenceValue nodeReference in container.References)
                {
                    INodeManager nodeManager;
                    NodeState node = GetNodeState(nodeReference.NodeId, out nodeManager);
                    // Only ids absent from the address space are created, and existing nodes are
                    // left exactly as they are.
                    if (node == null)
                    {
                        // not exist type node in address space
                        CustomNodeManager2 custom = nodeManager as CustomNodeManager2;
                        // Nodes are added only to namespaces owned by a CustomNodeManager2.
                        // Entries in other namespaces are skipped.
                        if (custom != null)
                        {
                            switch ((NodeClass)nodeReference.NodeClass)
                            {
                                case NodeClass.Variable:
                                    {
                                        // A variable counts as a property when a forward
                                        // HasTypeDefinition reference targets numeric id 68, which
                                        // the inline note labels PropertyType. Such a variable
                                        // becomes a PropertyState, and any other variable a
                                        // BaseDataVariableState.
                                        bool isProperty = false;
                                        foreach (ReferenceDescription reference in nodeReference.References)
                                        {
                                            if (reference.IsForward && reference.ReferenceTypeId == ReferenceTypeIds.HasTypeDefinition &&
                                                reference.NodeId == 68u /*PropertyType*/)
                                            {
                                                isProperty = true;
                                                break;
                                            }
                                        }
                                        if (isProperty)
                                        {
                                            node = new PropertyState(null)
                                            {
                                                NodeId = nodeReference.NodeId,
                                                DisplayName = LocalizedText.ToLocalizedText(nodeReference.DisplayName),
                                                BrowseName = QualifiedName.Parse(nodeReference.BrowseName),
                                                ValueRank = nodeReference.ValueRanks,
                                                DataType = nodeReference.DataType,
                                                TypeDefinitionId = VariableTypeIds.PropertyType
                                            };
                                        }
                                        else
                                        {
                                            node = new BaseDataVariableState(null)
                                            {
                                                NodeId = nodeReference.NodeId,
                                                DisplayName = LocalizedText.ToLocalizedText(nodeReference.DisplayName),
                                                BrowseName = QualifiedName.Parse(nodeReference.BrowseName),
                                                ValueRank = nodeReference.ValueRanks,
                                                DataType = nodeReference.DataType
                                            };
                                        }
                                        if (nodeReference.Value != null)
                                        {
                                            // A ByteString value is stored as base64 text and
                                            // decoded here. Other data types are converted from
                                            // their XML text form, honouring the declared value
                                            // rank.
                                            if (nodeReference.DataType == DataTypeIds.ByteString)
                                            {
                                                (node as BaseVariableState).Value = Convert.FromBase64String(nodeReference.Value);
                                            }
                                            else
                                            {
                                                (node as BaseVariableState).Value = UaValueContainer.UaValueContainerHelper.ConvertValueFromXml(nodeReference.DataType, nodeReference.ValueRanks, nodeReference.Value);
                                            }

                                        }
                                        break;
                                    }
                                case NodeClass.Object:
                                    {
                                        node = new BaseObjectState(null)
                                        {
                                            NodeId = nodeReference.NodeId,
                                            DisplayName = LocalizedText.ToLocalizedText(nodeReference.DisplayName),
                                            BrowseName = QualifiedName.Parse(nodeReference.BrowseName)
                                        };
                                        break;
                                    }
                                case NodeClass.DataType:
                                    {
                                        node = new DataTypeState()
                                        {
                                            NodeId = nodeReference.NodeId,
                                            DisplayName = LocalizedText.ToLocalizedText(nodeReference.DisplayName),
                                            BrowseName = QualifiedName.Parse(nodeReference.BrowseName)
                                        };
                                        // The supertype is taken from the first inverse reference,
                                        // whatever its reference type is.
                                        foreach (var reference in nodeReference.References)
                                        {
                                            if (reference.IsForward == false)
                                            {
                                                ((DataTypeState)node).SuperTypeId = (NodeId)reference.NodeId;
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Node classes other than Variable, Object and DataType
                                        // are not created.
                                        node = null;
                                        break;
                                    }
                            }

                            if (node != null)
                            {
                                // The node must be added before its references are related,
                                // because RelateReferenceNode looks up nodes in the address space.
                                custom.AddPredefinedNode(node);
                                RelateReferenceNodes(node, nodeReference.References, afterRegitNodes);
                                // retrive predefineNodes of custom node manager
                                if (custom != null )
                                {
                                    // Each created id is recorded under the container's Url.
                                    // AdjustNamespaceServer later treats ids in this set as
                                    // already registered for the same Url and does not remap them.
                                    if (!custom.CustomDisctonaryTypeIds.ContainsKey(container.Url))
                                        custom.CustomDisctonaryTypeIds[container.Url] = new HashSet<string>();
                                    if (custom.CustomDisctonaryTypeIds.ContainsKey(container.Url) && 
                                        !custom.CustomDisctonaryTypeIds[container.Url].Contains(nodeReference.NodeId.ToString()))
                                        custom.CustomDisctonaryTypeIds[container.Url].Add(nodeReference.NodeId.ToString());

                                }
                            }
                        }                    
                    }
                }
            }
            catch (Exception)
            {
                
            }
            if (afterRegitNodes.Count > 0)
            {
                // Allows five retry passes. For example, if node A references node B and B is
                // created later in the list, the first pass defers A's reference and the first
                // retry resolves it. Pairs still unresolved after five passes are dropped, since
                // the returned leftovers are not used.
                uint rtCount = 5;
                RelateReferenceNodes(afterRegitNodes, ref rtCount);
            }
        }

        private void RelateReferenceNodes(NodeState node, List<ReferenceDescription> targetReferences, List<NodeReferencePair> afterRegitNodes)
        {
            // Collects all resolvable references of one node into a dictionary keyed by node id
            // and submits them with a single AddReferences call. References whose target is still
            // missing go to afterRegitNodes.
            if (node == null || targetReferences == null)
                return;
            // relate references
            CustomNodeManager2 custom = m_Thread.OpcUaServerInstance.ServerInstance.NodeManager.GetNodeManager(node.NodeId.NamespaceIndex) as CustomNodeManager2;
            if (custom == null)
            {
                return;
            }

            Dictionary<NodeId, IList<IReference>> references = new Dictionary<NodeId, IList<IReference>>();
            references[node.NodeId] = new List<IReference>();
            foreach (ReferenceDescription reference in targetReferences)
            {
                if (!RelateReferenceNode(references, node, reference, custom))
                {
                    afterRegitNodes.Add(new NodeReferencePair(node,reference));
                    continue;
                }
            }
            if (custom != null && references[node.NodeId].Count > 0)
            {
                custom.AddReferences(references);
            }
        }
        private List<NodeReferencePair> RelateReferenceNodes(List<NodeReferencePair> targetReferences, ref UInt32 depthCount)
        {
            // Returns the input unchanged once depthCount reaches zero, which is how the retry
            // depth is bounded.
            if (targetReferences == null || depthCount == 0)
                return targetReferences;
            // relate references
            List<NodeReferencePair> afterRegitNodes = new List<NodeReferencePair>();

            Dictionary<NodeId, IList<IReference>> references = new Dictionary<NodeId, IList<IReference>>();
            foreach (NodeReferencePair nodeReferencePair in targetReferences)
            {
                NodeState node = nodeReferencePair.Node;
                ReferenceDescription reference =  nodeReferencePair.Reference;
                // The reference list for this pair's node is reset before each attempt.
                references[node.NodeId] = new List<IReference>();
                // relate references
                CustomNodeManager2 custom = m_Thread.OpcUaServerInstance.ServerInstance.NodeManager.GetNodeManager(node.NodeId.NamespaceIndex) as CustomNodeManager2;
                // A pair whose namespace has no CustomNodeManager2 ends the whole pass, and the
                // full input list is returned.
                if (custom == null)
                    return targetReferences;
                if (RelateReferenceNode(references, node, reference, custom))
                {
                    custom.AddReferences(references);
                }
                else
                {
                    afterRegitNodes.Add(nodeReferencePair);
                }   
            }
            // Recursion happens only while something is still unresolved, and each level costs one
            // unit of depth. With a start value of 5, at most five attempts are made per pair.
            if (afterRegitNodes.Count > 0)
            {
                depthCount--;
                afterRegitNodes = RelateReferenceNodes(afterRegitNodes, ref depthCount);
            }
            return afterRegitNodes;
        }

        private bool RelateReferenceNode(Dictionary<NodeId, IList<IReference>> references, NodeState node,  ReferenceDescription reference, CustomNodeManager2 customNodeMgr)
        {
            // Returns true exactly when the target node exists, even if no reference ends up being
            // recorded. False tells the callers to defer the pair.
            bool isNodeFind = false;
            INodeManager nodeManager;
            NodeState node2 = GetNodeState(reference.NodeId, out nodeManager);
            if (node2 != null)
            {
                // avoid to construct a wrong Hierarchical Referenced node.
                if (node.NodeId != reference.NodeId)
                {
                    if (node is PropertyState)
                    {
                        // A property node keeps only its forward HasTypeDefinition reference, and
                        // only when the reference's TypeId equals 68.
                        if (reference.IsForward && reference.ReferenceTypeId == ReferenceTypeIds.HasTypeDefinition &&
                            reference.TypeId == 68u /*PropertyType*/)
                        {
                            // ReferenceNode takes an isInverse flag, so passing !IsForward
                            // preserves the reference's direction.
                            references[node.NodeId].Add(new ReferenceNode(reference.ReferenceTypeId, !reference.IsForward, reference.NodeId));
                        }
                    }
                    else 
                    { 
                    // stuct NodeState3->[HasEncoding]->BianryNodeState2->[HasComponent]->NodeState2-->[HasEncoding]->NodeState
                    // enum NodeState3->[HasEncoding]->BianryNodeState2->[HasComponent]->NodeState2-->[HasProperty]->VariableNodeState
                        if (reference.IsForward && node2 is BaseInstanceState)
                        {
                            if (reference.ReferenceTypeId == ReferenceTypeIds.HasComponent || reference.ReferenceTypeId == ReferenceTypeIds.HasEncoding)
                            {
                                // When the target is Structure or Union (or the binary type system
                                // object reached by an inverse reference), this node is attached
                                // as a child of the target. Otherwise, HasEncoding becomes a plain
                                // reference and HasComponent attaches the target as a child of
                                // this node.
                                if ((NodeId)(reference.NodeId.ToString()) == DataTypeIds.Structure ||
                                        (NodeId)(reference.NodeId.ToString()) == DataTypeIds.Union ||
                                        (NodeId)(reference.NodeId.ToString()) == ObjectIds.OPCBinarySchema_TypeSystem && !reference.IsForward)
                                {
                                    node2.AddChild(node as BaseInstanceState);

                                }
                                else if (reference.ReferenceTypeId == ReferenceTypeIds.HasEncoding)
                                {
                                    references[node.NodeId].Add(new ReferenceNode(reference.ReferenceTypeId,  !reference.IsForward, reference.NodeId));
                                }
                                else
                                    node.AddChild(node2 as BaseInstanceState);
                                return true;
                            }
                        }
 
                        // All remaining references are recorded as plain references. If the target
                        // is Structure, Union or the type system object, the link is also recorded
                        // from the target's side.
                        references[node.NodeId].Add(new ReferenceNode(reference.ReferenceTypeId,  !reference.IsForward, reference.NodeId));
                        if ((NodeId)(reference.NodeId.ToString()) == DataTypeIds.Structure ||
                                                    (NodeId)(reference.NodeId.ToString()) == DataTypeIds.Union ||
                                                     (NodeId)(reference.NodeId.ToString()) == ObjectIds.OPCBinarySchema_TypeSystem && !reference.IsForward)
                        {
                            // An instance node is attached as a child of the target. A type node
                            // instead gets an entry under the target's id, marked inverse and
                            // pointing back at the node, created on demand in the same dictionary.
                            if (node is BaseInstanceState)
                            {
                                node2.AddChild(node as BaseInstanceState);
                            }
                            else 
                            {
                                if (!references.ContainsKey((NodeId)reference.NodeId))
                                {
                                    references[(NodeId)reference.NodeId] = new List<IReference>();
                                }
                                references[(NodeId)reference.NodeId].Add(new ReferenceNode(reference.ReferenceTypeId, true, node.NodeId));                             
                            }
                        }
                    }
                }
                isNodeFind = true;
            }
            else
            {
                isNodeFind = false;
            }
            return isNodeFind;
            
        }

        public ServiceResult GetServiceResult(PointQuality quality)
        {
            // Only the bits selected by PointQuality.MASK are compared. Any masked value not
            // listed below leaves the result Good.
            ServiceResult result = new ServiceResult(StatusCodes.Good);
            switch (quality & PointQuality.MASK)
            {
                case PointQuality.CV_LOCAL_OVERRIDE:
                    result = new ServiceResult(StatusCodes.GoodLocalOverride);
                    break;
                case PointQuality.CV_SPEC:
                    result = new ServiceResult(StatusCodes.Good);
                    break;

                case PointQuality.CV_SUNDEF_MASK:
                    result = new ServiceResult(StatusCodes.Bad);
                    break;

                case PointQuality.CV_CONFIG_ERROR:
                    result = new ServiceResult(StatusCodes.BadConfigurationError);
                    break;

                case PointQuality.NUM_QUALITY_BITS:
                case PointQuality.CV_LAST_KNOWN:
                case PointQuality.CV_FUZZY:
                case PointQuality.CV_SENSOR_CAL:
                // A quality whose masked value equals MASK itself is reported as Uncertain.
                case PointQuality.MASK:
                    result = new ServiceResult(StatusCodes.Uncertain);
                    break;

                case PointQuality.CV_NOT_CONNECTED:
                    result = new ServiceResult(StatusCodes.BadNotConnected);
                    break;

                case PointQuality.CV_DEVICE_FAILURE:
                    result = new ServiceResult(StatusCodes.BadDeviceFailure);
                    break;

                case PointQuality.CV_SENSOR_FAILURE:
                    result = new ServiceResult(StatusCodes.BadSensorFailure);
                    break;

                case PointQuality.CV_COM_FAILURE:
                    result = new ServiceResult(StatusCodes.BadCommunicationError);
                    break;

                case PointQuality.CV_OUT_OF_SERVICE:
                    result = new ServiceResult(StatusCodes.BadOutOfService);
                    break;

                case PointQuality.CV_LAST_USABLE:
                    result = new ServiceResult(StatusCodes.UncertainLastUsableValue);
                    break;

                case PointQuality.CV_EGU_EXCEEDED:
                    result = new ServiceResult(StatusCodes.UncertainEngineeringUnitsExceeded);
                    break;

                case PointQuality.CV_SUB_NORMAL:
                    result = new ServiceResult(StatusCodes.UncertainSubNormal);
                    break;

                case PointQuality.CV_INITIAL:
                    result = new ServiceResult(StatusCodes.UncertainInitialValue);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Handles an read operation on the currentvalue.
        /// </summary>
        internal ServiceResult OnValueRead(
            ISystemContext context,
            NodeState node,
            NumericRange indexRange,
            QualifiedName dataEncoding,
            ref object value,
            ref StatusCode statusCode,
            ref DateTime timestamp)
        {
            // This overload is the full read callback. Once a stop has been requested it throws
            // instead of reading.
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }

            ServiceResult result = ServiceResult.Good;


            result = OnValueRead(context, node, ref value);
            // The timestamp and status code are copied before the status is checked, so a bad read
            // still reports its time and code.
            timestamp = this.Timestamp;
            statusCode = result.StatusCode;
            if (ServiceResult.IsBad(result))
            {
                return result;
            }

            // The index range and data encoding are applied only to a good value, after it has
            // been converted.
            result = ApplyIndexRangeAndDataEncoding(context, indexRange, dataEncoding, ref value);
                return result;
        }

        /// <summary>
        /// Handles an read operation on the currentvalue.
        /// </summary>
        public static ServiceResult ApplyIndexRangeAndDataEncoding(
            ISystemContext context,
            NumericRange indexRange,
            QualifiedName dataEncoding,
            ref object value)
		{
			// The range is applied before the encoding. The first bad result is returned at once,
			// and the value may already have been partly changed by then.
			ServiceResult result = null;

			if (indexRange != NumericRange.Empty)
			{
				if(ServiceResult.IsBad(result = indexRange.ApplyRange(ref value)))
				    return result;
			}

			if (!QualifiedName.IsNull(dataEncoding))
			{                
				// Builds a message context from the system context's namespace and server tables
				// and its encodeable factory, so encodings resolve against this server's tables.
				if(ServiceResult.IsBad(result = EncodeableObject.ApplyDataEncoding(new Opc.Ua.ServiceMessageContext() { NamespaceUris = context.NamespaceUris, ServerUris = context.ServerUris, Factory = context.EncodeableFactory }, dataEncoding, ref value)))
				    return result;
			}

			return ServiceResult.Good;
		}
        /// <summary>
        /// Handles an write operation on the currentvalue.
        /// </summary>
        internal ServiceResult OnValueWrite(
            ISystemContext context,
            NodeState node,
            NumericRange indexRange,
            QualifiedName dataEncoding,
            ref object value,
            ref StatusCode statusCode,
            ref DateTime timestamp)
        {
            // Validates the written value against the node's type, merges any index range into the
            // current value, stores the result on the node, and queues the point write on the
            // server thread.
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }
            ServiceResult result = ServiceResult.Good;

            // check if the type is correct.
            BaseVariableState nodeState = node as BaseVariableState;
            object nodeWrappedValue = null;
            NodeId nodeType = null;
            int nodeRank = ValueRanks.Scalar;
            // Fetches the node's current value, data type and value rank. The current value is
            // needed to merge an index-range write.
            GetValues(nodeState, out nodeWrappedValue, out nodeType, out nodeRank);

            TypeInfo typeInfo = TypeInfo.IsInstanceOfDataType(
                value,
                nodeType,
                nodeRank,
                context.NamespaceUris,
                context.TypeTable);

            // When the value does not match the node's type, DataType is refreshed from the point
            // through ReadDataType. A TypeInfo is then built from the refreshed type.
            if (typeInfo == null || typeInfo == TypeInfo.Unknown)
            {
                // but the node mandatory the same type, we will use our data type.
                NodeId nodeDataType = null;
                ReadDataType(context, node, ref nodeDataType);
                typeInfo = new TypeInfo(TypeInfo.GetBuiltInType(nodeDataType), nodeRank);
                if (typeInfo == null || typeInfo == TypeInfo.Unknown)
                {
                    // For an XmlElement node, a scalar UInt32 value is returned as the status code
                    // itself, and nothing is written.
                    if (DataTypeIds.XmlElement == nodeType)
                    {
                        typeInfo = TypeInfo.IsInstanceOfDataType(value, DataTypeIds.UInt32, ValueRanks.Scalar, context.NamespaceUris, context.TypeTable);

                        if (typeInfo != null)
                        {
                            return (StatusCode)(UInt32)value;
                        }
                    }

                    return StatusCodes.BadTypeMismatch;
                }
            }

            // A Null built-in type with a non-null value is classified by the value's CLR type:
            // bool, DateTime, any integer as Int64, any float as Double, otherwise String. Once
            // extension objects have been processed, nodeType keeps the container's type.
            if (typeInfo.BuiltInType == BuiltInType.Null && value != null)
            {
                if (value is Boolean)
                {
                    nodeType = TypeInfo.GetDataTypeId(typeof(Boolean));
                    typeInfo = new TypeInfo(BuiltInType.Boolean, nodeRank);
                }
                else if (value is DateTime)
                {
                    nodeType = TypeInfo.GetDataTypeId(typeof(DateTime));
                    typeInfo = new TypeInfo(BuiltInType.DateTime, nodeRank);
                }
                else if (Valrotia.Extensions.IsInteger(value))
                {
                    nodeType = TypeInfo.GetDataTypeId(typeof(Int64));
                    typeInfo = new TypeInfo(BuiltInType.Int64, nodeRank);
                }
                else if (Valrotia.Extensions.IsFloat(value))
                {
                    nodeType = TypeInfo.GetDataTypeId(typeof(Double));
                    typeInfo = new TypeInfo(BuiltInType.Double, nodeRank);
                }
                else
                {
                    if (!m_precessedExObjectTypes)
                        nodeType = TypeInfo.GetDataTypeId(typeof(String));
                    typeInfo = new TypeInfo(BuiltInType.String, nodeRank);
                }
                // nodeType is round-tripped through the canonical type to get the built-in type
                // the point can store, which is then compared with the value's class.
                BuiltInType type = OpcUaUtils.CanonicalTypeToDataType(OpcUaUtils.DataTypeToCanonicalType(nodeType));

                if (typeInfo.BuiltInType != type)
                {
                    // A mismatch is rejected unless the value is a ByteString bound for a Byte
                    // type, or extension objects have been processed, or the value is an
                    // ExtensionObject.
                    if (typeInfo.BuiltInType != BuiltInType.ByteString)
                    {
                        if (!m_precessedExObjectTypes && typeInfo.BuiltInType != BuiltInType.ExtensionObject)
                        {
                            return StatusCodes.BadTypeMismatch;
                        }
                    }
                    else
                    {
                        if (type != BuiltInType.Byte)
                            return StatusCodes.BadTypeMismatch;
                    }
                }
                else if (!OpcUaUtils.CheckValueType(type, nodeRank, value))
                {
                    return StatusCodes.BadTypeMismatch;
                }
            }

            if (nodeType == DataTypeIds.Byte)
            {
                // A null write to a Byte-typed node is stored as an empty byte array rather than
                // null.
                if (value == null)
                {
                    value = new byte[] { };
                }
            }

            if (indexRange != NumericRange.Empty)
            {
                // Writes only the addressed elements into the current node value and then writes
                // the merged value as a whole. A bad range or type returns before anything is
                // changed.
                result = OpcUaUtils.UpdateRange(ref nodeWrappedValue, value, indexRange);
                if (ServiceResult.IsBad(result))
                {
                    return result;
                }
                value = nodeWrappedValue;
            }
            SetValue(nodeState, value);
            // Records whether the node now holds null, which OnValueRead uses to tell a null write
            // apart from an empty string.
            if (nodeState.Value == null)
                isNull = true;
            else
                isNull = false;
            object writeValue = value;
            // For extension-object points, the new object is merged into the stored container and
            // serialized. The node then holds that string, and the point receives the same string.
            if (m_precessedExObjectTypes)
            {
                // process convert extensionobject to serialized string
                // reserve extentsion elements
                m_container = UaValueContainer.UaValueContainerHelper.SerializeToContainer(m_container, value as ExtensionObject);
                writeValue = UaValueContainer.Serialize(m_container);
                SetValue(nodeState, writeValue);
            }
            else
                writeValue = value;

            // The caller's status code and timestamp are converted to point quality and an OLE
            // Automation date before the write is queued.
            PointQuality writingQuality = OpcUaUtils.UAStatusToDAQuality(statusCode);
            double writingTimestamp = timestamp.ToOADate();
            // The write runs later on the server thread, so this method returns Good before the
            // point is updated, and a failure there is not reported to the client. The node id's
            // identifier is cast to string, so the node must have a string identifier.
            m_Thread.RunInThread(() =>
            {
                m_Thread.WritePoint((string)nodeState.NodeId.Identifier, writeValue, writingQuality, writingTimestamp);
            });
            return result;
        }
        private void GetValues(BaseVariableState nodeState, out object value, out NodeId dataType, out int valueRank)
		{
			// Each of the three branches reads the same three members. The subtype casts select
			// the member implementation each subtype exposes.
			DataPointVariableState variableState = nodeState as DataPointVariableState;
			DataPointPropertyState propertyState = nodeState as DataPointPropertyState;

			if (variableState != null)
			{
				value = variableState.WrappedValue.Value;
                dataType = variableState.DataType;
                valueRank = variableState.ValueRank;
                return;
			}

			if (propertyState != null)
			{
				value = propertyState.WrappedValue.Value;
                dataType = propertyState.DataType;
                valueRank = propertyState.ValueRank;
                return;
			}

			value = nodeState.WrappedValue.Value;
            dataType = nodeState.DataType;
            valueRank = nodeState.ValueRank;
        }
        public override void SetValue(
            BaseVariableState nodeState,
        object value)
        {
            // The value is assigned through the base property, then again through the
            // DataPointVariableState or DataPointPropertyState Value property when the node is one
            // of those.
            nodeState.Value = value;

            DataPointVariableState variableState = nodeState as DataPointVariableState;
            DataPointPropertyState propertyState = nodeState as DataPointPropertyState;

            if (variableState != null)
            {
                variableState.Value = value;
                return;
            }

            if (propertyState != null)
            {
                propertyState.Value = value;
            }
        }
        /// <summary>
        /// Handles an read operation on the data type.
        /// </summary>
        internal ServiceResult ReadDataType(
            ISystemContext context,
            NodeState node,
            ref NodeId value)
        {
            // Refreshes DataType from the point, returns it, and copies it onto the node being
            // read.
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }
            ServiceResult result = ServiceResult.Good;
            // After extension-object processing, DataType stays the container's type and the point
            // is not consulted.
            if (!m_precessedExObjectTypes)
            {
                // read point from the cache.
                // get the value.
                DataPoint point = m_Thread.LookupOrCreatePoint(m_pointName, null);
                if (point != null && point.Value != null && point.IsValid)
                {
                    // With a valid, non-null value, the value-aware path is used so that a
                    // serialized container keeps its extension-object DataType.
                    SetDataType(point.CanonicalType, point.Value);

                }
                else if (point != null)
                {
                    // For an invalid or null point value, DataType is set from the canonical type
                    // and a typed default is placed into Value. If that default is null, the
                    // point's own value is passed on instead.
                    SetDataType(point.CanonicalType);
                    InitializeValue(point.CanonicalType);
                    if (Value == null)
                        SetScalarDataType(point.CanonicalType, point.Value);
                    else
                        SetScalarDataType(point.CanonicalType, Value);
                }
            }

            value = DataType;
            BaseVariableState variable = node as BaseVariableState;
            if (variable != null)
            {
                variable.DataType = DataType;
            }
            return result;
        }

        void SetDataType(short canonicalType, object value)
        {
            // check for arrays.
            if ((canonicalType & (short)DataPointValueType.VT_ARRAY) == 0)
            {
                SetScalarDataType(canonicalType, value);
                return;
            }

            ValueRank = ValueRanks.OneDimension;
            // Array points are advertised as one-dimensional with a dimension of 1, whatever their
            // actual length.
            ArrayDimensions = new ReadOnlyList<UInt32>(new List<UInt32>() { 1 });

            // The canonical type is passed on with the array bit still set. The bit is removed
            // further down in SetDataType(short).
            SetScalarDataType(canonicalType, value);
        }
        void SetScalarDataType(short canonicalType, object value)
        {
            // check if the variant is a wrapped value.
            if (canonicalType == (short)DataPointValueType.VT_BSTR)
            {
                // A string value that deserializes to an extension-object container keeps the
                // container's DataType, and is never typed as plain String.
                UaValueContainer uaValueContainer = UaValueContainer.Deserialize(value);

                if (uaValueContainer != null && uaValueContainer.BuiltInType == BuiltInType.ExtensionObject)
                {
                    if (!m_precessedExObjectTypes)
                        DataType = uaValueContainer.DataType;
                    return;
                }

            }

            // An empty canonical type is advertised as BaseDataType. Every other type goes through
            // the array-aware SetDataType(short).
            if (canonicalType == (short)DataPointValueType.VT_EMPTY)
            {
                DataType = DataTypeIds.BaseDataType;
            }
            else
            {
                SetDataType(canonicalType);
            }
        }

        void SetDataType(short canonicalType)
        {
            // check for arrays.
            if ((canonicalType & ((int)DataPointValueType.VT_ARRAY)) == 0)
            {
                SetScalarDataType(canonicalType);
                return;
            }

            ValueRank = ValueRanks.OneDimension;
            ArrayDimensions = new ReadOnlyList<UInt32>(new List<UInt32>() { 1 });

            // Subtracting VT_ARRAY leaves the element type, which is valid here because the bit
            // was just found set. For example, VT_ARRAY|VT_I4 becomes VT_I4 and sets DataType to
            // Int32.
            short scalarValueType = (short)(canonicalType - (short)DataPointValueType.VT_ARRAY);
            SetScalarDataType(scalarValueType);
        }

        void SetScalarDataType(short canonicalType)
        {
            // Canonical types that are not listed leave DataType unchanged.
            DataPointValueType type = (DataPointValueType)canonicalType;
            switch (type)
            {
                case DataPointValueType.VT_I2:
                    DataType = TypeInfo.GetDataTypeId(typeof(Int16));
                    break;
                case DataPointValueType.VT_I4:
                case DataPointValueType.VT_INT:
                    DataType = TypeInfo.GetDataTypeId(typeof(Int32));
                    break;
                case DataPointValueType.VT_R4:
                    DataType = TypeInfo.GetDataTypeId(typeof(Single));
                    break;
                case DataPointValueType.VT_R8:
                    DataType = TypeInfo.GetDataTypeId(typeof(Double));
                    break;
                case DataPointValueType.VT_DECIMAL:
                    DataType = TypeInfo.GetDataTypeId(typeof(decimal));
                    break;
                case DataPointValueType.VT_I1:
                    DataType = TypeInfo.GetDataTypeId(typeof(sbyte));
                    break;
                case DataPointValueType.VT_UI1:
                    DataType = TypeInfo.GetDataTypeId(typeof(byte));
                    break;
                case DataPointValueType.VT_UI2:
                    DataType = TypeInfo.GetDataTypeId(typeof(UInt16));
                    break;
                case DataPointValueType.VT_UI4:
                case DataPointValueType.VT_UINT:
                    DataType = TypeInfo.GetDataTypeId(typeof(UInt32));
                    break;
                case DataPointValueType.VT_I8:
                    DataType = TypeInfo.GetDataTypeId(typeof(Int64));
                    break;
                case DataPointValueType.VT_UI8:
                    DataType = TypeInfo.GetDataTypeId(typeof(UInt64));
                    break;
                case DataPointValueType.VT_DATE:
                    DataType = TypeInfo.GetDataTypeId(typeof(DateTime));
                    break;
                case DataPointValueType.VT_BSTR:
                    DataType = TypeInfo.GetDataTypeId(typeof(String));
                    break;
                case DataPointValueType.VT_BOOL:
                    DataType = TypeInfo.GetDataTypeId(typeof(bool));
                    break;
            }
        }

        void InitializeValue(short canonicalType)
        {
            // check for arrays.
            if ((canonicalType & ((int)DataPointValueType.VT_ARRAY)) == 0)
            {
                // initializing a scalar value.
                DataPointValueType type = (DataPointValueType)canonicalType;

                switch (type)
                {
                    case DataPointValueType.VT_I2:
                    case DataPointValueType.VT_I4:
                    case DataPointValueType.VT_R4:
                    case DataPointValueType.VT_R8:
                    case DataPointValueType.VT_DECIMAL:
                    case DataPointValueType.VT_I1:
                    case DataPointValueType.VT_UI1:
                    case DataPointValueType.VT_UI2:
                    case DataPointValueType.VT_UI4:
                    case DataPointValueType.VT_I8:
                    case DataPointValueType.VT_UI8:
                    case DataPointValueType.VT_INT:
                    case DataPointValueType.VT_UINT:
                        // Every numeric type gets the same boxed Int32 zero, not a zero of its own
                        // CLR type.
                        Value = 0;
                        break;
                    case DataPointValueType.VT_DATE:
                        Value = default(DateTime);
                        break;
                    case DataPointValueType.VT_BSTR:
                        Value = String.Empty;
                        break;
                    case DataPointValueType.VT_BOOL:
                        Value = false;
                        break;
                    default:
                        Value = null;
                        break;
                }

                return;
            }

            // initializing an array value.
            short arrayType = (short)(canonicalType - (short)DataPointValueType.VT_ARRAY);

            switch ((DataPointValueType)arrayType)
            {
                case DataPointValueType.VT_I2:
                    Value = new Int16[0];
                    break;
                case DataPointValueType.VT_I4:
                case DataPointValueType.VT_INT:
                    Value = new Int32[0];
                    break;
                case DataPointValueType.VT_R4:
                    Value = new Single[0];
                    break;
                case DataPointValueType.VT_R8:
                    Value = new Double[0];
                    break;
                case DataPointValueType.VT_DECIMAL:
                    Value = new decimal[0];
                    break;
                case DataPointValueType.VT_I1:
                    Value = new sbyte[0];
                    break;
                case DataPointValueType.VT_UI1:
                    Value = new byte[0];
                    break;
                case DataPointValueType.VT_UI2:
                    Value = new UInt16[0];
                    break;
                case DataPointValueType.VT_UI4:
                case DataPointValueType.VT_UINT:
                    Value = new UInt32[0];
                    break;
                case DataPointValueType.VT_I8:
                    Value = new Int64[0];
                    break;
                case DataPointValueType.VT_UI8:
                    Value = new UInt64[0];
                    break;
                case DataPointValueType.VT_DATE:
                    Value = new DateTime[0];
                    break;
                case DataPointValueType.VT_BSTR:
                    Value = new String[0];
                    break;
                case DataPointValueType.VT_BOOL:
                    Value = new bool[0];
                    break;
                default:
                    Value = null;
                    break;
            }
        }
        /// <summary>
        /// Handles an read operation on the value rank.
        /// </summary>
        internal ServiceResult ReadValueRank(
            ISystemContext context,
            NodeState node,
            ref int value)
        {
            // Refreshes ValueRank from the point and copies it onto the node being read.
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }
            ServiceResult result = ServiceResult.Good;

            DataPoint point = m_Thread.LookupOrCreatePoint(m_pointName, null);
            if (point == null)
            {
                // Without a point, the current rank is returned. With an invalid point or a null
                // value, value keeps whatever the caller passed in.
                value = ValueRank;
            }
            // read point from the cache.            
            if (point != null && point.Value != null && point.IsValid)
            {
                SetDataType(point.CanonicalType, point.Value);
                value = ValueRank;
            }

            BaseVariableState variable = node as BaseVariableState;
            if (variable != null)
            {
                // The node always receives this instance's ValueRank, even when value was not
                // updated.
                variable.ValueRank = ValueRank;
            }
            return result;
        }

        /// <summary>
        /// Handles an read operation on the array dimensions.
        /// </summary>
        internal ServiceResult ReadArrayDimensions(
            ISystemContext context,
            NodeState node,
            ref IList<UInt32> value)
        {
            // Refreshes ArrayDimensions from the point and copies them onto the node being read.
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }
            ServiceResult result = ServiceResult.Good;

            DataPoint point = m_Thread.LookupOrCreatePoint(m_pointName, null);
            if (point == null)
            {
                value = ArrayDimensions;
            }
            else
            {
                // read point from the cache.            
                if (point != null && point.Value != null && point.IsValid)
                {
                    SetDataType(point.CanonicalType, point.Value);

                }
                else
                {
                    // When the point has no valid value, the dimensions are derived from the
                    // canonical type alone, with a typed default placed into Value.
                    SetDataType(point.CanonicalType);
                    InitializeValue(point.CanonicalType);
                    SetScalarDataType(point.CanonicalType, Value);
                }
                value = ArrayDimensions;
            }

            BaseVariableState variable = node as BaseVariableState;
            if (variable != null)
            {
                variable.ArrayDimensions = ArrayDimensions;
            }
            return result;
        }

        #region IAccessibleNodeState Members

        public void AddAccessibleGroup(string groupname) {
            // These three methods maintain the group set that IsAccessible checks by exact name.
            if (!m_GroupRoles.Contains(groupname))
                m_GroupRoles.Add(groupname);            
        }
        public void RemoveAccessibleGroup(string groupname) {
            if (m_GroupRoles.Contains(groupname))
                m_GroupRoles.Remove(groupname);            
        }
        public bool IsAccessible(string groupname) {
            return m_GroupRoles.Contains(groupname);
        }

        #endregion

        /// <summary>
        /// Handles an read operation on the accessLevel.
        /// </summary>
        public ServiceResult ReadAccessLevel(
            ISystemContext context,
            NodeState node,
            ref byte value)
        {
            ServiceResult result = ServiceResult.Good;
            // Recomputes the access level from the point's rights. The previous AccessLevel is
            // only the fallback used when no point exists.
            value = AccessLevel = ReadAccessLevel(AccessLevel);

            BaseVariableState variable = node as BaseVariableState;

            if (variable != null)
            {
                variable.AccessLevel = AccessLevel;
                return result;
            }
            return result;
        }

        /// <summary>
        /// Handles an read operation on the userAccessLevel.
        /// </summary>
        public ServiceResult ReadUserAccessLevel(
            ISystemContext context,
            NodeState node,
            ref byte value)
        {
            ServiceResult result = ServiceResult.Good;
            // UserAccessLevel is derived from AccessLevel by the same rule, so both always report
            // the same bits.
            value = UserAccessLevel = ReadAccessLevel(AccessLevel);

            BaseVariableState variable = node as BaseVariableState;
            if (variable != null)
            {
                variable.UserAccessLevel = UserAccessLevel;
            }
            return result;
        }

        public byte ReadAccessLevel(byte accessLevel)
        {
            DataPoint point = m_Thread.LookupOrCreatePoint(m_pointName, null);
            if (point == null)
            {
                return accessLevel;
            }
            // Read access is always granted when a point exists. Write access is added when the
            // point's AccessRights include Write, so a writable point yields CurrentRead plus
            // CurrentWrite, that is 1 + 2 = 3 under OPC UA's bit values.
            accessLevel = (byte)AccessLevels.CurrentRead;
            if (point != null)
            {
                if ((point.AccessRights & TagAttributeAccess.Write) != 0)
                {
                    accessLevel = (byte)(accessLevel + (byte)AccessLevels.CurrentWrite);
                }
            }
            return accessLevel;
        }

        private void AdjustNamespaceServer(DataAccessServer server, ApplicationConfiguration config, UaValueContainer container)
        {
            // Prepares a container's node ids before its nodes are created. Namespaces the server
            // does not know get temporary managers, and ids that already exist without being
            // recorded for this container's Url are moved to free ids.
            if (server == null || container == null || container.References == null)
            { 
                return;
            }
            List<int> NewNameSpaces = new List<int>();
            List<KeyValuePair<string, string>> NewNodeIdList = new List<KeyValuePair<string, string>>();
            foreach (UaValueContainer.UaReferenceValue nodeReference in container.References)
            {
                ushort nsIndex = nodeReference.NodeId.NamespaceIndex;
                // A namespace index with no entry in the server's table is collected for
                // registration after the scan.
                if (server.ServerInstance.NamespaceUris.GetString(nsIndex) == null)
                {
                    if (!NewNameSpaces.Contains(nsIndex))
                    {
                        NewNameSpaces.Add(nsIndex);
                    }
                }
                else if (nodeReference.NodeId.NamespaceIndex > 0)
                {
                    INodeManager nodeManager;
                    NodeState node = GetNodeState(nodeReference.NodeId, out nodeManager);
                    CustomNodeManager2 custom = nodeManager as CustomNodeManager2;
                    // Only ids that already exist are considered for a remap. An id already
                    // recorded under this Url is reused as is.
                    if (node != null)
                    {
                        string nodeIdStr = nodeReference.NodeId.ToString();
                        if (custom == null || !custom.CustomDisctonaryTypeIds.ContainsKey(container.Url) || 
                            custom.CustomDisctonaryTypeIds[container.Url] == null || 
                            !custom.CustomDisctonaryTypeIds[container.Url].Contains(nodeIdStr))
                        {
                            // if is unique then conltinue, if not reset the node
                            string format = "";                          
                            // should build a new one
                            switch (nodeReference.NodeId.IdType)
                            {
                                case IdType.Numeric:
                                    // Numeric ids get digits appended, so "ns=2;i=5" tries
                                    // "ns=2;i=50", "ns=2;i=51", and so on. String ids try "Foo-0",
                                    // "Foo-1", and so on.
                                    format = nodeIdStr + "{0}";
                                    break;
                                case IdType.String:
                                    format = nodeIdStr + "-{0}";
                                    break;
                                case IdType.Guid:
                                    // A Guid id has no placeholder, so every attempt tests the
                                    // same newly generated id.
                                    format = "ns=" + nodeReference.NodeId.NamespaceIndex + ";g=" + Guid.NewGuid().ToString();
                                    break;
                                default:
                                    continue;
                            }
                            // Tries up to 10000 candidates. A candidate already recorded for this
                            // Url is reused; otherwise the first one not in the address space is
                            // taken. If none qualifies, the id is kept.
                            for (int i = 0; i < 10000; i++)
                            {
                                NodeId newNodeId = new NodeId(String.Format(format, i));
                                if (custom != null && custom.CustomDisctonaryTypeIds.ContainsKey(container.Url) &&
                                    custom.CustomDisctonaryTypeIds[container.Url] != null && custom.CustomDisctonaryTypeIds[container.Url].Contains(newNodeId.ToString()))
                                {
                                    NewNodeIdList.Add(new KeyValuePair<string, string>(nodeIdStr, newNodeId.ToString()));
                                    break;
                                }
                                else if (GetNodeState(newNodeId, out nodeManager) == null)
                                {
                                    NewNodeIdList.Add(new KeyValuePair<string, string>(nodeIdStr, newNodeId.ToString()));
                                    break;                            
                                }
                            }
                        }
                    }
                }
            }
            // Each chosen replacement rewrites the matching node ids and reference targets in the
            // container, and also DataType when it names the moved id.
            foreach (KeyValuePair<string, string> kval in NewNodeIdList)
            {
                NodeId updateNode = new NodeId(kval.Key);
                NodeId resetNodeId = new NodeId(kval.Value);
                for (int i = 0; i < container.References.Count; i++)
                {
                    for (int j = 0; j < container.References[i].References.Count; j++)
                    {
                        if (container.References[i].References[j].NodeId == updateNode)
                        {
                            container.References[i].References[j].NodeId = resetNodeId;
                        }
                    }
                    if (container.References[i].NodeId == updateNode)
                    {
                        container.References[i].NodeId = resetNodeId;
                    }
                }
                if (DataType == updateNode)
                {
                    DataType = resetNodeId;
                }
            }
            if (NewNameSpaces.Count > 0)
            {
                // The collected indexes are appended, as decimal text, to the end of the server's
                // namespace table.
                List<string> nameSpaces = new List<string>(((StringTable)server.ServerInstance.NamespaceUris).ToArray());
                List <KeyValuePair<string, CustomNodeManager2>> lstnodeMgrs = new List<KeyValuePair<string, CustomNodeManager2>>();
                foreach (int newIndex in NewNameSpaces)
                {
                    string nsStr = newIndex.ToString();
                    // Each new namespace gets its own TempNodeManager, which is registered with
                    // the master node manager under its namespace text once the table has been
                    // updated.
                    lstnodeMgrs.Add(new KeyValuePair<string, CustomNodeManager2>(nsStr, new TempNodeManager(server.ServerInstance, config, new string[] { nsStr })));
                    nameSpaces.Add(newIndex.ToString());
                }

                server.ServerInstance.NamespaceUris.Update(nameSpaces);
                // create node Manager 
                foreach (KeyValuePair<string, CustomNodeManager2> kpair in lstnodeMgrs)
                {

                    // add node manager for each name spaces
                    server.ServerInstance.NodeManager.RegisterNamespaceManager(kpair.Key, kpair.Value);
                    List<INodeManager> nodeMgrs = null;
                    Dictionary<int, List<INodeManager>> innerDict = new Dictionary<int, List<INodeManager>>();
                    innerDict[0] = nodeMgrs = new List<INodeManager>();
                    // Registration receives a fresh manager list and a dictionary whose only entry
                    // maps key 0 to that list.
                    server.ServerInstance.NodeManager.RegisterNodeManager(kpair.Value, nodeMgrs, innerDict);
                }
            }
        }
    }
}
