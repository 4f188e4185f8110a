/*
 * Collects constants for configuration: nested section group names, full section paths built from
 * them, an availability check period, content root names, hierarchy keywords and a known data
 * point name. Each section path is a compile-time constant made from the group constants, so
 * renaming a group changes every section beneath it. The section and group paths use forward
 * slashes throughout.
 */
using System;
namespace Valrotia.DataHub.Configuration.Literals {
    public static class ConfigSectionGroups {
        public const string DataHub = @"datahub";
        public const string DataHubSecurity = @"datahub/security";
        public const string Web = @"datahub/web";
        public const string WebSecurity = @"datahub/web/security";
    }

    public static class ConfigSections {
        /// <summary>
        /// A section path joins its group and its name with a slash, so DataHubAuthentication
        /// becomes datahub/security/authentication.
        /// </summary>
        public const string DataHubAuthentication = ConfigSectionGroups.DataHubSecurity + "/" + @"authentication";
        public const string DataHubAuthorization = ConfigSectionGroups.DataHubSecurity + "/" + @"authorization";

        public const string WebPermissions = ConfigSectionGroups.WebSecurity + "/" + @"permissions";

        public const string WebRoles = ConfigSectionGroups.WebSecurity + "/" + @"roles";
        public const string WebRolePermissions = ConfigSectionGroups.WebSecurity + "/" + @"rolePermissions";
        public const string WebRoleUsers = ConfigSectionGroups.WebSecurity + "/" + @"roleUsers";

        /// <summary>
        /// These three sit directly in the web group rather than its security subgroup, so
        /// WebProperties is datahub/web/properties.
        /// </summary>
        public const string WebProperties = ConfigSectionGroups.Web + "/" + @"properties";
        public const string WebDefaultProfile = ConfigSectionGroups.Web + "/" + @"defaultProfile";
        public const string WebUserPreferences = ConfigSectionGroups.Web + "/" + @"userPreferences";
    }

    /// <summary>
    /// Holds only one value. At 10 seconds, a period of this length would elapse six times a
    /// minute.
    /// </summary>
    public static class Configuration {
        // in seconds
        public const int AvailabilityCheckPeriodInSeconds = 10;
    }

    public static class ContentRoot {
        public const string WebServerRoot = @"WebServerRoot";
        public const string User = @"User";
        public const string ConfigDirectoryContentParent = @"WebContent";
    }

    public static class Keywords {
        public const string SectionGroup = @"SectionGroup";
        public const string Section = @"Section";
        public const string Element = @"Element";
        public const string Attribute = @"Attribute";
    }

    public static class KnownDataPoints {
        public const string WebServerRoot = @"Status:WebServer.Root";
    }
}
