/*
 * Holds readable instance labels with spaces between words. Several of them match
 * SecurityManager.Metadata prefixes only once the spaces are removed, as "Session Monitor" against
 * "SessionMonitor" and "Status Ping" against "StatusPing".
 */
namespace Valrotia.DataHub.Security.Literals.Plugins {
    public static class InstanceLabels {
        public const string
            SecurityManager                   = "Security Manager",
            SecurityManagerLogger             = "Security Manager Logger",

            SecurityRequestManager            = "Security Request Manager",

            IdentityAndPrincipalCacheMonitor  = "Identity and Principal Cache Monitor",
            SessionMonitor                    = "Session Monitor",
            WebContentUsageMonitor            = "Web Content Usage Monitor",

            StatusPing                        = "Status Ping";
    }
}
