/*
 * Event data for a session reset: the session id being replaced and whether the reset happens
 * during a transition.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public class SessionResetEventArgs : System.EventArgs
    {
        public Guid OldSessionId;

        public bool IsTransitioning;

        public SessionResetEventArgs(Guid oldSessionId, bool isTransitioning)
        {
            OldSessionId = oldSessionId;
            IsTransitioning = isTransitioning;
        }
    }
}
