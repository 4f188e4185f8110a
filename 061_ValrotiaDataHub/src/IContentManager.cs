using System.Collections.Generic;
using System.IO;

using Valrotia.DataHub.Configuration.Literals;
using Valrotia.DataHub.Security;

namespace Valrotia.DataHub {
    /// <summary>
    /// Coordinates the content caches; lookups resolve across caches by priority.
    /// </summary>
    public interface IContentManager {
        // return the path to config dir on disk
        string WebServerRootPath { get; }

        // return all of the current content caches for use with iteration
        List<IContentCache> ContentCaches { get; }

        // get a content cache by name
        IContentCache GetNamedCache(string name);

        // return the content cache which is both read-only and has the highest priority
        IContentCache GetFirstReadonlyCache();

        // return the content cache which is writable and has the highest priority
        IContentCache GetFirstWritableCache();

        // check if we are caching the content type at all - return false hides the content type from *ALL* of content manager
        bool IsContentTypeCached(WebServerFileContentType contentType);

        // find and return the appropriate content cache for the given file path
        IContentCache FindContentCache(FileInfo fi);

        // find and return the appropriate content cache for the given folder
        IContentCache FindContentCache(DirectoryInfo di);

        // find and return the appropriate content cache for the given file path
        // *** this is the authoritative call to find the first match ***
        IContentCache FindContentCache(WebServerFileContentType contentType, string fileName);

        // as above, but also finds the right file in the right cache to get content out, set createIfNotFound to create it if it doesn't exist
        IContentCache FindContentCacheAndFileInfo(WebServerFileContentType contentType, string fileName, bool createIfNotFound, out FileInfo fi);

        // get the target file info for writable content used by FileSaver - i.e. used when creating or updating content
        FileInfo GetFileInfoForWritableContentCache(FileInfo fi);

        // given a content type and relative file path the file name becomes explicit in a specific cache  
        // *** this is called by callers that will create the file if it doesn't exist - i.e. moving an existing file or creating a new file ***
        //  *** this should only called after FindContentCache() has failed ***
        string EnsurePathIsExplicit(IContentCache contentCache, string path);

        // get the path used to locate the web server content file regardless of whether the name is absolute or relative to the cache, extension-insensitive
        string GetContentCacheRelativePath(string fileName);
        /// <summary>
        /// FileInfo overload of the relative-path lookup above.
        /// </summary>
        string GetContentCacheRelativePath(FileInfo fi);

        void Reset();

        // force all caches to reprocess all web server content files
        void ProcessAllWebServerContentFiles();

        // force specific caches to reprocess specific web server content files
        void ProcessWebServerContentFile(WebServerFileContentType contentType, string fileName, bool removeOnly = false);

        // force specific cache to process all web server content files
        void RecacheFolderContent(DirectoryInfo di);

        /// <summary>
        /// IsReady and IsInitializationComplete are separate states and should not be treated as
        /// the same.
        /// </summary>
        bool IsEnabled { get; }
        bool IsReady { get; }
        bool IsInitializationComplete { get; }
        string[] GetAllWebPaths();

        // deep access helpers

        // used by FileRead**** and all ananlogus API helpers to retrieve file information on first encounter of inbound requests for files
        FileInfo GetFileInfoForContentFile(WebServerFileContentType contentType, string fileName, bool createIfNotFound = false);

        /// <summary>
        /// Same queries as on IContentCache, answered at manager level.
        /// </summary>
        ICollection<IWebServerContentFileInfo> GetWebServerContentFileInfo(WebServerFileContentType contentType);
        IWebServerContentFileInfo GetWebServerContentFileInfo(WebServerFileContentType contentType, FileInfo fi);


        // app specific interfaces

        // Session helpers
        string GetClientPlatformFromSessionType(SessionTypes sessionType);
    }
}
