/*
 * View model for a save-page dialog, carrying a combo box label, file name, folder name and its
 * display text, a list of target folders and a view over the available pages. Every setter skips
 * equal values and otherwise calls OnPropertyChanged with its property name. Pages can only be
 * assigned through SetPages, which wraps a plain collection in its default WPF collection view.
 * The constructor sets up a resizable, manually sized window and an empty folder list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows;

namespace DataHubWebView.Core
{
    public class SavePageDialogViewModel : BaseDialogViewModel
    {
        private string _comboBoxLabel;
        private string _fileName;
        private string _folderName;
        private string _folderDisplayName;
        /// <summary>
        /// Starts as an empty list from the constructor, so bindings do not begin from null.
        /// </summary>
        private List<string> _targetFolders;
        /// <summary>
        /// Kept as an ICollectionView so sorting, filtering and current-item tracking apply to the
        /// view and not to the source collection.
        /// </summary>
        private ICollectionView _pages;

        public string ComboBoxLabel
        {
            get
            {
                return _comboBoxLabel;
            }
            set
            {
                if (string.Equals(this._comboBoxLabel, value))
                {
                    return;
                }
                this._comboBoxLabel = value;
                this.OnPropertyChanged(nameof(ComboBoxLabel));
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                if (string.Equals(this._fileName, value))
                {
                    return;
                }
                this._fileName = value;
                this.OnPropertyChanged(nameof(FileName));
            }
        }

        public string FolderName
        {
            get
            {
                return _folderName;
            }
            set
            {
                if (string.Equals(this._folderName, value))
                {
                    return;
                }
                this._folderName = value;
                this.OnPropertyChanged(nameof(FolderName));
            }
        }

        public string FolderDisplayName
        {
            get
            {
                return _folderDisplayName;
            }
            set
            {
                if (string.Equals(this._folderDisplayName, value))
                {
                    return;
                }
                this._folderDisplayName = value;
                this.OnPropertyChanged(nameof(FolderDisplayName));
            }
        }

        public List<string> TargetFolders
        {
            get
            {
                return _targetFolders;
            }
            set
            {
                // List<string> does not override Equals, so this is a reference check: adding or
                // removing items in the existing list raises no notification, and only assigning a
                // different list instance does.
                if (object.Equals(this._targetFolders, value))
                {
                    return;
                }
                this._targetFolders = value;
                this.OnPropertyChanged(nameof(TargetFolders));
            }
        }

        public ICollectionView Pages
        {
            get
            {
                return _pages;
            }
            // The setter is private, so outside code has to go through SetPages.
            private set
            {
                if (object.Equals(this._pages, value))
                {
                    return;
                }
                this._pages = value;
                this.OnPropertyChanged(nameof(Pages));
            }
        }

        /// <summary>
        /// CollectionViewSource.GetDefaultView returns the shared default view for a source, so
        /// passing the same collection again yields the same view, the equality check in the setter
        /// matches, and no change is raised.
        /// </summary>
        public void SetPages(IEnumerable collection)
        {
            this.Pages = CollectionViewSource.GetDefaultView(collection);
        }

        /// <summary>
        /// Configures the window chrome inherited from the base class and creates the initial empty
        /// folder list.
        /// </summary>
        public SavePageDialogViewModel()
        {
            // CanResizeWithGrip lets the user resize the window and shows a resize grip, and
            // Manual sizing stops the window from sizing itself to its content.
            this.ResizeMode = ResizeMode.CanResizeWithGrip;
            this.SizeToContent = SizeToContent.Manual;
            this.TargetFolders = new List<string>();
        }
    }
}
