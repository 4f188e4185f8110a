using System;
using System.Collections.Generic;
using System.Net;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{

    /// <summary>
    /// Event arguments emitted when the HTTP read queue has changed.
    /// </summary>
    public class AsyncReadQueueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Number of queued requests.
        /// </summary>
        public int QueueCount;
        /// <summary>
        /// Number of requests being serviced.
        /// </summary>
        public int OutstandingCount;
        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncReadQueueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="nQueued">The n queued.</param>
        /// <param name="nOutstanding">The n outstanding.</param>
        public AsyncReadQueueChangedEventArgs(int nQueued, int nOutstanding)
        {
            QueueCount = nQueued;
            OutstandingCount = nOutstanding;
        }
    }

    /// <summary>
    /// Manages a queue of HTTP requests, and limits the number of simultaneously-outstanding requests.
    /// </summary>
    public class AsyncReadQueue
    {

        #region AsyncReadQueueChanged delegate, event, and class information

        /// <summary>
        /// Event emitted when the queue has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AsyncReadQueueChangedEventArgs"/> instance containing the event data.</param>
        public delegate void AsyncReadQueueChanged(object sender, AsyncReadQueueChangedEventArgs e);
        /// <summary>
        /// Occurs when the HTTP read queue has changed
        /// </summary>
        public event AsyncReadQueueChanged QueueChanged;

        #endregion


        #region Public static methods, properties, and data

        /// <summary>
        /// Maximum number of simultaneously-executing HTTP requests.
        /// </summary>
        [Option("Diagnostics")]
        public static int MaxOutstandingHTTPRequests
        {
            // Read on every pass of SendAllowedRequests, so a new value applies at the next send
            // attempt. Reads already running are left alone. At zero or below, no URL request is
            // ever started.
            get { return _MaxOutstandingHTTPRequests; }
            set { _MaxOutstandingHTTPRequests = value; }
        }

        /// <summary>
        /// Asynchronss the HTTP request.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="userdata">The userdata.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="waitforemptyqueue">if set to <c>true</c> [waitforemptyqueue].</param>
        /// <param name="ispost">if set to <c>true</c> [ispost].</param>
        public static void AsyncHttpRequest(Uri target, object userdata, AsyncReadRequestEventHandler callback, bool waitforemptyqueue, bool ispost)
        {
            // in this context we don't care what order the requests are returned...

            AsyncReadRequest request = new AsyncReadRequest(target, userdata, callback, waitforemptyqueue, ispost);
            // Goes to the single shared queue. If there is room under the cap, the read may start
            // before this call returns.
            AsyncReadRequestQueue.Add(request);
        }

        /// <summary>
        /// Asynchronous HTTP GET request.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="userdata">The userdata.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="waitforemptyqueue">if set to <c>true</c> [waitforemptyqueue].</param>
        public static void AsyncHttpRequest(Uri target, object userdata, AsyncReadRequestEventHandler callback, bool waitforemptyqueue)
        {
            AsyncHttpRequest(target, userdata, callback, waitforemptyqueue, false);
        }

        /// <summary>
        /// Asynchronous HTTP GET request.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="userdata">The userdata.</param>
        /// <param name="callback">The callback.</param>
        public static void AsyncHttpRequest(Uri target, object userdata, AsyncReadRequestEventHandler callback)
        {
            AsyncHttpRequest(target, userdata, callback, false);
        }

        /// <summary>
        /// Synchronizations the point.
        /// </summary>
        /// <param name="userdata">The userdata.</param>
        /// <param name="callback">The callback.</param>
        public static void SynchronizationPoint(object userdata, AsyncReadRequestEventHandler callback)
        {
            // A null target with the wait flag set runs the callback only when no reads are
            // outstanding and every item queued before it has been dequeued, because only the
            // queue head is ever considered.
            AsyncHttpRequest(null, userdata, callback, true);
        }

        #endregion
    
    
        #region Private methods

        /// <summary>
        /// Sends the request immediately, without queuing it.
        /// </summary>
        /// <param name="request">The request.</param>
        private void SendRequestImmediately(AsyncReadRequest request)
        {
            if (request.Target != null)
            {
                if (request.IsPost)
                {
                    throw new NotImplementedException("POST queuing not implemented");
                }
                request.Client.OpenReadCompleted += AsyncReadCompleted;
                request.Client.OpenReadAsync(request.Target, request);
            }
        }
        #endregion


        #region Private data & constructor

        private static int _MaxOutstandingHTTPRequests = 8;
        private Queue<AsyncReadRequest> QueuedRequests;
        private List<AsyncReadRequest> OutstandingRequests;
        /// <summary>
        /// One shared instance serves every static entry point, so the cap applies across the whole
        /// program.
        /// </summary>
        private static AsyncReadQueue AsyncReadRequestQueue = new AsyncReadQueue();

        private AsyncReadQueue()
        {
            QueuedRequests = new Queue<AsyncReadRequest>();
            OutstandingRequests = new List<AsyncReadRequest>();
        }

        #endregion


        #region Notification

        /// <summary>
        /// Fires after every single change, so listeners also see in-between states. In
        /// SendNextRequest, for example, the outstanding count rises before the queued count falls.
        /// </summary>
        private void EmitQueueChangedEvent()
        {
            if (QueueChanged != null)
                QueueChanged(this, new AsyncReadQueueChangedEventArgs(QueuedRequests.Count, OutstandingRequests.Count));
        }

        #endregion


        #region Queue Management

        private void RemoveOutstandingRequest(AsyncReadRequest request)
        {
            Trace.TraceInformation(String.Format("HTTP request done: {0}", (request.Target != null) ? request.Target.ToString() : "Synchronization point"), true);
            OutstandingRequests.Remove(request);
            EmitQueueChangedEvent();
        }

        private void AddOutstandingRequest(AsyncReadRequest request)
        {
            Trace.TraceInformation(String.Format("HTTP request in progress: {0}", (request.Target != null) ? request.Target.ToString() : "Synchronization point"), true);
            OutstandingRequests.Add(request);
            EmitQueueChangedEvent();
        }

        private void EnqueueQueuedRequest(AsyncReadRequest request)
        {
            Trace.TraceInformation(String.Format("Enqueue HTTP request: {0}", (request.Target != null) ? request.Target.ToString() : "Synchronization point"), true);
            QueuedRequests.Enqueue(request);
            EmitQueueChangedEvent();
        }

        private AsyncReadRequest DequeueQueuedRequest()
        {
            AsyncReadRequest result = QueuedRequests.Dequeue();
            Trace.TraceInformation(String.Format("Dequeue HTTP request: {0}", (result.Target != null) ? result.Target.ToString() : "Synchronization point"), true);
            EmitQueueChangedEvent();
            return result;
        }

        private void AsyncReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // UserState is the request object passed to OpenReadAsync; anything else is a read not
            // started through this queue.
            AsyncReadRequest request = e.UserState as AsyncReadRequest;
            if (request != null)
            {
                // Result is read only when there is no error, because WebClient's Result property
                // throws if the operation failed.
                System.IO.Stream result = (e.Error == null) ? e.Result : null;
                if (e.Error != null)
                {
                    Trace.TraceInformation(String.Format("Error during HTTP request: {0}: {1}", request.Target, e.Error.Message), true);
                }
                AsyncReadRequestEventArgs args = new AsyncReadRequestEventArgs(result, e.Error, e.Cancelled, request.UserData);
                // The caller's callback runs before the request leaves the outstanding list. A
                // synchronization point queued from inside the callback therefore still counts
                // this read as pending.
                request.Execute(sender, args);
                RemoveOutstandingRequest(request);
                // Each completion frees a slot, so pending requests are started here.
                SendAllowedRequests();
            }
            else
            {
                // handle reads that weren't started through the AsyncReadQueue.
                SendAllowedRequests();
            }
        }

        /// <summary>
        /// Sends any outstanding requests that are capable of being serviced.
        /// </summary>
        public void SendAllowedRequests()
        {
            bool didsomething;
            do
            {
                didsomething = false;
                // Loops until the queue is empty, the cap is reached, or the head cannot start. A
                // blocked head also holds back everything behind it.
                if (QueuedRequests.Count > 0 && OutstandingRequests.Count < MaxOutstandingHTTPRequests)
                    didsomething = SendNextRequest();
            } while (didsomething);
        }

        /// <summary>
        /// Sends the next queued request, if allowable
        /// </summary>
        /// <returns>true if a request was sent</returns>
        public bool SendNextRequest()
        {
            bool sent = false;
            if (QueuedRequests.Count > 0)
            {
                AsyncReadRequest next = QueuedRequests.Peek();
                // A waiting item at the head stops the queue until all outstanding reads finish,
                // even when slots are free.
                if (!next.WaitForOutstandingToComplete || OutstandingRequests.Count == 0)
                {
                    if (next.Target == null)
                    {
                        // A synchronization point never takes an outstanding slot. It is removed
                        // and its callback is run right here, synchronously.
                        DequeueQueuedRequest();
                        AsyncReadRequestEventArgs args = new AsyncReadRequestEventArgs(null, null, false, next.UserData);
                        next.Execute(this, args);
                        sent = true;
                    }
                    else
                    {
                        // The request is added to the outstanding list before it is dequeued, so
                        // the counts never show it in neither list.
                        AddOutstandingRequest(next);
                        DequeueQueuedRequest();
                        try
                        {
                            next.Client.OpenReadAsync(next.Target, next);
                            sent = true;
                        }
                        catch (Exception)
                        {
                            // If OpenReadAsync throws, the request goes back to the tail of the
                            // queue. Returning false ends the SendAllowedRequests loop, so it is
                            // not retried at once.
                            EnqueueQueuedRequest(next);
                            RemoveOutstandingRequest(next);
                            sent = false;
                        }
                    }
                }
            }
            return sent;
        }

        /// <summary>
        /// Adds an HTTP request to the queue
        /// </summary>
        /// <param name="request">The request.</param>
        public void Add(AsyncReadRequest request)
        {
            // The completion handler is attached for every request, including synchronization
            // points, whose client never issues a read.
            request.Client.OpenReadCompleted += AsyncReadCompleted;
            EnqueueQueuedRequest(request);
            SendAllowedRequests();
        }

        #endregion
    }

}
