/*
 * Lets the user enter connection credentials and ports, then authenticates against the remote API
 * before unlocking the rest of the interface. The password box is kept in step with
 * ConnectionConfig.Password by hand: config changes are pushed into the box, and the typed value
 * is copied back only when an Enter button is clicked. AuthenticateAndEnter copies the credentials
 * into the API configuration, sets the certificate callback, awaits AuthAsync, and then sets
 * IsAuthEntered or shows the error. The port and SSL handlers swap default ports and keep the data
 * port equal to the HTTP port while WebSocket mode is on.
 */
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;
using System;
using System.ComponentModel;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// Interaction logic for LoginControl.xaml
    /// </summary>
    public partial class LoginControl : UserControl
    {
        /// <summary>
        /// Both properties are read from DataContext on every use, so they always follow the
        /// current context rather than a cached copy.
        /// </summary>
        private UiConfig Config => this.DataContext as UiConfig;
        private ConnectionConfiguration ConnectionConfig => Config?.ConnectionConfig;

        public LoginControl ( ) : base ( )
        {
            InitializeComponent ( );

            this.DataContextChanged += LoginControl_DataContextChanged;
        }

        /// <summary>
        /// Only Password changes are pushed into the box, and only from the config currently
        /// subscribed in LoginControl_DataContextChanged.
        /// </summary>
        private void ConnectionConfig_PropertyChanged ( object sender, PropertyChangedEventArgs e )
        {
            if ( e.PropertyName == "Password" ) {
                this.PBPassword.Password = Config.ConnectionConfig.Password;
            }
        }

        /// <summary>
        /// The old config is unsubscribed before the new one is subscribed, so a config that is no
        /// longer shown stops writing into this password box; the box is then loaded with the new
        /// password.
        /// </summary>
        private void LoginControl_DataContextChanged ( object sender, DependencyPropertyChangedEventArgs e )
        {
            if ( e.OldValue != null ) {
                if ( ( e.OldValue as UiConfig )?.ConnectionConfig != null ) {
                    ((UiConfig)e.OldValue).ConnectionConfig.PropertyChanged -= ConnectionConfig_PropertyChanged;
                }
            }
            if ( Config != null ) {
                ConnectionConfig.PropertyChanged += ConnectionConfig_PropertyChanged;
                this.PBPassword.Password = ConnectionConfig.Password;
            }
        }

        public event EventHandler EnterPressed;

        private bool CertificateErrorAccept ( object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors )
        {
            return true;
        }

        /// <summary>
        /// EnterPressed is raised before the call, with null event args, so listeners run while
        /// authentication is still pending. A null result from AuthAsync is treated as failure
        /// through the null-coalescing operator.
        /// </summary>
        private async void AuthenticateAndEnter ( bool ignoreAuthResult )
        {
            bool isAuth = false;
            string errorMessage = null;

            // The no-auth button passes true here, so IsAuthRequired becomes false for that path.
            Config.IsAuthRequired = ! ignoreAuthResult;
            EnterPressed ?.Invoke ( this, null );

            try {
                Config.AppApi.Configuration.Username = ConnectionConfig.Username;
                Config.AppApi.Configuration.Password = ConnectionConfig.Password;
                // The handler is removed before it may be added, so repeated logins never attach
                // it twice; it stays attached only while AcceptInvalidCertificates is set.
                ServicePointManager.ServerCertificateValidationCallback -= CertificateErrorAccept;
                if ( ConnectionConfig.AcceptInvalidCertificates ) {
                    ServicePointManager.ServerCertificateValidationCallback += CertificateErrorAccept;
                }
                isAuth = ( await Config.MakeApiCall<bool?> ( ApiCallFlags.NoLog | ApiCallFlags.WaitCursor | ApiCallFlags.ThrowError, ( ) => Config.AppApi.AuthAsync ( ) ) ) ?? false;
            } catch ( ApiException ex ) {
                // The server's error body is preferred as the message, and ex.Message is used only
                // when the body is null or empty.
                errorMessage = ex.ErrorContent?.ToString ( );
                errorMessage = string.IsNullOrEmpty ( errorMessage ) ? ex.Message : errorMessage;
                Config.Log.Error ( "Could not authenticate: " + errorMessage );
            } catch ( Exception ex ) {
                errorMessage = ex.Message;
                Config.Log.Error ( "Could not authenticate: " + errorMessage );
            }

            if ( isAuth ) {
                Config.IsAuthEntered = true;
            } else {
                if ( ignoreAuthResult ) {
                    // Just let them setup anyway, and set the connection appropriately later on
                    Config.IsAuthEntered = true;
                } else {
                    MessageBox.Show ( errorMessage, "Authentication failed", MessageBoxButton.OK, MessageBoxImage.Information );
                }
            }
        }

        /// <summary>
        /// The typed password is copied into the config first, because AuthenticateAndEnter reads
        /// it from ConnectionConfig.Password.
        /// </summary>
        private void BEnter_Click ( object sender, RoutedEventArgs e )
        {
            CapturePassword ( sender, e );
            AuthenticateAndEnter ( false );
        }

        private void BEnterNoAuth_Click ( object sender, RoutedEventArgs e )
        {
            CapturePassword ( sender, e );
            AuthenticateAndEnter ( true );
        }

        private void CapturePassword ( object sender, RoutedEventArgs e )
        {
            ConnectionConfig.Password = this.PBPassword.Password;
        }

        /// <summary>
        /// In WebSocket mode the data channel shares the HTTP port and its SSL setting.
        /// </summary>
        private void MatchDataToWeb ( )
        {
            if ( ConnectionConfig.IsWebSocket ) {
                ConnectionConfig.DataPort = ConnectionConfig.HttpPort;
                ConnectionConfig.TcpIsSsl = ConnectionConfig.HttpIsSsl;
            }
        }

        #region Auto Port/SSL Fill

        /// <summary>
        /// Only the default ports are swapped: ticking SSL with port 80 gives 443, unticking it
        /// with 443 gives 80, and a custom port such as 8080 is left alone.
        /// </summary>
        private void CBWebSsl_Click ( object sender, RoutedEventArgs e )
        {
            if ( ConnectionConfig.HttpIsSsl && ConnectionConfig.HttpPort == 80 ) {
                ConnectionConfig.HttpPort = 443;
            } else if ( ! ConnectionConfig.HttpIsSsl && ConnectionConfig.HttpPort == 443 ) {
                ConnectionConfig.HttpPort = 80;
            }
            MatchDataToWeb ( );
        }

        /// <summary>
        /// In WebSocket mode the data SSL setting is overwritten from the web settings. Otherwise
        /// 4502 and 4503 swap the same way 80 and 443 do.
        /// </summary>
        private void CBDataSsl_Click ( object sender, RoutedEventArgs e )
        {
            if ( ConnectionConfig.IsWebSocket ) {
                MatchDataToWeb ( );
                return;
            }
            if ( ConnectionConfig.TcpIsSsl && ConnectionConfig.DataPort == 4502 ) {
                ConnectionConfig.DataPort = 4503;
            } else if ( ! ConnectionConfig.TcpIsSsl && ConnectionConfig.DataPort == 4503 ) {
                ConnectionConfig.DataPort = 4502;
            }
        }

        /// <summary>
        /// When WebSocket is turned on, the data settings copy the web settings. When it is turned
        /// off, a data port still equal to the HTTP port is reset by TcpIsSsl, for example HTTP 443
        /// with SSL on gives data port 4503.
        /// </summary>
        private void CBDataWebSocket_Click ( object sender, RoutedEventArgs e )
        {
            if ( ConnectionConfig.IsWebSocket ) {
                MatchDataToWeb ( );
                return;
            }
            if ( ConnectionConfig.DataPort == ConnectionConfig.HttpPort ) {
                // SSL port if SSL, normal if not
                if ( ConnectionConfig.TcpIsSsl ) {
                    ConnectionConfig.DataPort = 4503;
                } else {
                    ConnectionConfig.DataPort = 4502;
                }
            }
        }

        // This is just as important as the WebSocket checkbox, due to data hub behavior
        private void TBHttpPort_TextChanged ( object sender, TextChangedEventArgs e )
        {
            // While WebSocket is on, each edit to the HTTP port text is copied into DataPort, so
            // the two stay equal as the user types.
            if ( ConnectionConfig.IsWebSocket ) {
                int val = ConnectionConfig.DataPort;
                int.TryParse ( this.TBHttpPort.Text, out val );
                ConnectionConfig.DataPort = val;
            }
        }

        #endregion Auto Port/SSL Fill
    }
}
