/*
 * Authentication exception for a rejected session that carries an InvalidSessionReasons value
 * alongside the message.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public class InvalidSessionException : AuthenticationException
    {
        #region Instance Properties

        /// <summary>
        /// Defaults to UnknownError, which is the value left when the parameterless constructor is
        /// used.
        /// </summary>
        public InvalidSessionReasons Reason = InvalidSessionReasons.UnknownError;

        #endregion // Instance Properties

        #region Constructors and Destructor

        public InvalidSessionException() : base()
        {
        }

        /// <summary>
        /// Both message-taking overloads need an explicit reason.
        /// </summary>
        public InvalidSessionException(InvalidSessionReasons reason, String message) : base(message)
        {
            Reason = reason;
        }

        public InvalidSessionException(InvalidSessionReasons reason, String message, Exception innerException) : base(message, innerException)
        {
            Reason = reason;
        }

        #endregion // Constructors and Destructor
    }
}
