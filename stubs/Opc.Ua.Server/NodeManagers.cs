// Stand-in for the node managers of the OPC UA .NET stack's server (not served): a node manager
// owns the nodes of its namespaces and answers the read, write, browse, translate, history and
// monitored-item requests for them; the master node manager hands each request to the manager
// of the node's namespace. The OPC UA plugin's own managers (057) derive from CustomNodeManager2
// and override its steps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Opc.Ua.Server
{
    public interface INodeManager
    {
        IEnumerable<string> NamespaceUris { get; }
        void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences);
        void DeleteAddressSpace();
        object GetManagerHandle(NodeId nodeId);
        void TranslateBrowsePath(OperationContext context, object sourceHandle, RelativePathElement relativePath, IList<ExpandedNodeId> targetIds, IList<NodeId> unresolvedTargetIds);
        void Browse(OperationContext context, ref ContinuationPoint continuationPoint, IList<ReferenceDescription> references);
        void Read(OperationContext context, double maxAge, IList<ReadValueId> nodesToRead, IList<DataValue> values, IList<ServiceResult> errors);
        void Write(OperationContext context, IList<WriteValue> nodesToWrite, IList<ServiceResult> errors);
        void HistoryRead(OperationContext context, HistoryReadDetails details, TimestampsToReturn timestampsToReturn, bool releaseContinuationPoints,
            IList<HistoryReadValueId> nodesToRead, IList<HistoryReadResult> results, IList<ServiceResult> errors);
        void CreateMonitoredItems(OperationContext context, uint subscriptionId, double publishingInterval, TimestampsToReturn timestampsToReturn,
            IList<MonitoredItemCreateRequest> itemsToCreate, IList<ServiceResult> errors, IList<MonitoringFilterResult> filterResults,
            IList<IMonitoredItem> monitoredItems, ref long globalIdCounter);
        void DeleteMonitoredItems(OperationContext context, IList<IMonitoredItem> monitoredItems, IList<bool> processedItems, IList<ServiceResult> errors);
        ServiceResult ConditionRefresh(OperationContext context, IList<IEventMonitoredItem> monitoredItems);
        ServiceResult SubscribeToEvents(OperationContext context, object sourceId, uint subscriptionId, IEventMonitoredItem monitoredItem, bool unsubscribe);
        ServiceResult SubscribeToAllEvents(OperationContext context, uint subscriptionId, IEventMonitoredItem monitoredItem, bool unsubscribe);
        bool IsAccessibleDomain(NodeId sessionId, string domainName);
    }

    /// <summary>
    /// A node manager that keeps its nodes in memory.
    /// </summary>
    public class CustomNodeManager2 : INodeManager, INodeIdFactory, IDisposable
    {
        readonly ServerSystemContext m_systemContext;
        readonly string[] m_namespaceUris;
        readonly List<NodeState> m_rootNotifiers = new List<NodeState>();
        long m_lastId;

        protected CustomNodeManager2(IServerInternal server, params string[] namespaceUris) : this(server, null, namespaceUris) { }

        protected CustomNodeManager2(IServerInternal server, ApplicationConfiguration configuration, params string[] namespaceUris)
        {
            Server = server;
            m_namespaceUris = namespaceUris ?? new string[0];
            NamespaceIndexes = m_namespaceUris.Select(uri => server.NamespaceUris.GetIndexOrAppend(uri)).ToArray();
            m_systemContext = server.DefaultSystemContext.Copy();
            m_systemContext.NodeIdFactory = this;
            PredefinedNodes = new NodeIdDictionary<NodeState>();
            MonitoredNodes = new Dictionary<NodeId, MonitoredNode2>();
            MonitoredItems = new Dictionary<uint, IMonitoredItem>();
            CustomDisctonaryTypeIds = new Dictionary<string, HashSet<string>>();
        }

        public IServerInternal Server { get; private set; }
        public ServerSystemContext SystemContext => m_systemContext;
        public IEnumerable<string> NamespaceUris => m_namespaceUris;
        public ushort[] NamespaceIndexes { get; private set; }
        public ushort NamespaceIndex => NamespaceIndexes.Length > 0 ? NamespaceIndexes[0] : (ushort)0;
        public object Lock { get; } = new object();
        protected NodeIdDictionary<NodeState> PredefinedNodes { get; private set; }
        protected Dictionary<NodeId, MonitoredNode2> MonitoredNodes { get; private set; }
        protected Dictionary<uint, IMonitoredItem> MonitoredItems { get; private set; }

        /// <summary>
        /// The type node ids a structure's dictionary (by its URL) has added to this manager.
        /// </summary>
        public Dictionary<string, HashSet<string>> CustomDisctonaryTypeIds { get; private set; }

        public virtual NodeId New(ISystemContext context, NodeState node) => new NodeId((uint)Interlocked.Increment(ref m_lastId), NamespaceIndex);

        #region Address space
        public virtual void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences) { }

        public virtual void DeleteAddressSpace()
        {
            lock (Lock) PredefinedNodes.Clear();
        }

        /// <summary>
        /// Adds a node and its children to the nodes this manager holds.
        /// </summary>
        protected void AddPredefinedNode(ISystemContext context, NodeState node)
        {
            lock (Lock)
            {
                if (NodeId.IsNull(node.NodeId)) node.NodeId = New(context, node);
                PredefinedNodes[node.NodeId] = node;
                var children = new List<BaseInstanceState>();
                node.GetChildren(context, children);
                foreach (var child in children)
                    if (!NodeId.IsNull(child.NodeId) && !PredefinedNodes.ContainsKey(child.NodeId)) AddPredefinedNode(context, child);
            }
        }

        public void AddPredefinedNode(NodeState node) => AddPredefinedNode(SystemContext, node);

        /// <summary>
        /// Adds references to the nodes this manager holds, keyed by their source node.
        /// </summary>
        public virtual void AddReferences(IDictionary<NodeId, IList<IReference>> references)
        {
            foreach (var entry in references)
            {
                NodeState source = Find(entry.Key);
                if (source == null) continue;
                foreach (IReference reference in entry.Value) source.AddReference(reference.ReferenceTypeId, reference.IsInverse, reference.TargetId);
            }
        }

        protected void DeleteNode(ServerSystemContext context, NodeId nodeId)
        {
            lock (Lock) PredefinedNodes.Remove(nodeId);
        }

        public NodeState Find(NodeId nodeId)
        {
            NodeState node;
            lock (Lock) return nodeId != null && PredefinedNodes.TryGetValue(nodeId, out node) ? node : null;
        }

        /// <summary>
        /// Makes a node a root of events: its events go to the server-wide event subscriptions.
        /// </summary>
        protected void AddRootNotifier(NodeState notifier)
        {
            lock (m_rootNotifiers)
            {
                if (m_rootNotifiers.Contains(notifier)) return;
                m_rootNotifiers.Add(notifier);
            }
            notifier.OnReportEvent = OnReportEvent;
        }

        protected virtual void OnReportEvent(ISystemContext context, NodeState node, IFilterTarget e)
        {
            Server.ReportEvent(context, e);
        }
        #endregion

        #region Handles
        public virtual object GetManagerHandle(NodeId nodeId) => GetManagerHandle(m_systemContext, nodeId, null);

        protected virtual NodeHandle GetManagerHandle(ServerSystemContext context, NodeId nodeId, IDictionary<NodeId, NodeState> cache)
        {
            if (!IsNodeIdInNamespace(nodeId)) return null;
            NodeState node = Find(nodeId);
            return node == null ? null : new NodeHandle(nodeId, node);
        }

        protected bool IsNodeIdInNamespace(NodeId nodeId) => !NodeId.IsNull(nodeId) && NamespaceIndexes.Contains(nodeId.NamespaceIndex);

        protected NodeHandle IsHandleInNamespace(object managerHandle)
        {
            var handle = managerHandle as NodeHandle;
            return handle != null && IsNodeIdInNamespace(handle.NodeId) ? handle : null;
        }

        protected virtual NodeState ValidateNode(ServerSystemContext context, NodeHandle handle, IDictionary<NodeId, NodeState> cache)
        {
            if (handle == null) return null;
            if (handle.Validated) return handle.Node;
            NodeState node = Find(handle.NodeId);
            if (node != null) { handle.Node = node; handle.Validated = true; }
            return node;
        }

        /// <summary>
        /// The user's access to a node: its user access level.
        /// </summary>
        protected ServiceResult OnReadUserAccessLevel(ISystemContext context, NodeState node, ref byte value)
        {
            var variable = node as BaseVariableState;
            value = variable == null ? AccessLevels.None : variable.UserAccessLevel;
            return ServiceResult.Good;
        }

        public virtual bool IsAccessibleDomain(NodeId sessionId, string domainName) => true;
        #endregion

        #region Browse
        protected virtual bool IsReferenceInView(ServerSystemContext context, ContinuationPoint continuationPoint, IReference reference) => true;
        protected virtual bool IsNodeInView(ServerSystemContext context, ContinuationPoint continuationPoint, NodeState node) => true;

        /// <summary>
        /// The description of a reference's target, or null when the filter drops it.
        /// </summary>
        protected virtual ReferenceDescription GetReferenceDescription(ServerSystemContext context, Dictionary<NodeId, NodeState> cache, IReference reference, ContinuationPoint continuationPoint)
        {
            var description = new ReferenceDescription { NodeId = reference.TargetId };
            description.SetReferenceType(continuationPoint.ResultMask, reference.ReferenceTypeId, !reference.IsInverse);
            NodeState target = reference is NodeStateReference ? ((NodeStateReference)reference).Target : null;
            if (target == null && !reference.TargetId.IsAbsolute)
            {
                INodeManager manager;
                var handle = Server.NodeManager.GetManagerHandle((NodeId)reference.TargetId, out manager) as NodeHandle;
                target = handle == null ? null : handle.Node;
            }
            if (target == null) { description.Unfiltered = true; return description; }
            if (continuationPoint.NodeClassMask != 0 && (continuationPoint.NodeClassMask & (uint)target.NodeClass) == 0) return null;
            var instance = target as BaseInstanceState;
            description.SetTargetAttributes(continuationPoint.ResultMask, target.NodeClass, target.BrowseName, target.DisplayName, instance == null ? null : instance.TypeDefinitionId);
            return description;
        }

        public virtual void Browse(OperationContext context, ref ContinuationPoint continuationPoint, IList<ReferenceDescription> references)
        {
            ServerSystemContext systemContext = m_systemContext.Copy(context);
            var cache = new Dictionary<NodeId, NodeState>();
            NodeHandle handle = IsHandleInNamespace(continuationPoint.NodeToBrowse);
            if (handle == null) return;
            NodeState node = ValidateNode(systemContext, handle, cache);
            if (node == null) throw new ServiceResultException(StatusCodes.BadNodeIdUnknown);
            using (INodeBrowser browser = node.CreateBrowser(systemContext, continuationPoint.View, continuationPoint.ReferenceTypeId,
                continuationPoint.IncludeSubtypes, continuationPoint.BrowseDirection, null, null, false))
            {
                for (IReference reference = browser.Next(); reference != null; reference = browser.Next())
                {
                    if (!IsReferenceInView(systemContext, continuationPoint, reference)) continue;
                    ReferenceDescription description = GetReferenceDescription(systemContext, cache, reference, continuationPoint);
                    if (description != null) references.Add(description);
                }
            }
            continuationPoint = null;
        }

        public virtual void TranslateBrowsePath(OperationContext context, object sourceHandle, RelativePathElement relativePath, IList<ExpandedNodeId> targetIds, IList<NodeId> unresolvedTargetIds)
        {
            ServerSystemContext systemContext = m_systemContext.Copy(context);
            NodeHandle source = IsHandleInNamespace(sourceHandle);
            if (source == null) return;
            NodeState node = ValidateNode(systemContext, source, null);
            if (node == null) return;
            using (INodeBrowser browser = node.CreateBrowser(systemContext, null, relativePath.ReferenceTypeId, relativePath.IncludeSubtypes,
                relativePath.IsInverse ? BrowseDirection.Inverse : BrowseDirection.Forward, relativePath.TargetName, null, false))
            {
                for (IReference reference = browser.Next(); reference != null; reference = browser.Next())
                {
                    var target = reference is NodeStateReference ? ((NodeStateReference)reference).Target : null;
                    if (target != null && target.BrowseName == relativePath.TargetName && !targetIds.Contains(reference.TargetId)) targetIds.Add(reference.TargetId);
                    else if (target == null && !reference.TargetId.IsAbsolute) unresolvedTargetIds.Add((NodeId)reference.TargetId);
                }
            }
        }
        #endregion

        #region Read and write
        public virtual void Read(OperationContext context, double maxAge, IList<ReadValueId> nodesToRead, IList<DataValue> values, IList<ServiceResult> errors)
        {
            ServerSystemContext systemContext = m_systemContext.Copy(context);
            var cache = new NodeIdDictionary<NodeState>();
            var nodesToValidate = new List<NodeHandle>();
            lock (Lock)
            {
                for (int ii = 0; ii < nodesToRead.Count; ii++)
                {
                    ReadValueId nodeToRead = nodesToRead[ii];
                    if (nodeToRead.Processed) continue;
                    NodeHandle handle = GetManagerHandle(systemContext, nodeToRead.NodeId, cache);
                    if (handle == null) continue;
                    nodeToRead.Processed = true;
                    handle.Index = ii;
                    nodesToValidate.Add(handle);
                }
            }
            if (nodesToValidate.Count > 0) Read(systemContext, nodesToRead, values, errors, nodesToValidate, cache);
        }

        /// <summary>
        /// Reads the attributes of the nodes that the handles name.
        /// </summary>
        protected virtual void Read(ServerSystemContext context, IList<ReadValueId> nodesToRead, IList<DataValue> values, IList<ServiceResult> errors,
            List<NodeHandle> nodesToValidate, IDictionary<NodeId, NodeState> cache)
        {
            foreach (NodeHandle handle in nodesToValidate)
            {
                ReadValueId nodeToRead = nodesToRead[handle.Index];
                NodeState node = ValidateNode(context, handle, cache);
                if (node == null) { errors[handle.Index] = StatusCodes.BadNodeIdUnknown; continue; }
                var value = new DataValue { ServerTimestamp = DateTime.UtcNow };
                values[handle.Index] = value;
                errors[handle.Index] = node.ReadAttribute(context, nodeToRead.AttributeId, nodeToRead.ParsedIndexRange, nodeToRead.DataEncoding, value);
            }
        }

        public virtual void Write(OperationContext context, IList<WriteValue> nodesToWrite, IList<ServiceResult> errors)
        {
            ServerSystemContext systemContext = m_systemContext.Copy(context);
            var cache = new NodeIdDictionary<NodeState>();
            var nodesToValidate = new List<NodeHandle>();
            lock (Lock)
            {
                for (int ii = 0; ii < nodesToWrite.Count; ii++)
                {
                    WriteValue nodeToWrite = nodesToWrite[ii];
                    if (nodeToWrite.Processed) continue;
                    NodeHandle handle = GetManagerHandle(systemContext, nodeToWrite.NodeId, cache);
                    if (handle == null) continue;
                    nodeToWrite.Processed = true;
                    handle.Index = ii;
                    nodesToValidate.Add(handle);
                }
            }
            if (nodesToValidate.Count > 0) Write(systemContext, nodesToWrite, errors, nodesToValidate, cache);
        }

        /// <summary>
        /// Writes the attributes of the nodes that the handles name and tells their monitors.
        /// </summary>
        protected virtual void Write(ServerSystemContext context, IList<WriteValue> nodesToWrite, IList<ServiceResult> errors,
            List<NodeHandle> nodesToValidate, IDictionary<NodeId, NodeState> cache)
        {
            foreach (NodeHandle handle in nodesToValidate)
            {
                WriteValue nodeToWrite = nodesToWrite[handle.Index];
                NodeState node = ValidateNode(context, handle, cache);
                if (node == null) { errors[handle.Index] = StatusCodes.BadNodeIdUnknown; continue; }
                errors[handle.Index] = node.WriteAttribute(context, nodeToWrite.AttributeId, nodeToWrite.ParsedIndexRange, nodeToWrite.Value);
                node.ClearChangeMasks(context, false);
            }
        }
        #endregion

        #region History
        /// <summary>
        /// Hands the nodes of this namespace to the history read of the kind of the details, with
        /// the whole request list, which their handles' Index points into (as the stack does).
        /// </summary>
        public virtual void HistoryRead(OperationContext context, HistoryReadDetails details, TimestampsToReturn timestampsToReturn, bool releaseContinuationPoints,
            IList<HistoryReadValueId> nodesToRead, IList<HistoryReadResult> results, IList<ServiceResult> errors)
        {
            ServerSystemContext systemContext = m_systemContext.Copy(context);
            var cache = new NodeIdDictionary<NodeState>();
            var nodesToProcess = new List<NodeHandle>();
            lock (Lock)
            {
                for (int ii = 0; ii < nodesToRead.Count; ii++)
                {
                    HistoryReadValueId nodeToRead = nodesToRead[ii];
                    if (nodeToRead.Processed) continue;
                    NodeHandle handle = GetManagerHandle(systemContext, nodeToRead.NodeId, cache);
                    if (handle == null) continue;
                    nodeToRead.Processed = true;
                    NodeState node = ValidateNode(systemContext, handle, cache);
                    if (node == null) { errors[ii] = StatusCodes.BadNodeIdUnknown; continue; }
                    handle.Index = ii;
                    nodesToProcess.Add(handle);
                }
            }
            if (nodesToProcess.Count == 0) return;
            if (details is ReadRawModifiedDetails) HistoryReadRawModified(systemContext, (ReadRawModifiedDetails)details, timestampsToReturn, nodesToRead, results, errors, nodesToProcess, cache);
            else if (details is ReadProcessedDetails) HistoryReadProcessed(systemContext, (ReadProcessedDetails)details, timestampsToReturn, nodesToRead, results, errors, nodesToProcess, cache);
            else if (details is ReadAtTimeDetails) HistoryReadAtTime(systemContext, (ReadAtTimeDetails)details, timestampsToReturn, nodesToRead, results, errors, nodesToProcess, cache);
            else foreach (NodeHandle handle in nodesToProcess) errors[handle.Index] = StatusCodes.BadHistoryOperationUnsupported;
        }

        protected virtual void HistoryReadRawModified(ServerSystemContext context, ReadRawModifiedDetails details, TimestampsToReturn timestampsToReturn,
            IList<HistoryReadValueId> nodesToRead, IList<HistoryReadResult> results, IList<ServiceResult> errors, List<NodeHandle> nodesToProcess, IDictionary<NodeId, NodeState> cache)
        {
            foreach (NodeHandle handle in nodesToProcess) errors[handle.Index] = StatusCodes.BadHistoryOperationUnsupported;
        }

        protected virtual void HistoryReadProcessed(ServerSystemContext context, ReadProcessedDetails details, TimestampsToReturn timestampsToReturn,
            IList<HistoryReadValueId> nodesToRead, IList<HistoryReadResult> results, IList<ServiceResult> errors, List<NodeHandle> nodesToProcess, IDictionary<NodeId, NodeState> cache)
        {
            foreach (NodeHandle handle in nodesToProcess) errors[handle.Index] = StatusCodes.BadHistoryOperationUnsupported;
        }

        protected virtual void HistoryReadAtTime(ServerSystemContext context, ReadAtTimeDetails details, TimestampsToReturn timestampsToReturn,
            IList<HistoryReadValueId> nodesToRead, IList<HistoryReadResult> results, IList<ServiceResult> errors, List<NodeHandle> nodesToProcess, IDictionary<NodeId, NodeState> cache)
        {
            foreach (NodeHandle handle in nodesToProcess) errors[handle.Index] = StatusCodes.BadHistoryOperationUnsupported;
        }
        #endregion

        #region Monitored items
        public virtual void CreateMonitoredItems(OperationContext context, uint subscriptionId, double publishingInterval, TimestampsToReturn timestampsToReturn,
            IList<MonitoredItemCreateRequest> itemsToCreate, IList<ServiceResult> errors, IList<MonitoringFilterResult> filterResults,
            IList<IMonitoredItem> monitoredItems, ref long globalIdCounter)
        {
            ServerSystemContext systemContext = m_systemContext.Copy(context);
            var cache = new NodeIdDictionary<NodeState>();
            var created = new List<IMonitoredItem>();
            lock (Lock)
            {
                for (int ii = 0; ii < itemsToCreate.Count; ii++)
                {
                    MonitoredItemCreateRequest itemToCreate = itemsToCreate[ii];
                    if (itemToCreate.Processed) continue;
                    NodeHandle handle = GetManagerHandle(systemContext, itemToCreate.ItemToMonitor.NodeId, cache);
                    if (handle == null) continue;
                    itemToCreate.Processed = true;
                    NodeState node = ValidateNode(systemContext, handle, cache);
                    if (node == null) { errors[ii] = StatusCodes.BadNodeIdUnknown; continue; }
                    handle.Node = node;
                    MonitoringFilterResult filterResult;
                    IMonitoredItem monitoredItem;
                    errors[ii] = CreateMonitoredItem(systemContext, handle, subscriptionId, publishingInterval, context.DiagnosticsMask, timestampsToReturn,
                        itemToCreate, ref globalIdCounter, out filterResult, out monitoredItem);
                    filterResults[ii] = filterResult;
                    if (ServiceResult.IsBad(errors[ii])) continue;
                    monitoredItems[ii] = monitoredItem;
                    created.Add(monitoredItem);
                }
            }
            OnCreateMonitoredItemsComplete(systemContext, created);
        }

        /// <summary>
        /// Makes a value item on the node, hangs it on the node's monitor and queues the node's
        /// current value.
        /// </summary>
        protected virtual ServiceResult CreateMonitoredItem(ServerSystemContext context, NodeHandle handle, uint subscriptionId, double publishingInterval,
            DiagnosticsMasks diagnosticsMasks, TimestampsToReturn timestampsToReturn, MonitoredItemCreateRequest itemToCreate, ref long globalIdCounter,
            out MonitoringFilterResult filterResult, out IMonitoredItem monitoredItem)
        {
            filterResult = null;
            monitoredItem = null;
            MonitoredNode2 monitoredNode;
            lock (MonitoredNodes)
            {
                if (!MonitoredNodes.TryGetValue(handle.Node.NodeId, out monitoredNode))
                    MonitoredNodes[handle.Node.NodeId] = monitoredNode = new MonitoredNode2(this, handle.Node);
            }
            handle.MonitoredNode = monitoredNode;
            MonitoringParameters parameters = itemToCreate.RequestedParameters;
            var item = new MonitoredItem(this, handle, subscriptionId, (uint)Interlocked.Increment(ref globalIdCounter), itemToCreate.ItemToMonitor,
                timestampsToReturn, itemToCreate.MonitoringMode, parameters.ClientHandle, parameters.SamplingInterval < 0 ? publishingInterval : parameters.SamplingInterval,
                parameters.QueueSize, parameters.DiscardOldest);
            monitoredNode.Add(item);
            lock (MonitoredItems) MonitoredItems[item.Id] = item;
            ReadInitialValue(context, handle, item);
            monitoredItem = item;
            return ServiceResult.Good;
        }

        protected virtual void OnCreateMonitoredItemsComplete(ServerSystemContext context, IList<IMonitoredItem> monitoredItems)
        {
        }

        protected virtual void ReadInitialValue(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {
            var value = new DataValue { ServerTimestamp = DateTime.UtcNow };
            ServiceResult error = handle.Node.ReadAttribute(context, monitoredItem.AttributeId, monitoredItem.IndexRange, monitoredItem.DataEncoding, value);
            monitoredItem.QueueValue(value, error, true);
        }

        public virtual void DeleteMonitoredItems(OperationContext context, IList<IMonitoredItem> monitoredItems, IList<bool> processedItems, IList<ServiceResult> errors)
        {
            ServerSystemContext systemContext = m_systemContext.Copy(context);
            for (int ii = 0; ii < monitoredItems.Count; ii++)
            {
                var item = monitoredItems[ii] as MonitoredItem;
                if (processedItems[ii] || item == null || item.NodeManager != this) continue;
                processedItems[ii] = true;
                lock (MonitoredItems) MonitoredItems.Remove(item.Id);
                var handle = item.ManagerHandle as NodeHandle;
                if (handle == null) continue;
                lock (MonitoredNodes)
                {
                    MonitoredNode2 monitoredNode;
                    if (handle.Node != null && MonitoredNodes.TryGetValue(handle.Node.NodeId, out monitoredNode))
                    {
                        monitoredNode.Remove(item);
                        if (!monitoredNode.HasMonitoredItems) MonitoredNodes.Remove(handle.Node.NodeId);
                    }
                }
                OnMonitoredItemDeleted(systemContext, handle, item);
                errors[ii] = ServiceResult.Good;
            }
        }

        protected virtual void OnMonitoredItemDeleted(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {
        }

        /// <summary>
        /// Accepts an aggregate filter whose aggregate the server can calculate.
        /// </summary>
        protected virtual StatusCode ReviseAggregateFilter(ServerSystemContext context, NodeHandle handle, double samplingInterval, uint queueSize, ServerAggregateFilter filterToUse)
        {
            return Server.AggregateManager.IsSupported(filterToUse.AggregateType) ? StatusCodes.Good : StatusCodes.BadAggregateNotSupported;
        }
        #endregion

        #region Events
        /// <summary>
        /// Queues the retained conditions below the root notifiers for the items.
        /// </summary>
        public virtual ServiceResult ConditionRefresh(OperationContext context, IList<IEventMonitoredItem> monitoredItems)
        {
            ServerSystemContext systemContext = m_systemContext.Copy(context);
            List<NodeState> roots;
            lock (m_rootNotifiers) roots = new List<NodeState>(m_rootNotifiers);
            var events = new List<IFilterTarget>();
            foreach (NodeState root in roots) root.ConditionRefresh(systemContext, events, true);
            foreach (IEventMonitoredItem item in monitoredItems)
                foreach (IFilterTarget e in events) item.QueueEvent(e);
            return ServiceResult.Good;
        }

        public virtual ServiceResult SubscribeToEvents(OperationContext context, object sourceId, uint subscriptionId, IEventMonitoredItem monitoredItem, bool unsubscribe)
        {
            NodeHandle handle = IsHandleInNamespace(sourceId);
            if (handle == null) return StatusCodes.BadNodeIdInvalid;
            ServerSystemContext systemContext = m_systemContext.Copy(context);
            NodeState source = ValidateNode(systemContext, handle, null);
            if (source == null) return StatusCodes.BadNodeIdUnknown;
            return SubscribeToEvents(systemContext, source, monitoredItem, unsubscribe);
        }

        public virtual ServiceResult SubscribeToAllEvents(OperationContext context, uint subscriptionId, IEventMonitoredItem monitoredItem, bool unsubscribe)
        {
            ServerSystemContext systemContext = m_systemContext.Copy(context);
            List<NodeState> roots;
            lock (m_rootNotifiers) roots = new List<NodeState>(m_rootNotifiers);
            foreach (NodeState root in roots) SubscribeToEvents(systemContext, root, monitoredItem, unsubscribe);
            return ServiceResult.Good;
        }

        /// <summary>
        /// Adds the item to (or takes it from) the event items of the source.
        /// </summary>
        protected virtual ServiceResult SubscribeToEvents(ServerSystemContext context, NodeState source, IEventMonitoredItem monitoredItem, bool unsubscribe)
        {
            MonitoredNode2 monitoredNode;
            lock (MonitoredNodes)
            {
                if (!MonitoredNodes.TryGetValue(source.NodeId, out monitoredNode))
                {
                    if (unsubscribe) return ServiceResult.Good;
                    MonitoredNodes[source.NodeId] = monitoredNode = new MonitoredNode2(this, source);
                }
                if (unsubscribe) monitoredNode.EventMonitoredItems.Remove(monitoredItem);
                else if (!monitoredNode.EventMonitoredItems.Contains(monitoredItem)) monitoredNode.EventMonitoredItems.Add(monitoredItem);
            }
            OnSubscribeToEvents(context, monitoredNode, unsubscribe);
            return ServiceResult.Good;
        }

        protected virtual void OnSubscribeToEvents(ServerSystemContext context, MonitoredNode2 monitoredNode, bool unsubscribe)
        {
            monitoredNode.Node.SetAreEventsMonitored(context, monitoredNode.EventMonitoredItems.Count > 0, true);
        }
        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) DeleteAddressSpace();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// The manager of the standard nodes (namespace 0): the root, objects and server folders and
    /// the server's history capabilities.
    /// </summary>
    public class DiagnosticsNodeManager : CustomNodeManager2
    {
        public DiagnosticsNodeManager(IServerInternal server, ApplicationConfiguration configuration) : base(server, configuration, Namespaces.OpcUa) { }

        public override void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences)
        {
            var root = new FolderState(null) { NodeId = ObjectIds.RootFolder, BrowseName = "Root", DisplayName = "Root" };
            var objects = new FolderState(root) { NodeId = ObjectIds.ObjectsFolder, BrowseName = "Objects", DisplayName = "Objects", ReferenceTypeId = ReferenceTypeIds.Organizes };
            root.AddChild(objects);
            var serverObject = new BaseObjectState(objects) { NodeId = ObjectIds.Server, BrowseName = "Server", DisplayName = "Server", EventNotifier = EventNotifiers.SubscribeToEvents };
            objects.AddChild(serverObject);
            var history = new BaseObjectState(serverObject) { NodeId = ObjectIds.HistoryServerCapabilities, BrowseName = "HistoryServerCapabilities", DisplayName = "HistoryServerCapabilities" };
            serverObject.AddChild(history);
            foreach (string capability in new[] { "AccessHistoryDataCapability", "AccessHistoryEventsCapability" })
            {
                var property = new PropertyState<bool>(history) { BrowseName = capability, DisplayName = capability, DataType = new NodeId(DataTypes.Boolean) };
                property.NodeId = New(SystemContext, property);
                history.AddChild(property);
            }
            AddPredefinedNode(SystemContext, root);
        }

        /// <summary>
        /// A reference to a data domain (an object named by a string id in another namespace) is
        /// shown only to sessions that may see that domain.
        /// </summary>
        protected override ReferenceDescription GetReferenceDescription(ServerSystemContext context, Dictionary<NodeId, NodeState> cache, IReference reference, ContinuationPoint continuationPoint)
        {
            var domain = reference.TargetId.Identifier as string;
            if (domain != null && reference.TargetId.NamespaceIndex != 0 && !IsAccessibleDomain(context.SessionId, domain)) return null;
            return base.GetReferenceDescription(context, cache, reference, continuationPoint);
        }
    }

    /// <summary>
    /// Links nodes of different managers by reference.
    /// </summary>
    public class CoreNodeManager
    {
        readonly IServerInternal m_server;

        public CoreNodeManager(IServerInternal server) { m_server = server; }

        /// <summary>
        /// Adds a reference from the source to the target (and the inverse one when asked).
        /// </summary>
        public void CreateReference(NodeId sourceId, NodeId referenceTypeId, bool isInverse, NodeId targetId, bool bidirectional)
        {
            INodeManager manager;
            var source = m_server.NodeManager.GetManagerHandle(sourceId, out manager) as NodeHandle;
            if (source == null || source.Node == null) throw new ServiceResultException(StatusCodes.BadNodeIdUnknown, "Unknown source node " + sourceId);
            source.Node.AddReference(referenceTypeId, isInverse, targetId);
            if (!bidirectional) return;
            var target = m_server.NodeManager.GetManagerHandle(targetId, out manager) as NodeHandle;
            if (target != null && target.Node != null) target.Node.AddReference(referenceTypeId, !isInverse, sourceId);
        }
    }

    /// <summary>
    /// Hands each request to the managers of the namespaces it names.
    /// </summary>
    public class MasterNodeManager : IDisposable
    {
        readonly IServerInternal m_server;
        readonly List<INodeManager> m_nodeManagers = new List<INodeManager>();
        readonly Dictionary<int, List<INodeManager>> m_namespaceManagers = new Dictionary<int, List<INodeManager>>();
        long m_lastMonitoredItemId;

        public MasterNodeManager(IServerInternal server, ApplicationConfiguration configuration, string dynamicNamespaceUri, params INodeManager[] additionalManagers)
        {
            m_server = server;
            if (additionalManagers != null)
                foreach (INodeManager manager in additionalManagers)
                    RegisterNodeManager(manager, m_nodeManagers, m_namespaceManagers);
        }

        public IList<INodeManager> NodeManagers
        {
            get { lock (m_nodeManagers) return new List<INodeManager>(m_nodeManagers); }
        }

        /// <summary>
        /// Adds a manager to the list and under the index of each of its namespaces.
        /// </summary>
        public void RegisterNodeManager(INodeManager nodeManager, List<INodeManager> nodeManagers, Dictionary<int, List<INodeManager>> namespaceManagers)
        {
            lock (m_nodeManagers)
            {
                if (!nodeManagers.Contains(nodeManager)) nodeManagers.Add(nodeManager);
                if (nodeManagers != m_nodeManagers && !m_nodeManagers.Contains(nodeManager)) m_nodeManagers.Add(nodeManager);
                foreach (string uri in nodeManager.NamespaceUris)
                {
                    int index = m_server.NamespaceUris.GetIndexOrAppend(uri);
                    foreach (var table in new[] { namespaceManagers, m_namespaceManagers })
                    {
                        List<INodeManager> managers;
                        if (!table.TryGetValue(index, out managers)) table[index] = managers = new List<INodeManager>();
                        if (!managers.Contains(nodeManager)) managers.Add(nodeManager);
                    }
                }
            }
        }

        public void RegisterNamespaceManager(string namespaceUri, INodeManager nodeManager)
        {
            int index = m_server.NamespaceUris.GetIndexOrAppend(namespaceUri);
            lock (m_nodeManagers)
            {
                List<INodeManager> managers;
                if (!m_namespaceManagers.TryGetValue(index, out managers)) m_namespaceManagers[index] = managers = new List<INodeManager>();
                if (!managers.Contains(nodeManager)) managers.Insert(0, nodeManager);
            }
        }

        public INodeManager GetNodeManager(ushort namespaceIndex)
        {
            lock (m_nodeManagers)
            {
                List<INodeManager> managers;
                return m_namespaceManagers.TryGetValue(namespaceIndex, out managers) && managers.Count > 0 ? managers[0] : null;
            }
        }

        List<INodeManager> ManagersOf(NodeId nodeId)
        {
            lock (m_nodeManagers)
            {
                List<INodeManager> managers;
                return nodeId != null && m_namespaceManagers.TryGetValue(nodeId.NamespaceIndex, out managers) ? new List<INodeManager>(managers) : new List<INodeManager>();
            }
        }

        public object GetManagerHandle(NodeId nodeId, out INodeManager nodeManager)
        {
            nodeManager = null;
            foreach (INodeManager manager in ManagersOf(nodeId))
            {
                object handle = manager.GetManagerHandle(nodeId);
                if (handle != null) { nodeManager = manager; return handle; }
            }
            return null;
        }

        /// <summary>
        /// Builds the address spaces: each manager creates its nodes, then the references they
        /// asked for between managers are added.
        /// </summary>
        public void Startup()
        {
            var externalReferences = new Dictionary<NodeId, IList<IReference>>();
            foreach (INodeManager manager in NodeManagers) manager.CreateAddressSpace(externalReferences);
            foreach (var pair in externalReferences)
            {
                INodeManager manager;
                var handle = GetManagerHandle(pair.Key, out manager) as NodeHandle;
                if (handle == null || handle.Node == null) continue;
                foreach (IReference reference in pair.Value) handle.Node.AddReference(reference.ReferenceTypeId, reference.IsInverse, reference.TargetId);
            }
        }

        public void Shutdown()
        {
            foreach (INodeManager manager in NodeManagers)
            {
                manager.DeleteAddressSpace();
                (manager as IDisposable)?.Dispose();
            }
        }

        public void Read(OperationContext context, ReadValueIdCollection nodesToRead, DataValueCollection values, IList<ServiceResult> errors)
        {
            var managers = new HashSet<INodeManager>();
            foreach (ReadValueId nodeToRead in nodesToRead) foreach (INodeManager manager in ManagersOf(nodeToRead.NodeId)) managers.Add(manager);
            foreach (INodeManager manager in managers) manager.Read(context, 0, nodesToRead, values, errors);
        }

        public void Write(OperationContext context, WriteValueCollection nodesToWrite, IList<ServiceResult> errors)
        {
            var managers = new HashSet<INodeManager>();
            foreach (WriteValue nodeToWrite in nodesToWrite) foreach (INodeManager manager in ManagersOf(nodeToWrite.NodeId)) managers.Add(manager);
            foreach (INodeManager manager in managers) manager.Write(context, nodesToWrite, errors);
        }

        public BrowseResult Browse(OperationContext context, BrowseDescription nodeToBrowse)
        {
            var result = new BrowseResult { StatusCode = StatusCodes.BadNodeIdUnknown };
            INodeManager manager;
            object handle = GetManagerHandle(nodeToBrowse.NodeId, out manager);
            if (handle == null) return result;
            var continuationPoint = new ContinuationPoint
            {
                Manager = manager,
                NodeToBrowse = handle,
                BrowseDirection = nodeToBrowse.BrowseDirection,
                ReferenceTypeId = nodeToBrowse.ReferenceTypeId,
                IncludeSubtypes = nodeToBrowse.IncludeSubtypes,
                NodeClassMask = nodeToBrowse.NodeClassMask,
                ResultMask = (BrowseResultMask)nodeToBrowse.ResultMask
            };
            var references = new List<ReferenceDescription>();
            manager.Browse(context, ref continuationPoint, references);
            result.StatusCode = StatusCodes.Good;
            result.References.AddRange(references);
            return result;
        }

        /// <summary>
        /// Follows the path element by element from the starting node.
        /// </summary>
        public BrowsePathResult TranslateBrowsePath(OperationContext context, BrowsePath browsePath)
        {
            var current = new List<NodeId> { browsePath.StartingNode };
            foreach (RelativePathElement element in browsePath.RelativePath.Elements)
            {
                var next = new List<NodeId>();
                foreach (NodeId nodeId in current)
                {
                    INodeManager manager;
                    object handle = GetManagerHandle(nodeId, out manager);
                    if (handle == null) continue;
                    var targets = new List<ExpandedNodeId>();
                    var unresolved = new List<NodeId>();
                    manager.TranslateBrowsePath(context, handle, element, targets, unresolved);
                    foreach (ExpandedNodeId target in targets) if (!target.IsAbsolute) next.Add((NodeId)target);
                    next.AddRange(unresolved);
                }
                current = next;
            }
            var result = new BrowsePathResult { StatusCode = current.Count == 0 ? StatusCodes.BadNoMatch : StatusCodes.Good };
            foreach (NodeId nodeId in current) result.Targets.Add(new BrowsePathTarget { TargetId = nodeId });
            return result;
        }

        public void HistoryRead(OperationContext context, HistoryReadDetails details, TimestampsToReturn timestamps, IList<HistoryReadValueId> nodesToRead, IList<HistoryReadResult> results, IList<ServiceResult> errors)
        {
            var managers = new HashSet<INodeManager>();
            foreach (HistoryReadValueId nodeToRead in nodesToRead) foreach (INodeManager manager in ManagersOf(nodeToRead.NodeId)) managers.Add(manager);
            foreach (INodeManager manager in managers) manager.HistoryRead(context, details, timestamps, false, nodesToRead, results, errors);
        }

        public ServiceResult CreateMonitoredItem(OperationContext context, uint subscriptionId, double publishingInterval, TimestampsToReturn timestamps,
            MonitoredItemCreateRequest request, out IMonitoredItem monitoredItem)
        {
            monitoredItem = null;
            var errors = new ServiceResult[] { StatusCodes.BadNodeIdUnknown };
            var filterResults = new MonitoringFilterResult[1];
            var items = new IMonitoredItem[1];
            foreach (INodeManager manager in ManagersOf(request.ItemToMonitor.NodeId))
            {
                manager.CreateMonitoredItems(context, subscriptionId, publishingInterval, timestamps, new[] { request }, errors, filterResults, items, ref m_lastMonitoredItemId);
                if (request.Processed) break;
            }
            monitoredItem = items[0];
            return errors[0];
        }

        public void DeleteMonitoredItems(OperationContext context, IList<IMonitoredItem> monitoredItems)
        {
            var processed = new bool[monitoredItems.Count];
            var errors = new ServiceResult[monitoredItems.Count];
            var managers = new HashSet<INodeManager>(monitoredItems.Where(i => i != null).Select(i => i.NodeManager));
            foreach (INodeManager manager in managers) manager.DeleteMonitoredItems(context, monitoredItems, processed, errors);
        }

        public void Dispose() => Shutdown();
    }
}
