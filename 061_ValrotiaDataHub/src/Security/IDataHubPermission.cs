/*
 * Adds a category to the base permission contract, given both as an id and as a name.
 */
using System;

namespace Valrotia.DataHub.Security
{
    public interface IDataHubPermission : IBasePermission
    {
        Guid CategoryId { get; }
        string Category { get; }  // name of category
    }
}
