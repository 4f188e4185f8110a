/*
 * Extends the OPC UA server's session manager so that every session it creates is a
 * DataHubSession, built with limits read from the server configuration and a shared
 * time-validation flag. The flag is held here and copied to open sessions when it changes and to
 * each new session when it is created, so old and new sessions agree. Closing a session raises
 * SessionClosed after the base class has closed it.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Opc.Ua;
using Opc.Ua.Server;

namespace Plugin_OPCUA
{
    public class DataHubSessionManager : SessionManager
    {
        public DataHubSessionManager(
            IServerInternal server,
            ApplicationConfiguration configuration) : base(server, configuration)
        {
            // These limits are copied into int fields once, so later edits to the configuration
            // object do not reach sessions created afterwards.
            m_maxRequestAge = configuration.ServerConfiguration.MaxRequestAge;
            m_maxBrowseContinuationPoints = configuration.ServerConfiguration.MaxBrowseContinuationPoints;
            m_maxHistoryContinuationPoints = configuration.ServerConfiguration.MaxHistoryContinuationPoints;
        }

        public event EventHandler<SessionClosedEventArgs> SessionClosed;
        private int m_maxRequestAge;
        private int m_maxBrowseContinuationPoints;
        private int m_maxHistoryContinuationPoints;
        private bool m_NotValidateTimeBetweenSystem;

        public bool NotValidateTimeBetweenSystem
        {
            get { return m_NotValidateTimeBetweenSystem; }
        }

        public void SetNotValidateTimeBetweenSystem(bool notValidateTimeBetweenSystem)
        {
            m_NotValidateTimeBetweenSystem = notValidateTimeBetweenSystem;
            // Only sessions that are DataHubSession receive the new flag; any other session type
            // in the list is skipped.
            IList<Session> sessions = GetSessions();
            for (int i = 0; i < sessions.Count; i++)
            {
                var session = sessions[i] as DataHubSession;
                if (session != null)
                {
                    session.SetNotValidateTimeBetweenSystem(notValidateTimeBetweenSystem);
                }
            }
        }

        protected override Session CreateSession(OperationContext context, IServerInternal server, X509Certificate2 serverCertificate, NodeId sessionCookie, byte[] serverNonce, string sessionName, ApplicationDescription clientDescription, string endpointUrl, X509Certificate2 clientCertificate, double sessionTimeout, uint maxResponseMessageSize, int maxRequestAge, int maxContinuationPoints)
        {
            // Passes the limits cached in the constructor rather than the maxRequestAge and
            // maxContinuationPoints arguments, and gives browse and history continuation points
            // separate limits.
            var session = new DataHubSession(context, server, serverCertificate, sessionCookie, serverNonce, sessionName, clientDescription, endpointUrl, clientCertificate, sessionTimeout, maxResponseMessageSize, m_maxRequestAge, m_maxBrowseContinuationPoints, m_maxHistoryContinuationPoints);
            session.SetNotValidateTimeBetweenSystem(m_NotValidateTimeBetweenSystem);
            return session;
        }

        public override void CloseSession(NodeId sessionId)
        {
            base.CloseSession(sessionId);
            // Raised only after the base close has run, and only when a handler is attached.
            if (SessionClosed != null) SessionClosed(this, new SessionClosedEventArgs(sessionId));
        }
    }
}
