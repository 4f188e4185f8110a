using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Valrotia.DataHub
{
    /// <summary>
    /// Holds the in-memory file index for one content folder, maps paths between full and relative
    /// form, and turns file watcher notices into index refreshes.
    /// </summary>
    internal class ContentCache : IContentCache, IDisposable
    {
        /// <summary>
        /// The watchers thread is created once in the constructor. The file watcher is handed in
        /// later through SetContentFileWatcher and can be replaced.
        /// </summary>
        private ContentManagerWatchersThread m_ContentManagerWatchersThread;        private ContentFileWatcher m_ContentFileWatcher;

        #region Public Properties
        public string Name { get; private set; }
        public string RootPath { get; private set; }
        public DirectoryInfo RootDirectoryInfo { get; private set; }
        public string RootFolderName { get { return RootDirectoryInfo?.Name; } }
        public ContentCacheContentType ContentType { get; private set; }
        public bool IsReadOnly { get; private set; }
        public int Priority { get; private set; }

        // for ContentManager to track past values so as not to repeat messages
        public int PreviousReportedPageCount { get; set; }
        /// <summary>
        /// These are only read and written by the owner. Nothing in this class changes them.
        /// </summary>
        public int PreviousReportedFileCount { get; set; }
        public string PreviousReportedReport { get; set; }


        // hierarchy is WebServerFileContentType (e.g. String, Main, Css, Script, Content, Other) -> file name (i.e. relative path from RootPath) -> fileinfo)
        public ConcurrentDictionary<WebServerFileContentType, ConcurrentDictionary<string, IWebServerContentFileInfo>> Cache { get; private set; }
        /// <summary>
        /// Keyed by Guid, separate from Cache. This class only creates and clears it.
        /// </summary>
        public ConcurrentDictionary<Guid, IWebServerContentFileInfo> CurrentSessionContent { get; private set; }

        /// <summary>
        /// Keys compare without regard to case, like the inner Cache dictionaries.
        /// </summary>
        public ConcurrentDictionary<string, IWebServerContentUsageInfo> UsageInfo { get; private set; }
        #endregion Public Properties

        #region Internal Properties

        // we should throttle FileChanged events, which can more easily spiral out of
        // control (e.g. if we are watching a deeply nested folder structure with many
        // files it can generate *thousands* of Change events when we start watching)
        // at the same time we can't just throttle *any/all* FileChanged events because
        // we could load a small file and then (for some reason) load a large file before
        // the system gets around to sending us Change events for the small file
        private int ProcessingTimerDelayMs = 3000; //  3 seconds
        /// <summary>
        /// Once more than this many notices are queued, duplicates are dropped. While the queue
        /// stays at or above this size, the countdown is no longer restarted.
        /// </summary>
        private int PendingEventMaxCount   =  100;  // 100 events
        private Timer    ProcessingTimer;
        /// <summary>
        /// Created by StartProcessingTimer and locked on itself. Kept across watcher swaps, so
        /// notices already queued are not lost.
        /// </summary>
        private List<ContentFileWatcher.ContentFileChangedEventArgs> PendingEvents;
        #endregion //Internal Properties

        #region Constructor
        /// <summary>
        /// Every argument is stored as given. No check is made that rootPath exists.
        /// </summary>
        internal ContentCache(string name, string rootPath, ContentCacheContentType contentType, bool isReadOnly, int priority)
        {
            Name = name;
            RootPath = rootPath;
            ContentType = contentType;
            IsReadOnly = isReadOnly;
            Priority = priority;

            // A DirectoryInfo can be built for a folder that does not exist, so this never touches
            // the disk. The root is kept as the file system writes it, so the files found under it
            // start with it.
            RootDirectoryInfo = new System.IO.DirectoryInfo(RootPath);
            RootPath = RootDirectoryInfo.FullName;

            // File name keys are matched without regard to case, so "A.JS" and "a.js" share one
            // entry.
            Cache = new ConcurrentDictionary<WebServerFileContentType, ConcurrentDictionary<string, IWebServerContentFileInfo>>();
            CurrentSessionContent = new ConcurrentDictionary<Guid, IWebServerContentFileInfo>();
            UsageInfo = new ConcurrentDictionary<string, IWebServerContentUsageInfo>(StringComparer.InvariantCultureIgnoreCase);

            // Must run after Cache is assigned, because it fills Cache.
            InitializeContentCache();
            m_ContentManagerWatchersThread = ManagerAccessor.SecurityManagerHelper.InstantiateThread(typeof(ContentManagerWatchersThread), Name) as ContentManagerWatchersThread;
        }

        /// <summary>
        /// Only content types the manager caches get an inner dictionary. FindCachedFileInfo and
        /// GetWebServerContentFileInfo treat a missing one as "not cached".
        /// </summary>
        public void InitializeContentCache()
        {
            foreach (WebServerFileContentType en in Enum.GetValues(typeof(WebServerFileContentType)))
            {
                if (ManagerAccessor.ContentManager.IsContentTypeCached(en) == true)
                {
                    // TryAdd keeps an inner dictionary that is already there. The Clear below then
                    // empties it, so calling this again resets the index without replacing the
                    // dictionaries.
                    Cache.TryAdd(en, new ConcurrentDictionary<string, IWebServerContentFileInfo>(StringComparer.InvariantCultureIgnoreCase));
                    Cache[en].Clear();
                }
            }
        }

        /// <summary>
        /// Returns the first cache whose RootPath is a text prefix of the full name, without regard
        /// to case, so the order of ContentCaches decides overlaps. The prefix test is plain text:
        /// a root "C:\Web" also matches "C:\Website\a.js".
        /// </summary>
        public static IContentCache FindContentCache(FileSystemInfo si)
        {
            if (si == null) return null;

            var cm = ManagerAccessor.ContentManager;
            if (cm == null) return null;
            if(cm.ContentCaches == null) return null;

            return cm.ContentCaches.FirstOrDefault(cc => si.FullName.StartsWith(cc.RootPath, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Finds the cache only. The file info is not looked up.
        /// </summary>
        public static IContentCache FindContentCache(WebServerFileContentType contentType, string fileName)
        {
            FileInfo fi;
            return FindContentCacheAndFileInfo_worker(contentType, fileName, false, false, out fi);
        }

        /// <summary>
        /// fi is set when the file is already indexed. When createIfNotFound is true, fi is also
        /// set to a new FileInfo under the chosen cache even if the file is not indexed.
        /// </summary>
        public static IContentCache FindContentCacheAndFileInfo(WebServerFileContentType contentType, string fileName, bool createIfNotFound, out FileInfo fi)
        {
            return FindContentCacheAndFileInfo_worker(contentType, fileName, true, createIfNotFound, out fi);
        }

        /// <summary>
        /// A file already in a writable cache is returned as is. Otherwise its relative path is
        /// moved under the first writable cache.
        /// </summary>
        public static FileInfo GetFileInfoForWritableContentCache(FileInfo fi)
        {
            IContentCache cache = FindContentCache(fi);
            if(cache != null && cache.IsReadOnly == false)
            {
                return fi;
            }
            var relative = cache?.GetRelativePath(fi.FullName, false) ?? fi.Name;
            return new FileInfo(EnsurePathIsExplicit(ManagerAccessor.ContentManager.GetFirstWritableCache(), relative)); 
        }

        // For a given (partial or full) fileName, first find the corresponding ContenthCache.
        // Then return the ContentCache (or null of no ContentCache was found), and if requiresFileInfo is true then set
        // fi to the FileInfo, if it was already cached in that ContentCache. If requiresFileInfo is false then
        // everything beyond finding the right ContentCache is discarded.
        // Partial file names should be unique across cached folders. Publicly exposed partial file names should be even more unique
        // (e.g. with wwwroot or Plugins as a prefix), but that is not a requirement of this method. Currently the partial/relative
        // names are added at ContentManager load time, which recursively finds windsor.xml files in the config and plugins folders,
        // and then recursively recaches the content at the paths defined in those windsor.xml files. Therefore the paths (and thus
        // their  web server path in the /framework/content/bundle/plugins/{0} format) are defined in Windsor.xml files which reside
        // at the root folders of modules. For example, IMServices has Windsor.xml in Plugins\IMServices, referencing content/bundle/Plugins/
        private static IContentCache FindContentCacheAndFileInfo_worker(WebServerFileContentType contentType, string fileName, bool requiresFileInfo, bool createIfNotFound, out FileInfo fi)
        {
            IContentCache CC = null;
            fi = null;
            if (string.IsNullOrWhiteSpace(fileName)) return null;


            // Normalized before any prefix or extension test below.
            fileName = PathHelper.ConvertToFilePath(fileName);

            // NOTE: setting createIfNotFound to true requires that requiresFileInfo be true
            if (requiresFileInfo == false && createIfNotFound == true)
            {
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Debug, string.Format("FindContentCacheAndFileInfo called with unexpected arguments (fileName={0}, requiresInfo={1}, createIfNotFound={2}).", fileName, requiresFileInfo, createIfNotFound));
            }


            // if fileName includes a drive letter, then some of the searching can be omitted

            if (fileName.Contains(":"))
            {
                // find corresponding ContentCache.RootPath
                CC = ManagerAccessor.ContentManager.ContentCaches.FirstOrDefault(x => fileName.StartsWith(x.RootPath, StringComparison.InvariantCultureIgnoreCase));
                if (CC == null)
                {
                    // Full paths under the web server root are expected to miss and are not
                    // logged.
                    if (fileName.StartsWith(ManagerAccessor.ContentManager.WebServerRootPath, StringComparison.InvariantCultureIgnoreCase) == false)
                    {
                        ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Debug, string.Format("FindContentCacheAndFileInfo called with explicit fileName that does not match any ContentCache.RootPath (fileName={0}).", fileName));
                    }
                    return null;
                }

                // When the caller only wants the cache, the index is not searched.
                if (requiresFileInfo == false)
                {
                    // in this case we are done because we already have the ContentCache instance
                    return CC;
                }
            }

            // if the fileName does not have an extension then it must be a folder
            if (fileName.Contains(".") == false)
            {
                // requiresFileInfo should never be true in this case
                if (requiresFileInfo == true)
                {
                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Debug, string.Format("FindContentCacheAndFileInfo called with unexpected arguments (folder={0}, requiresInfo={1}).", fileName, requiresFileInfo));
                }

                // this method only cares about files that can go into the web server's file cache, and folders
                // are only included in some of those files (e.g. in the "Content" cache), so for any folder that
                // is *not* found in the contentcaches, just return the writable cache for the caller to handle
                if (fileName.Equals("\\"))
                {
                    // the root requires a special case (it is not readonly)
                    return ManagerAccessor.ContentManager.GetFirstWritableCache();
                }

                // Any other folder maps to the first read-only cache. fi stays null.
                return ManagerAccessor.ContentManager.GetFirstReadonlyCache();
            }

            // Without a full path, every cache is searched in ContentCaches order, and the first
            // one that holds the file wins.
            if (CC == null)
            {
                // Find ContentCache that contains fileName, if it exists. Because file names are expected
                // to be unique (minus any plugins or www roots), the first cache that is found for which
                // a corresponding file info exists is returned. Finding a partial match where the destination match
                // is a file is, however, a log-worthy "unexpected" occurance
                foreach (IContentCache cc in ManagerAccessor.ContentManager.ContentCaches)
                {
                    fi = FindCachedFileInfo(cc, contentType, fileName);
                    if (fi != null)
                    {
                        return cc;
                    }
                }
            }
            else
            {
                fi = FindCachedFileInfo(CC, contentType, fileName);
                if (fi != null)
                {
                    return CC;
                }
            }

            // When nothing matched, a relative name is placed in the first writable cache. A full
            // name stays in the cache found by its prefix.
            if (createIfNotFound == true)
            {
                // requesting "create if not found" means that the fileName may not include a root path,
                // and therefore we may not be able to find the right content cache. In such cases, we
                // have to revert to trusting that the CC passed in is correct
                if(CC == null)
                {
                    CC = ManagerAccessor.ContentManager.GetFirstWritableCache();
                }

                fileName = EnsurePathIsExplicit(CC, fileName); // fix-up FileInfo just in case the right ContentCache wasn't found
                fi = new FileInfo(fileName);
            }

            return CC;
        }

        /// <summary>
        /// Other means "any type". Each cached type is tried in enum order, and the first hit is
        /// returned.
        /// </summary>
        private static FileInfo FindCachedFileInfo(IContentCache contentCache, WebServerFileContentType contentType, string fileName)
        {
            if (contentCache == null || string.IsNullOrEmpty(fileName)) return null;

            // Lookups always use the full path under this cache's root.
            fileName = EnsurePathIsExplicit(contentCache, fileName);

            if (contentType == WebServerFileContentType.Other)
            {
                foreach (string ft in Enum.GetNames(typeof(WebServerFileContentType)))
                {
                    // skip folders, unknown, and unsupported file types
                    contentType = (WebServerFileContentType)Enum.Parse(typeof(WebServerFileContentType), ft);

                    if (ManagerAccessor.ContentManager.IsContentTypeCached(contentType) == true)
                    {
                        if (contentCache.Cache.ContainsKey(contentType) == true && contentCache.Cache[contentType].ContainsKey(fileName) == true)
                        {
                            return contentCache.Cache[contentType][fileName].FileInfo;
                        }
                    }
                }
            }
            else
            {
                if (ManagerAccessor.ContentManager.IsContentTypeCached(contentType) == true)
                {
                    if (contentCache.Cache.ContainsKey(contentType) == true && contentCache.Cache[contentType].ContainsKey(fileName) == true)
                    {
                        return contentCache.Cache[contentType][fileName].FileInfo;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A path that does not start with RootPath is joined onto it, dropping a leading
        /// "Content\" or "\Content\" first. Example: with root "C:\site\wwwroot",
        /// "\Content\css\a.css" becomes "C:\site\wwwroot\css\a.css". The "Content" match is
        /// case-sensitive. A path already under RootPath, or a null cache, returns the path
        /// unchanged.
        /// </summary>
        public static string EnsurePathIsExplicit(IContentCache contentCache, string path)
        {
            if (contentCache != null && path.StartsWith(contentCache.RootPath, StringComparison.InvariantCultureIgnoreCase) == false)
            {
                path = System.Text.RegularExpressions.Regex.Replace(path, string.Format(@"^(\\)?{0}\\", "Content"), string.Empty);
                path = string.Format(@"{0}\{1}", contentCache.RootPath, path);
            }
            return path;
        }
        #endregion //Constructor

        // This method accepts a full path (i.e. a path to a readable file to load via
        // the web server), and returns an updated path without the root path portion.
        // This is necessary because the framework/content requestFilter utilizes the '@' character,
        // which will mess up a path that has '@' in it but is handed all the way down by the
        // request handler.
        /// <summary>
        /// Provides a relative path from RootPath of the connected ContentCache
        /// </summary>
        /// <param name="path">The full path to be converted</param>
        /// <returns>A relative path</returns>
        #region Public Functions
        public static string GetContentCacheRelativePath(WebServerFileContentType contentType, string path)
        {
            // When no cache is found, the path is returned untouched rather than null.
            IContentCache cc = FindContentCache(contentType, path);
            if (cc == null)
            {
                return path;
            }

            // Only the Folder type is treated as a directory, which adds a trailing backslash.
            return cc.GetRelativePath(path, contentType == WebServerFileContentType.Folder);
        }

        /// <summary>
        /// Provides a relative path from RootPath of the connected ContentCache
        /// </summary>
        /// <param name="fi">The full path to be converted</param>
        /// <returns>A relative path</returns>
        public static string GetContentCacheRelativePath(FileInfo fi)
        {
            // Returns null when the file lies under no cache root.
            IContentCache cc = FindContentCache(fi);
            if (cc != null)
            {
                return cc?.GetRelativePath(fi.FullName, false);
            }
            return null;
        }

        /// <summary>
        /// Provides a relative path from RootPath of the connected ContentCache
        /// </summary>
        /// <param name="di">The full path to be converted</param>
        /// <returns>A relative path</returns>
        public static string GetContentCacheRelativePath(DirectoryInfo di)
        {
            IContentCache cc = ContentCache.FindContentCache(di);
            if (cc != null)
            {
                return cc?.GetRelativePath(di.FullName, true);
            }
            return null;
        }

        /// <summary>
        /// Provides a relative path from RootPath of the current (this) ContentCache.
        /// Note: a folder can be read-only in one ContentCache, but will have its files
        /// written to a different ContentCache - therefore this method is ill-advised
        /// when what the caller really needs is a relative path that corresponds to
        /// the folder in the previously chosen ContentCache.
        /// </summary>
        /// <param name="path">The full path to be converted</param>
        /// <returns>A relative path</returns>
        public string GetRelativePath(string path, bool isDirectory)
        {
            // Relative to the parent of RootPath, so the result starts with the root folder's
            // name. Example: root "C:\app\wwwroot" and "C:\app\wwwroot\js" as a directory gives
            // "wwwroot\js\". A full path outside that parent returns null. A path without a colon
            // only loses its leading backslash.
            if (path.Contains(":"))
            {
                // passed in value requires a little cleanup, so revert to regular expression for forward and backslashes
                string rootPath = this.RootDirectoryInfo.Parent.FullName;
                // The trailing backslash is added before the prefix test, so directory results
                // always end with "\".
                if(isDirectory == true && path.EndsWith(@"\") == false)
                {
                    path += @"\";
                }

                if (path.StartsWith(rootPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    path = path.Substring(RootDirectoryInfo.Parent.FullName.Length);
                }
                else
                {
                    return null;  // not recognized as a "managed content" file
                }
            }

            if (path.StartsWith(@"\"))
            {
                path = path.Substring(1);
            }
            return path;
        }

        /// <summary>
        /// Both relative path kinds resolve to the root folder name, which matches the first
        /// segment GetRelativePath produces.
        /// </summary>
        public string GetRootPath(PathHelper.PathType pathType)
        {
            switch (pathType)
            {
                case PathHelper.PathType.ContentCacheRoot:
                    return RootPath;

                case PathHelper.PathType.RelativeCachedPathFromRoot:
                    return RootFolderName;

                case PathHelper.PathType.DesignerGenerated:
                    return RootFolderName;

                default:
                    throw new ArgumentException(string.Format("Unexpected PathType ({0}).", pathType.ToString()));
            }
        }

        /// <summary>
        /// Returns the live Values of the inner dictionary, which keeps changing as files are
        /// reprocessed. A type with no dictionary gets a new empty list.
        /// </summary>
        public ICollection<IWebServerContentFileInfo> GetWebServerContentFileInfo(WebServerFileContentType contentType)
        {
            if (this.Cache == null || this.Cache.ContainsKey(contentType) == false)
            {
                ICollection<IWebServerContentFileInfo> resultsEmpty = new List<IWebServerContentFileInfo>();
                return resultsEmpty;
            }
            return Cache[contentType].Values;
        }
        /// <summary>
        /// Matches by WebServerContentFileInfo.GetKey(fi), not by fi itself.
        /// </summary>
        public IWebServerContentFileInfo GetWebServerContentFileInfo(WebServerFileContentType contentType, FileInfo fi)
        {
            if (this.Cache != null && this.Cache.ContainsKey(contentType) == true)
            {
                string key = WebServerContentFileInfo.GetKey(fi);
                if (Cache[contentType].ContainsKey(key) == true)
                {
                    return Cache[contentType][key];
                }
            }
            return null;
        }

        /// <summary>
        /// A null type counts across every cached type. An uncached type counts 0.
        /// </summary>
        public int GetFileCount(WebServerFileContentType? contentType = null)
        {
            int retval = 0;
            if(this.Cache == null)
            {
                return 0;
            }

            if(contentType.HasValue == true)
            {
                // if a content type was provided, then we only need to count files within that content type
                ConcurrentDictionary<string, IWebServerContentFileInfo> ccsiColl;
                if (this.Cache.TryGetValue(contentType.Value, out ccsiColl) == true)
                {
                    if (ccsiColl != null)
                    {
                        retval = ccsiColl.Count;
                    }
                }
            }
            else
            {
                // if no content type was provided, then we need to count files across all content types
                foreach(WebServerFileContentType cct in this.Cache.Keys)
                {
                    ConcurrentDictionary<string, IWebServerContentFileInfo> ccsiColl;
                    if (this.Cache.TryGetValue(cct, out ccsiColl) == true)
                    {
                        if (ccsiColl != null)
                        {
                            retval += ccsiColl.Count;
                        }
                    }
                }
            }

            return retval;
        }
        #endregion //Public Functions

        #region IDisposable implementation

        /// <summary>
        /// The watcher and timer are stopped first, so no queued notice can refill the index after
        /// it is cleared below.
        /// </summary>
        public void Dispose()
        {
            //... and stop listening for file system events
            DisposeFileWatcher();
            m_ContentManagerWatchersThread?.Dispose();            RootPath = null;
            IsReadOnly = true;
            Priority = 0;
            Cache?.Clear();
            UsageInfo?.Clear();
            CurrentSessionContent?.Clear();
        }

        public override string ToString()
        {
            return string.Format("{0} [{1} {2}]: {3}", Name, Priority, IsReadOnly == true ? "read-only" : "read/write", RootPath);
        }

        /// <summary>
        /// Two caches are equal when their names match without regard to case. Root path and
        /// priority are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ContentCache == false) return false;
            return Name.Equals((obj as ContentCache).Name, System.StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
        #endregion //IDisposable implementation

        #region ContentFileWatcher
        public FileWatcherBase.FileWatcherState FileWatcherState
        {
            get
            {
                return m_ContentFileWatcher == null ? FileWatcherBase.FileWatcherState.NeverStarted : m_ContentFileWatcher.State;            }
        }
        /// <summary>
        /// The old watcher is detached and stopped first. The timer and queue exist before events
        /// are hooked, so the first notice always has a list to go into. A non-ContentFileWatcher
        /// object leaves no watcher attached.
        /// </summary>
        public void SetContentFileWatcher(object watcher)
        {
            DisposeFileWatcher();

            m_ContentFileWatcher = watcher as ContentFileWatcher;
            StartProcessingTimer();

            HookContentFileWatcherEvents(m_ContentFileWatcher, true);
        }

        /// <summary>
        /// Stops the timer even when no watcher is set, which drops any countdown still running.
        /// </summary>
        private void DisposeFileWatcher()
        {
            StopProcessingTimer();

            if (m_ContentFileWatcher != null)
            {
                HookContentFileWatcherEvents(m_ContentFileWatcher, false);
                m_ContentFileWatcher.Stop();
                m_ContentFileWatcher = null;
            }
        }

        /// <summary>
        /// Hooks this instance to a ContentFileWatcher's one available event.
        /// </summary>
        /// <param name="fileWatcher">The ContentFileWatcher instance.</param>
        /// <param name="hook">if set to <c>true</c> the events are hooked, otherwise they are unhooked.</param>
        private void HookContentFileWatcherEvents(ContentFileWatcher fileWatcher, bool hook)
        {
            if (fileWatcher == null) return;

            // be sure to unhook, since we want to watch it from scratch
            fileWatcher.StateChanged      -= ContentFileWatcher_StateChanged;
            fileWatcher.FileTreeChanged   -= ContentFileWatcher_FileTreeChanged;
            fileWatcher.FileChanged       -= ContentFileWatcher_FileChanged;
            fileWatcher.ContentFileChanged -= ContentFileWatcher_ContentFileChanged;

            if (hook == true)
            {
                fileWatcher.StateChanged      += ContentFileWatcher_StateChanged;
                fileWatcher.FileTreeChanged   += ContentFileWatcher_FileTreeChanged;
                fileWatcher.FileChanged       += ContentFileWatcher_FileChanged;
                fileWatcher.ContentFileChanged += ContentFileWatcher_ContentFileChanged;
            }
        }

        /// <summary>
        /// Called when the ContentFileWatcher state has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FileWatcherBase.StateChangedEventArgs" /> instance containing the event data.</param>
        private void ContentFileWatcher_StateChanged(object sender, FileWatcherBase.StateChangedEventArgs e)
        {
        }

        /// <summary>
        /// A whole-tree change reprocesses every web server file, not only this cache's files.
        /// </summary>
        private void ContentFileWatcher_FileTreeChanged(object sender, System.EventArgs e)
        {
            // refresh cache to sync sizes and paths in the cache and web-server-accessible list
            ManagerAccessor.ContentManager.ProcessAllWebServerContentFiles();
        }

        private void ContentFileWatcher_FileChanged(object sender, FileWatcherBase.FileChangedEventArgs e)
        {
        }

        private void ContentFileWatcher_ContentFileChanged(object sender, ContentFileWatcher.ContentFileChangedEventArgs e)
        {
            // we don't want to log if something that we don't regularly care about has changed
            bool logVerbose = true;

            // Routine types and plain Changed notices are not recorded as significant events. Only
            // creates, deletes and renames of the other types are.
            switch (e.ContentType)
            {
                case WebServerFileContentType.Content:
                case WebServerFileContentType.Other:
                case WebServerFileContentType.Image:
                case WebServerFileContentType.Script:
                case WebServerFileContentType.String:
                    logVerbose = false;
                    break;
            }

            if (e.ChangeType == System.IO.WatcherChangeTypes.Changed)
            {
                logVerbose = false;
            }

            if(logVerbose == true)
            {
                ManagerAccessor.SecurityManagerHelper.InsertSignificantEvent("ContentManager", "ContentFileChanged", true, (string)null, null, string.Format("{0} {1}: {2}", e.ContentType.ToString(), e.ChangeType.ToString(), e.FileName));
            }

            // Folder and Content changes recache their folder at once. Only Created, Deleted and
            // Renamed do this, so a Changed notice for them is dropped. All other types are queued
            // and batched.
            if (e.ContentType == WebServerFileContentType.Content || e.ContentType == WebServerFileContentType.Folder) // NOTE: not evaluating Plugins at any FolderType granularity
            {
                if (e.ChangeType == WatcherChangeTypes.Created || e.ChangeType == WatcherChangeTypes.Deleted || e.ChangeType == WatcherChangeTypes.Renamed)
                {
                    ManagerAccessor.ContentManager.RecacheFolderContent(new DirectoryInfo(e.FileName));
                }
            }
            else
            {
                AddPendingEvent(e);
            }
        }

        /// <summary>
        /// Adds a pending file change event to a list of pending events and possibly resets the timer.
        /// </summary>
        /// <param name="e">The <see cref="ContentFileWatcher.ContentFileChangedEventArgs"/> instance containing the event data.</param>
        private void AddPendingEvent(ContentFileWatcher.ContentFileChangedEventArgs e)
        {
            // Also serializes with ProcessPendingEvents, which drains the same list under this
            // lock.
            lock (PendingEvents)
            {
                PendingEvents.Add(e);

                // Duplicates are dropped only after the queue passes the limit, to keep the list
                // from growing without end during a burst.
                if (PendingEvents.Count > PendingEventMaxCount)
                {
                    // Remove duplicates and replace the list with the non-duplicates only
                    var checkedEvents = new List<ContentFileWatcher.ContentFileChangedEventArgs>(PendingEvents);
                    checkedEvents = UniqueEvents(checkedEvents);

                    // Replace entire list
                    PendingEvents.Clear();
                    PendingEvents.AddRange(checkedEvents);
                }

                // Each notice restarts the 3000 ms countdown, so a steady trickle delays
                // processing. Once the queue stays at 100 or more, the earlier due time is kept,
                // so a large burst still gets processed.
                if (PendingEvents.Count < PendingEventMaxCount)
                {
                    ResetProcessingTimer();
                }
            }
        }

        private void StartProcessingTimer()
        {
            if (PendingEvents == null)
            {
                PendingEvents = new List<ContentFileWatcher.ContentFileChangedEventArgs>();
            }
            // Created disarmed. It first fires 3000 ms after a notice arrives.
            ProcessingTimer = new Timer(new TimerCallback(ProcessingTimerTick), null, Timeout.Infinite, Timeout.Infinite);
        }

        private void StopProcessingTimer()
        {
            if(ProcessingTimer != null)   ProcessingTimer.Dispose();
            ProcessingTimer = null;
        }

        private void ResetProcessingTimer()
        {
            // One-shot: the period is Infinite, so each Change schedules exactly one tick.
            if(ProcessingTimer != null) ProcessingTimer.Change(ProcessingTimerDelayMs, Timeout.Infinite);
        }

        private void ProcessingTimerTick(Object state)
        {
            ProcessPendingEvents();
        }

        /// <summary>
        /// Walk the list of ordered events and remove duplicate events.
        /// NOTE: because of the nature of this algorithm, the list sent in will be returned in reverse order.
        /// </summary>
        /// <param name="events">A list of change events.</param>
        /// <returns>A list change events.</returns>
        private List<ContentFileWatcher.ContentFileChangedEventArgs> UniqueEvents(List<ContentFileWatcher.ContentFileChangedEventArgs> events)
        {
            // Reversing before the distinct pass keeps the last occurrence of each notice, and the
            // second reverse restores time order. Example: A, B, A becomes B, A.
            var eventsRev = new List<ContentFileWatcher.ContentFileChangedEventArgs>(events);
            eventsRev.Reverse();

            var list = eventsRev.OrderedDistinct<ContentFileWatcher.ContentFileChangedEventArgs>(new EventComparer()).ToList();
            list.Reverse();

            return list;
        }

        /// <summary>
        /// The queue is copied and cleared under the lock, then processed outside it, so new
        /// notices can be queued during slow reprocessing.
        /// </summary>
        private void ProcessPendingEvents()
        {
            List<ContentFileWatcher.ContentFileChangedEventArgs> copy;
            lock (PendingEvents)
            {
                copy = UniqueEvents(PendingEvents);
                PendingEvents.Clear();
            }

            foreach (ContentFileWatcher.ContentFileChangedEventArgs e in copy)
            {
                // Only Deleted removes an entry. Created, Changed and Renamed all reprocess the
                // file.
                ManagerAccessor.ContentManager.ProcessWebServerContentFile(e.ContentType, e.FileName, e.ChangeType == WatcherChangeTypes.Deleted);
            }
        }

        /// <summary>
        /// The EventComparer class is used to determine if two instances of ContentFileChangedEventArgs are equal.
        /// The main purpose is to remove duplicate events from the processing queue.
        /// </summary>
        private class EventComparer : IEqualityComparer<ContentFileWatcher.ContentFileChangedEventArgs>
        {
            /// <summary>
            /// Determines whether the specified objects are equal.
            /// </summary>
            /// <param name="x">The first object of type ContentFileChangedEventArgs to compare.</param>
            /// <param name="y">The second object of type ContentFileChangedEventArgs to compare.</param>
            /// <returns>true if the specified objects are equal; otherwise, false.</returns>
            public bool Equals(ContentFileWatcher.ContentFileChangedEventArgs x, ContentFileWatcher.ContentFileChangedEventArgs y)
            {
                // It must be files that are changed otherwise they are not the same
                return ((x.ChangeType == y.ChangeType) &&
                        (x.ContentType == y.ContentType) &&
                        (x.FileName == y.FileName));
            }

            /// <summary>
            /// Returns a hash code for this instance.
            /// </summary>
            /// <param name="obj">The object of type ContentFileChangedEventArgs.</param>
            /// <returns>A hash code for this instance.</returns>
            public int GetHashCode(ContentFileWatcher.ContentFileChangedEventArgs obj)
            {
                // Overflow wraps instead of throwing. 397 spreads the three fields so that swapped
                // values hash differently.
                unchecked
                {
                    int result = obj.FileName.GetHashCode();
                    result = (result * 397) ^ obj.ChangeType.GetHashCode();
                    result = (result * 397) ^ obj.ContentType.GetHashCode();
                    return result;
                }
            }
        }
        #endregion //ContentFileWatcher
    }
}
