/*
 * Runs a file watcher for one named content cache, whose name comes in as the thread Argument. Run
 * polls the content manager for that cache, starts a ContentFileWatcher on the cache's root path,
 * and hands the watcher to the cache. Dispose and Run share a lock and a disposed flag, so a
 * thread disposed while it is still searching never starts a watcher. OnTerminate stops and
 * releases the watcher.
 */
using System;
using System.IO;
using System.Threading;

namespace Valrotia.DataHub
{
    public class ContentManagerWatchersThread
        : Valrotia.ThreadClass
    {
        public String ContentCacheName { get; private set; }
        private IContentCache m_OwningContentCache;
        private ContentFileWatcher m_ContentFileWatcher;
        private readonly object m_DisposeLock = new object();
        private bool m_Disposed;
        /// <summary>
        /// Null until the owning cache has been found.
        /// </summary>
        public String RootPath { get { return m_OwningContentCache?.RootPath; } }

        public ContentManagerWatchersThread()
            : base()
        {
        }

        public override void Run()
        {
            base.Run();
            string cacheName = this.Argument as string;
            ContentCacheName = cacheName;
            SetTypeName("Content Manager File Watcher");
            SetDescription("Monitors changes to content files");
            SetLabel($"ContentCache: {cacheName}");
            SetThreadStatusAndLogMessage("Initializing", DataHubLogSeverity.Info);

            // Polls up to 50 times at 100 ms, about 5 seconds in total, because the named cache
            // may not be registered yet when this thread starts.
            for (int attempt = 0; attempt < 50 && m_OwningContentCache == null; attempt++)
            {
                m_OwningContentCache = ManagerAccessor.ContentManager.GetNamedCache(cacheName);
                if (m_OwningContentCache == null)
                {
                    Thread.Sleep(100);
                }
            }
            if (m_OwningContentCache == null)
            {
                string message = $"Unable to initialize {this.GetType().Name} (ContentCache '{cacheName}' not found).";
                SetThreadStatusAndLogMessage(message, DataHubLogSeverity.Info);
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, message);
                // If the cache is not found, the thread ends itself without creating a watcher.
                SelfTerminate();
                return;
            }

            // Holding the lock while the watcher starts means a Dispose that arrives during
            // startup waits until the watcher exists, so the OnTerminate that follows can stop it.
            lock (m_DisposeLock)
            {
                // Disposed while looking (the content manager was reinitialized), this thread
                // found the cache of the same name that replaced its own; that cache has its
                // own thread, and this one would stop the watcher it handed it when it terminates.
                if (m_Disposed)
                    return;
                Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
                StartFileWatcher();
            }
        }

        void StartFileWatcher()
        {
            SetThreadStatusAndLogMessage($"Setting path: {RootPath}", DataHubLogSeverity.Info);
            // Captured before starting so that, if the watcher is not Running, a missing folder
            // can be reported as a warning rather than an unknown error.
            DirectoryInfo folderAccessTest = new DirectoryInfo(RootPath);

            this.m_ContentFileWatcher = new ContentFileWatcher(RootPath);
            m_ContentFileWatcher.UseFullPathForFileChangedEvent = true;
            // The cache receives the watcher before Start, so it already holds it by the time the
            // watcher is running.
            m_OwningContentCache.SetContentFileWatcher(m_ContentFileWatcher);
            m_ContentFileWatcher.Start();
            if (m_ContentFileWatcher?.State == FileWatcherBase.FileWatcherState.Running)
            {
                SetThreadStatusAndLogMessage($"Monitoring {m_ContentFileWatcher.RootPath}", DataHubLogSeverity.Debug);
            }
            else
            {
                if (!folderAccessTest.Exists)
                {
                    SetThreadStatusAndLogMessage($"Path does not exist {RootPath}", DataHubLogSeverity.Warning);
                }
                else
                {
                    SetThreadStatusAndLogMessage($"Unknown error {RootPath}", DataHubLogSeverity.Error);
                }
            }
        }

        /// <summary>
        /// Safe to call more than once: after the first call the field is null and the block is
        /// skipped.
        /// </summary>
        void DisposeFileWatcher()
        {
            if (m_ContentFileWatcher != null)
            {
                SetThreadStatusAndLogMessage("FileWatcher Stopping", DataHubLogSeverity.Info);
                m_ContentFileWatcher.Stop();
                m_ContentFileWatcher = null;
                SetThreadStatusAndLogMessage("FileWatcher Disposed", DataHubLogSeverity.Info);
            }
        }

        /// <summary>
        /// Sends each message both to the thread status and to the log, tagged with the cache name.
        /// </summary>
        private void SetThreadStatusAndLogMessage(String message, DataHubLogSeverity severity = DataHubLogSeverity.Debug)
        {
            // Set the DataHub Plugin Editor (per the Status: property)...
            SetStatus(message);

            // Output useful information for DataHub tech support and/or Logging...
            String details = $"{"Content Manager File Watcher"} ({ContentCacheName}): {message}";
            ManagerAccessor.LogAndMetadataHelper.LogMessage(severity, details);
        }

        public override void Dispose()
        {
            lock (m_DisposeLock)
            {
                // Setting the flag under the lock makes a Run that has not yet reached
                // StartFileWatcher return without starting a watcher.
                m_Disposed = true;
            }
            SelfTerminate();
            base.Dispose();
        }

        public override void OnTerminate()
        {
            // The watcher is stopped before the base termination runs.
            DisposeFileWatcher();
            base.OnTerminate();
        }

    }
}
