namespace DataHubWebView
{
    using System.Windows;

    /// <summary>
    /// <para>Interaction logic for DialogMessageHistory.xaml.</para>
    /// </summary>
    public partial class DialogMessageHistory : BaseDialogUserControl
    {
        /// <summary>Initializes a new instance of the <see cref="DialogMessageHistory"/> class.</summary>
        public DialogMessageHistory()
        {
            // The grid generates its columns from the Messages items, so no column setup is needed
            // here.
            this.InitializeComponent();
        }
    }
}
