namespace DataHubWebView
{
    using System.Windows;

    /// <summary>
    /// <para>Interaction logic for DialogMessageBox.xaml.</para>
    /// </summary>
    public partial class DialogMessageBox : BaseDialogUserControl
    {
        /// <summary>Initializes a new instance of the <see cref="DialogMessageBox"/> class.</summary>
        public DialogMessageBox()
        {
            // The view has no code-behind logic; the message text comes entirely from the Message
            // binding.
            this.InitializeComponent();
        }
    }
}
