/*
 * Turns a point's stored array into typed OPC UA arrays, and reads and maps OPC UA data-type
 * metadata for the client thread. GetNodeParameters reads five attributes per node in batches from
 * m_session. It passes each DataType id and ValueRank to ConvertDataType, which resolves a
 * built-in type through FindBuiltinType and ConvertDataTypeNode. FindBuiltinType caches its
 * answers in BuiltinTypeCache and climbs supertypes through GetParentType. ConvertArrayValue
 * builds arrays keyed on a point's mapped built-in type, and AsyncWriteCompleted re-queues points
 * whose asynchronous write failed to m_valueSynchronizer. m_connectCancelFlag is polled in the
 * browse helpers so a cancelled connect stops further reads and type lookups.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Xml;
using System.ServiceModel;

using Aga.Controls.Tree;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Client.Controls;
using Opc.Ua.Server;
using Opc.Ua.Configuration;

using Valrotia;


namespace Plugin_OPCUA
{
    public partial class OpcUaClientThread : OpcUaThread
    {
        #region Main
        /// <summary>
        /// Returns the array to write for point p, chosen by p.BuiltInTypeMap. Most numeric and
        /// date cases go to an OpcUaUtils helper that fills indexRange itself. Text-like cases
        /// (Guid, XmlElement, NodeId, ExpandedNodeId, QualifiedName, LocalizedText) expect p.Value
        /// to be a string array and convert each element here. For those, indexRange spans the
        /// whole array: three input strings give NumericRange(0, 2).
        /// </summary>
        public static object ConvertArrayValue(ClientPoint p, out NumericRange indexRange)
        {
            // p.Value is the fallback result. A StatusCode point whose value is not a uint array
            // returns it unchanged.
            object value = p.Value;
            // Default range, kept for every locally built array that turns out empty, since the
            // range below is only set when Length > 0.
            indexRange = new NumericRange();
            // The switch uses the map type rather than the collapsed type. ConvertDataType reduces
            // Guid, NodeId and similar types to String, so only the map type still tells them
            // apart.
            var uaValueType = p.BuiltInTypeMap;
            switch (uaValueType)
            {
                case BuiltInType.Boolean:
                    value = OpcUaUtils.ConvertBooleanArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.Byte:
                    value = OpcUaUtils.ConvertByteArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.Int32:
                case BuiltInType.Enumeration:
                    // Enumeration values are sent as Int32 arrays, matching ConvertDataType, which
                    // gives Enumeration the int or int[] CLR type.
                    value = OpcUaUtils.ConvertInt32ArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.Double:
                    value = OpcUaUtils.ConvertDoubleArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.Float:
                    value = OpcUaUtils.ConvertFloatArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.Guid:
                    // The cast throws InvalidCastException if p.Value is not a string array.
                    // Nothing in this method catches it, so it reaches the caller.
                    var guids = (string[])p.Value;
                    var guidValue = new Guid[guids.Length];
                    for (var ii = 0; ii < guids.Length; ii++)
                    {
                        try
                        {
                            // An element that fails to parse keeps the default Guid value and is
                            // traced with its index. The rest of the array is still converted and
                            // written.
                            guidValue[ii] = Guid.Parse(guids[ii]);
                        }
                        catch (Exception ex)
                        {
                            Utils.Trace(Utils.TraceMasks.StackTrace,
                                "{0} Conversion failed: {1}:Index={2}",
                                p.Name, ex.Message, ii);
                        }
                    }

                    // Example: for five entries the range becomes 0..4. An empty input keeps the
                    // default range set above.
                    if (guidValue.Length > 0)
                        indexRange = new NumericRange(0, guidValue.Length - 1);
                    value = guidValue;
                    break;
                case BuiltInType.Int16:
                    value = OpcUaUtils.ConvertInt16ArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.Int64:
                    value = OpcUaUtils.ConvertInt64ArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.SByte:
                    value = OpcUaUtils.ConvertSByteArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.UInt16:
                    value = OpcUaUtils.ConvertUInt16ArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.UInt32:
                    value = OpcUaUtils.ConvertUInt32ArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.UInt64:
                    value = OpcUaUtils.ConvertUInt64ArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.XmlElement:
                    {
                        // One XmlDocument is reused for every element, and each LoadXml replaces
                        // its content before the root element is stored.
                        var xmls = (string[])p.Value;
                        var xmlValue = new XmlElement[xmls.Length];
                        var xmlDocument = new XmlDocument();
                        for (var ii = 0; ii < xmls.Length; ii++)
                        {
                            try
                            {
                                // Text that is not well-formed XML falls back to the catch, which
                                // creates an element named by the raw string instead.
                                xmlDocument.LoadXml(xmls[ii]);
                                value = xmlDocument.DocumentElement;
                                xmlValue[ii] = xmlDocument.DocumentElement;
                            }
                            catch
                            {
                                var element = xmlDocument.CreateElement(xmls[ii]);
                                xmlValue[ii] = element;
                            }
                        }

                        if (xmlValue.Length > 0)
                            indexRange = new NumericRange(0, xmlValue.Length - 1);
                        value = xmlValue;
                    }
                    break;
                case BuiltInType.NodeId:
                    {
                        // Each string is first parsed as NodeId text. If parsing throws, the
                        // constructor that takes the raw string is used, so one bad entry does not
                        // drop the whole write.
                        var nodes = (string[])p.Value;
                        var nodeIdValue = new NodeId[nodes.Length];
                        for (var ii = 0; ii < nodes.Length; ii++)
                        {
                            try
                            {
                                nodeIdValue[ii] = NodeId.Parse(nodes[ii]);
                            }
                            catch
                            {
                                nodeIdValue[ii] = new NodeId(nodes[ii]);
                            }
                        }

                        if (nodeIdValue.Length > 0)
                            indexRange = new NumericRange(0, nodeIdValue.Length - 1);
                        value = nodeIdValue;
                        break;
                    }
                case BuiltInType.ExpandedNodeId:
                    {
                        var nodes = (string[])p.Value;
                        var nodeIdValue = new ExpandedNodeId[nodes.Length];
                        for (var ii = 0; ii < nodes.Length; ii++)
                        {
                            try
                            {
                                // Same parse-then-construct fallback as the NodeId case, applied
                                // to ExpandedNodeId.
                                nodeIdValue[ii] = ExpandedNodeId.Parse(nodes[ii]);
                            }
                            catch
                            {
                                nodeIdValue[ii] = new ExpandedNodeId(nodes[ii]);
                            }
                        }

                        if (nodeIdValue.Length > 0)
                            indexRange = new NumericRange(0, nodeIdValue.Length - 1);
                        value = nodeIdValue;
                        break;
                    }
                case BuiltInType.StatusCode:
                    // Only a uint array is wrapped. Any other value shape skips this block and
                    // leaves value and indexRange at their defaults.
                    if (p.Value is uint[])
                    {
                        var statuses = (uint[])p.Value;
                        var statusValues = new StatusCode[statuses.Length];
                        for (var ii = 0; ii < statuses.Length; ii++)
                        {
                            // Each raw uint becomes a StatusCode one to one, so the output has the
                            // same length and order as the input.
                            statusValues[ii] = new StatusCode(statuses[ii]);
                        }

                        if (statusValues.Length > 0)
                            indexRange = new NumericRange(0, statusValues.Length - 1);
                        value = statusValues;
                    }
                    break;
                case BuiltInType.QualifiedName:
                    {
                        // Like the NodeId case, each entry is parsed first and built with the
                        // string constructor when parsing throws.
                        var qualifieds = (string[])p.Value;
                        var qualifiedValue = new QualifiedName[qualifieds.Length];
                        for (var ii = 0; ii < qualifieds.Length; ii++)
                        {
                            try
                            {
                                qualifiedValue[ii] = QualifiedName.Parse(qualifieds[ii]);
                            }
                            catch
                            {
                                qualifiedValue[ii] = new QualifiedName(qualifieds[ii]);
                            }
                        }

                        if (qualifiedValue.Length > 0)
                            indexRange = new NumericRange(0, qualifiedValue.Length - 1);
                        value = qualifiedValue;
                        break;
                    }
                case BuiltInType.LocalizedText:
                    {
                        var locals = (string[])p.Value;
                        var localValue = new LocalizedText[locals.Length];
                        for (var ii = 0; ii < locals.Length; ii++)
                        {
                            // No try/catch here: each string goes straight through
                            // LocalizedText.ToLocalizedText.
                            localValue[ii] = LocalizedText.ToLocalizedText(locals[ii]);
                        }

                        if (localValue.Length > 0)
                            indexRange = new NumericRange(0, localValue.Length - 1);
                        value = localValue;
                        break;
                    }
                case BuiltInType.DateTime:
                    value = OpcUaUtils.ConvertDateTimeArrayValue(p.Value, out indexRange, false);
                    break;
                case BuiltInType.Variant:
                    // A Variant point holding strings goes through the string helper. Any other
                    // Variant value is dispatched by its runtime element type in
                    // ConvertArrayValueToNumber.
                    if (p.Value is string[])
                    {
                        value = OpcUaUtils.ConvertStringArrayValue(p.Value, out indexRange, true);
                    }
                    else
                    {
                        value = ConvertArrayValueToNumber(p, out indexRange);
                    }
                    break;
                case BuiltInType.Integer:
                    // Integer and UInteger reuse the 64-bit helpers, which matches ConvertDataType
                    // giving them long and ulong CLR types. The last argument here is true, unlike
                    // the plain Int64 and UInt64 cases.
                    value = OpcUaUtils.ConvertInt64ArrayValue(p.Value, out indexRange, true);
                    break;
                case BuiltInType.UInteger:
                    value = OpcUaUtils.ConvertUInt64ArrayValue(p.Value, out indexRange, true);
                    break;
                case BuiltInType.Number:
                    // Number has no fixed element type, so the actual array type of p.Value
                    // decides the conversion.
                    value = ConvertArrayValueToNumber(p, out indexRange);
                    break;
                case BuiltInType.ByteString:
                    value = OpcUaUtils.ConvertByteStringArrayValue(p.Value, out indexRange);
                    break;
                case BuiltInType.ExtensionObject:
                    if (p.Value != null)
                    {
                        var extensions = (string[])p.Value;
                        var extensionValue = new ExtensionObject[extensions.Length];
                        for (var ii = 0; ii < extensions.Length; ii++)
                        {
                            var extension = new ExtensionObject((ExpandedNodeId)Utils.FromHexString(extensions[ii]));
                            extensionValue[ii] = extension;
                        }
                        value = extensionValue;
                    }
                    value = OpcUaUtils.ConvertByteStringArrayValue(p.Value, out indexRange);
                    break;
                default:
                    // Every built-in type not handled above, String included, goes through the
                    // string helper with the flag false.
                    value = OpcUaUtils.ConvertStringArrayValue(p.Value, out indexRange, false);
                    break;
            }
            return value;
        }

        /// <summary>
        /// Chooses a numeric OpcUaUtils helper by testing the runtime array type of p.Value, in the
        /// order ushort, short, uint, int, ulong, long, float, double. Each helper gets true as its
        /// last argument. For an array of any other element type, or a null value, p.Value is
        /// returned unchanged and indexRange stays at its default.
        /// </summary>
        private static object ConvertArrayValueToNumber(ClientPoint p, out NumericRange indexRange)
        {
            object value = p.Value;
            indexRange = new NumericRange();
            if (p.Value is ushort[])
            {
                value = OpcUaUtils.ConvertUInt16ArrayValue(p.Value, out indexRange, true);
            }
            else if (p.Value is short[])
            {
                value = OpcUaUtils.ConvertInt16ArrayValue(p.Value, out indexRange, true);
            }
            else if (p.Value is uint[])
            {
                value = OpcUaUtils.ConvertUInt32ArrayValue(p.Value, out indexRange, true);
            }
            else if (p.Value is int[])
            {
                value = OpcUaUtils.ConvertInt32ArrayValue(p.Value, out indexRange, true);
            }
            else if (p.Value is ulong[])
            {
                value = OpcUaUtils.ConvertUInt64ArrayValue(p.Value, out indexRange, true);
            }
            else if (p.Value is long[])
            {
                value = OpcUaUtils.ConvertInt64ArrayValue(p.Value, out indexRange, true);
            }
            else if (p.Value is float[])
            {
                value = OpcUaUtils.ConvertFloatArrayValue(p.Value, out indexRange, true);
            }
            else if (p.Value is double[])
            {
                value = OpcUaUtils.ConvertDoubleArrayValue(p.Value, out indexRange, true);
            }
            return value;
        }

        /// <summary>
        /// Callback for an asynchronous write sent on m_session's transport channel. The caller's
        /// AsyncWriteState must hold the node list and the matching point list in the same order.
        /// Each failed node's point is enqueued to m_valueSynchronizer so its value is read again.
        /// Every exception is traced and swallowed here, because nothing above this callback could
        /// handle it.
        /// </summary>
        public void AsyncWriteCompleted(IAsyncResult result)
        {
            try
            {
                // An incomplete result is only traced. No points are re-queued in this case,
                // because EndSendRequest is never reached.
                if (!result.IsCompleted)
                {
                    Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Not completed the async write."));
                    return;
                }

                // The state object set when the request was sent is used to match each result back
                // to its point by position.
                var state = result.AsyncState as AsyncWriteState;

                var messageNodes = state.NodesToWrite;

                var messagePoints = state.PointsToWrite;

                // Ends the transport request and returns the raw response, which may not be a
                // WriteResponse.
                var response = m_session.TransportChannel.EndSendRequest(result);

                var writeResponse = response as WriteResponse;
                bool writeResponseIsInvalid = true;
                string writeResponseErrorString = null;

                // These checks run in order and the first failure wins. A missing response, a
                // non-Good service result, or a result count that differs from the point count
                // makes every node count as failed with the same reason.
                if (writeResponse == null)
                {
                    writeResponseErrorString = "null response";
                }
                else if (StatusCode.IsNotGood(writeResponse.ResponseHeader.ServiceResult))
                {
                    writeResponseErrorString = $"service result is failure: {writeResponse.ResponseHeader.ServiceResult.ToString()}";
                }
                else if (messagePoints.Count != writeResponse.Results.Count)
                {
                    writeResponseErrorString = $"result count {writeResponse.Results.Count} does not match write count {messagePoints.Count}";
                }
                else
                {
                    writeResponseIsInvalid = false;
                }

                // Null when the response is missing. Diagnostics are optional, so the per-node
                // check below also tests the count before indexing.
                var diagnosticInfos = writeResponse?.DiagnosticInfos;

                var ii = 0;
                // ii advances once per node and indexes messagePoints, diagnosticInfos and Results
                // together. This relies on NodesToWrite and PointsToWrite being parallel lists of
                // equal length.
                foreach (var node in messageNodes)
                {
                    var failed = true;
                    string failedString = null;

                    // Order of checks for one node: a whole-response failure first, then a
                    // non-Good inner diagnostic status, then the node's own result code. Only a
                    // node that passes all three counts as written.
                    if (writeResponseIsInvalid)
                    {
                        failedString = writeResponseErrorString;
                    }
                    else if (diagnosticInfos != null && diagnosticInfos.Count > ii &&
                        StatusCode.IsNotGood(diagnosticInfos[ii].InnerStatusCode))
                    {
                        failedString = $"diagnostic status is {diagnosticInfos[ii].InnerStatusCode.ToString()}";
                    }
                    else if (writeResponse.Results != null && StatusCode.IsNotGood(writeResponse.Results[ii].Code))
                    {
                        failedString = $"write response is {writeResponse.Results[ii].ToString()}";
                    }
                    else
                    {
                        failed = false;
                    }

                    if (failed)
                    {
                        Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Re-reading point {0}: Asynchronous write failed: {1}"), messagePoints[ii].FullName, failedString);
                        // Enqueuing the point makes the value synchronizer read it again, so its
                        // local value can be brought back in line with the server after the write
                        // failed.
                        m_valueSynchronizer.Enqueue(messagePoints[ii]);
                    }
                    ++ii;
                }

                // Any completed write response, whether or not it reports failures, updates the
                // session's last keep-alive time.
                OpcUaUtils.UpdateLastKeepAliveTime(m_session);

                // Runs after per-node handling, so points are already re-queued before a Bad
                // header throws. That exception is caught and traced below.
                ValidateResponse(response.ResponseHeader);
            }
            catch (Exception e)
            {
                // Catches everything, including casts and the ValidateResponse exception, so the
                // callback never throws.
                Utils.Trace(e, _("UA Client: Failed to process the results of the async write."));
            }
        }

        /// <summary>
        /// Throws ServiceResultException for a missing header, and for a Bad service result with
        /// the header's diagnostics and string table attached. Uncertain and Good results pass
        /// without an exception.
        /// </summary>
        public static void ValidateResponse(ResponseHeader header)
        {
            if (header == null)
            {
                throw new ServiceResultException(StatusCodes.BadUnexpectedError, "Invalid response header.");
            }

            if (StatusCode.IsBad(header.ServiceResult))
            {
                throw new ServiceResultException(new ServiceResult(header.ServiceResult, header.ServiceDiagnostics, header.StringTable));
            }
        }

        /// <summary>
        /// Replaces every colon in the name with an underscore, for example "a:b:c" becomes
        /// "a_b_c". A name without colons comes back unchanged.
        /// </summary>
        string sanitizePointName(string name)
        {
            if (name.Contains(":")){
                name = name.Replace(":", "_");
            }
            return name;
        }

        #region Browse Function

        /// <summary>
        /// Get Node Paramters of each node
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="maxNodesPerMessage"></param>
        /// <returns></returns>
        private List<NodeParameters> GetNodeParameters(BrowseTree tree, int maxNodesPerMessage)
        {
            // Reads parameters for every child node of the tree, in the order of the children
            // dictionary's keys.
            var nodeParameters = GetNodeParameters(tree.children.Keys.ToList(), maxNodesPerMessage);

            // Attaches each result to the child with the same node id. Cached and freshly read
            // parameters are both stored this way. Null node ids produce no entry, so those
            // children keep whatever nodeParameters they already had.
            foreach (var parameters in nodeParameters)
                tree.children[parameters.nodeId].nodeParameters = parameters;

            return nodeParameters;
        }

        /// <summary>
        /// Get Node Paramters of each node
        /// </summary>
        /// <param name="nodeIds"></param>
        /// <param name="maxNodesPerMessage"></param>
        /// <returns></returns>
        private List<NodeParameters> GetNodeParameters(List<NodeId> nodeIds, int maxNodesPerMessage)
        {
            const int attributeCountPerNode = 5; // Count of attribute registed ReadValue parameters.
            // The per-message item budget counts attributes, and each node uses five. Example: a
            // budget of 1000 allows 200 nodes per Read. Any budget below 5 still allows one node.
            maxNodesPerMessage = Math.Max(1, maxNodesPerMessage / attributeCountPerNode);
            // Ceiling division: 450 nodes at 200 per message gives 2 full messages plus 1 for the
            // remaining 50, so 3 messages. An empty list gives 0 messages and an empty result.
            var messageCount = nodeIds.Count / maxNodesPerMessage + (nodeIds.Count % maxNodesPerMessage > 0 ? 1 : 0);

            var nodeParameters = new List<NodeParameters>();
            // The cancel flag is checked before each message, so a cancelled connect returns only
            // the parameters gathered so far.
            for (int message = 0; message < messageCount && !m_connectCancelFlag; ++message)
            {
                var nodesToRead = new ReadValueIdCollection();
                // Nodes left from this message's offset, capped at the per-message size. In the
                // 450-node example, the third message gets 450 - 400 = 50 nodes.
                var messageSize = nodeIds.Count - (message * maxNodesPerMessage);
                if (messageSize > maxNodesPerMessage)
                    messageSize = maxNodesPerMessage;
                for (var ii = 0; ii < messageSize; ii++)
                {
                    var nodeId = nodeIds[message * maxNodesPerMessage + ii];
                    // Null node ids are skipped and produce no entry, so the result can be shorter
                    // than the input.
                    if (nodeId.IsNullNodeId)
                        continue;

                    // Cached parameters are added right away, before any freshly read ones of the
                    // same message. The result list is therefore not in input order, and callers
                    // match entries by nodeId.
                    if (m_nodeIdNodeParameterPair.ContainsKey(nodeId))
                    {
                        nodeParameters.Add(m_nodeIdNodeParameterPair[nodeId]);
                        continue;
                    }

                    // These five Add calls set the attribute order that the parsing loop below
                    // walks with jj: DataType, ValueRank, Value, UserAccessLevel, NodeClass.
                    // Changing one side without the other shifts every parsed field.
                    nodesToRead.Add(new ReadValueId { NodeId = nodeId, AttributeId = Attributes.DataType });
                    nodesToRead.Add(new ReadValueId { NodeId = nodeId, AttributeId = Attributes.ValueRank });
                    nodesToRead.Add(new ReadValueId { NodeId = nodeId, AttributeId = Attributes.Value });
                    nodesToRead.Add(new ReadValueId { NodeId = nodeId, AttributeId = Attributes.UserAccessLevel });
                    nodesToRead.Add(new ReadValueId { NodeId = nodeId, AttributeId = Attributes.NodeClass });
                }


                // A message whose nodes were all null or cached sends no Read at all.
                if (nodesToRead.Count != 0)
                {
                    // read from server.
                    double requestTimeout = Int32.MaxValue;
                    DataValueCollection results = null;
                    DiagnosticInfoCollection diagnosticInfos = null;

                    // Timestamps are not requested, because only the attribute values are used.
                    var readResponse = m_session.Read(
                        null,
                        requestTimeout,
                        TimestampsToReturn.Neither,
                        nodesToRead,
                        out results,
                        out diagnosticInfos);

                    // A non-Good service result or a wrong result count aborts the whole call with
                    // an exception. Parameters gathered for earlier messages are lost.
                    if (StatusCode.IsNotGood(readResponse.ServiceResult))
                        throw new Exception(string.Format(_("Could not read node parameters for {0} nodes: {1}"), nodeIds.Count, readResponse.ServiceResult));
                    if (results.Count != nodesToRead.Count)
                        throw new Exception(string.Format(_("Could not read node parameters for {0} nodes: result length is {1}"), nodesToRead.Count, results.Count));

                    // Steps five results at a time, one node per step. Checking the cancel flag
                    // here also stops parsing partway through a message.
                    for (int ii = 0; ii < nodesToRead.Count && !m_connectCancelFlag; ii += attributeCountPerNode)
                    {
                        var nodeId = nodesToRead[ii].NodeId;

                        // varType starts as object, becomes the mapped CLR type on success, and
                        // becomes null if any attribute in this group fails to parse.
                        var parameter = new NodeParameters(nodeId);
                        var jj = ii;
                        parameter.varType = typeof(object);
                        try
                        {
                            // attributeId == DataType
                            var varTypeId = results[jj].WrappedValue.Value as NodeId;
                            parameter.varTypeId = varTypeId;
                            jj++;

                            // attributeId == ValueRank
                            if (results[jj].Value != null)
                                Int32.TryParse(results[jj].Value.ToString(), out parameter.uaValueRanks);
                            // The CLR type is computed from the ValueRank as read, before the
                            // ScalarOrOneDimension and OneOrMoreDimensions refinement below
                            // changes uaValueRanks.
                            parameter.varType = ConvertDataType(varTypeId, parameter.uaValueRanks, out parameter.uaValueType, ref parameter.uaValueTypeMap);

                            jj++;

                            // A flexible rank is narrowed from the value actually read. An array
                            // value becomes OneDimension, anything else becomes Scalar, and a null
                            // value leaves the rank as declared.
                            if (parameter.uaValueRanks == ValueRanks.ScalarOrOneDimension)
                            {
                                if (results[jj].Value != null)
                                {
                                    if (results[jj].Value.GetType().IsArray)
                                        parameter.uaValueRanks = ValueRanks.OneDimension;
                                    else
                                        parameter.uaValueRanks = ValueRanks.Scalar;
                                }
                            }
                            else if (parameter.uaValueRanks == ValueRanks.OneOrMoreDimensions)
                            {
                                // Only ranks 1 and 2 are narrowed. A value with three or more
                                // dimensions, or a non-array value, leaves OneOrMoreDimensions as
                                // it was.
                                if (results[jj].Value != null && results[jj].Value.GetType().IsArray)
                                {
                                    var rankCount = results[jj].Value.GetType().GetArrayRank();
                                    if (rankCount == 1)
                                        parameter.uaValueRanks = ValueRanks.OneDimension;
                                    else if (rankCount == 2)
                                        parameter.uaValueRanks = ValueRanks.TwoDimensions;
                                }
                            }

                            // attributeId == Value
                            parameter.Value = results[jj].Value;
                            jj++;

                            // UserAccessLevel
                            byte.TryParse(string.Format(CultureInfo.InvariantCulture, "{0}", results[jj].Value), out parameter.uaAccessLevels);
                            // The access level comes from the value's invariant-culture text. A
                            // null or out-of-range value fails byte.TryParse and leaves 0. For
                            // read-only connections the mask below is applied after parsing.
                            if (ConnectionConfig.IsReadOnly)
                            {
                                // Remove Writable bitmask.
                                parameter.uaAccessLevels &= 0x9D;
                            }
                            jj++;

                            // NodeClass
                            int nodeClassId = 0;
                            // A null NodeClass value leaves nodeClass as the constructor set it.
                            // Text that does not parse casts 0 to NodeClass.
                            if (results[jj].Value != null)
                            {
                                Int32.TryParse(results[jj].Value.ToString(), out nodeClassId);
                                parameter.nodeClass = (NodeClass)nodeClassId;
                            }
                        }
                        catch (ThreadAbortException e)
                        {
                            throw e;
                        }
                        catch (Exception e)
                        {
                            var serviceResult = e as ServiceResultException;
                            var errorMessage = e.Message;
                            if (serviceResult != null) // Validation Error.
                            {
                                errorMessage = OpcUaUtils.GetErrorMessage(serviceResult.StatusCode, serviceResult.Message);
                            }
                            var nodeStr = "Unknown";
                            if (jj == 0)
                                nodeStr = "DataType";
                            else if (jj == 1)
                                nodeStr = "ValueRanks";
                            else if (jj == 2)
                                nodeStr = "UserAccessLevel";
                            Utils.Trace(Utils.TraceMasks.Error, _("UA Client: DataType read error: NodeId='{0}', Name={1}: {2}"), nodeId.ToString(), nodeStr, errorMessage);

                            // A null varType marks the node as unusable, but its parameters are
                            // still added to the result below.
                            parameter.varType = null;   // No publish
                        }

                        // One NodeParameters is added per node actually read, whether or not
                        // parsing succeeded.
                        nodeParameters.Add(parameter);
                    }
                }
            }
            return nodeParameters;
        }

        /// <summary>
        /// Get parent data-type browse-name by node-id.
        /// </summary>
        /// <param name="typeNodeId"></param>
        /// <returns></returns>
        private NodeId GetParentType(NodeId typeNodeId)
        {
            // Browses inverse hierarchical references from typeNodeId, limited to DataType nodes,
            // to find its supertype. The first reference returned is converted to a NodeId using
            // the session's namespace table. Returns null when the browse finds nothing.
            NodeId parentNodeId = null;

            var nodeToBrowse = new ClientBrowseDescriptionCollection();
            var browseDescription = new ClientBrowseDescription
            {
                BrowseDirection = Opc.Ua.BrowseDirection.Inverse,
                NodeId = typeNodeId,
                ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                IncludeSubtypes = true,
                NodeClassMask = (uint)NodeClass.DataType,
                ResultMask = (uint)BrowseResultMask.All
            };
            nodeToBrowse.Add(browseDescription);

            // Browse
            ClientReferenceDescriptionCollection childs = BrowseHelper.Browse(m_session, nodeToBrowse, ConnectionConfig.MaxRequestItemCount);

            // Only the first reference is used when more than one comes back.
            if (childs != null && childs.Count > 0)
            {
                parentNodeId = ExpandedNodeId.ToNodeId(childs[0].NodeId, m_session.NamespaceUris);
            }
            return parentNodeId;
        }

        /// <summary>
        /// Find builtin type by node-id.
        /// </summary>
        /// <param name="typeNodeId"></param>
        /// <returns></returns>
        private BuiltInType FindBuiltinType(NodeId typeNodeId)
        {
            // Resolves a DataType node id to its OPC UA built-in type, and caches the answer by
            // the id's string form. Unknown types are resolved by walking up their supertypes
            // recursively, so each type on the way gets its own cache entry. Example: a custom
            // type whose parent is Double finds Double at the second level, and both ids are
            // cached as Double.
            BuiltInType uaValueType;
            // A null id is cached under the empty-string key, so its lookup is only resolved once.
            var typeIdString = typeNodeId == null ? "" : typeNodeId.ToString();

            // Cancellation returns Null without caching it, so a later connect can still resolve
            // this type.
            if (m_connectCancelFlag)
            {
                return BuiltInType.Null;
            }

            if (BuiltinTypeCache.ContainsKey(typeIdString))
            {
                uaValueType = BuiltinTypeCache[typeIdString];
            }
            else
            {
                uaValueType = TypeInfo.GetBuiltInType(typeNodeId);
                // The library lookup returns Null for types it does not know, and only then does
                // the supertype walk start.
                if (uaValueType == BuiltInType.Null && typeNodeId != null && !typeNodeId.IsNullNodeId)
                {
                    NodeId parentNodeId = GetParentType(typeNodeId);
                    // No parent, or a parent equal to the type itself, ends the walk as Null,
                    // which stops a node that points to itself from recursing without end.
                    if (parentNodeId == null || parentNodeId == typeNodeId)
                    {
                        uaValueType = BuiltInType.Null;
                    }
                    else if (parentNodeId == DataTypeIds.BaseDataType)
                    {
                        // A type derived directly from BaseDataType has no concrete built-in type,
                        // so it is treated as Variant.
                        uaValueType = BuiltInType.Variant;
                    }
                    else
                    {
                        uaValueType = FindBuiltinType(parentNodeId);
                    }
                }
                // Every resolved result is cached, including Null.
                BuiltinTypeCache[typeIdString] = uaValueType;
            }
            return uaValueType;
        }

        /// <summary>
        /// Get Datatype and BuiltinType by ValueRank and DataType NodeId
        /// </summary>
        /// <param name="typeNodeId"></param>
        /// <param name="uaValueRanks"></param>
        /// <param name="uaValueType"></param>
        /// <returns></returns>
        public System.Type ConvertDataType(NodeId typeNodeId, int uaValueRanks, out BuiltInType uaValueType, ref BuiltInType uaValueTypeMap)
        {
            // Maps a DataType id and ValueRank to a CLR type. It also returns two built-in types:
            // uaValueTypeMap is the resolved type, and uaValueType is that type with text-like
            // types collapsed to String. Types the switch does not list go to a numeric table, and
            // then to ConvertDataTypeNode, which can call back into this method.
            System.Type ret = typeof(object);
            bool isArrayType = false;
            // Only OneDimension and TwoDimensions count as arrays. Scalar and the flexible ranks
            // produce scalar CLR types.
            if (uaValueRanks == ValueRanks.OneDimension || uaValueRanks == ValueRanks.TwoDimensions)
            {
                ret = typeof(Object[]);
                isArrayType = true;
            }

            // uaValueTypeMap keeps the resolved type, so ConvertArrayValue can tell Guid, NodeId
            // and the other text-like types apart after uaValueType is collapsed below.
            uaValueTypeMap = FindBuiltinType(typeNodeId);
            uaValueType = uaValueTypeMap;

            bool isClientFunctioned = false;
            switch (uaValueType)
            {
                case BuiltInType.Boolean:
                    if (isArrayType) ret = typeof(bool[]);
                    else ret = typeof(bool);
                    break;
                case BuiltInType.SByte:
                    if (isArrayType) ret = typeof(sbyte[]);
                    else ret = typeof(sbyte);
                    break;
                case BuiltInType.Byte:  // 8 bit
                    if (isArrayType) ret = typeof(byte[]);
                    else ret = typeof(byte);
                    break;
                case BuiltInType.ByteString:
                    // Only a two-dimensional ByteString maps to a string array. One-dimensional
                    // and scalar ByteString values both map to string.
                    if (uaValueRanks == ValueRanks.TwoDimensions)
                    {
                        ret = typeof(string[]);
                    }
                    else
                    {
                        ret = typeof(string);
                    }
                    break;
                case BuiltInType.Int16: // 16 bit
                    if (isArrayType) ret = typeof(short[]);
                    else ret = typeof(short);
                    break;
                case BuiltInType.UInt16:   // 16 bit unsigned
                    if (isArrayType) ret = typeof(ushort[]);
                    else ret = typeof(ushort);
                    break;
                case BuiltInType.Enumeration:
                case BuiltInType.Int32:  // 32 bit
                    if (isArrayType) ret = typeof(int[]);
                    else ret = typeof(int);
                    break;
                case BuiltInType.UInt32: // 32 bit unsigned
                case BuiltInType.StatusCode: // Same to UInt32 
                    if (isArrayType) ret = typeof(uint[]);
                    else ret = typeof(uint);
                    break;
                case BuiltInType.Int64://64 bit
                // Number and Integer share the signed 64-bit mapping with Int64, the widest signed
                // integer type the switch offers.
                case BuiltInType.Number: // 64 bit
                case BuiltInType.Integer:
                    if (isArrayType) ret = typeof(long[]);
                    else ret = typeof(long);
                    break;
                case BuiltInType.UInt64: // 64 bit unsigned
                case BuiltInType.UInteger:
                    if (isArrayType) ret = typeof(ulong[]);
                    else ret = typeof(ulong);
                    break;
                case BuiltInType.Float:  // Float
                    if (isArrayType) ret = typeof(float[]);
                    else ret = typeof(float);
                    break;
                case BuiltInType.Double:
                    if (isArrayType) ret = typeof(double[]);
                    else ret = typeof(double);
                    break;
                case BuiltInType.DateTime:  // DateTime
                    if (isArrayType) ret = typeof(DateTime[]);
                    else ret = typeof(DateTime);
                    break;

                case BuiltInType.XmlElement:    // XML
                case BuiltInType.Guid:
                case BuiltInType.String:
                case BuiltInType.NodeId:
                case BuiltInType.ExpandedNodeId:
                case BuiltInType.QualifiedName:
                case BuiltInType.LocalizedText:
                    // These types keep ret as object or Object[] and are reported as String.
                    uaValueType = BuiltInType.String;
                    break;

                case BuiltInType.Variant:
                    // Variant keeps ret as object or Object[].
                    uaValueType = BuiltInType.Variant;
                    break;
                default:
                    isClientFunctioned = true;
                    break;
            }

            if (isClientFunctioned)
            {
                // Compares the built-in type's numeric value against fixed values. A match changes
                // only uaValueType and leaves ret as object or Object[].
                switch ((uint)uaValueType)
                {
                    case 12:
                    case 14:
                    case 16:
                    case 21:
                    case 30:
                    case 295:
                    case 725:
                    case 852:
                    case 862:
                    case 890:
                    case 2000:
                    case 2001:
                    case 2002:
                    case 2003:
                    case 12879:
                        uaValueType = BuiltInType.String;
                        break;
                    case 22:
                    case 884:
                    case 887:
                    case 8912:
                        uaValueType = BuiltInType.ExtensionObject;
                        break;
                    case 292:
                    case 294:
                        uaValueType = BuiltInType.DateTime;
                        break;
                    case 290:
                        uaValueType = BuiltInType.Double;
                        break;

                    default:
                        // An unmatched value is resolved through the session's node cache, which
                        // replaces ret, uaValueType and uaValueTypeMap.
                        ret = ConvertDataTypeNode(typeNodeId, uaValueRanks, out uaValueType, ref uaValueTypeMap);
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Convert DataTypeNode to normal DataType
        /// </summary>
        /// <param name="datatypeId"></param>
        /// <param name="uaValueRanks"></param>
        /// <param name="uaValueType"></param>
        /// <returns></returns>
        private System.Type ConvertDataTypeNode(ExpandedNodeId datatypeId, int uaValueRanks, out BuiltInType uaValueType, ref BuiltInType uaValueType2)
        {
            // Looks up datatypeId in the session's NodeCache. If it is a DataTypeNode with exactly
            // one reference, the data type is resolved again through ConvertDataType using that
            // reference's target. Otherwise it returns object or Object[] with uaValueType Null,
            // and uaValueType2 stays as the caller set it.
            uaValueType = BuiltInType.Null;
            System.Type ret = typeof(object);
            if (uaValueRanks == ValueRanks.OneDimension || uaValueRanks == ValueRanks.TwoDimensions)
            {
                ret = typeof(Object[]);
            }

            // from NodeCache
            var node = m_session.NodeCache.Find(datatypeId) as DataTypeNode;
            if (node != null && node.ReferenceTable.Count == 1)
            {
                ReferenceNode enumerator = null;
                // The reference table has exactly one entry here, so the loop leaves that single
                // reference in enumerator.
                foreach (var reference in node.ReferenceTable)
                {
                    enumerator = (ReferenceNode)reference;
                }

                if (enumerator != null)
                {
                    NodeId dataTypeReferenceId = null;
                    // An absolute target is converted with the session's namespace table. Any
                    // other target is cast directly to NodeId.
                    if (enumerator.TargetId.IsAbsolute)
                        dataTypeReferenceId = ExpandedNodeId.ToNodeId(enumerator.TargetId, m_session.NamespaceUris);
                    else
                        dataTypeReferenceId = (NodeId)enumerator.TargetId;

                    ret = ConvertDataType(dataTypeReferenceId, uaValueRanks, out uaValueType, ref uaValueType2);
                }
            }
            return ret;
        }

        /// <summary>
        /// 追加ポイントリストの中から指定したパスを検索する
        /// 見つけた場合はtrue、見つからなかった場合はfalseを返す
        /// </summary>
        /// <param name="pointPath">パス名</param>
        /// <param name="isVariable">Variableポイントか</param>
        /// <param name="manualNodes">追加ポイントリスト</param>
        /// <returns></returns>
        private bool CheckAddedPoint(string pointPath, bool isVariable, List<string> manualNodes)
        {
            // Binary-searches the manual node list for an exact path match. The list must be
            // sorted for BinarySearch to find entries. A found entry is removed, so a repeat check
            // for the same path returns false unless the path appears more than once.
            bool status = false;
            var index = manualNodes.BinarySearch(pointPath);
            if (index >= 0)
            {
                status = true;
                manualNodes.RemoveAt(index);
            }

            return status;
        }

        /// <summary>
        /// 指定したパスの子を追加ポイントの中から検索して存在するかを返す
        /// </summary>
        /// <param name="pointPath"></param>
        /// <param name="isVariable"></param>
        /// <param name="manualNodes"></param>
        /// <returns></returns>
        private bool CheckAddedChildPoint(string pointPath, bool isVariable, List<string> manualNodes)
        {
            // Searches the list with StartsWithComparer and returns true when that search reports
            // a non-negative index. Unlike CheckAddedPoint, it removes nothing from the list. The
            // list must be ordered consistently with this comparer for the binary search to hold.
            return manualNodes.BinarySearch(pointPath, new StartsWithComparer()) >= 0;
        }
        #endregion
        #endregion
    }
}
