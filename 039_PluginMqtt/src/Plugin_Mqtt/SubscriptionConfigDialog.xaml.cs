/*
 * Code-behind for a modal WPF window. Once the window has loaded, its text is translated through
 * the owner thread, if there is one. The OK and Cancel handlers set DialogResult, which closes a
 * window opened with ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plugin_Mqtt
{
    /// <summary>
    /// Interaction logic for MqttBrokerLimitsDialog.xaml
    /// </summary>
    public partial class MqttBrokerLimitsDialog : Window
    {
        private MqttServerConfigThread OwnerThread;

        public MqttBrokerLimitsDialog(MqttServerConfigThread ownerThread)
        {
            this.OwnerThread = ownerThread;
            InitializeComponent();
            this.Loaded += MqttBrokerLimitsDialog_Loaded;
        }

        private void MqttBrokerLimitsDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The null-conditional call lets the dialog open without an owner thread. In that case
            // its text is simply left untranslated.
            this.OwnerThread?.TranslateXamlText(this);
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
