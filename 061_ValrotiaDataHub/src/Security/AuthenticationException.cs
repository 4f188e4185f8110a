using System;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Raised when an identity, principal or session fails authentication or authorization.
    /// </summary>
    public class AuthenticationException : Exception
    {
        public AuthenticationException()
            : base()
        {
        }

        public AuthenticationException(String message)
            : base(message)
        {
        }

        public AuthenticationException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
