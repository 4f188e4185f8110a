// Stand-in for the standard server of the OPC UA .NET stack (not served). Started, it builds its
// node managers, sessions and subscriptions, enters its base addresses in the in-process endpoint
// table of the core stand-in and answers the clients of this process there: sessions, read,
// write, browse, translate, subscriptions with monitored items, and publish. The OPC UA plugin's
// server (057) derives from it and supplies its own node managers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua.Server
{
    /// <summary>
    /// What a running server offers its node managers.
    /// </summary>
    public interface IServerInternal
    {
        NamespaceTable NamespaceUris { get; }
        StringTable ServerUris { get; }
        ServerSystemContext DefaultSystemContext { get; }
        MasterNodeManager NodeManager { get; }
        CoreNodeManager CoreNodeManager { get; }
        DiagnosticsNodeManager DiagnosticsNodeManager { get; }
        SessionManager SessionManager { get; }
        SubscriptionManager SubscriptionManager { get; }
        AggregateManager AggregateManager { get; }
        object DiagnosticsLock { get; }
        bool IsRunning { get; }
        void ReportEvent(ISystemContext context, IFilterTarget e);
    }

    class ServerInternalData : IServerInternal
    {
        public ServerInternalData()
        {
            NamespaceUris = new NamespaceTable();
            ServerUris = new StringTable();
            DefaultSystemContext = new ServerSystemContext(this);
            CoreNodeManager = new CoreNodeManager(this);
            AggregateManager = new AggregateManager();
            SubscriptionManager = new SubscriptionManager();
        }

        public NamespaceTable NamespaceUris { get; private set; }
        public StringTable ServerUris { get; private set; }
        public ServerSystemContext DefaultSystemContext { get; private set; }
        public MasterNodeManager NodeManager { get; set; }
        public CoreNodeManager CoreNodeManager { get; private set; }
        public DiagnosticsNodeManager DiagnosticsNodeManager { get; set; }
        public SessionManager SessionManager { get; set; }
        public SubscriptionManager SubscriptionManager { get; private set; }
        public AggregateManager AggregateManager { get; private set; }
        public object DiagnosticsLock { get; } = new object();
        public bool IsRunning { get; set; }
        public List<IEventMonitoredItem> ServerEventItems { get; } = new List<IEventMonitoredItem>();

        public void ReportEvent(ISystemContext context, IFilterTarget e)
        {
            List<IEventMonitoredItem> items;
            lock (ServerEventItems) items = new List<IEventMonitoredItem>(ServerEventItems);
            foreach (IEventMonitoredItem item in items) item.QueueEvent(e);
        }
    }

    /// <summary>
    /// A server: its node managers, sessions and subscriptions, reachable at its base addresses.
    /// </summary>
    public class StandardServer : IInProcessServer, IDisposable
    {
        ServerInternalData m_serverInternal;
        ApplicationConfiguration m_configuration;

        public IServerInternal CurrentInstance
        {
            get
            {
                if (m_serverInternal == null) throw new ServiceResultException(StatusCodes.BadServerHalted);
                return m_serverInternal;
            }
        }

        public ApplicationConfiguration Configuration => m_configuration;
        public ServerState CurrentState => m_serverInternal != null && m_serverInternal.IsRunning ? ServerState.Running : ServerState.Shutdown;
        public ApplicationDescription ServerDescription { get; private set; }
        public NamespaceTable NamespaceUris => CurrentInstance.NamespaceUris;

        protected virtual MasterNodeManager CreateMasterNodeManager(IServerInternal server, ApplicationConfiguration configuration) =>
            new MasterNodeManager(server, configuration, null);

        protected virtual DiagnosticsNodeManager CreateDiagnosticsNodeManager(IServerInternal server, ApplicationConfiguration configuration) =>
            new DiagnosticsNodeManager(server, configuration);

        protected virtual SessionManager CreateSessionManager(IServerInternal server, ApplicationConfiguration configuration) =>
            new SessionManager(server, configuration);

        protected virtual void OnServerStarting(ApplicationConfiguration configuration) { }
        protected virtual void OnServerStarted(IServerInternal server) { }
        protected virtual void OnServerStopping() { }

        /// <summary>
        /// Builds the server from the configuration and opens its base addresses.
        /// </summary>
        public void Start(ApplicationConfiguration configuration)
        {
            if (m_serverInternal != null) throw new ServiceResultException(StatusCodes.BadInternalError, "The server is running already.");
            m_configuration = configuration;
            OnServerStarting(configuration);
            var server = new ServerInternalData();
            server.ServerUris.Append(configuration.ApplicationUri);
            m_serverInternal = server;
            server.NodeManager = CreateMasterNodeManager(server, configuration);
            server.DiagnosticsNodeManager = CreateDiagnosticsNodeManager(server, configuration);
            server.NodeManager.RegisterNodeManager(server.DiagnosticsNodeManager, new List<INodeManager>(), new Dictionary<int, List<INodeManager>>());
            server.SessionManager = CreateSessionManager(server, configuration);
            server.NodeManager.Startup();
            ServerDescription = new ApplicationDescription
            {
                ApplicationUri = configuration.ApplicationUri,
                ProductUri = configuration.ProductUri,
                ApplicationName = configuration.ApplicationName,
                ApplicationType = ApplicationType.Server,
                DiscoveryUrls = new StringCollection(configuration.ServerConfiguration.BaseAddresses)
            };
            server.IsRunning = true;
            foreach (string address in configuration.ServerConfiguration.BaseAddresses) InProcessServers.Register(address, this);
            OnServerStarted(server);
        }

        /// <summary>
        /// Closes the base addresses, the sessions and the node managers.
        /// </summary>
        public void Stop()
        {
            ServerInternalData server = m_serverInternal;
            if (server == null) return;
            OnServerStopping();
            InProcessServers.Unregister(this);
            server.IsRunning = false;
            server.SessionManager.Dispose();
            server.NodeManager.Shutdown();
            m_serverInternal = null;
        }

        public void Dispose() => Stop();

        #region Services
        public EndpointDescriptionCollection GetEndpoints(string endpointUrl)
        {
            var endpoints = new EndpointDescriptionCollection();
            foreach (string address in m_configuration.ServerConfiguration.BaseAddresses)
            {
                var endpoint = new EndpointDescription
                {
                    EndpointUrl = address,
                    Server = ServerDescription,
                    SecurityMode = MessageSecurityMode.None,
                    SecurityPolicyUri = SecurityPolicies.None,
                    SecurityLevel = 0
                };
                endpoint.UserIdentityTokens.Add(new UserTokenPolicy(UserTokenType.Anonymous));
                endpoint.UserIdentityTokens.Add(new UserTokenPolicy(UserTokenType.UserName));
                endpoints.Add(endpoint);
            }
            return endpoints;
        }

        public NodeId CreateSession(string sessionName, string endpointUrl, double sessionTimeout, out NodeId authenticationToken)
        {
            SecureChannelContext.Current = new SecureChannelContext(endpointUrl, null);
            return CurrentInstance.SessionManager.CreateSession(sessionName, endpointUrl, sessionTimeout, out authenticationToken).Id;
        }

        public void ActivateSession(NodeId authenticationToken, UserIdentityToken identity) =>
            CurrentInstance.SessionManager.ActivateSession(authenticationToken, identity);

        /// <summary>
        /// Closes the session with its subscriptions.
        /// </summary>
        public void CloseSession(NodeId authenticationToken)
        {
            IServerInternal server = CurrentInstance;
            Session session = server.SessionManager.GetSession(authenticationToken);
            foreach (Subscription subscription in server.SubscriptionManager.GetSubscriptions().Where(s => s.Session == session).ToList())
                DeleteSubscription(authenticationToken, subscription.Id);
            server.SessionManager.CloseSession(session.Id);
        }

        /// <summary>
        /// The session of the token, after it has accepted the request.
        /// </summary>
        Session Validate(NodeId authenticationToken, RequestType requestType)
        {
            Session session = CurrentInstance.SessionManager.GetSession(authenticationToken);
            if (SecureChannelContext.Current == null) SecureChannelContext.Current = new SecureChannelContext(session.SessionDiagnostics.EndpointUrl, null);
            session.ValidateRequest(new RequestHeader(), requestType);
            return session;
        }

        public DataValueCollection Read(NodeId authenticationToken, TimestampsToReturn timestamps, ReadValueIdCollection nodesToRead)
        {
            var context = new OperationContext(Validate(authenticationToken, RequestType.Read), RequestType.Read);
            var values = new DataValueCollection();
            var errors = new List<ServiceResult>();
            foreach (ReadValueId nodeToRead in nodesToRead)
            {
                nodeToRead.Processed = false;
                NumericRange range;
                ServiceResult parsed = NumericRange.Validate(nodeToRead.IndexRange, out range);
                nodeToRead.ParsedIndexRange = range;
                values.Add(null);
                errors.Add(ServiceResult.IsBad(parsed) ? parsed : new ServiceResult(StatusCodes.BadNodeIdUnknown));
            }
            CurrentInstance.NodeManager.Read(context, nodesToRead, values, errors);
            for (int ii = 0; ii < values.Count; ii++)
            {
                if (values[ii] == null) values[ii] = new DataValue(errors[ii].StatusCode);
                else if (ServiceResult.IsBad(errors[ii])) values[ii].StatusCode = errors[ii].StatusCode;
                if (timestamps == TimestampsToReturn.Server || timestamps == TimestampsToReturn.Neither) values[ii].SourceTimestamp = DateTime.MinValue;
                if (timestamps == TimestampsToReturn.Source || timestamps == TimestampsToReturn.Neither) values[ii].ServerTimestamp = DateTime.MinValue;
            }
            return values;
        }

        public StatusCodeCollection Write(NodeId authenticationToken, WriteValueCollection nodesToWrite)
        {
            var context = new OperationContext(Validate(authenticationToken, RequestType.Write), RequestType.Write);
            var errors = new List<ServiceResult>();
            foreach (WriteValue nodeToWrite in nodesToWrite)
            {
                nodeToWrite.Processed = false;
                NumericRange range;
                ServiceResult parsed = NumericRange.Validate(nodeToWrite.IndexRange, out range);
                nodeToWrite.ParsedIndexRange = range;
                errors.Add(ServiceResult.IsBad(parsed) ? parsed : new ServiceResult(StatusCodes.BadNodeIdUnknown));
            }
            CurrentInstance.NodeManager.Write(context, nodesToWrite, errors);
            var results = new StatusCodeCollection();
            foreach (ServiceResult error in errors) results.Add(error == null ? StatusCodes.Good : error.StatusCode);
            return results;
        }

        public BrowseResultCollection Browse(NodeId authenticationToken, BrowseDescriptionCollection nodesToBrowse, uint maxReferencesPerNode)
        {
            var context = new OperationContext(Validate(authenticationToken, RequestType.Browse), RequestType.Browse);
            var results = new BrowseResultCollection();
            foreach (BrowseDescription nodeToBrowse in nodesToBrowse) results.Add(CurrentInstance.NodeManager.Browse(context, nodeToBrowse));
            return results;
        }

        public BrowsePathResultCollection TranslateBrowsePaths(NodeId authenticationToken, BrowsePathCollection browsePaths)
        {
            var context = new OperationContext(Validate(authenticationToken, RequestType.TranslateBrowsePathsToNodeIds), RequestType.TranslateBrowsePathsToNodeIds);
            var results = new BrowsePathResultCollection();
            foreach (BrowsePath browsePath in browsePaths) results.Add(CurrentInstance.NodeManager.TranslateBrowsePath(context, browsePath));
            return results;
        }

        /// <summary>
        /// Calls a method node of the address space with the arguments; its outputs come back.
        /// </summary>
        public IList<object> Call(NodeId authenticationToken, NodeId objectId, NodeId methodId, IList<object> inputArguments)
        {
            Validate(authenticationToken, RequestType.Call);
            INodeManager manager;
            var handle = CurrentInstance.NodeManager.GetManagerHandle(methodId, out manager) as NodeHandle;
            var method = handle == null ? null : handle.Node as MethodState;
            if (method == null || method.OnCallMethod == null) throw new ServiceResultException(StatusCodes.BadMethodInvalid);
            var outputs = new List<object>();
            ServiceResult result = method.OnCallMethod(CurrentInstance.DefaultSystemContext, method, inputArguments, outputs);
            if (ServiceResult.IsBad(result)) throw new ServiceResultException(result);
            return outputs;
        }

        public uint CreateSubscription(NodeId authenticationToken, double publishingInterval, bool publishingEnabled, out double revisedPublishingInterval)
        {
            Session session = Validate(authenticationToken, RequestType.CreateSubscription);
            revisedPublishingInterval = Math.Max(publishingInterval, m_configuration.ServerConfiguration.MinPublishingInterval);
            Subscription subscription = CurrentInstance.SubscriptionManager.Create(session, revisedPublishingInterval, publishingEnabled, m_configuration.ServerConfiguration.MaxSubscriptionCount);
            return subscription.Id;
        }

        public void SetPublishingMode(NodeId authenticationToken, uint subscriptionId, bool publishingEnabled)
        {
            Session session = Validate(authenticationToken, RequestType.SetPublishingMode);
            CurrentInstance.SubscriptionManager.Find(session, subscriptionId).PublishingEnabled = publishingEnabled;
        }

        public void DeleteSubscription(NodeId authenticationToken, uint subscriptionId)
        {
            Session session = Validate(authenticationToken, RequestType.DeleteSubscriptions);
            Subscription subscription = CurrentInstance.SubscriptionManager.Find(session, subscriptionId);
            CurrentInstance.NodeManager.DeleteMonitoredItems(new OperationContext(session, RequestType.DeleteSubscriptions), subscription.Items.Cast<IMonitoredItem>().ToList());
            CurrentInstance.SubscriptionManager.Delete(subscriptionId);
        }

        public StatusCode CreateMonitoredItem(NodeId authenticationToken, uint subscriptionId, TimestampsToReturn timestamps, MonitoredItemCreateRequest request, out uint monitoredItemId)
        {
            Session session = Validate(authenticationToken, RequestType.CreateMonitoredItems);
            Subscription subscription = CurrentInstance.SubscriptionManager.Find(session, subscriptionId);
            monitoredItemId = 0;
            request.Processed = false;
            NumericRange range;
            ServiceResult parsed = NumericRange.Validate(request.ItemToMonitor.IndexRange, out range);
            if (ServiceResult.IsBad(parsed)) return parsed.StatusCode;
            request.ItemToMonitor.ParsedIndexRange = range;
            IMonitoredItem item;
            ServiceResult result = CurrentInstance.NodeManager.CreateMonitoredItem(new OperationContext(session, RequestType.CreateMonitoredItems), subscriptionId,
                subscription.PublishingInterval, timestamps, request, out item);
            var monitoredItem = item as MonitoredItem;
            if (ServiceResult.IsBad(result) || monitoredItem == null) return result.StatusCode;
            subscription.AddItem(monitoredItem);
            monitoredItemId = monitoredItem.Id;
            return StatusCodes.Good;
        }

        public void DeleteMonitoredItems(NodeId authenticationToken, uint subscriptionId, IList<uint> monitoredItemIds)
        {
            Session session = Validate(authenticationToken, RequestType.DeleteMonitoredItems);
            Subscription subscription = CurrentInstance.SubscriptionManager.Find(session, subscriptionId);
            var items = monitoredItemIds.Select(subscription.RemoveItem).Where(i => i != null).Cast<IMonitoredItem>().ToList();
            CurrentInstance.NodeManager.DeleteMonitoredItems(new OperationContext(session, RequestType.DeleteMonitoredItems), items);
        }

        public NotificationMessage Publish(NodeId authenticationToken, uint subscriptionId)
        {
            Session session = Validate(authenticationToken, RequestType.Publish);
            return CurrentInstance.SubscriptionManager.Find(session, subscriptionId).Publish();
        }
        #endregion
    }
}
