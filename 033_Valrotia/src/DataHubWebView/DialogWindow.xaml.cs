/*
 * Hosts dialog content in a window bound to a DialogWindowViewModel, closes on Escape and takes
 * its starting size from the view model once loaded.
 */
using System.Windows;
using System.Windows.Input;

namespace DataHubWebView
{
    /// <summary>
    /// Interaction logic for DialogWindow.xaml
    /// </summary>
    public partial class DialogWindow : Window
    {
        private DialogWindowViewModel mViewModel;
        private void DialogWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels from the window down, so Escape closes the window before a
            // focused child control gets the key.
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        public DialogWindowViewModel ViewModel
        {
            get { return mViewModel; }
            set
            {
                mViewModel = value;
                // The view model becomes the DataContext, so the window's bindings follow
                // whichever model is assigned.
                DataContext = mViewModel;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DialogWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // ViewModel must be set before the window loads, since this reads it without a null
            // check.
            this.Width = mViewModel.WindowInitialWidth;
            this.Height = mViewModel.WindowInitialHeight;
        }
    }
}
