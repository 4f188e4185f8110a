/*
 * Provides the DSN pane used by both ODBC dialogs. Its DataContext is an ODBCIdent, it shows a
 * bindable connection status, and it raises ConnectRequested when its identity is set, confirmed
 * with Connect or changed by selecting a DSN. The dialogs answer by checking the DSN and writing
 * the result into ConnectionStatus.
 */
using Valrotia.NancyApi.Model;
using Ookii.Dialogs.Wpf;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Logging
{
    public class DsnConnectEventArgs : EventArgs
    {
        public string Dsn { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public partial class DsnSelector : SelectorPane
    {
        /// <summary>
        /// The status is a dependency property so it can be bound and updated from the dialogs.
        /// </summary>
        public static readonly DependencyProperty ConnectionStatusProperty = DependencyProperty.Register(
            "ConnectionStatus", typeof(string), typeof(DsnSelector));

        public event EventHandler<DsnConnectEventArgs> ConnectRequested;
        public event EventHandler<SelectionChangedEventArgs> DsnChanged;
        public event EventHandler<string> PasswordChanged;

        public string ConnectionStatus
        {
            get
            {
                return (string)GetValue(ConnectionStatusProperty);
            }
            set
            {
                SetValue(ConnectionStatusProperty, value);
            }
        }

        public DsnSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Acts when the new identity differs in content or is the same instance: a different
        /// instance is copied in, the password box refreshed and ConnectRequested raised. A
        /// different instance with equal content does nothing.
        /// </summary>
        public void SetIdent(ODBCIdent newIdent)
        {
            var ident = DataContext as ODBCIdent;
            if(!ident.Equals(newIdent) || ident == newIdent)
            {
                if(ident != newIdent)
                {
                    ident.CopyFrom(newIdent);
                }
                PBPassword.Password = ident.Password;
                ConnectRequested?.Invoke(this, new DsnConnectEventArgs
                {
                    Dsn = ident.Dsn,
                    Username = ident.Username,
                    Password = ident.Password
                });;
            }
        }

        void BConnect_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ODBCIdent).Password = PBPassword.Password;
            // Passing the pane's own ident takes the same-instance branch, so Connect always
            // raises ConnectRequested.
            SetIdent(DataContext as ODBCIdent);
        }

        void BDsnAdmin_Click(object sender, RoutedEventArgs e)
        {
            // The ODBC administrator is started from system32 when the version string contains "
            // x64", otherwise from SysWOW64.
            bool is64Bit = UiConfig.Current.About.Version.Contains(" x64");
            var psi = new ProcessStartInfo(Environment.ExpandEnvironmentVariables(
                is64Bit ? @"%windir%\system32\odbcad32.exe" : @"%windir%\SysWOW64\odbcad32.exe"));
            var p = new Process();
            p.StartInfo = psi;
            p.Start();
        }

        void Dsn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.AddedItems.Count > 0)
            {
                var item = e.AddedItems[0] as string;
                (DataContext as ODBCIdent).Dsn = item;
            }
            // Every selection change, even one that only removes items, raises a connect request
            // before DsnChanged.
            SetIdent(DataContext as ODBCIdent);
            DsnChanged?.Invoke(this, e);
        }

        void PBPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordChanged?.Invoke(this, PBPassword.Password);
        }
    }
}
