using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

using Opc.Ua;
using Opc.Ua.Server;
using Valrotia;

namespace Plugin_OPCUA
{
    /// <summary>
    /// The OPC UA server of the hub: its node manager shows the hub's domains and points as nodes
    /// (and, with the alarm server, their alarms), its sessions are the hub's users, and the
    /// aggregates of history reads are the historian's. The server thread hands it the changes of
    /// the points, and it passes them on to the monitored nodes.
    /// </summary>
    public class DataAccessServer : StandardServer
    {
        /// <summary>
        /// The application id the HTTPS endpoint's certificate binding is made under.
        /// </summary>
        public static readonly Guid m_DefaultApplicationId = new Guid("6f8899fc-37cd-4a66-9dcc-90a2ca9365e5");

        private readonly OpcUaServerThread m_thread;
        private OpcUaConfiguration m_pluginConfig;
        private readonly Dictionary<NodeId, NodeAccess> m_nodeAccesses = new Dictionary<NodeId, NodeAccess>();
        private readonly Dictionary<NodeId, string> m_sessionUsers = new Dictionary<NodeId, string>();
        private readonly HashSet<DataPointNode> m_changedPoints = new HashSet<DataPointNode>();
        private bool m_autoAcceptUntrustedCertificate;
        private bool m_diagnosticsEnabled;
        private bool m_maxSessionCountEnabled;
        private int m_maxSessionCount;
        private bool m_maxSubscriptionCountEnabled;
        private int m_maxSubscriptionCount;
        private bool m_notValidateTimeBetweenSystem;
        private bool m_allowCreateNodes;

        public DataAccessServer(OpcUaServerThread thread, Thread workerSubthread, HostSearcher hostSearcher)
        {
            m_thread = thread;
            m_pluginConfig = thread.PluginConfiguration;
            WorkerThread = workerSubthread;
            HostSearcher = hostSearcher;
            RegisterToLds = m_pluginConfig.OpcUaServer.RegisterToLds;
            DiscoveryServerUrl = m_pluginConfig.OpcUaServer.DiscoveryServerURL;
        }

        /// <summary>
        /// Raised when the server begins to stop.
        /// </summary>
        public event EventHandler ServerStopping;

        /// <summary>
        /// The thread the server was started on.
        /// </summary>
        public Thread WorkerThread { get; private set; }

        public HostSearcher HostSearcher { get; private set; }

        /// <summary>
        /// The running server; null before it starts and after it stops.
        /// </summary>
        public IServerInternal ServerInstance { get; private set; }

        public DataAccessServerNodeManager NodeManager { get; private set; }

        public bool StopRequested { get; private set; }

        public IList<BaseInstanceState> DomainNodeStates => NodeManager == null ? new List<BaseInstanceState>() : NodeManager.DomainNodeStates;

        public string DiscoveryServerUrl { get; private set; }

        public bool RegisterToLds { get; set; }

        public bool AutoAcceptUntrustedCertificate
        {
            get { return m_autoAcceptUntrustedCertificate; }
            set
            {
                m_autoAcceptUntrustedCertificate = value;
                ApplicationConfiguration configuration = m_thread.OpcUaApplication.ApplicationConfiguration;
                configuration.CertificateValidator.AutoAcceptUntrustedCertificates = value;
            }
        }

        public bool DiagnosticsEnabled
        {
            get { return m_diagnosticsEnabled; }
            set
            {
                m_diagnosticsEnabled = value;
                m_thread.OpcUaApplication.ApplicationConfiguration.ServerConfiguration.DiagnosticsEnabled = value;
            }
        }

        public bool MaxSessionCountEnabled
        {
            get { return m_maxSessionCountEnabled; }
            set { m_maxSessionCountEnabled = value; ApplyLimits(); }
        }

        public int MaxSessionCount
        {
            get { return m_maxSessionCount; }
            set { m_maxSessionCount = value; ApplyLimits(); }
        }

        public bool MaxSubscriptionCountEnabled
        {
            get { return m_maxSubscriptionCountEnabled; }
            set { m_maxSubscriptionCountEnabled = value; ApplyLimits(); }
        }

        public int MaxSubscriptionCount
        {
            get { return m_maxSubscriptionCount; }
            set { m_maxSubscriptionCount = value; ApplyLimits(); }
        }

        /// <summary>
        /// A limit that is not enabled lets any number of sessions or subscriptions in.
        /// </summary>
        void ApplyLimits()
        {
            ServerConfiguration configuration = m_thread.OpcUaApplication.ApplicationConfiguration.ServerConfiguration;
            configuration.MaxSessionCount = m_maxSessionCountEnabled ? m_maxSessionCount : int.MaxValue;
            configuration.MaxSubscriptionCount = m_maxSubscriptionCountEnabled ? m_maxSubscriptionCount : int.MaxValue;
        }

        public bool NotValidateTimeBetweenSystem
        {
            get { return m_notValidateTimeBetweenSystem; }
            set
            {
                m_notValidateTimeBetweenSystem = value;
                (ServerInstance?.SessionManager as DataHubSessionManager)?.SetNotValidateTimeBetweenSystem(value);
            }
        }

        public bool AllowCreateNodes
        {
            get { return m_allowCreateNodes; }
            set
            {
                m_allowCreateNodes = value;
                if (NodeManager != null) NodeManager.AllowCreateNodes = value;
            }
        }

        /// <summary>
        /// The OPC UA status of a hub quality.
        /// </summary>
        public static StatusCode DAQualityToUAStatus(PointQuality quality)
        {
            switch (quality)
            {
                case PointQuality.Good: return StatusCodes.Good;
                case PointQuality.LOCAL_OVERRIDE: return StatusCodes.GoodLocalOverride;
                case PointQuality.Uncertain: return StatusCodes.Uncertain;
                case PointQuality.LAST_USABLE: return StatusCodes.UncertainLastUsableValue;
                case PointQuality.SENSOR_CAL: return StatusCodes.UncertainSensorNotAccurate;
                case PointQuality.EGU_EXCEEDED: return StatusCodes.UncertainEngineeringUnitsExceeded;
                case PointQuality.SUB_NORMAL: return StatusCodes.UncertainSubNormal;
                case PointQuality.Bad: return StatusCodes.Bad;
                case PointQuality.CONFIG_ERROR: return StatusCodes.BadConfigurationError;
                case PointQuality.NOT_CONNECTED: return StatusCodes.BadNotConnected;
                case PointQuality.DEVICE_FAILURE: return StatusCodes.BadDeviceFailure;
                case PointQuality.SENSOR_FAILURE: return StatusCodes.BadSensorFailure;
                case PointQuality.COMM_FAILURE: return StatusCodes.BadCommunicationError;
                case PointQuality.OUT_OF_SERVICE: return StatusCodes.BadOutOfService;
                case PointQuality.INITIALIZING: return StatusCodes.BadWaitingForInitialData;
            }
            switch (quality & PointQuality.QUALITY_MASK)
            {
                case PointQuality.GOOD: return StatusCodes.Good;
                case PointQuality.UNCERTAIN: return StatusCodes.Uncertain;
                default: return StatusCodes.Bad;
            }
        }

        #region Server life
        protected override MasterNodeManager CreateMasterNodeManager(IServerInternal server, ApplicationConfiguration configuration)
        {
            NodeManager = m_thread.IsAlarmServerEnabled
                ? new AlarmServerNodeManager(server, configuration, m_thread, m_nodeAccesses)
                : new DataAccessServerNodeManager(server, configuration, m_thread, m_nodeAccesses);
            NodeManager.AllowCreateNodes = m_allowCreateNodes;
            return new MasterNodeManager(server, configuration, null, NodeManager);
        }

        protected override DiagnosticsNodeManager CreateDiagnosticsNodeManager(IServerInternal server, ApplicationConfiguration configuration)
        {
            var diagnostics = new DataAccessDiagnosticsNodeManager(server, configuration);
            diagnostics.SetDaNodeManager(NodeManager);
            return diagnostics;
        }

        protected override SessionManager CreateSessionManager(IServerInternal server, ApplicationConfiguration configuration)
        {
            var sessionManager = new DataHubSessionManager(server, configuration);
            sessionManager.SetNotValidateTimeBetweenSystem(m_notValidateTimeBetweenSystem);
            sessionManager.ImpersonateUser += SessionManager_ImpersonateUser;
            sessionManager.SessionClosed += SessionManager_SessionClosed;
            return sessionManager;
        }

        /// <summary>
        /// History reads of processed values are served by the historian's aggregates.
        /// </summary>
        protected override void OnServerStarted(IServerInternal server)
        {
            ServerInstance = server;
            StopRequested = false;
            foreach (FieldInfo field in typeof(ObjectIds).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.Name.StartsWith("AggregateFunction_")))
            {
                var aggregateId = field.GetValue(null) as NodeId;
                string name = HistorianAggregators.GetNameForStandardAggregate(aggregateId);
                if (name != null)
                {
                    server.AggregateManager.RegisterFactory(aggregateId, name, HistorianAggregators.DataHub_Placeholder_Factory);
                }
            }
        }

        protected override void OnServerStopping()
        {
            StopRequested = true;
            ServerStopping?.Invoke(this, EventArgs.Empty);
            ServerInstance = null;
        }

        /// <summary>
        /// Stops the server and tells each step.
        /// </summary>
        public void Stop(Action<string> updateStatus)
        {
            updateStatus?.Invoke("Stopping");
            Stop();
            updateStatus?.Invoke("Stopped");
        }
        #endregion

        #region Users and sessions
        /// <summary>
        /// A user name must be a hub user with its password; it then sees what its groups may
        /// browse. Anonymous users come in only where an enabled endpoint lets them, and see all.
        /// </summary>
        private void SessionManager_ImpersonateUser(Session session, ImpersonateEventArgs args)
        {
            var userName = args.NewIdentity as UserNameIdentityToken;
            if (userName != null)
            {
                if (m_thread.UserIdentifyValidator == null || !m_thread.UserIdentifyValidator.Validate(userName))
                {
                    args.IdentityValidationError = new ServiceResult(StatusCodes.BadUserAccessDenied);
                    return;
                }
                m_thread.UserIdentifyValidator.ActiveSession(session.Id, userName, userName.UserName);
                lock (m_nodeAccesses)
                {
                    m_sessionUsers[session.Id] = userName.UserName;
                    m_nodeAccesses[session.Id] = MakeNodeAccess(session.Id, userName.UserName);
                }
                return;
            }

            if (args.NewIdentity is AnonymousIdentityToken &&
                !m_pluginConfig.OpcUaServer.Endpoints.Any(endpoint => endpoint.IsEnabled && (endpoint.UserTokenType & UserTokenTypes.Anonymous) != 0))
            {
                args.IdentityValidationError = new ServiceResult(StatusCodes.BadIdentityTokenRejected);
            }
        }

        private void SessionManager_SessionClosed(object sender, SessionClosedEventArgs e)
        {
            lock (m_nodeAccesses)
            {
                m_nodeAccesses.Remove(e.SessionId);
                m_sessionUsers.Remove(e.SessionId);
            }
            m_thread.UserIdentifyValidator?.CloseSession(e.SessionId);
        }

        /// <summary>
        /// What the user's groups may reach: all, or the nodes chosen for the groups (and what lies
        /// below them).
        /// </summary>
        NodeAccess MakeNodeAccess(NodeId sessionId, string userName)
        {
            var access = new NodeAccess { SessionId = sessionId };
            string[] groupNames = m_thread.UserIdentifyValidator.GetGroupNames(m_pluginConfig, userName) ?? new string[0];
            foreach (OpcUaUserGroup group in m_pluginConfig.OpcUaServer.UserGroups.Where(g => groupNames.Contains(g.GroupName)))
            {
                access.GroupName = group.GroupName;
                access.AllBrowse |= group.AllBrowse;
                access.AccessLevel |= (NodeAccessLevels)group.AccessLevels;
                foreach (OpcUaServerBrowseNode node in group.CustomBrowseNodes)
                {
                    access.DomainNames.Add(NodeId.Parse(node.NodeId).Identifier.ToString());
                }
            }
            return access;
        }

        /// <summary>
        /// The users' groups or their nodes changed: each session's reach is worked out again.
        /// </summary>
        public void UpdateNodeAccesses()
        {
            lock (m_nodeAccesses)
            {
                foreach (KeyValuePair<NodeId, string> user in m_sessionUsers.ToList())
                {
                    m_nodeAccesses[user.Key] = MakeNodeAccess(user.Key, user.Value);
                }
            }
        }

        public void UpdatePluginConfig(OpcUaConfiguration pluginConfig)
        {
            m_pluginConfig = pluginConfig;
            UpdateNodeAccesses();
        }

        public void CloseSession(Session session)
        {
            ServerInstance?.SessionManager.CloseSession(session.Id);
        }

        public void UpdateServerCertificate(CertificateIdentifier appCertificate)
        {
            m_thread.OpcUaApplication.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate = appCertificate;
        }

        /// <summary>
        /// The discovery server the server is to be registered with, and whether it is.
        /// </summary>
        public void ChangeDiscoveryServerEndpoint(string discoveryServerUrl, bool registerToLds)
        {
            DiscoveryServerUrl = discoveryServerUrl;
            RegisterToLds = registerToLds;
        }
        #endregion

        #region Points
        /// <summary>
        /// A domain of the hub becomes an object below Objects, with a node for each of its points.
        /// </summary>
        public void RegisterDomain(DataDomain domain)
        {
            if (NodeManager == null || StopRequested)
            {
                return;
            }
            m_thread.RunInThread(() =>
            {
                if (NodeManager.RegisterDataDomain(domain) != null)
                {
                    m_thread.DataModel.LoadDataModelFromDataHub(domain.Name);
                    foreach (DataPointNode point in m_thread.DataModel.Points.GetPoints().Where(p => p.DomainName == domain.Name && p.Handle == null).ToList())
                    {
                        NodeManager.AddPoint(point);
                    }
                }
            });
        }

        bool IsDomainRegistered(string domainName)
        {
            return NodeManager != null && NodeManager.DomainNodeStates.Any(state => state.BrowseName.Name == domainName);
        }

        public void OnPointCreate(DataPoint point)
        {
            var node = point as DataPointNode;
            if (node != null && !StopRequested && IsDomainRegistered(node.DomainName))
            {
                NodeManager.AddPoint(node);
            }
        }

        public void OnPointHierarchyChange(DataPointNode point, DataPointNode oldParent)
        {
            var newParent = point == null ? null : point.Parent as DataPointNode;
            if (newParent != null && !StopRequested && IsDomainRegistered(point.DomainName))
            {
                NodeManager.ReparentPoint(point, oldParent, newParent);
            }
        }

        public void OnPointMetadataChange(DataPointNode point, bool emitEvents)
        {
            if (point != null && point.Handle != null && NodeManager != null && !StopRequested)
            {
                NodeManager.AddMetadataNodes(point, emitEvents);
            }
        }

        /// <summary>
        /// Sends the hub commands that build a part of a domain's model.
        /// </summary>
        public void BuildDataHubModel(List<string> commands)
        {
            foreach (string command in commands)
            {
                m_thread.DataHubCommand(command);
            }
        }

        /// <summary>
        /// A point's value changed in the hub; a monitored point waits for the next signal, unless
        /// the change comes already processed, which its own listener passes on.
        /// </summary>
        public void OnRawPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
        {
            var node = point as DataPointNode;
            if (node == null || node.Handle == null || node.MonitorCount == 0 || flags.HasFlag(ChangeFlags.Processed))
            {
                return;
            }
            lock (m_changedPoints)
            {
                m_changedPoints.Add(node);
            }
        }

        /// <summary>
        /// The monitored nodes of the points changed since the last signal report their values.
        /// </summary>
        public void SignalPointsForProcessing()
        {
            DataPointNode[] points;
            lock (m_changedPoints)
            {
                points = m_changedPoints.ToArray();
                m_changedPoints.Clear();
            }
            foreach (DataPointNode point in points)
            {
                OnPointChange(new UaServerVqt(point), 0);
            }
        }

        /// <summary>
        /// The listener on a monitored point.
        /// </summary>
        public void Point_OnChanged(DataPointBase point, PointVQT previous, ChangeFlags flags)
        {
            var node = point as DataPointNode;
            if (node != null && flags.HasFlag(ChangeFlags.Processed))
            {
                OnPointChange(new UaServerVqt(node), (int)flags);
            }
        }

        /// <summary>
        /// The node of the named point (or metadata) takes the quality and time of the change and
        /// its monitored items read it.
        /// </summary>
        public void OnPointChange(UaServerVqt vqt, int flags)
        {
            DataAccessServerNodeManager manager = NodeManager;
            if (manager == null || StopRequested)
            {
                return;
            }
            var handle = manager.GetManagerHandle(new NodeId(vqt.Name, manager.NamespaceIndex)) as NodeHandle;
            var variable = handle == null ? null : handle.Node as BaseVariableState;
            if (variable == null)
            {
                return;
            }
            lock (manager.Lock)
            {
                variable.StatusCode = DAQualityToUAStatus(vqt.Quality);
                variable.Timestamp = double.IsNaN(vqt.Timestamp) || vqt.Timestamp == 0 ? DateTime.UtcNow : DateTimeHelper.FromOADateUtc(vqt.Timestamp);
                variable.ClearChangeMasks(manager.SystemContext, false);
            }
        }
        #endregion
    }
}
