using System;
using System.Net;

namespace Valrotia.DataHubWebView
{
    public interface IAsyncReadQueueConnection
    {
        event EventHandler<StatusEventArgs> ConnectionSucceeded;
        event EventHandler<StatusEventArgs> ConnectionFailed;
        /// <summary>
        /// Must be called before the WebClient starts its request for the headers to take effect.
        /// </summary>
        void AddSessionAndSecurityHeaders(WebClient client);
        /// <summary>
        /// Told when the server reports that a request came from another address than the
        /// session's.
        /// </summary>
        void IpAddressMismatchDetected(string message);
        Boolean IsConnected { get; }
    }
}
