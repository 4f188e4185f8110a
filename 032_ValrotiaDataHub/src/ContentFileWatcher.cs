/*
 * Extends FileWatcherBase so each file change reported under the root also carries a content type.
 * The base turns FileSystemWatcher notifications into FireFileChangedEvent calls, and the override
 * here raises ContentFileChanged with a type looked up from the file name. Nothing is reported
 * until Start is called on the base.
 */
using System;
using System.Collections.Concurrent;
using System.IO;

namespace Valrotia.DataHub
{
    /// <summary>
    /// Watches the DataHub's content folder for changes to any file.
    /// </summary>
    public class ContentFileWatcher : FileWatcherBase
    {
        #region Events (1)

        public event EventHandler<ContentFileChangedEventArgs> ContentFileChanged;

        #endregion Events

        #region Constructors (1)

        public ContentFileWatcher(string path) : base(path, "*.*")
        {
        }

        #endregion Constructors

        #region Other Methods (1)

        /// <summary>
        /// A rename reaches this method twice, first as Deleted for the old name and then as
        /// Created for the new one. The filename is a full path unless
        /// UseFullPathForFileChangedEvent is cleared.
        /// </summary>
        protected override void FireFileChangedEvent(string filename, WatcherChangeTypes changeType)
        {
            // Calling the base first raises FileChanged before ContentFileChanged for the same
            // change.
            base.FireFileChangedEvent(filename, changeType);

            if (ContentFileChanged != null)
            {
                ContentFileChanged.Invoke(this, new ContentFileChangedEventArgs(filename, changeType, WebServerContentFileInfo.GetContentTypeFromFileName(filename)));
            }
        }

        #endregion Other Methods

        #region Nested type: ContentFileChangedEventArgs

        public class ContentFileChangedEventArgs : EventArgs
        {
            #region Fields (3)

            public string FileName;
            public WatcherChangeTypes ChangeType;
            public WebServerFileContentType ContentType;

            #endregion Fields

            #region Constructors (1)

            public ContentFileChangedEventArgs(string filename, WatcherChangeTypes changeType, WebServerFileContentType contentType)
            {
                FileName = filename;
                ChangeType = changeType;
                ContentType = contentType;
            }

            #endregion Constructors
        }

        #endregion Nested type: ContentFileChangedEventArgs
    }
}
