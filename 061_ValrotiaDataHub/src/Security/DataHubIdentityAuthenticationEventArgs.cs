/*
 * Event data for an identity authentication event, carrying an authentication factor and a reason
 * as public string fields.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public class DataHubIdentityAuthenticationEventArgs : EventArgs
    {
        #region Instance Fields

        public String AuthenticationFactor;
        public String Reason;

        #endregion // Instance Fields

        #region Constructors and Destructor

        /// <summary>
        /// Leaves both fields null until they are assigned.
        /// </summary>
        public DataHubIdentityAuthenticationEventArgs()
            : base()
        {
        }

        public DataHubIdentityAuthenticationEventArgs(String authenticationFactor, String reason)
            : base()
        {
            AuthenticationFactor = authenticationFactor;
            Reason = reason;
        }

        #endregion // Constructors and Destructor
    }
}
