// Stand-in for the client of the OPC UA .NET stack (not served): a session over a channel to a
// server of this process (see the core stand-in's InProcessServers), its read, write, browse,
// translate and history calls, the node cache, and subscriptions whose monitored items the
// server fills and whose notifications a publish timer delivers, as the OPC UA plugin's client
// threads and dialogs (057) use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Opc.Ua.Client
{
    public delegate void NotificationEventHandler(Session session, NotificationEventArgs e);

    public class NotificationEventArgs : EventArgs
    {
        public NotificationEventArgs(Subscription subscription, NotificationMessage notificationMessage)
        {
            Subscription = subscription;
            NotificationMessage = notificationMessage;
        }

        public Subscription Subscription { get; private set; }
        public NotificationMessage NotificationMessage { get; private set; }
    }

    /// <summary>
    /// The checks of a service response against its request.
    /// </summary>
    public static class ClientBase
    {
        public static void ValidateResponse(System.Collections.IList response, System.Collections.IList request)
        {
            if (response == null || response.Count != request.Count)
                throw new ServiceResultException(StatusCodes.BadUnexpectedError, "The server returned a list without the expected number of elements.");
        }

        public static void ValidateDiagnosticInfos(DiagnosticInfoCollection response, System.Collections.IList request)
        {
            if (response != null && response.Count > 0 && response.Count != request.Count)
                throw new ServiceResultException(StatusCodes.BadUnexpectedError, "The server forgot to fill in the DiagnosticInfos array correctly.");
        }
    }

    /// <summary>
    /// A session with a server.
    /// </summary>
    public class Session : IDisposable
    {
        readonly ApplicationConfiguration m_configuration;
        readonly List<Subscription> m_subscriptions = new List<Subscription>();
        ITransportChannel m_channel;
        NodeId m_authenticationToken;

        public Session(ITransportChannel channel, ApplicationConfiguration configuration, ConfiguredEndpoint endpoint, X509Certificate2 clientCertificate,
            EndpointDescriptionCollection availableEndpoints)
        {
            m_channel = channel;
            m_configuration = configuration;
            ConfiguredEndpoint = endpoint;
            SessionTimeout = configuration.ClientConfiguration == null ? 60000 : configuration.ClientConfiguration.DefaultSessionTimeout;
            NodeCache = new NodeCache(this);
            Factory = EncodeableFactory.GlobalFactory;
            ServerUris = new StringTable();
            NamespaceUris = new NamespaceTable();
        }

        public event NotificationEventHandler Notification;
        public event EventHandler SessionClosing;
        public event EventHandler SecureChannelClosed;

        public NodeId SessionId { get; private set; }
        public string SessionName { get; private set; }
        public double SessionTimeout { get; private set; }
        public ConfiguredEndpoint ConfiguredEndpoint { get; private set; }
        public EndpointDescription Endpoint => ConfiguredEndpoint.Description;
        public ITransportChannel TransportChannel => m_channel;
        public NamespaceTable NamespaceUris { get; private set; }
        public StringTable ServerUris { get; private set; }
        public EncodeableFactory Factory { get; private set; }
        public NodeCache NodeCache { get; private set; }
        public DiagnosticsMasks ReturnDiagnostics { get; set; }
        public bool AcceptInvalidServerCert { get; set; }
        public uint MaxRequestMessageSize => (uint)(ConfiguredEndpoint.Configuration == null ? 4 * 1024 * 1024 : ConfiguredEndpoint.Configuration.MaxMessageSize);
        public bool Disposed { get; private set; }
        public DateTime LastKeepAliveTime { get; private set; }
        public IEnumerable<Subscription> Subscriptions { get { lock (m_subscriptions) return new List<Subscription>(m_subscriptions); } }

        /// <summary>
        /// The state of the server; Unknown once the channel is gone.
        /// </summary>
        public ServerState ServerState
        {
            get
            {
                IInProcessServer server = m_channel == null ? null : m_channel.Server;
                return server == null ? ServerState.Unknown : server.CurrentState;
            }
        }

        /// <summary>
        /// True once the server no longer answers the session's keep-alive.
        /// </summary>
        public bool KeepAliveStopped => ServerState != ServerState.Running;

        IInProcessServer Server
        {
            get
            {
                IInProcessServer server = m_channel == null ? null : m_channel.Server;
                if (server == null || Disposed) throw new ServiceResultException(StatusCodes.BadSessionClosed, "The session is closed.");
                if (server.CurrentState != ServerState.Running)
                {
                    CloseChannel();
                    throw new ServiceResultException(StatusCodes.BadNotConnected, "The server is not running.");
                }
                return server;
            }
        }

        internal NodeId AuthenticationToken => m_authenticationToken;
        internal IInProcessServer ServerOfSession => Server;

        /// <summary>
        /// Creates and activates the session on the server and takes its namespace table.
        /// </summary>
        public void Open(string sessionName, uint sessionTimeout, IUserIdentity identity, IList<string> preferredLocales)
        {
            IInProcessServer server = Server;
            SessionName = sessionName;
            SessionTimeout = sessionTimeout;
            SessionId = server.CreateSession(sessionName, Endpoint.EndpointUrl, sessionTimeout, out m_authenticationToken);
            var userIdentity = identity as UserIdentity;
            server.ActivateSession(m_authenticationToken, userIdentity == null ? null : userIdentity.Token);
            NamespaceUris.Update(server.NamespaceUris.ToArray());
            UpdateLastKeepAliveTime();
        }

        public void UpdateLastKeepAliveTime() => LastKeepAliveTime = DateTime.UtcNow;

        ResponseHeader Response(StatusCode result) => new ResponseHeader { ServiceResult = result };

        public ResponseHeader Read(RequestHeader requestHeader, double maxAge, TimestampsToReturn timestampsToReturn, ReadValueIdCollection nodesToRead,
            out DataValueCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            results = Server.Read(m_authenticationToken, timestampsToReturn, nodesToRead);
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response(StatusCodes.Good);
        }

        public ResponseHeader Write(RequestHeader requestHeader, WriteValueCollection nodesToWrite, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            results = Server.Write(m_authenticationToken, nodesToWrite);
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response(StatusCodes.Good);
        }

        /// <summary>
        /// Writes on a worker thread and calls back when done, as an asynchronous write would;
        /// the channel's EndSendRequest gives the WriteResponse.
        /// </summary>
        public IAsyncResult BeginWrite(RequestHeader requestHeader, WriteValueCollection nodesToWrite, AsyncCallback callback, object asyncState)
        {
            var result = new ServiceAsyncResult(asyncState);
            ThreadPool.QueueUserWorkItem(delegate
            {
                try { result.Response = new WriteResponse { ResponseHeader = Response(StatusCodes.Good), Results = Server.Write(m_authenticationToken, nodesToWrite) }; }
                catch (Exception e) { result.Error = e; }
                result.Complete();
                callback?.Invoke(result);
            });
            return result;
        }

        public ResponseHeader Browse(RequestHeader requestHeader, ViewDescription view, uint requestedMaxReferencesPerNode, BrowseDescriptionCollection nodesToBrowse,
            out BrowseResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            results = Server.Browse(m_authenticationToken, nodesToBrowse, requestedMaxReferencesPerNode);
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response(StatusCodes.Good);
        }

        /// <summary>
        /// The browse of the stand-in returns all references at once, so there is never more.
        /// </summary>
        public ResponseHeader BrowseNext(RequestHeader requestHeader, bool releaseContinuationPoint, byte[] continuationPoint, out byte[] revisedContinuationPoint,
            out ReferenceDescriptionCollection references)
        {
            revisedContinuationPoint = null;
            references = new ReferenceDescriptionCollection();
            return Response(continuationPoint == null ? StatusCodes.Good : StatusCodes.BadContinuationPointInvalid);
        }

        public ResponseHeader BrowseNext(RequestHeader requestHeader, bool releaseContinuationPoints, ByteStringCollection continuationPoints,
            out BrowseResultCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            results = new BrowseResultCollection();
            foreach (byte[] point in continuationPoints)
                results.Add(new BrowseResult { StatusCode = StatusCodes.BadContinuationPointInvalid, References = new ReferenceDescriptionCollection() });
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response(StatusCodes.Good);
        }

        public ResponseHeader TranslateBrowsePathsToNodeIds(RequestHeader requestHeader, BrowsePathCollection browsePaths, out BrowsePathResultCollection results,
            out DiagnosticInfoCollection diagnosticInfos)
        {
            results = Server.TranslateBrowsePaths(m_authenticationToken, browsePaths);
            diagnosticInfos = new DiagnosticInfoCollection();
            return Response(StatusCodes.Good);
        }

        public IList<object> Call(NodeId objectId, NodeId methodId, params object[] args) => Server.Call(m_authenticationToken, objectId, methodId, args);

        /// <summary>
        /// The forward references of a node.
        /// </summary>
        public ReferenceDescriptionCollection FetchReferences(NodeId nodeId)
        {
            var nodesToBrowse = new BrowseDescriptionCollection { new BrowseDescription { NodeId = nodeId, BrowseDirection = BrowseDirection.Both, ReferenceTypeId = ReferenceTypeIds.References, IncludeSubtypes = true, ResultMask = (uint)BrowseResultMask.All } };
            BrowseResult result = Server.Browse(m_authenticationToken, nodesToBrowse, 0)[0];
            if (StatusCode.IsBad(result.StatusCode)) throw new ServiceResultException(result.StatusCode.Code);
            return result.References;
        }

        /// <summary>
        /// The encodings of a data type (its HasEncoding references).
        /// </summary>
        public ReferenceDescriptionCollection ReadAvailableEncodings(NodeId variableId)
        {
            var result = new ReferenceDescriptionCollection();
            foreach (ReferenceDescription reference in FetchReferences(variableId))
                if (reference.ReferenceTypeId == ReferenceTypeIds.HasEncoding && reference.IsForward) result.Add(reference);
            return result;
        }

        /// <summary>
        /// The data type description an encoding names (its HasDescription reference).
        /// </summary>
        public ReferenceDescription FindDataDescription(NodeId encodingId)
        {
            foreach (ReferenceDescription reference in FetchReferences(encodingId))
                if (reference.ReferenceTypeId == ReferenceTypeIds.HasDescription && reference.IsForward) return reference;
            throw new ServiceResultException(StatusCodes.BadNodeIdUnknown, "Data type description not found for " + encodingId);
        }

        /// <summary>
        /// The dictionary that holds a data type description (the description's parent).
        /// </summary>
        public DataDictionary FindDataDictionary(NodeId descriptionId)
        {
            foreach (ReferenceDescription reference in FetchReferences(descriptionId))
            {
                if (reference.IsForward || reference.ReferenceTypeId != ReferenceTypeIds.HasComponent) continue;
                var dictionary = new DataDictionary(this);
                dictionary.Load((NodeId)reference.NodeId);
                return dictionary;
            }
            throw new ServiceResultException(StatusCodes.BadNodeIdUnknown, "Data dictionary not found for " + descriptionId);
        }

        public void AddSubscription(Subscription subscription)
        {
            lock (m_subscriptions)
            {
                if (m_subscriptions.Contains(subscription)) return;
                m_subscriptions.Add(subscription);
            }
            subscription.Session = this;
        }

        public bool RemoveSubscription(Subscription subscription)
        {
            lock (m_subscriptions) if (!m_subscriptions.Remove(subscription)) return false;
            subscription.Delete(true);
            return true;
        }

        internal void RaiseNotification(Subscription subscription, NotificationMessage message)
        {
            UpdateLastKeepAliveTime();
            Notification?.Invoke(this, new NotificationEventArgs(subscription, message));
        }

        void CloseChannel()
        {
            ITransportChannel channel = Interlocked.Exchange(ref m_channel, null);
            if (channel == null) return;
            channel.Close();
            SecureChannelClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Deletes the subscriptions, closes the session on the server and the channel.
        /// </summary>
        public StatusCode Close(int timeout)
        {
            if (Disposed) return StatusCodes.Good;
            SessionClosing?.Invoke(this, EventArgs.Empty);
            foreach (Subscription subscription in Subscriptions) subscription.Delete(true);
            lock (m_subscriptions) m_subscriptions.Clear();
            StatusCode result = StatusCodes.Good;
            try
            {
                if (m_channel != null && m_channel.Server != null && m_authenticationToken != null) m_channel.Server.CloseSession(m_authenticationToken);
            }
            catch (ServiceResultException e)
            {
                result = e.StatusCode;
            }
            CloseChannel();
            Disposed = true;
            return result;
        }

        public StatusCode Close() => Close(0);

        public void Dispose() => Close();
    }

    /// <summary>
    /// A schema dictionary of a server: its node and the schema it holds.
    /// </summary>
    public class DataDictionary
    {
        readonly Session m_session;
        object m_schema;

        public DataDictionary(Session session) { m_session = session; }

        public NodeId DictionaryId { get; private set; }

        /// <summary>
        /// Reads the dictionary node's value and parses the schema it holds.
        /// </summary>
        public void Load(NodeId dictionaryId)
        {
            DictionaryId = dictionaryId;
            DataValueCollection values;
            DiagnosticInfoCollection infos;
            m_session.Read(null, 0, TimestampsToReturn.Neither, new ReadValueIdCollection { new ReadValueId { NodeId = dictionaryId, AttributeId = Attributes.Value } }, out values, out infos);
            var bytes = values[0].Value as byte[];
            if (bytes == null) return;
            using (var stream = new System.IO.MemoryStream(bytes))
            {
                var document = new System.Xml.XmlDocument();
                document.Load(stream);
                if (document.DocumentElement != null && document.DocumentElement.LocalName == "TypeDictionary")
                {
                    var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Opc.Ua.Schema.Binary.TypeDictionary));
                    using (var reader = new System.Xml.XmlNodeReader(document)) m_schema = serializer.Deserialize(reader);
                }
                else
                {
                    using (var reader = new System.Xml.XmlNodeReader(document)) m_schema = System.Xml.Schema.XmlSchema.Read(reader, null);
                }
            }
        }

        public object GetSchemaObject() => m_schema;
    }
}
