/*
 * Code-behind for editing the MQTT client feature's list of connections. Loading and resetting are
 * done by the base class, after which LayoutRoot is rebound to the current UiFeatureConfig. Each
 * status timer tick fetches status information and copies every client's status onto the
 * connection with the matching Label. Adding and editing both go through EditConnection, which
 * edits a copy in a modal dialog and applies it only on OK.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;

namespace RemoteConfig.MqttClient
{
    public partial class MqttClientConfigControl : ConfigControlBase<MqttClientApiWrapper, MqttClientConfiguration, UiMqttClientConfig>, INotifyPropertyChanged
    {
        public override string FeatureName
        {
            get{ return "MqttClient"; }
        }
        public override string TranslationDomain
        {
            get{ return "mqtt";}
        }
        /// <summary>
        /// Opts in to the base class status timer, whose ticks reach the OnStatusUpdateTick handler
        /// subscribed in the constructor.
        /// </summary>
        public override bool UsesStatusTimer
        {
            get { return true; }
        }

        #region SelectedConnection

        private MqttConnectionConfig selectedConnection;
        public MqttConnectionConfig SelectedConnection
        {
            get { return selectedConnection; }
            set
            {

                // Skips PropertyChanged when the same connection is selected again.
                if (Equals(selectedConnection, value)) return;
                selectedConnection = value;
                OnPropertyChanged("SelectedConnection");
            }
        }

        #endregion

        /// <summary>
        /// Shorthand for the configuration inside UiFeatureConfig, used by the add and remove
        /// handlers.
        /// </summary>
        private MqttClientConfiguration MqttConfig
        {
            get { return UiFeatureConfig.Config; }
        }

        public MqttClientConfigControl()
        {
            InitializeComponent();
            // Subscribed once per instance, so each tick runs one status request.
            OnStatusUpdateTick += MqttClientConfigControl_OnStatusUpdateTick;
        }

        private async void MqttClientConfigControl_OnStatusUpdateTick(object sender, EventArgs e)
        {
            var statusInformation = await UiConfig.MakeApiCall(false, () => FeatureApi.GetStatusInformationAsync());
            // A null result leaves every connection's status as it was.
            if (statusInformation != null)
            {
                if (UiFeatureConfig.Config != null)
                {
                    foreach (var client in statusInformation.ClientStatusList)
                    {
                        // Matches by Label and takes the first hit, so with duplicate labels only
                        // the first connection gets the status; connections with no matching
                        // client keep their previous status.
                        var conn = UiFeatureConfig.Config.Connections.FirstOrDefault(x => x.Label == client.ConnectionName);
                        if (conn != null)
                        {
                              conn.Status = client.Status;
                        }
                    }
                }
            }

        }

        public override async Task<bool> RefreshConfiguration()
        {
            bool rVal = await base.RefreshConfiguration();

            // Rebinding after the base call makes the layout show whatever UiFeatureConfig holds
            // once the refresh finishes.
            LayoutRoot.DataContext = UiFeatureConfig;
            return rVal;
        }

        #region OVERRIDES

        public override void ResetConfiguration()
        {
            base.ResetConfiguration();
            // Rebound for the same reason as after a refresh, so the view follows the reset
            // configuration.
            LayoutRoot.DataContext = UiFeatureConfig;
        }

        #endregion

        #region Actions

        #region Connections

        /// <summary>
        /// Double-clicking a row behaves like the Edit button, acting on SelectedConnection.
        /// </summary>
        public void LVMqttConnections_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            BConnectionEdit_Click(sender, e);
        }

        /// <summary>
        /// Returns true only when the dialog was closed with OK and the edits were applied to conn.
        /// </summary>
        private bool EditConnection(MqttConnectionConfig conn)
        {
            bool retVal = false;
            var window = new MqttServerConfigDialog();
            // The dialog edits a copy, so Cancel or closing the window leaves the original
            // untouched.
            var temp = conn.Copy();
            window.DataContext = temp;
            var retResult = window.ShowDialog();
            if (retResult == true)
            {
                // Copying back in place keeps the same instance in Connections, so list bindings
                // and the selection stay valid.
                conn.CopyFrom(temp);
                retVal = true;
            }
            return retVal;
        }

        private void BConnectionAdd_Click(object sender, RoutedEventArgs e)
        {
            // New connections start with standard MQTT enabled on port 1883, QoS 1, last-will QoS
            // 2, 5000 ms retry, 30 s keepalive, all-zero broker limits and fresh GUIDs for
            // ClientId, Id, ForwardingId and the Sparkplug config. The point format is a JSON
            // template with {value}, {quality}, {jsontimestamp} and {sender} placeholders.
            var newItem = new MqttConnectionConfig()
            {
                ParserConfiguration = new MqttParserConfig(string.Empty, string.Empty, "{ \"Value\": {value}, \"Quality\": {quality}, \"Timestamp\": {jsontimestamp}, \"SenderId\": {sender} }", string.Empty, string.Empty),
                BrokerLimits = new MqttBrokerLimits(0, 0, 0, 0, 0, 0, 0),
                MaximumUpdateRateMs = 0,
                RetainMessages = true,
                RetryMs = 5000,
                PublishSubscribedTopics = true,
                SubscribePublishedTopics = true,
                SubscribedTopics = new ObservableCollection<string>(),
                AzureConfig = new MqttAzureConfig(string.Empty, string.Empty, false, false, false, true,
                    new MqttParserConfig(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty),
                    new MqttParserConfig(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty),
                    new MqttParserConfig(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty)),
                AmazonConfig = new MqttAmazonConfig(string.Empty, string.Empty, string.Empty),
                GoogleConfig = new MqttGoogleConfig(),
                QualityOfService = 1,
                ReaderNameProcessing = new MqttNameProcessing(),
                WriterNameProcessing = new MqttNameProcessing(),
                AcceptInvalidCertificate = false,
                CACertificateFile = string.Empty,
                ClientCertificateFile = string.Empty,
                ClientCertificatePassword = string.Empty,
                ClientId = Guid.NewGuid().ToString(),
                DisableEchoes = false,
                Hostname = string.Empty,
                Id = Guid.NewGuid().ToString(),
                IsAmazonEnabled = false,
                IsAzureEnabled = false,
                IsGoogleEnabled = false,
                IsStandardMqttEnabled = true,
                Label = string.Empty,
                LastWillMessage = string.Empty,
                LastWillQos = 2,
                LastWillTopic = string.Empty,
                Password = string.Empty,
                Port = 1883,
                PublishAfterSubscribe = false,
                PublishOnlyGoodQuality = false,
                PullDataTopics = false,
                PushDataPoints = true,
                SelectedPoints = new ObservableCollection<string>(),
                SendLastWill = false,
                SendToOneTopic = false,
                StartMessage = string.Empty,
                StopMessage = string.Empty,
                SparkplugConfig = new MqttSparkplugConfig(Guid.NewGuid().ToString(), "spb", false, string.Empty, string.Empty, false, true, false, 0),
                KeepaliveSecs = 30,
                Username = string.Empty,
                UseSsl = false,
                UseWebSocket = false,
                Status = string.Empty,
                OneTopic = string.Empty,
                IsEnabled = true,
                IsSparkplugEnabled = false,
                ForwardingId = Guid.NewGuid().ToString(),
                ForwarderLabel = string.Empty,
                EnableForwarding = false,
                AdvancedParser =new MqttAdvancedParserConfig(),
            };
            // The connection is added only if the dialog was confirmed; cancelling discards it.
            if (EditConnection(newItem))
            {
                MqttConfig.Connections.Add(newItem);
            }
        }

        private void BConnectionEdit_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, the button does nothing.
            if (SelectedConnection != null)
            {
                EditConnection(SelectedConnection);
            }
        }

        private void BConnectionRemove_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedConnection != null)
            {
                // Removes at once without confirmation; SelectedConnection is not cleared here.
                MqttConfig.Connections.Remove(SelectedConnection);
            }
        }

        #endregion


        #endregion


    }
}
