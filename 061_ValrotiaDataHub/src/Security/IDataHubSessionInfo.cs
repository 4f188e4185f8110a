/*
 * Exposes a session's ids, client address, owning principal, shared state bag, type and status,
 * plus checks that classify what kind of session it is.
 */
using System;
using System.Collections.Concurrent;
using System.Net;

namespace Valrotia.DataHub.Security
{
    public interface IDataHubSessionInfo
    {
        Guid SessionId { get; }
        /// <summary>
        /// Kept apart from SessionId; the session manager's creation overloads accept an original
        /// session id.
        /// </summary>
        Guid OriginalSessionId { get; }

        IPAddress IpAddress { get; }

        IDataHubPrincipal Principal { get; }  // user information for the session

        string SessionName { get; }  // optional session description/name
        /// <summary>
        /// A ConcurrentDictionary, so entries can be added and read from several threads without
        /// outside locking.
        /// </summary>
        ConcurrentDictionary<string, object> SessionState { get; }
        SessionTypes SessionType { get; }
        SessionStatus SessionStatus { get; }
        bool IsAuthenticated { get; }

        bool IsClientApplicationSession();
        bool IsPortalSession();
       
        bool IsWebViewSession();             // WebView or MobileWebView
       
        bool IsDataConnectionSession();
       
        bool IsServiceManagerSession();
    }
}
