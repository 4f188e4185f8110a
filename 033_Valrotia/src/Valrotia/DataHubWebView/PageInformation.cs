/*
 * Bindable summary of the open page's metadata for display. Each string property compares
 * ordinally with its stored value and raises PropertyChanged only when the text changes. Under
 * this comparison null and empty count as different, and two nulls count as equal. A new instance
 * starts with a placeholder page name, and UpdatePageInfo copies the fields from a PageConfig.
 */
namespace Valrotia.DataHubWebView
{
    using global::DataHubWebView.Core;
    using System.ComponentModel;

    public class PageInformation : BaseViewModel, INotifyPropertyChanged
    {
        #region DataMembers

        private string pageName;

        public string PageName
        {
            get { return pageName; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "page" to "Page" raises an
                // event.
                if (string.Equals(pageName, value, System.StringComparison.Ordinal)) return;

                pageName = value;
                OnPropertyChanged("PageName");
            }
        }

        private string pageOwner;

        public string PageOwner
        {
            get { return pageOwner; }
            set
            {
                if (string.Equals(pageOwner, value, System.StringComparison.Ordinal)) return;

                pageOwner = value;
                OnPropertyChanged("PageOwner");
            }
        }

        private string fileName;

        public string FileName
        {
            get { return fileName; }
            set
            {
                if (string.Equals(fileName, value, System.StringComparison.Ordinal)) return;
                fileName = value;
                OnPropertyChanged("FileName");
            }
        }

        private string lastEditedInfo;

        public string LastEditedInfo
        {
            get { return lastEditedInfo; }
            set
            {
                if (string.Equals(lastEditedInfo, value, System.StringComparison.Ordinal)) return;
                lastEditedInfo = value;
                OnPropertyChanged("LastEditedInfo");
            }
        }

        private string lastEditedBy;

        public string LastEditedBy
        {
            get { return lastEditedBy; }
            set
            {
                if (string.Equals(lastEditedBy, value, System.StringComparison.Ordinal)) return;
                lastEditedBy = value;
                OnPropertyChanged("LastEditedBy");
            }
        }

        private string lastEditedDateTime;

        public string LastEditedDateTime
        {
            get { return lastEditedDateTime; }
            set
            {
                if (string.Equals(lastEditedDateTime, value, System.StringComparison.Ordinal)) return;
                lastEditedDateTime = value;
                OnPropertyChanged("LastEditedDateTime");
            }
        }

        string description;

        public string Description
        {
            get { return description; }
            set
            {
                if (string.Equals(description, value, System.StringComparison.Ordinal)) return;

                description = value;
                OnPropertyChanged("Description");
            }
        }

        private string fullname;

        public string Fullname
        {
            get { return fullname; }
            set
            {
                if (string.Equals(fullname, value, System.StringComparison.Ordinal)) return;
                fullname = value;
                OnPropertyChanged("Fullname");
            }
        }

        private string folder;

        public string Folder
        {
            get { return folder; }
            set
            {
                if (string.Equals(folder, value, System.StringComparison.Ordinal)) return;
                folder = value;
                OnPropertyChanged("Folder");
            }
        }

        #endregion DataMembers

        #region Construction

        public PageInformation()
        {
            // Goes through the setter, so the event fires during construction before any handler
            // can be attached; all other fields stay null until UpdatePageInfo.
            PageName = "New Page";
        }

        #endregion Construction

        /// <summary>
        /// Update the Page Information read on the configuration settings of the open Page.
        /// </summary>
        /// <param name="pc">The currently open Page object.</param>
        public void UpdatePageInfo(PageConfig pc)
        {
            // pc must not be null, because the first property read would throw.
            PageName = pc.PageName;
            PageOwner = pc.Owner;
            Fullname = pc.FullName;
            Folder = pc.Folder;
            FileName = pc.FileName;
            // With an editor "editor" and a time "10:30" this gives "editor (10:30)"; a null part
            // formats as empty, giving " (10:30)".
            LastEditedInfo = string.Format("{0} ({1})", pc.LastEditedBy, pc.LastEditedDateTime);
            // The combined text and its two parts are stored separately, so each raises its own
            // notification only when it changes.
            LastEditedBy = pc.LastEditedBy;
            LastEditedDateTime = pc.LastEditedDateTime;
            Description = pc.Description;
        }
    }
}
