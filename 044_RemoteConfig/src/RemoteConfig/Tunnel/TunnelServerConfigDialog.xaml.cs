/*
 * Dialog for editing a TcpMaster supplied as its DataContext. It subscribes to the model's
 * PropertyChanged when the DataContext changes and unsubscribes from the old model and on closing.
 * The subscription keeps the sync and authority flags consistent with the chosen direction.
 * Passwords are copied into the password boxes on DataContext change and written back only on OK.
 * Toggling SSL or WebSocket rewrites any port still holding the default for the previous mode.
 */
using System.ComponentModel;
using System.Windows;

namespace RemoteConfig.Tunnel
{
    public partial class TunnelServerConfigDialog : PersistentWindow
    {
        /// <summary>
        /// Null when the DataContext is not a TcpMaster.
        /// </summary>
        Valrotia.NancyApi.Model.TcpMaster Config { get { return DataContext as Valrotia.NancyApi.Model.TcpMaster; } }

        public TunnelServerConfigDialog()
        {
            this.InitializeComponent();
            this.Closing += TunnelServerConfigDialog_Closing;
            this.DataContextChanged += TunnelServerConfigDialog_DataContextChanged;
            // Window position is stored under this key.
            SetWindowConfiguration("TunnelServerConfigDialogPosition");
        }

        /// <summary>
        /// Forwards to the selected server, so subscribing follows whichever TcpMaster is selected.
        /// </summary>
        void SetPropertyChange(UiTcpConfig config, bool addHandler)
        {
            if (config != null)
            {
                SetPropertyChange(config.SelectedServer, addHandler);
            }
        }

        void SetPropertyChange(Valrotia.NancyApi.Model.TcpMaster config, bool addHandler)
        {
            if (config != null)
            {
                if (addHandler)
                    config.PropertyChanged += Config_PropertyChanged;
                else
                    config.PropertyChanged -= Config_PropertyChanged;
            }
        }

        private void TunnelServerConfigDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SetPropertyChange(Config, false);
        }

        private void TunnelServerConfigDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing the old model first keeps the handler from being attached to two
            // models at once.
            SetPropertyChange(e.OldValue as Valrotia.NancyApi.Model.TcpMaster, false);
            SetPropertyChange(e.NewValue as Valrotia.NancyApi.Model.TcpMaster, true);
            // The password boxes are filled here in code from the model.
            TBPassword.Password = Config.Password;
            TBProxyPassword.Password = Config.ProxyPassword;
        }

        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the direction flags trigger these adjustments.
            if (e.PropertyName == "IsReadWrite" || e.PropertyName == "IsReadOnly" || e.PropertyName == "IsWriteOnly")
            {
                // In read-only mode, sync send or sync time forces sync receive on, and
                // authoritative forces non-authoritative on.
                if (Config.IsReadOnly == true)
                {
                    if (Config.IsSyncSend == true || Config.IsSyncTime == true)
                        Config.IsSyncReceive = true;

                    if (Config.IsAuthoritative == true)
                        Config.IsNonAuthoritative = true;
                }
                else if (Config.IsWriteOnly == true)
                {
                    // Write-only mirrors the read-only case: sync receive or sync time forces sync
                    // send, and non-authoritative forces authoritative.
                    if (Config.IsSyncReceive == true || Config.IsSyncTime == true)
                        Config.IsSyncSend = true;

                    if (Config.IsNonAuthoritative == true)
                        Config.IsAuthoritative = true;
                }

                // Override time is cleared in any mode except read-only.
                if (Config.IsReadOnly != true)
                    Config.IsOverrideTime = false;
            }
        }

        private void BOK_Click(object sender, RoutedEventArgs e)
        {
            // Passwords reach the model only here, so Cancel leaves the model's passwords as they
            // were.
            Config.Password = TBPassword.Password;
            Config.ProxyPassword = TBProxyPassword.Password;

            this.DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Only ports equal to fromPort change. Example: primary 4502 and secondary 9000 with
        /// fromPort 4502 and toPort 4503 gives 4503 and 9000.
        /// </summary>
        void SwapPorts(int fromPort, int toPort)
        {
            if (Config.PrimaryPort == fromPort)
                Config.PrimaryPort = toPort;

            if (Config.SecondaryPort == fromPort)
                Config.SecondaryPort = toPort;
        }

        private void CBSsl_Checked(object sender, RoutedEventArgs e)
        {
            // Ports follow the mode: 4502 plain, 4503 SSL, 80 WebSocket, 443 WebSocket with SSL.
            if (Config.IsSsl == true)
            {
                if (Config.IsWebSocket == true)
                {
                    SwapPorts(80, 443);
                }
                else
                {
                    SwapPorts(4502, 4503);
                }
            }
            else
            {
                if (Config.IsWebSocket == true)
                {
                    SwapPorts(443, 80);
                }
                else
                {
                    SwapPorts(4503, 4502);
                }
            }
        }

        private void CBWebSocket_Checked(object sender, RoutedEventArgs e)
        {
            // Example: turning WebSocket on while SSL is set moves a port of 4503 to 443.
            if (Config.IsWebSocket == true)
            {
                if (Config.IsSsl == true)
                {
                    SwapPorts(4503, 443);
                }
                else
                {
                    SwapPorts(4502, 80);
                }
            }
            else
            {
                if (Config.IsSsl == true)
                {
                    SwapPorts(443, 4503);
                }
                else
                {
                    SwapPorts(80, 4502);
                }
            }
        }
    }
}
