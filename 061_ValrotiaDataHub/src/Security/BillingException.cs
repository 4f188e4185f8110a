/*
 * Exception type for billing errors, so callers can catch them apart from other exceptions; its
 * three constructors only forward to Exception.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public class BillingException : Exception
    {
        #region Constructors and Destructor

        public BillingException()
            : base()
        {
        }

        public BillingException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException so its stack stays reachable.
        /// </summary>
        public BillingException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion // Constructors and Destructor
    }
}
