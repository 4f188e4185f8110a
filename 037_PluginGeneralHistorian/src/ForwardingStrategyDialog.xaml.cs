/*
 * Modal dialog for editing one forwarding strategy: the caller sets its DataContext to a copy of
 * the strategy and reads DialogResult to decide whether to keep the edits.
 */
using Valrotia;
using Valrotia.Historian;
using System.Windows;
using System.Windows.Controls;

namespace Plugin_GeneralHistorian
{
    /// <summary>
    /// Interaction logic for ForwardingStrategyDialog.xaml
    /// </summary>
    public partial class ForwardingStrategyDialog : PersistentWindow
    {
        public GeneralHistorianConfig Config { get; set; }

        public ForwardingStrategyDialog(GeneralHistorianConfig config)
        {
            Config = config;
            InitializeComponent();

            // Restores size and position from the window settings of the running main instance's
            // config, not from the config passed in, under this dialog's key.
            this.SetWindowConfiguration(GeneralHistorianMain.Current.Config.WindowSettings, "ForwardingStrategyDialog");
            this.Loaded += ForwardingStrategyDialog_Loaded;
        }

        private void ForwardingStrategyDialog_Loaded(object sender, RoutedEventArgs e)
        {
            GeneralHistorianMain.Current.TranslateXamlText(this);
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns this value
            // to the caller.
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
