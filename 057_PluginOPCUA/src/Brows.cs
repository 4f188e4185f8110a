/*
 * Builds in-memory views of an OPC UA server's address space by sending Browse requests through a
 * client session. The tree entry points in BrowseHelper create a BrowseTree seeded with a root
 * item. BrowseDown then sends the pending parent items in batches, adds each newly seen target as
 * a BrowseTreeItem linked under its parent, and, when recursive, repeats on the items found in
 * each batch. A BrowseTree keeps a flat NodeId-keyed index of its items, plus flags for the node
 * limit and for an abort requested by the progress callback; both flags stop the walk. The Browse
 * overloads instead return a flat list, deduplicated and sorted by display name, and follow
 * continuation points until each node's references are exhausted.
 */
namespace Plugin_OPCUA {
    using System.Collections.Generic;
    using Opc.Ua;
    using Opc.Ua.Client;
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// A NodeId comparer.
    /// </summary>
    public class NodeIdComparer : IEqualityComparer<NodeId> {
        /// <summary>
        /// Tests if two NodeIds are equal.
        /// </summary>
        public bool Equals(NodeId x, NodeId y) {
            return x.Equals(y);
        }

        /// <summary>
        /// Returns the hashcode for a NodeId.
        /// </summary>
        public int GetHashCode(NodeId obj) {
            return obj.GetHashCode();
        }
    }

    /// <summary>
    /// Holds the result of one browse walk. Items are created and registered through Add, so the
    /// index and the node limit stay in step.
    /// </summary>
    public class BrowseTree {

        /// <summary>
        /// Item for the starting NodeId; it is registered first, so it counts toward the node
        /// limit.
        /// </summary>
        public BrowseTreeItem root;
        private NodeId rootNode;

        /// <summary>
        /// Index of every item in the tree by NodeId, not only the root's direct children;
        /// BrowseDown uses it to tell new targets from ones already reached.
        /// </summary>
        public Dictionary<NodeId, BrowseTreeItem> children;
        /// <summary>
        /// Overwritten by the constructor; once the index holds this many items, nodeLimitReached
        /// is set.
        /// </summary>
        public int nodeLimit = 100000;
        public bool nodeLimitReached;
        /// <summary>
        /// Set by BrowseDown when the progress callback returns false; checked before each batch
        /// and inside the result loops.
        /// </summary>
        internal bool browseAborted;

        /// <summary>
        /// The root item goes through Add, so with a limit of 1 the tree is already full after
        /// construction.
        /// </summary>
        public BrowseTree(NodeId rootNode, int nodelimit) {
            children = new Dictionary<NodeId, BrowseTreeItem>(new NodeIdComparer());
            this.rootNode = rootNode;
            nodeLimit = nodelimit;
            root = Add(null, rootNode);
        }

        public BrowseTreeItem Add(BrowseTreeItem parent, BrowseTreeItem child) {
            // The index keeps the first item stored for an id; a later item with the same id is
            // still linked under parent below but is not indexed.
            if (!children.ContainsKey(child.nodeId)) {
                children.Add(child.nodeId, child);
            }
            if (parent != null) {
                parent.Add(child);
            }
            // Checked after every call. With nodeLimit 3, for example, the root and two children
            // bring Count to 3 and set the flag, which BrowseDown reads to stop.
            if (children.Count >= nodeLimit)
            {
                nodeLimitReached = true;
            }
            return child;
        }

        public BrowseTreeItem Add(BrowseTreeItem parent, NodeId id) {
            return Add(parent, new BrowseTreeItem(this, id));
        }
    }

    /// <summary>
    /// One node in a browse tree. An id that is reached again is linked under the new parent rather
    /// than duplicated, so an item can appear under several parents and the structure is really a
    /// graph.
    /// </summary>
    public class BrowseTreeItem {
        public BrowseTree tree;
        public NodeId nodeId;
        /// <summary>
        /// Uses default reference equality, so linking the same item twice under one parent has no
        /// effect.
        /// </summary>
        public HashSet<BrowseTreeItem> children;
        /// <summary>
        /// Filled from the reference that first led to this node; stays null for the root.
        /// </summary>
        public ReferenceDescription referenceDescription;

        public DiagnosticInfo diagnosticInfo;

        public OpcUaClientThread.NodeParameters nodeParameters;

        public BrowseTreeItem(BrowseTree parentTree, NodeId id) {
            children = new HashSet<BrowseTreeItem>();
            tree = parentTree;
            nodeId = id;
        }

        public BrowseTreeItem Add(BrowseTreeItem child) {
            children.Add(child);
            return child;
        }
    }

    public class BrowseHelper {
        /// <summary>
        /// Called after each newly added node; returning false aborts the walk.
        /// </summary>
        public delegate bool BrowseProgressCallback(BrowseTree tree);

        /// <summary>
        /// A nodeClasses value of 0 falls back to Object and Variable; IncludeSubtypes makes the
        /// server also follow subtypes of referenceTypeId.
        /// </summary>
        private static ClientBrowseDescription NewBrowseDescription(NodeId parentNodeId, NodeId referenceTypeId, BrowseDirection direction, uint nodeClasses, BrowseResultMask resultMask = BrowseResultMask.All) {
            return new ClientBrowseDescription {
                NodeId = parentNodeId,
                BrowseDirection = direction,
                ReferenceTypeId = referenceTypeId,
                IncludeSubtypes = true,
                NodeClassMask = nodeClasses == 0 ? (uint)(NodeClass.Object | NodeClass.Variable) : nodeClasses,
                ResultMask = (uint)resultMask
            };
        }


        /// <summary>
        /// Recursive walk over hierarchical forward references from rootNode, limited to Object and
        /// Variable nodes; it stops early at nodeLimit or when the callback returns false.
        /// </summary>
        public static BrowseTree BrowseFullTree(Session session, int nodeLimit, int maxNodesPerBrowse, NodeId rootNode, BrowseProgressCallback callback = null) {
            BrowseTree tree = new BrowseTree(rootNode, nodeLimit);
            BrowseDown(session, tree, new List<BrowseTreeItem> { tree.root }, callback, maxNodesPerBrowse, true, BrowseDirection.Forward, 0, Opc.Ua.ReferenceTypeIds.HierarchicalReferences);
            return tree;
        }

        public static BrowseTree BrowseImmediateChildren(Session session, int nodeLimit, int maxNodesPerBrowse, NodeId rootNode, BrowseProgressCallback callback = null) {
            return BrowseImmediateChildrenOfType(session, nodeLimit, maxNodesPerBrowse, rootNode, Opc.Ua.ReferenceTypeIds.HierarchicalReferences, 0, callback);
        }

        /// <summary>
        /// Single-level walk: only references from rootNode itself are added, of the given
        /// reference type and node classes, where 0 means Object and Variable.
        /// </summary>
        public static BrowseTree BrowseImmediateChildrenOfType(Session session, int nodeLimit, int maxNodesPerBrowse, NodeId rootNode, NodeId types, uint nodeClasses = 0, BrowseProgressCallback callback = null) {
            BrowseTree tree = new BrowseTree(rootNode, nodeLimit);
            BrowseDown(session, tree, new List<BrowseTreeItem> { tree.root }, callback, maxNodesPerBrowse, false, BrowseDirection.Forward, nodeClasses, types);
            return tree;


        }

        /// <summary>
        /// Issues one request per parent and reference type, split into batches of at most
        /// maxNodesPerBrowse requests. For each batch it adds the new targets and, when recursive,
        /// recurses on them before moving to the next batch, so the walk goes depth-first across
        /// batches. Targets already in the index are only linked under the additional parent and
        /// are not browsed again, which stops cycles.
        /// </summary>
        private static void BrowseDown(Session session, BrowseTree tree, List<BrowseTreeItem> parents, BrowseProgressCallback callback, int maxNodesPerBrowse, bool recursive, BrowseDirection direction, uint nodeClasses, params NodeId[] referenceTypes) {
            int prevCount = parents.Count * referenceTypes.Length;
            // Ceiling division giving the batch count: 250 parents, one reference type and
            // maxNodesPerBrowse 100 give 2 + 1 = 3 batches, holding 100, 100 and 50 requests.
            int nodeBalance = prevCount / maxNodesPerBrowse + (((prevCount % maxNodesPerBrowse) == 0) ? 0 : 1);
            BrowseDescriptionCollection[] nodesToBrowseSet = new BrowseDescriptionCollection[nodeBalance];
            // Returning here also ends every deeper recursion once the limit or an abort has been
            // hit.
            if (tree.nodeLimitReached || tree.browseAborted) {
                return;
            }

            int nodeCount = 0;
            for (int index = 0; index < nodeBalance; index++) {
                nodesToBrowseSet[index] = new BrowseDescriptionCollection();
            }

                foreach (BrowseTreeItem item in parents) {
                    foreach (NodeId referenceType in referenceTypes) {
                        // nodeCount / maxNodesPerBrowse picks the batch, so requests 0 to 99 land
                        // in batch 0, 100 to 199 in batch 1, and so on.
                        nodesToBrowseSet[nodeCount / maxNodesPerBrowse].Add((BrowseDescription)NewBrowseDescription(item.nodeId, referenceType, direction, nodeClasses));
                        nodeCount++;
                    }
                }

                foreach (var node in nodesToBrowseSet) {
                    // Collects the new items from this batch only, so the recursive call below
                    // covers just them.
                    List<BrowseTreeItem> browseNext = new List<BrowseTreeItem>();
                    if (tree.browseAborted) {
                        break;
                    }

                BrowseResultCollection results = null;
                DiagnosticInfoCollection diagnosticsInfo = null;
                OpcUaUtils.Browse(session, node, true, maxNodesPerBrowse, out results, out diagnosticsInfo);


                // The result index matches the request index within the batch, so node[index]
                // names the parent whose references are in results[index].
                for (int index = 0; index < results.Count && !tree.nodeLimitReached && !tree.browseAborted; index++) {

                        BrowseDescription description = node[index];

                        // Parents always come from the index, so this lookup finds the item the
                        // request was built from.
                        BrowseTreeItem browseItem = tree.children[description.NodeId];

                        BrowseResult browseResult = results[index];

                        DiagnosticInfo diagnosticInfo = null;
                        // Guards against a diagnostics collection shorter than the results, such
                        // as an empty one.
                        if (diagnosticsInfo.Count > index) {
                            diagnosticInfo = diagnosticsInfo[index];
                        }

                    foreach (var reference in browseResult.References) {
                        // Null when the target can't be expressed with this session's namespace
                        // table; such references are skipped.
                        NodeId childId = ExpandedNodeId.ToNodeId(reference.NodeId, session.NamespaceUris);
                        if (childId == null) {
                            continue;
                        }



                        BrowseTreeItem current;
                        if (!tree.children.ContainsKey(childId)) {
                            // Notice: the second clause of the bracket has been introduced as a workaround to avoid this OPC server problem: iClassGFS_v7.1 
                            if (node.Count == 1 && node[0].NodeId.Equals(tree.root.nodeId) && reference.BrowseName.Name == "Server")
                            {
                                continue;
                            }
                            // Add may set nodeLimitReached, which ends both loops after this
                            // reference.
                            current = tree.Add(browseItem, new BrowseTreeItem(tree, childId));
                            current.referenceDescription = reference;
                            if (recursive) {
                                browseNext.Add(current);
                            }
                            //exit the callback return false
                            if (!(callback == null || callback(tree))) {
                                tree.browseAborted = true;
                                break;
                            }
                        } else {
                            // Already known: link the existing item under this parent as well
                            // instead of creating a duplicate, and do not queue it for another
                            // browse.
                            current = tree.children[childId];
                            browseItem.Add(current);
                        }

                        //exit on node limit reached
                        if (tree.nodeLimitReached) {
                            break;
                        }
                    }
                }
                // Recurses after each batch, on the items found in that batch, rather than once
                // after all batches.
                if (browseNext.Count > 0) {
                    BrowseDown(session, tree, browseNext, callback, maxNodesPerBrowse, recursive, direction, nodeClasses, referenceTypes);
                }
            }
        }

        /// <summary>
        /// Answers a browse for parentNodeId from a tree already built, returning each linked
        /// child's stored reference in HashSet enumeration order. Throws ArgumentException when the
        /// id is not in the tree's index.
        /// </summary>
        public static ReferenceDescriptionCollection BrowseFromTree(Session session, BrowseTree tree, NodeId parentNodeId) {
            BrowseTreeItem treeItem;
            if (tree.children.TryGetValue(parentNodeId, out treeItem)) {
                ReferenceDescriptionCollection ret = new ReferenceDescriptionCollection();
                foreach (BrowseTreeItem child in treeItem.children) {
                    ret.Add(child.referenceDescription);
                }
                return ret;
            } else {
                throw new ArgumentException(string.Format("NodeId {0} not found in browse tree", parentNodeId.Identifier.ToString()));
            }
        }

        /// <summary>
        /// Treats two results as the same when their target NodeIds match, whatever the parent or
        /// reference type. Compare orders by display name text for the final sort.
        /// </summary>
        private class ReferenceDescriptionComparer : IEqualityComparer<ClientReferenceDescription> {
            /// <summary>
            /// Tests if two ReferenceDescriptions are equal.
            /// </summary>
            public bool Equals(ClientReferenceDescription x, ClientReferenceDescription y) {
                return x.NodeId.Equals(y.NodeId);
            }

            /// <summary>
            /// Returns the hashcode for the ReferenceDescription.
            /// </summary>
            public int GetHashCode(ClientReferenceDescription obj) {
                return obj.NodeId.GetHashCode();
            }

            /// <summary>
            /// Compares two ReferenceDescrioptions.
            /// </summary>
            public static int Compare(ClientReferenceDescription x, ClientReferenceDescription y) {
                return string.Compare(x.DisplayName.ToString(), y.DisplayName.ToString());
            }
        }

        /// <summary>
        /// Browses the hierarchical references of a single node in the given direction, limited to
        /// Object and Variable nodes, through the collection overload. A null or disposed session
        /// yields an empty collection; other failures are traced with the endpoint URL and
        /// rethrown.
        /// </summary>
        public static ClientReferenceDescriptionCollection Browse(Session session, NodeId parentNodeId, uint maxNodesPerRead, BrowseDirection direction, BrowseResultMask resultMask) {
            try {
                if (session == null || session.Disposed) {
                    return new ClientReferenceDescriptionCollection();
                }

                ClientBrowseDescriptionCollection nodesToBrowse = new ClientBrowseDescriptionCollection();
                nodesToBrowse.Add(NewBrowseDescription(parentNodeId, Opc.Ua.ReferenceTypeIds.HierarchicalReferences, direction, 0, resultMask));

                return Browse(session, nodesToBrowse, maxNodesPerRead);
            } catch (Exception exception) {
                ServiceResultException sre = exception as ServiceResultException;
                string message = "UA Client: Browse error: ";
                if (sre != null) {
                    message += OpcUaUtils.GetErrorMessage(sre.StatusCode, sre.Message);
                } else {
                    message += exception.Message;
                }
                if (session != null && session.Endpoint != null) {
                    message += " Endpoint='" + session.Endpoint.EndpointUrl + "'";
                }
                Utils.Trace(Utils.TraceMasks.Error, message);
                // Rethrow the exception
                throw exception;
            }
        }

        /// <summary>
        /// Browses every description in nodesToBrowse, follows continuation points with BrowseNext,
        /// and returns the targets deduplicated by NodeId and sorted by display name. The first
        /// pass may leave requests that the server rejected for lack of continuation points; these
        /// are sent again in a later pass.
        /// </summary>
        public static ClientReferenceDescriptionCollection Browse(Session session, ClientBrowseDescriptionCollection nodesToBrowse, uint maxNodesPerRead) {
            // Because of the NodeId comparer, a target reached from two parents is kept once, with
            // the parent of whichever request added it first.
            HashSet<ClientReferenceDescription> resultset = new HashSet<ClientReferenceDescription>(new ReferenceDescriptionComparer());

            try {
                if (session == null || session.Disposed) {
                    return new ClientReferenceDescriptionCollection();
                }

                // start the browse operation.
                ClientBrowseDescriptionCollection unprocessedOperations = new ClientBrowseDescriptionCollection();

                while (nodesToBrowse.Count > 0) {
                    BrowseResultCollection results = null;
                    DiagnosticInfoCollection diagnosticsInfo = null;

                    // maxNodesPerRead caps the references per node in each response; anything
                    // beyond that comes back as a continuation point.
                    session.Browse(
                        null,
                        null,
                        maxNodesPerRead,
                        new BrowseDescriptionCollection(nodesToBrowse.Cast<BrowseDescription>()),
                        out results,
                        out diagnosticsInfo);

                    // These throw when the response counts do not match the request, and the
                    // index-based pairing below relies on that match.
                    ClientBase.ValidateResponse(results, nodesToBrowse);
                    ClientBase.ValidateDiagnosticInfos(diagnosticsInfo, nodesToBrowse);

                    ByteStringCollection continuationPoints = new ByteStringCollection();
                    List<ClientBrowseDescription> continuationSources = new List<ClientBrowseDescription>();

                    // Count at the start of the pass, used below to detect a retry pass that made
                    // no progress.
                    int ct = nodesToBrowse.Count;
                    for (int ii = 0; ii < ct; ii++) {
                        // check for error.
                        if (StatusCode.IsBad(results[ii].StatusCode)) {
                            // this error indicates that the server does not have enough simultaneously active 
                            // continuation points. This request will need to resubmitted along with the continuation points 
                            // of the other nodes that were processed. This request will be resubmitted after the other
                            // continuation points have been processed.
                            if (results[ii].StatusCode == StatusCodes.BadNoContinuationPoints) {
                                if (!unprocessedOperations.Contains(nodesToBrowse[ii])) {
                                    unprocessedOperations.Add(nodesToBrowse[ii]);
                                }
                            }
                            WriteBrowseError("Browse", session.Endpoint.EndpointUrl, results[ii].StatusCode, "StatusCode is Bad");
                        } else {
                            // Uncertain results are logged, but their references are still kept.
                            if (StatusCode.IsUncertain(results[ii].StatusCode)) {
                                if (results[ii].StatusCode == StatusCodes.UncertainNotAllNodesAvailable) {
                                    WriteBrowseError("Browse", session.Endpoint.EndpointUrl, results[ii].StatusCode, "StatusCode is UncertainNotAllNodesAvailable");
                                }
                            }
                            // check if all references have been fetched.
                            if (results[ii].References.Count == 0) {
                                continue;
                            }

                            // save results.
                            foreach (var reference in results[ii].References) {
                                if (ValidateBrowseResponse("Browse", session, reference, nodesToBrowse[ii].BrowseDirection)) {
                                    // Duplicates are dropped either by this check or by the set's
                                    // NodeId comparer on Add.
                                    if (!resultset.Contains<ReferenceDescription>(reference)) {
                                        resultset.Add(new ClientReferenceDescription(reference, nodesToBrowse[ii]));
                                    }
                                }
                            }

                            // check for continuation point.
                            if (OpcUaUtils.IsValidContinuationPoint(results[ii])) {
                                continuationPoints.Add(results[ii].ContinuationPoint);
                                continuationSources.Add(nodesToBrowse[ii]);
                            }
                        }
                    }

                    // process continuation points.
                    while (continuationPoints.Count > 0) {
                        ByteStringCollection revisedContinuationPoints = new ByteStringCollection();
                        List<ClientBrowseDescription> revisedSources = new List<ClientBrowseDescription>();

                        // False asks for the next page instead of releasing the points.
                        session.BrowseNext(
                            null,
                            false,
                            continuationPoints,
                            out results,
                            out diagnosticsInfo);

                        ClientBase.ValidateResponse(results, continuationPoints);
                        ClientBase.ValidateDiagnosticInfos(diagnosticsInfo, continuationPoints);

                        for (int ii = 0; ii < continuationPoints.Count; ii++) {
                            // check for error.
                            if (StatusCode.IsBad(results[ii].StatusCode)) {
                                WriteBrowseError("BrowseNext", session.Endpoint.EndpointUrl, results[ii].StatusCode, "StatusCode is Bad");
                                continue;
                            }

                            // check if all references have been fetched.
                            if (results[ii].References.Count == 0) {
                                continue;
                            }

                            // save results.
                            foreach (var result in results[ii].References) {
                                // continuationSources holds, at index ii, the request that
                                // produced continuation point ii, so parent and direction match.
                                if (ValidateBrowseResponse("BrowseNext", session, result, continuationSources[ii].BrowseDirection)) {
                                    if (!resultset.Contains<ReferenceDescription>(result)) {
                                        resultset.Add(new ClientReferenceDescription(result, continuationSources[ii]));
                                    }
                                }
                            }
                            // check for continuation point.
                            if (OpcUaUtils.IsValidContinuationPoint(results[ii])) {
                                revisedContinuationPoints.Add(results[ii].ContinuationPoint);
                                revisedSources.Add(continuationSources[ii]);
                            }
                        }

                        // check if browsing must continue;
                        continuationPoints = revisedContinuationPoints;
                        continuationSources = revisedSources;
                    }

                    // After the first pass, this browses the requests that got
                    // BadNoContinuationPoints. On a retry pass, where both names refer to the same
                    // list, it stops once the pass ends with as many queued requests as it began
                    // with. An empty retry list ends the loop through the while test.
                    if (!object.ReferenceEquals(nodesToBrowse, unprocessedOperations)) {
                        nodesToBrowse = unprocessedOperations;
                    } else if (unprocessedOperations.Count == ct) {
                        break;
                    }
                }
            } catch (Exception exception) {
                ServiceResultException sre = exception as ServiceResultException;
                string message = "UA Client: Browse error: ";
                if (sre != null) {
                    message += OpcUaUtils.GetErrorMessage(sre.StatusCode, sre.Message);
                } else {
                    message += exception.Message;
                }
                if (session != null && session.Endpoint != null) {
                    message += " Endpoint='" + session.Endpoint.EndpointUrl + "'";
                }
                Utils.Trace(Utils.TraceMasks.Error, message);
                // Rethrow the exception
                throw exception;
            }

            // Prepare results
            ClientReferenceDescriptionCollection results1 = new ClientReferenceDescriptionCollection(resultset);
            // Sorts by display name text through ReferenceDescriptionComparer.Compare.
            results1.Sort(ReferenceDescriptionComparer.Compare);

            return results1;
        }

        /// <summary>
        /// Walks from rootNode like the other tree entry points, but with a caller-chosen
        /// direction, recursion flag and list of reference types. Node classes are limited to
        /// Object and Variable, and there is no progress callback.
        /// </summary>
        public static BrowseTree GetBrowsePaths(Session session, NodeId rootNode, BrowseDirection direction, bool recursive, int nodeLimit, int maxNodesPerBrowse, params NodeId[] typeIds) {
            BrowseTree tree = new BrowseTree(rootNode, nodeLimit);
            BrowseDown(session, tree, new List<BrowseTreeItem> { tree.root }, null, maxNodesPerBrowse, recursive, direction, 0, typeIds);
            return tree;
        }

        /// <summary>
        /// Returns false only when a reference with a known node class has a null BrowseName, so
        /// the caller drops it. Other problems, such as a null NodeId, a direction that disagrees
        /// with the request or an unexpected node class, are traced and the reference is still
        /// accepted. References with class Unspecified skip all checks.
        /// </summary>
        private static bool ValidateBrowseResponse(string methodName, Session session, ReferenceDescription rd, BrowseDirection browseDirection) {
            bool isValid = false;
            if (rd.NodeClass == NodeClass.Unspecified) {
                return true;
            }

            if (NodeId.IsNull(rd.NodeId)) {
                WriteBrowseError(methodName, session.Endpoint.EndpointUrl, uint.MaxValue, string.Format("Server error: NodeId is null. BrowseName='{0}'", rd.BrowseName));
            }
            if (NodeId.IsNull(rd.ReferenceTypeId)) {
                // Reported at Information level rather than Error, like the direction mismatch
                // below.
                WriteBrowseError(methodName, session.Endpoint.EndpointUrl, uint.MaxValue, string.Format("Server error: ReferenceTypeId is null. BrowseName='{0}'", rd.BrowseName), Utils.TraceMasks.Information);
            }
            if (QualifiedName.IsNull(rd.BrowseName)) {
                WriteBrowseError(methodName, session.Endpoint.EndpointUrl, uint.MaxValue, string.Format("Server error: Ignores the record because BrowseName is null. NodeId='{0}'", rd.NodeId));
                return isValid;
            }
            if ((!rd.IsForward && browseDirection == BrowseDirection.Forward) || (rd.IsForward && browseDirection == BrowseDirection.Inverse)) {
                WriteBrowseError(methodName, session.Endpoint.EndpointUrl, uint.MaxValue, string.Format("Server error: IsForward {0} does not match browse direction {1}. BrowseName='{2}'", rd.IsForward, browseDirection, rd.BrowseName), Utils.TraceMasks.Information);
            }
            switch (rd.NodeClass) {
                default:
                    WriteBrowseError(methodName, session.Endpoint.EndpointUrl, uint.MaxValue, string.Format("Server error: the server returned an invalid type definition. BrowseName='{0}', NodeClass={1}", rd.BrowseName, rd.NodeClass));
                    break;
                case NodeClass.Method:
                case NodeClass.ObjectType:
                case NodeClass.VariableType:
                case NodeClass.ReferenceType:
                case NodeClass.View:
                    WriteBrowseError(methodName, session.Endpoint.EndpointUrl, uint.MaxValue, string.Format("Server error: the server returned a NodeClass that we did not request. BrowseName='{0}'", rd.BrowseName));
                    break;
                case NodeClass.Unspecified:
                case NodeClass.Object:
                case NodeClass.Variable:
                case NodeClass.DataType:
                    break;
            }
            isValid = true;
            return isValid;
        }

        /// <summary>
        /// Builds the message from the method name, the text OpcUaUtils.GetErrorMessage gives for
        /// statusCode and defaultMessage, and the endpoint, then traces it at traceMask.
        /// </summary>
        private static void WriteBrowseError(string methodName, string endpointUrl, StatusCode statusCode, string defaultMessage, int traceMask = Utils.TraceMasks.Error) {
            Utils.Trace(traceMask, string.Format("UA Client: {0} error: {1}: Endpoint='{2}'", methodName, OpcUaUtils.GetErrorMessage(statusCode.Code, defaultMessage), endpointUrl));
        }

        /// <summary>
        /// Returns false only for elementType 2 and true for every other value.
        /// </summary>
        public static bool ExistChildren(uint elementType) {
            bool result = true;
            if (elementType == 2) {
                result = false;
            }
            return result;
        }
    }
}
