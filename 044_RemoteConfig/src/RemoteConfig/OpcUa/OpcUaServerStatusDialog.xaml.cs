/*
 * Shows an OPC UA server's status and its sessions, lets the user refresh them or end the selected
 * session. SetDataContext must be called before any refresh, since every API call goes through the
 * UiConfig and FeatureApi it stores. Each refresh fetches a fresh status object, rebinds the
 * layout to it and restores the selection by session id.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcUa
{
  public partial class OpcUaServerStatusDialog : PersistentWindow, INotifyPropertyChanged
  {
    UiConfig UiConfig;
    OpcUaApiWrapper FeatureApi;

    OpcUaServerStatus m_Status;
    public OpcUaServerStatus Status { get { return m_Status; } set { if (object.Equals(m_Status, value)) { return; } m_Status = value; OnPropertyChanged("Status"); } }

    OpcUaSessionStatus m_SelectedSession;
    public OpcUaSessionStatus SelectedSession { get { return m_SelectedSession; } set { if (object.Equals(m_SelectedSession, value)) { return; } m_SelectedSession = value; OnPropertyChanged("SelectedSession"); } }
    public override string TranslationDomain { get { return "opcua"; } }

    public OpcUaServerStatusDialog()
    {
      InitializeComponent();

      SetWindowConfiguration("OpcUaServerStatusDialogPosition");
    }

    public void SetDataContext(UiConfig uiConfig, OpcUaApiWrapper featureApi)
    {
      UiConfig = uiConfig;
      FeatureApi = featureApi;
      RefreshSessions(true);
    }

    public async void RefreshSessions(bool waitCursor)
    {
      // The id is captured before the call because the new status holds new session objects, so
      // the selection can only be matched by SessionId.
      string selectedSessionId = (SelectedSession != null) ? SelectedSession.SessionId : null;
      var status = await UiConfig.MakeApiCall(waitCursor, () => FeatureApi.GetServerStatusAsync());
      // A null result leaves the current data and selection unchanged.
      if (status != null)
      {
        LayoutRoot.DataContext = Status = status;
        if (selectedSessionId != null)
          SelectedSession = Status.Sessions.FirstOrDefault(x => x.SessionId == selectedSessionId);
      }
    }

    private async void BKillSession_Click(object sender, RoutedEventArgs e)
    {
      if (SelectedSession != null)
      {
        var request = new ApiRequestData(ErrorCode.None, SelectedSession.SessionId, null);
        var statusResponse = await UiConfig.MakeApiCall(true,() => FeatureApi.KillSessionAsync(request));
        // A null response shows no message.
        if (statusResponse != null && statusResponse.Code != ErrorCode.None)
          MessageBox.Show(statusResponse.Message, _("Kill Session"), MessageBoxButton.OK, MessageBoxImage.Information);
        // This refresh runs whether or not the kill succeeded.
        RefreshSessions(false);
      }
    }

    private void BClose_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
    }

    private void BReload_Click(object sender, RoutedEventArgs e)
    {
      RefreshSessions(true);
    }
  }
}
