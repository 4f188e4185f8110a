/*
 * Dialog that collects a file name, control name, category and collection name, and enables its OK
 * button only while all four pass validation. Callers preset the public fields before opening, and
 * OnOpened copies them into the text boxes. Every box is wired to one shared validator, which
 * reruns on each keystroke, raises FilenameValidationEvent when the input is valid, and then
 * updates the status line and the OK button. OK copies the texts back into the same public fields
 * and closes the dialog with a true result.
 */
namespace Valrotia.DataHubWebView {
    public partial class DialogSaveControlAs : System.Windows.Controls.ChildWindow {
        public delegate void FilenameEventHandler(object sender, FilenameValidationArgs e);
        public event FilenameEventHandler FilenameValidationEvent;
        /// <summary>
        /// These fields are input before opening and output after OK; a null value leaves the
        /// matching text box unchanged.
        /// </summary>
        public string FileName;
        public string ElementName;
        public string Category;
        public string CollectionName;

        protected override void OnOpened()
        {
        base.OnOpened();

        // Handlers are attached before the Text assignments below, so presetting a field already
        // runs validation.
        this.FileEntry.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.FileEntry_TextChanged);
        this.ControlEntry.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.FileEntry_TextChanged);
        this.CategoryEntry.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.FileEntry_TextChanged);
        this.CollectionEntry.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.FileEntry_TextChanged);
        if(FileName != null)
            this.FileEntry.Text = FileName;
        if(ElementName != null)
            this.ControlEntry.Text = ElementName;
        if(Category != null)
            this.CategoryEntry.Text = Category;
        if(CollectionName != null)
            this.CollectionEntry.Text = CollectionName;

        // Validation runs once more here so the status and OK state are set even when no field was
        // preset; the validator ignores both arguments.
        FileEntry_TextChanged(null, null);
        }

        private void FileEntry_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            string r = "[^\\w/ !@#$%^*()-_=+{}|:;',./]";
            this.WarningMessage = "";
            // Checks run in a fixed order and only the first failure is reported. For example, the
            // file name "my file" fails on its space, which is a non-word character, before the
            // other fields are checked. Collection names may also contain '/'.
            if(System.Text.RegularExpressions.Regex.IsMatch(this.FileEntry.Text, "\\W") || this.FileEntry.Text == "")
            {
                this.ValidityMessage = "Invalid file name";
                this.IsFilenameValid = false;
            }
            else if(System.Text.RegularExpressions.Regex.IsMatch(this.CollectionEntry.Text, "[^\\w/]") || this.CollectionEntry.Text == "")
            {
                this.ValidityMessage = "Invalid collection name";
                this.IsFilenameValid = false;
            }
            else if(System.Text.RegularExpressions.Regex.IsMatch(this.ControlEntry.Text, r) || this.ControlEntry.Text == "")
            {
                this.ValidityMessage = "Invalid control name";
                this.IsFilenameValid = false;
            }
            else if(System.Text.RegularExpressions.Regex.IsMatch(this.CategoryEntry.Text, r) || this.CategoryEntry.Text == "")
            {
                this.ValidityMessage = "Invalid category name";
                this.IsFilenameValid = false;
            }
            else
            {
                // Handlers receive the four texts and may change IsFilenameValid or WarningMessage
                // through the sender, because both are read only after this call.
                this.IsFilenameValid = true;
                if(this.FilenameValidationEvent != null)
                    this.FilenameValidationEvent(this, new FilenameValidationArgs(this.FileEntry.Text, this.CollectionEntry.Text, this.CategoryEntry.Text, this.ControlEntry.Text));
            }
            
            if(this.IsFilenameValid)
            {
                this.StatusField.Text = "";
                this.OKButton.IsEnabled = true;
            }
            else
            {
                this.StatusField.Text = this.ValidityMessage;
                this.OKButton.IsEnabled = false;
            }
            this.WarningField.Text = this.WarningMessage;

        }

        private void OKButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Copies the entered texts back into the public fields so the caller can read them
            // once the dialog closes with a true result.
            this.FileName = this.FileEntry.Text;
            this.ElementName = this.ControlEntry.Text;
            this.Category = this.CategoryEntry.Text;
            this.CollectionName = this.CollectionEntry.Text;
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private bool m_FilenameIsValid = false;
        public bool IsFilenameValid
        {
            get { return m_FilenameIsValid; }
            set { m_FilenameIsValid = value; }
        }

        private string m_ValidityMessage;
        public string ValidityMessage
        {
            get { return m_ValidityMessage; }
            set { m_ValidityMessage = value; }
        }

        private string m_WarningMessage;
        public string WarningMessage
        {
            get { return m_WarningMessage; }
            set { m_WarningMessage = value; }
        }
    }
}
