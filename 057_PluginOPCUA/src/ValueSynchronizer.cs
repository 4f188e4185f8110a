/*
 * Batches value reads for client points. Enqueue turns a point into a ReadValueId that carries the
 * point as its Handle and adds it to a concurrent queue. A timer fires 100 ms after start and then
 * every 500 ms. On each tick the queue is drained in collections of at most m_maxRequestItemCount
 * items, and each collection goes to the readToPoints callback. An interlock skips a tick while
 * the previous one is still running. Disposing stops and releases the timer and drops the session,
 * and IsDisposed is simply whether the timer is gone.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Security.Cryptography.X509Certificates;

using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Client.Controls;

using Utils = Opc.Ua.Utils;
using Valrotia;

namespace Plugin_OPCUA
{
    /// <summary>
    /// A component to synchronize values with a server.
    /// </summary>
    internal class ValueSynchronizer : IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Initializes the componet.
        /// </summary>
        /// <param name="session">The session.</param>
        public ValueSynchronizer(Session session, Action<ReadValueIdCollection> readToPoints, uint maxRequestItemCount)
        {
            Initialize(session, readToPoints, maxRequestItemCount);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisposed
        {
            // Disposal is tracked by the timer reference alone, so any path that nulls
            // m_synchronizeTimer, including StopSynchronizeTimer, marks the instance as disposed.
            get { return m_synchronizeTimer == null; }
        }
        /// <summary>
        /// Initializes the component.
        /// </summary>
        /// <param name="session">The session.</param>
        public void Initialize(Session session, Action<ReadValueIdCollection> readToPoints, uint maxRequestItemCount)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session", "session is null.");
            }

            if (readToPoints == null)
            {
                throw new ArgumentNullException("readToPoints", "readToPoints is null.");
            }

            m_session = session;
            m_readToPoints = readToPoints;
            m_maxRequestItemCount = maxRequestItemCount;

            // A limit of 0 is raised to 1, so each queued read is then passed to the callback in
            // its own collection.
            if (m_maxRequestItemCount == 0)
            {
                m_maxRequestItemCount = 1;
            }
            StartSynchronizeTimer();
        }

        /// <summary cref="IDisposable.Dispose" />
        public void Dispose()
        {
            // Passes true only while the timer still exists, so a second Dispose call does
            // nothing.
            Dispose(IsDisposed == false);
        }

        /// <summary>
        /// Stops the timer and releases the session.
        /// </summary>
        public void Dispose(bool isDispose)
        {
            if (isDispose)
            {
                StopSynchronizeTimer();

                if (m_session != null)
                {
                    m_session = null;
                }
            }
        }
        #endregion

        #region Interface Implementation

        public void StartSynchronizeTimer()
        {
            // The callback runs on a thread-pool thread, first after 100 ms and then every 500 ms.
            // Overlapping ticks are filtered out in SynchronizeTimerCallback.
            m_synchronizeTimer = new Timer(SynchronizeTimerCallback, null, new TimeSpan(0, 0, 0, 0, 100), new TimeSpan(0, 0, 0, 0, 500));
        }

        public void StopSynchronizeTimer()
        {
            if (m_synchronizeTimer != null)
            {
                // Further ticks are stopped before the timer is disposed. A tick that is already
                // running can still finish; a later SynchronizeCurrentValue returns early because
                // IsDisposed is already true.
                m_synchronizeTimer.Change(Timeout.Infinite, Timeout.Infinite);
                m_synchronizeTimer.Dispose();
                m_synchronizeTimer = null;
            }
        }

        /// <summary>
        /// To join the queue of acquired values.
        /// </summary>
        /// <param name="point"></param>
        public void Enqueue(ClientPoint point)
        {
            try
            {
                // Points enqueued after disposal, and null points, are dropped silently.
                if (IsDisposed || point == null)
                    return;

                ReadValueId itemToRead = new ReadValueId();
                // An absolute ExpandedNodeId names its namespace by URI, so it is resolved to a
                // plain NodeId through the session's namespace table.
                if (point.ReferenceDescription.NodeId.IsAbsolute)
                {
                    itemToRead.NodeId = ExpandedNodeId.ToNodeId(point.ReferenceDescription.NodeId, m_session.NamespaceUris);
                }
                else
                {
                    itemToRead.NodeId = (NodeId)point.ReferenceDescription.NodeId;
                }
                itemToRead.AttributeId = Attributes.Value;
                // The point travels in Handle, so whatever handles the read results can find the
                // ClientPoint each result belongs to.
                itemToRead.Handle = point;
                m_readRequests.Enqueue(itemToRead);
            }
            catch (Exception ex)
            {
                // Failures, such as a point with no ReferenceDescription, are only traced; the
                // caller never sees an exception.
                Utils.Trace(Utils.TraceMasks.StackTrace, "UA Client: Enqueue failed: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Called when SytchronizeTimer runs out.
        /// </summary>
        /// <param name="state"></param>
        public void SynchronizeTimerCallback(object state)
        {
            // Exchange returns the previous value, so only the tick that changes 0 to 1 does the
            // work. A tick that arrives while another is still running is skipped, not queued.
            if (Interlocked.Exchange(ref m_synchronizeInterlock, 1) == 0)
            {
                try
                {
                    // Exceptions are swallowed so the timer keeps running. Items already dequeued
                    // into a batch whose callback threw are not put back.
                    SynchronizeCurrentValue();
                }
                catch
                {
                }
                finally
                {
                    Interlocked.Exchange(ref m_synchronizeInterlock, 0);
                }
            }
        }

        #endregion

        #region Helper Function

        /// <summary>
        /// Synchronizes actual value.
        /// </summary>
        private void SynchronizeCurrentValue()
        {
            // Check to see if the component is disposed.
            if (IsDisposed)
            {
                return;
            }
            // The queue length is read once before the loop, so items enqueued during the drain
            // wait for the next tick.
            ReadValueIdCollection nodesToRead = new ReadValueIdCollection();

            // Get the number of queues.
            int count = m_readRequests.Count;

            // Read the value of all nodes up to the maximum number of queues.
            for (int ii = 0; ii < count; ii++)
            {
                ReadValueId itemToRead = null;
                if (m_readRequests.TryDequeue(out itemToRead))
                {
                    if (itemToRead == null)
                        continue;

                    nodesToRead.Add(itemToRead);

                    // Periodic reading
                    if (nodesToRead.Count >= m_maxRequestItemCount)
                    {
                        // With a limit of 500 and 1200 queued items, the callback gets 500, then
                        // 500, then the remaining 200 after the loop.
                        m_readToPoints(nodesToRead);
                        // The same collection object is cleared and reused, so the callback must
                        // be done with its contents before it returns.
                        nodesToRead.Clear();
                    }
                }
            }

            // if there are any node to read, excute it.
            if (nodesToRead.Count > 0)
            {
                m_readToPoints(nodesToRead);
            }
        }
        #endregion
        #region Private Members
        private Session m_session = null;
        private ConcurrentQueue<ReadValueId> m_readRequests = new ConcurrentQueue<ReadValueId>();
        private Timer m_synchronizeTimer;
        private int m_synchronizeInterlock;
        private Action<ReadValueIdCollection> m_readToPoints;
        /// <summary>
        /// Only a starting value; Initialize always overwrites it.
        /// </summary>
        private uint m_maxRequestItemCount = 500;

        #endregion
    }

    /// <summary>
    /// Pairs a client point with the metadata flags it is monitored for.
    /// </summary>
    internal class ClientPointMonitorInfo
    {
        public ClientPoint Point;
        public MetadataFlags Metadata;

        public ClientPointMonitorInfo(ClientPoint point,MetadataFlags flags)
        {
            Point = point;
            Metadata = flags;
        }
    }
}
