/*
 * Holds the metadata of one stored page as WPF dependency properties, so views can bind to its
 * name, folder, owner, edit history, backup and clipboard state, along with a few plain fields for
 * the page explorer and layout. Whenever the page name is read, it is derived again from the file
 * name. Equality and hashing use the folder and file name joined with a slash. Copy clones the
 * bindable metadata, and GetBackupPageConfig builds on it to describe the read-only backup of a
 * page. Raw PageData text is turned into a key-value dictionary on request, and a failed
 * conversion is logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;
using Valrotia.DataHubWebView.Resources;
using Valrotia.DataHubWebView.Controls.Helpers;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Represents a page within the system, and the set of user configuration elements specified within it.
    /// </summary>
    public class PageConfig : DependencyObject, IEquatable<PageConfig>
    {
        #region Properties

        /// <summary>
        /// Properties registered with null metadata start at the type default, which is null for
        /// strings and false for bools; only Information and PageData start as an empty string.
        /// </summary>
        public static readonly DependencyProperty PageNameProperty =
            DependencyProperty.Register("PageName", typeof(string), typeof(PageConfig), null);

        public static readonly DependencyProperty OwnerProperty =
            DependencyProperty.Register("Owner", typeof(string), typeof(PageConfig), null);

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(PageConfig), null);

        public static readonly DependencyProperty FolderProperty =
            DependencyProperty.Register("Folder", typeof(string), typeof(PageConfig), null);

        private InterfaceLayout m_InterfaceLayout;
        public InterfaceLayout InterfaceLayout
        {
            get { return m_InterfaceLayout; }
            set { 
              // Assigning a layout also points that layout's PageConfig back at this page, so the
              // two stay linked; assigning null only clears the field and leaves the previous
              // layout untouched.
              if(value != null)
              {
                value.PageConfig = this;
              }
              m_InterfaceLayout = value; 
            }
        }

        /// <summary>
        /// Backs FolderDisplayName as a plain field, so unlike the dependency properties its
        /// changes raise no property-change notification to bindings.
        /// </summary>
        private string FolderDisplayNameInternal;

        public static readonly DependencyProperty OldFolderProperty =
            DependencyProperty.Register("OldFolder", typeof(string), typeof(PageConfig), null);

        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register("FileName", typeof(string), typeof(PageConfig), null);

        public static readonly DependencyProperty OldFileNameProperty =
            DependencyProperty.Register("OldFileName", typeof(string), typeof(PageConfig), null);

        public static readonly DependencyProperty IsDirtyProperty =
            DependencyProperty.Register("IsDirty", typeof(bool), typeof(PageConfig), null);

        public static readonly DependencyProperty IsIncludedInGroupActionProperty =
            DependencyProperty.Register("IsIncludedInGroupAction", typeof(bool), typeof(PageConfig), null);

        public static readonly DependencyProperty InformationProperty =
            DependencyProperty.Register("Information", typeof(string), typeof(PageConfig), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty LastEditedByProperty =
            DependencyProperty.Register("LastEditedBy", typeof(string), typeof(PageConfig), null);

        public static readonly DependencyProperty LastEditedDateTimeProperty =
            DependencyProperty.Register("LastEditedDateTime", typeof(string), typeof(PageConfig), null);

        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.Register("HasError", typeof(bool), typeof(PageConfig), new PropertyMetadata(false));

        public static readonly DependencyProperty IsUserPageProperty =
            DependencyProperty.Register("IsUserPage", typeof(bool), typeof(PageConfig), new PropertyMetadata(false));

        public static readonly DependencyProperty PageDataProperty =
            DependencyProperty.Register("PageData", typeof(string), typeof(PageConfig), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsZippedProperty =
            DependencyProperty.Register("IsZipped", typeof(bool), typeof(PageConfig), new PropertyMetadata(false));

        public static readonly DependencyProperty HasBackupProperty =
            DependencyProperty.Register("HasBackup", typeof(bool), typeof(PageConfig), new PropertyMetadata(false));

        public static readonly DependencyProperty IsBackupProperty =
            DependencyProperty.Register("IsBackup", typeof(bool), typeof(PageConfig), new PropertyMetadata(false));

        public static readonly DependencyProperty BackupDateTimeProperty =
            DependencyProperty.Register("BackupDateTime", typeof(string), typeof(PageConfig), null);

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(PageConfig), new PropertyMetadata(false));

        public static readonly DependencyProperty PendingFileOperationConfirmationProperty =
            DependencyProperty.Register("PendingFileOperationConfirmation", typeof(FileOperation), typeof(PageConfig), null);

        public static readonly DependencyProperty IsCurrentlyCutProperty =
            DependencyProperty.Register("IsCurrentlyCut", typeof(bool), typeof(PageConfig), null);

        public string PageName
        {
            // Each read derives the name again from FileName by cutting at the last dot and stores
            // the result, so a name set directly only survives while FileName is empty or yields
            // an empty stem. For example, "Sales.v2.xml" gives "Sales.v2", "Notes" gives "Notes",
            // and ".xml" gives an empty stem, which is skipped so the stored name is returned.
            get {
                if (!string.IsNullOrEmpty(this.FileName))
                {
                    string sb = this.FileName.LastIndexOf(".") >= 0 ? this.FileName.Substring(0, this.FileName.LastIndexOf(".")) : this.FileName;
                    if (!string.IsNullOrEmpty(sb)) SetValue(PageNameProperty, sb);
                }
                return (string)GetValue(PageNameProperty);
            }
            set { SetValue(PageNameProperty, value); }
        }

        public string Owner
        {
            get { return (string)GetValue(OwnerProperty); }
            set { SetValue(OwnerProperty, value); }
        }

        /// <summary>
        /// Owner is read as organization and user split by a slash, with empty segments dropped;
        /// only exactly two parts yield a value, so "org/user" gives "org" while "user" or "a/b/c"
        /// give null.
        /// </summary>
        public string OwnerOrganization { get { var parts = Owner.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries); if (parts.Length == 2) return parts[0]; return null; } }
        /// <summary>
        /// Uses the same split as OwnerOrganization and returns the second of exactly two parts, so
        /// "org/user" gives "user".
        /// </summary>
        public string OwnerUsername { get { var parts = Owner.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries); if (parts.Length == 2) return parts[1]; return null; } }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public string Folder
        {
            get { return (string)GetValue(FolderProperty); }
            set { SetValue(FolderProperty, value); }
        }

        public string FolderDisplayName
        {
            get { return FolderDisplayNameInternal; }
            set { FolderDisplayNameInternal =  value; }
        }

        public string OldFolder
        {
            get { return (string)GetValue(OldFolderProperty); }
            set { SetValue(OldFolderProperty, value); }
        }

        public string FileName
        {
            get { return (string)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        public string OldFileName
        {
            get { return (string)GetValue(OldFileNameProperty); }
            set { SetValue(OldFileNameProperty, value); }
        }

        public bool IsDirty
        {
            get { return (bool)GetValue(IsDirtyProperty); }
            set { SetValue(IsDirtyProperty, value); }
        }

        public bool IsIncludedInGroupAction
        {
            get { return (bool)GetValue(IsIncludedInGroupActionProperty); }
            set { SetValue(IsIncludedInGroupActionProperty, value); }
        }

        public string Information
        {
            get { return (string)GetValue(InformationProperty); }
            set { SetValue(InformationProperty, value); }
        }

        public string FullName
        {
            // Joins the two values with a slash whatever they contain; a null Folder yields
            // "/Sales.xml" because string concatenation treats null as empty. This string is also
            // the identity key behind Equals and GetHashCode.
            get { return this.Folder + "/" + this.FileName; }
        }

        public string LastEditedBy
        {
            get { return (string)GetValue(LastEditedByProperty); }
            set { SetValue(LastEditedByProperty, value); }
        }

        public string LastEditedDateTime
        {
            get { return (string)GetValue(LastEditedDateTimeProperty); }
            set { SetValue(LastEditedDateTimeProperty, value); }
        }

        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }

        public bool IsPersonalItem
        {
            // The value lives in IsUserPageProperty, so code that reads or sets that dependency
            // property directly sees the same flag.
            get { return (bool)GetValue(IsUserPageProperty); }
            set { SetValue(IsUserPageProperty, value); }
        }

        public string PageData
        {
            get { return (string)GetValue(PageDataProperty); }
            set { SetValue(PageDataProperty, value); }
        }

        public bool IsZipped
        {
            get { return (bool)GetValue(IsZippedProperty); }
            set { SetValue(IsZippedProperty, value); }
        }

        public bool HasBackup
        {
            get { return (bool)GetValue(HasBackupProperty); }
            set { SetValue(HasBackupProperty, value); }
        }

        public bool IsBackup
        {
            get { return (bool)GetValue(IsBackupProperty); }
            set { SetValue(IsBackupProperty, value); }
        }

        public string BackupDateTime
        {
            get { return (string)GetValue(BackupDateTimeProperty); }
            set { SetValue(BackupDateTimeProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public FileOperation PendingFileOperationConfirmation
        {
            get { return (FileOperation)GetValue(PendingFileOperationConfirmationProperty); }
            set { SetValue(PendingFileOperationConfirmationProperty, value); }
        }

        public bool IsCurrentlyCut
        {
            get { return (bool)GetValue(IsCurrentlyCutProperty); }
            set { SetValue(IsCurrentlyCutProperty, value); }
        }

        public bool HasEverBeenSaved
        {
            // True only when both Folder and FileName are non-empty, so a page without a storage
            // location counts as never saved.
            get { return !string.IsNullOrEmpty(this.Folder) && !string.IsNullOrEmpty(this.FileName); }
        }

        #endregion

        #region dictionaries

        /// <summary>
        /// Null until assigned; nothing in this class creates or reads it.
        /// </summary>
        private List<string> expandedPropertyGroups;
        public List<string> ExpandedPropertyGroups
        {
            get { return expandedPropertyGroups; }
            set { expandedPropertyGroups = value; }
        }

        #endregion

        #region Page Explorer support

        /// <summary>
        /// Excluded from XML serialization like PageExplorerDataGridRow, so neither value survives
        /// a save and reload; the list is null until assigned.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<string> MediaToRefresh;

        #endregion

        #region Page Explorer support

        /// <summary>
        /// Holds the data grid row that shows this page in the page explorer; since it is a UI
        /// object, its property is kept out of XML serialization.
        /// </summary>
        private DataGridRow m_PageExplorerDataGridRow;
        [System.Xml.Serialization.XmlIgnore]
        public DataGridRow PageExplorerDataGridRow
        {

            get
            {
                return m_PageExplorerDataGridRow;
            }
            set
            {
                m_PageExplorerDataGridRow = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns a copy of this PageConfig.
        /// </summary>
        /// <returns>A copied PageConfig.</returns>
        public PageConfig Copy()
        {
            // Copies the bindable metadata into a new instance, but resets HasBackup to false and
            // the pending operation to None. InterfaceLayout, OldFolder, OldFileName,
            // BackupDateTime, HasError, IsCurrentlyCut, FolderDisplayName and the explorer fields
            // stay at their defaults. Because Folder and FileName carry over, the copy compares
            // equal to its source.
            return new PageConfig
            {
                PageName = this.PageName,
                Owner = this.Owner,
                Description = this.Description,
                Folder = this.Folder,
                FileName = this.FileName,
                IsDirty = this.IsDirty,
                IsIncludedInGroupAction = this.IsIncludedInGroupAction,
                Information = this.Information,
                LastEditedBy = this.LastEditedBy,
                LastEditedDateTime = this.LastEditedDateTime,
                IsPersonalItem = this.IsPersonalItem,
                PageData = this.PageData,
                IsZipped = this.IsZipped,
                HasBackup = false,
                IsBackup = this.IsBackup,
                IsReadOnly = this.IsReadOnly,
                PendingFileOperationConfirmation = FileOperation.None
            };
        }

        public string GetPermissionContext()
        {
            // Permissions are decided by folder alone, so all pages in one folder share the same
            // context.
            return this.Folder;
        }

        public PageConfig GetBackupPageConfig()
        {
            PageConfig backupPageConfig;

            // Worked example: a page with FileName "Sales.xml" yields a backup named "Sales.xml~",
            // whose PageName still reads "Sales" because the name is cut at the last dot. The
            // backup inherits HasBackup false from Copy, and its key differs from the source's, so
            // the two never compare equal.
            if (this.HasBackup)
            {
                backupPageConfig = this.Copy();
                backupPageConfig.FileName += "~";
                backupPageConfig.IsBackup = true;
                backupPageConfig.IsReadOnly = true;
            }
            else
            {
                // A page without a backup gives null, so callers must check the result before
                // using it.
                backupPageConfig = null;
            }

            return backupPageConfig;
        }

        public IDictionary<string, string> GetPageDataAsDictionary()
        {
            // Starts as an empty dictionary, so if the conversion throws, the method still returns
            // an empty dictionary instead of failing.
            IDictionary<string, string> dictionary = new Dictionary<string, string>();

            try
            {
                dictionary = new KeyValuePairStringToIDictionaryConverter().Convert(PageData, typeof(IDictionary<string, string>), null, null) as IDictionary<string, string>;
            }
            catch (Exception invalidOpEx)
            {
                // The failure is only written as a trace warning and is not rethrown to the
                // caller.
                Trace.TraceWarning(invalidOpEx.Message, true);
            }

            return dictionary;
        }

        #endregion

        #region Private methods

        // Note: You can't use 'FileName' because when retreiving a page from the local computer, 
        //       the filename can be incorrectly stored as a full physical path.
        private string Key
        {
            // Equality and hashing both go through this key, so two instances with the same folder
            // and file name count as the same page even when their other metadata differs.
            get { return this.FullName; }
        }

        #endregion

        #region Object override

        public new int GetHashCode()
        {
            // Derived from the same key that Equals compares, so pages that compare equal give
            // equal hashes here.
            return this.Key.GetHashCode();
        }

        /// <summary>
        /// Casts to object so the call resolves to the Equals(object) declared below, which holds
        /// the actual comparison.
        /// </summary>
        public bool Equals(PageConfig other) { return Equals((object)other); }

        public new bool Equals(object obj)
        {
            // Null and objects of any other type compare unequal.
            if (!(obj is PageConfig))
                return false;

            // Compares the two keys with the ordinal, case-sensitive string equality operator.
            return this.Key == (obj as PageConfig).Key;
        }

        public override string ToString()
        {
            // For example, a page in folder "Shared" with file "Sales.xml" prints as PageConfig:
            // 'Sales' ('Shared/Sales.xml').
            return string.Format("PageConfig: '{0}' ('{1}')", this.PageName, this.FullName);
        }
        #endregion
    }
}
