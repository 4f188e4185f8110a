using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Valrotia;
using Valrotia.DataHub.Security;

namespace Valrotia.DataHub
{
    public class ContentManager : IContentManager
    {
        /// <summary>
        /// Internal reference to the singleton instance.
        /// </summary>
        internal static ContentManager InternalInstance { get; private set; }

        public static class FileExtensions
        {
            public const string Page = "xml";

            public const string ControlXml = "xml";

            public const string ControlXaml = "xaml";

            public const string Script = "ss";

            public const string BackupSuffix = "~";
        }

        /// <summary>
        /// The number of milliseconds between content processing cycles, where
        /// each cycle decides which files need to be read (content initialization
        /// or recaching) and actually does the reading.
        /// </summary>
        private const int CONTENT_PROCESSING_TIMER_INTERVAL_IN_MILLISECONDS = 1000;

        private List<ContentCache> m_ContentCaches;
        private string m_ConfigDir;
        private bool m_ContentFilesAlreadyProcessedOnce;
        private int lock_CurrentlyProcessingContentFiles;
        private Timer m_ProcessContentFilesTimer;

        #region Cache Tracking Variables

        private ConcurrentDictionary<string, ContentFileQueueItem> m_ContentFilesToProcess = new ConcurrentDictionary<string, ContentFileQueueItem>();
        private ConcurrentDictionary<string, ContentFileQueueItem> m_PriorityContentFilesToProcess = new ConcurrentDictionary<string, ContentFileQueueItem>();
        private int m_ProcessAllContentFileCount;

        #endregion

        #region Threading Variables



        ThreadClass m_ContentManagerThread;

        #endregion

        #region Progress Variables

        private DateTime m_ProcessAllContentStartedTimestamp;
        private int lock_ProcessWebServerContentFile;
        private bool m_ContentFilesProcessedAtLeastOnce;

        private int m_PreviousPageCount;
        private int m_PreviousFileCount;

        #endregion

        #region Significant Events Variables

        string m_PreviousStatus;

        #endregion

        /// <summary>
        /// The SynchPointReason enum lists the reasons that a ContentFileQueueItem object would be
        /// flagged as a "synch point" within the content manager's processing loop.
        /// </summary>
        private enum SynchPointReason
        {
            /// <summary>
            /// The default reason (not a synch point).
            /// </summary>
            None = 0,

            /// <summary>
            /// Indicates that all web server content files have been processed for the initial caching.
            /// </summary>
            InitialCachingComplete,

            /// <summary>
            /// Indicates that all web server content files have been processed for a recaching.
            /// </summary>
            RecachingComplete
        }

        /// <summary>
        /// A ContentFileQueueItem object indicates a piece of work to be done to process a web server content
        /// file. The object itself contains the information needed to cache the specified file. The ContentManager's 
        /// queue is managed as a dictionary of ContentFileQueueItem objects, because dictionaries allow for item removal
        /// that is not possible with the simpler queue collection.
        /// </summary>
        private class ContentFileQueueItem
        {
            /// <summary>
            /// The moment this item was created (and added to the content manager's processing queue).
            /// </summary>
            public DateTime Timestamp { get; private set; }

            public bool IsSynchPoint;
            public SynchPointReason SynchPointReason;
            
            public WebServerFileContentType ContentType;
            public FileInfo FileInfo;
            public bool RemoveOnly;

            public bool IsControlFileAssociation;
            public int RetryCount;

            /// <summary>
            /// Construct an item of the specified type.
            /// </summary>
            public ContentFileQueueItem(SynchPointReason synchPointReason)
            {
                Timestamp = DateTime.UtcNow;
                IsSynchPoint = true;
                SynchPointReason = synchPointReason;
            }

            /// <summary>
            /// Construct an item for the specified content type using the specified file.
            /// </summary>
            public ContentFileQueueItem(WebServerFileContentType contentType, FileInfo fileInfo, bool removeOnly = false, bool associateControlFile = false)
            {
                Timestamp = DateTime.UtcNow;
                ContentType = contentType;
                FileInfo = fileInfo;
                RemoveOnly = removeOnly;
            }

            /// <summary>
            /// Construct an item for control file association meta data.
            /// </summary>
            public ContentFileQueueItem(FileInfo fileInfo, bool associateControlFile)
            {
                Timestamp = DateTime.UtcNow;
                ContentType = WebServerFileContentType.PageControl;
                FileInfo = fileInfo;
                IsControlFileAssociation = true;
            }

            /// <summary>
            /// Return a readonly reference to the content cache this item's file is within. If the file is not 
            /// in a known content cache, null will be returned.
            /// </summary>
            public IContentCache ContentCache
            {
                get
                {
                    return Valrotia.DataHub.ContentCache.FindContentCache(FileInfo);
                }
            }

            /// <summary>
            /// The key under which this item is stored in a processing queue.
            /// </summary>
            public string Key
            {
                get
                {
                    if (!IsSynchPoint)
                    {
                        return (FileInfo == null)
                            ? null
                            : FileInfo.FullName;
                    }
                    else
                    {
                        // Synch point keys hold only the reason, so at most one synch point per
                        // reason can be in a queue at once.
                        return "SynchPoint: " + SynchPointReason;
                    }
                }
            }

            /// <summary>
            /// Return the object's text representation.
            /// </summary>
            public override string ToString()
            {
                if (!IsSynchPoint)
                {
                    return string.Format("{0}: {1}", ContentType, FileInfo != null ? FileInfo.FullName : "null");
                }
                else
                {
                    return "SynchPoint: " + SynchPointReason;
                }
            }

            /// <summary>
            /// Return whether this object is equal to a given object.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is ContentFileQueueItem)
                {
                    ContentFileQueueItem other = obj as ContentFileQueueItem;
                    if (this.IsSynchPoint == other.IsSynchPoint && this.SynchPointReason == other.SynchPointReason)
                    {
                        if (this.ContentCache?.Name == other.ContentCache?.Name 
                            && this.ContentType == other.ContentType
                            && this.FileInfo.FullName.Equals(other.FileInfo.FullName, StringComparison.InvariantCultureIgnoreCase)
                            && this.RemoveOnly == other.RemoveOnly)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Return a hash code for this object.
            /// </summary>
            public override int GetHashCode()
            {
                if (!IsSynchPoint)
                {
                    return string.Format("{0}|{1}|{2}|{3}", ContentCache?.Name, ContentType, FileInfo.FullName, RemoveOnly).GetHashCode();
                }
                else
                {
                    return Key.GetHashCode();
                }
            }
        }

        private ContentManager(ThreadClass thread)
        {
            m_ContentManagerThread = thread;
            m_ContentCaches = new List<ContentCache>();

            ManagerAccessor.SetContentManager(this);
        }
        /// <summary>
        /// Returns all directories that exist or may exist within the content root.
        /// </summary>
        string[] IContentManager.GetAllWebPaths()
        {
            // Create a custom dictionary so that directories can be added in any order.
            SortedList<string, DirectoryInfo> allDirectories = new SortedList<string, DirectoryInfo>();

            // Enumerate all cache roots and their directory hierarchy.
            foreach (ContentCache cache in this.ContentCaches)
            {
                DirectoryInfo root = new DirectoryInfo(cache.RootPath);
                allDirectories.Add(cache.RootPath, root);

                // Add all directories known to exist.
                foreach (DirectoryInfo di in root.SafeGetDirectories("*", SearchOption.AllDirectories))
                {
                    try
                    {
                        DirectoryInfo current = di;
                        // Walks up from each subdirectory to the cache root so every ancestor is
                        // listed once; the SortedList keeps the result sorted by path.
                        do
                        {
                            if (!allDirectories.ContainsKey(current.FullName))
                            {
                                allDirectories.Add(current.FullName, current);
                            }
                            current = current.Parent;
                        } while (current.FullName.StartsWith(cache.RootPath, StringComparison.InvariantCultureIgnoreCase));
                    }
                    catch (Exception ex)
                    {
                        ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, String.Format("Content Manager: {0} in GetAllWebPaths: Unable to enumerate directory {1} ({2}).", ex.GetType().Name, di.FullName, ex.Message));
                    }
                }
            }

            // Create and populate the list of known and potential directories.
            string[] allPaths = new string[allDirectories.Keys.Count];
            allDirectories.Keys.CopyTo(allPaths, 0);
            return allPaths;
        }

        /// <summary>
        /// Determines if the specified content type is cacheable.
        /// </summary>
        /// <param name="contentType">A <see cref="WebServerFileContentType"/> value.</param>
        bool IContentManager.IsContentTypeCached(WebServerFileContentType contentType)
        {
            // Plain HTML and the page companion types are not kept in the cache; all other types,
            // including new enum values, are.
            switch (contentType)
            {
                case WebServerFileContentType.None:
                case WebServerFileContentType.HTML:
                case WebServerFileContentType.PageComp1:
                case WebServerFileContentType.PageComp2:
                case WebServerFileContentType.PageComp3:
                    return false;
                default:
                    return true;
            }
        }

        void IContentManager.Reset()
        {
            if (m_ContentManagerThread != null)
            {
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Trace, "Content Manager: calling Initialize (per Reset)");
                m_ContentManagerThread.RunInThreadAsync(() =>
                {
                    this.Initialize(this.WebServerRootPath);
                });
            }
        }

        /// <summary>
        /// Conditionally returns whether there is an actively-running web server content cache 
        /// using <see cref="ContentCacheContentType.WebServerRoot"/>.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                lock (m_ContentCaches)
                    return m_ContentCaches.Any(cc => cc.FileWatcherState == FileWatcherBase.FileWatcherState.Running);
            }
        }

        /// <summary>
        /// Returns the current root of the web server directory, or null if not set.
        /// </summary>
        public string WebServerRootPath
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns a list of web server content caches.
        /// </summary>
        public List<IContentCache> ContentCaches
        {
            get
            {
                lock (m_ContentCaches)
                    return m_ContentCaches.OrderByDescending(x => x.Priority).Cast<IContentCache>().ToList();
            }
        }

        /// <summary>
        /// Returns the content cache with the specified name.
        /// </summary>
        public IContentCache GetNamedCache(string name)
        {
            lock (m_ContentCaches)
                return m_ContentCaches.Where(x => x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        }

        /// <summary>
        /// Return the read-only content cache with the highest priority. If no read-only
        /// content caches exist, return the one with the highest priority.
        /// </summary>
        public IContentCache GetFirstReadonlyCache()
        {
            // Both getters return null when no caches exist.
            lock (m_ContentCaches)
                if (m_ContentCaches.Any(x => x.IsReadOnly))
                    return m_ContentCaches.Where(x => x.IsReadOnly).OrderByDescending(x => x.Priority).FirstOrDefault();
                else 
                    return m_ContentCaches.OrderByDescending(x => x.Priority).FirstOrDefault();
        }

        /// <summary>
        /// Return the read-write content cache with the highest priority. If no read-write
        /// content caches exist, return the read-only one with the highest priority.
        /// </summary>
        public IContentCache GetFirstWritableCache()
        {
            lock (m_ContentCaches)
                if (!m_ContentCaches.Any(x => !x.IsReadOnly))
                    return GetFirstReadonlyCache();
                else
                    return m_ContentCaches.Where(x => !x.IsReadOnly).OrderByDescending(x => x.Priority).FirstOrDefault();
        }

        /// <summary>
        /// Adds the content cache to the list at its priority level if it is not already there.
        /// </summary>
        private void AddContentCache(ContentCache contentCache)
        {
            lock (m_ContentCaches)
            {
                // Names are unique without regard to case; a duplicate is logged and left out.
                if (m_ContentCaches.Any(cc => cc.Name.Equals(contentCache.Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    var msg = String.Format("Content Manager: AddContentCache failed because '{0}' content cache already exists!", contentCache.Name);
                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, msg);
                    return;
                }
                m_ContentCaches.Add(contentCache);
            }

            var msg2 = String.Format("Content Manager: '{0}' content cache [{1} {2}] has root '{3}'", 
                contentCache.Name, contentCache.Priority, contentCache.IsReadOnly ? "read-only" : "read/write", contentCache.RootPath);
            ManagerAccessor.LogAndMetadataHelper.LogMessage(ManagerAccessor.IsCloudConfiguration ? DataHubLogSeverity.Trace : DataHubLogSeverity.Info, msg2);
        }

        private void ClearContentCaches()
        {
            int cacheCount = 0;
            lock (m_ContentCaches)
            {
                cacheCount = m_ContentCaches?.Count ?? 0;
                // Caches are disposed under the list lock before the list is cleared.
                m_ContentCaches?.ForEach(x => x?.Dispose());
                m_ContentCaches?.Clear();
            }

            if(cacheCount > 0)
            {
                var msg2 = String.Format("Content Manager: {0} content cache{1} cleared",
                    cacheCount, (cacheCount == 1 ? null : "s"));
                ManagerAccessor.LogAndMetadataHelper.LogMessage(ManagerAccessor.IsCloudConfiguration ? DataHubLogSeverity.Trace : DataHubLogSeverity.Info, msg2);
            }
        }

        /// <summary>
        /// Return a reference to the content cache containing the file, or null if the file belongs to no known
        /// content cache.
        /// </summary>
        IContentCache IContentManager.FindContentCache(FileInfo fi)
        {
            return ContentCache.FindContentCache(fi);
        }

        /// <summary>
        /// Return a reference to the content cache containing the directory, or null if the directory belongs to no known
        /// content cache.
        /// </summary>
        IContentCache IContentManager.FindContentCache(DirectoryInfo di)
        {
            return ContentCache.FindContentCache(di);
        }

        /// <summary>
        /// Return the first content cache containing the fileName, or null if the fileName belongs to no known
        /// content cache. Caches are searched in priority order.
        /// </summary>
        IContentCache IContentManager.FindContentCache(WebServerFileContentType contentType, string fileName)
        {
            return ContentCache.FindContentCache(contentType, fileName);
        }

        /// <summary>
        /// Get the first content cache containing the <see cref="WebServerFileContentType"/>,
        /// and validate the existence of the fileName with respect to that cache. If createIfNotFound
        /// is true, and the file is not found in any cache, return a FileInfo for the placeholder.
        /// </summary>
        IContentCache IContentManager.FindContentCacheAndFileInfo(WebServerFileContentType contentType, string fileName, bool createIfNotFound, out FileInfo fi)
        {
            return ContentCache.FindContentCacheAndFileInfo(contentType, fileName, createIfNotFound, out fi);
        }

        /// <summary>
        /// Returns a fileInfo object within a content type independent of whether or not the 
        /// file itself exists within the content root. This enables <see cref="WebSerer"/> to 
        /// attempt to create a file without fear of failing to locate a "root path" for them.
        /// </summary>
        FileInfo IContentManager.GetFileInfoForWritableContentCache(FileInfo fi)
        {
            return ContentCache.GetFileInfoForWritableContentCache(fi);
        }

        /// <summary>
        /// Ensures a path with respect to a <see cref="ContentCache"/>.
        /// </summary>
        /// <param name="contentCache">A <see cref="IContentCache"/> object.</param>
        /// <param name="path">A path string to be explicitly placed relative to the contentCache.</param>
        /// <returns></returns>
        string IContentManager.EnsurePathIsExplicit(IContentCache contentCache, string path)
        {
            return ContentCache.EnsurePathIsExplicit(contentCache, path);
        }

        /// <summary>
        /// Ensures a path with respect to a <see cref="ContentCache"/>.
        /// </summary>
        /// <param name="path">A path string to be explicitly placed relative to the content cache.</param>
        /// <returns></returns>
        string IContentManager.GetContentCacheRelativePath(string path)
        {
            return ContentCache.GetContentCacheRelativePath(WebServerFileContentType.HTML, path);
        }

        /// <summary>
        /// Returns a <see cref="ContentCache"/> relative path. This can be useful
        /// when a repeated path manipulation is required across multiple caches
        /// (reading from one, writing to another).
        /// </summary>
        /// <param name="fi">A fileinfo.</param>
        string IContentManager.GetContentCacheRelativePath(FileInfo fi)
        {
            return ContentCache.GetContentCacheRelativePath(fi);
        }

        /// <summary>
        /// Whether initialization has completed.
        /// </summary>
        public bool IsInitializationComplete { get; private set; }

        /// <summary>
        /// Creates the single instance of a <see cref="ContentManager"/> object.
        /// </summary>
        internal static void CreateInstance(ThreadClass thread)
        {
            // Only one instance may run; a second call throws while the first one's thread runs.
            // One whose thread has ended (its plugin was stopped and started again) is replaced.
            if (InternalInstance == null || InternalInstance.m_ContentManagerThread.IsTerminated)
            {
                InternalInstance?.m_ProcessContentFilesTimer?.Dispose();
                InternalInstance = new ContentManager(thread);
            }
            else
            {
                throw new Exception("ContentManager has already been instantiated.");
            }
        }

        /// <summary>
        /// Initializes a queue of work (the <see cref="m_ContentCaches"/> list)
        /// that will be processed by the <see cref="ProcessContentFiles_TimerCallback"/> method.
        /// </summary>
        internal void Initialize(string webServerRootPath, string configDir = null)
        {
            Initialize_Worker(webServerRootPath, configDir);
            ProcessAllWebServerContentFiles();
            StartContentProcessingTimer();
        }

        /// <summary>
        /// Must run on the content manager thread; otherwise it logs and returns with the old state
        /// unchanged.
        /// </summary>
        private void Initialize_Worker(string webServerRootPath, string configDir = null)
        {
            if (m_ContentManagerThread == null)
            {
                SetThreadStatusAndLogMessage("Initialization failed: processing thread not set", DataHubLogSeverity.Error);
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, "Content Manager: Unable to initialize (processing thread not set)");
                return;
            }

            if (m_ContentManagerThread.ThreadID != Thread.CurrentThread.ManagedThreadId)
            {
                SetThreadStatusAndLogMessage("Initialization failed: not running on the processing thread", DataHubLogSeverity.Error);
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, "Content Manager: Unable to initialize (called on unexpected thread)");
                return;
            }

            bool isInitialization = !IsInitializationComplete;
            if (!isInitialization)
            {
                if (webServerRootPath != WebServerRootPath)
                {
                    SetThreadStatusAndLogMessage("Change to web server root path detected", DataHubLogSeverity.Trace);
                }
            }

            SetThreadStatusAndLogMessage(isInitialization ? "Initializing" : "Reinitializing", DataHubLogSeverity.Trace);

            // Mark the initialization as incomplete so that queued processing will be skipped until setup is complete.
            IsInitializationComplete = false;
            SetIsReady(false);

            StopContentProcessingTimer();

            // The root path is cleared before validation, so an invalid path leaves it null and
            // queued work fails until a valid root is set.
            WebServerRootPath = null;

            ClearContentCaches();

            if (!String.IsNullOrEmpty(configDir))
            {
                m_ConfigDir = configDir;
            }

            // Validate the web server root path.
            if (!String.IsNullOrEmpty(webServerRootPath) && Directory.Exists(webServerRootPath))
            {
                var rootInfo = new DirectoryInfo(webServerRootPath);
				WebServerRootPath = rootInfo.FullName;
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Info, String.Format("Content Manager: web server root is '{0}'", WebServerRootPath));
                ((ILogAndMetadataHelper)ManagerAccessor.SecurityManagerHelper).InsertSignificantEvent("ContentManager", "RootPathChanged", true, (string)null, null, webServerRootPath);
            }
            else if (String.IsNullOrEmpty(webServerRootPath))
            {
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, "Content Manager: web server root is null.");
            }
            else
            {
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, String.Format("Content Manager: web server root '{0}' does not exist.", webServerRootPath));
            }

            // This test is on the argument, so a non-empty path that does not exist still goes on
            // to add caches under a "null\Content" root.
            if (String.IsNullOrEmpty(webServerRootPath))
            {
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, "Content Manager: content caches will not be added until WebServerRootPath is valid.");
            }
            else
            {
                var contentRoot = String.Format("{0}\\{1}", WebServerRootPath, "Content");
                var lockFiles = !ManagerAccessor.IsCloudConfiguration;
                ContentCacheContentType contentType = ContentCacheContentType.WebServerRoot;
                if (ManagerAccessor.IsCloudConfiguration)
                {
                    contentType |= (ContentCacheContentType.DataVisibilityWriter | ContentCacheContentType.WebAppWriter);
                }
                // The web server root cache has priority 1, and the User cache has priority 2;
                // higher priority is listed first in ContentCaches.
                ContentCache wsrCache = new ContentCache("WebServerRoot", contentRoot, contentType, lockFiles, 1);
                AddContentCache(wsrCache);

                // The User cache is only added for non-cloud setups with a config directory; the
                // WebContent\Content folders are created when missing.
                if (!ManagerAccessor.IsCloudConfiguration && !String.IsNullOrWhiteSpace(m_ConfigDir))
                {
                    var configRoot = new DirectoryInfo(m_ConfigDir);
                    if (configRoot.Exists)
                    {
                        DirectoryInfo[] dirs = configRoot.SafeGetDirectories("WebContent", SearchOption.TopDirectoryOnly);
                        DirectoryInfo widDirInfo = null;
                        if (dirs.Length > 0)
                        {
                            widDirInfo = dirs[0];
                        }
                        else
                        {
                            ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Info, String.Format("Content Manager: creating config directory content root '{0}'", "WebContent"));
                            widDirInfo = configRoot.CreateSubdirectory("WebContent");
                        }

                        dirs = widDirInfo.SafeGetDirectories("Content", SearchOption.TopDirectoryOnly);
                        DirectoryInfo cntDirInfo = null;
                        if (dirs.Length > 0)
                        {
                            cntDirInfo = dirs[0];
                        }
                        else
                        {
                            ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Info, String.Format("Content Manager: creating config directory content root '{0}/{1}'", "WebContent", "Content"));
                            cntDirInfo = widDirInfo.CreateSubdirectory("Content");
                        }
                        var userContentRoot = cntDirInfo.FullName;

                        contentType = ContentCacheContentType.WebAppWriter | ContentCacheContentType.DataVisibilityWriter;
                        ContentCache configCache = new ContentCache("User", userContentRoot, contentType, false, 2);
                        AddContentCache(configCache);
                    }
                    else
                    {
                        ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, String.Format("Content Manager: config directory '{0}' does not exist", m_ConfigDir));
                    }
                }
            }

            if (!String.IsNullOrEmpty(WebServerRootPath))
            {
                SetThreadStatusAndLogMessage("Updating metadata", DataHubLogSeverity.Info);
                ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("ContentManager.WebServerRootPath", WebServerRootPath);
                foreach (var cache in this.ContentCaches)
                {
                    ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata(String.Format("{0}[{1}]", "ContentManager.ContentRootPath", cache.Name), cache.RootPath);
                }

                UpdateApplicationFileMetadata("Desktop WebView", "webapp\\webview\\DataHubWebView.exe", emitLogMessages: false);
                UpdateApplicationFileMetadata("Mobile WebView", "html5\\lib\\lormelin\\dist\\lormelin.js", emitLogMessages: false);
                UpdateApplicationFileMetadata("Remote Config", "webapp\\configui\\RemoteConfig.exe", emitLogMessages: false);
                UpdateApplicationFileMetadata("Web App Download Manager", "webapp\\manager\\WebAppManagerInstaller.exe", emitLogMessages: false);
                UpdateSilverlightWebViewMetadata(emitLogMessages: false);
            }

            // Set even when no valid root was found, so later full passes still run over whatever
            // caches exist.
            IsInitializationComplete = true;
            SetThreadStatusAndLogMessage("Initialized", DataHubLogSeverity.Trace);
        }

        private void UpdateApplicationFileMetadata(string appName, string filePath, bool emitLogMessages = true)
        {
            try
            {
                if (emitLogMessages)
                {
                    SetThreadStatusAndLogMessage(String.Format("Updating {0} metadata", appName), DataHubLogSeverity.Info);
                }

                FileInfo fi = null;
                string path = ManagerAccessor.ContentManager.WebServerRootPath;
                if (!String.IsNullOrEmpty(path))
                {
                    if (!path.EndsWith("\\"))
                    {
                        path += "\\";
                    }

                    path += filePath;
                    fi = new FileInfo(path);
                }

                bool exists = fi?.Exists ?? false;
                UpdateApplicationFileMetadata(appName, exists, exists ? fi.Length : (long?)null, exists ? fi.LastWriteTimeUtc : (DateTime?)null);
            }
            catch (Exception ex)
            {
                if (emitLogMessages)
                {
                    SetThreadStatusAndLogMessage(String.Format("Updating {0} metadata -- FAILED: {1}", appName, ex.Message), DataHubLogSeverity.Trace);
                }
            }
        }

        private void UpdateApplicationFileMetadata(string appName, bool exists, long? size, DateTime? timestamp)
        {
            string safeAppName = appName.Replace(" ", String.Empty);
            ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata(String.Format("Applications.{0}.FileExists", safeAppName), exists.ToString());
            // A missing file reports size 0 and leaves out the timestamp key, so an older
            // timestamp value is kept.
            ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata(String.Format("Applications.{0}.FileSize", safeAppName), size.GetValueOrDefault().ToString());
            if (timestamp.HasValue)
            {
                ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata(String.Format("Applications.{0}.FileTimestamp", safeAppName), timestamp.Value.ToString("yyyy-MM-dd HH:mm"));
            }
        }

        private void UpdateSilverlightWebViewMetadata(bool emitLogMessages = true)
        {
            try
            {
                if (emitLogMessages)
                {
                    SetThreadStatusAndLogMessage("Updating WebView metadata", DataHubLogSeverity.Info);
                }

                FileInfo fi = null;
                string path = ManagerAccessor.ContentManager.WebServerRootPath;
                string name = "DataHubWebView.dll";
                if (!String.IsNullOrEmpty(path))
                {
                    if (!path.EndsWith("\\"))
                    {
                        path += "\\";
                    }

                    path += "Silverlight\\DataHubWebView.xap";
                    fi = new FileInfo(path);
                }

                if (fi != null && fi.Exists)
                {
                    ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("Applications.SilverlightWebView.XapExists", bool.TrueString);
                    ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("Applications.SilverlightWebView.XapSize", fi.Length.ToString());
                    ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("Applications.SilverlightWebView.XapTimestamp", fi.LastWriteTimeUtc.ToString("yyyy-MM-dd HH:mm"));

                    // The whole XAP is read into memory to look for the DLL entry by name,
                    // ignoring case.
                    var entry = GetZipEntry(fi, name);
                    if (entry != null)
                    {
                        ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("Applications.SilverlightWebView.DllExists", bool.TrueString);
                        ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("Applications.SilverlightWebView.DllSize", entry.Size.ToString());
                        // Zip entry times are local, so they are converted to UTC to match the XAP
                        // timestamp.
                        ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("Applications.SilverlightWebView.DllTimestamp", entry.DateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm"));
                    }
                    else
                    {
                        ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("Applications.SilverlightWebView.DllExists", bool.FalseString);
                        ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("Applications.SilverlightWebView.DllSize", "0");
                    }
                }
                else
                {
                    ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("Applications.SilverlightWebView.XapExists", bool.FalseString);
                    ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("Applications.SilverlightWebView.XapSize", "0");
                }
            }
            catch (Exception ex)
            {
                if (emitLogMessages)
                {
                    SetThreadStatusAndLogMessage(String.Format("Updating WebView metadata -- FAILED: {0}", ex.Message), DataHubLogSeverity.Trace);
                }
            }
        }

        private bool IsThreadOkay()
        {
            return m_ContentManagerThread != null && m_ContentManagerThread.ThreadID == Thread.CurrentThread.ManagedThreadId;
        }

        internal void StartContentProcessingTimer()
        {
            // Each public entry point re-posts itself to the content manager thread when called
            // from another thread, so queue and timer changes only happen there.
            if (!IsThreadOkay())
            {
                if (m_ContentManagerThread != null)
                {
                    m_ContentManagerThread.RunInThreadAsync(() => { this.StartContentProcessingTimer(); });
                }
                else
                {
                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, "Content Manager: StartContentProcessingTimer was called before m_ContentManagerThread was set.");
                }
                return;
            }

            if (m_ProcessContentFilesTimer == null)
            {
                int interval = CONTENT_PROCESSING_TIMER_INTERVAL_IN_MILLISECONDS;
                // The first tick comes one interval after start and repeats each second; an
                // existing timer is kept.
                m_ProcessContentFilesTimer = new Timer(ProcessContentFiles_TimerCallback, null, interval, interval);
            }
        }

        internal void StopContentProcessingTimer()
        {
            if (!IsThreadOkay())
            {
                if (m_ContentManagerThread != null)
                {
                    m_ContentManagerThread.RunInThreadAsync(() => { this.StopContentProcessingTimer(); });
                }
                else
                {
                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, "Content Manager: StopContentProcessingTimer was called before m_ContentManagerThread was set.");
                }
                return;
            }

            // The timer is stopped before it is disposed, so no new ticks fire; a tick already
            // running still finishes its pass.
            m_ProcessContentFilesTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            m_ProcessContentFilesTimer?.Dispose();
            m_ProcessContentFilesTimer = null;
        }

        public bool IsReady { get; private set; }
        private void SetIsReady(bool value)
        {
            if(IsReady != value)
            {
                IsReady = value;
                ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("ContentManager.IsReady", IsReady.ToString());
                SetThreadStatusAndLogMessage(IsReady ? "Ready" : "Not ready", DataHubLogSeverity.Trace);
            }
        }

        /// <summary>
        /// Queues all files currently in the web content folder for reprocessing.
        /// </summary>
        public void ProcessAllWebServerContentFiles()
        {
            if (!IsThreadOkay())
            {
                if (m_ContentManagerThread != null)
                {
                    m_ContentManagerThread.RunInThreadAsync(() => { this.ProcessAllWebServerContentFiles(); });
                }
                else
                {
                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, "Content Manager: ProcessAllWebServerContentFiles was called before m_ContentManagerThread was set.");
                }
                return;
            }

            try
            {
                if (IsInitializationComplete)
                {
                    // Both queues are cleared before the full re-queue, so pending single-file
                    // requests are replaced by the full pass.
                    m_ProcessAllContentFileCount = 0;
                    m_ProcessAllContentStartedTimestamp = DateTime.UtcNow;

                    ContentCaches.ForEach(x => x.InitializeContentCache());

                    m_PriorityContentFilesToProcess.Clear();
                    m_ContentFilesToProcess.Clear();

                    // Count all existing content files to process.
                    SetThreadStatusAndLogMessage("Queueing all files", DataHubLogSeverity.Info);
                    foreach (var cache in ContentCaches)
                    {
                        if (cache.RootDirectoryInfo.Exists)
                        {
                            var files = cache.RootDirectoryInfo.SafeGetFiles("*.*", SearchOption.AllDirectories);
                            // This count covers every file, including uncached types, and is the
                            // figure reported in the initial cache metric.
                            m_ProcessAllContentFileCount += files.Length;
                        }
                    }

                    // Process all existing content files.
                    SetThreadStatusAndLogMessage("Processing all files", DataHubLogSeverity.Info);

                    ContentCaches.ForEach(x => ProcessWebServerContentFiles(x));

                    // The synchpoint signals that all existing content files have been processed for caching.
                    var workitem = new ContentFileQueueItem(m_ContentFilesAlreadyProcessedOnce ? SynchPointReason.RecachingComplete : SynchPointReason.InitialCachingComplete);
                    m_ContentFilesToProcess.TryAdd(workitem.Key, workitem);
                }
            }
            catch (Exception ex)
            {
                SetThreadStatusAndLogMessage(String.Format("{0}: {1}", ex.GetType().Name, ex.Message), DataHubLogSeverity.Trace);
            }
        }

        /// <summary>
        /// Queues a content file to be processed.
        /// </summary>
        public void ProcessWebServerContentFile(WebServerFileContentType contentType, string fileName, bool removeOnly = false)
        {
            if (!IsThreadOkay())
            {
                if (m_ContentManagerThread != null)
                {
                    m_ContentManagerThread.RunInThreadAsync(() => { this.ProcessWebServerContentFile(contentType, fileName, removeOnly); });
                }
                else
                {
                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, "Content Manager: ProcessWebServerContentFile was called before m_ContentManagerThread was set.");
                }
                return;
            }

            ProcessWebServerContentFile(contentType, new FileInfo(fileName), isPriority: true, removeOnly: removeOnly);
        }

        /// <summary>
        /// Queues all contents within a folder to be re-cached.
        /// </summary>
        public void RecacheFolderContent(DirectoryInfo di)
        {
            if (!IsThreadOkay())
            {
                if (m_ContentManagerThread != null)
                {
                    m_ContentManagerThread.RunInThreadAsync(() => { this.RecacheFolderContent(di); });

                }
                else
                {
                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, "Content Manager: RecacheFolderContent was called before m_ContentManagerThread was set.");
                }
                return;
            }

            try
            {
                // Cached entries under the folder are queued for removal first, then current files
                // are queued again; a file that still exists replaces its remove-only item by
                // path.
                RemoveCachedFolderContent(di);
                ProcessWebServerContentFiles(di);
            }
            catch (Exception e)
            {
                SetThreadStatusAndLogMessage(String.Format("{0}: {1}", e.GetType().Name, e.Message), DataHubLogSeverity.Trace);
            }
        }

        /// <summary>
        /// Queues all files within the content cache to be processed.
        /// </summary>
        private void ProcessWebServerContentFiles(IContentCache contentCache)
        {
            ProcessWebServerContentFiles(contentCache.RootDirectoryInfo);
        }

        private void ProcessWebServerContentFiles(DirectoryInfo di)
        {
            if (IsInitializationComplete && di.Exists)
            {
                FileInfo[] allFiles = di.SafeGetFiles("*.*", SearchOption.AllDirectories);

                var extXaml = ".xaml";
                // XAML files are queued first, then by extension and path; because each item is
                // timestamped when queued, this is also the order in which one pass processes
                // them.
                foreach (FileInfo fi in allFiles
                    .OrderByDescending(fi => fi.Extension.Equals(extXaml))
                    .ThenBy(c => c.Extension)
                    .ThenBy(c => c.FullName))
                {
                    try
                    {
                        WebServerFileContentType contentType = WebServerContentFileInfo.GetContentTypeFromFileName(fi);
                        ProcessWebServerContentFile(contentType, fi);
                    }
                    catch (Exception ex)
                    {
                        ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, String.Format("Content Manager: Unable to process file '{0}' - {1}: {2}.", fi.FullName, ex.GetType().Name, ex.Message));
                    }
                }
            }
        }

        /// <summary>
        /// Conditionally queues a file based on the content type, if the <see cref="ContentManager.WebServerRootPath"/>
        /// is valid. The file may be designated at the "priority", meaning it will be processed before any other
        /// non-priority file. When processing occurs, the file's existing cache entry will be removed, and it will 
        /// only be re-added if the file exists.
        /// </summary>
        private void ProcessWebServerContentFile(WebServerFileContentType contentType, FileInfo fi, bool isPriority = false, bool removeOnly = false)
        {
            // Ignore Directory objects (no Length property).
            if (fi.Exists && fi.Attributes.HasFlag(FileAttributes.Directory))
                return;

            var workitem = new ContentFileQueueItem(contentType, fi, removeOnly, associateControlFile: false);
            try
            {
                while (true)
                {
                    // A spin lock built on an interlocked flag keeps the remove-then-add across
                    // both queues atomic, so one file never ends up in both queues at once; a
                    // waiting caller retries every 100 ms.
                    if (Interlocked.CompareExchange(ref lock_ProcessWebServerContentFile, 1, 0) == 0)
                    {
                        try
                        {
                            // Changes to the same file can be queued up frequently, so we need to make sure 
                            // no duplicates or conflicting items end up in these cached work queues. Does the 
                            // priority queue already have an entry for this file? If so, remove it since we
                            // are about to (possibly) add a potentially differnt workitem to the priority queue.
                            ContentFileQueueItem otherItem;
                            // Both queues are keyed by full path, so a newer request for the same
                            // file always replaces the older one, whatever its priority or
                            // remove-only flag.
                            if (m_PriorityContentFilesToProcess.ContainsKey(workitem.FileInfo.FullName))
                            {
                                if (!m_PriorityContentFilesToProcess.TryRemove(workitem.FileInfo.FullName, out otherItem))
                                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, String.Format("Content Manager: Unexpected failure trying to remove duplicate work item '{0}' from priority queue.", workitem.FileInfo.FullName));
                            }

                            // Does the normal queue already have an entry for this file? If so, remove it since 
                            // we are about to (possibly) add a potentially differnt workitem to the normal queue.
                            if (m_ContentFilesToProcess.ContainsKey(workitem.FileInfo.FullName))
                            {
                                if (!m_ContentFilesToProcess.TryRemove(workitem.FileInfo.FullName, out otherItem))
                                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, String.Format("Content Manager: Unexpected failure trying to remove duplicate work item '{0}' from normal queue.", workitem.FileInfo.FullName));
                            }

                            // Add the priority workitem or the normal workitem to the appropriate queue.
                            if (isPriority)
                            {
                                if (!m_PriorityContentFilesToProcess.TryAdd(workitem.FileInfo.FullName, workitem))
                                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, String.Format("Content Manager: Unexpected failure trying to add work item '{0}' to priority queue.", workitem.FileInfo.FullName));
                            }
                            else
                            {
                                if (!m_ContentFilesToProcess.TryAdd(workitem.FileInfo.FullName, workitem))
                                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, String.Format("Content Manager: Unexpected failure trying to add work item '{0}' to normal queue.", workitem.FileInfo.FullName));
                            }
                            break; // while (true)
                        }
                        finally
                        {
                            Interlocked.Exchange(ref lock_ProcessWebServerContentFile, 0);
                        }
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception ex)
            {
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, String.Format("Content Manager: Unable to process file '{0}' - {1}: {2}.", workitem.FileInfo.FullName, ex.GetType().Name, ex.Message));
            }
        }

        /// <summary>
        /// Processes queued web server content files.
        /// </summary>
        private void ProcessContentFiles_TimerCallback(object sender)
        {
            // Timer callbacks run on thread-pool threads; the interlocked flag lets only one pass
            // be queued to the content manager thread at a time, and ticks that find it set are
            // skipped.
            if (ManagerAccessor.ContentManager == null || m_ContentManagerThread == null)
                return;

            if (Interlocked.CompareExchange(ref lock_CurrentlyProcessingContentFiles, 1, 0) == 0)
            {
                m_ContentManagerThread.RunInThreadAsync(() => { this.ProcessContentFiles_TimerCallback_Worker(); });
            }
        }

        /// <summary>
        /// Runs on the content manager thread after the timer callback has claimed
        /// lock_CurrentlyProcessingContentFiles; the finally block always releases it, so a throw
        /// here cannot stop later ticks from processing.
        /// </summary>
        private void ProcessContentFiles_TimerCallback_Worker()
        {
            try
            {
                if (m_PriorityContentFilesToProcess.Count == 0 && m_ContentFilesToProcess.Count == 0)
                {
                    SetIdleStatus();
                    return;
                }

                SetThreadStatusAndLogMessage(String.Format("Processing (total files: {0}; priority: {1})", m_ContentFilesToProcess.Count, m_PriorityContentFilesToProcess.Count), 
                    (m_ContentFilesProcessedAtLeastOnce ? DataHubLogSeverity.Info : DataHubLogSeverity.Trace));
                m_ContentFilesProcessedAtLeastOnce = true;

                // Take a snapshot of the priority work queue.
                var priorityQueue = new Queue<ContentFileQueueItem>(m_PriorityContentFilesToProcess.Values.OrderBy(item => item.Timestamp));

                // Take A snapshot of the normal work queue.
                var normalQueue = new Queue<ContentFileQueueItem>(m_ContentFilesToProcess.Values.OrderBy(item => item.Timestamp));

                while (priorityQueue.Count > 0 || normalQueue.Count > 0)
                {
                    // Get the next workitem from the priority queue if possible; otherwise get the next
                    // from the normal queue.
                    bool isPriority = priorityQueue.Count > 0;
                    ContentFileQueueItem workitem = (isPriority ? priorityQueue : normalQueue).Dequeue();

                    // Remove the workitem from the actual concurrent queue. It may no longer be there
                    // if it just got removed by some other thread, or if it was a priority workitem that
                    // got removed when the file was processed as part of the normal queue.
                    var queue = isPriority ? m_PriorityContentFilesToProcess : m_ContentFilesToProcess;
                    ContentFileQueueItem removed;
                    // Removal is by key, so if the file was queued again after the snapshot, the
                    // newer item is what is processed; the snapshot copy only supplies the key.
                    if (queue.TryRemove(workitem.Key, out removed))
                    {
                        // Check for synch points in the processing queue that can be used for this status/metadata updates.
                        if (removed.IsSynchPoint)
                        {
                            if (removed.SynchPointReason == SynchPointReason.InitialCachingComplete || 
                                removed.SynchPointReason == SynchPointReason.RecachingComplete)
                            {
                                // The synch point sits at the end of the normal queue, so
                                // remaining normal items mean files were queued behind it; a fresh
                                // synch point with a new timestamp moves it back to the end.
                                if (normalQueue.Count > 0)
                                {
                                    // There are more normal files to process before we can declare the recaching is complete.
                                    // Re-queue this synchpoint (at the end of the normal queue) for another check after processing
                                    // any new files.
                                    var newItem = new ContentFileQueueItem(removed.SynchPointReason);
                                    m_ContentFilesToProcess.TryAdd(newItem.Key, newItem);
                                }
                                else
                                {
                                    // The elapsed format keeps only seconds and milliseconds, so a
                                    // pass of 75.5 seconds reads as "15.5"; minutes are dropped.
                                    string elapsed = DateTime.UtcNow.Subtract(m_ProcessAllContentStartedTimestamp).ToString("ss\\.FFF");
                                    string metaValue = String.Format("{0} file{1} in {2} seconds", m_ProcessAllContentFileCount, m_ProcessAllContentFileCount == 1 ? "" : "s", elapsed);
                                    ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("ContentManager.InitialCacheMetric", metaValue);

                                    int pageCount = ContentCaches.Sum(x => x.GetFileCount(WebServerFileContentType.PageContent));
                                    int fileCount = ContentCaches.Sum(x => x.GetFileCount());

                                    string cachesDesc = String.Format("{0} content cache{1} containing {2} page{3}, {4} total file{5}",
                                        ContentCaches.Count, ContentCaches.Count == 1 ? "" : "s",
                                        pageCount, pageCount == 1 ? "" : "s",
                                        fileCount, fileCount == 1 ? "" : "s");

                                    bool isInitialCaching = removed.SynchPointReason == SynchPointReason.InitialCachingComplete;
                                    string desc = String.Format("{0} ({1})", isInitialCaching ? "Web content initial caching complete" : "Web content recaching complete", cachesDesc);

                                    SetThreadStatusAndLogMessage(desc, DataHubLogSeverity.Info);
                                    m_PreviousPageCount = pageCount;
                                    m_PreviousFileCount = fileCount;

                                    // Later full passes queue a RecachingComplete synch point
                                    // instead of InitialCachingComplete once this is set.
                                    m_ContentFilesAlreadyProcessedOnce = true;
                                    SetIsReady(true);

                                    // Notify the web view clients that the web content has been recached.
                                    ManagerAccessor.SecurityManagerMessaging.SendMessageToClientByClientType(
                                        new String[] { "WebView Client", "WebView Client (mobile)" },
                                        "EventNotification", new String[] { "WebContentRecached" });
                                    ManagerAccessor.LogAndMetadataHelper.InsertSignificantEvent("ContentManager",
                                        isInitialCaching ? "WebContentCached" : "WebContentRecached", true, (string)null, null, cachesDesc);
                                }
                            }
                        }
                        else
                        {
                            // Clients are told about single-file changes only after the first
                            // synch point has set IsReady, so the initial pass sends no per-file
                            // notifications.
                            bool notifyClients = (ManagerAccessor.ContentManager?.IsReady ?? false);
                            bool syncd = ProcessWebServerContentFile(removed, notifyClients);

                            if (!syncd)
                            {
                                // A failed item is put back under its own key with its count kept;
                                // it is tried at most four times in all (first try plus three
                                // retries) and then dropped with a warning.
                                removed.RetryCount++;
                                if (removed.RetryCount <= 3)
                                {
                                    // Re-adding to the live queue leaves it for the next tick,
                                    // because this pass works only from the snapshot.
                                    queue.TryAdd(removed.Key, removed);
                                }
                                else
                                {
                                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, String.Format("Content Manager: Aborted work item '{0}' after 3 attempts.", workitem.FileInfo.FullName));
                                }
                            }
                        }
                    }
                    else
                    {
                        // The work item was in the queue when we entered the loop, but it was no
                        // longer in the queue when we tried to grab it. This might be possible if 
                        // another thread modified the queue (this is a very long running task), or
                        // if a workitem was added to the priority queue AND the normal queue. If 
                        // this is a serious concern, we could toss all the content files that 
                        // are still here into m_ContentFilesToProcess and just restart the timer.
                        ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Info, String.Format("Content Manager: Unable to dequeue work item '{0}' from {1} queue. Processing will resume on the next timer tick.",
                            workitem.IsSynchPoint ? workitem.SynchPointReason.ToString() : workitem.FileInfo.FullName, isPriority ? "priority" : "normal"));
                        // The pass stops at the first missing item, and the rest of the snapshot
                        // stays in the live queues for the next tick.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, String.Format("Content Manager: {0} while processing files: {1}", ex.GetType().Name, ex.Message));
            }
            finally
            {
                Interlocked.Exchange(ref lock_CurrentlyProcessingContentFiles, 0);
            }
        }

        /// <summary>
        /// Conditionally processes a <see cref="WebServerFileContentType"/> file by either 
        /// removing a new or changed file from the cache (if it is deleted) or invoking a cache-add
        /// (if it is new or changed).
        /// </summary>
        private bool ProcessWebServerContentFile(ContentFileQueueItem workitem, bool notifyClients)
        {
            // Returning false makes the caller retry; a file outside every known cache, or a null
            // root path, uses up its retries and is then dropped.
            if (workitem?.ContentCache == null || String.IsNullOrEmpty(WebServerRootPath))
                return false;

            try
            {
                WebServerFileContentType contentType;
                FileInfo fi;
                bool removeOnly;

                switch (workitem.ContentType)
                {
                    case WebServerFileContentType.PageComp1:
                    case WebServerFileContentType.PageComp2:
                    case WebServerFileContentType.PageComp3:
                        // Companion files (PageComp1-3) are never cached themselves; they re-read
                        // the primary content file named by their backup name, always in refresh
                        // mode.
                        contentType = WebServerContentFileInfo.GetPrimaryContentType(workitem.ContentType);
                        fi = new FileInfo(FileOperations.GetContentFileNameFromBackup(workitem.FileInfo.FullName));
                        removeOnly = false;
                        break;

                    default:
                        contentType = workitem.ContentType;
                        fi = workitem.FileInfo;
                        removeOnly = workitem.RemoveOnly;
                        break;
                }

                // Content types with no dictionary in the cache, such as uncached types, count as
                // a success without doing anything.
                if (workitem.ContentCache.Cache.ContainsKey(contentType))
                {
                    ConcurrentDictionary<string, IWebServerContentFileInfo> files = workitem.ContentCache.Cache[contentType];

                    if (files != null)
                    {
                        string key = WebServerContentFileInfo.GetKey(fi);
                        IWebServerContentFileInfo cachedFileInfo = null;
                        IWebServerContentFileInfo fileInfo = null;
                        files.TryGetValue(key, out cachedFileInfo);

                        // Remove only mode will happen if the file was deleted.
                        if (!removeOnly)
                        {
                            // Exists?
                            if (fi != null
                                && fi.Exists
                                && !fi.Attributes.HasFlag(FileAttributes.Hidden)
                                && !fi.Directory.Attributes.HasFlag(FileAttributes.Hidden))
                            {
                                // Process again (refresh in cache)
                                fileInfo = WebServerContentFileInfo.Create(contentType, fi);
                                // The indexer adds or replaces, so a refresh of a cached file
                                // always overwrites the earlier entry.
                                files[key] = fileInfo;
                            }
                            else
                            {
                                // Remove from cache
                                files.TryRemove(key, out cachedFileInfo);
                            }
                        }
                        else
                        {
                            // Remove from cache
                            files.TryRemove(key, out cachedFileInfo);
                        }
                        
                        if (notifyClients)
                        {
                            // Added and removed come from whether an entry existed before and
                            // after; a remove of a file that was never cached gives a change type
                            // of 0 and sends no notification.
                            var added = cachedFileInfo == null && fileInfo != null;
                            var removed = cachedFileInfo != null && fileInfo == null;

                            var changed = removed || added;
                            var editChanged = false;
                            
                            if (cachedFileInfo != null && fileInfo != null)
                            {
                                changed |= cachedFileInfo.IsReadOnly != fileInfo.IsReadOnly;
                                changed |= cachedFileInfo.LastEditedDateTime != fileInfo.LastEditedDateTime;
                                changed |= cachedFileInfo.FileAttributes != fileInfo.FileAttributes;
                                
                                // ChangedEdit also reacts to a size change, which alone does not
                                // set Changed.
                                editChanged |= cachedFileInfo.LastEditedDateTime != fileInfo.LastEditedDateTime;
                                editChanged |= cachedFileInfo.Length != fileInfo.Length;
                            }

                            string controlId = null;

                            // If Control File Then Need ControlId
                            if (workitem.ContentType == WebServerFileContentType.PageControl)
                            {
                                var cachedControlInfo = cachedFileInfo as IWebServerControlFileInfo;
                                var controlInfo = fileInfo as IWebServerControlFileInfo;
                                // For a removed control the old entry gives the ControlID, because
                                // there is no new entry.
                                controlId = cachedControlInfo != null ? cachedControlInfo.ControlID : controlInfo?.ControlID;
                            }

                            // Control File Association
                            if (workitem.ContentType == WebServerFileContentType.PageXaml)
                            {
                                // A XAML change is reported with the ID of the control that points
                                // at it, preferring user content over organization content over
                                // the rest.
                                var xamlFilename = fileInfo != null ? fileInfo.FileName : cachedFileInfo?.FileName;

                                // All relevant controls within (priority) user -> org -> wsr
                                var controlInfo = workitem.ContentCache.Cache[WebServerFileContentType.PageControl].Values.OfType<IWebServerControlFileInfo>()
                                    .Where(c => c.ControlFileName != null && c.ControlFileName.Equals(xamlFilename, StringComparison.InvariantCultureIgnoreCase))
                                    .OrderByDescending(c => c.IsContentUser)
                                    .ThenByDescending(c => c.IsContentOrganization)
                                    .FirstOrDefault();

                                if(controlInfo != null)
                                {
                                    controlId = controlInfo.ControlID;
                                }
                            }                            

                            ContentFileChangedType changeType = 0;
                            if (added)
                            {
                                changeType |= ContentFileChangedType.Added;
                            }
                            if (removed)
                            {
                                changeType |= ContentFileChangedType.Removed;
                            }
                            if (changed)
                            {
                                changeType |= ContentFileChangedType.Changed;
                            }
                            if (editChanged)
                            {
                                changeType |= ContentFileChangedType.ChangedEdit;
                            }
                            
                            if (changeType != 0)
                            {
                                ManagerAccessor.SecurityManagerWebContent.WebServerContentFileChanged(contentType, fi, changeType, controlId);
                            }
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public string GetClientPlatformFromSessionType(SessionTypes sessionType)
        {
            switch (sessionType)
            {
                case SessionTypes.SilverlightClient:
                    return "Silverlight";
                case SessionTypes.HTMLClient:
                    return "HTML5";
                default:
                    return null;
            }
        }

        private void RemoveCachedFolderContent(DirectoryInfo di, bool isPriority = false)
        {
            try
            {
                if (IsInitializationComplete)
                {
                    IContentCache cache = ContentCache.FindContentCache(di);
                    string folderPrefix = di.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

                    foreach (WebServerFileContentType key in Enum.GetValues(typeof(WebServerFileContentType)))
                    {
                        if (cache.Cache.ContainsKey(key))
                        {
                            ConcurrentDictionary<string, IWebServerContentFileInfo> files = cache.Cache[key];

                            if (files != null)
                            {
                                // Create a copy of the key collection.
                                String[] keys = new String[files.Keys.Count];
                                files.Keys.CopyTo(keys, 0);

                                foreach (string fileName in keys)
                                {
                                    // Prefix match is case-sensitive and includes the trailing
                                    // separator, so sibling folders that share the prefix are not matched.
                                    if (fileName.StartsWith(folderPrefix))
                                    {
                                        var fileInfo = files[fileName];
                                        if(fileInfo != null && fileInfo.FileInfo != null)
                                        {
                                            // Folder removals go into the normal queue unless
                                            // isPriority is set.
                                            ProcessWebServerContentFile(key, fileInfo.FileInfo, isPriority, true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // don't crash
            }
        }

        private void SetIdleStatus()
        {
            // Update content metadata values only when the totals change.
            foreach (ContentCache contentCache in ContentCaches)
            {
                // Page count
                var count = contentCache.GetFileCount(WebServerFileContentType.PageContent);
                // Metadata is written only when a count or the report changes, so an idle tick
                // every second does not repeat upserts.
                if (count != contentCache.PreviousReportedPageCount)
                {
                    contentCache.PreviousReportedPageCount = count;
                    ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata(String.Format("{0}[{1}]", "ContentManager.CachedPageCount", contentCache.Name), count.ToString());
                }

                // File count
                count = contentCache.GetFileCount();
                if (count != contentCache.PreviousReportedFileCount)
                {
                    contentCache.PreviousReportedFileCount = count;
                    ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata(String.Format("{0}[{1}]", "ContentManager.CachedFileCount", contentCache.Name), count.ToString());
                }

                // XML report
                var xmlDoc = new StringBuilder();
                // The timestamp placeholder is replaced only after comparing, so the time alone
                // never makes the report count as changed.
                xmlDoc.AppendFormat("<DataHubReport Title=\"ContentManager Cache\" TotalFileCount=\"{0}\" TimestampUtc=\"@@@ts\">\n", contentCache.GetFileCount());
                xmlDoc.Append("\t<ContentTypes>\n");

                foreach (WebServerFileContentType fct in typeof(WebServerFileContentType).GetEnumValues())
                {
                    count = contentCache.GetFileCount(fct);
                    if (count > 0)
                    {
                        xmlDoc.AppendFormat("\t\t<ContentType Name=\"{0}\" Count=\"{1}\" />\n", fct.ToString(), count);
                    }
                }
                xmlDoc.Append("\t</ContentTypes>\n");
                xmlDoc.Append("</DataHubReport>");

                string xml = xmlDoc.ToString();
                if (xml != contentCache.PreviousReportedReport)
                {
                    contentCache.PreviousReportedReport = xml;
                    xml = xml.Replace("@@@ts", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm"));
                    ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata(String.Format("{0}[{1}]", "ContentManager.ReportXml", contentCache.Name), xml);
                }
            }

            // Detects when content has changed and emits a debug
            // message when the content manager successfully enters the "idle" state.
            int cachedPageCount = ContentCaches.Sum(x => x.PreviousReportedPageCount);
            int fileCount = ContentCaches.Sum(x => x.PreviousReportedFileCount);
            var info = String.Format("Idle ({0} page{1}; {2} total file{3})",
                cachedPageCount, cachedPageCount == 1 ? "" : "s",
                fileCount, fileCount == 1 ? "" : "s");

            if (info != m_PreviousStatus)
            {
                m_PreviousStatus = info;
                ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("ContentManager.Status", info);
            }

            if(m_ContentManagerThread != null && m_ContentManagerThread.GetStatus() != info)
            {
                m_ContentManagerThread.SetStatus(info);
            }
        }

        private void SetThreadStatusAndLogMessage(string message, DataHubLogSeverity severity = DataHubLogSeverity.Trace)
        {
            if (m_ContentManagerThread != null && !m_ContentManagerThread.IsTerminated)
            {
                m_ContentManagerThread.SetStatus(message);
            }
            ManagerAccessor.LogAndMetadataHelper.LogMessage(severity, "Content Manager: " + message);
            ManagerAccessor.LogAndMetadataHelper.UpsertDataHubMetadata("ContentManager.Status", message);
        }

        public FileInfo GetFileInfoForContentFile(WebServerFileContentType contentType, string fileName, bool createIfNotFound = false)
        {
            // Normalize the file path, since this is called directly by webcontent folder file operations.
            fileName = PathHelper.ConvertToFilePath(fileName);

            FileInfo fi;
            IContentCache cache = ContentCache.FindContentCacheAndFileInfo(contentType, fileName, createIfNotFound, out fi);

            if (fi != null)
            {
                return fi;
            }

            if (createIfNotFound)
            {
                // The path is built from the parent of the writable cache's root, so fileName has
                // to include the content folder part.
                return new FileInfo(String.Format("{0}/{1}", GetFirstWritableCache().RootDirectoryInfo.Parent.FullName, fileName));
            }

            return null;
        }

        public ICollection<IWebServerContentFileInfo> GetWebServerContentFileInfo(WebServerFileContentType contentType)
        {
            Dictionary<string, IWebServerContentFileInfo> fileInfos = new Dictionary<string, IWebServerContentFileInfo>();

            foreach (ContentCache cache in ContentCaches)
            {
                if (cache.Cache != null && cache.Cache.ContainsKey(contentType))
                {
                    ConcurrentDictionary<string, IWebServerContentFileInfo> files = cache.Cache[contentType];

                    foreach (string key in files.Keys)
                    {
                        // Caches are walked in priority order, so for the same key the
                        // higher-priority cache's entry wins.
                        if (!fileInfos.ContainsKey(key))
                            fileInfos.Add(key, files[key]);
                    }
                }
            }

            return fileInfos.Values;
        }

        public IWebServerContentFileInfo GetWebServerContentFileInfo(WebServerFileContentType contentType, FileInfo fi)
        {
            foreach (ContentCache cache in ContentCaches)
            {
                if (cache.Cache != null && cache.Cache.ContainsKey(contentType))
                {
                    var key = WebServerContentFileInfo.GetKey(fi);
                    if (cache.Cache[contentType].ContainsKey(key))
                    {
                        return cache.Cache[contentType][key];
                    }
                }
            }
            return null;
        }

        private static ICSharpCode.SharpZipLib.Zip.ZipEntry GetZipEntry(FileInfo fi, string name)
        {
            if (fi != null && fi.Exists)
            {
                // The stream is not disposed, and the returned entry stays valid after the search
                // ends.
                MemoryStream s1 = new MemoryStream(File.ReadAllBytes(fi.FullName));
                ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(s1);
                var entry = s.GetNextEntry();
                while (entry != null)
                {
                    if (entry.Name != null && entry.Name.Equals(name, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return entry;
                    }
                    entry = s.GetNextEntry();
                }
            }
            return null;
        }
    }
}
