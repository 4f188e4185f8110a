/*
 * Code-behind for the tunnel settings page, built on ConfigControlBase with the tunnel API,
 * TcpConfiguration and a UiTcpConfig bound to LayoutRoot. Each status timer tick polls the API,
 * copies each client's status onto the matching master connection in the current config, and then
 * publishes the whole result through Status. Edit, remove and double-click act on the connection
 * selected in GConnectionList. Editing goes through a dialog working on a copy, so Cancel leaves
 * the connection untouched. The certificate button writes a chosen PEM path into the config.
 */
using Valrotia.NancyApi.Model;
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RemoteConfig.Tunnel
{
    public partial class TunnelConfigControl : ConfigControlBase<TunnelApiWrapper, TcpConfiguration, UiTcpConfig>, INotifyPropertyChanged
    {
        private TcpStatusInformation _status;

        public override string FeatureName
        {
            get { return "Tunnel"; }
        }

        public override string TranslationDomain
        {
            get { return "datahubgui"; }
        }

        public override bool UsesStatusTimer
        {
            get { return true; }
        }

        public TcpStatusInformation Status
        {
            get { return _status; }
            set
            {
                // Skips the notification when the new status equals the old one, so repeated
                // identical polls raise no PropertyChanged.
                if (Equals(_status, value)) return;
                _status = value;
                OnPropertyChanged(@"Status");
            }
        }

        public TunnelConfigControl()
        {
            InitializeComponent();
            UiFeatureConfig = new UiTcpConfig();
            // Subscribed once in the constructor, so every status tick raised by the base class
            // runs the poll below.
            OnStatusUpdateTick += TunnelConfigControl_OnStatusUpdateTick;
        }

        private async void TunnelConfigControl_OnStatusUpdateTick(object sender, EventArgs e)
        {
            // When the call returns null, the matching block below is skipped but Status is still
            // set to null at the end.
            var statusInformation = await UiConfig.MakeApiCall(false, () => FeatureApi.GetStatusInformationAsync());
            if (statusInformation != null && UiFeatureConfig.Config != null)
            {
                foreach (var client in statusInformation.ClientStatusList)
                {
                    // A client matches a master connection only when host name, local domain and
                    // remote domain all agree. Clients with no match are ignored, and connections
                    // with no reported client keep their previous Status.
                    var serverConnection = UiFeatureConfig.Config.MasterConnections
                        .FirstOrDefault(x => x.PrimaryHost == client.ConnectionName &&
                                             x.LocalDomain == client.LocalDomain &&
                                             x.RemoteDomain == client.RemoteDomain);
                    if (serverConnection != null)
                        serverConnection.Status = client.Status;
                }
            }

            Status = statusInformation;
        }

        /// <summary>
        /// Returns true only when the dialog is confirmed. The dialog edits a copy, so Cancel
        /// discards every change.
        /// </summary>
        private bool EditServerConfiguration(TcpMaster conn)
        {
            var reply = false;
            var dialog = new TunnelServerConfigDialog();
            var tempConnection = conn.Copy();
            dialog.DataContext = tempConnection;
            if (dialog.ShowDialog().Value)
            {
                // Keeps labels unique: the edited label is taken only if no other connection
                // already uses it, and otherwise the old label is restored. Example: with
                // connections A and B, renaming A to B leaves it labelled A.
                var label = UiFeatureConfig.Config.MasterConnections.FirstOrDefault(x => x != conn && x.Label == tempConnection.Label) == null ? tempConnection.Label : conn.Label;
                // CopyFrom runs before the label assignment, so the label chosen above overrides
                // whatever CopyFrom copied.
                conn.CopyFrom(tempConnection);
                conn.Label = label;
                reply = true;
            }
            return reply;
        }

        private void BEdit_Click(object sender, RoutedEventArgs e)
        {
            var original = GConnectionList.SelectedItem as TcpMaster;
            if (original != null)
            {
                EditServerConfiguration(original);
            }
        }

        private void BRemove_Click(object sender, RoutedEventArgs e)
        {
            var selectedConnection = GConnectionList.SelectedItem as TcpMaster;
            if (selectedConnection != null)
                XmlFeatureConfig.MasterConnections.Remove(selectedConnection);
        }

        private void GConnectionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        public override void ResetConfiguration()
        {
            base.ResetConfiguration();
            // Clears the server selection after the base reset, then rebinds LayoutRoot so its
            // bindings point at the current UiFeatureConfig.
            UiFeatureConfig.SelectedServer = null;
            this.LayoutRoot.DataContext = UiFeatureConfig;
        }

        private void BSelectCertificate_Click(object sender, RoutedEventArgs e)
        {
            // The current certificate path seeds the picker, and a null or empty result leaves it
            // unchanged.
            var filename = Utilities.PromptForFileOrFolder("Open", UiFeatureConfig.Config.SslCertificate, "PEM Certificate Files", "*.pem");
            if (!string.IsNullOrEmpty(filename))
            {
                this.UiFeatureConfig.Config.SslCertificate = filename;
            }
        }

        private void GConnectionList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the edit handler, so it also does nothing when no TcpMaster is
            // selected.
            this.BEdit_Click(sender, e);
        }
    }
}
