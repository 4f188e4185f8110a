using Valrotia.DataHubWebView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Markup;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Event args for ContentItemListLoaded event
    /// </summary>
    public class ContentItemListLoadedArgs : EventArgs
    {
        /// <summary>
        /// The content item type
        /// </summary>
        public ContentItemType ContentItemType;

        /// <summary>
        /// The list of content items
        /// </summary>
        public ContentItemList ContentItemList;

        /// <summary>
        /// Any error that occurred
        /// </summary>
        public Exception Error;

        public ContentItemListLoadedArgs(ContentItemType contentItemType, ContentItemList contentItemList, Exception error)
        {
            ContentItemType = contentItemType;
            ContentItemList = contentItemList;
            Error = error;
        }
    }

    /// <summary>
    /// Event args for ContentItemLoaded event
    /// </summary>
    public class ContentItemLoadedArgs : EventArgs
    {
        /// <summary>
        /// The content item type
        /// </summary>
        public ContentItemType ContentItemType;

        /// <summary>
        /// The content item file info
        /// </summary>
        public ContentItemFileInfo ContentItemFileInfo;

        /// <summary>
        /// Any error that occurred
        /// </summary>
        public Exception Error;

        public ContentItemLoadedArgs(ContentItemType contentItemType, ContentItemFileInfo contentItemFileInfo, Exception error)
        {
            ContentItemType = contentItemType;
            ContentItemFileInfo = contentItemFileInfo;
            Error = error;
        }
    }

    /// <summary>
    /// Event args for PageListLoaded event
    /// </summary>
    public class PagesLoadedArgs : EventArgs
    {
        /// <summary>
        /// List of pages (controls with ContentType of "Page") in the users personal app folder
        /// </summary>
        public PageList PageList;

        /// <summary>
        /// Any error that occurred. When this is set, handlers should not rely on PageList being
        /// filled.
        /// </summary>
        public Exception Error;

        public PagesLoadedArgs(PageList pageList, Exception error)
        {
            PageList = pageList;
            Error = error;
        }
    }

    /// <summary>
    /// Event args for ControlsLoaded event
    /// </summary>
    public class ControlsLoadedArgs : EventArgs
    {
        /// <summary>
        /// List of controls in the user workspace
        /// </summary>
        public ControlList ControlList;

        /// <summary>
        /// Any error that occurred
        /// </summary>
        public Exception Error;

        public ControlsLoadedArgs(ControlList controlList, Exception error)
        {
            ControlList = controlList;
            Error = error;
        }
    }

    /// <summary>
    /// Event args for ItemListLoaded event
    /// </summary>
    public class ContentItemsLoadedArgs : EventArgs
    {
        /// <summary>
        /// List of ContentItems
        /// </summary>
        public ContentItemList ItemList;

        /// <summary>
        /// Any error that occurred. When this is set, handlers should not rely on ItemList being
        /// filled.
        /// </summary>
        public Exception Error;
    }

   
    /// <summary>
    /// Event args for FileList event
    /// </summary>
    public class FileListEventArgs : EventArgs
    {
        /// <summary>
        /// List of file names (e.g. from the directory contents of a given folder)
        /// </summary>
        public string[] Files;

        /// <summary>
        /// Any error that occurred
        /// </summary>
        public Exception Error;
    }

    /// <summary>
    /// Event args for UserSettingsLoaded event
    /// </summary>
    public class UserSettingsLoadedArgs : EventArgs
    {
        /// <summary>
        /// Dictionary of setting name/value pairs
        /// </summary>
        public IDictionary<string, string> UserSettings;

        /// <summary>
        /// Any error that occurred
        /// </summary>
        public Exception Error;

        /// <summary>
        /// Ctor for UserSettingsLoadedArgs
        /// </summary>
        public UserSettingsLoadedArgs(IDictionary<string, string> userSettings, Exception e)
        {
            // Both arguments are stored as given, with no null check. Handlers should test Error
            // before reading UserSettings, since either may be null.
            UserSettings = userSettings;
            Error = e;

        }

    }

    /// <summary>
    /// Support class for general file information (e.g. packaged content item (project) metadata
    /// </summary>
    public class ControlFileInfo : DependencyObject
    {
        /// <summary>
        /// Name of control (not filename)
        /// </summary>
        public string ControlName { get; set; }

        /// <summary>
        /// Name of file (or undefined if file is not yet saved)
        /// </summary>
        public string ControlFileName { get; set; }

        /// <summary>
        /// The control file folder path (server disk canonical form)
        /// </summary>
        public string ControlFileFolder { get; set; }

        /// <summary>
        /// Unique ID for control
        /// </summary>
        public string ControlID { get; set; }

        /// <summary>
        /// Folder for browse list (browse client form)
        /// </summary>
        public string Folder { get; set; }

        /// <summary>
        /// File name for browse (browse client form)
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Owner of item (if in share folder)
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Category of item (folder name in old-style share with binned content items)
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Last edited date/time
        /// </summary>
        public string LastEditedDateTime { get; set; }

        /// <summary>
        /// Guid of user (from browse)
        /// </summary>
        public string LastEditedBy { get; set; }

        /// <summary>
        /// True if item is in personal App folder, false if not
        /// </summary>
        public bool IsPersonalItem { get; set; }

        /// <summary>
        /// True if file is zipped
        /// </summary>
        public bool IsZipped { get; set; }

        #region backup

        /// <summary>
        /// True if a companion backup snapshot file exists for this file
        /// </summary>
        public bool HasBackup { get; set; }

        /// <summary>
        /// True if this file is a backup snapshot
        /// </summary>
        public bool IsBackup { get; set; }

        /// <summary>
        /// Universal time (UTC date/time) of last edit of this file or its personal backup non-snapshot file (if it has one)
        /// </summary>
        public string BackupDateTime { get; set; }

        #endregion

        /// <summary>
        /// True if file has ReadOnly attribute (e.g. because legacy WTG project not completed/validated))
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The fully qualified file name
        /// </summary>
        public string FullName { get { return Folder + "/" + FileName; } }

    }//cls

    /// <summary>
    /// Just a strong type for list of <see cref="Valrotia.DataHubWebView.ControlFileInfo">ControlFileInfo</see>
    /// </summary>
    public class ControlListFileInfo : List<ControlFileInfo> { }


    /// <summary>
    /// Support class for a collection of controls
    /// </summary>
    [ContentProperty("Controls")]
    public class ControlList : DependencyObject, IEnumerable<ControlFileInfo>
    {

        /// <summary>
        /// Dependency property for <see cref="Valrotia.DataHubWebView.ControlList.ContentType">ContentType</see>
        /// </summary>
        public static readonly DependencyProperty ContentTypeProperty;

        /// <summary>
        /// Dependency property for <see cref="Valrotia.DataHubWebView.ControlList.User">User</see>
        /// </summary>
        public static readonly DependencyProperty UserProperty;

        /// <summary>
        /// Dependency property for <see cref="Valrotia.DataHubWebView.ControlList.Controls">Controls</see>
        /// </summary>
        public static readonly DependencyProperty ControlsProperty;
        
        /// <summary>
        /// Ctor for ControlList
        /// </summary>
        public ControlList() 
        { }

        /// <summary>
        /// Static ctor for <see cref="Valrotia.DataHubWebView.ControlList">ControlList</see> to initialize static objects
        /// </summary>
        static ControlList()
        {
            
            // ContentType dependency property
            ControlList.ContentTypeProperty = DependencyProperty.Register("ContentType",
                                                          typeof(ContentItemType),
                                                          typeof(ControlList),
                                                          null);

            // User the dependency that owns the list
            ControlList.UserProperty = DependencyProperty.Register("User",
                                                          typeof(string),
                                                          typeof(ControlList),
                                                          null);

            // Controls dependency property
            ControlList.ControlsProperty = DependencyProperty.Register("Controls",
                                                          typeof(ControlListFileInfo),
                                                          typeof(ControlList),
                                                          null);
        }

        /// <summary>
        /// Content item type of the controls in the list
        /// </summary>
        public ContentItemType ContentType
        {
            // ContentType is registered with null metadata, so before anything is set this returns
            // the default value of ContentItemType.
            get { return (ContentItemType)GetValue(ContentTypeProperty); }
            set { SetValue(ContentTypeProperty, value); }
        }

        /// <summary>
        /// User that owns the control list
        /// </summary>
        public string User
        {
            // Null until set, because no default value is registered.
            get { return (string)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }

        /// <summary>
        /// List of controls in the list
        /// </summary>
        public ControlListFileInfo Controls
        {
            // Returns null when nothing has been set, because the registration passes no default
            // metadata. The value is the list itself and is not copied, so adding to or removing
            // from it changes what enumeration returns without raising a property change.
            get { return (ControlListFileInfo)GetValue(ControlsProperty); }
            set { SetValue(ControlsProperty, value); }
        }

        #region IEnumerator


        /// <summary>
        /// IEnumerator signature
        /// </summary>
        /// <returns>IEnumerator of ControlFileInfo elements</returns>
        public IEnumerator<ControlFileInfo> GetEnumerator()
        {
            return (IEnumerator<ControlFileInfo>)Controls.GetEnumerator();
        }

        /// <summary>
        /// IEnumerator signature
        /// </summary>
        /// <returns>IEnumerator of ControlFileInfo elements</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic path must yield the same sequence as the generic one so that both
            // LINQ and plain foreach or ItemsControl binding see identical items. It shares the
            // same rule: with no list assigned, enumeration throws.
            return (System.Collections.IEnumerator)Controls.GetEnumerator();
        }

        #endregion
    }

}
