/*
 * Exception type for service setup errors, so callers can catch them apart from other exceptions;
 * its three constructors only forward to Exception.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public class ServiceSetupException : Exception
    {
        #region Constructors and Destructor

        public ServiceSetupException()
            : base()
        {
        }

        public ServiceSetupException(String message)
            : base(message)
        {
        }

        public ServiceSetupException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion // Constructors and Destructor
    }
}
