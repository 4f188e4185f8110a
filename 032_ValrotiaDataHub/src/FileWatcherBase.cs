using System;
using System.IO;
using System.Threading;

namespace Valrotia.DataHub
{
    /// <summary>
    /// Base for folder watchers: wraps a FileSystemWatcher, reports each file change through
    /// FileChanged, reports its own lifecycle through StateChanged, and offers a debounced
    /// FileTreeChanged for subclasses to raise.
    /// </summary>
    public abstract class FileWatcherBase
    {
        #region Fields (8)

        protected FileSystemWatcher m_FileWatcher;
        /// <summary>
        /// Stays NeverStarted until Start finds the root folder; Stop does nothing while it still
        /// holds that value.
        /// </summary>
        protected FileWatcherState _State = FileWatcherState.NeverStarted;
        /// <summary>
        /// UTC time of the latest FireFileTreeChangedEvent call; the worker waits until this is at
        /// least five seconds old.
        /// </summary>
        protected DateTime m_FileTreeChangedEventLastCalled;
        /// <summary>
        /// Null whenever no debounce is pending; the worker disposes it and sets it back to null
        /// once the event fires.
        /// </summary>
        protected Timer m_FileTreeChangedTimer;

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler FileTreeChanged;
        public event EventHandler<FileChangedEventArgs> FileChanged;

        #endregion Fields

        #region Constructors (2)

        protected FileWatcherBase()
        {
        }

        /// <summary>
        /// Neither argument is checked here; an empty or missing RootPath only shows up later, when
        /// Start logs a warning.
        /// </summary>
        public FileWatcherBase(string rootPath, string filter)
        {
            RootPath = rootPath;
            Filter = filter;
        }

        #endregion Constructors

        #region Properties (5)

        public string RootPath { get; protected set; }

        public string Filter { get; protected set; }

        /// <summary>
        /// raise the FileChanged event with the Full path to the file (if true) or just the filename
        /// </summary>
        public bool UseFullPathForFileChangedEvent = true;

        /// <summary>
        /// The state of the FileWatcher instance.
        /// 
        /// When this value is set, the StateChanged event is fired with the new state.
        /// </summary>
        public FileWatcherState State
        {
            get { return _State; }
            // Each assignment raises StateChanged, even when the new value equals the old one.
            private set
            {
                _State = value;
                FireStateChanged();
            }
        }

        #endregion Properties

        #region Other Methods (19)

        /// <summary>
        /// Indicator of how the FileWatcher instance has been stopped or has never been started
        /// </summary>
        public enum FileWatcherState
        {
            /// <summary>
            /// Caller never started the FileWatcher instance
            /// </summary>
            NeverStarted,

            /// <summary>
            /// FileWatcherInstance is starting
            /// </summary>
            Starting,

            /// <summary>
            /// Directory watch is runing
            /// </summary>
            Running,

            /// <summary>
            /// Caller stopped the FileWatcher
            /// </summary>
            Stopped
        }

        /// <summary>
        /// Starts directory watching, if the directory exists.
        /// </summary>
        public void Start()
        {
            try
            {
                // A missing root is logged as a warning and leaves State unchanged, so a watcher
                // that never started can still report NeverStarted.
                if (new DirectoryInfo(RootPath).Exists)
                {
                    State = FileWatcherState.Starting;

                    // Each call creates a new watcher and does not dispose the previous one, so
                    // callers should Stop before calling Start again.
                    m_FileWatcher = new FileSystemWatcher(RootPath, Filter);
                    // Events are enabled before the handlers are attached, so changes in that
                    // short window raise no FileChanged.
                    m_FileWatcher.EnableRaisingEvents = true;
                    m_FileWatcher.IncludeSubdirectories = true;
                    m_FileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.LastWrite;

                    // These removals are no-ops on a brand-new instance; each handler ends up
                    // attached exactly once.
                    m_FileWatcher.Changed -= FileWatcher_Changed;
                    m_FileWatcher.Created -= FileWatcher_Created;
                    m_FileWatcher.Deleted -= FileWatcher_Deleted;
                    m_FileWatcher.Renamed -= FileWatcher_Renamed;
                    m_FileWatcher.Disposed -= FileWatcher_Disposed;

                    m_FileWatcher.Changed += FileWatcher_Changed;
                    m_FileWatcher.Created += FileWatcher_Created;
                    m_FileWatcher.Deleted += FileWatcher_Deleted;
                    m_FileWatcher.Renamed += FileWatcher_Renamed;
                    m_FileWatcher.Disposed += FileWatcher_Disposed;

                    // Running is set only once every handler is attached; any exception before
                    // this point is logged, and the state may stay at Starting.
                    State = FileWatcherState.Running;
                }
                else
                {
                    ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warning, string.Format("Unable to start FileWatcher: path does not exist ({0})", RootPath));
                }
            }
            catch (Exception ex)
            {
                ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, string.Format("Unable to start FileWatcher: {0} ({1})", ex.Message, RootPath));
            }
        }

        /// <summary>
        /// Stops directory watching, if not already stopped
        /// </summary>
        public void Stop()
        {
            // A watcher that was never started raises no StateChanged here, and Stop is not
            // guarded against being called twice.
            if (State != FileWatcherState.NeverStarted)
            {
                State = FileWatcherState.Stopped;

                if (m_FileWatcher != null)
                {
                    // Disposing raises the watcher's Disposed event, which sets State to Stopped a
                    // second time, so StateChanged may fire twice.
                    m_FileWatcher.Dispose();
                }
            }
        }

        /// <summary>
        /// Fires the StateChanged event with the new State of the FileWatcher instance
        /// </summary>
        protected virtual void FireStateChanged()
        {
            // Handlers run synchronously on the thread that set State, which can be a
            // FileSystemWatcher callback thread.
            if (StateChanged != null)
            {
                StateChanged.Invoke(this, new StateChangedEventArgs(State));
            }
        }

        /// <summary>
        /// Fires the FileChanged event when a file has changed
        /// </summary>
        /// <param name="sender">FileSystemWatcher that found the file changed</param>
        /// <param name="e">Information about the file that changed</param>
        protected virtual void FileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            FireFileChangedEvent(UseFullPathForFileChangedEvent ? e.FullPath : e.Name, WatcherChangeTypes.Changed);
        }

        /// <summary>
        /// Fires the FileChanged event when a file is created
        /// </summary>
        /// <param name="sender">FileSystemWatcher that found the new file</param>
        /// <param name="e">Information about the new file</param>
        protected virtual void FileWatcher_Created(object sender, FileSystemEventArgs e)
        {
            FireFileChangedEvent(UseFullPathForFileChangedEvent ? e.FullPath : e.Name, WatcherChangeTypes.Created);
        }

        /// <summary>
        /// Fires the FileChanged event when a file is deleted
        /// </summary>
        /// <param name="sender">FileSystemWatcher that found the missing file</param>
        /// <param name="e">Information about the missing file</param>
        protected virtual void FileWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            FireFileChangedEvent(UseFullPathForFileChangedEvent ? e.FullPath : e.Name, WatcherChangeTypes.Deleted);
        }

        /// <summary>
        /// Fires the FileChanged event when a file is renamed
        /// </summary>
        /// <param name="sender">FileSystemWatcher that found the renamed file</param>
        /// <param name="e">Information about the renamed file</param>
        protected virtual void FileWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            // A rename is reported as two events, first a Deleted for the old name and then a
            // Created for the new one, so listeners need no separate rename case.
            FireFileChangedEvent(UseFullPathForFileChangedEvent ? e.OldFullPath : e.OldName, WatcherChangeTypes.Deleted);
            FireFileChangedEvent(UseFullPathForFileChangedEvent ? e.FullPath : e.Name, WatcherChangeTypes.Created);
        }

        /// <summary>
        /// Sets State to FileWatcherState.Stopped
        /// </summary>
        protected virtual void FileWatcher_Disposed(object sender, EventArgs e)
        {
            // Fires after Stop disposes the watcher, so Stop reports Stopped twice.
            State = FileWatcherState.Stopped;
        }

        /// <summary>
        /// Strips the watcher's filter suffix and any trailing backslash from the given path,
        /// and ensures a non-empty result starts with a backslash.
        /// </summary>
        protected string GetRootRelativePath(string filename)
        {
            // Throws if Start never created m_FileWatcher. The filter suffix is removed only by an
            // exact match: with Filter "*.*", "\a\b\*.*" becomes "\a\b".
            if (filename.EndsWith(m_FileWatcher.Filter))
            {
                filename = filename.Substring(0, filename.Length - m_FileWatcher.Filter.Length);
            }

            // Only one trailing backslash is removed, so "\a\\" becomes "\a\".
            if (filename.EndsWith(@"\"))
            {
                filename = filename.Substring(0, filename.Length - 1);
            }

            // An empty result stays empty and gets no leading backslash; otherwise, for example,
            // "a\b" becomes "\a\b".
            if (filename != string.Empty && !filename.StartsWith(@"\"))
            {
                filename = @"\" + filename;
            }

            return filename;
        }

        /// <summary>
        /// Fires the FileChanged event for the given file and kind of change
        /// </summary>
        /// <param name="filename">The file that changed</param>
        /// <param name="changeType">The kind of change</param>
        protected virtual void FireFileChangedEvent(string filename, WatcherChangeTypes changeType)
        {
            if (FileChanged != null)
            {
                FileChanged.Invoke(this, new FileChangedEventArgs(filename, changeType));
            }
        }

        /// <summary>
        /// Raises the FileTreeChanged event after a few seconds, but only once if called
        /// multiple times in this pause while collecting other file tree changed events.
        /// </summary>
        protected virtual void FireFileTreeChangedEvent()
        {
            // Every call pushes the deadline back, so a steady stream of changes delays the event
            // until five quiet seconds have passed.
            m_FileTreeChangedEventLastCalled = DateTime.UtcNow;

            if (m_FileTreeChangedTimer == null)
            {
                // Ticks once a second starting immediately; only one timer exists per debounce
                // period.
                m_FileTreeChangedTimer = new Timer(FireFileTreeChangedEvent_Worker, null, 0, 1000);
            }
        }

        /// <summary>
        /// Runs on a thread-pool timer thread, so FileTreeChanged handlers are invoked off the
        /// caller's thread.
        /// </summary>
        protected void FireFileTreeChangedEvent_Worker(object state)
        {
            // For example, a last call at 10:00:00 fires on the first tick at or after 10:00:05.
            if (DateTime.UtcNow.Subtract(m_FileTreeChangedEventLastCalled).TotalSeconds >= 5)
            {
                // The null check is not atomic with the reset below, so overlapping ticks are not
                // fully excluded.
                if (m_FileTreeChangedTimer != null)
                {
                    // Stops further ticks before disposing, so no callback is scheduled after the
                    // event is raised.
                    m_FileTreeChangedTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    m_FileTreeChangedTimer.Dispose();
                    m_FileTreeChangedTimer = null;

                    if (FileTreeChanged != null)
                    {
                        FileTreeChanged.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }
        #endregion Other Methods

        #region Nested type: StateChangedEventArgs

        public class StateChangedEventArgs : EventArgs
        {
            #region Fields (1)

            public FileWatcherState State;

            #endregion Fields

            #region Constructors (1)

            public StateChangedEventArgs(FileWatcherState state)
            {
                State = state;
            }

            #endregion Constructors
        }

        #endregion Nested type: StateChangedEventArgs

        #region Nested type: FileChangedEventArgs

        public class FileChangedEventArgs : EventArgs
        {
            #region Fields (2)

            public string FileName;
            public WatcherChangeTypes ChangeType;

            #endregion Fields

            #region Constructors (1)

            public FileChangedEventArgs(string filename, WatcherChangeTypes changeType)
            {
                FileName = filename;
                ChangeType = changeType;
            }

            #endregion Constructors
        }

        #endregion Nested type: FileChangedEventArgs

        #region Nested type: PathChangedEventArgs

        public class PathChangedEventArgs : EventArgs
        {
            #region Fields (1)

            public string Path;

            #endregion Fields

            #region Constructors (1)

            public PathChangedEventArgs(string path)
            {
                Path = path;
            }

            #endregion Constructors
        }

        #endregion Nested type: PathChangedEventArgs
    }
}
