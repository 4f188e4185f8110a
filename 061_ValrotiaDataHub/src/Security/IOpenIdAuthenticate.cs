/*
 * Settable session id and client address, plus a check of a single evidence string.
 */
using System;
using System.Net;

namespace Valrotia.DataHub.Security
{
    public interface IOpenIdAuthenticate
    {
        /// <summary>
        /// Nullable, so an identity can exist with no session assigned.
        /// </summary>
        Guid? SessionId { get; set; }

        IPAddress IpAddress { get; set; }   

        bool Authenticate(string evidence);
    }
}
