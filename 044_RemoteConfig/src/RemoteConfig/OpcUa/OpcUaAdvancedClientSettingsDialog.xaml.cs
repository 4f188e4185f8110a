/*
 * Dialog for advanced OPC UA client settings that registers its window configuration under a fixed
 * name and reports success when OK is pressed.
 */
using System.Windows;

namespace RemoteConfig.OpcUa
{
    /// <summary>
    /// Interaction logic for OpcUaAdvancedClientSettingsDialog.xaml
    /// </summary>
    public partial class OpcUaAdvancedClientSettingsDialog : PersistentWindow
    {
        public override string TranslationDomain => "opcua";

        public OpcUaAdvancedClientSettingsDialog()
        {
            InitializeComponent();
            SetWindowConfiguration("AdvancedClientSettingsDialog");
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting a true result closes a dialog opened with ShowDialog.
            DialogResult = true;
        }
    }
}
