/*
 * Carries the NodeId of a closed session to the event's handlers.
 */
using System;
using Opc.Ua;

namespace Plugin_OPCUA
{
    public class SessionClosedEventArgs : EventArgs
    {
        public SessionClosedEventArgs(NodeId sessionId)
        {
            SessionId = sessionId;
        }

        public NodeId SessionId;
    }
}
