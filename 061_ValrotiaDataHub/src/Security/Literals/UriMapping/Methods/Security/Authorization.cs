/*
 * Holds lowercase URI method names for reading permissions: one for all permissions, and three
 * scoped to DataHub, data or web.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.Security {
    public static class Authorization {
        public const string
            GetAllPermissions           = "getallpermissions",
            GetDataHubPermissions       = "getdatahubpermissions",
            GetDataPermissions          = "getdatapermissions",
            GetWebPermissions           = "getwebpermissions";
    }
}
