/*
 * Exception type for security infrastructure errors, so callers can catch them apart from other
 * exceptions; its three constructors only forward to Exception.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public class SecurityInfrastructureException : Exception
    {
        #region Constructors and Destructor

        public SecurityInfrastructureException()
            : base()
        {
        }

        public SecurityInfrastructureException(String message)
            : base(message)
        {
        }

        public SecurityInfrastructureException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion // Constructors and Destructor
    }
}
