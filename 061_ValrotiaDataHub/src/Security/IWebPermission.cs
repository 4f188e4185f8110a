/*
 * Adds the web path a permission applies to onto the base permission.
 */
namespace Valrotia.DataHub.Security
{
    public interface IWebPermission : IBasePermission
    {
        string WebPath { get; }
    }
}
