/*
 * Event data that names a session by Guid and, optionally, the original session it relates to.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public class DataHubSessionEventArgs : EventArgs
    {
        #region Instance Fields

        /// <summary>
        /// Both ids start as Guid.Empty, so Guid.Empty is what a handler reads for any id that was
        /// not passed in.
        /// </summary>
        public Guid SessionId = Guid.Empty;
        public Guid OriginalSessionId = Guid.Empty;

        #endregion // Instance Fields

        #region Constructors and Destructor

        public DataHubSessionEventArgs()
            : base()
        {
        }

        /// <summary>
        /// OriginalSessionId stays Guid.Empty with this overload.
        /// </summary>
        public DataHubSessionEventArgs(Guid sessionId)
            : base()
        {
            SessionId = sessionId;
        }

        public DataHubSessionEventArgs(Guid sessionId, Guid originalSessionId)
            : base()
        {
            SessionId = sessionId;
            OriginalSessionId = originalSessionId;
        }

        #endregion // Constructors and Destructor
    }
}
