/*
 * Exception type for security construct change errors, so callers can catch them apart from other
 * exceptions; its three constructors only forward to Exception.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public class SecurityConstructChangeException : Exception
    {
        #region Constructors and Destructor

        public SecurityConstructChangeException()
            : base()
        {
        }

        public SecurityConstructChangeException(String message)
            : base(message)
        {
        }

        public SecurityConstructChangeException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion // Constructors and Destructor
    }
}
