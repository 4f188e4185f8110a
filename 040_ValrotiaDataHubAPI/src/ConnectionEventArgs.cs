using System;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// The host and port of a connection, and the reason when it failed (null when it was closed
    /// without one).
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        public string Hostname { get; private set; }
        public int Port { get; private set; }
        public string Message { get; private set; }

        public ConnectionEventArgs(string hostname, int port, string message = null)
        {
            Hostname = hostname;
            Port = port;
            Message = message;
        }
    }
}
