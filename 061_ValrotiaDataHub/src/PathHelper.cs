/*
 * Builds and normalizes content paths for the web server. Folder paths start from a content cache
 * root obtained through ManagerAccessor.ContentManager: the first read-only cache for Common
 * content, and the first writable cache for organization, area, project and user folders. Fixed
 * segments such as Organizations, Areas, Projects and Users follow, joined with "/" for web paths
 * and "\" otherwise. Most builders return null when an input is empty or no cache is available.
 * The CleanWebPath overloads turn a path into backslash form with one leading and no trailing
 * slash, and the folder-name readers walk a configuration file's path back into its organization,
 * area and project names.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Valrotia.DataHub.Security;

namespace Valrotia.DataHub
{
    /// <summary>
    /// Defines a static class of path conversion, path determination, and path information helpers.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Because the aliases share values, GetSlash gives "/" for Http and DesignerGenerated and
        /// "\" for ContentCacheRoot and RelativeCachedPathFromRoot.
        /// </summary>
        public enum PathType
        {
            FullFilePath, RelativeFilePath, RelativeWebPath,
            // The names the content caches and the security plugin use for the same three kinds.
            ContentCacheRoot = FullFilePath, RelativeCachedPathFromRoot = RelativeFilePath, DesignerGenerated = RelativeWebPath, Http = RelativeWebPath
        }

        /// <summary>
        /// Null until a content manager is set, in which case CleanWebPath strips no prefix.
        /// </summary>
        public static string WebServerRootPath
        {
            get { return ManagerAccessor.WebServerRootPath; }
        }


        public static string GetSlash(PathType pathType)
        {
            return pathType == PathType.RelativeWebPath ? "/" : "\\";
        }

        public static string ConvertToFilePath(string path)
        {
            return path?.Replace("/", "\\");
        }

        public static string ConvertToWebPath(string path)
        {
            return path?.Replace("\\", "/");
        }


        public static string GetCommonContentFolder(WebServerFileContentType contentType)
        {
            return GetContentFolder_worker(null, null, null, null, WebServerContentFolder.Common, contentType);
        }

        public static string GetOrganizationContentFolder(string organization, WebServerFileContentType contentType)
        {
            return GetContentFolder_worker(null, organization, null, null, WebServerContentFolder.Organization, contentType);
        }

        public static string GetAreaContentFolder(string organization, string area, WebServerFileContentType contentType)
        {
            return GetContentFolder_worker(null, organization, area, null, WebServerContentFolder.Area, contentType);
        }

        public static string GetProjectContentFolder(string organization, string area, string project, WebServerFileContentType contentType)
        {
            return GetContentFolder_worker(null, organization, area, project, WebServerContentFolder.Project, contentType);
        }

        /// <summary>
        /// Only the organization comes from the principal; area and project are passed as null.
        /// Area and Project folders therefore always come back null through this overload.
        /// </summary>
        public static string GetContentFolder(IDataHubPrincipal principal, WebServerContentFolder contentFolder, WebServerFileContentType contentType)
        {
            return GetContentFolder_worker(principal, (principal != null) ? principal.Identity.OrganizationName : null, null, null, contentFolder, contentType);
        }

        private static string GetContentFolder_worker(IDataHubPrincipal principal, string organization, string area, string project, WebServerContentFolder contentFolder, WebServerFileContentType contentType)
        {
            string contentFolderName = MapContentTypeToFolderName(contentType);
            // With no folder name (Any, Unknown or an unlisted type) the slash is dropped too, so
            // the result is the bare parent folder, e.g. .../Common rather than .../Common/.
            string slash = String.IsNullOrEmpty(contentFolderName) ? string.Empty : GetSlash(PathType.RelativeWebPath);

            switch (contentFolder)
            {
                // Example for Common with Page content, if the cache's web root is /Content: the
                // Common path /Content/Common plus /Pages gives /Content/Common/Pages.
                case WebServerContentFolder.Common: return String.Format("{1}{0}{2}", slash, GetContentCommonPath(PathType.RelativeWebPath), contentFolderName);
                case WebServerContentFolder.Organization: return !String.IsNullOrEmpty(organization) ? String.Format("{1}{0}{2}", slash, GetContentOrganizationPath(organization, PathType.RelativeWebPath), contentFolderName) : null;
                case WebServerContentFolder.Area:         return !String.IsNullOrEmpty(organization) && !String.IsNullOrEmpty(area) ? String.Format("{1}{0}{2}", slash, GetContentAreaPath(organization, area, PathType.RelativeWebPath), contentFolderName) : null;
                case WebServerContentFolder.Project:      return !String.IsNullOrEmpty(organization) && !String.IsNullOrEmpty(area) && !String.IsNullOrEmpty(project) ? String.Format("{1}{0}{2}", slash, GetContentProjectPath(organization, area, project, PathType.RelativeWebPath), contentFolderName) : null;
                case WebServerContentFolder.My:           return GetUserPersonalFolder(principal, contentType, PathType.RelativeWebPath);
                default:                                  return GetUserPersonalFolder(principal, contentType, PathType.RelativeWebPath);
            }
        }
        
        public static string GetContentCommonPath(PathType pathType)
        {
            // Common content is read from the first read-only cache, while the other builders use
            // the first writable cache.
            IContentCache contentCache = ManagerAccessor.ContentManager?.GetFirstReadonlyCache();
            return contentCache != null ? String.Format("{1}{0}{2}", GetSlash(pathType), contentCache.GetRootPath(pathType), "Common") : null;
        }
        
        public static string GetContentOrganizationPath(string organization, PathType pathType)
        {
            IContentCache contentCache = ManagerAccessor.ContentManager?.GetFirstWritableCache();
            return (contentCache != null) ? String.Format("{1}{0}{2}{0}{3}", GetSlash(pathType), contentCache.GetRootPath(pathType), "Organizations", organization) : null;
        }

        public static string GetContentAreaPath(string organization, string area, PathType pathType)
        {
            IContentCache contentCache = ManagerAccessor.ContentManager?.GetFirstWritableCache();
            return (contentCache != null) ? String.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}", GetSlash(pathType), contentCache.GetRootPath(pathType), "Organizations", organization, "Areas", area) : null;
        }

        public static string GetContentProjectPath(string organization, string area, string project, PathType pathType)
        {
            IContentCache contentCache = ManagerAccessor.ContentManager?.GetFirstWritableCache();
            // Example with file separators: root C:\data\Content, organization O1, area A1 and
            // project P1 give C:\data\Content\Organizations\O1\Areas\A1\Projects\P1.
            return (contentCache != null) ? String.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}", GetSlash(pathType), contentCache.GetRootPath(pathType), "Organizations", organization, "Areas", area, "Projects", project ) : null;
        }

        public static bool IsCommonPath(string path)
        {
            // Null or empty paths are false without consulting the content manager. Otherwise the
            // cleaned path is compared, ignoring case, with the start of the Common web path.
            return !String.IsNullOrEmpty(path) ? CleanWebPath(path).StartsWith(GetContentCommonPath(PathType.RelativeWebPath), StringComparison.InvariantCultureIgnoreCase) : false;
        }

        
        public static string GetOrganizationFolderName(System.Configuration.Configuration config)
        {
            // A null organization leaves its format slot empty, giving the Organizations folder
            // with a trailing separator, e.g. C:\data\Content\Organizations\.
            string orgRootPath = GetContentOrganizationPath(null, PathType.FullFilePath);

            if (config.FilePath.StartsWith(orgRootPath))
            {
                // The first segment after that prefix is the organization:
                // C:\data\Content\Organizations\O1\Areas\A1\web.config yields O1. A file outside
                // that folder yields an empty string.
                return config.FilePath.Substring(orgRootPath.Length).Split('\\')[0];
            }

            return String.Empty;
        }

        public static string GetAreaFolderName(System.Configuration.Configuration config)
        {
            string organizationFolder = GetOrganizationFolderName(config);

            if (!String.IsNullOrEmpty(organizationFolder))
            {
                // The same step one level down: a null area leaves ...\Organizations\O1\Areas\ as
                // the prefix, so A1 is read from the example path.
                string areaRootPath = GetContentAreaPath(organizationFolder, null, PathType.FullFilePath);

                if (config.FilePath.StartsWith(areaRootPath))
                {
                    return config.FilePath.Substring(areaRootPath.Length).Split('\\')[0];
                }
            }

            return String.Empty;
        }
        
        public static string GetProjectFolderName(System.Configuration.Configuration config)
        {
            string organizationFolder = GetOrganizationFolderName(config);
            // The organization is resolved twice, here and inside GetAreaFolderName. Both names
            // must be non-empty before the prefix ...\Areas\A1\Projects\ is tried.
            string areaFolder = GetAreaFolderName(config);

            if (!String.IsNullOrEmpty(organizationFolder) && !String.IsNullOrEmpty(areaFolder))
            {
                string projectRootPath = GetContentProjectPath(organizationFolder, areaFolder, null, PathType.FullFilePath);

                if (config.FilePath.StartsWith(projectRootPath))
                {
                    return config.FilePath.Substring(projectRootPath.Length).Split('\\')[0];
                }
            }

            return String.Empty;
        }

        public static WebServerFileContentType GetContentTypeFromPath(string path)
        {
            IsCommonPath(path);

            throw new NotImplementedException("GetContentTypeFromPath is not implemented yet.");
        }


        public static string GetWebPathFromFilePath(string path)
        {
            // Without a content manager the input path is only converted to forward slashes.
            return ConvertToWebPath(ManagerAccessor.ContentManager != null ? ManagerAccessor.ContentManager.GetContentCacheRelativePath(path) : path);
        }

        /// <summary>
        /// relativePath must not be null. One leading backslash is stripped and the rest is joined
        /// to the parent of the cache root, so relative paths begin with the root folder's own
        /// name: root D:\site\Content and /Content/Pages/a.aspx give D:\site\Content\Pages\a.aspx.
        /// </summary>
        public static string GetFilePath(IContentCache contentCache, string relativePath)
        {
            relativePath = ConvertToFilePath(relativePath);

            if (relativePath.StartsWith(GetSlash(PathType.FullFilePath)))
            {
                relativePath = relativePath.Substring(1);
            }

            return String.Format("{1}{0}{2}", GetSlash(PathType.FullFilePath), contentCache.RootDirectoryInfo.Parent.FullName, relativePath);
        }

        /// <summary>
        /// Requires ManagerAccessor.ContentManager to be set, since the fallback to the first
        /// read-only cache dereferences it. The path is made absolute against the owning cache, or
        /// against the config root when no cache exists. An existing file, or a name ending in
        /// .dhreq, is then replaced by its folder, and anything else is taken as a folder and
        /// returned cleaned.
        /// </summary>
        public static string GetRelativeFolderPath(string path)
        {
            IContentCache contentCache;
            path = CleanWebPath(path, out contentCache);

            if (contentCache == null)
            {
                contentCache = ManagerAccessor.ContentManager.GetFirstReadonlyCache();
            }

            if (contentCache == null)
            {
                path = Path.Combine(ManagerAccessor.ConfigManager.ConfigRootPath, path);
            }
            else
            {
                path = ManagerAccessor.ContentManager.EnsurePathIsExplicit(contentCache, path);
            }

            FileInfo fileInfo = new FileInfo(path);
            if (fileInfo != null && fileInfo.Exists)
            {
                return CleanWebPath(fileInfo.Directory.FullName);
            }
            else if (fileInfo != null && fileInfo.Name.EndsWith(".dhreq", StringComparison.InvariantCultureIgnoreCase))
            {
                return CleanWebPath(fileInfo.Directory.FullName);
            }

            return CleanWebPath(path);
        }

        public static string GetParentFilePath(string path)
        {
            // Starting Dir and Parent Dir for Root directory are the same
            // cannot (do not need to) check any further for UI
            if (string.IsNullOrEmpty(path) || path == "\\")
            {
                return null;
            }

            // Expects a backslash path and keeps everything before the last backslash:
            // \Org\Pages\a gives \Org\Pages, and \Org gives an empty string.
            path = path.Substring(0, path.LastIndexOf("\\"));
            return path;
        }

        /// <summary>
        /// Example: with no web server root set, Pages/a/ becomes \Pages\a, and null or an empty
        /// string becomes \. The root prefix only matches in backslash form, because it is compared
        /// after conversion.
        /// </summary>
        public static string CleanWebPath(string path)
        {
            path = path ?? string.Empty;

            path = ConvertToFilePath(path);

            if (!string.IsNullOrEmpty(WebServerRootPath) && path.StartsWith(WebServerRootPath))
            {
                path = path.Replace(WebServerRootPath, null);
            }

            if (!path.StartsWith("\\"))
            {
                path = "\\" + path;
            }

            if (path.Length > 1 && path.EndsWith("\\"))
            {
                path = path.Substring(0, path.Length - 1);
            }

            return path;
        }


        /// <summary>
        /// Sets contentCache to the cache that owns the path, or to null when there is no content
        /// manager or no match. The cache root's parent is removed so the root folder name stays:
        /// D:\site\Content\Pages\a.aspx under root D:\site\Content becomes \Content\Pages\a.aspx.
        /// </summary>
        public static string CleanWebPath(string path, out IContentCache contentCache)
        {
            path = path ?? string.Empty;

            path = ConvertToFilePath(path);

            contentCache = ManagerAccessor.ContentManager?.FindContentCache(WebServerFileContentType.Any, path);
            if (contentCache == null)
            {
                return CleanWebPath(path);
            }

            return CleanWebPath(path.Replace(contentCache.RootDirectoryInfo.Parent.FullName, null));
        }

        
        /// <summary>
        /// The prefix check ignores case but the regex does not, and only one leading Content
        /// segment is dropped: root D:\site\Content with \Content\Pages\a gives
        /// D:\site\Content\Pages\a.
        /// </summary>
        public static string EnsurePathIsExplicit(string rootPath, string path)
        {
            // Does the string start with the directory path we think it should?
            // If so, then it is already explicit.
            if (!path.StartsWith(rootPath, StringComparison.InvariantCultureIgnoreCase))
            {
                // Strip out any leading Content folder names from the path.
                path = Regex.Replace(path, String.Format(@"^(\\)?{0}\\", "Content"), String.Empty);

                // Then add the root path.
                path = String.Format(@"{0}\{1}", rootPath, path);
            }

            return path;
        }




        public static string GetUserPersonalFolderRoot(string organization, PathType pathType)
        {
            if (String.IsNullOrEmpty(organization))
            {
                return null;
            }

            string orgContentPath = GetContentOrganizationPath(organization, pathType);
            // Null when no writable cache exists; otherwise the organization path plus Users, e.g.
            // .../Organizations/O1/Users.
            return !String.IsNullOrEmpty(orgContentPath) ? String.Format("{1}{0}{2}", GetSlash(pathType), orgContentPath, "Users") : null;
        }

        public static string GetUserPersonalFolder(IDataHubPrincipal principal, WebServerFileContentType contentType, PathType pathType)
        {
            // System accounts and principals without an identity have no personal folder and get
            // null.
            if (principal?.Identity != null && principal.Identity.AccountType != DataHubAccountType.System)
            {
                string contentFolder = MapContentTypeToFolderName(contentType);
                string userPath = String.Format("{1}{0}{2}{0}{3}", GetSlash(pathType), GetUserPersonalFolderRoot(principal.Identity.OrganizationName, pathType), principal.Identity.Name, contentFolder);
                // With no content folder name the format ends in a slash, which is trimmed:
                // .../Users/u1/ becomes .../Users/u1, while Page content gives .../Users/u1/Pages.
                return (userPath.EndsWith(GetSlash(pathType))) ? userPath.Substring(0, userPath.Length - 1) : userPath;
            }

            return null;
        }
        
        public static string MapContentTypeToFolderName(WebServerFileContentType contentType)
        {
            switch (contentType)
            {
                case WebServerFileContentType.Unknown:
                    // Unknown is logged through the security manager without a null check, so that
                    // manager must be set before Unknown is passed.
                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, "Unexpected ContentType ('Unknown').");
                    return null;
                case WebServerFileContentType.Page:                 return "Pages";
                case WebServerFileContentType.Control:              return "Controls";
                case WebServerFileContentType.ControlAssembly:      return "ControlAssemblies";
                case WebServerFileContentType.Image:                return "Images";
                case WebServerFileContentType.Media:                return "Media";
                case WebServerFileContentType.Script:               return "Scripts";
                case WebServerFileContentType.Symbol:               return "Symbols";
                case WebServerFileContentType.LanguageSupport:      return "LanguageSupport";
                case WebServerFileContentType.Branding:             return "Branding";
                // Any and unlisted types map to null, which callers turn into no subfolder.
                case WebServerFileContentType.Any:                  return null;
                default:                                            return null;
            }
        }
    }
}
