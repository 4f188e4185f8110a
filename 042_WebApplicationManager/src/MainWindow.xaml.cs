namespace WebApplicationManager
{
    using System.Windows;

    /// <summary>
    ///     The window App starts: shows the hosts and groups of a configuration set.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new ConfigurationSet();
        }
    }
}
