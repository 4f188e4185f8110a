/*
 * Hosts the OPC UA page of the remote configuration UI. It binds its layout to the shared feature
 * config and drives the client connection list, endpoint URL copying, the server status dialog and
 * the certificate dialogs. Each status tick polls the remote status and writes each client's
 * status onto the connection with the same name, then asks an open status dialog to refresh.
 * Adding and editing go through the modal connection dialog, and editing works on a copy. The
 * certificate viewer is held in a field while it is open, so its assign and regenerate events can
 * push the new certificate back into it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RemoteConfig.Extras;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcUa
{
    public partial class OpcUaConfigControl : ConfigControlBase<OpcUaApiWrapper, OpcUaConfiguration, UiOpcUaConfig>, INotifyPropertyChanged
    {
        #region Constructor
        //constructor
        public OpcUaConfigControl()
        {
            InitializeComponent();

            // Bindings under LayoutRoot resolve against UiFeatureConfig, while SelectedEndpoint
            // and StatusInfo live on this control and raise their own PropertyChanged.
            LayoutRoot.DataContext = UiFeatureConfig;

            OnStatusUpdateTick += OpcUaConfigControl_OnStatusUpdateTick;
        }
        #endregion

        #region Overrides
        public override string FeatureName => "OpcUa";

        public override string TranslationDomain => "opcua";

        public override bool UsesStatusTimer => true;


        #endregion

        #region Event handlers

        private OpcUaEndPoint _selectedEndpoint;

        /// <summary>
        /// PropertyChanged is raised only when the new value differs by Equals, so assigning the
        /// same endpoint again does not notify bindings; BCopyEndpoint_Click reads this value.
        /// </summary>
        public OpcUaEndPoint SelectedEndpoint
        {
            get => _selectedEndpoint;
            set
            {
                if (Equals(_selectedEndpoint, value)) return;
                _selectedEndpoint = value;
                OnPropertyChanged();
            }
        }

        OpcUaStatusInformation _statusInfo = null;
        public OpcUaStatusInformation StatusInfo
        {
            get { return _statusInfo; }
            set
            {
                if (Equals(_statusInfo, value)) return;
                _statusInfo = value;
                OnPropertyChanged();
            }
        }


        OpcUaServerStatusDialog _statusDialog = null;

        /// <summary>
        /// Non-null only while the server status dialog is shown modally, which lets the status
        /// tick handler refresh its sessions during that time.
        /// </summary>
        private OpcUaServerStatusDialog StatusDialog
        {
            get { return _statusDialog; }
            set
            {
                if (Equals(_statusDialog, value)) return;
                _statusDialog = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only for the duration of ShowDialog in BAppCertificate_Click; the assign and
        /// regenerate handlers check it for null before updating the shown certificate.
        /// </summary>
        private OpcUaViewCertificateDialog ServerCertificateDialog;

        private async void OpcUaConfigControl_OnStatusUpdateTick(object sender, EventArgs e)
        {
            // A null result skips the connection status sync below, but an open status dialog is
            // still refreshed.
            StatusInfo = await UiConfig.MakeApiCall<OpcUaStatusInformation>(false, async () =>
            {
                return await this.FeatureApi.GetStatusInformationAsync();
            });

            if (StatusInfo != null && UiFeatureConfig.Config != null)
            {
                foreach (var clientStatus in StatusInfo.ClientStatusList)
                {
                    // Statuses are matched by ConnectionName with FirstOrDefault, so a status with
                    // no matching connection is ignored, and if two connections share a name only
                    // the first one receives it.
                    var conn = UiFeatureConfig.Config.OpcUaClient.Connections.FirstOrDefault(c => c.ConnectionName == clientStatus.ConnectionName);
                    if (conn != null)
                    {
                        conn.Status = clientStatus.Status;
                    }
                }
            }

            // Runs on every tick while the status dialog is open; it is a no-op when StatusDialog
            // is null.
            StatusDialog?.RefreshSessions(false);
        }
        #endregion


        public override bool ValidateApply()
        {
            return base.ValidateApply();
        }

        /// <summary>
        /// Returns true only when ShowDialog returns true; a closed or cancelled dialog (false or
        /// null) gives false. The dialog edits conn directly, so callers pass an object they can
        /// discard if the dialog is cancelled.
        /// </summary>
        private bool EditConnection(OpcUaConnection conn)
        {
            bool ok = false;
            OpcUaConnectionDialog dlg = new OpcUaConnectionDialog();
            dlg.SetDataContext(this.FeatureApi, UiConfig, this.UiFeatureConfig, conn);
            if (dlg.ShowDialog() == true)
            {
                ok = true;
            }

            return ok;
        }

        private void BAddServer_Click(object sender, RoutedEventArgs e)
        {
            // The existing connection names are passed to LabelGenerator.Generate along with
            // "OPCUA" to produce the default name of the new connection.
            var usedConnections = from c in UiFeatureConfig.Config.OpcUaClient.Connections select c.ConnectionName;
            var conn = new OpcUaConnection(true, OpcUaProtocolType.TCP, OpcUaEncodingType.Binary, "None", OpcUaUserTokenType.UserName, LabelGenerator.Generate("OPCUA", usedConnections.ToList()),
                "localhost", "", false, true, null, null, "opcua", false, false, true, false, false, 1000, 1, OpcUaReadBehaviourType.Subscription, OpcUaWriteBehaviourType.AsyncBehavior,
                1, false, true, 500, null, "OPCAE", false, false, new OpcUaTransportQuotas(300000, 65535, 65535, 1048576, 4194304, 1048576, 600000, 3600000),
                new System.Collections.ObjectModel.ObservableCollection<OpcUaNamespace>(), new System.Collections.ObjectModel.ObservableCollection<OpcUaManualNode>(), 200 * 1000, false, 0, 0, false);

            // The new connection joins the list only when the dialog is confirmed; on cancel it is
            // discarded.
            if (EditConnection(conn))
            {
                UiFeatureConfig.Config.OpcUaClient.Connections.Add(conn);
            }
        }

        private void BEditServer_Click(object sender, RoutedEventArgs e)
        {
            if (LVClients.SelectedItem is OpcUaConnection conn)
            {
                // Edits are made on a copy, and CopyFrom writes them back only on OK. A cancelled
                // edit therefore leaves the listed connection unchanged, and the same object stays
                // in the collection.
                var conn2 = conn.Copy();

                if (EditConnection(conn2))
                {
                    conn.CopyFrom(conn2);
                }
            }
        }

        private void BRemoveServer_Click(object sender, RoutedEventArgs e)
        {
            if (LVClients.SelectedItem is OpcUaConnection conn)
            {
                UiFeatureConfig.Config.OpcUaClient.Connections.Remove(conn);
            }
        }



        private void BCopyEndpoint_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedEndpoint is OpcUaEndPoint ep)
            {
                var svr = UiFeatureConfig.Config.OpcUaServer;
                var protocol = UiOpcUaConfig.ProtocolTypeToUrlType(ep.ProtocolType);
                Clipboard.SetText($"{protocol}://{svr.DomainName}:{ep.Port}/{svr.ServerName}");
            }
        }

        private void BServerStatus_Click(object sender, RoutedEventArgs e)
        {
            // Assigned before ShowDialog so ticks refresh it while it is modal, and cleared after
            // it closes so later ticks stop calling it.
            StatusDialog = new OpcUaServerStatusDialog();
            StatusDialog.SetDataContext(UiConfig, FeatureApi);

            StatusDialog.ShowDialog();

            StatusDialog = null;
        }

        private async void BManageCerts_Click(object sender, RoutedEventArgs e)
        {
            OpcUaManageCertificatesDialog dlg = new OpcUaManageCertificatesDialog();
            // The dialog opens only if the store list loads with ErrorCode.None. Otherwise only an
            // error is logged and nothing is shown to the user.
            var stores = await this.UiConfig.MakeApiCall<OpcUaCertificateStoreResponse>(async () =>
            {
                return await this.FeatureApi.GetCertificateStoresAsync();
            });
            if (stores != null && stores.Code == ErrorCode.None)
            {
                dlg.SetDataContext(UiConfig, FeatureApi, stores);
                dlg.ShowDialog();
            }
            else
            {
                UiConfig.Log.Error("Could not load certificate store information");
            }
        }

        private async void BAcceptAllRejectedCerts_Click(object sender, RoutedEventArgs e)
        {
            // The response is not inspected, so this handler itself reports neither success nor
            // failure.
            await this.UiConfig.MakeApiCall<ApiResponse>(async () =>
            {
                return await this.FeatureApi.AcceptAllCertificatesAsync(OpcUaCertificateStoreType.Rejected);
            });
        }

        private async void BAcceptAllTemporaryCerts_Click(object sender, RoutedEventArgs e)
        {
            await this.UiConfig.MakeApiCall<ApiResponse>(async () =>
            {
                return await this.FeatureApi.AcceptAllCertificatesAsync(OpcUaCertificateStoreType.Temporary);
            });
        }

        private async void BAppCertificate_Click(object sender, RoutedEventArgs e)
        {
            var r = await this.UiConfig.MakeApiCall<OpcUaCertificateResponse>(async () =>
            {
                return await this.FeatureApi.GetApplicationCertificateAsync(new ApiRequestData());
            });

            // Only a response that carries a certificate opens the viewer.
            if (r != null && r.Certificate != null)
            {
                var cert = r.GetCertificate();
                // got certificate
                OpcUaViewCertificateDialog dlg = new OpcUaViewCertificateDialog(cert, true);
                dlg.UiConfig = UiConfig;
                dlg.AssignCertificate += AppCertificate_AssignCertificate;
                dlg.RegenerateCertificate += AppCertificate_RegenerateCertificate;
                // The field is set before the modal ShowDialog and cleared after it returns, so
                // the assign and regenerate handlers that fire while the viewer is open can update
                // it.
                ServerCertificateDialog = dlg;
                dlg.ShowDialog();
                ServerCertificateDialog = null;
            }
        }

        private async void AppCertificate_RegenerateCertificate(object sender, EventArgs e)
        {
            var request = new ApiRequestData(ErrorCode.None, null, null);

            var r = await this.UiConfig.MakeApiCall<OpcUaCertificateResponse>(async () =>
            {
                return await this.FeatureApi.RegenerateApplicationCertificateAsync(request);
            });

            // The displayed certificate is replaced only when regeneration succeeds and the viewer
            // is still open.
            if (r != null && ServerCertificateDialog != null && r.Code == ErrorCode.None)
            {
                var cert = r.GetCertificate();
                if (ServerCertificateDialog != null)
                {
                    ServerCertificateDialog.SetCertificate(cert);
                }
            }
        }

        private async void AppCertificate_AssignCertificate(object sender, X509Certificate e)
        {
            // The certificate is exported as PFX bytes and Base64-encoded, which is the string
            // form that OpcUaCertificate carries to the server.
            var certdata = Convert.ToBase64String(e.Export(X509ContentType.Pfx));

            var request = new OpcUaCertificateResponse(ErrorCode.None, new OpcUaCertificate(certdata), null);
            var r = await this.UiConfig.MakeApiCall<ApiResponse>(async () =>
            {
                return await this.FeatureApi.SetApplicationCertificateAsync(request);
            });

            if (r != null && r.Code == ErrorCode.None)
            {
                if (ServerCertificateDialog != null)
                {
                    // The as-cast yields null when the event argument is not an X509Certificate2.
                    ServerCertificateDialog.SetCertificate(e as X509Certificate2);
                }

                MessageBox.Show("Application certificate changed successfully", "Certificate", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                // A null response means the request itself failed, so a fixed text is shown;
                // otherwise the server's message is shown.
                string msg = r == null ? "Remote request failed" : r.Message;
                MessageBox.Show("Application certificate assignment failed.\n\n" + msg, "Certificate", MessageBoxButton.OK, MessageBoxImage.Information);
            }

        }

        private void LVClients_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click reuses the edit handler, so it does nothing when no connection is
            // selected.
            BEditServer_Click(sender, e);
        }
    }
}
