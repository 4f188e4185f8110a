/*
 * Holds lowercase URI method names for status checks. All but "getclientipaddress" begin with
 * "is", matching the "Is" prefix of their member names.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.Security {
    public static class Availability {
        public const string
            IsServerAvailable           = "isserveravailable",
            IsWebContentReady           = "iswebcontentready",
            IsCloudConfig               = "iscloudconfig",
            IsFileManagerRunning        = "isfilemanagerrunning",
            GetClientIpAddress          = "getclientipaddress";
    }
}
