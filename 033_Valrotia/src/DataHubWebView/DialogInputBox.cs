namespace DataHubWebView
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// <para>Interaction logic for DialogInputBox.xaml.</para>
    /// </summary>
    public partial class DialogInputBox : BaseDialogUserControl
    {
        /// <summary>Initializes a new instance of the <see cref="DialogInputBox"/> class.</summary>
        public DialogInputBox()
        {
            // Must run before the Loaded handler, which reaches the named text box created here.
            this.InitializeComponent();
        }

        /// <summary>Event handler for the <see cref="DialogInputBoxTextBox"/> loaded event.</summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">The event args.</param>
        private void DialogInputBoxTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Gives the input box focus as soon as it is shown, which in turn selects its text
            // through the focus handler.
            this.DialogInputBoxTextBox.Focus();
        }

        /// <summary>Event handler for the <see cref="DialogInputBoxTextBox"/> keyboard focus event.</summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">The event args.</param>
        private void DialogInputBoxTextBox_GotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        /// <summary>Event handler for the <see cref="DialogInputBoxTextBox"/> mouse button event.</summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">The event args.</param>
        private void DialogInputBoxTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cast is checked, so a sender that is not a TextBox is ignored.
            TextBox textBoxSender = sender as TextBox;
            if (textBoxSender != null && !textBoxSender.IsKeyboardFocusWithin)
            {
                textBoxSender.Focus();
                // Handling the first click keeps the default mouse behaviour from collapsing the
                // selection made on focus.
                e.Handled = true;
            }
        }
    }
}
