/*
 * Lists three permission kinds, DataHub, Data and Web, numbered 0 to 2.
 */
namespace Valrotia.DataHub.Security
{
    public enum PermissionType
    {
        DataHub = 0,

        Data = 1,

        Web = 2
    }

}
