namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Holds all the information to identify a content item within an <see cref="Application"/>.
    /// </summary>
    public class ContentItemFileInfo 
    {
        // Fields
        /// <summary>
        /// Holds the folder that contains the element.
        /// </summary>
        private string f_folder;

        /// <summary>
        /// Holds the name of the element.
        /// </summary>
        private string f_fileName;

        /// <summary>
        /// Holds a value indicating whether this <see cref="ContentItemFileInfo"/> 
        /// is a personal content item.
        /// </summary>
        /// <value><c>true</c> if the item is personal, otherwise, <c>false</c>.</value>
        private bool f_isPersonalItem;

        /// <summary>
        /// Holds a value indicating whether this <see cref="ContentItemFileInfo"/> 
        /// is a read-only item.
        /// </summary>
        /// <value><c>true</c> if the item is read-only, otherwise, <c>false</c>.</value>
        private bool f_isReadOnly;

        /// <summary>
        /// Holds a value indicating whether the contents will be zipped before transfer.
        /// </summary>
        private bool f_zipped;

        /// <summary>
        /// Holds a value indicating whether a copy of the file is stored in Isolated Storage.
        /// </summary>
        private bool f_hasBackup;

        /// <summary>
        /// Holds a value indicating whether the value contains the name of a backup.
        /// </summary>
        private bool f_isBackup;

        // The last backup time
        private bool f_backupTime;

        public string Folder
        {
            get
            {
                return this.f_folder;
            }
            set
            {
                this.f_folder = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.f_fileName;
            }
            set
            {
                this.f_fileName = value;
            }
        }

        public bool IsPersonalItem
        {
            get
            {
                return this.f_isPersonalItem;
            }
            set
            {
                this.f_isPersonalItem = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this.f_isReadOnly;
            }
            set
            {
                this.f_isReadOnly = value;
            }
        }

        /// <summary>
        /// When true, the contents are zipped before transfer; nothing in this class checks it or
        /// does the zipping.
        /// </summary>
        public bool IsZipped
        {
            get
            {
                return this.f_zipped;
            }
            set
            {
                this.f_zipped = value;
            }
        }

        public bool HasBackup
        {
            get
            {
                return this.f_hasBackup;
            }
            set
            {
                this.f_hasBackup = value;
            }
        }

        /// <summary>
        /// IsBackup marks the name as that of a backup copy, whereas HasBackup says a copy of the
        /// file exists in Isolated Storage; the two flags are set independently.
        /// </summary>
        public bool IsBackup
        {
            get
            {
                return this.f_isBackup;
            }
            set
            {
                this.f_isBackup = value;
            }
        }

        /// <summary>
        /// This holds a bool, not a time value; callers only get true or false from it.
        /// </summary>
        public bool BackupTime
        {
            get
            {
                return this.f_backupTime;
            }
            set
            {
                this.f_backupTime = value;
            }
        }



        /// <summary>
        /// Gets the full name of the element.
        /// </summary>
        /// <value>The full name.</value>
        public string FullName
        {
            get
            {
                // The separator is always a forward slash, whatever the platform; a null Folder
                // gives "/name", and a null FileName gives "folder/".
                return this.Folder + '/' + this.FileName;
            }
        }
    }
}
