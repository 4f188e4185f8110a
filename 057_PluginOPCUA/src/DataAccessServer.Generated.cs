/*
 * Exposes the hub's data domains and points as one OPC UA namespace for browsing, path
 * translation, reads, writes, subscriptions and history. Domains become object nodes under Objects
 * when CreateAddressSpace runs. Points become variable, property or folder nodes on demand in
 * AddPoint_Worker, with metadata as child properties. Hub work goes through the
 * OpcUaServerThread's RunInThread. Each created node is kept in PredefinedNodes and on the point's
 * Handle, where GetManagerHandleHandler finds it again. Per-session visibility comes from the
 * shared m_nodeAccesses table. History reads query the historian and page results through session
 * continuation points.
 */
using System;
using System.Threading;
using System.Xml.Serialization;
using System.Collections.Generic;

using Opc.Ua;
using Opc.Ua.Server;


namespace Plugin_OPCUA
{
    #region DataAccessServerNodeManager Class
    #region Customer Audit custom section
    public class DataAccessServerNodeManager : CustomNodeManager2
    {
        #region Constructors
        /// <summary>
        /// Both base-only constructors throw, so an instance can only be built through the
        /// overloads that receive an OpcUaServerThread, which the rest of the class calls through
        /// m_Thread.
        /// </summary>
        protected DataAccessServerNodeManager(IServerInternal server, params string[] namespaceUris)
            : base(server, namespaceUris)
        {
            throw new NotImplementedException("Node manager needs a thread");
        }

        protected DataAccessServerNodeManager(IServerInternal server, ApplicationConfiguration configuration, params string[] namespaceUris)
            : base(server, configuration, namespaceUris)
        {
            throw new NotImplementedException("Node manager needs a thread");
        }

        /// <summary>
        /// Uses a fixed default namespace URI when none is given; the base is handed exactly one
        /// namespace, so NamespaceIndex always refers to it.
        /// </summary>
        public DataAccessServerNodeManager(
            IServerInternal server,
            ApplicationConfiguration configuration,
            OpcUaServerThread thread,
            IDictionary<NodeId, NodeAccess> nodeAccesses)
            : this(server, configuration, thread, nodeAccesses, "http://uaserver.example/Points") { }

        public DataAccessServerNodeManager(
            IServerInternal server,
            ApplicationConfiguration configuration,
            OpcUaServerThread thread,
            IDictionary<NodeId, NodeAccess> nodeAccesses,
            string namespaceName) 
            : base(server, configuration, new string[] { namespaceName })
        {
            m_Thread = thread;
            m_configuration = configuration;
            // A private copy of the server's default context is kept; Write and
            // TranslateBrowsePath derive per-request contexts from it with Copy(context), and
            // making this manager the NodeIdFactory lets it supply ids for nodes created in that
            // context.
            m_systemContext = server.DefaultSystemContext.Copy();
            this.SystemContext.NodeIdFactory = this;
            // Passed in dictionary should be dynamically updateable when node accesses changes
            this.m_nodeAccesses = nodeAccesses;
            // Builds m_browseRoles from every custom browse node of every user group: the node id
            // string maps to the names of the groups that list it. An id listed by two groups gets
            // both names, and a group listing the same id twice is stored once. Example: groups
            // Ops and Eng both list id X, giving X → [Ops, Eng]. AddPoint_Worker later
            // prefix-matches new node ids against these keys.
            foreach (OpcUaUserGroup group in thread.PluginConfiguration.OpcUaServer.UserGroups)
            {
                foreach (OpcUaServerBrowseNode custom in group.CustomBrowseNodes)
                {
                    if (!m_browseRoles.ContainsKey(custom.NodeId)) m_browseRoles[custom.NodeId] = new List<String>();
                    if (!m_browseRoles[custom.NodeId].Contains(group.GroupName)) m_browseRoles[custom.NodeId].Add(group.GroupName);
                }
            }
        }
        #endregion

        #region DataAccessNodeManager Members
        /// <summary>
        /// Returns the live list that RegisterDataDomain appends to, not a copy, so callers see
        /// later registrations.
        /// </summary>
        public IList<BaseInstanceState> DomainNodeStates
        {
            get { return m_domainNodeStates; }
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Set by CreateAddressSpaceHandler; while it is null RegisterDataDomain defers every
        /// domain and returns null, so it also marks whether the address space is ready.
        /// </summary>
        internal IDictionary<NodeId, IList<IReference>> ExternalReferences
        {
            get { return m_externalReferences; }
            set { m_externalReferences = value; }
        }

        /// <summary>
        /// A missing thread or server instance counts as a stop request, so the overrides that
        /// check this throw BadServerHalted instead of dereferencing a null instance.
        /// </summary>
        public bool StopRequested
        {
            get
            {
                if (m_Thread == null || m_Thread.OpcUaServerInstance == null)
                {
                    return true;
                }
                return m_Thread.OpcUaServerInstance.StopRequested;
            }
        }

        /// <summary>
        /// When true, unknown ids in this namespace are created on demand by GetManagerHandle and
        /// TranslateBrowsePath instead of being reported as missing.
        /// </summary>
        public bool AllowCreateNodes { get; set; }

        #endregion

        #region Private Fields
        protected OpcUaServerThread m_Thread;
        private ApplicationConfiguration m_configuration;
        /// <summary>
        /// Initialised true; CreateAddressSpace and the monitored item handlers then run their work
        /// through m_Thread, while the false branch runs it on the calling thread.
        /// </summary>
        private bool RunUACommandsInPrimaryThread = true;

        private IDictionary<NodeId, IList<IReference>> m_externalReferences;

        /// <summary>
        /// A table of all accesses by Unit ID.
        /// </summary>
        private IDictionary<NodeId, NodeAccess> m_nodeAccesses = new Dictionary<NodeId, NodeAccess>();
        /// <summary>
        /// Domain object nodes created by RegisterDataDomain, in registration order.
        /// </summary>
        private List<BaseInstanceState> m_domainNodeStates = new List<BaseInstanceState>();
        /// <summary>
        /// Maps a node id string prefix to the group names granted access to nodes whose ids start
        /// with it.
        /// </summary>
        private Dictionary<string, IList<string>> m_browseRoles = new Dictionary<string, IList<string>>();
        private ServerSystemContext m_systemContext;
        /// <summary>
        /// Nodes created by AddPoint_Worker, keyed by the point's Name. AddPoint, GetPoint and
        /// ReparentPoint check it before creating, because Dictionary.Add throws on a duplicate
        /// key.
        /// </summary>
        private Dictionary<string, NodeState> m_definedNodes = new Dictionary<string, NodeState>();
        #endregion

        /// <summary>
        /// Every trace and exception message in this class passes its format string through
        /// m_Thread's _ method first.
        /// </summary>
        private string _(string s)
        {
            return m_Thread._(s);
        }

        /// <summary>
        /// Registers a Data Domain.
        /// </summary>
        public NodeState RegisterDataDomain(Valrotia.DataDomain domain, bool addObject = true, Valrotia.DomainRegister flags = Valrotia.DomainRegister.Values)
        {
            // Domain nodes use the domain name as a string identifier in this namespace, so a
            // domain already in PredefinedNodes is returned unchanged and is not registered again.
            // A null return before CreateAddressSpace means the domain was not registered and must
            // be registered again later.
            NodeState parent = null;
            if (m_externalReferences == null)
            {
                Utils.Trace(_("Data domain {0} discovered before server was ready.  Deferring registration."), domain.Name);
                return null;
            }

            BaseObjectState state = null;
            if (PredefinedNodes == null || !PredefinedNodes.TryGetValue(new NodeId(domain.Name, this.NamespaceIndex), out parent))
            { // id is not a predefined node.

                // The handle is the domain object itself; TranslateBrowsePath checks for a
                // Valrotia.DataDomain handle when deciding to create a missing name as a top-level
                // point of this domain.
                state = new DataPointObjectState(null);
                state.Handle = domain;
                state.NodeId = new NodeId(domain.Name, this.NamespaceIndex);
                state.BrowseName = new QualifiedName(domain.Name, this.NamespaceIndex);
                state.DisplayName = state.BrowseName.Name;
                // I  can make it a Folder Type, but there is a bug in UaExpert which then makes attribute Values not show up.
                // Value is ObjectType, but still folder in expert.
                state.TypeDefinitionId = ObjectTypeIds.BaseObjectType;

                state.Description = domain.Name;

                // The core node manager adds the forward Organizes reference on the Objects folder
                // and the state gets the inverse one, so the domain is linked from Objects in both
                // directions.
                if (addObject)
                {
                    // The other approach does not put the object under /Objects
                    Server.CoreNodeManager.CreateReference(ObjectIds.ObjectsFolder, ReferenceTypeIds.Organizes, false, state.NodeId, false);
                    state.AddReference(ReferenceTypeIds.Organizes, true, ObjectIds.ObjectsFolder);
                }
                // Once added, the node is in PredefinedNodes, which is where AddPoint_Worker looks
                // up the parent of a point that has no parent point.
                AddPredefinedNode(SystemContext, state);

                // Registers the domain with the hub using the caller's flags, Values by default.
                m_Thread.RegisterDomain(domain.Name, flags, false);

                m_domainNodeStates.Add(state);
            }

            // Exactly one of parent (an existing predefined node) or state (the new node) is set
            // by here, except in the deferred case above.
            if (parent != null) {
                return parent;
            }

            return state;
        }

        public bool DeletePoint(DataPointNode uapoint)
        {
            return false;
        }

        public NodeState ReparentPoint(DataPointNode uapoint, DataPointNode oldParent,
                                                DataPointNode newParent)
        {
            NodeState added = null;
            
            // Runs on the hub thread and creates the new parent's node first if needed. A point
            // that already has a node keeps it: the node is detached from its current parent and
            // re-attached by AddPointExisting. That method uses uapoint.Parent rather than the
            // newParent argument, so uapoint.Parent must already be the new parent. A point
            // without a node is created instead. The result is the node now in place, or null if
            // creation failed.
            m_Thread.RunInThread(() =>
            {
                if (!m_definedNodes.ContainsKey(newParent.Name)) AddPoint_Worker(newParent);
                if (m_definedNodes.ContainsKey(uapoint.Name))
                {
                    NodeState removed = m_definedNodes[uapoint.Name];
                    BaseInstanceState removedInstance = removed as BaseInstanceState;
                    if (removedInstance != null)
                    {
                        if (removedInstance.Parent != null)
                            removedInstance.Parent.RemoveChild(removedInstance);
                    }
                    AddPointExisting(uapoint);
                    added = removed;
                }
                else
                {
                    added = AddPoint_Worker(uapoint);
                }
            });

            return added;
        }

        /// <summary>
        /// Places the point's existing node below the node of its (new) parent point.
        /// </summary>
        private void AddPointExisting(DataPointNode uapoint)
        {
            // Does nothing when the point has no stored node, or when its parent point or that
            // parent's handle or node is missing; the node then stays detached.
            var instance = m_definedNodes[uapoint.Name] as BaseInstanceState;
            var parentPoint = uapoint.Parent as DataPointNode;
            var parentNode = parentPoint == null || parentPoint.Handle == null ? null : parentPoint.Handle.Node;
            if (instance != null && parentNode != null)
            {
                parentNode.AddChild(instance);
            }
        }

        /// <summary>
        /// Adds a DataPoint
        /// </summary>
        /// <returns>Returns a NodeState</returns>
        public NodeState AddPoint(DataPointNode uapoint)
        {
            // Runs on the hub thread and only creates. For a point already in m_definedNodes it
            // returns null rather than the existing node, so use GetPoint when the node itself is
            // needed.
            NodeState added = null; ;
            m_Thread.RunInThread(() =>
            {
                if (!m_definedNodes.ContainsKey(uapoint.Name))
                {
                    added = AddPoint_Worker(uapoint);
                }
            });

            return added;
        }

        // Get a DataPoint. If it doesn't exist, create it.
        public NodeState GetPoint(DataPointNode addPoint)
        {
            // Same thread hop as AddPoint, but an existing node is returned, so the result is null
            // only when AddPoint_Worker fails.
            NodeState addNode = null;
            m_Thread.RunInThread(() =>
            {
                if (m_definedNodes.ContainsKey(addPoint.Name))
                {
                    addNode = m_definedNodes[addPoint.Name];
                }
                else
                {
                    addNode = AddPoint_Worker(addPoint);
                }
            });

            return addNode;
        }

        // Make sure DataPoints and attributes exist, create PointNode NodeState, add to PredefinedNodes
        private NodeState AddPoint_Worker(DataPointNode uapoint)
        {
            // A node the manager already knows through the point's handle or PredefinedNodes is
            // reused unchanged; in that case nothing is added to m_definedNodes and no metadata is
            // built.
            var varhandle = GetManagerHandle(new NodeId(uapoint.Name, this.NamespaceIndex)) as NodeHandle;
            BaseInstanceState state = null;

            var parentPoint = uapoint.Parent as DataPointNode;

            // Parents are built first, recursively through AddPoint, so the parent node exists
            // before the child is attached. Example: if Plant:Tank has no node when
            // Plant:Tank.Level is added, Plant:Tank is created first and Level is then placed
            // under it.
            if (parentPoint != null)
            {
                if (parentPoint.Handle == null || parentPoint.Handle.Node == null)
                {
                    AddPoint(parentPoint);
                }
            }

            if (varhandle != null)
            {
                state = varhandle.Node as BaseInstanceState;
            }
            else
            {
                Valrotia.DataPoint[] basepoint = null;
                // A null read result aborts with no node.
                basepoint = m_Thread.ReadPoints(new[] { uapoint.Name }, true);
                if (basepoint == null)
                {
                    Utils.Trace(Utils.TraceMasks.Error, _("Read failed of DataPoint list. name={0}"), uapoint.Name);
                    return null;
                }

                Valrotia.DataPoint dp = (Valrotia.DataPoint)basepoint[0];

                DataPointNode point;

                // When the hub has no valid point by that name, the caller's uapoint supplies the
                // flags, value and names instead.
                if (dp == null || !dp.IsValid)
                {
                    point = uapoint;
                }
                else
                {
                    point = dp as DataPointNode;
                }

                // The parent is the parent point's node; for a root point it is the domain node
                // that RegisterDataDomain stored under the domain name. If neither exists no node
                // is created and null is returned.
                var uaParentHandle = parentPoint == null ? null : parentPoint.Handle;
                var uaParent = uaParentHandle == null ? null : uaParentHandle.Node;

                if (uaParent == null) // This is a root DataDomain object
                    PredefinedNodes.TryGetValue(new NodeId(uapoint.DomainName, this.NamespaceIndex), out uaParent);

                bool isAccessLevelWriteable = true;

                if (uaParent != null)
                {
                    BaseInstanceState uaParentInstance  = uaParent as BaseInstanceState;
                    // The node class comes from the point flags. A Folder or Object point that
                    // carries data (a canonical type other than None, a non-null value, or a
                    // quality other than Good_NoData) becomes a variable that organizes children;
                    // otherwise it becomes a plain folder. Example: a Folder point with type None,
                    // null value and Good_NoData becomes a FolderType node, and with a value of 5
                    // it becomes a variable. Property points become property nodes and the rest
                    // variables.
                    if ((point.Flags & (Valrotia.PointFlags.Folder | Valrotia.PointFlags.Object)) != 0)
                    {
                        if (point.CanonicalType != (short)Valrotia.VariantType.None || point.Value != null ||
                            point.Quality != Valrotia.PointQuality.Good_NoData)
                        {                                                           // Both a value and children
                            state = new DataPointVariableState(uaParentInstance, point, uapoint.Name, m_Thread)
                            {ReferenceTypeId = ReferenceTypeIds.Organizes};
                        }
                        else
                        {
                            state = new DataPointFolderState(uaParentInstance)
                            {
                                Description = point.Name,
                                TypeDefinitionId = ObjectTypeIds.FolderType,
                                ReferenceTypeId = ReferenceTypeIds.Organizes
                            };
                            // Folders are not variables, so the access-level handlers below are
                            // not attached to them; the cast to BaseVariableState would give null.
                            isAccessLevelWriteable = false;
                        }
                    }
                    else if ((point.Flags & Valrotia.PointFlags.Property) != 0)
                    {
                        state = new DataPointPropertyState(uaParentInstance, point, uapoint.Name, m_Thread);
                    }
                    else
                    {
                        state = new DataPointVariableState(uaParentInstance, point, uapoint.Name, m_Thread);
                    }

                    if (state != null)
                    {
                        // The NodeId comes from the point's full Name and the BrowseName from its
                        // ShortName, so full names identify nodes and short names appear in browse
                        // trees. Handle keeps the caller's uapoint, which TranslateBrowsePath
                        // reads back as the parent point when it creates children.
                        state.Handle = uapoint;
                        state.NodeId = new NodeId(point.Name, NamespaceIndex);
                        state.BrowseName = new QualifiedName(point.ShortName, NamespaceIndex);
                        state.DisplayName = state.BrowseName.Name;

                        uaParentInstance.AddChild(state);

                        // AddPredefinedNode adds the uaParent to the server, so AddChild has to occur before calling this
                        AddPredefinedNode(SystemContext, state);
                        // Add throws on a duplicate name; every caller checks ContainsKey first on
                        // the hub thread.
                        m_definedNodes.Add(uapoint.Name, state);

                        // Both access-level reads are routed to OnReadUserAccessLevel, the same
                        // check that Write and the history reads apply, so the levels a client
                        // sees depend on the user.
                        if (isAccessLevelWriteable)
                        {
                            (state as BaseVariableState).OnReadAccessLevel += OnReadUserAccessLevel;
                            (state as BaseVariableState).OnReadUserAccessLevel += OnReadUserAccessLevel;
                        }

                        // The handle is stored already validated, so ValidateNode returns its Node
                        // without a hub lookup; GetManagerHandleHandler hands out copies of it.
                        var handle = new NodeHandle();
                        handle.NodeId = state.NodeId;
                        handle.Node = state;
                        handle.Validated = true;
                        point.Handle = handle;

                        // The first browse-role key, in dictionary order, that is a prefix of the
                        // node id's string form decides which groups may see this node. Each group
                        // is granted on the node and, through SetAccessibleGroup, on its ancestors
                        // up to the first one that already allows it, so the path down to the node
                        // stays browsable.
                        var nodeIdName = state.NodeId.ToString();
                        string pathToBrowseRoles = null;
                        foreach (var browseRoleKey in m_browseRoles.Keys)
                        {
                            if (nodeIdName.StartsWith(browseRoleKey))
                            {
                                pathToBrowseRoles = browseRoleKey;
                                break;
                            }
                        }

                        if (!string.IsNullOrEmpty(pathToBrowseRoles))
                        {
                            var accessibleNode = state as IAccessibleNodeState;
                            if (accessibleNode != null)
                            {
                                foreach (var groupName in m_browseRoles[pathToBrowseRoles])
                                {
                                    accessibleNode.AddAccessibleGroup(groupName);
                                    SetAccessibleGroup(groupName, state.Parent as BaseInstanceState);
                                }
                            }
                        }
                    }
                }
                // Metadata children are built once the node exists, with events on so subscribers
                // receive the initial metadata values.
                AddMetadataNodes(point, true);
            }

            return state;
        }

        public void AddMetadataNodes(DataPointNode point, bool emitEvents)
        {
            // Discrete and analog metadata exclude each other. If either state tag is valid, only
            // TrueState and FalseState are added and the node is retyped as DiscreteItemType.
            // Otherwise any unit or range flag adds the analog properties and retypes it as
            // AnalogItemType. Description is added in either case. Both groups expect
            // point.Handle.Node to be a DataPointVariableState.
            if (point.MetaInfo != null) {
                if (point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.AckStateTag) || 
                    point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.ActiveStateTag))
                {
                    // AckStateTag yields TrueState from the contact-close label and ActiveStateTag
                    // yields FalseState from the contact-open label.
                    if (point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.AckStateTag))
                        AddMetadataNode(point, "TrueState", point.MetaInfo.ContactCloseLabel, emitEvents);
                    if (point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.ActiveStateTag))
                        AddMetadataNode(point, "FalseState", point.MetaInfo.ContactOpenLabel, emitEvents);

                    var discreteTypeDefinition = VariableTypeIds.DiscreteItemType;

                    var variableState = point.Handle.Node as DataPointVariableState;
                    if (variableState.TypeDefinitionId != discreteTypeDefinition)
                    {
                        variableState.TypeDefinitionId = discreteTypeDefinition;
                    }
                }
                else if (point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.Eu) ||
                         point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.EuHigh) ||
                         point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.EuLow) ||
                         point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.InstrumentHigh) ||
                         point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.InstrumentLow))
                {
                    // EngineeringUnits is added with the Eu flag, InstrumentRange only with
                    // InstrumentLow and EURange only with EuLow; each Range is built from the high
                    // value, then the low.
                    if (point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.Eu)) AddMetadataNode(point, "EngineeringUnits", new EUInformation(point.MetaInfo.Eu, "http://uaserver.example/Points"), emitEvents);
                    if (point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.InstrumentLow)) AddMetadataNode(point, "InstrumentRange", new Range(point.MetaInfo.InstrumentHigh, point.MetaInfo.InstrumentLow), emitEvents);
                    if (point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.EuLow)) AddMetadataNode(point, "EURange", new Range(point.MetaInfo.EuHigh, point.MetaInfo.EuLow), emitEvents);

                    var analogTypeDefinition = VariableTypeIds.AnalogItemType;
                    var variableState = point.Handle.Node as DataPointVariableState;
                    if (variableState.TypeDefinitionId != analogTypeDefinition)
                    {
                        variableState.TypeDefinitionId = analogTypeDefinition;
                    }
                }

                if (point.MetaInfo.ValidFlags.HasFlag(Valrotia.MetadataFlags.Description)) AddMetadataNode(point, "Description", point.MetaInfo.Description, emitEvents);
            }
        }

        /// <summary>
        /// A metadata node id is the point name, a dot and the property name: Plant:Tank.Level with
        /// EURange gives Plant:Tank.Level.EURange. IsMetadataPointName splits at the last dot to
        /// reverse this.
        /// </summary>
        private string MakeMetadataNodeIdName(string pointName, string propName)
        {
            // Keep in sync with <Plugin_OPCUA.OpcUaClientThread.WellKnownMetaProperties>
            return pointName + "." + propName;
        }

        public NodeHandle AddMetadataNode(DataPointNode point, string browseName, object value, bool emitEvents)
        {
            NodeId nodeId = null;
            // The browse name fixes the property's data type. Any name outside this set returns
            // null and creates nothing.
            switch (browseName)
            {
                case "TrueState": nodeId = DataTypeIds.String; break;
                case "FalseState": nodeId = DataTypeIds.String; break;

                case "EngineeringUnits": nodeId = DataTypeIds.EUInformation; break;
                case "InstrumentRange": nodeId = DataTypeIds.Range; break;
                case "EURange": nodeId = DataTypeIds.Range; break;

                case "Description": nodeId = DataTypeIds.String; break;

                default: return null;
            }

            // The existing child is found by a QualifiedName built from the browse name alone, the
            // same name a new node gets below, so repeated calls update one node instead of adding
            // another.
            var metaNode =  point.Handle.Node.FindChild(SystemContext, new QualifiedName(browseName)) as MetadataPropertyState;
            var metaName = MakeMetadataNodeIdName(point.FullName, browseName);
            if (metaNode == null)
            {
                // A new node starts as BadWaitingForInitialData. It is registered as a child of
                // the point's node and in the point's metadata table, from which GetMetadataNode
                // returns it at the end.
                metaNode = new MetadataPropertyState(point.Handle.Node, m_Thread)
                    {
                        NodeId = new NodeId(metaName, NamespaceIndex),
                        AccessLevel = (byte)(AccessLevels.CurrentReadOrWrite | 0x60),
                        BrowseName = browseName,
                        DisplayName = browseName,
                        IsValueType = true,
                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                        DataType = nodeId,
                        TypeDefinitionId = VariableTypeIds.PropertyType,
                        StatusCode = StatusCodes.BadWaitingForInitialData
                    };
                point.Handle.Node.AddChild(metaNode);
                point.AddMetadataNode(browseName, new NodeHandle(metaNode.NodeId, metaNode));
            }

            // Value, timestamp and status are refreshed on every call, with the status translated
            // from the point's quality, so metadata follows the point's latest date and quality.
            metaNode.Value = value;

            metaNode.Timestamp = point.Date;
            metaNode.StatusCode = DataAccessServer.DAQualityToUAStatus(point.Quality);

            // The change is announced through the server instance's OnPointChange under the
            // metadata id name, which is the same identifier the node carries.
            if (emitEvents)
            {
                var pointChange = new UaServerVqt(metaName, metaNode);
                m_Thread.OpcUaServerInstance.OnPointChange(pointChange, 0);
            }

            return point.GetMetadataNode(browseName);
        }

        /// <summary>
        /// Null against non-null differs, and the same reference or Equals matches. Otherwise two
        /// Range values match on High and Low, and two EUInformation values match on display text
        /// alone. Example: Range(100, 0) and Range(100, 0) compare equal, while Range(100, 0) and
        /// Range(100, 10) do not.
        /// </summary>
        private bool IsEqual (object x, object y)
        {
            if (x == null && y != null || x != null && y == null)
                return false;
            if (x == y || x.Equals(y)) return true;
            var x1 = x as Range;
            var x2 = y as Range;
            if (x1 != null && x2 != null)
            {
                return x1.High == x2.High && x1.Low == x2.Low;
            }
            var y1 = x as EUInformation;
            var y2 = y as EUInformation;
            return y1 != null && y2 != null && y1.DisplayName.Text == y2.DisplayName.Text;
        }

        /// <summary>
        /// Set the accessible group on the given node and all it's parents.
        /// </summary>
        /// <param name="groupName">The group to set accessible.</param>
        /// <param name="nodeState">The node to set it on.</param>			
        public void SetAccessibleGroup(string groupName, BaseInstanceState nodeState)
        {
            // Walks up the parent chain. It stops at a null parent, at a node that is not an
            // IAccessibleNodeState, or at the first node that already allows the group. Example:
            // granting Ops on Tank, under a domain node, also grants it on the domain unless the
            // domain already has Ops, where the walk ends.
            if (nodeState == null) return;
            var accessibleNode = nodeState as IAccessibleNodeState;
            if (accessibleNode == null) return;
            if (accessibleNode.IsAccessible(groupName)) return;    // Already OK.
            accessibleNode.AddAccessibleGroup(groupName);
            SetAccessibleGroup(groupName, nodeState.Parent as BaseInstanceState);
        }

        protected override ReferenceDescription GetReferenceDescription(ServerSystemContext context, Dictionary<NodeId, NodeState> cache, IReference reference, ContinuationPoint continuationPoint)
        {
            // Called for each reference while browsing. A halted server throws. A target the
            // session may not see yields null, which hides the reference instead of failing the
            // browse.
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }
 
            if (reference != null && !IsAccessibleNode(context.SessionId, reference.TargetId))
            {
                return null;
            }

            m_systemContext.Copy(context);
            var description = new ReferenceDescription();

            description.NodeId = reference.TargetId;
            
            description.SetReferenceType(continuationPoint.ResultMask, reference.ReferenceTypeId, !reference.IsInverse);

            // filter out references not in the current view.
            if (!IsReferenceInView(context, continuationPoint, reference))
            {
                return null;
            }

            // the target is outside of the server.
            if (reference.TargetId.IsAbsolute)
            {
                // apply the node class filter.
                if (continuationPoint.NodeClassMask != 0)
                {
                    // A target on another server has no node class to test, so any class filter
                    // drops it; without a filter it is returned with only the reference fields
                    // set.
                    return null;
                }

                return description;
            }

            // get the version of the node - internal nodes are accessed via an unvalidated handle. A NodeStateReferences has a Target.
            NodeState target = null;
            
            // A NodeStateReference already carries its target. Any other reference is resolved
            // through this manager's handle lookup and ValidateNode, which also applies the
            // session access check.
            var stateReference = reference as NodeStateReference;
            if (stateReference != null)
            {
                target = stateReference.Target;
            }

            if (target == null)
            {
                NodeHandle handle = GetManagerHandle(context, (NodeId)reference.TargetId, null);

                if (handle != null)
                {
                    target = ValidateNode(context, handle, null);
                }
            }

            // could be an unrecognized target or just an invalid handle.
            if (target == null)
            {

                // An unresolvable target is still returned, flagged Unfiltered, so the client sees
                // the reference even though its attributes are unknown.
                description.Unfiltered = true;
                return description;
            }

            // apply the node class filter.
            if (continuationPoint.NodeClassMask != 0)
            {
                // NodeClassMask is a bit set of node classes: a Variable target, class 2, passes a
                // mask of 3 and is dropped by a mask of 1.
                if ((continuationPoint.NodeClassMask & (uint)target.NodeClass) == 0)
                {
                    return null;
                }
            }

            // filter out nodes not in the current view.
            if (!IsNodeInView(context, continuationPoint, target))
            {
                return null;
            }

            // need to find the type definition.
            NodeId typeDefinitionId = null;

            // Only instances carry a type definition; for other nodes it stays null.
            BaseInstanceState instanceState = target as BaseInstanceState;

            if (instanceState != null)
            {
                typeDefinitionId = instanceState.TypeDefinitionId;
            }

            // fix browse name.
            description.SetTargetAttributes(continuationPoint.ResultMask, target.NodeClass, target.BrowseName, target.DisplayName, typeDefinitionId);

            return description;
        }

        public override void TranslateBrowsePath(
            OperationContext context,
            object sourceHandle,
            RelativePathElement relativePath,
            IList<ExpandedNodeId> targetIds,
            IList<NodeId> unresolvedTargetIds)
        {
            // Resolves one path element from the source node while holding the manager's Lock.
            // Matches come from a browse filtered by the element's reference type, direction and
            // target name. If nothing matches and no target was denied to the session, an existing
            // child with that name is returned. With AllowCreateNodes set, a metadata property, a
            // domain point or a child point is created instead.
            var systemContext = m_systemContext.Copy(context);
            IDictionary<NodeId, NodeState> cache = new NodeIdDictionary<NodeState>();

            lock (Lock)
            {
                NodeHandle source = IsHandleInNamespace(sourceHandle);

                if (source == null)
                {
                    return;
                }

                NodeState node = ValidateNode(systemContext, source, cache);

                if (node == null)
                {
                    return;
                }

                // Hack to get the UAExpert browse tree to work: references of References type show up with no children.
                // Will look like a DataHub at the top and an OPC server as a child.
                if (relativePath.ReferenceTypeId == ReferenceTypeIds.References)
                {
                    // For the References type, a target name that OpcUaUtils maps to a variable
                    // type id is answered with that id alone. Any other name is searched as a
                    // HasProperty reference, which changes the caller's RelativePathElement.
                    var typeId = OpcUaUtils.GetVariableTypeIds(relativePath.TargetName.Name);
                    if (typeId != null)
                    {
                        targetIds.Add(typeId);
                        return;
                    }
                    relativePath.ReferenceTypeId = ReferenceTypeIds.HasProperty;
                }

                // browse for references with the target name.
                using (var browser = node.CreateBrowser(
                    systemContext,
                    null,
                    relativePath.ReferenceTypeId,
                    relativePath.IncludeSubtypes,
                    (relativePath.IsInverse) ? BrowseDirection.Inverse : BrowseDirection.Forward,
                    relativePath.TargetName,
                    null,
                    false))
                {
                    bool found = false;
                    bool accessible = true;

                    for (IReference reference = browser.Next(); reference != null; reference = browser.Next())
                    {
                        // Absolute targets belong to other servers and are not matched here.
                        if (!reference.TargetId.IsAbsolute)
                        {
                            NodeState target = null;

                            var nodeStateReference = reference as NodeStateReference;
                            if (nodeStateReference != null)
                            {
                                target = nodeStateReference.Target;
                            }

                            if (target == null)
                            {
                                var id = (NodeId)reference.TargetId;

                                // Local ids outside this namespace belong to another node manager
                                // and are handed back through unresolvedTargetIds.
                                if (!IsNodeIdInNamespace(id))
                                {
                                    unresolvedTargetIds.Add((NodeId)reference.TargetId);
                                    continue;
                                }

                                NodeHandle handle = GetManagerHandle(systemContext, id, cache);

                                if (handle == null)
                                {
                                    continue;
                                }

                                target = ValidateNode(systemContext, handle, cache);

                                if (target == null)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                // Only targets taken from a NodeStateReference are access-checked
                                // here; the others were checked inside ValidateNode. A denied
                                // target clears accessible, which stops the create-on-demand step
                                // below.
                                if (!IsAccessibleNode(context.SessionId, target.NodeId))
                                {
                                    accessible = false;
                                    Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Server: Do not have permission to access the node. NodeId='{0}'"), (target.NodeId != null) ? target.NodeId.ToString() : "");
                                    continue;
                                }
                            }

                        // The match compares the whole QualifiedName, namespace index included,
                        // with the requested target name.
                        if (target.BrowseName == relativePath.TargetName)
                            {
                                if (!targetIds.Contains(reference.TargetId))   // Prevent duplicates
                                    targetIds.Add(reference.TargetId);

                                found = true;
                            }
                        }
                    }

                    // Can't match with existing Ids, create the node with the proper name.
                    if (!found && accessible)
                    {
                        // FindChild also finds children whose references the browse did not
                        // report.
                        var child = node.FindChild(systemContext, relativePath.TargetName);
                        if (child == null)
                        {
                            if (AllowCreateNodes)
                            {
                                string pointName = relativePath.TargetName.Name;

                                string name, propName;

                                // A name whose last dotted part is a well-known metadata property
                                // becomes a metadata node of the source point, with a null value
                                // until it is written. Other names become points: directly under a
                                // domain when the source handle is a data domain, or as children
                                // of the source point.
                                if (IsMetadataNodeId(pointName, out name, out propName))
                                {
                                    var uaPoint = node.Handle as DataPointNode;
                                    if (uaPoint != null)
                                    {
                                        var metaNode = AddMetadataNode(uaPoint, propName, null, true);
                                        targetIds.Add(new ExpandedNodeId(metaNode.NodeId));
                                    }
                                }
                                else
                                {
                                    var dataDomain = node.Handle as Valrotia.DataDomain;
                                    if (dataDomain != null)
                                    {
                                        AddPointUnderDataDomain(context, relativePath, targetIds, pointName, dataDomain);
                                    }
                                    else
                                    {
                                        var point = node.Handle as Valrotia.DataPointBase;
                                        if (point != null)
                                        {
                                            AddPoint(context, relativePath, targetIds, node, pointName, point);
                                        }
                                    }
                                }
                                // New DataPoint, but NodeAccess won't have it
                                m_Thread.UpdateNodeAccesses();

                                return;
                            }
                        }
                        else
                        {
                            targetIds.Add(child.NodeId);
                        }
                    };
                }
            }
        }

        private string AddPointUnderDataDomain(OperationContext context, RelativePathElement relativePath, IList<ExpandedNodeId> targetIds,
                                        string pointName, Valrotia.DataDomain dataDomain)
        {
            var dataDomainName = dataDomain.Name;

            // Builds the full name as the domain name, a colon and the point name: Plant and Tank
            // give Plant:Tank. On the hub thread it looks up or creates the point and adds it to
            // the data model with no parent. It then builds and runs the model commands and adds
            // the node id to targetIds. Returns the domain name.
            m_Thread.RunInThread(() =>
            {
                var point = m_Thread.LookupOrCreatePoint(dataDomainName + ":" + pointName);
                m_Thread.DataModel.AddAttribute((DataPointNode)point, null);
                List<string> cmds;
                DataModelCommandBuilder.CreatePointCommands(dataDomainName, null, pointName, out cmds);
                m_Thread.OpcUaServerInstance.BuildDataHubModel(cmds);
                AddPointToTargetIds(targetIds, point, true);
            });

            return dataDomainName;
        }

        protected string AddPoint(OperationContext context, RelativePathElement relativePath, IList<ExpandedNodeId> targetIds, 
                                        NodeState source, string pointName, Valrotia.DataPointBase parentPoint)
        {
            var dataDomainName = parentPoint.DomainName;

            // A child's name is the parent's full name, a dot and the new name: Plant:Tank and
            // Level give Plant:Tank.Level. The steps match AddPointUnderDataDomain, except that
            // the parent point is passed to the data model and the command builder.
            m_Thread.RunInThread(() =>
            {
                var point = m_Thread.LookupOrCreatePoint(parentPoint.FullName + "." + pointName);
                m_Thread.DataModel.AddAttribute((DataPointNode)point, (DataPointNode)parentPoint);
                List<string> cmds;
                DataModelCommandBuilder.CreatePointCommands(dataDomainName, parentPoint, pointName, out cmds);
                m_Thread.OpcUaServerInstance.BuildDataHubModel(cmds);
                AddPointToTargetIds(targetIds, point, true);
            });

            return dataDomainName;
        }

        private void AddPointToTargetIds(IList<ExpandedNodeId> targetIds, Valrotia.DataPointBase addPoint, bool isAttribute)
        {
            NodeState node = null;
            
            // Fetches or creates the node and moves it under the point's parent through
            // ReparentPoint when its display name differs from the point's ShortName. The point is
            // then created in the hub. A variable node gets an initial value and its access level
            // adjusted and copied to the user access level. Only an existing node's id is added.
            node = GetPoint(addPoint as DataPointNode);

            if (node != null && node.DisplayName.Text != addPoint.ShortName)
            {
                ReparentPoint(addPoint as DataPointNode, null, addPoint.Parent as DataPointNode);
            }

            if (isAttribute)
            {
                // Some attributes of this group may have been created before, and have to have their parent set.
                m_Thread.CreatePoint(addPoint.FullName, true);
                var variableNode = node as BaseVariableState;
                if (variableNode != null)
                {
                    variableNode.SetValue(variableNode, 0);
                    variableNode.AccessLevel += 98;
                    variableNode.UserAccessLevel = variableNode.AccessLevel;
                }
            }
            if (node != null)
                targetIds.Add(node.NodeId);
        }

        public override void Write(
            OperationContext context,
            IList<WriteValue> nodesToWrite,
            IList<ServiceResult> errors)
        {
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }

            // Each write runs with a copy of m_systemContext bound to the request. Nodes are
            // looked up through this manager's GetManagerHandle, so with AllowCreateNodes a write
            // to an unknown id in this namespace can create it.
            ServerSystemContext systemContext = m_systemContext.Copy(context);

            var cache = new NodeIdDictionary<NodeState>();
            List<NodeHandle> nodesToValidate = new List<NodeHandle>();

            for (int ii = 0; ii < nodesToWrite.Count; ii++)
            {
                WriteValue nodeToWrite = nodesToWrite[ii];

                // Items already handled by another node manager are skipped, and ids this manager
                // cannot resolve are left unprocessed for others; an item is marked processed only
                // once a handle is found.
                if (nodeToWrite.Processed)
                {
                    continue;
                }

                // get handle.
                NodeHandle handle = null;

                handle = GetManagerHandle(systemContext, nodeToWrite.NodeId, cache);

                if (handle == null)
                {
                    continue;
                }

                nodeToWrite.Processed = true;

                // check for valid handle.
                if (nodeToWrite.AttributeId != Attributes.Value && !String.IsNullOrEmpty(nodeToWrite.IndexRange))
                {
                    // An index range is accepted only when the Value attribute is written.
                    errors[ii] = StatusCodes.BadWriteNotSupported;
                    continue;
                }

                // validate node.
                if (handle.Node == null)
                {
                    // A handle without a node state is collected with its request index and passed
                    // after the loop to the base Write overload that validates nodes. Its error
                    // stays BadNodeIdUnknown unless that step replaces it.
                    errors[ii] = StatusCodes.BadNodeIdUnknown;
                    handle.Index = ii;
                    nodesToValidate.Add(handle);
                    continue;
                }

                // Write permission comes from the same OnReadUserAccessLevel handler that answers
                // AccessLevel reads, starting from zero, so a node that does not get CurrentWrite
                // from it is refused.
                byte userAccessLevel = 0;
                OnReadUserAccessLevel(systemContext, handle.Node, ref userAccessLevel);
                if ((userAccessLevel & AccessLevels.CurrentWrite) == 0)
                {
                    errors[ii] = StatusCodes.BadWriteNotSupported;
                    continue;
                }

                // Analog items with an instrument range reject values outside it: with Low 0 and
                // High 100, 150 gives BadOutOfRange and 100 is accepted. A value that cannot be
                // converted to double skips the check and is written.
                var instanceRange = handle.Node as AnalogItemState;
                if (instanceRange != null)
                {
                    var instanceRangeState = instanceRange;
                    if (instanceRangeState.InstrumentRange != null)
                    {
                        try
                        {
                            double val = Convert.ToDouble(nodeToWrite.Value.Value);
                            if (val > instanceRangeState.InstrumentRange.Value.High ||
                                val < instanceRangeState.InstrumentRange.Value.Low)
                            {
                                errors[ii] = StatusCodes.BadOutOfRange;
                                continue;
                            }
                        }
                        catch { }
                    }
                }

                // Write to node and reset flags.

                var uaMetadataNodeState = handle.Node as PropertyState;
                // For property nodes the value before the write is kept, unwrapped from an
                // ExtensionObject when needed, so CheckIfSemanticsHaveChanged compares old and new
                // values in the same form.
                object previousPropertyValue = null;
                if (uaMetadataNodeState != null)
                {
                    var extensionObject = uaMetadataNodeState.Value as ExtensionObject;
                    if (extensionObject != null)
                    {
                        previousPropertyValue = extensionObject.Body;
                    }
                    else
                    {
                        previousPropertyValue = uaMetadataNodeState.Value;
                    }
                }

                // The write result becomes this item's error entry, Good on success.
                errors[ii] = handle.Node.WriteAttribute(
                    systemContext,
                    nodeToWrite.AttributeId,
                    nodeToWrite.ParsedIndexRange,
                    nodeToWrite.Value);

                if (uaMetadataNodeState != null)
                {
                    // Notify subscribed clients if the property
                    // effects the AccessInfo status
                    //Value is ExtensionObject otherwise
                    var valueObject = nodeToWrite.Value.Value as ExtensionObject;
                    object newPropertyValue;

                    if (valueObject != null)
                    {
                        newPropertyValue = valueObject.Body;
                    }
                    else
                    {
                        newPropertyValue = nodeToWrite.Value.Value;
                    }

                    CheckIfSemanticsHaveChanged(systemContext, uaMetadataNodeState, newPropertyValue, previousPropertyValue);
                }

                // On a monitored node, each data-change item whose index range equals the written
                // range clears the node's change masks and sets IsChanged. An item with another
                // range sets IsChanged false, so the flag ends as the last item leaves it. An
                // unmonitored node gets IsChanged true and its masks cleared.
                MonitoredNode2 monitoredNode = null;
                if (MonitoredNodes.ContainsKey(handle.Node.NodeId))
                {
                    monitoredNode = MonitoredNodes[handle.Node.NodeId];
                }

                if (monitoredNode != null && monitoredNode.DataChangeMonitoredItems != null)
                {
                    foreach (var item in monitoredNode.DataChangeMonitoredItems)
                    {
                        if (item.IndexRange == nodeToWrite.ParsedIndexRange)
                        {
                            handle.Node.ClearChangeMasks(systemContext, false);
                            ChangeOnDataChangeFlag(handle.Node, true);
                        }
                        else
                        {
                            if ((item.IndexRange.Begin <= nodeToWrite.ParsedIndexRange.Begin) && (nodeToWrite.ParsedIndexRange.End == -1 && nodeToWrite.ParsedIndexRange.End <= item.IndexRange.End))
                            {
                                handle.Node.ClearChangeMasks(systemContext, false);
                            }
                            ChangeOnDataChangeFlag(handle.Node, false);
                        }
                    }
                }
                else
                {
                    ChangeOnDataChangeFlag(handle.Node, true);
                    handle.Node.ClearChangeMasks(systemContext, false);
                }
            }

            // Nodes that had no node state are handed on only when there are some.
            if (nodesToValidate.Count == 0)
            {
                return;
            }

            Write(systemContext, nodesToWrite, errors, nodesToValidate, cache);
        }

        private void ChangeOnDataChangeFlag(NodeState node, bool isChanged)
        {
            // Only DataPointVariableState and DataPointPropertyState carry IsChanged; other nodes
            // are left unchanged.
            var state = node as DataPointVariableState;
            if (state != null)
            { state.IsChanged = isChanged; return; }
            var pointPropertyState = node as DataPointPropertyState;
            if (pointPropertyState != null)
                pointPropertyState.IsChanged = isChanged;
        }

        //indicating the semantics of a referenced data source have changed
        private void CheckIfSemanticsHaveChanged(ServerSystemContext systemContext, PropertyState property, object newPropertyValue, object previousPropertyValue)
        {
            // Only properties named as one of the listed semantic names (ranges, units, title,
            // state labels, enum strings, axis definitions) go further; any other property write
            // returns at once.
            string name = property.BrowseName.Name;
            if (name != Opc.Ua.BrowseNames.EURange &&
                name != Opc.Ua.BrowseNames.InstrumentRange &&
                name != Opc.Ua.BrowseNames.EngineeringUnits &&
                name != Opc.Ua.BrowseNames.Title &&
                name != Opc.Ua.BrowseNames.AxisDefinition &&
                name != Opc.Ua.BrowseNames.FalseState &&
                name != Opc.Ua.BrowseNames.TrueState &&
                name != Opc.Ua.BrowseNames.EnumStrings &&
                name != Opc.Ua.BrowseNames.XAxisDefinition &&
                name != Opc.Ua.BrowseNames.YAxisDefinition &&
                name != Opc.Ua.BrowseNames.ZAxisDefinition)
            {
                return;
            }

            // Each monitored node is searched for a child with the property's browse name, and
            // only a node whose child is this very property (same NodeId) is handled. A value
            // unchanged by Utils.IsEqual skips that node without notifying.
            foreach (var monitoredNode in MonitoredNodes.Values)
            {
                var variable = monitoredNode.Node.FindChild(systemContext, property.BrowseName);

                if (variable != null && property != null && variable.NodeId == property.NodeId)
                {
                    if (Utils.IsEqual(newPropertyValue, previousPropertyValue)) continue;

                    foreach (MonitoredItem monitoredItem in monitoredNode.DataChangeMonitoredItems)
                    {
                        if (monitoredItem.AttributeId == Attributes.Value)
                        {
                            var node = monitoredNode.Node;
                            // The property must matter to the node's type. For example, an EURange
                            // write flags analog items, but not two-state discrete items, which
                            // react only to TrueState and FalseState.
                            if (((node is AnalogItemState)
                                && (name == Opc.Ua.BrowseNames.EURange
                                    || name == Opc.Ua.BrowseNames.EngineeringUnits))
                                ||
                                ((node is TwoStateDiscreteState)
                                    && (name == Opc.Ua.BrowseNames.FalseState
                                        || name == Opc.Ua.BrowseNames.TrueState))
                                ||
                                ((node is MultiStateDiscreteState)
                                    && name == Opc.Ua.BrowseNames.EnumStrings)
                                ||
                                ((node is ArrayItemState)
                                    && (name == Opc.Ua.BrowseNames.InstrumentRange
                                        || name == Opc.Ua.BrowseNames.EURange
                                        || name == Opc.Ua.BrowseNames.EngineeringUnits
                                        || name == Opc.Ua.BrowseNames.Title))
                                ||
                                (((node is YArrayItemState) || (node is XYArrayItemState))
                                    && (name == Opc.Ua.BrowseNames.InstrumentRange
                                        || name == Opc.Ua.BrowseNames.EURange
                                        || name == Opc.Ua.BrowseNames.EngineeringUnits
                                        || name == Opc.Ua.BrowseNames.Title
                                        || name == Opc.Ua.BrowseNames.XAxisDefinition))
                                ||
                                ((node is ImageItemState)
                                    && (name == Opc.Ua.BrowseNames.InstrumentRange
                                        || name == Opc.Ua.BrowseNames.EURange
                                        || name == Opc.Ua.BrowseNames.EngineeringUnits
                                        || name == Opc.Ua.BrowseNames.Title
                                        || name == Opc.Ua.BrowseNames.XAxisDefinition
                                        || name == Opc.Ua.BrowseNames.YAxisDefinition))
                                ||
                                ((node is CubeItemState)
                                    && (name == Opc.Ua.BrowseNames.InstrumentRange
                                        || name == Opc.Ua.BrowseNames.EURange
                                        || name == Opc.Ua.BrowseNames.EngineeringUnits
                                        || name == Opc.Ua.BrowseNames.Title
                                        || name == Opc.Ua.BrowseNames.XAxisDefinition
                                        || name == Opc.Ua.BrowseNames.YAxisDefinition
                                        || name == Opc.Ua.BrowseNames.ZAxisDefinition))
                                ||
                                (node is NDimensionArrayItemState
                                    && (name == Opc.Ua.BrowseNames.InstrumentRange
                                        || name == Opc.Ua.BrowseNames.EURange
                                        || name == Opc.Ua.BrowseNames.EngineeringUnits
                                        || name == Opc.Ua.BrowseNames.Title
                                        || name == Opc.Ua.BrowseNames.AxisDefinition))
                                )
                            {
                                // Each matching Value item is marked as semantics-changed and gets
                                // a fresh read of the node's value, stamped with the current UTC
                                // server time and queued as a new notification.
                                monitoredItem.SetSemanticsChanged();

                                var semanticsChangedValue = new DataValue();
                                semanticsChangedValue.ServerTimestamp = DateTime.UtcNow;

                                monitoredNode.Node.ReadAttribute(
                                    systemContext,
                                    Attributes.Value,
                                    monitoredItem.IndexRange,
                                    null,
                                    semanticsChangedValue);

                                monitoredItem.QueueValue(semanticsChangedValue, ServiceResult.Good, true);
                            }
                        }
                    }
                }
            }
        }

        protected override NodeState ValidateNode(ServerSystemContext context, NodeHandle handle, IDictionary<NodeId, NodeState> cache)
        {
            // Throws on a halted server and returns null for a node the session may not see,
            // before the handle is looked at. A validated handle returns its node directly; any
            // other handle goes to ValidateNodeHandler on the hub thread.
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }
            if (!IsAccessibleNode(context.SessionId, handle.NodeId))
            {
                return null;
            }

            NodeState result = null;

            if (handle != null && handle.Validated)
            {
                result = handle.Node;
            }
            else
            {
                m_Thread.RunInThread(() =>
                {
                    result = ValidateNodeHandler(context, handle, cache);
                });
            }

            return result;
        }

        private NodeState ValidateNodeHandler(ServerSystemContext context, NodeHandle handle, IDictionary<NodeId, NodeState> cache)
        {
            if (handle == null)
            {
                return null;
            }

            if (handle.Validated)
            {
                return handle.Node;
            }

            var points = m_Thread.ReadPoints(new[] {(string)handle.NodeId.Identifier}, true);

            var dp = points[0];

            if (dp != null)
            {
                throw new NotImplementedException(_("Need to create NodeState for newly validated node"));
            }

            Utils.Trace(Utils.TraceMasks.Error, _("UA Server: Could not validate: {0}"), handle.NodeId.Identifier);

            return null;
        }

        protected override void OnCreateMonitoredItemsComplete(
            ServerSystemContext context,
            IList<IMonitoredItem> monitoredItems)
        {
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }

            // All items of one create request are handled in a single pass. It uses the
            // synchronous RunInThread rather than the async form used for deletion.
            Action code = () =>
                {
                    foreach (var monitoredItem in monitoredItems)
                    {
                        OnMonitoredItemCreatedHandler(context, monitoredItem.ManagerHandle as NodeHandle, monitoredItem as MonitoredItem);
                    }
                };

            if (RunUACommandsInPrimaryThread)
            {
                m_Thread.RunInThread(() =>
                {
                    code();
                });
            }
            else
            {
                code();
            }
        }

        /// <summary>
        /// Create a point UA monitored item- fires on point change on one node or for a folder type, on the first child with the ReferenceTypeId.
        /// Setting the maxLifetime to a small value and maxKeepAlive to 1 is the best way of seeing OPC UA subscriptions at work with UaExpert.
        /// </summary>
        protected override ServiceResult CreateMonitoredItem(
            ServerSystemContext context,
            NodeHandle handle,
            uint subscriptionId,
            double publishingInterval,
            DiagnosticsMasks diagnosticsMasks,
            TimestampsToReturn timestampsToReturn,
            MonitoredItemCreateRequest itemToCreate,
            ref long globalIdCounter,
            out MonitoringFilterResult filterResult,
            out IMonitoredItem monitoredItem)
        {
            return base.CreateMonitoredItem(context, handle, subscriptionId, publishingInterval, diagnosticsMasks, timestampsToReturn, itemToCreate, ref globalIdCounter,
                 out filterResult, out monitoredItem);
        }

        public void SubscriptionManager_SubscriptionDeleted(Opc.Ua.Server.Subscription subscription)
        {
            if (subscription == null || subscription.MonitoredItemCount == 0)
            {
                return;
            }

            uint[] ids;
            uint[] errors;
            subscription.GetMonitoredItems(out ids, out errors);
            var monitoredItems = new List<IMonitoredItem>();

            lock (Lock)
            {
                foreach (uint ii in ids)
                {
                    lock (MonitoredItems)
                    {
                        if (MonitoredItems.ContainsKey(ii))
                        {
                            var item = MonitoredItems[ii];
                            monitoredItems.Add(item);
                        }
                    }
                }
            }
        }

        protected override void OnMonitoredItemDeleted(
            ServerSystemContext context,
            NodeHandle handle,
            MonitoredItem monitoredItem)
        {
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }

            // Deletion is queued with RunInThreadAsync, so the base cleanup and the point's
            // unregistration in OnMonitoredItemDeletedHandler happen after this call returns.
            if (RunUACommandsInPrimaryThread)
            {
                m_Thread.RunInThreadAsync(() =>
                {
                    OnMonitoredItemDeletedHandler(context, handle, monitoredItem);
                });
            }
            else
            {
                OnMonitoredItemDeletedHandler(context, handle, monitoredItem);
            }
        }

        /// <summary>
        /// The first monitored item of a point registers the point with the hub, so that its
        /// changes reach the node.
        /// </summary>
        private void OnMonitoredItemCreatedHandler(
            ServerSystemContext context,
            NodeHandle handle,
            MonitoredItem monitoredItem)
        {
            // A metadata node counts against its parent point, and any other node against the
            // point named by its identifier; a non-string identifier looks up an empty name.
            // MonitorCount is a reference count: the first item hooks Point_OnChanged and
            // registers the point, later ones only add one. Example: two items on Plant:Tank.Level
            // give counts 1 then 2 with one registration. Errors are traced and swallowed.
            if (handle == null)
            {
                return;
            }
            try
            {
                DataPointNode p;

                if (handle.Node is MetadataPropertyState)
                {
                    p = (handle.Node as MetadataPropertyState).ParentPoint;
                }
                else
                {
                    p = m_Thread.LookupOrCreatePoint(handle.NodeId.Identifier as string ?? "", null) as DataPointNode;
                }
                if (p != null)
                {
                    if (p.MonitorCount == 0)
                    {
                        p.OnChanged += m_Thread.OpcUaServerInstance.Point_OnChanged;
                        m_Thread.RegisterPoint(p);
                    }
                    p.MonitorCount++;
                }
            }
            catch (Exception e)
            {
                Utils.Trace(Utils.TraceMasks.Error, _("Failed to create MonitoredItem: {0}"), e.Message);
            }
        }

        private void OnMonitoredItemDeletedHandler(
            ServerSystemContext context,
            NodeHandle handle,
            MonitoredItem monitoredItem)
        {
            try
            {
                // The base bookkeeping runs first. The count drops but not below zero, and
                // reaching zero unhooks the change handler and unregisters the point. Continuing
                // the example, deleting both items gives 1, then 0 and one unregistration.
                base.OnMonitoredItemDeleted(context, handle, monitoredItem);

                DataPointNode p ;
                
                if (handle.Node is MetadataPropertyState)
                {
                    p = (handle.Node as MetadataPropertyState).ParentPoint;
                }
                else
                {
                    p = (m_Thread.LookupOrCreatePoint((string)handle.NodeId.Identifier, null) as DataPointNode);
                }
                if (p != null)
                {
                    if (p.MonitorCount > 0) p.MonitorCount--;
                    if (p.MonitorCount == 0)
                    {
                        p.OnChanged -= m_Thread.OpcUaServerInstance.Point_OnChanged;
                        m_Thread.UnregisterPoint(p);
                    }
                }
            }
            catch (Exception e)
            {
                Utils.Trace(Utils.TraceMasks.Error, _("Failed to delete MonitoredItem: {0}"), e.Message);
            }
        }

        // Load a node into the server. This function is called every time the server is restarted.
        public override void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences)
        {
            if (RunUACommandsInPrimaryThread)
            {
                m_Thread.RunInThread(() =>
                {
                    CreateAddressSpaceHandler(externalReferences);
                });
            }
            else
            {
                CreateAddressSpaceHandler(externalReferences);
            }
        }

        private void CreateAddressSpaceHandler(IDictionary<NodeId, IList<IReference>> externalReferences)
        {
            // m_externalReferences has to be set before the domains are registered, because
            // RegisterDataDomain defers while it is null.
            m_externalReferences = externalReferences;

            // A null domain list is only traced; startup goes on to the history capability below.
            var domains = m_Thread.GetDomains(null);

            if (domains == null)
            {
                Utils.Trace(_("OPC UA Server: No domains in address space at startup"));
            }
            else
            {
                foreach (var domain in domains)
                {
                    RegisterDataDomain(domain);
                }
            }
            // Under the server's diagnostics lock, the first HistoryServerCapabilities child
            // displayed as AccessHistoryDataCapability is set to true, which advertises history
            // reads to clients.
            lock (Server.DiagnosticsLock)
            {
                var historyServerCapabilitiesNode = GetHistoryServerCapabilities();

                var readWriteChildren = new List<BaseInstanceState>();
                // Object for access to children
                historyServerCapabilitiesNode.GetChildren(null, readWriteChildren);

                for (int ii = 0; ii < readWriteChildren.Count; ii++)
                {
                    PropertyState hp = readWriteChildren[ii] as PropertyState;
                    if (hp != null && hp.DisplayName == "AccessHistoryDataCapability")
                    {
                        hp.Value = (bool)true;
                        break;
                    }
                }
            }
        }

        private BaseObjectState GetHistoryServerCapabilities()
        {
            // The direct cast throws if the diagnostics manager returns a node of another type for
            // this id.
            return (BaseObjectState)Server.DiagnosticsNodeManager.Find(ObjectIds.HistoryServerCapabilities);
        }

        private NodeHandle AddNodeFromNodeId(ServerSystemContext context, NodeId nodeId)
        {
            NodeHandle handle = null;

            // Only non-empty string identifiers are handled; others give null. A metadata id
            // creates or refreshes the property on its point with a null value. Any other id
            // creates the point by that name in the data model and returns point.Handle, which may
            // be null.
            string dataDomainName = nodeId.Identifier as string;
            if (!String.IsNullOrEmpty(dataDomainName)) {
                string name, propName;

                if (IsMetadataNodeId(nodeId, out name, out propName))
                {
                    var point = m_Thread.DataModel.LookupOrCreatePoint(name);
                    if (point != null)
                    {
                        handle = AddMetadataNode(point, propName, null, true);
                    }
                }
                else
                {
                    var point = m_Thread.DataModel.LookupOrCreatePoint(dataDomainName);
                    if (point != null)
                    {
                        handle = point.Handle;
                    }
                }
            }

            return handle;
        }

        /// <summary>
        /// Gets the manager handle.  Overridden to create nodes that are not yet known when node creation is allowed.
        /// </summary>
        protected override NodeHandle GetManagerHandle(ServerSystemContext context, NodeId nodeId, IDictionary<NodeId, NodeState> cache)
        {
            // Lookup order: the point-based lookup of GetManagerHandleHandler, then the base node
            // cache, then, only with AllowCreateNodes and an id in this namespace,
            // AddNodeFromNodeId. Ids of other namespaces are never created here.
            NodeHandle handle = GetManagerHandleHandler(nodeId) as NodeHandle;

            if (handle == null)
            {
                // check node cache.
                handle = base.GetManagerHandle(context, nodeId, cache);

                if (handle == null)
                {
                    // check for namespace
                    if (AllowCreateNodes && nodeId.NamespaceIndex == NamespaceIndex)
                    {
                        handle = AddNodeFromNodeId(context, nodeId);
                    }
                }
            }

            return handle;
        }

        /// <summary>
        /// Gets the handle using <code>GetManagerHandleHandler</code>
        /// </summary>
        public override object GetManagerHandle(NodeId nodeId)
        {
            // Unlike the protected overload, this one neither falls back to the base cache nor
            // creates nodes.
            return GetManagerHandleHandler(nodeId);
        }

        private bool IsMetadataNodeId(NodeId node, out string pointName, out string propName)
        {
            // Keep in sync with <MakeMetadataNodeIdName>
            var pointNameWithSuffix = node.Identifier.ToString();
            return IsMetadataPointName(pointNameWithSuffix, out pointName, out propName);
        }

        private bool IsMetadataPointName(string name, out string pointName, out string propName)
        {
            // Keep in sync with <MakeMetadataNodeIdName>
            var i = name.LastIndexOf('.');
            var isMeta = false;
            pointName = name;
            propName = null;
            if (i != -1)
            {
                var suffix = name.Substring(i + 1);
                if (OpcUaClientThread.WellKnownMetaProperties.Contains(suffix))
                {
                    pointName = name.Substring(0, i);
                    propName = suffix;
                    isMeta = true;
                }
            }

            return isMeta;
        }

        private bool IsMetadataPointNameWithColon(string name, out string pointName, out string propName)
        {
            // Use the colon to break up name, supporting points with '.' in the name
            int iColon;
            var isMeta = false;
            pointName = name;
            propName = null;
            // A name with two or more colons is split at the last one: A:B:C gives A:B and C. With
            // one colon the first and last index match, and with none both are -1, so neither case
            // counts as metadata.
            if (name.IndexOf(':') != (iColon = name.LastIndexOf(':')))
            {
                pointName = name.Substring(0, iColon);
                propName = name.Substring(iColon + 1);
                isMeta = true;
            }

            return isMeta;
        }

        private object GetManagerHandleHandler(NodeId nodeId)
        {
            // Lookup order: a hub point with exactly this name, then a metadata property of the
            // point named before the last dot, then PredefinedNodes, where the domain nodes live.
            // Points and metadata return handle.Copy() of the handle stored on the point, and a
            // point without a handle gives null. A predefined node gets a new handle marked
            // validated.
            if (!IsNodeIdInNamespace(nodeId))
            {
                return null;
            }

            var point = m_Thread.FindPoint(nodeId.Identifier.ToString()) as DataPointNode;
            if (point != null)
            {
                var handle = point.Handle;
                if (handle == null) return null;
                return handle.Copy();
            }

            string name, propName;

            if (IsMetadataNodeId(nodeId, out name, out propName))
            {
                point = m_Thread.FindPoint(name) as DataPointNode;

                if (point != null)
                {
                    return point.GetMetadataNode(propName).Copy();
                }
            }

            NodeState node = null;

            if (PredefinedNodes == null || NodeId.IsNull(nodeId) || !PredefinedNodes.TryGetValue(nodeId, out node))
            {
                return null;
            }

            return new NodeHandle { NodeId = nodeId, Node = node, Validated = true };
        }
        #region DataAccessNodeManager HistoryRead Members

        /// <summary>
        /// Holds the whole query result and the index of the next value to return. Id is the key
        /// under which the session stores it, and ContinuationGuid, its byte form, is what the
        /// client sends back.
        /// </summary>
        class HistoryContinuationPoint
        {
            public int ReadPosition;
            public HistoryData HistoryData;
            public byte[] ContinuationGuid;
            public Guid Id;
            public HistoryContinuationPoint(HistoryData hdata, int position)
            {
                HistoryData = hdata;
                Id = Guid.NewGuid();
                ContinuationGuid = Id.ToByteArray();
                ReadPosition = position;
            }
        }

        private HistoryContinuationPoint LoadContinuationPoint(ServerSystemContext context, byte[] continuationPoint)
        {
            // Without a session nothing can be restored. A stored object of another type also
            // gives null through the as cast, and ProcessOneNode turns either null into
            // BadContinuationPointInvalid.
            var session = context.OperationContext.Session;
            if (session == null)
            {
                return null;
            }
            return session.RestoreHistoryContinuationPoint(continuationPoint) as  HistoryContinuationPoint;
        }

        private byte[] SaveContinuationPoint(ServerSystemContext context, HistoryContinuationPoint request)
        {
            // Without a session the page goes out with a null continuation point, so the remaining
            // values cannot be fetched.
            var session = context.OperationContext.Session;
            if (session == null)
            {
                return null;
            }
            session.SaveHistoryContinuationPoint(request.Id, request);
            return request.ContinuationGuid;
        }
        protected override void HistoryReadRawModified(ServerSystemContext context, ReadRawModifiedDetails details, TimestampsToReturn timestampsToReturn, IList<HistoryReadValueId> nodesToRead, IList<HistoryReadResult> results, IList<ServiceResult> errors, List<NodeHandle> nodesToProcess, IDictionary<NodeId, NodeState> cache)
        {
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }

            // Each node needs the HistoryRead bit from OnReadUserAccessLevel. Nodes lacking it get
            // an error at their request index, and the rest are read by ProcessOneNode with the
            // request's start and end times.
            for (int i = 0; i < nodesToProcess.Count; i++)
            {
                byte accessLevel = 0;
                if (nodesToProcess.Count > i)
                {
                    OnReadUserAccessLevel(context, nodesToProcess[i].Node, ref accessLevel);
                    if ((accessLevel & Opc.Ua.AccessLevels.HistoryRead) == 0)
                    {
                        errors[nodesToProcess[i].Index] = StatusCodes.BadWriteNotSupported;
                    }
                    else
                    {
                        ProcessOneNode(context, details, timestampsToReturn, nodesToRead[nodesToProcess[i].Index], nodesToProcess[i], details.StartTime, details.EndTime, results, errors, cache);
                    }
                }
            }
        }

        /// <summary>
        /// <code>nodeToRead.NodeId.Identifier</code> is a raw UA name, like 'Demo:Functions.Cosine'. Can also contain
        /// the '.' metadata character, like 'Demo:Functions.Cosine.EngineeringUnits'.
        /// </summary>
        /// <returns> Returns a wrapped result buffer. </returns>
        private HistoryData GetRawResultBuffer(HistoryReadDetails histdetails, DateTime startTime, DateTime endTime, double duration, HistoryReadValueId nodeToRead)
        {
            // With one value per node, the request's own StartTime and EndTime pick a single
            // value. A start at or before the Unix epoch with no end asks for the earliest value.
            // An early start with an end reads from endTime, and any later start reads from
            // startTime; each keeps the first value found. Otherwise the span from startTime for
            // duration seconds is read, with bounds as requested.
            var details = histdetails as ReadRawModifiedDetails;

            Valrotia.HistoryBuffer buf = null;
            Valrotia.HistoryValue hval = null;
            DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0);

            if (details.NumValuesPerNode == 1)
            {
                if (details.StartTime <= unixEpoch && details.EndTime == DateTime.MinValue)
                {
                    // Assume "read at time"
                    hval = m_Thread.HistorianQueryEarliest((string)nodeToRead.NodeId.Identifier);
                }
                else if (details.StartTime <= unixEpoch)
                {
                    // Past
                    buf = m_Thread.HistorianQueryRaw((string)nodeToRead.NodeId.Identifier, endTime, 0, true);
                    if (buf != null && buf.Values.Length != 0)
                        hval = buf.Values[0];
                }
                else
                {
                    // Future
                    buf = m_Thread.HistorianQueryRaw((string)nodeToRead.NodeId.Identifier, startTime, 0, true);
                    if (buf != null && buf.Values.Length != 0)
                        hval = buf.Values[0];
                }
            }
            else
            {
                buf = m_Thread.HistorianQueryRaw((string)nodeToRead.NodeId.Identifier, startTime, duration,
                    details.ReturnBounds);
            }

            // A single value is wrapped in a one-element buffer, so both paths share
            // HistoryBufferToHistoryData.
            if (hval != null)
            {
                // Just convert it as if it is a buffer with a single result in it for now.
                Valrotia.DataPointBase.UnixTimeToWindowsTime(hval.XAxis);
                buf = new Valrotia.HistoryBuffer(1);
                buf.Values[0] = hval;
            }

            return HistoryBufferToHistoryData(buf, false);
        }

        /// <summary>
        /// Call may return null if no results found, but can have 0 results. The CDA returns a buffer of size 1 with a Datetime 
        /// set to the Hub start time and 0 value if no data.
        /// </summary>
        public HistoryData GetProcessedResultBuffer(HistoryReadDetails histdetails, DateTime startTime, DateTime endTime, double duration, HistoryReadValueId nodeToRead,
            NodeId aggregateType)
        {
            // Aggregate ids with a string identifier go to the historian: Interpolated runs an
            // interpolation query and any other name a statistic of that name. Each starts at
            // startTime as an OLE date, spans duration seconds and converts the processing
            // interval from milliseconds to seconds (5000 becomes 5.0). Numeric ids are computed
            // here from raw values.
            Valrotia.HistoryBuffer buf = null;
            HistoryData result = null;
            var details = histdetails as ReadProcessedDetails;
            var aggregateConfig = details.AggregateConfiguration;

            string stat = aggregateType.Identifier as string;
            string operandStr = nodeToRead.NodeId.Identifier as string;

            if (!String.IsNullOrEmpty(stat) && !String.IsNullOrEmpty(operandStr))
            {
                if (stat.Equals("Interpolated"))
                {
                    buf = m_Thread.HistorianQueryInterpolated(operandStr, startTime.ToOADate(), duration,
                                                              details.ProcessingInterval / 1000.0);
                }
                else
                {
                    buf = m_Thread.HistorianQueryStatistic(stat, operandStr, startTime.ToOADate(),
                                                           duration, ((double) details.ProcessingInterval)/1000);
                }
                if (buf != null)
                {
                    // It appears that if you open up the Hub trend on the client
                    // end-time = server end time + 5 minutes.  This hack seems to prevent the 
                    // extra horizontal line (in the graph) from forming at the top of the window.
                    buf.TrimEqualEnd(.00001);
                    result = HistoryBufferToHistoryData(buf, stat.Equals("Interpolated"));
                }
            }
            else
            {
                // UA Aggregate. Calculation algorithms can be found in the Opc.Ua.Server map under requestedType.
                Valrotia.HistoryBuffer histBuf = null;
                // Raw values for the span are queued in order into the server's aggregate
                // calculator, stepped for every aggregate except Interpolative. Results are read
                // back only from a HistorianAggregateCalculator, up to the first slice that starts
                // after endTime; any other calculator leaves an empty HistoryData. Without raw
                // values the result stays null.
                histBuf = m_Thread.HistorianQueryRaw((string)nodeToRead.NodeId.Identifier, startTime, duration, true);
                if (histBuf != null && histBuf.Values.Length != 0)
                {
                    var stepped = aggregateType != ObjectIds.AggregateFunction_Interpolative;
                    var calc = Server.AggregateManager.CreateCalculator(aggregateType, startTime, endTime, details.ProcessingInterval, stepped, aggregateConfig);
                    var UAcalc = calc as IDataHubAggregateCalculator;
                    if (UAcalc != null)
                    {
                        // A calculator that implements IDataHubAggregateCalculator is told which
                        // manager and node it serves.
                        UAcalc.NodeManger = this;
                        UAcalc.TargetNodeId = nodeToRead.NodeId;
                    }
                    for (int ii = 0; ii < histBuf.Count; ii++)
                    {
                        var hval = histBuf.Values[ii];
                        var uaTimestamp = hval.DateTime;
                        var uaval = new DataValue(new Variant(hval.ValueObj),
                            DataAccessServer.DAQualityToUAStatus(hval.Quality), uaTimestamp, uaTimestamp);

                        calc.QueueRawValue(uaval);
                    }
                    result = new HistoryData();

                    var dataModelCalc = calc as HistorianAggregateCalculator;
                    if (dataModelCalc != null)
                    {
                        DataValue processedValue;
                        while ((processedValue = calc.GetProcessedValue(true)) != null)
                        {
                            if (dataModelCalc.CurrentSlice.StartTime > endTime) break;
                            result.DataValues.Add(processedValue);
                        }
                    }
                }
            }
            
            return result;
        }

        private HistoryData HistoryBufferToHistoryData(Valrotia.HistoryBuffer hbuf, bool isInterpolated)
        {
            HistoryData buffer = null;

            if (hbuf != null)
            {
                buffer = new HistoryData();
                for (int ii = 0; ii < hbuf.Values.Length; ii++)
                {
                    var hval = hbuf.Values[ii];
                    // Each value's x-axis time is converted from Unix to OLE form and then to a
                    // UTC timestamp, used as both source and server time. Apart from the rule
                    // below, other bad values keep their status with the Raw bit, and uncertain
                    // ones get Partial. Good ones get Interpolated or Calculated according to
                    // isInterpolated. Example: bad quality with 0 stays bad with Raw.
                    double winTime = Valrotia.DataPointBase.UnixTimeToWindowsTime(hval.XAxis);
                    var uaStatus = DataAccessServer.DAQualityToUAStatus(hval.Quality);
                    var uaTimestamp = Valrotia.DateTimeHelper.FromOADateUtc(winTime);

                    // Bad values that are not zero are reported as good interpolated data.
                    if (StatusCode.IsBad(uaStatus) && hval.ValueObj != null && !hval.AsDouble.Equals(0.0d))
                    {
                        uaStatus = StatusCodes.Good;
                        uaStatus.AggregateBits = Opc.Ua.AggregateBits.Interpolated;
                    }
                    else if (StatusCode.IsBad(uaStatus))
                    {
                        uaStatus.AggregateBits = Opc.Ua.AggregateBits.Raw;
                    }
                    else if (StatusCode.IsUncertain(uaStatus))
                    {
                        uaStatus.AggregateBits = Opc.Ua.AggregateBits.Partial;
                    }
                    else
                    {
                        uaStatus.AggregateBits = (isInterpolated) ? Opc.Ua.AggregateBits.Interpolated : Opc.Ua.AggregateBits.Calculated;
                    }

                    var uaValue = new DataValue(new Variant(hval.ValueObj), uaStatus, uaTimestamp, uaTimestamp);
                    buffer.DataValues.Add(uaValue);
                }
            }

            return buffer;
        }


        protected override void HistoryReadAtTime(ServerSystemContext context, ReadAtTimeDetails details, TimestampsToReturn timestampsToReturn, IList<HistoryReadValueId> nodesToRead, IList<HistoryReadResult> results, IList<ServiceResult> errors, List<NodeHandle> nodesToProcess, IDictionary<NodeId, NodeState> cache)
        {
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }

            // Nodes without the HistoryRead bit get an access error, and a node that validates
            // gets BadHistoryOperationUnsupported, so this manager returns no at-time values.
            for (int ii = 0; ii < nodesToProcess.Count; ii++)
            {
                NodeHandle handle = nodesToProcess[ii];
                byte accessLevel = 0;
                OnReadUserAccessLevel(context,  handle.Node, ref accessLevel);
                if ((accessLevel & Opc.Ua.AccessLevels.HistoryRead) == 0)
                {
                    errors[handle.Index] = StatusCodes.BadWriteNotSupported;
                    continue;
                }
                
                NodeState node = ValidateNode(context, handle, cache);
                if (node != null)
                {
                    errors[handle.Index] = StatusCodes.BadHistoryOperationUnsupported;
                    continue;
                }
            }
        }

        /// <summary>
        /// Reads the history of one node: a first read queries the historian, a read with a
        /// continuation point goes on from where the last one stopped. Values beyond the node's
        /// limit are left for a continuation point.
        /// </summary>
        private void ProcessOneNode(ServerSystemContext context, HistoryReadDetails details, TimestampsToReturn timestampsToReturn,
            HistoryReadValueId nodeToRead, NodeHandle handle, DateTime startTime, DateTime endTime,
            IList<HistoryReadResult> results, IList<ServiceResult> errors, IDictionary<NodeId, NodeState> cache)
        {
            // A continuation point resumes from the saved data and position, with the page size
            // taken from NumValuesPerNode for raw reads and unlimited for processed reads. A first
            // read runs CreateQueryData between the Unix epoch and a fixed upper bound. Example:
            // 25 values at 10 per node give pages 0-9 and 10-19, each with a continuation point,
            // then 20-24 without one.
            if (ValidateNode(context, handle, cache) == null)
            {
                errors[handle.Index] = StatusCodes.BadNodeIdUnknown;
                return;
            }

            HistoryData queryData = null;
            uint maxValues = 0;
            HistoryContinuationPoint continuation = null;
            if (nodeToRead.ContinuationPoint != null && nodeToRead.ContinuationPoint.Length > 0)
            {
                continuation = LoadContinuationPoint(context, nodeToRead.ContinuationPoint);
                if (continuation == null)
                {
                    errors[handle.Index] = StatusCodes.BadContinuationPointInvalid;
                    return;
                }
                queryData = continuation.HistoryData;
                maxValues = details is ReadRawModifiedDetails ? ((ReadRawModifiedDetails)details).NumValuesPerNode : 0;
            }
            else
            {
                CreateQueryData(details, nodeToRead, new DateTime(1970, 1, 1, 0, 0, 0), new DateTime(2038, 1, 19, 3, 14, 7),
                    ref startTime, ref endTime, ref queryData, ref maxValues, handle.Index);
            }

            var page = new HistoryData();
            var result = new HistoryReadResult { StatusCode = StatusCodes.Good, HistoryData = new ExtensionObject(page) };
            // A missing or empty result is GoodNoData with an empty page, not an error.
            if (queryData == null || queryData.DataValues.Count == 0)
            {
                result.StatusCode = StatusCodes.GoodNoData;
            }
            else
            {
                int position = continuation == null ? 0 : continuation.ReadPosition;
                int count = queryData.DataValues.Count - position;
                if (maxValues > 0 && maxValues < count)
                {
                    count = (int)maxValues;
                }
                for (int ii = position; ii < position + count; ii++)
                {
                    page.DataValues.Add(queryData.DataValues[ii]);
                }
                if (position + count < queryData.DataValues.Count)
                {
                    continuation = new HistoryContinuationPoint(queryData, position + count);
                    result.ContinuationPoint = SaveContinuationPoint(context, continuation);
                }
            }
            results[handle.Index] = result;
            errors[handle.Index] = ServiceResult.Good;
        }

        private double CreateQueryData(HistoryReadDetails details, HistoryReadValueId nodeToRead,
                                                DateTime unixEpoch, DateTime unixEnd,
                                                ref DateTime startTime, ref DateTime endTime,
                                                ref HistoryData queryData,
                                                ref uint maxValues, int ii)
        {
            // Normalises the span: a start before the epoch, or unset, becomes the epoch, an unset
            // end becomes the upper bound, and reversed bounds are swapped. Example: a start of
            // 10:00 and an end of 09:00 on one day become 09:00 to 10:00, a duration of 3600
            // seconds.
            if (startTime < unixEpoch || startTime == DateTime.MinValue)
            {
                startTime = unixEpoch;
            }

            if (endTime == DateTime.MinValue)
            {
                endTime = unixEnd;
            }

            if (startTime > endTime)
            {
                var tmp = endTime;
                endTime = startTime;
                startTime = tmp;
            }

            double secDuration = endTime.Subtract(startTime).TotalSeconds;

            // Raw reads limit each page to NumValuesPerNode. Processed reads use the aggregate at
            // request index ii and set the limit to their own count, so every value fits in one
            // page.
            if (details is ReadRawModifiedDetails)
            {
                var data = details as ReadRawModifiedDetails;

                queryData = GetRawResultBuffer(details, startTime, endTime, secDuration, nodeToRead);
                maxValues = data.NumValuesPerNode;
            }
            else if (details is ReadProcessedDetails)
            {
                var data = details as ReadProcessedDetails;
                queryData = GetProcessedResultBuffer(details, startTime, endTime, secDuration, nodeToRead, data.AggregateType[ii]);

                if (queryData != null)
                {
                    maxValues = (uint)queryData.DataValues.Count;
                }
            }

            return secDuration;
        }

        /// <summary>
        /// Check aggregates at: http://www.opcfoundation.org/UA/Profiles/Server/AggregationThree.csv, dependent on ReadRawModifiedDetails server capability.
        /// </summary>
        protected override void HistoryReadProcessed(ServerSystemContext context, ReadProcessedDetails details, TimestampsToReturn timestampsToReturn, IList<HistoryReadValueId> nodesToRead, IList<HistoryReadResult> results, IList<ServiceResult> errors, List<NodeHandle> nodesToProcess, IDictionary<NodeId, NodeState> cache)
        {
            // Besides the HistoryRead check, each node needs an aggregate at its own request index
            // that the AggregateManager supports; a shorter aggregate list or an unsupported id
            // gives BadAggregateNotSupported.
            if (StopRequested)
            {
                throw new ServiceResultException(StatusCodes.BadServerHalted);
            }

            for (int ii = 0; ii < nodesToProcess.Count; ii++)
            {
                byte accessLevel = 0;
                OnReadUserAccessLevel(context, nodesToProcess[ii].Node, ref accessLevel);
                if ((accessLevel & Opc.Ua.AccessLevels.HistoryRead) == 0)
                {
                    errors[nodesToProcess[ii].Index] = StatusCodes.BadWriteNotSupported;
                }
                else if (details.AggregateType.Count <= nodesToProcess[ii].Index || !Server.AggregateManager.IsSupported(details.AggregateType[nodesToProcess[ii].Index]))
                {
                    errors[nodesToProcess[ii].Index] = StatusCodes.BadAggregateNotSupported;
                }
                else
                {
                    ProcessOneNode(context, details, timestampsToReturn, nodesToRead[nodesToProcess[ii].Index], nodesToProcess[ii], details.StartTime, details.EndTime, results, errors, cache);
                }
            }
        }

        #endregion

        public override void Read(OperationContext context, double maxAge, IList<ReadValueId> nodesToRead, IList<DataValue> values, IList<ServiceResult> errors)
        {
            // A positive Testing_ReadReplyDelay delays the reply by that many milliseconds before
            // the base read.
            int readReplyDelay = m_Thread.Testing_ReadReplyDelay;
            if (readReplyDelay > 0)
            {
                Thread.Sleep(readReplyDelay);
            }

            base.Read(context, maxAge, nodesToRead, values, errors);
        }

        protected override void Read(
            ServerSystemContext context,
            IList<ReadValueId> nodesToRead,
            IList<DataValue> values,
            IList<ServiceResult> errors,
            List<NodeHandle> nodesToValidate,
            IDictionary<NodeId, NodeState> cache)
        {
            // The same test delay also applies on this overload, which also receives the nodes
            // still to validate.
            int readReplyDelay = m_Thread.Testing_ReadReplyDelay;
            if (readReplyDelay > 0)
            {
                Thread.Sleep(readReplyDelay);
            }

            base.Read(context, nodesToRead, values, errors, nodesToValidate, cache);
        }

        protected override void ReadInitialValue(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {

            try
            {
                // After the test delay, the initial value is read only for nodes the session may
                // see. Any failure is traced and swallowed, so the exception does not reach the
                // caller.
                int readReplyDelay = m_Thread.Testing_ReadReplyDelay;
                if (readReplyDelay > 0)
                {
                    Thread.Sleep(readReplyDelay);

                }


                if (IsAccessibleNode(context.SessionId, (ExpandedNodeId) monitoredItem.NodeId))
                {
                    base.ReadInitialValue(context, handle, monitoredItem);
                }
            }
            catch (Exception e)
            {
                Utils.Trace(Utils.TraceMasks.Error, _("UA Server: Failed to read the initial value: {0} : {1}"), (monitoredItem.NodeId.Identifier != null) ? monitoredItem.NodeId.Identifier.ToString() : "", e.Message);
            }
        }

        protected override StatusCode ReviseAggregateFilter(ServerSystemContext context,
                        NodeHandle handle, double samplingInterval, uint queueSize,
                        ServerAggregateFilter filterToUse)
        {
            return base.ReviseAggregateFilter(context, handle, samplingInterval, queueSize, filterToUse);
        }


        public override bool IsAccessibleDomain(NodeId sessionId, string domainName)
        {
            var ret = false;

            // A null session or empty name is denied. A session with no entry in m_nodeAccesses is
            // allowed, a null entry is denied and AllBrowse allows everything. Otherwise the
            // domain name must appear in DomainNames exactly.
            if (NodeId.IsNull(sessionId) || String.IsNullOrEmpty(domainName)) return ret;

            if (m_nodeAccesses.ContainsKey(sessionId))
            {
                NodeAccess access = m_nodeAccesses[sessionId];
                if (access == null) return ret; 
                if (!access.AllBrowse)
                {
                    if (!access.DomainNames.Contains(domainName))
                    {
                        return ret;
                    }
                }
            }

            ret = true;

            return ret;
        }

        protected bool IsAccessibleNode(NodeId sessionId, ExpandedNodeId nodeId)
        {
            var ret = false;
            
            // Same rules as IsAccessibleDomain, except that DomainNames are matched as prefixes of
            // the identifier's string form: with Plant listed, Plant:Tank.Level is visible and
            // Office:Lamp is not. A null session or node id, or one without an identifier, is
            // denied.
            if (sessionId == null || NodeId.IsNull(nodeId) || nodeId.Identifier == null)
                return ret;
            
            if (m_nodeAccesses.ContainsKey(sessionId))
            {
                NodeAccess access = m_nodeAccesses[sessionId];
                if (access == null) return ret;
                if (!access.AllBrowse)
                {
                    foreach (var pattern in access.DomainNames)
                    {
                        if (nodeId.Identifier.ToString().StartsWith(pattern))
                        {
                            ret = true;
                            break;
                        }
                    }
                    if (!ret)
                    {
                        return ret;
                    }
                }
            }

            ret = true;

            return ret;
        }

        protected override void Dispose(
            bool disposing)
        {
            base.Dispose(disposing);
        }
    }
    #endregion
    #endregion
}
