/*
 * One role type combining the DataHub, application and web role members, with cloning.
 */
namespace Valrotia.DataHub.Security
{
    public interface IRole : IBaseRole, IDataHubRole, IApplicationRole, IWebRole
    {
        IRole Clone();
    }
}
