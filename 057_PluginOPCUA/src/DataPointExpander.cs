using System;
using System.Collections.Generic;
using Opc.Ua;
using Opc.Ua.Client;
using Valrotia;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Base of the expanders that show a structured value of an OPC UA node as one hub point per
    /// field, below the node's point, and write a changed field back as the whole structure.
    /// </summary>
    public abstract class DataPointExpander : ExObjectExpander
    {
        protected OpcUaClientThread m_parentThread;
        protected DataModel<ClientPoint> m_dataModel;

        /// <summary>
        /// The field points by full name.
        /// </summary>
        protected Dictionary<string, ClientPoint> m_datapoints = new Dictionary<string, ClientPoint>();

        /// <summary>
        /// The last decoded value of each field, by the full name of its point.
        /// </summary>
        protected Dictionary<string, FieldValue> m_fieldValues = new Dictionary<string, FieldValue>();

        protected DataPointExpander(Session session, NodeId nodeId, int valueRank, OpcUaBehaviorType writeBehaviorType,
            OpcUaClientThread parentThread, DataModel<ClientPoint> dataModel)
            : base(session, nodeId, valueRank, writeBehaviorType)
        {
            m_parentThread = parentThread;
            m_dataModel = dataModel;
        }

        /// <summary>
        /// The point of the node whose structure is expanded.
        /// </summary>
        public ClientPoint ParentDataPoint { get; set; }

        /// <summary>
        /// Set when field points were added to the model since the model was last sent to the hub.
        /// </summary>
        public bool IsPendingModels { get; set; }

        /// <summary>
        /// Takes a new value of the node's structure into its field points.
        /// </summary>
        public abstract void OnNotification(DataValue dataValue, ExtensionObject exObj, ClientPoint parentPoint);

        /// <summary>
        /// A field point changed: a change made in the hub goes back to the node.
        /// </summary>
        protected abstract void DataPoint_OnChanged(DataPointBase point, PointVQT previous, ChangeFlags flags);

        /// <summary>
        /// Puts the field's value in its point "&lt;parent&gt;.&lt;field&gt;", made (as a property
        /// of the parent that shares the parent's node and access) the first time the field is
        /// seen.
        /// </summary>
        protected void UpdateFieldValue(ClientPoint parentPoint, FieldValue field)
        {
            ClientPoint memberPoint = m_parentThread.LookupOrCreatePoint(parentPoint.FullName + "." + field.Name, null) as ClientPoint;
            if (memberPoint == null)
                return;
            if (!m_datapoints.ContainsKey(memberPoint.FullName))
            {
                memberPoint.Expander = this;
                memberPoint.IsStructureField = true;
                memberPoint.Node = parentPoint.Node;
                memberPoint.NodeId = parentPoint.NodeId;
                memberPoint.AccessLevels = parentPoint.AccessLevels;
                memberPoint.BuiltInType = ExtensionObjectUtils.GetBuiltInType(field);
                memberPoint.BuiltInTypeMap = memberPoint.BuiltInType;
                memberPoint.CanonicalType = OpcUaUtils.BuiltinTypeToCanonicalType(memberPoint.BuiltInType);
                memberPoint.ExtensionObject = parentPoint.ExtensionObject;
                m_datapoints.Add(memberPoint.FullName, memberPoint);
                m_dataModel.AddProperty(memberPoint, parentPoint);
                memberPoint.OnChanged += DataPoint_OnChanged;
                IsPendingModels = true;
            }
            memberPoint.Value = field.Value;
            m_fieldValues[memberPoint.FullName] = field;
        }

        /// <summary>
        /// Writes the parent's structure (with the changed field) to the parent's node.
        /// </summary>
        protected void WriteNodeValue(DataPointBase point, ClientPoint memberPoint, NumericRange range)
        {
            NodeId nodeId = ExpandedNodeId.ToNodeId(ParentDataPoint.NodeId, m_session.NamespaceUris);
            var nodesToWrite = new WriteValueCollection
            {
                new WriteValue
                {
                    NodeId = nodeId,
                    AttributeId = Attributes.Value,
                    IndexRange = range.IsEmpty ? null : range.ToString(),
                    Value = new DataValue(new Variant(ParentDataPoint.ExtensionObject))
                }
            };
            StatusCodeCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            m_session.Write(null, nodesToWrite, out results, out diagnosticInfos);
            if (results.Count != 1 || StatusCode.IsBad(results[0]))
                Utils.Trace(Utils.TraceMasks.Error, "UA Client: Failed to write the structure of {0}: {1}", memberPoint.FullName, results.Count == 1 ? results[0].ToString() : "no result");
        }
    }
}
