/*
 * Names the content folders, together with format strings that join them into paths. It also holds
 * regular expressions that sort a relative path into common, organization, organization-user or
 * platform control content. Named groups capture the organization, user, platform or first folder
 * from a matching path.
 */
namespace Valrotia.DataHub.Configuration.Literals {
    public static class ContentFolders {

        public const string ContentRoot = "Content";
        public const string Common = "Common";
        public const string Organizations = "Organizations";
        public const string Areas = "Areas";
        public const string Projects = "Projects";
        public const string Users = "Users";
        public const string Pages = "Pages";
        public const string Controls = "Controls";
        public const string ControlAssemblies = "ControlAssemblies";
        public const string Branding = "Branding";
        public const string Symbols = "Symbols";
        public const string Images = "Images";
        public const string Media = "Media";
        public const string Scripts = "Scripts";
        public const string LanguageSupport = "LanguageSupport";
        public static class FormatStrings {
            public static class FilePath {
                /// <summary>
                /// These are static readonly rather than const because they pass through
                /// PathHelper.ConvertToFilePath when the type initializes.
                /// </summary>
                public static readonly string ContentCommonUri = PathHelper.ConvertToFilePath("/{0}/{1}/{2}");
                public static readonly string ContentOrganizationUri = PathHelper.ConvertToFilePath("/{0}/{1}/{2}/{3}");
            }

            public static class WebPath {
                /// <summary>
                /// Formatting this with Content, Common and Pages gives /Content/Common/Pages.
                /// </summary>
                public const string ContentCommonUri = "/{0}/{1}/{2}";
                public const string ContentOrganizationUri = "/{0}/{1}/{2}/{3}";
            }
        }

        public static class RegExPatterns {
            /// <summary>
            /// Accepts an optional leading slash or backslash and either separator between parts.
            /// The last group also allows the end of the string, so both Content/Common and
            /// \Content\Common\Pages match.
            /// </summary>
            public const string ContentCommon = @"^(/|\\)?Content(/|\\)Common(/|\\|$)";
            /// <summary>
            /// The organization name may hold letters, digits, underscore and hyphen, and it may be
            /// empty because of the star.
            /// </summary>
            public const string ContentOrganization =         @"^(/|\\)?Content(/|\\)Organizations(/|\\)(?<" + NamedGroups.OrganizationName + @">[0-9A-Za-z_-]*)(/|\\|$)";
            public const string ContentOrganizationUser = @"^(/|\\)?Content(/|\\)Organizations(/|\\)(?<" + NamedGroups.OrganizationName + @">[0-9A-Za-z_-]*)(/|\\)Users(/|\\)(?<" + NamedGroups.UserName + @">[0-9A-Za-z_-]*)(/|\\|$)";
            public const string ContentCommonOrContentOrganization = @"^(/|\\)?Content(/|\\)(Common|Organizations(/|\\)(?<" + NamedGroups.OrganizationName + @">[0-9A-Za-z_-]*))(/|\\|$)";
            /// <summary>
            /// orgName appears in two alternatives, and .NET permits duplicate group names.
            /// userName is captured only when the path goes through Users.
            /// </summary>
            public const string ContentCommonOrOrganizationOrOrganizationUserControlsPlatform = @"^(/|\\)?Content(/|\\)(Common(/|\\)|Organizations(/|\\)(?<" + NamedGroups.OrganizationName + @">[0-9A-Za-z_-]*)(/|\\)|Organizations(/|\\)(?<" + NamedGroups.OrganizationName + @">[0-9A-Za-z_-]*)(/|\\)Users(/|\\)(?<" + NamedGroups.UserName + @">[0-9A-Za-z_-]*)(/|\\))Controls(/|\\)(?<" + NamedGroups.Platform + @">[0-9A-Za-z_-]*)(/|\\|$)";
            /// <summary>
            /// The folder group matches lowercase letters only, unless the caller matches
            /// case-insensitively.
            /// </summary>
            public const string FirstFolder = @"^(/|\\)?(?<" + NamedGroups.Folder + @">[a-z]*)(/|\\|$)";
            public static class NamedGroups {
                public const string Folder = "folder";
                public const string Platform = "platform";
                public const string OrganizationName = "orgName";
                public const string UserName = "userName";
            }
        }
    }
}
