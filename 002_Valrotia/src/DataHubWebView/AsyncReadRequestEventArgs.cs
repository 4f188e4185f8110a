using System;
using System.IO;

namespace Valrotia.DataHubWebView
{

    #region AsyncReadRequestEventArgs class

    /// <summary>
    /// Event arguments for an asynchronous read request
    /// </summary>
    public class AsyncReadRequestEventArgs
    {

        /// <summary>
        /// The stream returned by the WebClient instance.
        /// </summary>
        public Stream Result;

        /// <summary>
        /// The error.
        /// </summary>
        public Exception Error;

        /// <summary>
        /// True if the call was cancelled.
        /// </summary>
        public bool Cancelled;

        /// <summary>
        /// The client object specified in the request.
        /// </summary>
        public object UserState;

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncReadRequestEventArgs"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="error">The error.</param>
        /// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
        /// <param name="userstate">The userstate.</param>
        public AsyncReadRequestEventArgs(Stream result, Exception error, bool cancelled, object userstate)
        {
            // Result is null whenever the read reported an error; on success it is the stream from
            // WebClient. For synchronization points, Result and Error are both null and Cancelled
            // is false.
            Result = result;
            Error = error;
            Cancelled = cancelled;
            // UserState carries the request's UserData as given, so a caller can match each
            // completion to the call that queued it.
            UserState = userstate;
        }

    }

    /// <summary>
    /// Event handler for HTTP request completions
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Valrotia.DataHubWebView.AsyncReadRequestEventArgs"/> instance containing the event data.</param>
    public delegate void AsyncReadRequestEventHandler(object sender, AsyncReadRequestEventArgs e);

    #endregion

}
