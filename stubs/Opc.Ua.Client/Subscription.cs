// Stand-in for the subscriptions of the OPC UA .NET stack's client (not served): a subscription
// made on the server, its monitored items, and a timer that publishes every publishing interval
// and hands the server's data change notifications to the session's Notification listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Opc.Ua.Client
{
    public class MonitoredItemNotificationEventArgs : EventArgs
    {
        public MonitoredItemNotificationEventArgs(MonitoredItemNotification notificationValue) { NotificationValue = notificationValue; }
        public MonitoredItemNotification NotificationValue { get; private set; }
    }

    public delegate void MonitoredItemNotificationEventHandler(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs e);

    /// <summary>
    /// A node attribute watched by a subscription.
    /// </summary>
    public class MonitoredItem
    {
        static long s_lastClientHandle;

        public MonitoredItem()
        {
            ClientHandle = (uint)Interlocked.Increment(ref s_lastClientHandle);
            AttributeId = Attributes.Value;
            MonitoringMode = MonitoringMode.Reporting;
            SamplingInterval = -1;
            QueueSize = 1;
            DiscardOldest = true;
        }

        public event MonitoredItemNotificationEventHandler Notification;

        public uint ClientHandle { get; private set; }
        public NodeId StartNodeId { get; set; }
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
        public string DisplayName { get; set; }
        public MonitoringMode MonitoringMode { get; set; }
        public int SamplingInterval { get; set; }
        public uint QueueSize { get; set; }
        public bool DiscardOldest { get; set; }
        public object Handle { get; set; }
        public Subscription Subscription { get; internal set; }
        public uint ServerId { get; internal set; }
        public bool Created => ServerId != 0;
        public ServiceResult Error { get; internal set; }
        public DataValue LastValue { get; private set; }

        internal void OnNotification(MonitoredItemNotification notification)
        {
            LastValue = notification.Value;
            Notification?.Invoke(this, new MonitoredItemNotificationEventArgs(notification));
        }
    }

    /// <summary>
    /// A subscription of a session.
    /// </summary>
    public class Subscription : IDisposable
    {
        readonly List<MonitoredItem> m_items = new List<MonitoredItem>();
        Timer m_publishTimer;
        int m_publishing;

        public Subscription()
        {
            PublishingInterval = 1000;
            KeepAliveCount = 10;
            LifetimeCount = 1000;
        }

        public string DisplayName { get; set; }
        public int PublishingInterval { get; set; }
        public uint KeepAliveCount { get; set; }
        public uint LifetimeCount { get; set; }
        public byte Priority { get; set; }
        public bool PublishingEnabled { get; set; }
        public uint Id { get; private set; }
        public double CurrentPublishingInterval { get; private set; }
        public bool Created => Id != 0;
        public Session Session { get; internal set; }

        public IEnumerable<MonitoredItem> MonitoredItems { get { lock (m_items) return new List<MonitoredItem>(m_items); } }
        public uint MonitoredItemCount { get { lock (m_items) return (uint)m_items.Count; } }

        IInProcessServer Server
        {
            get
            {
                if (Session == null) throw new ServiceResultException(StatusCodes.BadSessionClosed, "The subscription has no session.");
                return Session.ServerOfSession;
            }
        }

        /// <summary>
        /// Creates the subscription on the server, with the items added so far, and starts
        /// publishing.
        /// </summary>
        public void Create()
        {
            double revised;
            Id = Server.CreateSubscription(Session.AuthenticationToken, PublishingInterval, PublishingEnabled, out revised);
            CurrentPublishingInterval = revised;
            CreateItems();
            m_publishTimer = new Timer(Publish, null, (int)CurrentPublishingInterval, (int)CurrentPublishingInterval);
        }

        public void AddItem(MonitoredItem monitoredItem)
        {
            lock (m_items)
            {
                if (m_items.Contains(monitoredItem)) return;
                m_items.Add(monitoredItem);
            }
            monitoredItem.Subscription = this;
        }

        public void AddItems(IEnumerable<MonitoredItem> monitoredItems)
        {
            foreach (MonitoredItem item in monitoredItems) AddItem(item);
        }

        public void RemoveItem(MonitoredItem monitoredItem)
        {
            lock (m_items) m_items.Remove(monitoredItem);
            if (monitoredItem.Created && Created) Server.DeleteMonitoredItems(Session.AuthenticationToken, Id, new List<uint> { monitoredItem.ServerId });
            monitoredItem.Subscription = null;
        }

        /// <summary>
        /// Creates on the server the items that are not there yet.
        /// </summary>
        public IList<MonitoredItem> CreateItems()
        {
            var created = new List<MonitoredItem>();
            foreach (MonitoredItem item in MonitoredItems.Where(i => !i.Created))
            {
                var request = new MonitoredItemCreateRequest
                {
                    ItemToMonitor = new ReadValueId { NodeId = item.StartNodeId, AttributeId = item.AttributeId, IndexRange = item.IndexRange },
                    MonitoringMode = item.MonitoringMode,
                    RequestedParameters = new MonitoringParameters
                    {
                        ClientHandle = item.ClientHandle,
                        SamplingInterval = item.SamplingInterval,
                        QueueSize = item.QueueSize,
                        DiscardOldest = item.DiscardOldest
                    }
                };
                uint serverId;
                StatusCode result = Server.CreateMonitoredItem(Session.AuthenticationToken, Id, TimestampsToReturn.Both, request, out serverId);
                item.Error = new ServiceResult(result);
                if (StatusCode.IsBad(result)) continue;
                item.ServerId = serverId;
                created.Add(item);
            }
            return created;
        }

        public void ApplyChanges() => CreateItems();

        public void SetPublishingMode(bool enabled)
        {
            Server.SetPublishingMode(Session.AuthenticationToken, Id, enabled);
            PublishingEnabled = enabled;
        }

        /// <summary>
        /// Sets the mode of the items; the server takes it when it creates them.
        /// </summary>
        public List<ServiceResult> SetMonitoringMode(MonitoringMode monitoringMode, IList<MonitoredItem> monitoredItems)
        {
            var results = new List<ServiceResult>();
            foreach (MonitoredItem item in monitoredItems)
            {
                item.MonitoringMode = monitoringMode;
                results.Add(item.Created ? new ServiceResult(StatusCodes.BadNotSupported) : ServiceResult.Good);
            }
            return results;
        }

        /// <summary>
        /// Asks the server for what its items have queued and hands it on.
        /// </summary>
        void Publish(object state)
        {
            if (Interlocked.Exchange(ref m_publishing, 1) != 0) return;
            try
            {
                if (Session == null || Session.Disposed) return;
                NotificationMessage message = Server.Publish(Session.AuthenticationToken, Id);
                if (message == null) return;
                foreach (ExtensionObject data in message.NotificationData)
                {
                    var change = data.Body as DataChangeNotification;
                    if (change == null) continue;
                    foreach (MonitoredItemNotification notification in change.MonitoredItems)
                    {
                        MonitoredItem item;
                        lock (m_items) item = m_items.FirstOrDefault(i => i.ClientHandle == notification.ClientHandle);
                        item?.OnNotification(notification);
                    }
                }
                Session.RaiseNotification(this, message);
            }
            catch (ServiceResultException e)
            {
                Utils.Trace(Utils.TraceMasks.Error, "Publish of subscription {0} failed: {1}", Id, e.Message);
            }
            finally
            {
                Interlocked.Exchange(ref m_publishing, 0);
            }
        }

        /// <summary>
        /// Stops publishing and deletes the subscription on the server (quietly when asked).
        /// </summary>
        public void Delete(bool silent)
        {
            Timer timer = Interlocked.Exchange(ref m_publishTimer, null);
            timer?.Dispose();
            if (!Created) return;
            try
            {
                if (Session != null && !Session.Disposed) Server.DeleteSubscription(Session.AuthenticationToken, Id);
            }
            catch (ServiceResultException)
            {
                if (!silent) throw;
            }
            Id = 0;
        }

        public void Dispose() => Delete(true);
    }
}
