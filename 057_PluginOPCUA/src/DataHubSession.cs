/*
 * Adds one option to an OPC UA server session: its request check can skip the request-age test.
 * ValidateRequest runs under the session lock, rejects a request whose secure channel is missing
 * or invalid, rejects every call but ActivateSession before activation, and then, unless disabled,
 * rejects requests older than m_maxRequestAge. SetNotValidateTimeBetweenSystem turns the age test
 * on or off.
 */
using Opc.Ua;
using Opc.Ua.Server;
using System;
using System.Security.Cryptography.X509Certificates;

namespace Plugin_OPCUA
{
    public class DataHubSession : Session
    {
        /// <summary>
        /// Defaults to false, so the age check is on until SetNotValidateTimeBetweenSystem(true) is
        /// called.
        /// </summary>
        bool m_notValidateTimeBetweenSystem;

        public DataHubSession(
            OperationContext context,
            IServerInternal server,
            X509Certificate2 serverCertificate,
            NodeId authenticationToken,
            byte[] serverNonce,
            string sessionName,
            ApplicationDescription clientDescription,
            string endpointUrl,
            X509Certificate2 clientCertificate,
            double sessionTimeout,
            uint maxResponseMessageSize,
            double maxRequestAge,
            int maxBrowseContinuationPoints,
            int maxHistoryContinuationPoints) 
            : base(context, server,serverCertificate, authenticationToken,serverNonce,sessionName,
                  clientDescription,endpointUrl,clientCertificate,
                  sessionTimeout,maxResponseMessageSize,maxRequestAge,
                  maxBrowseContinuationPoints,maxHistoryContinuationPoints)
        {
        }

        public override void ValidateRequest(RequestHeader requestHeader, RequestType requestType)
        {
            if (requestHeader == null) throw new ArgumentNullException("requestHeader");

            // The lock makes the activation and channel checks and the counter update happen as
            // one step with respect to other users of m_lock.
            lock (m_lock)
            {
                // check if the channel has be revoked.
                SecureChannelContext context = SecureChannelContext.Current;

                // Channel and activation failures pass true for both counter flags; the timeout
                // failure below passes true then false.
                if (context == null || !IsSecureChannelValid(context.SecureChannelId))
                {
                    UpdateDiagnosticCounters(requestType, true, true);
                    throw new ServiceResultException(StatusCodes.BadSecureChannelIdInvalid);
                }

                // check that session has been activated.
                if (!m_activated && requestType != RequestType.ActivateSession)
                {
                    UpdateDiagnosticCounters(requestType, true, true);
                    throw new ServiceResultException(StatusCodes.BadSessionNotActivated);
                }

                // check if the request has timed out, unless the check is disabled.
                if (!m_notValidateTimeBetweenSystem)
                {
                    // For example, with m_maxRequestAge 10000 ms and a header timestamp 15 s older
                    // than the server's current UTC time, the request is rejected; skipping the
                    // test lets clients whose clocks differ from the server's get through.
                    if (requestHeader.Timestamp.AddMilliseconds(m_maxRequestAge) < DateTime.UtcNow)
                    {
                        UpdateDiagnosticCounters(requestType, true, false);
                        throw new ServiceResultException(StatusCodes.BadInvalidTimestamp);
                    }
                }
                // Reached only when every check passes, so the counters record a success.
                UpdateDiagnosticCounters(requestType, false, false);
            }
        }

        public void SetNotValidateTimeBetweenSystem(bool notValidateTimeBetweenSystem)
        {
            m_notValidateTimeBetweenSystem = notValidateTimeBetweenSystem;
        }
    }
}
