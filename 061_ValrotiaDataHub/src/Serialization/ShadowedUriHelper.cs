using System;
using System.Text.RegularExpressions;
using Valrotia.DataHub.Configuration;

namespace Valrotia.DataHub.Serialization
{
    /// <summary>
    /// Maps content paths onto per-organization folders under "/Content/Organizations".
    /// </summary>
    public static class ShadowedUriHelper
    {
        /// <summary>
        /// Currently returns the path unchanged.
        /// </summary>
        public static string ConvertPathToShadowedUri(string path)
        {
            string filePath = path;

            return filePath;
        }

        /// <summary>
        /// Prefixes organization-specific top folders, and the Areas/Projects/Users group by
        /// falling out of the switch, with "/Content/Organizations/{org}/". Any other first folder
        /// returns the path with one leading slash removed, e.g. "/Pages/a.xml" for org "X" becomes
        /// "/Content/Organizations/X/Pages/a.xml".
        /// </summary>
        public static string ConvertShadowedUriToOrganizationFolder(string uri, string organizationName)
        {
            // strip starting slashes
            if (uri.StartsWith("/") || uri.StartsWith(@"\"))
            {
                // Only one leading separator is removed; a doubled "//" keeps one.
                uri = uri.Substring(1);
            }

            // determine common formats
            string commonFormat = "/{0}/{1}/{2}/{3}";
            string shadowableFile = null;
            // Matching is case-sensitive here although the folder is extracted ignoring case, so
            // "pages" falls to the default branch.
            switch (shadowableFile = GetFirstFolderFromPath(uri))
            {
                // userdata applies to any organization
                case "Areas":
                case "Projects":
                case "Users":
                    {
                        break;
                    }

                // userdata is organization specific
                case "Pages":
                case "Controls":
                case "ControlAssemblies":
                case "Symbols":
                case "Images":
                case "Media":
                case "Scripts":
                case "LanguageSupport":
                case "Branding":
                    {
                        return string.Format(commonFormat, "Content", "Organizations", organizationName, uri);
                    }

                // unknown is as good as it gets!
                default:
                    {
                        return uri;
                    }
            }

            // if we got this far then we've figured out the shadowed bits
            return string.Format(commonFormat, "Content", "Organizations", organizationName, uri);
        }


        /// <summary>
        /// Same mapping, optionally with backslash formats. Both recognized groups use the
        /// organization format; the common format is never applied.
        /// </summary>
        public static string ConvertShadowedUriToFolder(string uri, string organizationName, bool useBackslash = false)
        {
            // strip starting slashes
            if (uri.StartsWith("/") || uri.StartsWith(@"\"))
            {
                uri = uri.Substring(1);
            }

            // determine common formats
            string commonFormatContent = (useBackslash ? Configuration.Literals.ContentFolders.FormatStrings.FilePath.ContentCommonUri : "/{0}/{1}/{2}"); 
            string commonFormatOrg = (useBackslash ? Configuration.Literals.ContentFolders.FormatStrings.FilePath.ContentOrganizationUri : "/{0}/{1}/{2}/{3}");
            bool shadowableCommon = false;
            bool shadowableOrg = false;
            string shadowableFile = null;
            switch (shadowableFile = GetFirstFolderFromPath(uri))
            {
                // userdata applies to any organization
                case "Areas":
                case "Projects":
                case "Users":
                    {
                        shadowableCommon = true;
                        break;
                    }

                // userdata is organization specific
                case "Pages":
                case "Controls":
                case "ControlAssemblies":
                case "Symbols":
                case "Images":
                case "Media":
                case "Scripts":
                case "LanguageSupport":
                case "Branding":
                    {
                        shadowableOrg = true;
                        break;
                    }
            }

            // read the active cache manager
            var cache = ManagerAccessor.ContentManager.GetFirstWritableCache();

            // if we got this far then we've figured out the shadowed bits
            return ((shadowableCommon || shadowableOrg) ? string.Format(commonFormatOrg, "Content", "Organizations", organizationName, uri) : uri);
        }

        /// <summary>
        /// Returns the leading run of letters when it is followed by a separator or the end, else
        /// empty; e.g. "Pages/x" gives "Pages", "my-dir/x" gives empty.
        /// </summary>
        private static string GetFirstFolderFromPath(string path)
        {
            // compose expression to grab the first folder levels
            string regex = @"^(/|\\)?(?<folder>[a-z]*)(/|\\|$)";

            // use the expression to get the first folder or empty
            Match m = Regex.Match(path, regex, RegexOptions.IgnoreCase);
            if (!(m.Success))
            {
                return string.Empty;
            }

            // return the first folder level
            return m.Groups["folder"].Value;
        }
    }
}
