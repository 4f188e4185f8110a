/*
 * Lists service extensions, either all that are available or only those of a named organization,
 * as flat lists or grouped by category.
 */
using System.Collections.Generic;
using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub.Security
{
    public interface ISecurityManagerServiceExtensionHelper
    {
        /// <summary>
        /// Every method takes a flag that decides whether extensions users cannot activate are
        /// included.
        /// </summary>
        List<ServiceExtension> GetAllAvailableServiceExtensions(bool includeUserNonActivatable);
        List<ServiceExtensionCategory> GetAllAvailableServiceExtensionsGroupedByCategory(bool includeUserNonActivatable);

        List<OrganizationServiceExtension> GetOrganizationServiceExtensions(string organizationName, bool includeUserNonActivatable);
        List<OrganizationServiceExtensionCategory> GetOrganizationServiceExtensionsGroupedByCategory(string organizationName, bool includeUserNonActivatable);
    }
}
