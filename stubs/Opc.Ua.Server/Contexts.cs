// Stand-in for the request contexts, handles, sessions and subscriptions of the OPC UA .NET
// stack's server (not served): who asks (the session and its user), which node a handle names,
// and the monitored items that queue a node's values for a subscription until the client
// publishes, as the OPC UA plugin's server (057) uses them.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Opc.Ua.Server
{
    public enum RequestType
    {
        Unknown, CreateSession, ActivateSession, CloseSession, Read, Write, Browse, BrowseNext, TranslateBrowsePathsToNodeIds,
        HistoryRead, Call, CreateSubscription, DeleteSubscriptions, SetPublishingMode, Publish, CreateMonitoredItems, DeleteMonitoredItems
    }

    public enum SessionEventReason { Created, Activated, Impersonating, Closing }

    /// <summary>
    /// The session, user and request an operation belongs to.
    /// </summary>
    public class OperationContext
    {
        public OperationContext(Session session, RequestType requestType)
        {
            Session = session;
            RequestType = requestType;
            DiagnosticsMask = DiagnosticsMasks.None;
        }

        public Session Session { get; private set; }
        public RequestType RequestType { get; private set; }
        public DiagnosticsMasks DiagnosticsMask { get; private set; }
        public NodeId SessionId => Session == null ? null : Session.Id;
        public IUserIdentity UserIdentity => Session == null ? null : Session.EffectiveIdentity;
    }

    /// <summary>
    /// The system context of a server, with the operation it serves.
    /// </summary>
    public class ServerSystemContext : SystemContext
    {
        public ServerSystemContext(IServerInternal server)
        {
            Server = server;
            NamespaceUris = server.NamespaceUris;
            ServerUris = server.ServerUris;
            SystemHandle = server;
        }

        public IServerInternal Server { get; private set; }
        public OperationContext OperationContext { get; private set; }

        public ServerSystemContext Copy() => (ServerSystemContext)MemberwiseClone();

        public ServerSystemContext Copy(OperationContext context)
        {
            ServerSystemContext copy = Copy();
            copy.SetOperationContext(context);
            return copy;
        }

        /// <summary>
        /// Takes the operation (session and user) of another context into this one.
        /// </summary>
        public ServerSystemContext Copy(ServerSystemContext context)
        {
            if (context != null) SetOperationContext(context.OperationContext);
            return this;
        }

        void SetOperationContext(OperationContext context)
        {
            OperationContext = context;
            SessionId = context == null ? null : context.SessionId;
            UserIdentity = context == null ? null : context.UserIdentity;
        }
    }

    /// <summary>
    /// Names a node of a node manager and holds it once it is validated.
    /// </summary>
    public class NodeHandle
    {
        public NodeHandle() { }
        public NodeHandle(NodeId nodeId, NodeState node) { NodeId = nodeId; Node = node; Validated = node != null; }

        public NodeId NodeId { get; set; }
        public NodeState Node { get; set; }
        public bool Validated { get; set; }
        public int Index { get; set; }
        public string ComponentPath { get; set; }
        public NodeId RootId { get; set; }
        public object ParsedNodeId { get; set; }
        public MonitoredNode2 MonitoredNode { get; set; }
    }

    /// <summary>
    /// Where a browse stands: the node, the filter, and the position reached.
    /// </summary>
    public class ContinuationPoint
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public object Manager { get; set; }
        public ViewDescription View { get; set; }
        public object NodeToBrowse { get; set; }
        public uint MaxResultsToReturn { get; set; }
        public BrowseDirection BrowseDirection { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IncludeSubtypes { get; set; }
        public uint NodeClassMask { get; set; }
        public BrowseResultMask ResultMask { get; set; }
        public int Index { get; set; }
        public object Data { get; set; }
    }

    /// <summary>
    /// The secure channel the current request came in on.
    /// </summary>
    public class SecureChannelContext
    {
        [ThreadStatic] static SecureChannelContext t_current;

        public SecureChannelContext(string secureChannelId, EndpointDescription endpointDescription)
        {
            SecureChannelId = secureChannelId;
            EndpointDescription = endpointDescription;
        }

        public static SecureChannelContext Current
        {
            get { return t_current; }
            set { t_current = value; }
        }

        public string SecureChannelId { get; private set; }
        public EndpointDescription EndpointDescription { get; private set; }
    }

    public class SessionDiagnosticsDataType
    {
        public NodeId SessionId { get; set; }
        public string SessionName { get; set; }
        public string EndpointUrl { get; set; }
        public DateTime ClientConnectionTime { get; set; }
        public DateTime ClientLastContactTime { get; set; }
        public int TotalRequestCount { get; set; }
        public int UnauthorizedRequestCount { get; set; }
    }

    /// <summary>
    /// A client's session on the server: who it is, whether it is activated, and what it keeps
    /// between requests.
    /// </summary>
    public class Session
    {
        protected object m_lock = new object();
        protected bool m_activated;
        protected double m_maxRequestAge;
        readonly string m_secureChannelId;
        readonly Dictionary<Guid, object> m_historyContinuationPoints = new Dictionary<Guid, object>();
        readonly int m_maxHistoryContinuationPoints;

        public Session(OperationContext context, IServerInternal server, X509Certificate2 serverCertificate, NodeId authenticationToken,
            byte[] serverNonce, string sessionName, ApplicationDescription clientDescription, string endpointUrl, X509Certificate2 clientCertificate,
            double sessionTimeout, uint maxResponseMessageSize, double maxRequestAge, int maxBrowseContinuationPoints, int maxHistoryContinuationPoints)
        {
            Id = new NodeId(Guid.NewGuid(), 1);
            AuthenticationToken = authenticationToken;
            m_maxRequestAge = maxRequestAge;
            m_maxHistoryContinuationPoints = maxHistoryContinuationPoints;
            m_secureChannelId = SecureChannelContext.Current == null ? null : SecureChannelContext.Current.SecureChannelId;
            SessionDiagnostics = new SessionDiagnosticsDataType
            {
                SessionId = Id,
                SessionName = sessionName,
                EndpointUrl = endpointUrl,
                ClientConnectionTime = DateTime.UtcNow,
                ClientLastContactTime = DateTime.UtcNow
            };
            Identity = EffectiveIdentity = new UserIdentity();
            ClientDescription = clientDescription;
        }

        public NodeId Id { get; private set; }
        public NodeId AuthenticationToken { get; private set; }
        public SessionDiagnosticsDataType SessionDiagnostics { get; private set; }
        public ApplicationDescription ClientDescription { get; private set; }
        public IUserIdentity Identity { get; internal set; }
        public IUserIdentity EffectiveIdentity { get; internal set; }
        public UserIdentityToken IdentityToken { get; internal set; }
        public System.Net.IPEndPoint RemoteEndPoint { get; } = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0);
        public bool Activated { get { lock (m_lock) return m_activated; } }

        internal void Activate(UserIdentityToken token, IUserIdentity identity)
        {
            lock (m_lock)
            {
                IdentityToken = token;
                Identity = EffectiveIdentity = identity;
                m_activated = true;
            }
        }

        protected bool IsSecureChannelValid(string secureChannelId) => m_secureChannelId == null || m_secureChannelId == secureChannelId;

        protected void UpdateDiagnosticCounters(RequestType requestType, bool error, bool authorizationError)
        {
            SessionDiagnostics.TotalRequestCount++;
            if (authorizationError) SessionDiagnostics.UnauthorizedRequestCount++;
            SessionDiagnostics.ClientLastContactTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Refuses a request on another channel, before activation, or older than the request age.
        /// </summary>
        public virtual void ValidateRequest(RequestHeader requestHeader, RequestType requestType)
        {
            if (requestHeader == null) throw new ArgumentNullException(nameof(requestHeader));
            lock (m_lock)
            {
                SecureChannelContext context = SecureChannelContext.Current;
                if (context == null || !IsSecureChannelValid(context.SecureChannelId))
                {
                    UpdateDiagnosticCounters(requestType, true, true);
                    throw new ServiceResultException(StatusCodes.BadSecureChannelIdInvalid);
                }
                if (!m_activated && requestType != RequestType.ActivateSession)
                {
                    UpdateDiagnosticCounters(requestType, true, true);
                    throw new ServiceResultException(StatusCodes.BadSessionNotActivated);
                }
                if (requestHeader.Timestamp.AddMilliseconds(m_maxRequestAge) < DateTime.UtcNow)
                {
                    UpdateDiagnosticCounters(requestType, true, false);
                    throw new ServiceResultException(StatusCodes.BadInvalidTimestamp);
                }
                UpdateDiagnosticCounters(requestType, false, false);
            }
        }

        public void SaveHistoryContinuationPoint(Guid id, object continuationPoint)
        {
            lock (m_historyContinuationPoints)
            {
                if (m_historyContinuationPoints.Count >= Math.Max(1, m_maxHistoryContinuationPoints))
                    throw new ServiceResultException(StatusCodes.BadNoContinuationPoints);
                m_historyContinuationPoints[id] = continuationPoint;
            }
        }

        /// <summary>
        /// Takes back a saved history continuation point (it is removed); null when unknown.
        /// </summary>
        public object RestoreHistoryContinuationPoint(byte[] continuationPoint)
        {
            if (continuationPoint == null || continuationPoint.Length != 16) return null;
            var id = new Guid(continuationPoint);
            lock (m_historyContinuationPoints)
            {
                object value;
                if (!m_historyContinuationPoints.TryGetValue(id, out value)) return null;
                m_historyContinuationPoints.Remove(id);
                return value;
            }
        }

        public override string ToString() => SessionDiagnostics.SessionName;
    }

    public delegate void SessionEventHandler(Session session, SessionEventReason reason);

    public class ImpersonateEventArgs : EventArgs
    {
        public ImpersonateEventArgs(UserIdentityToken newIdentity) { NewIdentity = newIdentity; }
        public UserIdentityToken NewIdentity { get; private set; }
        public IUserIdentity Identity { get; set; }
        public ServiceResult IdentityValidationError { get; set; }
    }

    public delegate void ImpersonateEventHandler(Session session, ImpersonateEventArgs args);

    /// <summary>
    /// The sessions of a server: created, activated (after the user is validated) and closed.
    /// </summary>
    public class SessionManager : IDisposable
    {
        readonly Dictionary<NodeId, Session> m_sessions = new Dictionary<NodeId, Session>();
        readonly IServerInternal m_server;
        readonly ApplicationConfiguration m_configuration;

        public SessionManager(IServerInternal server, ApplicationConfiguration configuration)
        {
            m_server = server;
            m_configuration = configuration;
        }

        public event SessionEventHandler SessionCreated;
        public event SessionEventHandler SessionActivated;
        public event SessionEventHandler SessionClosing;
        public event ImpersonateEventHandler ImpersonateUser;

        protected virtual Session CreateSession(OperationContext context, IServerInternal server, X509Certificate2 serverCertificate, NodeId sessionCookie,
            byte[] serverNonce, string sessionName, ApplicationDescription clientDescription, string endpointUrl, X509Certificate2 clientCertificate,
            double sessionTimeout, uint maxResponseMessageSize, int maxRequestAge, int maxContinuationPoints)
        {
            return new Session(context, server, serverCertificate, sessionCookie, serverNonce, sessionName, clientDescription, endpointUrl, clientCertificate,
                sessionTimeout, maxResponseMessageSize, maxRequestAge, maxContinuationPoints, maxContinuationPoints);
        }

        /// <summary>
        /// Creates a session unless the server holds its maximum already.
        /// </summary>
        public Session CreateSession(string sessionName, string endpointUrl, double sessionTimeout, out NodeId authenticationToken)
        {
            ServerConfiguration configuration = m_configuration.ServerConfiguration;
            lock (m_sessions)
                if (m_sessions.Count >= configuration.MaxSessionCount) throw new ServiceResultException(StatusCodes.BadTooManySessions);
            authenticationToken = new NodeId(Guid.NewGuid(), 0);
            Session session = CreateSession(new OperationContext(null, RequestType.CreateSession), m_server, null, authenticationToken, null, sessionName, null,
                endpointUrl, null, sessionTimeout, 0, configuration.MaxRequestAge, configuration.MaxBrowseContinuationPoints);
            lock (m_sessions) m_sessions[authenticationToken] = session;
            SessionCreated?.Invoke(session, SessionEventReason.Created);
            return session;
        }

        /// <summary>
        /// Validates the user with the ImpersonateUser listeners (anonymous users pass unless one
        /// refuses) and activates the session.
        /// </summary>
        public void ActivateSession(NodeId authenticationToken, UserIdentityToken identityToken)
        {
            Session session = GetSession(authenticationToken);
            var args = new ImpersonateEventArgs(identityToken ?? new AnonymousIdentityToken()) { Identity = new UserIdentity(identityToken ?? new AnonymousIdentityToken()) };
            ImpersonateUser?.Invoke(session, args);
            if (ServiceResult.IsBad(args.IdentityValidationError)) throw new ServiceResultException(args.IdentityValidationError);
            session.Activate(args.NewIdentity, args.Identity);
            SessionActivated?.Invoke(session, SessionEventReason.Activated);
        }

        /// <summary>
        /// The session of an authentication token; throws BadSessionIdInvalid for an unknown one.
        /// </summary>
        public Session GetSession(NodeId authenticationToken)
        {
            Session session;
            lock (m_sessions)
                if (authenticationToken != null && m_sessions.TryGetValue(authenticationToken, out session)) return session;
            throw new ServiceResultException(StatusCodes.BadSessionIdInvalid);
        }

        public virtual void CloseSession(NodeId sessionId)
        {
            Session session = null;
            lock (m_sessions)
                foreach (var pair in m_sessions)
                    if (pair.Value.Id == sessionId || pair.Key == sessionId) { session = pair.Value; m_sessions.Remove(pair.Key); break; }
            if (session != null) SessionClosing?.Invoke(session, SessionEventReason.Closing);
        }

        public IList<Session> GetSessions()
        {
            lock (m_sessions) return new List<Session>(m_sessions.Values);
        }

        public void Dispose()
        {
            foreach (Session session in GetSessions()) CloseSession(session.Id);
        }
    }

    public interface IMonitoredItem
    {
        uint Id { get; }
        object ManagerHandle { get; }
        INodeManager NodeManager { get; }
        uint SubscriptionId { get; }
        MonitoringMode MonitoringMode { get; }
    }

    public interface IEventMonitoredItem : IMonitoredItem
    {
        void QueueEvent(IFilterTarget instance);
    }

    /// <summary>
    /// A node's value or events watched for a subscription; the values and events wait in its
    /// queue until the next publish.
    /// </summary>
    public class MonitoredItem : IEventMonitoredItem
    {
        readonly Queue<DataValue> m_values = new Queue<DataValue>();
        readonly Queue<IFilterTarget> m_events = new Queue<IFilterTarget>();
        DataValue m_lastValue;

        public MonitoredItem(INodeManager nodeManager, object managerHandle, uint subscriptionId, uint id, ReadValueId itemToMonitor,
            TimestampsToReturn timestampsToReturn, MonitoringMode monitoringMode, uint clientHandle, double samplingInterval, uint queueSize, bool discardOldest)
        {
            NodeManager = nodeManager;
            ManagerHandle = managerHandle;
            SubscriptionId = subscriptionId;
            Id = id;
            NodeId = itemToMonitor.NodeId;
            AttributeId = itemToMonitor.AttributeId;
            IndexRange = itemToMonitor.ParsedIndexRange;
            DataEncoding = itemToMonitor.DataEncoding;
            TimestampsToReturn = timestampsToReturn;
            MonitoringMode = monitoringMode;
            ClientHandle = clientHandle;
            SamplingInterval = samplingInterval;
            QueueSize = Math.Max(1u, queueSize);
            DiscardOldest = discardOldest;
        }

        public uint Id { get; private set; }
        public object ManagerHandle { get; private set; }
        public INodeManager NodeManager { get; private set; }
        public uint SubscriptionId { get; private set; }
        public NodeId NodeId { get; private set; }
        public uint AttributeId { get; private set; }
        public NumericRange IndexRange { get; private set; }
        public QualifiedName DataEncoding { get; private set; }
        public TimestampsToReturn TimestampsToReturn { get; private set; }
        public MonitoringMode MonitoringMode { get; set; }
        public uint ClientHandle { get; private set; }
        public double SamplingInterval { get; private set; }
        public uint QueueSize { get; private set; }
        public bool DiscardOldest { get; private set; }
        public bool SemanticsChanged { get; private set; }

        public void SetSemanticsChanged() => SemanticsChanged = true;

        /// <summary>
        /// Queues a value when it differs from the last one (or when told to ignore the filter);
        /// a full queue drops its oldest or newest value.
        /// </summary>
        public void QueueValue(DataValue value, ServiceResult error, bool ignoreFilters)
        {
            var copy = new DataValue(value.WrappedValue, error == null ? value.StatusCode : error.StatusCode, value.SourceTimestamp, value.ServerTimestamp);
            lock (m_values)
            {
                if (!ignoreFilters && m_lastValue != null && Utils.IsEqual(m_lastValue.Value, copy.Value) && m_lastValue.StatusCode == copy.StatusCode) return;
                m_lastValue = copy;
                if (m_values.Count >= QueueSize)
                {
                    if (!DiscardOldest) return;
                    m_values.Dequeue();
                }
                m_values.Enqueue(copy);
            }
        }

        public void QueueEvent(IFilterTarget instance)
        {
            lock (m_events) m_events.Enqueue(instance);
        }

        /// <summary>
        /// The values queued since the last call.
        /// </summary>
        public IList<DataValue> TakeValues()
        {
            lock (m_values)
            {
                var values = new List<DataValue>(m_values);
                m_values.Clear();
                return values;
            }
        }
    }

    /// <summary>
    /// A node that has monitored items: it passes the node's changes to them.
    /// </summary>
    public class MonitoredNode2
    {
        public MonitoredNode2(CustomNodeManager2 nodeManager, NodeState node)
        {
            NodeManager = nodeManager;
            Node = node;
            DataChangeMonitoredItems = new List<MonitoredItem>();
            EventMonitoredItems = new List<IEventMonitoredItem>();
        }

        public CustomNodeManager2 NodeManager { get; private set; }
        public NodeState Node { get; private set; }
        public List<MonitoredItem> DataChangeMonitoredItems { get; private set; }
        public List<IEventMonitoredItem> EventMonitoredItems { get; private set; }
        public bool HasMonitoredItems => DataChangeMonitoredItems.Count > 0 || EventMonitoredItems.Count > 0;

        public void Add(MonitoredItem monitoredItem)
        {
            lock (DataChangeMonitoredItems)
            {
                if (DataChangeMonitoredItems.Count == 0) Node.OnStateChanged += OnNodeChanged;
                DataChangeMonitoredItems.Add(monitoredItem);
            }
        }

        public void Remove(MonitoredItem monitoredItem)
        {
            lock (DataChangeMonitoredItems)
            {
                DataChangeMonitoredItems.Remove(monitoredItem);
                if (DataChangeMonitoredItems.Count == 0) Node.OnStateChanged -= OnNodeChanged;
            }
        }

        /// <summary>
        /// Reads the changed node for each of its value items and queues the result.
        /// </summary>
        void OnNodeChanged(ISystemContext context, NodeState node, NodeStateChangeMasks changes)
        {
            if ((changes & NodeStateChangeMasks.Value) == 0) return;
            List<MonitoredItem> items;
            lock (DataChangeMonitoredItems) items = new List<MonitoredItem>(DataChangeMonitoredItems);
            foreach (MonitoredItem item in items)
            {
                var value = new DataValue { ServerTimestamp = DateTime.UtcNow };
                ServiceResult error = node.ReadAttribute(context, item.AttributeId, item.IndexRange, item.DataEncoding, value);
                item.QueueValue(value, error, false);
            }
        }
    }

    /// <summary>
    /// A client's subscription: its monitored items and the notifications they have waiting.
    /// </summary>
    public class Subscription
    {
        readonly Dictionary<uint, MonitoredItem> m_items = new Dictionary<uint, MonitoredItem>();
        int m_sequenceNumber;

        public Subscription(Session session, uint id, double publishingInterval, bool publishingEnabled)
        {
            Session = session;
            Id = id;
            PublishingInterval = publishingInterval;
            PublishingEnabled = publishingEnabled;
        }

        public uint Id { get; private set; }
        public Session Session { get; private set; }
        public NodeId SessionId => Session == null ? null : Session.Id;
        public double PublishingInterval { get; private set; }
        public bool PublishingEnabled { get; set; }
        public int MonitoredItemCount { get { lock (m_items) return m_items.Count; } }

        internal void AddItem(MonitoredItem item)
        {
            lock (m_items) m_items[item.Id] = item;
        }

        internal MonitoredItem RemoveItem(uint id)
        {
            lock (m_items)
            {
                MonitoredItem item;
                if (m_items.TryGetValue(id, out item)) m_items.Remove(id);
                return item;
            }
        }

        internal List<MonitoredItem> Items
        {
            get { lock (m_items) return new List<MonitoredItem>(m_items.Values); }
        }

        public void GetMonitoredItems(out uint[] serverHandles, out uint[] clientHandles)
        {
            lock (m_items)
            {
                serverHandles = new uint[m_items.Count];
                clientHandles = new uint[m_items.Count];
                int ii = 0;
                foreach (var item in m_items.Values)
                {
                    serverHandles[ii] = item.Id;
                    clientHandles[ii] = item.ClientHandle;
                    ii++;
                }
            }
        }

        /// <summary>
        /// The values its reporting items have queued, as one data change message; null when
        /// there is nothing to send.
        /// </summary>
        internal NotificationMessage Publish()
        {
            if (!PublishingEnabled) return null;
            var change = new DataChangeNotification();
            foreach (MonitoredItem item in Items)
            {
                if (item.MonitoringMode != MonitoringMode.Reporting) continue;
                foreach (DataValue value in item.TakeValues())
                    change.MonitoredItems.Add(new MonitoredItemNotification { ClientHandle = item.ClientHandle, Value = value });
            }
            if (change.MonitoredItems.Count == 0) return null;
            var message = new NotificationMessage { SequenceNumber = (uint)Interlocked.Increment(ref m_sequenceNumber), PublishTime = DateTime.UtcNow };
            message.NotificationData.Add(new ExtensionObject(change));
            return message;
        }
    }

    public delegate void SubscriptionEventHandler(Subscription subscription, bool deleted);

    /// <summary>
    /// The subscriptions of a server.
    /// </summary>
    public class SubscriptionManager
    {
        readonly Dictionary<uint, Subscription> m_subscriptions = new Dictionary<uint, Subscription>();
        long m_lastId;

        public event SubscriptionEventHandler SubscriptionCreated;
        public event SubscriptionEventHandler SubscriptionDeleted;

        internal Subscription Create(Session session, double publishingInterval, bool publishingEnabled, int maxCount)
        {
            Subscription subscription;
            lock (m_subscriptions)
            {
                if (m_subscriptions.Count >= maxCount) throw new ServiceResultException(StatusCodes.BadTooManySubscriptions);
                subscription = new Subscription(session, (uint)Interlocked.Increment(ref m_lastId), publishingInterval, publishingEnabled);
                m_subscriptions[subscription.Id] = subscription;
            }
            SubscriptionCreated?.Invoke(subscription, false);
            return subscription;
        }

        internal Subscription Find(Session session, uint id)
        {
            lock (m_subscriptions)
            {
                Subscription subscription;
                if (m_subscriptions.TryGetValue(id, out subscription) && subscription.Session == session) return subscription;
            }
            throw new ServiceResultException(StatusCodes.BadSubscriptionIdInvalid);
        }

        internal Subscription Delete(uint id)
        {
            Subscription subscription;
            lock (m_subscriptions)
            {
                if (!m_subscriptions.TryGetValue(id, out subscription)) return null;
                m_subscriptions.Remove(id);
            }
            SubscriptionDeleted?.Invoke(subscription, true);
            return subscription;
        }

        public IList<Subscription> GetSubscriptions()
        {
            lock (m_subscriptions) return new List<Subscription>(m_subscriptions.Values);
        }
    }
}
