using System;
using System.Collections.Generic;
using Valrotia.DataHub.Security.Serialization;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// General interface to access datahub helper methods
    /// </summary>
    /// <remarks>
    /// <para><b>Thread-Safety:</b>  Although implementations of this interface might be thread-safe, callers should guard against
    /// race conditions when coding their own extension(s) that implement this interface.
    /// </para>
    /// </remarks>
    public interface IStatsManagerHelper
    {
        /// <summary>
        /// Looks an organization up by id or by name.
        /// </summary>
        Organization GetOrganization(Guid organizationId);
        Organization GetOrganization(string organizationName);
        /// <summary>
        /// Returns the single organization that owns the domain name.
        /// </summary>
        Organization GetOrganizationThatUniquelyOwnsDomain(string domainName);

        /// <summary>
        /// Data domains the statistics skip.
        /// </summary>
        IEnumerable<string> IgnoredDataDomains { get; }
    }
}
