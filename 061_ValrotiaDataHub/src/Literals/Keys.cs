/*
 * Holds string constants that name plugins, services and settings. Plugin names are short
 * identifiers, and nested Cloud and Local classes group the security plugin names. Service names
 * are readable phrases with spaces. Because these are const, callers get the values baked in at
 * build time.
 */
using System.IO;
using System.Security.Principal;
using System.Collections.Concurrent;

namespace Valrotia.DataHub.Literals
{
    public static class PluginNames
    {
        public const string OpenIdProvider = "OpenIdProvider";
        public const string StatsManager   = "StatsManager";
        public const string HealthMonitor  = "HealthMonitor";

        public static class Cloud
        {
            /// <summary>
            /// This value has no space, unlike ServiceNames.SecurityManager, so the two constants
            /// are not interchangeable even though their member names match.
            /// </summary>
            public const string SecurityManager = "SecurityManager";
        }

        public static class Local
        {
            public const string Security = "Security";
        }
    }

    public static class ServiceNames
    {
        public const string SecurityManager = "Security Manager";

        public const string SecurityDatabaseManager = "Security Database Manager";
        public const string SecurityRequestManager = "Security Request Manager";
        public const string SecureHandshake = "Secure Handshake";
        public const string IdentityAndPrincipalCaching = "Identity and Principal Caching";

        public const string ConfigManager = "Config Manager";
        public const string ConfigManagerWatcher = "Config Manager File Watcher";

        public const string ContentManager = "Content Manager";
        public const string ContentManagerWatcher = "Content Manager File Watcher";

        /// <summary>
        /// The OpenID service name differs from the plugin name OpenIdProvider, so look up each one
        /// in its own class.
        /// </summary>
        public const string OpenIdProvider = "OpenID";

        public const string StatsManager = "Statistics";

        public const string HealthMonitor = "Health Monitor";
        public const string HealthMonitorServer = "Health Monitor Server";
    }

    public static class Settings
    {
        public const string IsAspHostRunning = "IsAspHostRunning";
        public const string IsWebServerRunning = "IsWebServerRunning";
        public const string IsFileManagerRunning = "IsFileManagerRunning";
    }
}
