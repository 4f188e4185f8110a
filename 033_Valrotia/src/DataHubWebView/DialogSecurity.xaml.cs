#pragma warning disable 0168
#pragma warning disable 0219
using System.Windows;
using System.Windows.Controls;

namespace DataHubWebView
{
    /// <summary>
    /// Interaction logic for DialogSecurity.xaml
    /// </summary>
    public partial class DialogSecurity : BaseDialogUserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DialogSecurity()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handler for the PasswordChanged event on the PasswordBox
        /// </summary>
        /// <param name="sender">the event source</param>
        /// <param name="e">the event arguments</param>
        private void CurrentPassword_Changed(object sender, RoutedEventArgs e)
        {
            // The PasswordBox can raise this before the dialog is given its view model, so a null
            // DataContext is skipped rather than dereferenced; the password is then only picked up
            // on the next keystroke.
            if (DataContext != null)
            {
                // HACK: Since we cannot bind to the value of passwords, we have to assign it here in the code.
                (DataContext as dynamic).CurrentPassword = (sender as PasswordBox).Password;
            }
        }
        /// <summary>
        /// Handler for the PasswordChanged event on the PasswordBox
        /// </summary>
        /// <param name="sender">the event source</param>
        /// <param name="e">the event arguments</param>
        private void NewPassword_Changed(object sender, RoutedEventArgs e)
        {
            // Same late-binding rule as the current password: the view model member is resolved at
            // run time, so a view model without NewPassword fails only when the user types here.
            if (DataContext != null)
            {
                // HACK: Since we cannot bind to the value of passwords, we have to assign it here in the code.
                (DataContext as dynamic).NewPassword = (sender as PasswordBox).Password;
            }
        }

        /// <summary>
        /// Handler for the PasswordChanged event on the PasswordBox
        /// </summary>
        /// <param name="sender">the event source</param>
        /// <param name="e">the event arguments</param>
        private void RetypePassword_Changed(object sender, RoutedEventArgs e)
        {
            // The view model member is named RetypeNewPassword, not RetypePassword; a rename on
            // either side is not caught at compile time because the assignment goes through
            // dynamic.
            if (DataContext != null)
            {
                // HACK: Since we cannot bind to the value of passwords, we have to assign it here in the code.
                (DataContext as dynamic).RetypeNewPassword = (sender as PasswordBox).Password;
            }
        }
    }
}
