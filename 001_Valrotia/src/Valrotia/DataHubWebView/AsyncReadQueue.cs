using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Valrotia.DataHubWebView.Helpers;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Queue for asynchronous HTTP read requests
    /// </summary>
    public class AsyncReadQueue
    {

        #region Event Handler related
        public delegate void AsyncReadQueueChanged(object sender, AsyncReadQueueChangedEventArgs e);
        public event AsyncReadQueueChanged QueueChanged;
        #endregion

        #region Helper Methods

        [Option("Diagnostics")]
        public static int MaxOutstandingHTTPRequests
        {
            get { return _MaxOutstandingHTTPRequests; }
            set { _MaxOutstandingHTTPRequests = value; }
        }

        public bool IsEmpty
        {
            get
            {
                // Only waiting requests are counted; requests in flight do not make the queue
                // non-empty.
                return QueuedRequests.Count == 0;
            }
        }

        public static bool ReadRequestQueueIsEmpty
        {
            get
            {
                return AsyncReadRequestQueue.IsEmpty;
            }
        }

        #endregion

        #region Request Queue Management

        public AsyncReadQueue()
        {
            DataHubConnection.PrimaryConnectionChanged += DataHubConnection_PrimaryConnectionChanged;
            DataHubConnection.PrimaryHttpSessionReset += DataHubConnection_PrimaryHttpSessionReset;
        }

        /// <summary>
        /// Called whenever the DataHub connection is changed. Necessary to get an explicit reset of the
        /// HTTP session.
        /// </summary>
        void DataHubConnection_PrimaryConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            UseConnection(e.NewConnection);
        }
        /// <summary>
        /// Makes the connection the queue's (the designer's DataHubConnectionController): it adds the
        /// session and security headers to each request, and its success and failure reach the queue.
        /// Until either is known the queue may send, so that a first answer can tell it is connected.
        /// </summary>
        public static void SetConnection(IAsyncReadQueueConnection connection)
        {
            AsyncReadRequestQueue.UseConnection(connection);
            AsyncReadRequestQueue.m_BypassIsConnectedCheck = true;
        }
        void UseConnection(IAsyncReadQueueConnection connection)
        {
            // Handlers are detached from the old connection before the swap, so it can no longer
            // drive this queue.
            if (m_Connection != null)
            {
                m_Connection.ConnectionSucceeded -= new System.EventHandler<StatusEventArgs>(Connection_ConnectionSucceeded);
                m_Connection.ConnectionFailed -= new System.EventHandler<StatusEventArgs>(Connection_ConnectionFailed);
            }
            m_Connection = connection;
            if (m_Connection != null)
            {
                m_Connection.ConnectionSucceeded += new System.EventHandler<StatusEventArgs>(Connection_ConnectionSucceeded);
                m_Connection.ConnectionFailed += new System.EventHandler<StatusEventArgs>(Connection_ConnectionFailed);
            }
        }
        /// <summary>
        /// Called when session ID is reset
        /// </summary>
        void DataHubConnection_PrimaryHttpSessionReset(object sender, EventArgs e)
        {
            // A new session makes every queued or retried request stale, so all of them are
            // dropped.
            AsyncReadRequestQueue.ClearAllRequests();
        }
        /// <summary>
        /// Called whenever we transition between a connected and detached state.
        /// </summary>
        public static void SetIsConnected(bool state)
        {
            if (state == true)
            {
                // The bypass flag is cleared before the state is stored, so from here on only the
                // real connected flag decides.
                AsyncReadRequestQueue.m_BypassIsConnectedCheck = false;
                AsyncReadRequestQueue.IsConnected = state;
            }
            else
            {
                // Pending, outstanding and retry entries are dropped before the state flips, so
                // nothing left over from the broken session gets sent.
                AsyncReadRequestQueue.ClearAllRequests();
                AsyncReadRequestQueue.m_BypassIsConnectedCheck = true;
                AsyncReadRequestQueue.IsConnected = state;
            }
        }
        /// <summary>
        /// Set or clear the connected state (if true, allows IsConnected to be true)
        /// </summary>
        private bool IsConnected { get { return m_IsConnected || m_BypassIsConnectedCheck; } set { m_IsConnected = value; } }
        /// <summary>
        /// If connection succeeds, we clear the bypass flag and send the pending requests
        /// </summary>
        void Connection_ConnectionSucceeded(object sender, StatusEventArgs e)
        {
            AsyncReadRequestQueue.m_BypassIsConnectedCheck = false;
            AsyncReadRequestQueue.SendAllowedRequests();
        }
        /// <summary>
        /// If connection fails, nothing special happens.
        /// </summary>
        void Connection_ConnectionFailed(object sender, StatusEventArgs e)
        {
            
        }
        /// <summary>
        /// Inserts a synchronization point into the queue. Since all processing occurs in a single thread,
        /// callbacks that occur up to this point will have been processed.
        /// </summary>
        [Option("Diagnostics")]
        public static void SynchronizationPoint(object userdata = null, AsyncReadRequestEventHandler callback = null)
        {
            // The point waits until nothing is outstanding, so callbacks for all earlier requests
            // have already run when its own callback runs.
            AsyncHttpRequest(null, null, userdata, callback, true, true);
        }
        /// <summary>
        /// Create and enqueue an HTTP request
        /// </summary>
        [Option("Diagnostics")]
        public static AsyncReadRequest AsyncHttpRequest(System.Uri target, object userdata, AsyncReadRequestEventHandler callback)
        {
            return AsyncHttpRequest(target, null, userdata, callback, false, true);
        }
        [Option("Diagnostics")]
        public static AsyncReadRequest AsyncHttpRequest(System.Uri target, string arguments, object userdata, AsyncReadRequestEventHandler callback, bool waitUntilClear = false, bool expectStream = true)
        {
            AsyncReadRequest request = new AsyncReadRequest(target, arguments, userdata, callback, waitUntilClear, expectStream);
            AsyncReadRequestQueue.Add(request);
            return request;
        }
        /// <summary>
        /// Returns the status of the read queue
        /// </summary>
        public static string GetStatus()
        {
            // This is a one-line diagnostic summary. Its connected state is the bypass-aware
            // value.
            return String.Format("Read Queue: {0}, Queued: {1}, Outstanding: {2} (max={3}), Retry: {4}",
                AsyncReadRequestQueue.IsConnected ? "Connected" : "Disconnected",
                AsyncReadRequestQueue.QueuedRequests.Count, 
                AsyncReadRequestQueue.OutstandingRequests.Count,
                MaxOutstandingHTTPRequests,
                AsyncReadRequestQueue.RequestsToRetry.Count);
        }

        #endregion

        #region Internal Mechanisms

        /// <summary>
        /// Emits an event when the queue changes
        /// </summary>
        private void EmitQueueChangedEvent()
        {
            if (QueueChanged != null)
                QueueChanged(this, new AsyncReadQueueChangedEventArgs(QueuedRequests.Count, OutstandingRequests.Count));
        }

        /// <summary>
        /// Removes a completed request from the outstanding requests
        /// </summary>
        private void RemoveOutstandingRequest(AsyncReadRequest request)
        {
            Diagnostics.Trace.TraceInformation(String.Format("HTTP request done: {0}", request.Target != null ? request.Target.ToString() : "Synchronization point"), true);
            OutstandingRequests.Remove(request);
            EmitQueueChangedEvent();
        }

        /// <summary>
        /// Adds a request to the outstanding requests
        /// </summary>
        private void AddOutstandingRequest(AsyncReadRequest request)
        {
            Diagnostics.Trace.TraceInformation(String.Format("HTTP request in progress: {0}", request.Target != null ? request.Target.ToString() : "Synchronization point"), true);
            OutstandingRequests.Add(request);
            EmitQueueChangedEvent();
        }

        /// <summary>
        /// Enqueue a request
        /// </summary>
        private void EnqueueQueuedRequest(AsyncReadRequest request)
        {
            Diagnostics.Trace.TraceInformation(String.Format("Enqueue HTTP request: {0}", request.Target != null ? request.Target.ToString() : "Synchronization point"), true);
            QueuedRequests.Enqueue(request);
            EmitQueueChangedEvent();
        }

        /// <summary>
        /// Dequeue a request
        /// </summary>
        private AsyncReadRequest DequeueQueuedRequest()
        {
            AsyncReadRequest request = QueuedRequests.Dequeue();
            Diagnostics.Trace.TraceInformation(String.Format("Dequeue HTTP request: {0}", request.Target != null ? request.Target.ToString() : "Synchronization point"), true);
            EmitQueueChangedEvent();
            return request;
        }

        /// <summary>
        /// Inserts a request to the front of the queue (used in retry)
        /// </summary>
        private void EnqueuePriorityRequest(AsyncReadRequest request)
        {
            Diagnostics.Trace.TraceInformation(String.Format("Insert priority HTTP request: {0}", request.Target != null ? request.Target.ToString() : "Synchronization point"), true);
            lock (QueuedRequests)
            {
                while (true)
                {
                    // Queue<T> has no way to add at the front, so the queue is rebuilt. For
                    // example, [X,Y] plus R gives [R,X,Y].
                    AsyncReadRequest[] requests = QueuedRequests.ToArray();
                    QueuedRequests.Clear();
                    QueuedRequests.Enqueue(request);
                    foreach (AsyncReadRequest r in requests) {
                        QueuedRequests.Enqueue(r);
                    }
                    break;
                }
            }
            EmitQueueChangedEvent();
        }
        /// <summary>
        /// Adds a request to the queue, and then sends as many requests as are allowed
        /// </summary>
        internal void Add(AsyncReadRequest request)
        {
            EnqueueQueuedRequest(request);
            SendAllowedRequests();
        }
        /// <summary>
        /// Clears all pending requests in the queue and each list
        /// </summary>
        internal void ClearAllRequests()
        {
            while (true)
            {
                QueuedRequests.Clear();
                OutstandingRequests.Clear();
                RequestsToRetry.Clear();
                break;
            }
        }
        /// <summary>
        /// Starts new jobs until we have the maximum number of requests outstanding. Called after
        /// a batch of jobs is added (or we retry to keep session synchronized with errors), and after
        /// a job completes.
        /// </summary>
        internal void SendAllowedRequests()
        {
            // This pumps the queue until one of four things happens: the queue is disconnected,
            // the queue is empty, the outstanding limit is reached, or SendNextRequest reports
            // nothing sent. With the default limit of 8 and 8 requests outstanding, nothing is
            // sent until one completes.
            while (true)
            {
                if (!this.IsConnected) 
                    break;
                bool nextrequest = false;
                while (true)
                {
                    if (QueuedRequests.Count <= 0) break;
                    // A limit of zero or less stops every send, including synchronization points.
                    if (OutstandingRequests.Count >= MaxOutstandingHTTPRequests) break;
                    /// SendNextRequest returns false when no request could be sent
                    nextrequest = SendNextRequest();
                    break;
                }
                if (!nextrequest)
                    break;
            }
        }
        /// <summary>
        /// Steps through the queue, pulling off the top request
        /// </summary>
        internal bool SendNextRequest()
        {
            bool success = false;
            while (true)
            {
                if (!IsConnected) break;
                if (QueuedRequests.Count <= 0) break;
                AsyncReadRequest localrequest = QueuedRequests.Peek();
                // A head request that must wait for a clear pipe blocks the whole queue while
                // anything is outstanding, so later requests cannot overtake it.
                if (localrequest.WaitUntilClear)
                {
                    if (OutstandingRequests.Count > 0) break;
                }
                if (IsNextRequestSynchronizationPoint())
                {
                    // The retry synchronization point runs its callback without being dequeued. It
                    // stays at the head and holds back every later request until the connectivity
                    // callback dequeues it.
                    if (IsNextRequestSynchronizationPoint(RETRY_SYNCHPOINT_REASON))
                    {
                        AsyncReadRequestEventArgs args2 = new AsyncReadRequestEventArgs(null, null, false, localrequest.UserData);
                        localrequest.Execute(this, args2);
                    }
                    else {
                        AsyncReadRequestEventArgs newargs = new AsyncReadRequestEventArgs(null, null, false, localrequest.UserData);
                        this.DequeueQueuedRequest();
                        // Ordinary synchronization points leave the queue before their callback
                        // runs. When a root visual exists, the callback is posted to the
                        // dispatcher, so it runs after this send pass returns rather than inside
                        // it.
                        if (Valrotia.Helper.Extensions.RootVisual != null)
                            System.Windows.Threading.StaticDispatcher.BeginInvoke(new Action(delegate() { localrequest.Execute(this, newargs); }));
                        else localrequest.Execute(this, newargs);
                    }
                    success = true;
                    break;
                }
                /// Mark the request as outstanding before it is sent
                AddOutstandingRequest(localrequest);
                DequeueQueuedRequest();
                try
                {
                    SendRequestImmediately(localrequest);
                    success = true;
                }
                catch (Exception)
                {
                    // A request whose send throws goes back to the tail of the queue, not the
                    // head, so it loses its place. Returning false then ends the current send
                    // pass.
                    EnqueueQueuedRequest(localrequest);
                    RemoveOutstandingRequest(localrequest);
                    success = false;
                }
                break;
            }
            return success;
        }
        private void SendRequestImmediately(AsyncReadRequest request)
        {
            // Synchronization points have no target, so no HTTP call is made for them.
            if (request.Target == null)
                return;
            if (m_Connection != null)
            {
                m_Connection.AddSessionAndSecurityHeaders(request.Client);
            }
            if (request.ExpectStream)
            {
                System.Uri target = request.Target;
                if (!String.IsNullOrEmpty(request.Arguments))
                {
                    string arguments = request.Arguments;
                    // Arguments are appended as a query string. For example, "a=1" becomes "?a=1",
                    // while "?a=1" is left as it is.
                    if (arguments[0] != '?')
                        arguments = "?" + arguments;
                    if (request.Target.IsAbsoluteUri)
                        target = new System.Uri(request.Target.ToString() + arguments);
                    else
                        target = new System.Uri(DataHubConnection.CreateDynamicURL(request.Target.ToString() + arguments), UriKind.Relative);
                }
                OpenReadCompletedEventHandler handler = null;
                handler = delegate(object o, OpenReadCompletedEventArgs e)
                {
                    // The handler removes itself before forwarding the event. Without that, a
                    // reused client would raise the completion once for every send made with it.
                    request.Client.OpenReadCompleted -= handler;
                    AsyncCompleted(o, e);
                };
                request.Client.OpenReadCompleted += handler;
                // The request travels as the user state; AsyncCompleted uses it to find the
                // request again.
                request.Client.OpenReadAsync(target, request);
            }
            else
            {
                UploadStringCompletedEventHandler handler = null;
                handler = delegate(object o, UploadStringCompletedEventArgs e)
                {
                    request.Client.UploadStringCompleted -= handler;
                    AsyncCompleted(o, e);
                };
                request.Client.UploadStringCompleted += handler;
                // For uploads the arguments form the POST body and are not appended to the target.
                request.Client.UploadStringAsync(request.Target, "POST", request.Arguments, request);
            }

        }
        /// <summary>
        /// Called when a request has been completed.
        /// </summary>
        private void AsyncCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            AsyncReadRequest request = e.UserState as AsyncReadRequest;
            // A completion with no request attached only keeps the queue moving; nothing is
            // removed from the outstanding list.
            if (request == null)
            {
                SendAllowedRequests();
                return;
            }
            if (e.Error != null)
            {
                /// Note that header errors have to be handled special, since STILL the response
                /// headers are returned in the WebException, but we don't know it until we look at
                /// the exception.
                System.Net.WebException ex = e.Error as System.Net.WebException;
                if (ex != null)
                {
                    System.Net.HttpWebResponse response =
                        ex.Response as System.Net.HttpWebResponse;
                    if (response != null)
                    {
                        System.Net.HttpStatusCode status = response.StatusCode;
                        switch (status)
                        {
                            // These statuses mark the server or network as unreachable.
                            // SetIsConnected(false) clears every list, and the failing request's
                            // callback still runs afterwards.
                            case System.Net.HttpStatusCode.ProxyAuthenticationRequired:
                            case System.Net.HttpStatusCode.RequestTimeout:
                            case System.Net.HttpStatusCode.NotImplemented:
                            case System.Net.HttpStatusCode.BadGateway:
                            case System.Net.HttpStatusCode.ServiceUnavailable:
                            case System.Net.HttpStatusCode.GatewayTimeout:
                            case System.Net.HttpStatusCode.HttpVersionNotSupported:
                                /// Indicates a severe server/network problem
                                SetIsConnected(false);
                                break;
                        }
                    }
                }
                Exception ex2 = new Exception(String.Format("Unable to complete request. {0}", e.Error.Message), e.Error);
                AsyncReadRequestEventArgs newargs1 = new AsyncReadRequestEventArgs(null, ex2, e.Cancelled, request.UserData);
                request.Execute(sender, newargs1);
            }
            else
            {
                Stream stm = null;
                Exception otherException = null;
                /// Since we got a response from the server, we know we are connected
                SetIsConnected(true);
                try
                {
                    if (e is System.Net.OpenReadCompletedEventArgs) {
                        stm = ((System.Net.OpenReadCompletedEventArgs)e).Result;
                    }
                    else if (e is System.Net.UploadStringCompletedEventArgs) {
                        // Upload replies are decoded by ZipHelper and re-wrapped as a UTF-8
                        // stream, so callbacks always receive a stream whichever kind of call was
                        // made.
                        stm = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(ZipHelper.GetStringFromEncodedString(((System.Net.UploadStringCompletedEventArgs)e).Result)));
                    }
                }
                catch (Exception ex)
                {
                    otherException = new Exception(String.Format("Unable to complete request. {0}", ex.Message), ex);
                }
                AsyncReadRequestEventArgs newargs = new AsyncReadRequestEventArgs(stm, otherException, e.Cancelled, request.UserData);
                request.Execute(sender, newargs);
            }
            // Removal happens after the callback, so the callback still sees its own request
            // counted as outstanding.
            RemoveOutstandingRequest(request);
            SendAllowedRequests();
        }

        /// <summary>
        /// Parse over return codes to determine if we want to do something special
        /// </summary>
        private bool RetryRequestOnError(AsyncReadRequest request, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            /// Web errors are retried until the maximum number of attempts is reached
            bool retryrequest = false;
            System.Net.HttpStatusCode status = System.Net.HttpStatusCode.OK;

            // The count is raised before the limit test. With MAX_RETRY_ATTEMPTS at 3, a request
            // is retried after attempts 1 and 2 but not after attempt 3.
            request.AttemptCount++;
            if (e.Error != null)
            {
                string reason = e.Error.Message;
                // Security exceptions are reported as Unauthorized and are never retried; only
                // WebExceptions are retried.
                if (e.Error is System.Security.SecurityException)
                {
                    status = System.Net.HttpStatusCode.Unauthorized;
                    // An empty message falls back to the inner exception's message, or failing
                    // that to the status name.
                    if (String.IsNullOrEmpty(e.Error.Message))
                    {
                        if (e.Error.InnerException != null) reason = e.Error.InnerException.Message;
                        else reason = status.ToString();
                    }
                }
                else if (e.Error is System.Net.WebException)
                {
                    retryrequest = true;
                }
                Diagnostics.Trace.TraceInformation(String.Format("Error during HTTP request: {0}: {1} (attempt {2})", request.Target, reason, request.AttemptCount), true);
            }
            retryrequest &= request.AttemptCount < AsyncReadQueue.MAX_RETRY_ATTEMPTS;
            if (retryrequest)
            {
                AddRetryRequest(request);
                return true;
            }
            return false;
        }
        /// <summary>
        /// If a request had to be retried, then we add the request to the retry list unless it is a
        /// connectivity check, and insert a retry synchronization point at the front of the queue
        /// if the next request isn't already one.
        /// </summary>
        private void AddRetryRequest(AsyncReadRequest request)
        {
            while (true)
            {
                // Connectivity checks tagged with SERVER_CONNECTIVITY_NO_RETRY are not added to
                // the retry list, so a failed check cannot queue itself again.
                if (!(request.Target.OriginalString.EndsWith(SERVER_CONNECTIVITY_URI) && request.UserData.Equals(SERVER_CONNECTIVITY_NO_RETRY)))
                {
                    RequestsToRetry.Add(request);
                }
                // At most one retry synchronization point is kept at the head, however many
                // requests fail.
                if (IsNextRequestSynchronizationPoint(RETRY_SYNCHPOINT_REASON))
                {
                    break;
                }
                // The retry point waits until the pipe is clear, and its callback starts the
                // connectivity check.
                AsyncReadRequest r = new AsyncReadRequest(null, null, RETRY_SYNCHPOINT_REASON, CheckServerConnectivity, true, true);
                EnqueuePriorityRequest(r);
                SendAllowedRequests();
                break;
            }
        }
        /// <summary>
        /// Sends a connectivity check; on success, the failed requests are put back in the queue
        /// </summary>
        private void CheckServerConnectivity(object sender, AsyncReadRequestEventArgs e)
        {
            while (true)
            {
                AsyncReadRequestEventHandler callback = delegate(object o, AsyncReadRequestEventArgs e2)
                {
                    bool success = false;
                    // The check succeeds when there is no error and either no result stream or a
                    // body of exactly "(success)".
                    if (e2.Error == null)
                    {
                        if (e2.Result != null)
                        {
                            using (StreamReader reader = new StreamReader(e2.Result))
                            {
                                success = reader.ReadToEnd().Equals("(success)");
                            }
                        }
                        else
                        {
                            success = true;
                        }
                    }

                    if (success)
                    {
                        /// Treated as if we did not get an error: perform requests until we have all our outstanding
                        /// or the queue is cleared
                        if (IsNextRequestSynchronizationPoint(RETRY_SYNCHPOINT_REASON))
                        {
                            // The retry point is dequeued only once the check succeeds; until then
                            // it keeps the queue blocked.
                            this.DequeueQueuedRequest();
                        }
                        ProcessRetryQueue();
                        SendAllowedRequests();
                    }
                    else
                    {
                        // After a failed check the retry point stays at the head, so sending stays
                        // blocked.
                        SendAllowedRequests();                        
                    }
                };
                AsyncReadRequest request = new AsyncReadRequest(new System.Uri(DataHubConnection.CreateDynamicURL(SERVER_CONNECTIVITY_URI), UriKind.Relative), null, SERVER_CONNECTIVITY_NO_RETRY, callback, false, false);
                // The check is sent straight away, past the queue and the outstanding limit, but
                // it is still counted as outstanding so its completion removes it.
                AddOutstandingRequest(request);
                SendRequestImmediately(request);
                break;
            }
        }


        /// <summary>
        /// Go through the queue and add all the requests. We have to put them in the retry queue into the outstanding
        /// queue and keep them in order at the top of the request queue
        /// </summary>
        private void ProcessRetryQueue()
        {
            // Retry requests go in front of the existing queue in their original order. For
            // example, retry [A,B] with queue [C,D] gives [A,B,C,D].
            while (true)
            {
                lock (QueuedRequests)
                {
                    /// Extract the request queue into an array
                    AsyncReadRequest[] requests = QueuedRequests.ToArray();
                    /// Empty the queue
                    QueuedRequests.Clear();
                    /// First insert the retry queue
                    foreach (AsyncReadRequest request in RequestsToRetry)
                    {
                        while (true)
                        {
                            QueuedRequests.Enqueue(request);
                            break;
                        }
                    }
                    // The retry list is emptied once its entries are queued, so each one is
                    // requeued only once per successful check.
                    RequestsToRetry.Clear();
                    /// Put back all the old requests
                    foreach (AsyncReadRequest request in requests)
                    {
                        QueuedRequests.Enqueue(request);
                    }
                    break;
                }
            }
        }
        private bool IsNextRequestSynchronizationPoint(string reason = null)
        {
            while (true)
            {
                if (QueuedRequests.Count > 0)
                {
                    AsyncReadRequest request = QueuedRequests.Peek();
                    // A null target is what marks a synchronization point. With no reason given,
                    // any synchronization point matches.
                    if (request.Target == null)
                    {
                        if (String.IsNullOrEmpty(reason)) return true;
                        return reason.Equals(request.UserData as string, StringComparison.Ordinal);
                    }
                }
                break;
            }
            return false;
        }
        #endregion
        #region Static Variables
        /// <summary>
        /// A queued request with a null target and this exact string as user data is the retry
        /// synchronization point; it is matched ordinally in IsNextRequestSynchronizationPoint.
        /// </summary>
        const string RETRY_SYNCHPOINT_REASON = "***Retry failed requests ***";
        const int MAX_RETRY_ATTEMPTS = 3;
        const string SERVER_CONNECTIVITY_URI = "Security/IsWebContentReady.dhreq";
        const string SERVER_CONNECTIVITY_NO_RETRY = "*** No Retry ***";
        /// <summary>
        /// Maximum outstanding HTTP requests
        /// </summary>
        private static int _MaxOutstandingHTTPRequests = 8;
        /// <summary>
        /// All queued requests
        /// </summary>
        private Queue<AsyncReadRequest> QueuedRequests = new Queue<AsyncReadRequest>();
        /// <summary>
        /// Requests started but not completed
        /// </summary>
        private System.Collections.Generic.List<AsyncReadRequest> OutstandingRequests = new System.Collections.Generic.List<AsyncReadRequest>();
        /// <summary>
        /// This holds failed requests until a connectivity check succeeds and they are put back at
        /// the head of the queue.
        /// </summary>
        private System.Collections.Generic.List<AsyncReadRequest> RequestsToRetry = new System.Collections.Generic.List<AsyncReadRequest>();
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static AsyncReadQueue AsyncReadRequestQueue = new AsyncReadQueue();
        /// <summary>
        /// Connection object
        /// </summary>
        private IAsyncReadQueueConnection m_Connection = null;
        private bool m_BypassIsConnectedCheck = false;
        private bool m_IsConnected = false;
        #endregion
    }
}
