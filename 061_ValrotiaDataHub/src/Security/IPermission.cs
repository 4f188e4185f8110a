/*
 * One permission type combining the DataHub, data and web permission members, with copying and
 * formatting.
 */
namespace Valrotia.DataHub.Security
{
    public interface IPermission : IBasePermission, IDataHubPermission, IDataPermission, IWebPermission
    {
        IPermission Clone(string newName = null);

        string ToString(bool includePermissionType);
    }
}
