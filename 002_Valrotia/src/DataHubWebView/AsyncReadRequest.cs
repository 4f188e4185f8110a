using System;
using System.Net;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Represents a queued URL request
    /// </summary>
    public class AsyncReadRequest
    {
        #region Private data

        /// <summary>
        /// Invoked by Execute. May be null, in which case Execute only writes the trace line.
        /// </summary>
        private AsyncReadRequestEventHandler Callback;

        #endregion

        #region Public read-write data

        /// <summary>
        /// The target URL or synchronization point
        /// </summary>
        /// <value>The target.</value>
        public Uri Target;

        /// <summary>
        /// The client object passed in all callbacks
        /// </summary>
        /// <value>The user data.</value>
        public object UserData;

        /// <summary>
        /// The web client instance
        /// </summary>
        /// <value>The client.</value>
        public WebClient Client;

        /// <summary>
        /// If true, wait for all other HTTP requests to complete before executing this one
        /// </summary>
        public bool WaitForOutstandingToComplete;

        /// <summary>
        /// If true, this is a POST request
        /// </summary>
        public bool IsPost;

        /// <summary>
        /// The request's arguments: the query of a read, the body of a post.
        /// </summary>
        public string Arguments;

        /// <summary>
        /// True when the request waits until no other request is outstanding.
        /// </summary>
        public bool WaitUntilClear;

        /// <summary>
        /// True for a read whose answer is a stream (GET), false for a post of the arguments.
        /// </summary>
        public bool ExpectStream;

        /// <summary>
        /// How often the request has been sent; a failed request is retried a few times.
        /// </summary>
        public int AttemptCount;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncReadRequest"/> class.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="userdata">The userdata.</param>
        /// <param name="callback">The callback.</param>
        public AsyncReadRequest(Uri target, object userdata, AsyncReadRequestEventHandler callback)
        {
            // A null Target marks a synchronization point. It is never sent over HTTP, and the
            // trace messages print "Synchronization point" in place of a URL.
            Target = target;
            UserData = userdata;
            Callback = callback;
            if (!IsPost)
                Client = new WebClient();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncReadRequest"/> class.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="userdata">The userdata.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="proceedonclear">if set to <c>true</c> [proceedonclear].</param>
        /// <param name="ispost">if set to <c>true</c> [ispost].</param>
        public AsyncReadRequest(Uri target, object userdata, AsyncReadRequestEventHandler callback, bool proceedonclear, bool ispost)
            : this(target, userdata, callback)
        {
            WaitForOutstandingToComplete = proceedonclear;
            IsPost = ispost;
        }

        public AsyncReadRequest(Uri target, string arguments, object userdata, AsyncReadRequestEventHandler callback, bool waitUntilClear, bool expectStream)
            : this(target, userdata, callback, waitUntilClear, !expectStream)
        {
            Arguments = arguments;
            WaitUntilClear = waitUntilClear;
            ExpectStream = expectStream;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes the specified request
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AsyncReadRequestEventArgs"/> instance containing the event data.</param>
        public void Execute(object sender, AsyncReadRequestEventArgs e)
        {
            // Called once per request. URL requests pass the read outcome; synchronization points
            // pass no result and no error.
            Trace.TraceInformation(String.Format("HTTP request executing: {0}", (Target != null) ? Target.ToString() : "Synchronization point"), true);
            if (Callback != null)
                Callback(sender, e);
        }

        #endregion

    }

}
