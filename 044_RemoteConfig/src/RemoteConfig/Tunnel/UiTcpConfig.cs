/*
 * Holds the TCP feature configuration for the UI and tracks the selected TcpMaster server, raising
 * a change notification only when a different server is set.
 */
namespace RemoteConfig.Tunnel
{
    public class UiTcpConfig : UiFeatureConfig<Valrotia.NancyApi.Model.TcpConfiguration>, System.ComponentModel.INotifyPropertyChanged
    {
        private Valrotia.NancyApi.Model.TcpMaster _selectedServer;
        public Valrotia.NancyApi.Model.TcpMaster SelectedServer
        {
            get { return _selectedServer; }
            set
            {
                if (Equals(_selectedServer, value)) return;
                _selectedServer = value;
                OnPropertyChanged("SelectedServer");
            }
        }
    }
}
