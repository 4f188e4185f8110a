/*
 * A WPF configuration control for the GeneralHistorian feature, bound to a
 * UiGeneralHistorianConfig. The constructor registers templates and string converters for several
 * setting keys and subscribes to a status tick that polls the API and copies each client's status
 * onto the connection with the same label. Reset and refresh rebind the data contexts to the UI
 * feature config, and refresh also restores the readable connection and reads install and config
 * directories from the "About" feature. Only connections whose historian type can read may be
 * chosen as the read connection, and choosing one clears the flag on the others. Forwarding
 * strategies are edited in a modal dialog on a copy, which is written back only when the dialog is
 * accepted.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Valrotia.NancyApi.Model;
using Valrotia.Wpf;
using RemoteConfig.Extras;

namespace RemoteConfig.GeneralHistorian
{
    /// <summary>
    /// Interaction logic for GeneralHistorianConfigWindow.xaml
    /// </summary>
    public partial class GeneralHistorianConfigWindow : ConfigControlBase<GeneralHistorianApiWrapper, GeneralHistorianConfiguration, UiGeneralHistorianConfig>
    {
        #region Fields

        private GeneralHistorianConfiguration _config;
        private string _installDir;
        private string _configDir;
        /// <summary>
        /// Items for the readable-connection combo box: an empty string first, then the label of
        /// each connection whose historian type can read.
        /// </summary>
        private ObservableCollection<string> _readableConnections;
        /// <summary>
        /// Label of the chosen read connection, or null when no readable connection is chosen.
        /// </summary>
        private string _readableConnection;
        private ForwardingStrategy _forwardingStrategy;

        #endregion

        #region Properties

        public override string FeatureName
        {
            get { return "GeneralHistorian"; }
        }

        public override string TranslationDomain
        {
            get { return "generalhistorian"; }
        }

        public override bool UsesStatusTimer
        {
            // Returns true, and the constructor subscribes to OnStatusUpdateTick.
            get { return true; }
        }

        /// <summary>
        /// Mirrors UiFeatureConfig.Config once reset or refresh has run, and is null before that,
        /// which the status tick and UpdateReadableConnections check for.
        /// </summary>
        public GeneralHistorianConfiguration Config
        {
            get { return _config; }
            set
            {
                // Like the other setters here, it returns early when the value is unchanged, so
                // PropertyChanged is raised only on a real change.
                if (Equals(_config, value)) return;
                _config = value;
                OnPropertyChanged();
            }
        }

        public string InstallDir
        {
            get { return _installDir; }
            set
            {
                if (string.Equals(_installDir, value)) return;
                _installDir = value;
                OnPropertyChanged();
            }
        }

        public string ConfigDir
        {
            get { return _configDir; }
            set
            {
                if (string.Equals(_configDir, value)) return;
                _configDir = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<string> ReadableConnections
        {
            get { return _readableConnections; }
            set
            {
                if (Equals(_readableConnections, value)) return;
                _readableConnections = value;
                OnPropertyChanged();
            }
        }

        public string ReadableConnection
        {
            get { return _readableConnection; }
            set
            {
                if (string.Equals(_readableConnection, value)) return;
                _readableConnection = value;
                OnPropertyChanged();
            }
        }

        public ForwardingStrategy SelectedForwardingStrategy
        {
            get { return _forwardingStrategy; }
            set
            {
                if (Equals(_forwardingStrategy, value)) return;
                _forwardingStrategy = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public GeneralHistorianConfigWindow()
        {
            // Each key pairs a template source type with a converter that turns the value into its
            // string form and passes null through as null.
            PropertyItemTemplateSelector.Add("ResetControlKey", typeof(DataTemplates));
            SettingType.Add("ResetControlKey", (prop, value) =>
            {
                if (value == null) return null;
                return value.ToString();
            }, null);
            // This key takes its template from HistoryListControl, while the other keys use
            // DataTemplates.
            PropertyItemTemplateSelector.Add("ForwardingStrategyKey", typeof(HistoryListControl));
            SettingType.Add("ForwardingStrategyKey", (prop, value) =>
            {
                if (value == null) return null;
                return value.ToString();
            }, null);

            PropertyItemTemplateSelector.Add("HistorianKey", typeof(DataTemplates));
            SettingType.Add("HistorianKey", (prop, value) =>
            {
                if (value == null) return null;
                return value.ToString();
            }, null);

            PropertyItemTemplateSelector.Add("MelnovoInsightConnectionKey", typeof(DataTemplates));
            SettingType.Add("MelnovoInsightConnectionKey", (prop, value) =>
            {
                if (value == null) return null;
                return value.ToString();
            }, null);

            PropertyItemTemplateSelector.Add("HdaBrowseServers", typeof(DataTemplates));
            SettingType.Add("HdaBrowseServers", (prop, value) =>
            {
                if (value == null) return null;
                return value.ToString();
            }, null);

            PropertyItemTemplateSelector.Add("HdaBrowseComputers", typeof(DataTemplates));
            SettingType.Add("HdaBrowseComputers", (prop, value) =>
            {
                if (value == null) return null;
                return value.ToString();
            }, null);

            HistorianSettingsDialog.AddPointPickerTemplate("HDAConnectionConfig", typeof(DataTemplates));

            // The collection is created before InitializeComponent, so it exists when the XAML is
            // built and UpdateReadableConnections can Clear it without a null check.
            ReadableConnections = new ObservableCollection<string>();
            InitializeComponent();
            OnStatusUpdateTick += GeneralHistorianConfigWindow_OnStatusUpdateTick;
        }

        /// <summary>
        /// Skips the update when the status call yields null or no configuration is loaded yet.
        /// Clients are matched by ConnectionName against Label, and FirstOrDefault means only the
        /// first connection with that label is updated. Status is written only when it differs.
        /// </summary>
        private async void GeneralHistorianConfigWindow_OnStatusUpdateTick(object sender, EventArgs e)
        {
            GeneralHistorianStatusInformation status = await UiConfig.MakeApiCall(false, () => FeatureApi.GetStatusInformationAsync());
            if (status != null && Config != null)
            {
                foreach (ClientConnectionStatus client in status.ClientStatusList)
                {
                    var connection = Config.Connections.FirstOrDefault(x => x.Label == client.ConnectionName);
                    if (connection != null && connection.Status != client.Status)
                    {
                        connection.Status = client.Status;
                    }
                }
            }
        }

        #region Fold: Base Overrides

        /// <summary>
        /// After the base reset, the layout is rebound to UiFeatureConfig and the connection
        /// control to its inner Config. The readable-connection list is not rebuilt here.
        /// </summary>
        public override void ResetConfiguration()
        {
            base.ResetConfiguration();
            LayoutRoot.DataContext = UiFeatureConfig;
            Config = UiFeatureConfig.Config;
            UCConnectionConfig.DataContext = UiFeatureConfig.Config;
        }

        public override async Task<bool> RefreshConfiguration()
        {
            var result = await base.RefreshConfiguration();
            LayoutRoot.DataContext = UiFeatureConfig;
            Config = UiFeatureConfig.Config;
            UCConnectionConfig.DataContext = UiFeatureConfig.Config;
            if (UiFeatureConfig.Config != null)
            {
                // Seeds the selection from the first flagged connection so
                // UpdateReadableConnections can keep it. The loop after it then overwrites the
                // value for each flagged connection, so the last one wins: with A and B both
                // flagged, the result is B.
                ReadableConnection = Config.Connections.FirstOrDefault(x =>
                        x.IsReadConnection == true
                )?.Label;
                UpdateReadableConnections();
                foreach (HistorianConnection connection in Config.Connections)
                {
                    if (connection.IsReadConnection == true)
                    {
                        ReadableConnection = connection.Label;
                    }
                }
            }
            // Resolved at runtime through dynamic. If DataHubConfiguration is null, both
            // directories become null. This step runs even when Config is null.
            dynamic aboutConfig = UiConfig.GetFeatureInstance("About").DataHubConfiguration;
            InstallDir = aboutConfig?.InstallDir;
            ConfigDir = aboutConfig?.ConfigDir;
            return result;
        }

        #endregion

        /// <summary>
        /// Ignores its argument and does only what the parameterless constructor does.
        /// </summary>
        public GeneralHistorianConfigWindow(GeneralHistorianConfiguration configOriginal)
            : this()
        {
        }

        #region Fold: Readable Connection handling

        /// <summary>
        /// Set a given connection as readable by checking if can read, then putting false into all other connections
        /// </summary>
        private void SetReadableConnection(string label)
        {
            bool canReadFound = false;

            // Every connection is visited. Only one whose label matches and whose historian type
            // can read keeps or gets IsReadConnection = true, and all the others are set to false.
            foreach (HistorianConnection connection in Config.Connections)
            {
                if (connection.Label == label)
                {
                    // A matching label whose type cannot read, or has no HistorianType, falls
                    // through and is cleared like any other connection.
                    if (connection.HistorianType?.CanRead == true)
                    {
                        connection.IsReadConnection = true;
                        ReadableConnection = connection.Label;
                        canReadFound = true;
                        // Skips the line that clears the flag, so the chosen connection stays
                        // flagged.
                        continue;
                    }
                }
                connection.IsReadConnection = false;
            }

            // Reached for null, for the empty combo entry (unless some label is empty), or for a
            // label whose type cannot read. In that case every connection has been cleared, and
            // the selection becomes null.
            if (!canReadFound)
            {
                ReadableConnection = null;
            }
        }

        /// <summary>
        /// Populates the ReadableConnections observable collection
        /// </summary>
        private void UpdateReadableConnections()
        {
            // The current choice is captured before Clear so it can be restored once the list is
            // rebuilt.
            var currentReadable = ReadableConnection;

            ReadableConnections.Clear();
            // The empty first entry lets the user choose no read connection, which
            // SetReadableConnection turns into clearing every flag.
            ReadableConnections.Add("");
            if (Config != null)
            {
                foreach (HistorianConnection connection in Config.Connections)
                {
                    if (connection.HistorianType?.CanRead == true)
                    {
                        ReadableConnections.Add(connection.Label);
                    }
                }
            }

            // Restores the earlier choice only if it is still a readable label. A null choice is
            // never restored.
            if (ReadableConnections.Contains(currentReadable))
            {
                ReadableConnection = currentReadable;
            }
        }

        private void UCConnectionConfig_ReadableConnectionChanged(object sender, HistorianConnection e)
        {
            // A null connection gives a null label, which clears every read flag.
            SetReadableConnection(e?.Label);
        }

        private void CBReadableConnections_DropDownOpened(object sender, EventArgs e)
        {
            // The list is rebuilt each time the drop-down opens, so it reflects connections added
            // or changed since the last refresh.
            UpdateReadableConnections();
        }

        private void CBReadableConnections_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Applies the value bound to ReadableConnection, so picking a label flags that
            // connection and unflags the rest.
            SetReadableConnection(ReadableConnection);
        }

        #endregion

        #region Fold: Forwarding Strategies

        /// <summary>
        /// The dialog edits a copy, so Cancel leaves the original untouched. Only a true dialog
        /// result copies the edits back through CopyFrom. Returns whether the edits were applied.
        /// </summary>
        private bool EditForwardingStrategy(ForwardingStrategy strategy)
        {
            var dlg = new ForwardingStrategyDialog(Config);

            var strategyCopy = strategy.Copy();
            var editResult = false;
            dlg.DataContext = strategyCopy;

            if (dlg.ShowDialog() == true)
            {
                strategy.CopyFrom(strategyCopy);
                editResult = true;
            }

            return editResult;
        }

        public void LVForwardingStrategies_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the edit path, including its null check on the selection.
            BEditForwarding_Click(sender, e);
        }

        private void BAddForwarding_Click(object sender, RoutedEventArgs e)
        {
            var strategy = new ForwardingStrategy();
            // Settings gets a collection before InitializeSettings runs. The strategy is added to
            // the configuration only if the dialog is accepted.
            strategy.Settings = new ObservableCollection<SettingsProperty>();
            strategy.InitializeSettings();

            if (EditForwardingStrategy(strategy))
            {
                Config.ForwardingStrategies.Add(strategy);
            }
        }

        private void BEditForwarding_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedForwardingStrategy != null)
            {
                EditForwardingStrategy(SelectedForwardingStrategy);
            }
        }

        private void BRemoveForwarding_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedForwardingStrategy != null)
            {
                // The selection moves to the neighbouring item. With three items, removing index 2
                // leaves a count of 2, so idx becomes 1 and the new last item is selected.
                // Removing index 0 selects the new first item. Removing the only item gives idx
                // -1, and the selection is left unchanged.
                int idx = Config.ForwardingStrategies.IndexOf(SelectedForwardingStrategy);
                Config.ForwardingStrategies.Remove(SelectedForwardingStrategy);
                if (idx >= Config.ForwardingStrategies.Count)
                {
                    idx--;
                }
                if (idx >= 0)
                {
                    SelectedForwardingStrategy = Config.ForwardingStrategies[idx];
                }
            }
        }

        #endregion
    }
}
