/*
 * Code-behind for the OPC DA settings page, which edits the list of OPC server connections. A
 * status timer polls the feature API and copies each client's status onto the configured
 * connection with the same label. Add and Edit open a server dialog on a copy of a connection and
 * commit it only when the dialog is confirmed. Remove drops the selected connection at once, while
 * Reload and Reconnect ask the service to reload servers off the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using RemoteConfig.OpcDa;

namespace RemoteConfig.OpcDa
{
    public partial class OpcDaConfigControl
    {
        public override string FeatureName => "OPCDA";
        public override string TranslationDomain => "opc";
        public override bool UsesStatusTimer => true;

        public OpcDaConfigControl()
        {
            InitializeComponent();
            DataContextChanged += OpcDaConfigControl_DataContextChanged;
            UiFeatureConfig = new UiDaConfig();
            OnStatusUpdateTick += OpcDaConfigControl_OnStatusUpdateTick;
        }

        private async void OpcDaConfigControl_OnStatusUpdateTick(object sender, EventArgs e)
        {
            var status = await UiConfig.MakeApiCall(false, () => FeatureApi.GetStatusInformationAsync());
            // The status can be null, and the config may not be loaded yet, so both are checked
            // before matching.
            if (status != null && UiFeatureConfig.Config != null)
            {
                foreach (var client in status.ClientStatusList)
                {
                    // Status is matched by label, so a client with no matching connection is
                    // ignored. If two connections share a label, only the first is updated.
                    var server = UiFeatureConfig.Config.OpcServerConnections.FirstOrDefault(x => x.Label == client.ConnectionName);
                    if (server != null)
                        server.Status = client.Status;
                }
            }
        }

        private void OpcDaConfigControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Works on a copy so that Cancel leaves the original untouched. It returns true only when
        /// the dialog reports success and the edits are copied back.
        /// </summary>
        private bool EditServerConfiguration(OpcDaServerConnection conn)
        {
            var status = false;
            var diag = new OpcDaServerConfigDialog();
            var copy = conn.Copy();
            UiFeatureConfig.SelectedServer = null;
            UiFeatureConfig.SelectedServer = copy;
            diag.Config = UiConfig;
            diag.FeatureApi = FeatureApi;
            diag.DaConfig = UiFeatureConfig;
            diag.DataContext = UiFeatureConfig;
            if (diag.ShowDialog().Value)
            {
                conn.CopyFrom(copy);
                status = true;
            }
            return status;
        }

        private void BAdd_Click(object sender, RoutedEventArgs e)
        {
            // The label is built from the labels already in the list. The connection joins the
            // list only if the user confirms the dialog, so a cancelled Add leaves nothing behind.
            var newConn = new OpcDaServerConnection(true, LabelGenerator.Generate("OPC", UiFeatureConfig.Config.OpcServerConnections.Select(x => x.Label).ToList()),
                "", "localhost", "opc.tcp", "", "default", "",
                0, 0, 5000, 1, 2, new ObservableCollection<string>(), 0, 5000,
                false, false, false, false, false, false, true, false, false, false, false, true,
                new ObservableCollection<OpcDaItem>());
            if (EditServerConfiguration(newConn))
                XmlFeatureConfig.OpcServerConnections.Add(newConn);
        }

        private void BEdit_Click(object sender, RoutedEventArgs e)
        {
            if (GConnectionList.SelectedItem is OpcDaServerConnection conn)
                EditServerConfiguration(conn);
        }

        private void BRemove_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no connection is selected, and no confirmation is asked before
            // removing.
            if (GConnectionList.SelectedItem is OpcDaServerConnection conn)
                XmlFeatureConfig.OpcServerConnections.Remove(conn);
        }

        public override void ResetConfiguration()
        {
            base.ResetConfiguration();
            // Clears the server selection left from before the reset and rebinds the layout to the
            // feature config.
            UiFeatureConfig.SelectedServer = null;
            LayoutRoot.DataContext = UiFeatureConfig;
        }

        private async void BReload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs the call on a worker thread so the UI stays responsive. Failures come back
                // through the await and are shown in a message box. Reconnect differs only in
                // passing true.
                await System.Threading.Tasks.Task.Run(() => FeatureApi.ReloadServers("*", false));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private async void BReconnect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await System.Threading.Tasks.Task.Run(() => FeatureApi.ReloadServers("*", true));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
