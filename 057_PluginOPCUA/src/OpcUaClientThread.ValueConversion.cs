/*
 * Turns the DataValue read for an OPC UA node into the value stored on a client data point, and
 * declares the small helper types the client thread works with. ConvertValueToDataPoint switches
 * on the node's built-in type and value rank. It flattens Matrix values to their element arrays.
 * Most arrays become bracketed, space-separated strings, and integer and number arrays become
 * long[], ulong[] or double[]. Extension objects go through ConvertExtensionObjects. GetNodeClass
 * answers a node's class from the m_nodeIdNodeParameterPair cache, or else with a one-item
 * NodeClass attribute read on m_session. The nested types cover alarm condition and branch
 * tracking, queued writes, cached node attributes and a prefix-matching string comparer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.Cryptography.X509Certificates;

using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Client.Controls;

using Utils = Opc.Ua.Utils;
using Valrotia;

namespace Plugin_OPCUA
{
    public partial class OpcUaClientThread : OpcUaThread
    {
        #region Client Methods

        /// <summary>
        /// Array handling depends on valueRank, not on the runtime value: any rank of OneDimension
        /// or more takes the array path, and the element array is cast to the type named by
        /// builtInType. Any exception is caught at the end and traced with the point name. The
        /// method then returns whatever value held at that moment, which is the raw value unless a
        /// branch had already replaced it. For example, a Guid array of two Uuids comes back as
        /// "[u1 u2]", where each element is written with its own ToString.
        /// </summary>
        public object ConvertValueToDataPoint(string name, BuiltInType builtInType, int valueRank, DataValue dataValue, Session session, ClientPoint point)
        {
            // The raw value is the fallback result. It is returned unchanged when a branch does
            // not replace it or when a conversion throws before assigning.
            object value = dataValue.Value;
            try
            {
                // A null value is returned at once as null, so no branch below has to handle a
                // missing value.
                if (dataValue.Value == null)
                    return value;
                switch (builtInType)
                {
                    case BuiltInType.Guid:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            Uuid[] uuids = null;

                            // A multi-dimensional value arrives as a Matrix. Only its flat
                            // Elements array is used, so the dimensions are dropped and a 2x3
                            // matrix is written like a six-element array.
                            if (dataValue.Value is Matrix)
                                uuids = (Uuid[])((Matrix)dataValue.Value).Elements;
                            else
                                uuids = (Uuid[])dataValue.Value;

                            StringBuilder sb = new StringBuilder();

                            for (int ii = 0; ii < uuids.Length; ii++)
                            {
                                // An empty builder means this is the first element, so "[" is
                                // written in place of a separator. After that the builder is never
                                // empty again, even when an element's text is empty.
                                if (sb.Length > 0) { sb.Append(" "); } else { sb.Append("["); };

                                sb.Append(uuids[ii]);
                            }

                            // An empty array leaves the builder empty, so the result is an empty
                            // string and not "[]". The same holds for every array-to-string branch
                            // below.
                            if (sb.Length > 0) { sb.Append("]"); }

                            value = sb.ToString();
                        }
                        else
                        {
                            value = dataValue.Value;
                        }
                        break;
                    // Array elements are each wrapped in double quotes, for example ["s1" "s2"]. A
                    // scalar StatusCode becomes its numeric Code (a uint). Any other scalar falls
                    // back to the wrapped Variant's text.
                    case BuiltInType.StatusCode:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            StatusCode[] statusCodes = null;

                            if (dataValue.Value is Matrix)
                                statusCodes = (StatusCode[])((Matrix)dataValue.Value).Elements;
                            else
                                statusCodes = (StatusCode[])dataValue.Value;

                            StringBuilder sb = new StringBuilder();

                            for (int ii = 0; ii < statusCodes.Length; ii++)
                            {
                                if (sb.Length > 0) { sb.Append(" "); } else { sb.Append("["); };

                                sb.Append("\"");
                                sb.Append(statusCodes[ii]);
                                sb.Append("\"");
                            }

                            if (sb.Length > 0) { sb.Append("]"); }

                            value = sb.ToString();
                        }
                        else if (dataValue.Value is StatusCode)
                        {
                            StatusCode statusCode = (StatusCode)dataValue.Value;
                            value = statusCode.Code;
                        }
                        else
                            value = dataValue.WrappedValue.ToString();
                        break;
                    // The result is a long[] whatever the wire element type is. Variant elements
                    // go through their text, and int and long elements are widened directly. If
                    // the element array is of any other type, the list stays empty and an empty
                    // long[] is returned.
                    case BuiltInType.Integer:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            List<long> listValue = new List<long>();
                            object dimension = dataValue.Value;
                            if (dataValue.Value is Matrix)
                            {
                                dimension = ((Matrix)dataValue.Value).Elements;
                            }
                            if (dimension is Variant[])
                            {
                                foreach (var item in (Variant[])dimension)
                                {
                                    long iValue = 0;
                                    // TryParse leaves 0 on failure, so a Variant holding "abc" or
                                    // an out-of-range number adds 0 to the array. A Variant whose
                                    // Value is null throws here, and the outer catch then returns
                                    // the raw value.
                                    long.TryParse(item.Value.ToString(), out iValue);
                                    listValue.Add(iValue);
                                }
                            }
                            else if (dimension is int[])
                            {
                                foreach (var item in (int[])dimension)
                                {
                                    listValue.Add(item);
                                }
                            }
                            else if (dimension is long[])
                            {
                                foreach (var item in (long[])dimension)
                                {
                                    listValue.Add(item);
                                }
                            }
                            value = listValue.ToArray();
                        }
                        else
                            value = dataValue.Value;
                        break;
                    // Mirrors the Integer branch with ulong. Text that does not parse as unsigned,
                    // such as "-5", becomes 0. Element arrays other than Variant[], uint[] and
                    // ulong[] give an empty ulong[].
                    case BuiltInType.UInteger:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            List<ulong> listValue = new List<ulong>();
                            object dimension = dataValue.Value;
                            if (dataValue.Value is Matrix)
                            {
                                dimension = ((Matrix)dataValue.Value).Elements;
                            }
                            if (dimension is Variant[])
                            {
                                foreach (var item in (Variant[])dimension)
                                {
                                    ulong iValue = 0;
                                    ulong.TryParse(item.Value.ToString(), out iValue);
                                    listValue.Add(iValue);
                                }
                            }
                            else if (dimension is uint[])
                            {
                                foreach (var item in (uint[])dimension)
                                {
                                    listValue.Add(item);
                                }
                            }
                            else if (dimension is ulong[])
                            {
                                foreach (var item in (ulong[])dimension)
                                {
                                    listValue.Add(item);
                                }
                            }
                            value = listValue.ToArray();
                        }
                        else
                            value = dataValue.Value;
                        break;
                    // Only each element's Name is written, not its content, so a document's body
                    // is not kept. Null elements are written as the word null.
                    case BuiltInType.XmlElement:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            XmlElement[] xmlElements = null;

                            if (dataValue.Value is Matrix)
                                xmlElements = (XmlElement[])((Matrix)dataValue.Value).Elements;
                            else
                                xmlElements = (XmlElement[])dataValue.Value;

                            StringBuilder sb = new StringBuilder();

                            for (int ii = 0; ii < xmlElements.Length; ii++)
                            {
                                if (sb.Length > 0) { sb.Append(" "); } else { sb.Append("["); };

                                if (xmlElements[ii] == null)
                                {
                                    sb.Append("null");
                                    continue;
                                }

                                sb.Append(xmlElements[ii].Name);
                            }

                            if (sb.Length > 0) { sb.Append("]"); }

                            value = sb.ToString();
                        }
                        else
                            value = dataValue.WrappedValue.ToString();
                        break;
                    // Each NodeId is written with its own ToString. A scalar NodeId falls back to
                    // the wrapped Variant's text.
                    case BuiltInType.NodeId:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            NodeId[] nodeIds = null;

                            if (dataValue.Value is Matrix)
                                nodeIds = (NodeId[])((Matrix)dataValue.Value).Elements;
                            else
                                nodeIds = (NodeId[])dataValue.Value;

                            StringBuilder sb = new StringBuilder();

                            for (int ii = 0; ii < nodeIds.Length; ii++)
                            {
                                if (sb.Length > 0) { sb.Append(" "); } else { sb.Append("["); };

                                sb.Append(nodeIds[ii]);
                            }

                            if (sb.Length > 0) { sb.Append("]"); }

                            value = sb.ToString();
                        }
                        else
                            value = dataValue.WrappedValue.ToString();
                        break;
                    // Same joining rule as NodeId. Absolute ids are written as they stand, with no
                    // namespace table lookup.
                    case BuiltInType.ExpandedNodeId:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            ExpandedNodeId[] expandedNodeIds = null;

                            if (dataValue.Value is Matrix)
                                expandedNodeIds = (ExpandedNodeId[])((Matrix)dataValue.Value).Elements;
                            else
                                expandedNodeIds = (ExpandedNodeId[])dataValue.Value;

                            StringBuilder sb = new StringBuilder();

                            for (int ii = 0; ii < expandedNodeIds.Length; ii++)
                            {
                                if (sb.Length > 0) { sb.Append(" "); } else { sb.Append("["); };

                                sb.Append(expandedNodeIds[ii]);
                            }

                            if (sb.Length > 0) { sb.Append("]"); }

                            value = sb.ToString();
                        }
                        else
                            value = dataValue.WrappedValue.ToString();
                        break;
                    // Joins the QualifiedName texts. A scalar uses the wrapped Variant's text.
                    case BuiltInType.QualifiedName:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            QualifiedName[] qualifieds = null;

                            if (dataValue.Value is Matrix)
                                qualifieds = (QualifiedName[])((Matrix)dataValue.Value).Elements;
                            else
                                qualifieds = (QualifiedName[])dataValue.Value;

                            StringBuilder sb = new StringBuilder();

                            for (int ii = 0; ii < qualifieds.Length; ii++)
                            {
                                if (sb.Length > 0) { sb.Append(" "); } else { sb.Append("["); };

                                sb.Append(qualifieds[ii]);
                            }

                            if (sb.Length > 0) { sb.Append("]"); }

                            value = sb.ToString();
                        }
                        else
                            value = dataValue.WrappedValue.ToString();
                        break;
                    // Each LocalizedText contributes its own ToString, so locale information is
                    // only present if that method includes it.
                    case BuiltInType.LocalizedText:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            LocalizedText[] texts = null;

                            if (dataValue.Value is Matrix)
                                texts = (LocalizedText[])((Matrix)dataValue.Value).Elements;
                            else
                                texts = (LocalizedText[])dataValue.Value;

                            StringBuilder sb = new StringBuilder();

                            for (int ii = 0; ii < texts.Length; ii++)
                            {
                                if (sb.Length > 0) { sb.Append(" "); } else { sb.Append("["); };

                                sb.Append(texts[ii]);
                            }

                            if (sb.Length > 0) { sb.Append("]"); }

                            value = sb.ToString();
                        }
                        else
                            value = dataValue.WrappedValue.ToString();
                        break;
                    // For a Variant-typed array, the concrete element type is found with
                    // OpcUaUtils.GetVariantDataType. The same DataValue is then converted again
                    // under that type. The recursion stops after one level because the nested call
                    // never receives Variant. If the type is still Variant, the elements are
                    // joined as text.
                    case BuiltInType.Variant:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            BuiltInType builtInType2 = OpcUaUtils.GetVariantDataType(dataValue.Value);
                            if (builtInType2 != BuiltInType.Variant)
                            {
                                value = ConvertValueToDataPoint(name, builtInType2, valueRank, dataValue, session, point);
                            }
                            else
                            {
                                Variant[] variants = null;

                                if (dataValue.Value is Matrix)
                                    variants = (Variant[])((Matrix)dataValue.Value).Elements;
                                else
                                    variants = (Variant[])dataValue.Value;

                                StringBuilder sb = new StringBuilder();

                                for (int ii = 0; ii < variants.Length; ii++)
                                {
                                    if (sb.Length > 0) { sb.Append(" "); } else { sb.Append("["); };

                                    sb.Append(variants[ii]);
                                }

                                if (sb.Length > 0) { sb.Append("]"); }

                                value = sb.ToString();
                            }
                        }
                        else
                            value = dataValue.Value;
                        break;
                    // ByteString has its own try block, so a failed cast gives the wrapped
                    // Variant's text and not the raw value. An array is written as quoted strings,
                    // one per element, with null elements written as "null". A scalar byte[]
                    // becomes a single hex string. An array whose elements are not byte[][] keeps
                    // the raw value.
                    case BuiltInType.ByteString:
                        try
                        {
                            if (valueRank >= ValueRanks.OneDimension)
                            {
                                object dimension = dataValue.Value;

                                if (dataValue.Value is Matrix)
                                    dimension = ((Matrix)dataValue.Value).Elements;

                                if (dimension is byte[][])
                                {
                                    StringBuilder sb = new StringBuilder();

                                    foreach (byte[] arrays in (byte[][])dimension)
                                    {

                                        if (sb.Length > 0) { sb.Append(" "); } else { sb.Append("["); };
                                        sb.Append("\"");
                                        if (arrays != null)
                                        {
                                            sb.Append(Utils.ToHexString(arrays));
                                        }
                                        else
                                            sb.Append("null");
                                        sb.Append("\"");
                                    }
                                    if (sb.Length > 0) { sb.Append("]"); }

                                    value = sb.ToString();
                                }
                            }
                            else
                            {
                                if (dataValue.Value is byte[])
                                {
                                    value = Utils.ToHexString((dataValue.Value as byte[]));
                                }
                                else
                                    value = dataValue.Value;
                            }
                        }
                        catch
                        {
                            value = dataValue.WrappedValue.ToString();
                        }
                        break;
                    // Extension objects are converted by ConvertExtensionObjects. If that throws,
                    // the result is the wrapped Variant's text.
                    case BuiltInType.ExtensionObject:
                        try
                        {
                            value = ConvertExtensionObjects(valueRank, dataValue, session, point);
                        }
                        catch
                        {
                            value = dataValue.WrappedValue.ToString();
                        }
                        break;
                    // Only a Variant[] element array is turned into a double[], parsed through
                    // each element's text with 0 for text that does not parse. Typed numeric
                    // arrays and scalars keep the raw value.
                    case BuiltInType.Number:
                        if (valueRank >= ValueRanks.OneDimension)
                        {
                            List<double> listValue = new List<double>();
                            object dimension = dataValue.Value;
                            if (dataValue.Value is Matrix)
                            {
                                dimension = ((Matrix)dataValue.Value).Elements;
                            }
                            if (dimension is Variant[])
                            {
                                foreach (var item in (Variant[])dimension)
                                {
                                    double iValue = 0;
                                    double.TryParse(item.Value.ToString(), out iValue);
                                    listValue.Add(iValue);
                                }
                                value = listValue.ToArray();
                            }
                            else
                                value = dataValue.Value;
                        }
                        else
                            value = dataValue.Value;
                        break;
                    // Any other built-in type is checked at runtime for a scalar or array
                    // ExtensionObject before the general helper is used. This catches structured
                    // values whose declared type is not ExtensionObject.
                    default:
                        if (dataValue.Value is ExtensionObject)
                        {
                            try
                            {
                                value = ConvertExtensionObjects(valueRank, dataValue, session, point);
                            }
                            catch
                            {
                                value = dataValue.WrappedValue.ToString();
                            }
                        }
                        //For Array or Muti-Dimensional ExtensionObjects
                        else if (dataValue.Value is ExtensionObject[])
                        {
                            try
                            {
                                value = ConvertExtensionObjects(valueRank, dataValue, session, point);
                            }
                            catch
                            {
                                value = dataValue.WrappedValue.ToString();
                            }
                        }
                        else
                        {
                            // All remaining types, such as Boolean, String or DateTime, are handed
                            // to OpcUaUtils.ConvertExObjectToDataPoint together with the declared
                            // type and rank.
                            value = OpcUaUtils.ConvertExObjectToDataPoint(name, builtInType, valueRank, dataValue);
                        }
                        break;
                }
            }
            catch (Exception exOuter)
            {
                string errorString = exOuter.Message;

                // A ServiceResultException carries a status code, so its message is rebuilt by
                // OpcUaUtils.GetErrorMessage. Other exceptions log their plain Message.
                ServiceResultException SRException = exOuter as ServiceResultException;
                if (SRException != null)
                    errorString = OpcUaUtils.GetErrorMessage(SRException.StatusCode, SRException.Message);

                Utils.Trace(Utils.TraceMasks.Error, _("UA Clinet: {0}. data point name={1}"), errorString, name);
            }
            return value;
        }

        /// <summary>
        /// Only a rank of exactly OneDimension takes the array path. Every item is converted by
        /// ExtensionObjectToDataPointValue, quoted, and joined with spaces inside brackets. Any
        /// other rank is treated as a scalar. In that case a value that is not a single
        /// ExtensionObject, including a multi-dimensional array, becomes the wrapped Variant's
        /// text.
        /// </summary>
        private object ConvertExtensionObjects(int valueRank, DataValue dataValue, Session session, ClientPoint point)
        {
            object value;
            //Check if it is an Array
            if (valueRank == ValueRanks.OneDimension)
            {
                // "[" is written before any item, so the builder is never empty at the closing
                // check. An empty array therefore gives "[]", unlike the array branches in
                // ConvertValueToDataPoint, which give an empty string.
                StringBuilder sb = new StringBuilder();
                sb.Append("[");
                ExtensionObject[] extData = dataValue.Value as ExtensionObject[];
                if (extData != null)
                {
                    bool start = true;
                    foreach (var item in extData)
                    {
                        if (!start) { sb.Append(" "); }
                        object extValue = ExtensionObjectToDataPointValue(dataValue, item, session, point, valueRank);
                        sb.Append("\"");
                        // A null result from the item conversion throws here. Every caller in
                        // ConvertValueToDataPoint catches that and falls back to the wrapped
                        // Variant's text.
                        sb.Append(extValue.ToString());
                        sb.Append("\"");
                        start = false;
                    }
                }
                else
                {
                    // When the value is not an ExtensionObject[], its Variant text is placed
                    // inside the brackets, giving for example "[text]".
                    sb.Append(dataValue.WrappedValue.ToString());
                }
                if (sb.Length > 0) { sb.Append("]"); }

                value = sb.ToString();
            }
            else
            {
                //Check if it implements ExtensionObject Class
                if (dataValue.Value is ExtensionObject)
                {
                    value = ExtensionObjectToDataPointValue(dataValue, dataValue.Value as ExtensionObject, session, point, valueRank);
                }
                else
                {
                    value = dataValue.WrappedValue.ToString();
                }
            }
            return value;
        }

        /// <summary>
        /// Returns true when the class is known. On false, nodeClass stays at its default of
        /// Object. The cache m_nodeIdNodeParameterPair is checked first, so the server is read only
        /// for nodes not already described there.
        /// </summary>
        private bool GetNodeClass(NodeId nodeId, string browseName, out NodeClass nodeClass, string errorMsg)
        {
            DataValueCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            List<NodeId> nodeIds = new List<NodeId>();
            bool found = false;
            nodeClass = NodeClass.Object;
            try
            {
                if (m_nodeIdNodeParameterPair.ContainsKey(nodeId))
                {
                    nodeClass = m_nodeIdNodeParameterPair[nodeId].nodeClass;
                    found = true;
                }
                else
                {
                    nodeIds.Add(nodeId);
                    // A single NodeClass attribute read on m_session, with the batch size taken
                    // from ConnectionConfig.MaxRequestItemCount.
                    OpcUaUtils.BatchRead(m_session, nodeIds, new uint[] { Attributes.NodeClass }, (int)ConnectionConfig.MaxRequestItemCount, out results, out diagnosticInfos);
                    // Only the first result's status is checked, which matches the one node
                    // requested. A read that returns no results, or a bad status, goes to the
                    // error message branch.
                    if (results.Count > 0 && StatusCode.IsGood(results[0].StatusCode))
                    {
                        NodeClass[] nodeClasses = results.Select(x => (NodeClass)x.Value).ToArray();
                        if (nodeClasses.Length != 0)
                        {
                            nodeClass = nodeClasses[0];
                            found = true;
                        }
                        else
                        {
                            found = false;
                        }
                    }
                    else
                    {
                        // A missing or unreadable node is reported as not found rather than
                        // thrown. Reads that throw get the same message in the catch below.
                        errorMsg = string.Format(_("Could not build using NodeId because the node may not exist on the server so build again using the browse API. NodeId='{0}', BrowseName='{1}', ConnectionName='{2}'"), nodeId.ToString(), browseName, m_connectionConfig.ConnectionName);
                        found = false;
                    }
                }
            }
            catch
            {
                errorMsg = string.Format(_("Could not build using NodeId because the node may not exist on the server so build again using the browse API. NodeId='{0}', BrowseName='{1}', ConnectionName='{2}'"), nodeId.ToString(), browseName, m_connectionConfig.ConnectionName);
                found = false;
            }
            return found;
        }

        /// <summary>
        /// A NodeId that also carries the ClientPoint it belongs to. It can be built from an
        /// existing NodeId or from a NodeId string.
        /// </summary>
        class ClientNodeId : NodeId
        {
            public ClientPoint Point;

            public ClientNodeId(NodeId value, ClientPoint point) : base(value)
            {
                this.Point = point;
            }

            public ClientNodeId(string text, ClientPoint point) : base(text)
            {
                this.Point = point;
            }
        }
        /// <summary>
        /// Holds one alarm condition branch's latest state, together with a pending confirm request
        /// and its comment.
        /// </summary>
        private class UABranchStatus
        {
            public Opc.Ua.AlarmConditionState State { get; set; }
            public bool HavePendingConfirm { get; private set; }
            public string PendingConfirmComment { get; private set; }

            public UABranchStatus(Opc.Ua.AlarmConditionState state)
            {
                State = state;
            }

            /// <summary>
            /// The comment and the flag are always set together, so the comment is also replaced
            /// when confirmation is turned off.
            /// </summary>
            public void SetPendingConfirm(string comment, bool enable)
            {
                PendingConfirmComment = comment;
                HavePendingConfirm = enable;
            }
        }

        /// <summary>
        /// Maintains the state of a condition.
        /// </summary>
        private class UAConditionStatus : AEConditionStatus
        {
            /// <summary>
            /// HavePendingConfirm and PendingConfirmComment apply to the condition itself.
            /// BranchConditions holds its branches keyed by branch NodeId.
            /// </summary>
            public bool HavePendingConfirm { get; private set; }
            public string PendingConfirmComment { get; private set; }
            public Dictionary<NodeId, UABranchStatus> BranchConditions { get; private set; }
            public AlarmConditionState LastConditionState { get; set; }
            public NodeId EventIdNodeId { get; set; }

            public UAConditionStatus()
            {
                BranchConditions = new Dictionary<NodeId, UABranchStatus>();
            }

            /// <summary>
            /// Branches are keyed by BranchId.Value. A repeated branch id replaces only its State
            /// and keeps that branch's pending confirm settings.
            /// </summary>
            public void AddBranch(AlarmConditionState branchState)
            {
                if (!BranchConditions.ContainsKey(branchState.BranchId.Value))
                {
                    BranchConditions.Add(branchState.BranchId.Value, new UABranchStatus(branchState));
                }
                else
                {
                    BranchConditions[branchState.BranchId.Value].State = branchState;
                }
            }

            /// <summary>
            /// Turning confirmation on is copied to every branch known at this moment. Turning it
            /// off clears only the condition's own flag, so the branches keep theirs. Branches
            /// added later do not inherit the setting.
            /// </summary>
            public void SetPendingConfirm(string comment, bool enable)
            {
                PendingConfirmComment = comment;
                HavePendingConfirm = enable;

                if (enable)
                {
                    foreach (UABranchStatus branchStatus in BranchConditions.Values)
                    {
                        branchStatus.SetPendingConfirm(comment, enable);
                    }
                }
            }

            /// <summary>
            /// Returns null for a null condition, a missing or null branch id, or a branch that was
            /// never added through AddBranch.
            /// </summary>
            public UABranchStatus GetBranch(AlarmConditionState condition)
            {
                UABranchStatus branchStatus = null;

                if (!NodeId.IsNull(condition?.BranchId?.Value) && BranchConditions.ContainsKey(condition.BranchId.Value))
                {
                    branchStatus = BranchConditions[condition.BranchId.Value];
                }

                return branchStatus;
            }
        }

        /// <summary>
        /// For storing a reference to a OPC point for subscription callbacks.
        /// </summary>
        private class ReceiveDataPoint
        {
            /// <summary>
            /// Initializes an instance with the specified name.
            /// </summary>
            /// <param name="name"></param>
            public ReceiveDataPoint(string name)
            {
                this.Name = name;
            }

            /// <summary>
            /// The tag name.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// The last value received from OPC.
            /// </summary>
            public string LatestValue { get; set; }
        }

        /// <summary>
        /// A point value, quality and timestamp waiting to be written, with Metadata attached. All
        /// constructors pass straight through to PointVQT.
        /// </summary>
        internal class WaitingVqt : PointVQT
        {
            public PointMetaInfo Metadata;

            public WaitingVqt() : base()
            {
            }
            public WaitingVqt(DataPoint point) : base(point)
            {
            }
            public WaitingVqt(string name, object value, PointQuality quality, double timestamp) :base(name,value,quality,timestamp)
            {
            }
            public WaitingVqt(string name, object value, PointQuality quality, double timestamp,PointVQTFlags flags) :base(name,value,quality,timestamp,flags)
            {
            }
        }

        /// <summary>
        /// A batch of waiting values that share one set of write flags.
        /// </summary>
        class WaitingPointArray
        {
            public WaitingVqt[] Points;
            public PointWrite WriteFlags;
            public WaitingPointArray(WaitingVqt[] points,PointWrite flags)
            {
                Points = points;
                WriteFlags = flags;
            }
        }
        /// <summary>
        /// Two entries are equal when they have the same point name, the same write flags and
        /// Metadata that is equal under ==. The sequence field plays no part in equality.
        /// </summary>
        class WaitingPoint : IEquatable<WaitingPoint>
        {
            public WaitingVqt Point;
            public PointWrite WriteFlags;
            public int sequence;
            public WaitingPoint(WaitingVqt point,PointWrite flags)
            {
                Point = point;
                WriteFlags = flags;
            }

            public bool Equals(WaitingPoint other)
            {
                return (this.Point.Name == other.Point.Name) && (this.WriteFlags == other.WriteFlags) && (this.Point.Metadata == other.Point.Metadata);
            }
        }

        /// <summary>
        /// Carries the write request nodes and their client points together through an asynchronous
        /// write.
        /// </summary>
        internal class AsyncWriteState
        {
            public WriteValueCollection NodesToWrite;
            public List<ClientPoint> PointsToWrite;

            public AsyncWriteState(WriteValueCollection nodesToWrite,List<ClientPoint> pointsToWrite)
            {
                NodesToWrite = nodesToWrite;
                PointsToWrite = pointsToWrite;
            }
        }

        /// <summary>
        /// Attributes kept for one node: its value type, a mapped value type, value rank, access
        /// level, .NET type, type NodeId, node class and last value. GetNodeClass reads nodeClass
        /// from these entries.
        /// </summary>
        public class NodeParameters
        {
            public NodeParameters(NodeId nodeid)
            {
                nodeId = nodeid;
            }
            public NodeId nodeId;
            public BuiltInType uaValueType;
            public BuiltInType uaValueTypeMap;
            public int uaValueRanks;
            public Byte uaAccessLevels;
            public Type varType;
            public NodeId varTypeId;
            public NodeClass nodeClass;
            public object Value;
        }

        /// <summary>
        /// A static set shared by every instance. Lookups are exact and case-sensitive, so
        /// "eurange" does not match "EURange".
        /// </summary>
        public static HashSet<string> WellKnownMetaProperties = new HashSet<string>() {
            "InstrumentRange",
            "EURange",
            "EngineeringUnits",
            "FalseState",
            "TrueState",
            "Description"
        };

        /// <summary>
        /// Compare returns 0 when the first string starts with the second, so Compare("EURange",
        /// "EU") is 0 while Compare("EU", "EURange") is not. For strings that do not start with the
        /// target, culture-sensitive CompareTo decides the order. Equals and GetHashCode use plain
        /// whole-string equality.
        /// </summary>
        private class StartsWithComparer : StringComparer
        {
            public override int Compare(string inList, string target)
            {
                if (!inList.StartsWith(target))
                    return inList.CompareTo(target);

                return 0;
            }

            public override bool Equals(string x, string y)
            {
                if (x.Equals(y))
                    return true;
                return false;
            }

            public override int GetHashCode(string obj)
            {
                return obj.GetHashCode();
            }
        }
        #endregion

    }
}
