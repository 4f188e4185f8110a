/*
 * Describes a role by Guid, name, context and description, within an organization.
 */
using System;

namespace Valrotia.DataHub.Security {
    public interface IBaseRole {
        Guid Id { get; }
        string Name { get; }
        string Context { get; }

        string Description { get; }

        Guid OrganizationId { get; }
        string Organization { get; }
    }
}
