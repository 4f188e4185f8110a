using System.Windows;
using Valrotia;

namespace Plugin_Mqtt {
    /// <summary>
    /// Interaction logic for MqttParserConfigDialog.xaml
    /// </summary>

    public partial class MqttParserConfigDialog : PersistentWindow {

        PluginClass MainThread;
        ThreadClass ParentThread;

        /// <summary>
        /// Exactly one of MainThread or ParentThread is set, depending on which public constructor
        /// was used.
        /// </summary>
        public MqttParserConfigDialog(PluginClass parentThread, ConfigurationSet settings, string positionName) : this(settings, positionName) {
            MainThread = parentThread;
        }

        public MqttParserConfigDialog(ThreadClass parentThread, ConfigurationSet settings, string positionName) : this(settings, positionName) {
            ParentThread = parentThread;
        }

        private MqttParserConfigDialog(ConfigurationSet settings, string positionName) {

            InitializeComponent();
            SetWindowConfiguration(settings, positionName);

            // Translate some strings
            this.Loaded += MqttParserConfigDialog_Loaded;

        }

        /// <summary>
        /// Translation waits for Loaded so the XAML text exists. A thread-owned dialog uses the
        /// thread's translator first.
        /// </summary>
        private void MqttParserConfigDialog_Loaded(object sender, RoutedEventArgs e) {
            if (ParentThread != null)
                ParentThread.TranslateXamlText(this);
            else if (MainThread != null) 
                MainThread.TranslateXamlText(this);
        }

        private void BOk_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }
    }

}
