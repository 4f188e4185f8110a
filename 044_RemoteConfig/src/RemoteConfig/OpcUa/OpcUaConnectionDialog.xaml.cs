/*
 * Provides a modal editor for one OPC UA client connection. Its layout binds directly to the
 * connection passed in, while the window's DataContext is the shared UA config that holds the
 * available servers and endpoints. SetDataContext must run before the dialog is shown: it loads
 * the decrypted password into the password box, then starts the host, endpoint and domain lookups.
 * The typed password is encrypted back into the connection on OK and before a connection test.
 * Endpoint lookups run only when the discovery server URI differs from the last successful lookup
 * or a refresh is forced, and LdsStatus tracks Refreshing, Success or Failed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Model;
using NGettext;
using RemoteConfig.Extras;
using RemoteConfig.OpcDa;

namespace RemoteConfig.OpcUa
{
    public partial class OpcUaConnectionDialog : PersistentWindow, INotifyPropertyChanged
    {
        #region Initialization and Termination
        private UiConfig UiConfig;
        private UiOpcUaConfig UaConfig;
        private OpcUaApiWrapper UaApi;
        private OpcUaConnection UaConnection;

        /// <summary>
        /// Holds the URI of the last successful endpoint lookup, which UpdateEndpoints compares
        /// against.
        /// </summary>
        private String LastDiscoveryDomain;
        /// <summary>
        /// Holds the user name saved when the token type switches to Certificate, so it can be
        /// restored when the token type switches back.
        /// </summary>
        private String LastUserName;

        private UaLdsStatus _ldsStatus;
        private ObservableCollection<string> _domains;

        public OpcUaConnectionDialog()
        {
            LdsStatus = UaLdsStatus.Success;
            InitializeComponent();

            // persist window size/position
            SetWindowConfiguration("OpcUaConnectionDialogPosition");
        }

        public override string TranslationDomain => "opcua";

        public async void SetDataContext(OpcUaApiWrapper api, UiConfig uiConfig, UiOpcUaConfig uaConfig, OpcUaConnection connection)
        {
            UiConfig = uiConfig;
            UaConnection = connection;
            UaApi = api;
            UaConfig = uaConfig;

            // Only the UserName token type keeps an encrypted password in UserTokenValue; for
            // other types the password box stays empty.
            if (UaConnection.UserTokenType == OpcUaUserTokenType.UserName)
            {
                PBPassword.Password = OpcUaPasswordUtils.DecryptedPassword(UaConnection.UserTokenValue);
            }


            DataContext = uaConfig;
            LayoutRoot.DataContext = connection;

            // UpdateHosts and UpdateEndpoints are async void and are not awaited, so the domain
            // list request starts while their calls may still be pending.
            UpdateHosts();
            UpdateEndpoints(false);

            var ds = await UiConfig.MakeApiCall<DataDomainList>(async () =>
            {
                return await UiConfig.AppApi.GetDomainsAsync();
            });

            if (ds != null)
            {
                Domains = ds.Domains;
            }
        }
        #endregion
        #region Properties

        public UaLdsStatus LdsStatus { get => _ldsStatus; set { if (_ldsStatus == value) return; _ldsStatus = value; OnPropertyChanged(); } }
        public ObservableCollection<string> Domains { get => _domains; set { if (Equals(_domains, value)) return; _domains = value; OnPropertyChanged(); } }

        #endregion
        #region Event handlers
        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            if (UaConnection.UserTokenType == OpcUaUserTokenType.UserName)
            {
                UaConnection.UserTokenValue = OpcUaPasswordUtils.EncyptedPassword(PBPassword.Password);
            }

            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private async void BConnectionTest_Click(object sender, RoutedEventArgs e)
        {
            // The typed password is written into the connection first, so the test uses what is
            // currently in the password box.
            if (UaConnection.UserTokenType == OpcUaUserTokenType.UserName)
            {
                UaConnection.UserTokenValue = OpcUaPasswordUtils.EncyptedPassword(PBPassword.Password);
            }

            // test the appropriate endpoint
            string message;
            var resp = await UaApi.OpenUaConnection(UiConfig, UaConnection);

            if (resp.Code == ErrorCode.None)
            {
                message = "Connection succeeded";
                // On success, the connection is closed again by passing back the Message of the
                // open response; the dialog still reports success.
                resp = await UaApi.CloseUaConnection(UiConfig, resp.Message);
            }
            else
            {
                message = resp.Message;
            }

            StatusField.Text = message;
            MessageBox.Show(this, message, _("Connection Test"), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void BRefreshLds_Click(object sender, RoutedEventArgs e)
        {
            UpdateHosts();
            // Forcing bypasses the last-domain check, so the endpoint lookup always runs here.
            UpdateEndpoints(true);
        }

        private void CBDiscoveryDomain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A non-forced call runs a lookup only when the discovery URI changed since the last
            // successful one.
            UpdateEndpoints(false);
        }

        private void CBDiscoveryDomain_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateEndpoints(false);
        }

        private async void UpdateHosts()
        {
            var cfg = DataContext as UiOpcUaConfig;
            var c = UiConfig.CreateApiConfiguration();
            // Host names come from the OPC DA API wrapper, built on a fresh API configuration from
            // UiConfig.
            var daApi   = new OpcDa.OpcDaApiWrapper { Configuration = c };

            var hosts = await UiConfig.MakeApiCall<OpcDaHostList>(async () =>
            {
                return await daApi.ListOpcDaHostsAsync();
            });

            if (cfg != null && hosts != null)
            {
                cfg.AvailableServers = hosts.Hosts;
            }
        }

        private async void UpdateEndpoints(bool force)
        {
            var discoveryDomain = UaConnection.DiscoveryServerURI;

            // After a successful lookup of URI A, later non-forced calls with A do nothing. A
            // different URI or a forced call runs a new lookup. A failed lookup leaves
            // LastDiscoveryDomain unchanged, so the next non-forced call retries.
            if ((discoveryDomain != LastDiscoveryDomain) || force)
            {
                LdsStatus = UaLdsStatus.Refreshing;

                var values = await UiConfig.MakeApiCall<StringList>(async () =>
                {
                    return await UaApi.ListOpcUaEndpointsAsync(discoveryDomain);
                });

                if (values != null)
                {
                    // Success replaces the endpoint collection with a new one, while failure
                    // clears the existing collection in place.
                    UaConfig.AvailableEndpoints = new ObservableCollection<string>(values.Strings);
                    LastDiscoveryDomain = discoveryDomain;
                    LdsStatus = UaLdsStatus.Success;
                }
                else
                {
                    UaConfig.AvailableEndpoints.Clear();
                    LdsStatus = UaLdsStatus.Failed;
                }

            }
        }

        private void CBAcceptInvalidCertificate_Checked(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show(_("Selecting this option will disable server certificate verification for this connection, "
                                           + "exposing the connection to man-in-the-middle attacks.  " 
                                           + "Are you sure you want to do this?"),
                                          _("Warning"), MessageBoxButton.YesNo, MessageBoxImage.Question);

            // Any answer other than Yes resets the connection's flag to false.
            if (result != MessageBoxResult.Yes)
            {
                UaConnection.AcceptInvalidServerCert = false;
            }

        }

        private void CBUserTokenType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // hack - this allows us to bypass validation of the field.
            if (UaConnection.UserTokenType == OpcUaUserTokenType.Certificate)
            {
                // store for later
                LastUserName = UaConnection.UserTokenKey;

                // change to one of our recognized string constants
                UaConnection.UserTokenKey = "My Certificate";
            }
            else
            {
                // The saved user name is restored only if the key still holds the placeholder. A
                // saved name that was itself the placeholder becomes empty, and if no name was
                // ever saved, the key becomes null.
                if (UaConnection.UserTokenKey == "My Certificate")
                {
                    UaConnection.UserTokenKey = (LastUserName == "My Certificate") ? "" : LastUserName;
                }
            }
        }


        private void BAdvanced_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpcUaAdvancedClientSettingsDialog();
            // The advanced dialog edits a copy, and only TransportQuotas are copied back on OK;
            // any other field changed there is discarded.
            var temp = UaConnection.Copy();
            dlg.DataContext = temp;
            if (dlg.ShowDialog() == true)
            {
                UaConnection.TransportQuotas.CopyFrom(temp.TransportQuotas);
            }
        }
        #endregion

    }
}
