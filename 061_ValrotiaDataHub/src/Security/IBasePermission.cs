/*
 * Describes a permission: identity, type, description, the value as a string with its data type
 * name, a typed value and a key.
 */
using System;

namespace Valrotia.DataHub.Security {
    public interface IBasePermission {
        Guid Id { get; }
        string Name { get; }
        string PermissionType { get; }
        string Description { get; }
        string DataType { get; }
        string Value { get; }

        string Key { get; }
        object ValueAsDataType { get; }
    }
}
