/*
 * Code-behind for the trace filter dialog that links the filter text box to its "contains text"
 * check box. Checking enables the box and focuses it, unchecking disables it, and focusing it
 * selects all of its text.
 */
using System.Windows;
using System.Windows.Controls;

namespace DataHubWebView
{
    /// <summary>
    /// Interaction logic for DialogTraceFilterConfiguration.xaml
    /// </summary>
    public partial class DialogTraceFilterConfiguration : BaseDialogUserControl
    {
        public DialogTraceFilterConfiguration()
        {
            InitializeComponent();
        }

        private void PopupDialogContentTraceFilterContainsText_Checked(object sender, RoutedEventArgs e)
        {
            this.PopupDialogContentTraceFilterText.IsEnabled = true;
            // Focus raises GotFocus, so the existing filter text ends up selected and the first
            // keystroke replaces it.
            this.PopupDialogContentTraceFilterText.Focus();
        }

        private void PopupDialogContentTraceFilterContainsText_Unchecked(object sender, RoutedEventArgs e)
        {
            this.PopupDialogContentTraceFilterText.IsEnabled = false;
        }

        private void PopupDialogContentTraceFilterText_GotFocus(object sender, RoutedEventArgs e)
        {
            this.PopupDialogContentTraceFilterText.SelectAll();
        }
    }
}
