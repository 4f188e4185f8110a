/*
 * Pushes values from local data points to an OPC UA server and answers string commands that look
 * up or call nodes on that server. When a point changes, point_OnChanged either copies the new
 * value, quality and timestamp onto the point registered under the same name, or adds the point to
 * m_pendingWrites and then flushes the whole queue. A flush reads each pending node's
 * UserAccessLevel through GetAccessLevels, drops points that fail the quality, read-only or
 * writability checks, converts the rest with ConvertArrayValue or ConvertValue, and writes them
 * synchronously or through BeginWrite. Rejected points and failed writes are handed to
 * m_valueSynchronizer so their server value is read back. OnCommand turns command arguments into
 * calls to the browse helpers or CallMethod and formats the reply as a parenthesised list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Opc.Ua;
using Opc.Ua.Client;

namespace Plugin_OPCUA {
    public partial class OpcUaClientThread : OpcUaThread {
        /// <summary>
        /// Resolves a manually selected node by translating its path one element at a time,
        /// starting at ObjectsFolder. It returns true with the NodeId of the first target whose
        /// browse name equals the last path element's name. The full browse tree is built only when
        /// the ref argument is null, so a caller that passes the same variable on later calls
        /// reuses it.
        /// </summary>
        private bool BuildManualNodesByTopDownSearch(string domainName, OpcUaClientManuallySelectNode selectNode, Dictionary<string, ClientNodeId> addedNodes, ClientPoint parentPoint, string sessionId, ref BrowseTree tree, out NodeId nodeId, out NodeClass nodeClass) {
            if (tree == null) {
                // The browse starts at ObjectsFolder and is capped by c_nodeLimit and
                // MaxRequestItemCount. BrowseTreeCallback is called during the browse.
                tree = BrowseHelper.BrowseFullTree(m_session,
                                                   c_nodeLimit,
                                                   (int)this.ConnectionConfig.MaxRequestItemCount,
                                                   ObjectIds.ObjectsFolder,
                                                   BrowseTreeCallback
                                                   );
                // Reaching the node limit only writes an error trace; the partial tree is kept and
                // the search below still runs.
                if (tree.nodeLimitReached) {
                    Utils.Trace(Utils.TraceMasks.Error,
                                _("UA Client: Automatic browse node limit reached: {0}: Session {1} ({2})"),
                                tree.nodeLimit,
                                m_session.SessionName,
                                m_session.SessionId
                                );
                }
            }

            //探しているものを見つけられなかった時の為の初期設定
            bool result = false;
            // nodeClass is copied from the selection even when the search fails, while nodeId
            // stays null in that case.
            nodeClass = selectNode.NodeClass;
            nodeId = null;
            NodeId startingNode = null;

            BrowsePathCollection browsePaths = new BrowsePathCollection();
            string searchTarget = "";
            // Only the name of the last element is compared with the results. An empty element
            // list leaves the loop unrun, and the method returns false.
            if (selectNode.PathElements.Count > 0) {
                searchTarget = selectNode.PathElements[selectNode.PathElements.Count - 1].Name;
            }

            // Each pass adds one more single-hop path and translates the whole collection again.
            // Each new path starts from the last target found in the previous translation, so the
            // search goes down one level per element.
            foreach (OpcUaClientManuallySelectNode.PathElement nextElemnt in selectNode.PathElements) {
                //何処から探索するのか決定する
                BrowsePath browsePath = new BrowsePath();
                // startingNode is still null for the first element, so the first hop begins at
                // ObjectsFolder.
                if (!NodeId.IsNull(startingNode)) {
                    browsePath.StartingNode = startingNode;
                }
                else {
                    browsePath.StartingNode = ObjectIds.ObjectsFolder;
                }

                //何を探すのか決定する
                OpcUaNamespace ns = this.m_connectionConfig.GetNamespaceString(nextElemnt.NamespaceId);
                // The configured namespace id is mapped to a URI, and the URI is then looked up in
                // the session's own namespace table. This is needed because the server's namespace
                // indexes need not match the ids in the configuration.
                ushort nsIndex = (ushort)this.m_session.NamespaceUris.GetIndex(ns.Uri);
                // Each relative path holds a single QualifiedName, so one translation covers
                // exactly one level of the hierarchy.
                browsePath.RelativePath = new RelativePath(new QualifiedName(nextElemnt.Name, nsIndex));

                //探す項目を登録(バッチ変換時に利用)
                browsePaths.Add(browsePath);

                //選択しているNodeIDを取得
                BrowsePathResultCollection results = null;
                DiagnosticInfoCollection infos = null;

                // The batch helper splits the request by MaxRequestItemCount. The results come
                // back in the same order as browsePaths, which the loop below relies on when it
                // indexes both collections together.
                OpcUaUtils.BatchTranslateBrowsePathsToNodeIds(
                    this.m_session,
                    browsePaths,
                    (int)this.ConnectionConfig.MaxRequestItemCount,
                    out results,
                    out infos
                );

                for (int i = 0; i < results.Count; i++) {
                    BrowsePathResult result00 = results[i];
                    // Paths without elements cannot yield a name to compare, so they are skipped.
                    if (browsePaths[i].RelativePath.Elements.Count == 0) {
                        continue;
                    }
                    string qualifiedName = browsePaths[i].RelativePath.Elements[0].TargetName.Name;
                    foreach (BrowsePathTarget iDseLt in result00.Targets) {
                        // Every target overwrites startingNode. When a path has several targets,
                        // the last one becomes the start of the next hop.
                        startingNode = (NodeId)iDseLt.TargetId;
                        // The match is by name only, at any level. For the path A/B/A, the first
                        // hop's name "A" already equals searchTarget "A", so that first node is
                        // returned without descending further.
                        if (qualifiedName == searchTarget) {
                            nodeId = (NodeId)iDseLt.TargetId;
                            result = true;

                            return result;
                        }
                    }
                }
            }
            // This is reached only when no translated target carried the last element's name; it
            // returns false with nodeId null.
            return result;
        }

        /// <summary>
        /// Reads the UserAccessLevel attribute of every given node in one batched read, split by
        /// MaxRequestItemCount. The result holds one byte per node, in the order the nodes are
        /// enumerated. It is null when the overall read status is bad, and callers treat null as
        /// "no point is writable".
        /// </summary>
        internal byte[] GetAccessLevels(IEnumerable<NodeId> nodeIds) {
            DataValueCollection accesslevelValues;
            DiagnosticInfoCollection infos;
            byte[] choosenAccessLevel = null;

            var ret = OpcUaUtils.BatchRead(m_session,
                                       nodeIds,
                                       new uint[] { Attributes.UserAccessLevel },
                                       (int)this.ConnectionConfig.MaxRequestItemCount,
                                       out accesslevelValues,
                                       out infos);

            if (StatusCode.IsNotBad(ret)) {
                // Each DataValue's Value is unboxed straight to a byte. Position i of the array
                // belongs to the i-th node passed in.
                choosenAccessLevel = accesslevelValues.Select(x => (byte)x.Value).ToArray();
            }
            return choosenAccessLevel;
        }



        /// <summary>
        /// Handles every change on a client point. A value, quality or timestamp change is mirrored
        /// onto the point registered under the same name. Any other change queues the point and,
        /// unless the change came from the service, flushes every pending write to the server.
        /// </summary>
        private void point_OnChanged(Valrotia.DataPointBase point, Valrotia.PointVQT previous, Valrotia.ChangeFlags flags) {
            ClientPoint p = point as ClientPoint;

            if (flags.HasFlag(Valrotia.ChangeFlags.VQTChanged)) {
                Valrotia.DataPoint localPoint = LookupOrCreatePoint(point.Name, null);
                // When the lookup returns this same instance, nothing is copied. The method then
                // ends, because the write branch sits in the else.
                if (localPoint != point) {
                    localPoint.Value = point.Value;
                    localPoint.Timestamp = point.Timestamp;
                    localPoint.Quality = point.Quality;
                    return;
                }
            }
            else {
                // The dictionary acts as a set keyed and valued by the point itself. A point that
                // changes several times before a flush is therefore written once, with its latest
                // value.
                if (m_pendingWrites.ContainsKey(p) == false) {
                    m_pendingWrites.Add(p, p);
                }

                List<ClientPoint> rejectedPoints = new List<ClientPoint>();
                // Changes flagged FromService are queued but not written, so values that arrive
                // from the server are not sent straight back to it.
                if (!flags.HasFlag(Valrotia.ChangeFlags.FromService)) {
                    WriteValueCollection valuesToWrite = new WriteValueCollection();
                    RequestHeader wirteRequestHeader = new RequestHeader();
                    StatusCodeCollection results;
                    DiagnosticInfoCollection diagnosticsInfos;

                    int index = 0;
                    int accessLevelsIndex = 0;

                    uint serializedSize = 0;
                    // Only points with a non-null NodeId are put in the access-level read.
                    // Absolute ExpandedNodeIds are converted through the session namespace table,
                    // in the same way they are converted for the write itself further down.
                    IEnumerable<NodeId> accessLevelNodeIds = from x in m_pendingWrites.Keys where !NodeId.IsNull(x.NodeId) select x.NodeId.IsAbsolute ? ExpandedNodeId.ToNodeId(x.NodeId, m_session.NamespaceUris) : (NodeId)x.NodeId;
                    byte[] choosenAccessLevel = GetAccessLevels(accessLevelNodeIds); //all the access levels of the to be written nodes

                    foreach (ClientPoint oneWritePoint in m_pendingWrites.Keys) {
                        // The access-level array skips points without a NodeId, so the counter
                        // only moves forward for points that have one. With pending points A (has
                        // id), B (null) and C (has id), A gets 0, B gets -1 and C gets 1. The
                        // counter is computed before any continue, which keeps it aligned with the
                        // array.
                        int levelIndex = NodeId.IsNull(oneWritePoint.NodeId) ? -1 : accessLevelsIndex++;
                        // When IsTransmitOnlyGood is set, a point with bad quality is traced and
                        // rejected instead of written.
                        if (Valrotia.QualityExtensions.IsBad(oneWritePoint.Quality) && ConnectionConfig.IsTransmitOnlyGood) {
                            Utils.Trace(Utils.TraceMasks.StackTrace,
                                           _("UA Client: The setting to transmit only 'Good' quality. PointName={0}, Quality={1}"),
                                           string.IsNullOrEmpty(oneWritePoint.FullName) ? oneWritePoint.ShortName : oneWritePoint.FullName,
                                           oneWritePoint.Quality
                                       );
                            if (rejectedPoints.Contains(oneWritePoint) == false) {
                                rejectedPoints.Add(oneWritePoint);
                            }
                        }
                        else if (ConnectionConfig.IsReadOnly) {
                            if (rejectedPoints.Contains(oneWritePoint) == false) {
                                rejectedPoints.Add(oneWritePoint);
                            }
                        }
                        else {
                            //~Is Good QualityAND No ReadOnly
                            if (choosenAccessLevel == null || levelIndex < 0) {
                                if (rejectedPoints.Contains(oneWritePoint) == false) {
                                    rejectedPoints.Add(oneWritePoint);
                                }
                                continue;
                            }
                            // The access level is stored on the point, and the timestamp handling
                            // below reads it back.
                            oneWritePoint.AccessLevels = choosenAccessLevel[levelIndex];
                            // A point whose CurrentWrite bit is clear is rejected before any
                            // conversion work is done.
                            if ((oneWritePoint.AccessLevels & AccessLevels.CurrentWrite) == 0) {
                                Utils.Trace(Utils.TraceMasks.StackTrace,
                                           _("UA Client: UA Server node is not writable. PointName={0}, NodeId={1}"),
                                           string.IsNullOrEmpty(oneWritePoint.FullName) ? oneWritePoint.ShortName : oneWritePoint.FullName,
                                           oneWritePoint.NodeId == null ? "null" : oneWritePoint.NodeId.ToString()
                                       );
                                if (rejectedPoints.Contains(oneWritePoint) == false) {
                                    rejectedPoints.Add(oneWritePoint);
                                }
                                continue;
                            }

                            //ここから書き込み処理です（FromServiceでない時に呼ばれます）
                            object newValue = null;
                            // A default NumericRange stays in place for scalar writes. Only
                            // ConvertArrayValue replaces it with an index range.
                            NumericRange newRange = new NumericRange();
                            try {
                                if (oneWritePoint.Value != null) {
                                    if (oneWritePoint.ValueRank == 1) { //One Dimension
                                                                        // If specified, input is one dimension of a muliti-dimentional array, 
                                                                        // so the range of elements must be contained in the parsed index range.
                                        newValue = ConvertArrayValue(oneWritePoint, out newRange);
                                    }
                                    else if (oneWritePoint.ValueRank == 2 && oneWritePoint.Matrix != null) { //Two Dimension
                                        // For a two-dimensional point, the flat array is wrapped
                                        // in a Matrix only when the product of the configured
                                        // dimensions equals the element count of the range. For
                                        // example, Dimensions {2,3} gives len 6, so newRange.Count
                                        // must also be 6.
                                        newValue = ConvertArrayValue(oneWritePoint, out newRange);
                                        int len = 1;
                                        for (int i = 0; i < oneWritePoint.Matrix.Dimensions.Length; i++) {
                                            len = len * oneWritePoint.Matrix.Dimensions[i];
                                        }

                                        //多次元配列の要素数が2次元配列の要素と一致しているか確認
                                        if (len == newRange.Count) {
                                            try {
                                                // The configured built-in type is used unless the
                                                // constructed value turns out to be a ByteString; in
                                                // that case the Matrix is typed as ByteString
                                                // instead.
                                                BuiltInType type = oneWritePoint.BuiltInTypeMap;
                                                TypeInfo typeInfo = TypeInfo.Construct(newValue);
                                                if (typeInfo.BuiltInType != type) {
                                                    if (typeInfo.BuiltInType == BuiltInType.ByteString)
                                                        type = BuiltInType.ByteString;
                                                }

                                                newValue = new Matrix((Array)newValue, type, oneWritePoint.Matrix.Dimensions);
                                            }
                                            catch (Exception te) {
                                                Utils.Trace(Utils.TraceMasks.StackTrace, te.Message + " Name={0}", oneWritePoint.Name);
                                                // The rethrow reaches the outer catch, which then
                                                // writes the point's value as a string.
                                                throw te;
                                            }
                                        }
                                        else {
                                            // On a count mismatch, only a trace is written.
                                            // newValue stays the flat array with its range and is
                                            // still written below.
                                            Utils.Trace(Utils.TraceMasks.StackTrace,
                                                _("The number of elements in the array does not match the two dimensions. name='{0}', dimension_1='{1}', dimension_2='{2}', element count='{3}'"),
                                                oneWritePoint.Name,
                                                oneWritePoint.Matrix.Dimensions[0],
                                                oneWritePoint.Matrix.Dimensions[1],
                                                newRange.Count
                                                );
                                        }
                                    }
                                    else {
                                        // Scalars and any other ValueRank go through ConvertValue.
                                        // A null result there means the value could not be
                                        // converted, and the point is rejected.
                                        newValue = ConvertValue(oneWritePoint);
                                        if (newValue == null) {
                                            if (rejectedPoints.Contains(oneWritePoint) == false) {
                                                rejectedPoints.Add(oneWritePoint);
                                            }

                                            continue;
                                        }
                                    }
                                }
                                else {
                                    // A null point value is written as a null Variant with the
                                    // default range.
                                    newValue = oneWritePoint.Value;
                                }
                            }
                            catch {
                                // Any exception during conversion, including one thrown from
                                // ConvertValue, falls back to the value's string form.
                                if (oneWritePoint.Value != null) {
                                    newValue = oneWritePoint.Value.ToString();
                                }
                                else {
                                    newValue = oneWritePoint.Value;
                                }
                            }


                            Variant valueToWrite = new Variant(newValue);

                            WriteValue valueToWrite1 = new WriteValue();
                            // The point's ClientHandle goes into the WriteValue handle.
                            valueToWrite1.Handle = oneWritePoint.ClientHandle;
                            valueToWrite1.AttributeId = Attributes.Value;

                            if (oneWritePoint.NodeId.IsAbsolute) {
                                valueToWrite1.NodeId = ExpandedNodeId.ToNodeId(oneWritePoint.NodeId, m_session.NamespaceUris);
                            }
                            else {
                                valueToWrite1.NodeId = (NodeId)oneWritePoint.NodeId;
                            }

                            // The point's quality is mapped to a UA status code. Its timestamp,
                            // kept as an OLE Automation date, is converted to a UTC DateTime.
                            valueToWrite1.Value = new DataValue(valueToWrite, DataAccessServer.DAQualityToUAStatus(oneWritePoint.Quality), Valrotia.DateTimeHelper.FromOADateUtc(oneWritePoint.Timestamp));

                            if ((oneWritePoint.AccessLevels & 0x40) == 0)
                                valueToWrite1.Value.SourceTimestamp = DateTime.MinValue;

                            // This is the range set by ConvertArrayValue for array points, or the
                            // default range for all others.
                            valueToWrite1.ParsedIndexRange = newRange;

                            valuesToWrite.Add(valueToWrite1);

                            // serializedSize only sums the string lengths of the values. It is an
                            // estimate, not the encoded size, and is used for nothing except the
                            // size warning below.
                            serializedSize += (uint)((oneWritePoint.Value == null ? 0 : oneWritePoint.Value.ToString().Length));
                        }
                    }

                    // Removing rejected points leaves exactly the points that got a WriteValue.
                    // The synchronous result loop depends on this, because it pairs
                    // m_pendingWrites.Keys with results by position.
                    foreach (ClientPoint rejectedPoint in rejectedPoints) {
                        if (m_pendingWrites.ContainsKey(rejectedPoint)) {
                            m_pendingWrites.Remove(rejectedPoint);
                        }
                    }
                    if (rejectedPoints.Count > 0) {
                        // read back current state after rejected write attempts
                        foreach (ClientPoint rejectedPoint in rejectedPoints) {
                            // Rejected points never reach the server, so reading them back lets
                            // the local value return to the server's current value.
                            m_valueSynchronizer.Enqueue(rejectedPoint);
                        }

                        Utils.Trace(Utils.TraceMasks.Information, _("{0} point writes rejected. Scheduling a read to resynchronize."), rejectedPoints.Count);
                    }

                    // write the remainder synchronously
                    if (valuesToWrite.Count > 0) {
                        try {
                            wirteRequestHeader.ReturnDiagnostics = (uint)(valuesToWrite.Count);

                            // Going over MaxRequestMessageSize only produces a trace, and the
                            // request is sent anyway. The trace names only the point that started
                            // this flush.
                            if (this.m_session.MaxRequestMessageSize < serializedSize) {
                                Utils.Trace(Utils.TraceMasks.ExternalSystem,
                                               _("Request message size is over MaxRequestMessageSize. There is likely to be rejected by the server. PointName={0}"),
                                               string.IsNullOrEmpty(point.FullName) ? point.ShortName : point.FullName
                                           );
                            }

                            // In async mode the completion callback receives the write collection
                            // and a ToList copy of the pending points. The copy is needed because
                            // m_pendingWrites is cleared right after BeginWrite returns.
                            if (m_connectionConfig.WriteBehaviorType == OpcUaBehaviorType.AsyncBehavior) {
                                this.m_session.BeginWrite(
                                        wirteRequestHeader,
                                        valuesToWrite,
                                        AsyncWriteCompleted,
                                        new AsyncWriteState(
                                                valuesToWrite,
                                                m_pendingWrites.Keys.ToList()
                                        )
                                    );
                            }
                            else {
                                // The synchronous write blocks until the server replies.
                                ResponseHeader responseHeader = this.m_session.Write(
                                        wirteRequestHeader,
                                        valuesToWrite,
                                        out results,
                                        out diagnosticsInfos
                                    );

                                // A completed write response is recorded as keep-alive activity
                                // for the session.
                                OpcUaUtils.UpdateLastKeepAliveTime(m_session);

                                // failed stays true unless the result count matches and both the
                                // service result and the service diagnostic are good. A
                                // request-level failure gives every point the same failReason.
                                bool failed = true;
                                string failReason = null;
                                if (valuesToWrite.Count != results.Count) {
                                    failReason = string.Format("result count {0} does not match write count {1}", results.Count, valuesToWrite.Count);
                                }
                                else if (StatusCode.IsNotGood(responseHeader.ServiceResult)) {
                                    failReason = string.Format("service result is failure: {0}",
                                                                        responseHeader.ServiceResult.ToString());
                                }
                                else if (StatusCode.IsNotGood(responseHeader.ServiceDiagnostics.InnerStatusCode)) {
                                    failReason = string.Format("service diagnostic is failure: {0}",
                                                               responseHeader.ServiceDiagnostics.InnerStatusCode.ToString());
                                }
                                else
                                    failed = false;

                                // index walks results and diagnosticsInfos in step with the
                                // pending keys. Each key matches the WriteValue built for it,
                                // because rejected points were removed above.
                                foreach (ClientPoint oneWritePoint in m_pendingWrites.Keys) {
                                    bool pointValidResponse = true;
                                    string pointFailReason = null;
                                    // With a good overall response, a point still counts as failed
                                    // when its own result or its diagnostic inner status is not
                                    // good. Otherwise pointValidResponse is set to false and no
                                    // read-back is scheduled.
                                    if (!failed) {
                                        if (StatusCode.IsNotGood(results[index])) {
                                            pointFailReason = string.Format("write response is {0}", results[index].ToString());
                                        }
                                        else if (diagnosticsInfos != null && diagnosticsInfos.Count > index && StatusCode.IsNotGood(diagnosticsInfos[index].InnerStatusCode)) {
                                            pointFailReason = string.Format("diagnostic status is {0}", diagnosticsInfos[index].InnerStatusCode.ToString());
                                        }
                                        else
                                            pointValidResponse = false;

                                    }
                                    else
                                        pointFailReason = failReason;

                                    // pointValidResponse is true exactly when a failure reason was
                                    // recorded, and then the point is queued for a read of its
                                    // current server value.
                                    if (pointValidResponse) {
                                        Utils.Trace(Utils.TraceMasks.Error,
                                                         _("UA Client: Re-reading point {0}: Synchronous write failed: {1}"),
                                                         oneWritePoint.FullName,
                                                         pointFailReason
                                                     );
                                        m_valueSynchronizer.Enqueue(oneWritePoint);
                                    }

                                    index++;
                                }
                            }

                            // The queue is emptied after both sync and async writes. Later changes
                            // start a new batch, and the async callback works from its own list.
                            m_pendingWrites.Clear();
                        }
                        catch (Exception exception) {
                            string errorMessage = exception.Message;
                            // A ServiceResultException gets a message built from its status code;
                            // any other exception keeps its own message.
                            ServiceResultException sre = exception as ServiceResultException;
                            if (sre != null) {
                                errorMessage = OpcUaUtils.GetErrorMessage(sre.StatusCode, sre.Message);
                            }
                            Utils.Trace(Utils.TraceMasks.Error,
                                             _("UA Client: Failed to write to UA Server: {0}"),
                                             errorMessage
                                         );

                            // After an exception, every pending point is treated as not written
                            // and is queued for a read-back. The queue is then cleared.
                            foreach (ClientPoint oneWritePoint in m_pendingWrites.Keys) {
                                Utils.Trace(Utils.TraceMasks.StackTrace,
                                    _("UA Client: OPC UA write of {0} failed: {1}"),
                                    oneWritePoint.Name,
                                    errorMessage
                                    );

                                m_valueSynchronizer.Enqueue(oneWritePoint);
                                Utils.Trace(Utils.TraceMasks.ExternalSystem,
                                         _("UA Client: Write failed - scheduling a read of current value: name={0}"),
                                         oneWritePoint.Name
                                     );
                            }

                            m_pendingWrites.Clear();
                        }
                    }



                }
            }
        }



        /// <summary>
        /// Look through all "Object" nodes and try to find a node that has the given names in a hierarchy.
        /// </summary>
        public NodeId TranslateBrowsePathToNodeId(string rootName, IEnumerable<string> paths) {
            // "root" in any letter case starts the search at RootFolder; any other root name
            // starts at ObjectsFolder.
            NodeId parent = rootName.Equals("root", StringComparison.InvariantCultureIgnoreCase) ? ObjectIds.RootFolder : ObjectIds.ObjectsFolder;
            BrowseTree items = BrowseHelper.BrowseImmediateChildren(m_session, c_nodeLimit, ConnectionConfig.MaximumBrowseNodes, parent);
            NodeId itemNode = null;
            // Each segment is matched against the browse names of the current level's direct
            // children, and the first match becomes the next level. For segments ["A","B"], the
            // method finds child A, browses A, finds B and returns B. A missing segment, or an
            // empty segment list, returns null.
            foreach (string segment in paths) {
                // Children without a reference description have a null name and never match a
                // segment.
                itemNode = items.children.Keys.FirstOrDefault(x => items.children[x].referenceDescription?.BrowseName.Name == segment);
                if (itemNode != null) {
                    items = BrowseHelper.BrowseImmediateChildren(
                        m_session,
                        c_nodeLimit,
                        ConnectionConfig.MaximumBrowseNodes,
                        itemNode
                    );
                    continue;
                }
                else {
                    break;
                }
            }

            return itemNode;
        }

        /// <summary>
        /// Get the properties that a node has.
        /// </summary>
        public NodeId GetPropertyNodeId(NodeId parent, string propertyName) {
            // Only HasProperty references are followed. The result is the first child whose browse
            // name equals propertyName, or null when no child matches.
            BrowseTree items = BrowseHelper.BrowseImmediateChildrenOfType(
                m_session,
                c_nodeLimit,
                ConnectionConfig.MaximumBrowseNodes,
                parent,
                ReferenceTypeIds.HasProperty
            );
            NodeId itemNode = items.children.Keys.FirstOrDefault(x => items.children[x].referenceDescription?.BrowseName.Name == propertyName);
            return itemNode;
        }

        /// <summary>
        /// Method nodeを取得
        /// </summary>
        public NodeId GetMethodNodeId(NodeId parent, string propertyName)
        {
            // Hierarchical references are followed, filtered to nodes of class Method, so property
            // and variable children with the same name are not returned.
            BrowseTree items = BrowseHelper.BrowseImmediateChildrenOfType(
                m_session,
                c_nodeLimit,
                ConnectionConfig.MaximumBrowseNodes,
                parent,
                ReferenceTypeIds.HierarchicalReferences,
                (uint)NodeClass.Method
            );
            NodeId itemNode = items.children.Keys.FirstOrDefault(x => items.children[x].referenceDescription?.BrowseName.Name == propertyName);
            return itemNode;
        }


        /// <summary>
        /// Runs an arbitrary command in LISP-like syntax.
        /// </summary>
        /// <returns>A reply in LISP-like syntax.</returns>
        public override string OnCommand(string[] args) {
            string reply = null;
            try {
                if (args.Length > 0) {
                    // The first argument selects the command. Any name not handled here is passed
                    // on to the base class.
                    switch (args[0]) {
                        case "BrowsePathToNodeId":
                            // should take Root/Objects and then any number of
                            // parameters that lead from the root
                            if (args.Length > 2) {
                                // TranslateBrowsePathToNodeId returns null when a segment is
                                // missing. ToString on that null throws, and the catch below turns
                                // the exception into an error reply. With two or fewer arguments,
                                // reply stays null.
                                reply = TranslateBrowsePathToNodeId(args[1], args.Skip(2)).ToString();
                            }

                            break;
                        case "GetPropertyNode":
                            if (args.Length > 2) {
                                // args[1] must be in NodeId string syntax. A parse failure becomes
                                // an error reply through the catch.
                                reply = GetPropertyNodeId(NodeId.Parse(args[1]), args[2]).ToString();
                            }

                            break;
                        case "CallMethod":
                            if (args.Length > 2) {
                                string parent = args[1];
                                string method = args[2];
                                // Arguments after the method id are passed to CallMethod as the
                                // strings they arrived as, boxed as objects.
                                IList<object> result = CallMethod(NodeId.Parse(parent), NodeId.Parse(method), args.Skip(3).Cast<object>().ToArray());


                                reply = "(";
                                if (result != null) {
                                    // A leading "error" or "success" token is written unescaped at
                                    // the start of the list, and only the remaining items are
                                    // escaped. Null items become empty strings in the
                                    // space-separated list.
                                    if (result[0].ToString() == "error" || result[0].ToString() == "success") {
                                        reply = reply + result[0]?.ToString() + " ";
                                        result = result.Skip(1).ToList();
                                    }
                                }
                                reply = reply + string.Join(" ", result.Select(x => x == null ? "" : Valrotia.LispString.EscapedString(x.ToString())))
                                    + ")";

                            }


                            break;

                        case "GetMethodNode":
                            if (args.Length > 2)
                            {
                                // When no method node is found, the ?? swaps the null for a NodeId
                                // converted from an empty string, so this command replies with
                                // that NodeId's string form instead of an error.
                                reply = (GetMethodNodeId(NodeId.Parse(args[1]), args[2]) ?? (NodeId)"").ToString();
                            }
                            break;
                        default:
                            reply = base.OnCommand(args);
                            break;
                    }
                }
            }
            catch (Exception exception) {
                // Every exception from any command, including parse failures and null results, is
                // returned as an error list holding the escaped message.
                reply = "(error " + Valrotia.LispString.EscapedString(exception.Message) + ")";
            }

            return reply;
        }


        /// <summary>
        /// Reads the given nodes back into their points through SyncReadToPoints. No read is
        /// attempted when the session is missing, disposed or has stopped its keep-alive. Read
        /// failures are only traced and never reach the caller.
        /// </summary>
        private void SynchronizeCurrentValue(ReadValueIdCollection nodesToRead) {
            try {
                if (m_session == null || m_session.Disposed || m_session.KeepAliveStopped) {
                    return;
                }

                SyncReadToPoints(nodesToRead);
            }
            catch (Exception exception) {
                Utils.Trace(Utils.TraceMasks.StackTrace,
                                 _("UA Client: Reading failed to synchronize the current value: {0}"),
                                 exception.Message
                             );
            }
        }

        /// <summary>
        /// Write from Views側からの書き込みにより値が変更された時用
        /// </summary>
        public object ConvertValue(ClientPoint target) {
            // Converts a point's value to the .NET form of its configured OPC UA built-in type.
            // For most types a null value gives null, and point_OnChanged treats null as a
            // rejected write. The default branch hands the whole point to
            // ConvertDataPointToExObject without a null check.
            object newValue = null;
            switch (target.BuiltInTypeMap) {
                case BuiltInType.Guid: {
                        if (target.Value != null) {
                            try {
                                // Guid.Parse is tried first, and then the Guid constructor on the
                                // same text. An exception from the constructor goes up to
                                // point_OnChanged, whose catch then writes the string instead.
                                newValue = Guid.Parse(target.Value.ToString());
                            }
                            catch {//if (val failed) use new...
                                newValue = new Guid(target.Value.ToString());
                            }
                        }
                        break;
                    }
                case BuiltInType.XmlElement: {
                        if (target.Value != null) {
                            XmlDocument xdoc = new XmlDocument();
                            // With XmlResolver set to null, the parser does not resolve external
                            // resources referenced by the text.
                            xdoc.XmlResolver = null;
                            try {
                                xdoc.LoadXml(target.Value.ToString());
                                newValue = xdoc.DocumentElement;
                            }
                            catch {//if(val failed) use CreateElement
                                // Text that is not well-formed XML is used as the name of a new
                                // empty element. A name that is invalid makes CreateElement throw,
                                // and point_OnChanged then writes the string.
                                newValue = xdoc.CreateElement(target.Value.ToString());
                            }
                        }
                        break;
                    }
                case BuiltInType.NodeId: {
                        if (target.Value != null) {
                            // NodeId parsing is tried twice. If the constructor also fails, the
                            // error is only traced and newValue stays null, so the point is
                            // rejected.
                            bool put_exception = false;

                            try {
                                newValue = NodeId.Parse(target.Value.ToString());
                            }
                            catch {
                                put_exception = true;
                            }

                            if (put_exception) {
                                try {
                                    newValue = new NodeId(target.Value.ToString());
                                }
                                catch (Exception exception) {
                                    Utils.Trace(Utils.TraceMasks.StackTrace, _("Format is invalid: {0}, Name={1}"), exception.Message, target.Name);
                                }
                            }
                        }

                        break;
                    }
                case BuiltInType.ExpandedNodeId: {
                        if (target.Value != null) {
                            try {
                                // ExpandedNodeId follows the same two-step pattern as Guid, and a
                                // failure of the constructor propagates to the caller.
                                newValue = ExpandedNodeId.Parse(target.Value.ToString());
                            }
                            catch {
                                newValue = new ExpandedNodeId(target.Value.ToString());
                            }
                        }
                        break;
                    }
                case BuiltInType.StatusCode:
                    uint code = 0;
                    // Only an unsigned decimal string is accepted; for example, "0" gives
                    // StatusCode(0). Anything else leaves null, and the point is rejected.
                    if (target.Value != null && uint.TryParse(target.Value.ToString(), out code)) {
                        newValue = new StatusCode(code);
                    }

                    break;
                case BuiltInType.QualifiedName:
                    if (target.Value != null) {
                        try {
                            // QualifiedName.Parse is tried first. On failure, the whole text
                            // becomes the name of a new QualifiedName.
                            newValue = QualifiedName.Parse(target.Value.ToString());
                        }
                        catch {
                            newValue = new QualifiedName(target.Value.ToString());
                        }
                    }
                    break;
                case BuiltInType.LocalizedText:
                    if (target.Value != null) {
                        newValue = LocalizedText.ToLocalizedText(target.Value.ToString());
                    }
                    break;
                case BuiltInType.ByteString:
                    if (target.Value != null) {
                        // The value's string form is decoded as hexadecimal into a byte array.
                        newValue = Utils.FromHexString(target.Value.ToString());
                    }

                    break;

                case BuiltInType.Variant:
                    if (target.Value != null) {
                        // When the point carries an ExtensionObject, its value is treated as a
                        // serialized container and unpacked before the write. Without one, the raw
                        // value is passed through and a trace is written.
                        if (target.ExtensionObject != null) {
                            //get the value from container
                            newValue =
                                UaValueContainer.UaValueContainerHelper.DeserializeFromContainer(
                                    UaValueContainer.Deserialize(target.Value));
                        }
                        else {
                            newValue = target.Value;
                            Utils.Trace(Utils.TraceMasks.StartStop, _("Can not write because there is no type information. Name='{0}'"), target.FullName);
                        }
                    }
                    break;
                default:
                    // All built-in types not listed above are converted by the helper from the
                    // point as a whole.
                    newValue = OpcUaUtils.ConvertDataPointToExObject(target);
                    break;
            }

            return newValue;

        }


    }
}
