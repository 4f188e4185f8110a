/*
 * Publishes one configured alarm domain as an OPC UA event and condition hierarchy.
 * CreateAddressSpace builds a root notifier for the domain, links it under the Server object and
 * subscribes to the alarm model's events. Area and source creation events then grow a tree of area
 * and source nodes beneath that root, and condition and event notifications become alarm and audit
 * nodes under their sources. Every node this manager owns is recorded in AllStates, which drives
 * handle lookup, condition refresh and node-id allocation. Acknowledge and confirm calls from
 * clients flow back to the alarm model through ConditionMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valrotia;
using Opc.Ua;
using Opc.Ua.Server;

namespace Plugin_OPCUA
{

    /// <summary>
    /// Node manager for the Data Hub alarm model.
    /// </summary>
    public class AlarmServerNodeManager : DataAccessServerNodeManager
    {
        #region Protected Members

        protected AlarmServerNodeManager(IServerInternal server, params string[] namespaceUris) : base(server, namespaceUris) { }

        protected AlarmServerNodeManager(IServerInternal server, ApplicationConfiguration configuration, params string[] namespaceUris) : base(server, configuration, namespaceUris) { }

        #endregion

        public AlarmServerNodeManager(IServerInternal server, ApplicationConfiguration configuration, OpcUaServerThread thread, IDictionary<NodeId, NodeAccess> nodeAccesses)
            : base(server, configuration, thread, nodeAccesses, "http://www.talmenix.com/DataHubAlarms")
        {
        }

        /// <summary>
        /// Both models are null when no alarm domain was configured, so the null-conditional calls
        /// let disposal run either way. They are released before the base class tears down its own
        /// state.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            PointModel?.Dispose();
            AlarmModel?.Dispose();
            base.Dispose(disposing);
        }

        protected override ReferenceDescription GetReferenceDescription(
            ServerSystemContext context,
            Dictionary<NodeId, NodeState> cache,
            IReference reference,
            ContinuationPoint continuationPoint)
        {
            return base.GetReferenceDescription(context, cache, reference, continuationPoint);
        }

        public override void TranslateBrowsePath(
            OperationContext context,
            object sourceHandle,
            RelativePathElement relativePath,
            IList<ExpandedNodeId> targetIds,
            IList<NodeId> unresolvedTargetIds)
        {
            base.TranslateBrowsePath(context, sourceHandle, relativePath, targetIds, unresolvedTargetIds);
        }

        public override void Write(OperationContext context, IList<WriteValue> nodesToWrite, IList<ServiceResult> errors)
        {
            base.Write(context, nodesToWrite, errors);
        }

        protected override void Write(
            ServerSystemContext context,
            IList<WriteValue> nodesToWrite,
            IList<ServiceResult> errors,
            List<NodeHandle> nodesToValidate,
            IDictionary<NodeId, NodeState> cache)
        {
            base.Write(context, nodesToWrite, errors, nodesToValidate, cache);
        }

        protected override NodeState ValidateNode(
            ServerSystemContext context,
            NodeHandle handle,
            IDictionary<NodeId, NodeState> cache)
        {
            return base.ValidateNode(context, handle, cache);
        }

        protected override void OnCreateMonitoredItemsComplete(ServerSystemContext context, IList<IMonitoredItem> monitoredItems)
        {
            base.OnCreateMonitoredItemsComplete(context, monitoredItems);
        }

        protected override void OnMonitoredItemDeleted(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {
            base.OnMonitoredItemDeleted(context, handle, monitoredItem);
        }

        #region Alarm Stuff

        /// <summary>
        /// Holds the first configured alarm domain, or an empty string when none is configured.
        /// Condition-created events build their source key from this name.
        /// </summary>
        private string AlarmDomainName;
        /// <summary>
        /// Counter for fallback node ids that New generates when a node has no usable name, giving
        /// AC0, AC1 and so on.
        /// </summary>
        private int GenericNodeNumber = 0;

        DataModel<DataPoint> PointModel { get; set; }
        DataHubAlarmModel<DataPoint> AlarmModel { get; set; }

        /// <summary>
        /// BaseDomainStates, AreaStates and SourceStates are keyed by the strings UniqueName
        /// builds, in the form domain:path. AllStates is keyed by NodeId and holds every node this
        /// manager must resolve itself.
        /// </summary>
        Dictionary<string, NodeState> BaseDomainStates { get; set; } = new Dictionary<string, NodeState>();
        Dictionary<string, AreaState> AreaStates { get; set; } = new Dictionary<string, AreaState>();
        Dictionary<string, SourceState> SourceStates { get; set; } = new Dictionary<string, SourceState>();
        Dictionary<NodeId, NodeState> AllStates { get; set; } = new Dictionary<NodeId, NodeState>();
        /// <summary>
        /// Maps each alarm node to the condition it was first created for, so client acknowledge
        /// and confirm calls can be routed back to the model.
        /// </summary>
        Dictionary<AlarmConditionState, AECondition> ConditionMap { get; set; } = new Dictionary<AlarmConditionState, AECondition>();

        public override void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences)
        {
            {
                // Get first alarm domain name (only support 1 for now)
                string domainName = m_Thread.PluginConfiguration.OpcUaServer.AlarmDomains.Count > 0 ? m_Thread.PluginConfiguration.OpcUaServer.AlarmDomains[0] : string.Empty;
                AlarmDomainName = domainName;

                if (!string.IsNullOrEmpty(domainName))
                {
                    // Add ObjectServer to external references
                    IList<IReference> externalRefs = null;
                    // Makes sure the Server object has an external reference list, so the
                    // HasNotifier link added below has somewhere to go.
                    if (!externalReferences.TryGetValue(Opc.Ua.ObjectIds.Server, out externalRefs))
                    {
                        externalReferences[Opc.Ua.ObjectIds.Server] = externalRefs = new List<IReference>();
                    }

                    if (ExternalReferences == null)
                    {
                        ExternalReferences = externalReferences;
                    }

                    // Initialize Data Hub model
                    PointModel = new DataModel<DataPoint>(m_Thread);
                    // The alarm model wraps the point model for this domain. Its handlers are
                    // wired before the domain is queried so that area, source and condition events
                    // can be mapped onto nodes.
                    AlarmModel = new DataHubAlarmModel<DataPoint>(PointModel, domainName);
                    AlarmModel.ConditionChanged += AlarmModel_ConditionChanged;
                    AlarmModel.EventOccurred += AlarmModel_EventOccurred;
                    AlarmModel.AckRequested += AlarmModel_AckRequested;
                    AlarmModel.AreaCreatead += AlarmModel_AreaCreated;
                    AlarmModel.SourceCreated += AlarmModel_SourceCreated;
                    AlarmModel.ConditionCreated += AlarmModel_ConditionCreated;

                    // Get initial alarm domain info
                    m_Thread.DataHubCommand($"(domain {domainName})");
                    var domain = m_Thread.GetDomains(domainName);
                    // If the domain lookup returns nothing, no root is registered. Later area or
                    // source events for this domain will then fail on the BaseDomainStates lookup.
                    if (domain != null && domain.Length > 0)
                    {
                        var context = SystemContext;

                        // Create root domain notifier
                        var root = RegisterDataDomain(domain[0], false, DomainRegister.DomainBrowseName | DomainRegister.DomainDisplayName | DomainRegister.DomainNodeStates);
                        // Area and source handlers index this dictionary directly by domain name,
                        // so the root must be registered here before those handlers can succeed.
                        BaseDomainStates.Add(domainName, root);
                        root.SetAreEventsMonitored(context, true, true);
                        (root as BaseObjectState).EventNotifier = EventNotifiers.SubscribeToEvents;
                        AddRootNotifier(root);
                        // A HasNotifier reference from the Server object to the root lets clients
                        // that subscribe to Server events receive events from this domain's tree.
                        externalRefs.Add(new NodeStateReference(ReferenceTypeIds.HasNotifier, false, root.NodeId));
                    }
                }
            }
        }

        /// <summary>
        /// Links a newly created condition to its source's alarm node, creating that node if
        /// needed. The key is built from AlarmDomainName, so conditions whose source was never
        /// created are ignored.
        /// </summary>
        void AlarmModel_ConditionCreated(object sender, ConditionChangedEventArgs e)
        {
            // Set link between the list of condition states and their source by condition id
            // Create it so that future attributes/events work correctly
            SourceState source;
            if (SourceStates.TryGetValue(UniqueName(AlarmDomainName, e.Condition.Source), out source))
            {
                var alarm = source.LookupOrCreateAlarm(e.Condition, e.StatusPoint.FullName);
                if (!AllStates.ContainsKey(alarm.NodeId))
                {
                    AllStates.Add(alarm.NodeId, alarm);
                }
            }
        }

        /// <summary>
        /// Forwards an acknowledgment request by writing the requested value to the named point.
        /// </summary>
        void AlarmModel_AckRequested(object sender, AckRequestEventArgs e)
        {
            m_Thread.WritePoint(e.PointName, e.PointValue);
        }

        void AlarmModel_EventOccurred(object sender, EventOccurredEventArgs e)
        {
            // Events without a source, or whose source is not yet known, are dropped. Otherwise
            // the source builds an audit node, which is registered once so later handle lookups
            // find it.
            SourceState source;
            string domainName = e.StatusPoint.DomainName;
            if (e.Event.Source != null)
            {
                if (SourceStates.TryGetValue(UniqueName(domainName, e.Event.Source), out source))
                {
                    var audit = source.OnEventOccurred(e);
                    if (!AllStates.ContainsKey(audit.NodeId))
                    {
                        AllStates.Add(audit.NodeId, audit);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the source's alarm node for a changed condition. The alarm is added to AllStates
        /// on first sight. ConditionMap keeps the first condition seen for each alarm node, so
        /// later changes never replace that mapping.
        /// </summary>
        void AlarmModel_ConditionChanged(object sender, ConditionChangedEventArgs e)
        {
            SourceState source;
            string domainName = e.StatusPoint.DomainName;
            if (SourceStates.TryGetValue(UniqueName(domainName, e.Condition.Source), out source))
            {
                var alarm = source.OnAlarmChanged(e);
                if (!AllStates.ContainsKey(alarm.NodeId))
                {
                    AllStates.Add(alarm.NodeId, alarm);
                }

                if (!ConditionMap.ContainsKey(alarm))
                {
                    ConditionMap[alarm] = e.Condition;
                }
            }
        }

        /// <summary>
        /// Builds the dictionary and NodeId key for an area. For example, domain "Plant" with area
        /// path "P" gives "Plant:P".
        /// </summary>
        private string UniqueName(string domain, AEArea area)
        {
            return domain + ":" + area.Path;
        }

        /// <summary>
        /// Builds the key for a source from its GetPath result. Sources and areas share one format,
        /// but they live in separate dictionaries.
        /// </summary>
        private string UniqueName(string domain, AESource source)
        {
            return domain + ":" + source.GetPath();
        }

        /// <summary>
        /// Creates the source node once per key, so repeated events only refresh its notifier
        /// links. The source hangs from the domain root when it has no areas, or else from each
        /// listed area that already exists.
        /// </summary>
        void AlarmModel_SourceCreated(object sender, SourceCreatedEventArgs e)
        {
            var source = e.Source;
            // Throws if the domain root was never registered in CreateAddressSpace.
            var domain = BaseDomainStates[e.DomainName];

            // Handle source creation
            string qName = UniqueName(e.DomainName, source);
            SourceState state;
            if (!SourceStates.TryGetValue(qName, out state))
            {
                state = CreateSourceState(e.Source, domain, new NodeId(qName, NamespaceIndex));
                SourceStates[qName] = state;

                // Refer to onAckRequest / onAckConfirm,  write back to Valrotia param
                state.ConditionAcknowledged += SourceState_ConditionAcknowledged;
                state.ConditionConfirmed += SourceState_ConditionConfirmed;
            }

            if (e.Areas.Count() == 0)
            {
                state.AddNotifier(SystemContext, Opc.Ua.ReferenceTypeIds.HasEventSource, true, domain);
                domain.AddNotifier(SystemContext, Opc.Ua.ReferenceTypeIds.HasEventSource, false, state);
            }
            else
            {
                foreach (var area in e.Areas)
                {
                    string areaQName = UniqueName(e.DomainName, area);
                    AreaState areaState;
                    // Areas that have not yet been created are skipped silently, so the source is
                    // not linked under them.
                    if (AreaStates.TryGetValue(areaQName, out areaState))
                    {
                        state.AddNotifier(SystemContext, Opc.Ua.ReferenceTypeIds.HasEventSource, true, areaState);
                        areaState.AddNotifier(SystemContext, Opc.Ua.ReferenceTypeIds.HasEventSource, false, state);

                        // Once any linked area has event monitoring on, the source keeps it on.
                        // Later areas cannot switch it off here.
                        if (!state.AreEventsMonitored)
                        {
                            state.SetAreEventsMonitored(SystemContext, areaState.AreEventsMonitored, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Confirms the mapped condition with the client's user and comment, using empty strings in
        /// place of null. Alarms missing from ConditionMap are ignored.
        /// </summary>
        void SourceState_ConditionConfirmed(object sender, SourceAcknowledgedEventArgs e)
        {
            AECondition condition;
            if (ConditionMap.TryGetValue(e.ConditionState, out condition))
            {
                condition.Confirm(e.Username ?? "", e.Comment ?? "");
            }
        }

        /// <summary>
        /// Works like the confirm handler above, but calls Acknowledge on the mapped condition.
        /// </summary>
        void SourceState_ConditionAcknowledged(object sender, SourceAcknowledgedEventArgs e)
        {
            AECondition condition;
            if (ConditionMap.TryGetValue(e.ConditionState, out condition))
            {
                condition.Acknowledge(e.Username ?? "", e.Comment ?? "");
            }
        }


        /// <summary>
        /// Areas must arrive top-down. A top-level area hangs under the domain root, and a nested
        /// area needs its parent area already created, otherwise this throws. A duplicate key
        /// leaves the existing area unchanged.
        /// </summary>
        void AlarmModel_AreaCreated(object sender, AreaCreatedEventArgs e)
        {
            var area = e.Area;
            if (string.IsNullOrEmpty(e.DomainName))
            {
                throw new ArgumentOutOfRangeException();
            }

            // Get relevant nodestates.
            string qName = UniqueName(e.DomainName, area);
            // Throws KeyNotFoundException if the domain root was not registered.
            NodeState domain = BaseDomainStates[e.DomainName];
            if (area.Parent != null)
            {
                string parent = UniqueName(e.DomainName, area.Parent);

                if (AreaStates.ContainsKey(parent))
                {
                    domain = AreaStates[parent];
                }
                else
                {
                    domain = null;
                }
            }

            if (domain == null)
            {
                throw new ArgumentOutOfRangeException("Area parent state not found");
            }

            // Handle area creation
            AreaState state;
            if (!AreaStates.TryGetValue(qName, out state))
            {
                state = CreateAreaState(e.Area, domain, new NodeId(qName, NamespaceIndex));
                AreaStates[qName] = state;
                domain.AddChild(state);
            }
        }

        /// <summary>
        /// Creates and registers an area node, copying its event-monitoring flag from the parent.
        /// Attaching it as a child is left to the caller.
        /// </summary>
        AreaState CreateAreaState(AEArea area, NodeState parentNodeState, NodeId areaNodeId)
        {
            // Create NodeState
            var state = new AreaState(SystemContext, parentNodeState, areaNodeId, area.Name);
            AllStates[state.NodeId] = state;

            // Synchronize HasEventSource reference
            if (parentNodeState != null)
            {
                state.SetAreEventsMonitored(SystemContext, parentNodeState.AreEventsMonitored, true);
            }

            return state;
        }

        /// <summary>
        /// Source nodes are not added as children. They are reached only through the HasEventSource
        /// notifier links the caller adds.
        /// </summary>
        SourceState CreateSourceState(AESource source, NodeState parentNodeState, NodeId sourceNodeId)
        {
            var state = new SourceState(this, sourceNodeId, source.GetPath(), source);

            AllStates[state.NodeId] = state;

            // Synchronize HasEventSource reference
            if (parentNodeState != null)
            {
                state.SetAreEventsMonitored(SystemContext, parentNodeState.AreEventsMonitored, true);
            }

            return state;
        }

        /// <summary>
        /// Nodes in AllStates are resolved here. Any other id goes to the base class, because
        /// returning handles for other domain nodes would make them appear owned by this manager.
        /// </summary>
        public override object GetManagerHandle(NodeId nodeId)
        {
            object o = null;
            {
                // Only process AllStates states.  This nodemangaer can't return
                // the other domain states as they will be seen as owned by this tag NodeManager
                // (base class behaves this way).
                if (AllStates.ContainsKey(nodeId))
                {
                    var state = AllStates[nodeId];
                    // The handle is created on first lookup and stored on the node, so later
                    // lookups return the same instance. It is marked validated because the node is
                    // already in memory.
                    if (state.Handle == null)
                    {
                        var handle = new NodeHandle();
                        handle.NodeId = nodeId;
                        handle.Node = state;
                        handle.Validated = true;
                        state.Handle = handle;
                    }

                    o = state.Handle;
                }
                else
                {
                    o = base.GetManagerHandle(nodeId);
                }
            }

            return o;
        }

        /// <summary>
        /// Ignores the cache and routes through the public overload, so both paths resolve
        /// AllStates nodes to the same cached handle.
        /// </summary>
        protected override NodeHandle GetManagerHandle(ServerSystemContext context, NodeId nodeId, IDictionary<NodeId, NodeState> cache)
        {
            return GetManagerHandle(nodeId) as NodeHandle;
        }

        /// <summary>
        /// Updates a monitored item with an initial value.
        /// </summary>
        protected override void ReadInitialValue(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {
            base.ReadInitialValue(context, handle, monitoredItem);
        }

        /// <summary>
        /// Called when the revised sampling interval and queue size for an aggregate filter has to be determined.
        /// </summary>
        protected override StatusCode ReviseAggregateFilter(ServerSystemContext context,
            NodeHandle handle,
            double samplingInterval,
            uint queueSize,
            ServerAggregateFilter filterToUse)
        {
            return base.ReviseAggregateFilter(context, handle, samplingInterval, queueSize, filterToUse);
        }

        /// <summary>
        /// Passes every point change to the alarm model. The flags are not used, and any resulting
        /// area, source or condition changes come back through the handlers above.
        /// </summary>
        public void OnPointChanged(DataPoint point, ChangeFlags flags)
        {
            AlarmModel.ProcessAlarmModelPoint(point);
        }

        /// <summary>
        /// An item monitoring the Server object refreshes every domain root, an item on a node in
        /// AllStates refreshes only that node, and any other item gets no events. The result is
        /// always Good.
        /// </summary>
        public override ServiceResult ConditionRefresh(OperationContext context, IList<IEventMonitoredItem> monitoredItems)
        {
            var context2 = SystemContext.Copy(context);

            {
                foreach (var monitoredItem in monitoredItems)
                {
                    var monitoredItem2 = monitoredItem as MonitoredItem;
                    if (monitoredItem2 != null)
                    {
                        var events = new List<IFilterTarget>();
                        var states = new List<NodeState>();

                        if (monitoredItem2.NodeId == ObjectIds.Server)
                        {
                            states.AddRange(BaseDomainStates.Values);
                        }
                        else if (AllStates.ContainsKey(monitoredItem2.NodeId))
                        {
                            states.Add(AllStates[monitoredItem2.NodeId]);
                        }

                        foreach (var state in states)
                        {
                            // Each node appends its current condition events to the shared list,
                            // which is then queued to the monitored item in that order.
                            state.ConditionRefresh(context2, events, true);
                        }

                        foreach (var e in events)
                        {
                            monitoredItem2.QueueEvent(e);
                        }
                    }
                }

                return ServiceResult.Good;
            }
        }

        /// <summary>
        /// Subscribes or unsubscribes the item on each domain root. With no configured domain there
        /// are no roots, and the call still returns Good.
        /// </summary>
        public override ServiceResult SubscribeToAllEvents(OperationContext context, uint subscriptionId, IEventMonitoredItem monitoredItem, bool unsubscribe)
        {
            var context2 = SystemContext.Copy(context);

            {
                foreach (var rootNode in BaseDomainStates.Values)
                {
                    SubscribeToEvents(context2, rootNode, monitoredItem, unsubscribe);
                }
            }

            return ServiceResult.Good;
        }

        protected override void OnReportEvent(ISystemContext context, NodeState node, IFilterTarget e)
        {
            base.OnReportEvent(context, node, e);
        }

        public override ServiceResult SubscribeToEvents(OperationContext context, object sourceId, uint subscriptionId, IEventMonitoredItem monitoredItem, bool unsubscribe)
        {
            return base.SubscribeToEvents(context, sourceId, subscriptionId, monitoredItem, unsubscribe);
        }

        protected override ServiceResult SubscribeToEvents(ServerSystemContext context, NodeState source, IEventMonitoredItem monitoredItem, bool unsubscribe)
        {
            return base.SubscribeToEvents(context, source, monitoredItem, unsubscribe);
        }

        protected override void OnSubscribeToEvents(ServerSystemContext context, MonitoredNode2 monitoredNode, bool unsubscribe)
        {
            base.OnSubscribeToEvents(context, monitoredNode, unsubscribe);
        }

        #endregion


        /// <summary>
        /// Builds a dotted name for a node. It starts from the nearest ancestor with a string
        /// NodeId, adds the browse names of the nodes between, and ends with this node's own browse
        /// name. For example, a parent id "Plant:A1" and a browse name "Hi" give "Plant:A1.Hi".
        /// </summary>
        private void GetParents(System.Text.StringBuilder sb, Opc.Ua.BaseInstanceState state)
        {
            if (state != null)
            {
                if (state.Parent != null)
                {
                    // A string parent id already holds the full path, so the recursion stops
                    // there. A non-string id is skipped and the walk continues upward.
                    if (state.Parent.NodeId.IdType == IdType.String)
                    {
                        sb.Append(state.Parent.NodeId.Identifier.ToString());
                    }
                    else
                    {
                        GetParents(sb, state.Parent as Opc.Ua.BaseInstanceState);
                    }
                }

                if (sb.Length != 0)
                    sb.Append(".");

                if (!String.IsNullOrEmpty(state.BrowseName?.Name))
                    sb.Append(state.BrowseName.Name);
            }
        }

        #region Overridens

        /// <summary>
        /// Gives child nodes ids derived from their path, for example "Plant:A1.Hi" becomes
        /// "Plant.A1.Hi". A node with no usable parent or name gets "AC" plus the counter. Each id
        /// is recorded in AllStates, so GetManagerHandle resolves the node to this manager.
        /// </summary>
        public override NodeId New(ISystemContext context, NodeState node)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            GetParents(sb, node as Opc.Ua.BaseInstanceState);

            //if we cant build a key, make one up
            if (sb.Length == 0)
                sb.Append(String.Format("AC{0}", GenericNodeNumber++));

            NodeId id = new NodeId(sb.ToString().Replace(":", "."), NamespaceIndex);

            //now add to states
            AllStates[id] = node;

            return id;
        }

        #endregion
    }
}
