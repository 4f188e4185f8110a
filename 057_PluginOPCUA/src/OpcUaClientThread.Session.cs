using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;
using Valrotia;

namespace Plugin_OPCUA
{
    /// <summary>
    /// The life of one client connection: its own model of the points it makes, the session to the
    /// server, the subscriptions or the polling reads that bring the values in, and the attach
    /// timer that connects again after the session was lost.
    /// </summary>
    public partial class OpcUaClientThread : OpcUaThread
    {
        public enum ConnectionState
        {
            NotConnected,
            Connecting,
            Browsing,
            Running,
            Terminating
        }

        /// <summary>
        /// The most nodes one browse of the whole address space takes.
        /// </summary>
        const int c_nodeLimit = 100000;

        /// <summary>
        /// The wait before connecting again after a failed or lost connection.
        /// </summary>
        const int c_reconnectDelayMs = 5000;

        /// <summary>
        /// The ids of the polling threads still wanted; a polling thread ends once its id is gone.
        /// </summary>
        static readonly HashSet<int> m_readThreadIds = new HashSet<int>();

        private readonly DataModel<ClientPoint> m_dataModel;
        private OpcUaClientConnection m_connectionConfig;
        private Session m_session;
        private Subscription m_subscription;
        private readonly List<Subscription> m_subscriptions = new List<Subscription>();
        private ConnectionState m_MyState = ConnectionState.NotConnected;
        private volatile bool m_connectCancelFlag;
        private bool m_SelfTerminating;
        private bool m_Attached;
        private uint m_maxRequestItemCount;
        private Timer m_attachTimer;
        private ValueSynchronizer m_valueSynchronizer;
        private Thread m_readThread;
        private Thread writePointsThread;
        private readonly Semaphore writeReadySemaphore = new Semaphore(0, int.MaxValue);
        private readonly List<WaitingPointArray> WaitingPoints = new List<WaitingPointArray>();
        private readonly Dictionary<ClientPoint, ClientPoint> m_pendingWrites = new Dictionary<ClientPoint, ClientPoint>();
        private readonly ConcurrentDictionary<string, ClientPointMonitorInfo> m_ClientHandleMap = new ConcurrentDictionary<string, ClientPointMonitorInfo>();
        private readonly Dictionary<NodeId, NodeParameters> m_nodeIdNodeParameterPair = new Dictionary<NodeId, NodeParameters>();
        private readonly Dictionary<string, Opc.Ua.Schema.Binary.TypeDescription> m_customTypes = new Dictionary<string, Opc.Ua.Schema.Binary.TypeDescription>();

        public OpcUaClientThread()
        {
            m_dataModel = new DataModel<ClientPoint>(this);
        }

        public OpcUaClientConnection ConnectionConfig => m_connectionConfig;

        public Session Session => m_session;

        internal ExtensionObjectUtils ExObjHelper { get; } = new ExtensionObjectUtils();

        /// <summary>
        /// The built-in types found for data type ids, by the id's text.
        /// </summary>
        internal Dictionary<string, BuiltInType> BuiltinTypeCache { get; } = new Dictionary<string, BuiltInType>();

        /// <summary>
        /// Values from the server that a later value of the same point replaced before they were
        /// written to the hub.
        /// </summary>
        public long IncomingPointValuesDropped { get; private set; }

        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            return m_dataModel.LookupOrCreatePoint(name, referencePoints);
        }

        public override DataPoint LookupExistingPoint(string name)
        {
            return m_dataModel.LookupPoint(name);
        }

        public override void Run()
        {
            base.Run();

            ThreadClassArgument arg = Argument as ThreadClassArgument;
            m_connectionConfig = arg.ConnectionConfig;
            SetTypeName("OPC UA Client");
            SetLabel(m_connectionConfig.ConnectionName);
            StartAttachTimer(0);
        }

        /// <summary>
        /// Connects, browses the selected nodes into points, starts their subscriptions (or the
        /// polling reads), reads their first values and registers the points, so that writes in the
        /// hub go to the server. A failure leaves the connection not connected with the reason as
        /// its status.
        /// </summary>
        private void Attach()
        {
            m_connectCancelFlag = false;
            m_MyState = ConnectionState.Connecting;
            OnUpdateStatus("Connecting");

            ApplicationInstance appInstance = MainThread.CreateClientApplicationInstance(m_connectionConfig, OpcUaApplication, PluginConfiguration.SecurityConfiguration);
            Session session;
            string message;
            if (!OpcUaUtils.Connect(m_connectionConfig, appInstance, out session, out message))
            {
                m_MyState = ConnectionState.NotConnected;
                Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Could not connect. Name='{0}', Endpoint='{1}': {2}"), m_connectionConfig.ConnectionName, m_connectionConfig.EndpointURI, message);
                OnUpdateStatus(message);
                return;
            }

            m_session = session;
            m_session.SessionClosing += ClientSession_SessionClosing;
            m_session.SecureChannelClosed += Session_SecureChannelClosed;
            m_maxRequestItemCount = m_connectionConfig.MaxRequestItemCount == 0 ? 1000 : m_connectionConfig.MaxRequestItemCount;

            m_MyState = ConnectionState.Browsing;
            OnUpdateStatus("Browsing");
            if (m_connectionConfig.ReadBehaviorType == OpcUaReadBehaviorType.Subscription && CreateSubscription(out m_subscription))
            {
                m_subscriptions.Add(m_subscription);
            }

            var addedNodes = new Dictionary<string, ClientNodeId>();
            if (!BrowseEntireAddressSpace(addedNodes) || m_connectCancelFlag)
            {
                Disconnect(ConnectionState.NotConnected);
                return;
            }
            if (m_connectionConfig.IsLoadMetadata)
            {
                AddMetaProperties(addedNodes);
            }

            foreach (Subscription subscription in m_subscriptions)
            {
                subscription.ApplyChanges();
                subscription.SetPublishingMode(true);
            }

            List<ClientPoint> variables = m_dataModel.Points.GetPoints().Where(IsVariablePoint).ToList();
            m_valueSynchronizer = new ValueSynchronizer(m_session, SynchronizeCurrentValue, m_maxRequestItemCount);

            m_MyState = ConnectionState.Running;
            // The first values reach the hub before the points are registered, so that the
            // registration hands back the server's values and not older ones.
            SyncReadToPoints(ReadValueIds(variables));
            WriteAllWaitingPoints();
            RegisterWritablePoints(variables.Where(point => (point.AccessLevels & AccessLevels.CurrentWrite) != 0).Cast<DataPoint>().ToList());

            if (m_connectionConfig.ReadBehaviorType != OpcUaReadBehaviorType.Subscription)
            {
                m_readThread = new Thread(() => ReadThreadProc(variables)) { IsBackground = true };
                lock (m_readThreadIds) m_readThreadIds.Add(m_readThread.ManagedThreadId);
                m_readThread.Start();
            }

            m_Attached = true;
            OnUpdateStatus("Running");
        }

        static bool IsVariablePoint(ClientPoint point)
        {
            return point.NodeId != null && point.ReferenceDescription != null && point.ReferenceDescription.NodeClass == NodeClass.Variable;
        }

        ReadValueIdCollection ReadValueIds(IEnumerable<ClientPoint> points)
        {
            return new ReadValueIdCollection(points.Select(point => new ReadValueId
            {
                NodeId = ExpandedNodeId.ToNodeId(point.NodeId, m_session.NamespaceUris),
                AttributeId = Attributes.Value,
                Handle = point
            }));
        }

        /// <summary>
        /// Reads the nodes and writes their values to their points.
        /// </summary>
        private void SyncReadToPoints(ReadValueIdCollection nodesToRead)
        {
            if (nodesToRead.Count == 0)
            {
                return;
            }
            DataValueCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            StatusCode status = OpcUaUtils.BatchRead(m_session, nodesToRead, (int)m_maxRequestItemCount, out results, out diagnosticInfos);
            if (StatusCode.IsBad(status) || results == null || results.Count != nodesToRead.Count)
            {
                Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Read failed. Name='{0}': {1}"), m_connectionConfig.ConnectionName, status);
                return;
            }
            WritePoints(nodesToRead, results);
        }

        /// <summary>
        /// The read behaviours poll the variables at the update rate until the thread lets them go.
        /// </summary>
        private void ReadThreadProc(List<ClientPoint> points)
        {
            int interval = Math.Max(100, m_connectionConfig.MaximumUpdateRate);
            while (true)
            {
                Thread.Sleep(interval);
                lock (m_readThreadIds)
                {
                    if (!m_readThreadIds.Contains(Thread.CurrentThread.ManagedThreadId))
                    {
                        return;
                    }
                }
                Session session = m_session;
                if (session == null || session.KeepAliveStopped)
                {
                    continue;
                }
                try
                {
                    SyncReadToPoints(ReadValueIds(points));
                }
                catch (Exception exception)
                {
                    Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Read failed. Name='{0}': {1}"), m_connectionConfig.ConnectionName, exception.Message);
                }
            }
        }

        /// <summary>
        /// Closes the session and its subscriptions; unless the thread ends, it connects again
        /// after a while.
        /// </summary>
        private void Disconnect(ConnectionState state)
        {
            m_MyState = state;
            m_Attached = false;
            if (m_readThread != null)
            {
                lock (m_readThreadIds) m_readThreadIds.Remove(m_readThread.ManagedThreadId);
                m_readThread = null;
            }
            DeleteSubscriptions();
            if (m_valueSynchronizer != null)
            {
                m_valueSynchronizer.Dispose();
                m_valueSynchronizer = null;
            }
            Session session = m_session;
            m_session = null;
            if (session != null)
            {
                session.SessionClosing -= ClientSession_SessionClosing;
                session.SecureChannelClosed -= Session_SecureChannelClosed;
                session.Notification -= Session_Notification;
                try
                {
                    session.Close(1000);
                }
                catch { }
            }
            OnUpdateStatus(state.ToString());
            if (!m_SelfTerminating && state == ConnectionState.NotConnected)
            {
                StartAttachTimer(c_reconnectDelayMs);
            }
        }

        private void DeleteSubscriptions()
        {
            foreach (Subscription subscription in m_subscriptions)
            {
                try
                {
                    if (m_session != null)
                    {
                        m_session.RemoveSubscription(subscription);
                    }
                }
                catch { }
            }
            m_subscriptions.Clear();
            m_subscription = null;
            m_ClientHandleMap.Clear();
        }

        private void StartAttachTimer(int dueMs)
        {
            StopAttachTimer();
            m_attachTimer = new Timer(AttachTimer_Tick, null, dueMs, Timeout.Infinite);
        }

        private void StopAttachTimer()
        {
            Timer timer = m_attachTimer;
            m_attachTimer = null;
            if (timer != null)
            {
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                timer.Dispose();
            }
        }

        private void AttachTimer_Tick(object state)
        {
            RunInThreadAsync(() =>
            {
                if (m_Attached || m_SelfTerminating)
                {
                    return;
                }
                try
                {
                    Attach();
                }
                catch (Exception exception)
                {
                    Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Could not connect. Name='{0}', Endpoint='{1}': {2}"), m_connectionConfig.ConnectionName, m_connectionConfig.EndpointURI, exception.Message);
                    OnUpdateStatus(exception.Message);
                }
                if (!m_Attached && !m_SelfTerminating && m_session == null)
                {
                    StartAttachTimer(c_reconnectDelayMs);
                }
            });
        }

        /// <summary>
        /// A connect or browse in progress gives up at its next check.
        /// </summary>
        public void SetConnectCancelFlag()
        {
            m_connectCancelFlag = true;
        }

        /// <summary>
        /// Takes changed settings: the connection starts again with them.
        /// </summary>
        public void ChangeConfig(OpcUaClientConnection connection)
        {
            if (m_session != null)
            {
                Disconnect(ConnectionState.NotConnected);
            }
            connection.MyThread = this;
            m_connectionConfig = connection;
            SetLabel(m_connectionConfig.ConnectionName);
            StartAttachTimer(0);
        }

        private void Session_SecureChannelClosed(object sender, EventArgs e)
        {
            RunInThreadAsync(() =>
            {
                if (m_session == sender)
                {
                    Utils.Trace(Utils.TraceMasks.Error, _("UA Client: The connection to the UA Server was lost. Name='{0}', Endpoint='{1}'"), m_connectionConfig.ConnectionName, m_connectionConfig.EndpointURI);
                    Disconnect(ConnectionState.NotConnected);
                }
            });
        }

        private void ClientSession_SessionClosing(object sender, EventArgs e)
        {
            Utils.Trace(Utils.TraceMasks.Information, _("UA Client: Session closing. Name='{0}', Endpoint='{1}'"), m_connectionConfig.ConnectionName, m_connectionConfig.EndpointURI);
        }

        private void OnUpdateStatusToNotConnected()
        {
            OnUpdateStatus(ConnectionState.NotConnected.ToString());
        }

        /// <summary>
        /// A point's metadata changed here: the hub takes it.
        /// </summary>
        private void MetaInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ClientPoint point = m_dataModel.Points.GetPoints().FirstOrDefault(p => p.MetaInfo == sender);
            if (point != null && m_MyState == ConnectionState.Running)
            {
                InnerWritePoint(new[] { new WaitingVqt(point) { Metadata = point.MetaInfo } }, PointWrite.Value);
            }
        }

        /// <summary>
        /// Calls a method of an object on the server with the arguments; gives its outputs.
        /// </summary>
        public IList<object> CallMethod(NodeId objectId, NodeId methodId, object[] args)
        {
            return m_session.Call(objectId, methodId, args);
        }
    }
}
