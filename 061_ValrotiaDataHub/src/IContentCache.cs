using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace Valrotia.DataHub {
    /// <summary>
    /// One root of web content. Several caches with differing priority and read-only status are
    /// combined by the content manager.
    /// </summary>
    public interface IContentCache {
        string Name { get; }

        /// <summary>
        /// the equivalent path to that of IConfigManager.WebServerRootPath
        /// </summary>
        string RootPath { get; }
        /// <summary>
        /// a cached directory info object for the RootPath
        /// </summary>
        DirectoryInfo RootDirectoryInfo { get; }
        /// <summary>
        /// gets the path with optional filename to append to the root path in this cache
        /// </summary>
        /// <param name="pathType">the type of path to return</param>
        /// <returns>a path to a folder or full file or URI relative to RootPath</returns>
        string GetRootPath(PathHelper.PathType pathType);

        string GetRelativePath(string path, bool isDirectory);
        /// <summary>
        /// name of the root folder
        /// </summary>
        string RootFolderName { get; }

        ContentCacheContentType ContentType { get; }
        bool IsReadOnly { get; }
        int Priority { get; }

        int PreviousReportedPageCount { get; set; }
        int PreviousReportedFileCount { get; set; }

        /// <summary>
        /// Files are indexed first by content type and then by string key, so lookups need both.
        /// </summary>
        ConcurrentDictionary<WebServerFileContentType, ConcurrentDictionary<string, IWebServerContentFileInfo>> Cache { get; }

        ConcurrentDictionary<System.Guid, IWebServerContentFileInfo> CurrentSessionContent { get; }
        ConcurrentDictionary<string, IWebServerContentUsageInfo> UsageInfo { get; }

        void InitializeContentCache();
        void SetContentFileWatcher(object watcher);

        ICollection<IWebServerContentFileInfo> GetWebServerContentFileInfo(WebServerFileContentType contentType);
        IWebServerContentFileInfo GetWebServerContentFileInfo(WebServerFileContentType contentType, FileInfo fi);
        /// <summary>
        /// A null contentType asks for a count across all types.
        /// </summary>
        int GetFileCount(WebServerFileContentType? contentType = null);
    }

    /// <summary>
    /// Flags enum, so a cache can cover several scopes at once, e.g. Common|Organization = 3.
    /// Unknown is 0 and tests true under HasFlag for every value.
    /// </summary>
    [System.Flags]
    public enum ContentCacheContentType {
        Unknown = 0,
        Common = 1,
        Organization = 2,
        OrganizationUser = 4,
        // The content manager's caches: the web server root's content, and the ones the web
        // applications and the data visibility settings write to.
        WebServerRoot = 8,
        DataVisibilityWriter = 16,
        WebAppWriter = 32,
    }
}
