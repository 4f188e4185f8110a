/*
 * Code-behind for the historian settings templates: it turns control events into writes on the
 * SettingsProperty bound as each control's DataContext, and fills the Classic HDA host and server
 * drop-downs from the feature API. The HDA state (UiConfig, API wrapper and UiClassicHdaConfig) is
 * created lazily by CheckHdaConfig, which the handlers that use ClassicHdaConfig call first. When
 * the item browser loads, it seeds that state from the browser's machine, server and XML-encoded
 * item selection, starts the browse, and hooks the parent settings dialog's Closing event so
 * selected items are saved only when that dialog closes with a true result.
 */
namespace RemoteConfig.GeneralHistorian
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Valrotia.NancyApi.Api;
    using Valrotia.NancyApi.Client;
    using Valrotia.NancyApi.Model;

    using RemoteConfig.OpcDa;

    /// <summary>
    /// Interaction logic for DataTemplates.xaml
    /// </summary>
    public partial class DataTemplates : UserControl
    {
        public DataTemplates()
        {
            InitializeComponent();
        }

        // Generate token button
        // opens a message box describing how to generate a new token
        private void BGetToken_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Use an appropriate key generator and paste the generated key into the text field.", "Historian", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void BRetransmit_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void BSkipTo_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void TBResetId_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each text change is written straight into the bound property through its SetValue.
            TextBox tb = sender as TextBox;
            (tb.DataContext as SettingsProperty).SetValue(tb.Text);
        }

        private void DPResetDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // When no new date is selected, AddedItems is empty and the property keeps its old
            // value.
            if (e.AddedItems.Count > 0)
            {
                SettingsProperty prop = (sender as DatePicker).DataContext as SettingsProperty;
                DateTime d = (DateTime)e.AddedItems[0];
                // Stored as text with year-month-day and 24-hour time to the second; comparing
                // first avoids rewriting an identical value.
                string v = d.ToString("yyyy-MM-dd HH:mm:ss");
                if (prop.Value != v)
                {
                    prop.SetValue(v);
                }
            }
        }

        private void BOpenEditor_Click(object sender, RoutedEventArgs e)
        {
            // The editor receives the property's text and Data plus the connection of the
            // enclosing HistorianSettingsDialog, so the button has to sit inside that window type.
            SettingsProperty settingsProperty = (sender as Button).DataContext as SettingsProperty;

            DocumentEditorDialog editorDialog = new DocumentEditorDialog();
            var settingsDialog = Window.GetWindow((sender as Button)) as HistorianSettingsDialog;
            HistorianConnection connection = settingsDialog.Config;
            editorDialog.DataContext = settingsProperty;
            editorDialog.Connection = connection;
            editorDialog.SEditor.ScriptText = settingsProperty.Value;
            editorDialog.Data = settingsProperty.Data;
            var result = editorDialog.ShowDialog();
            // ShowDialog returns a nullable bool; only true copies the edited script back, so a
            // false or null result leaves Value unchanged.
            if (result == true)
            {
                settingsProperty.Value = editorDialog.SEditor.ScriptText;
            }
        }

        public UiConfig Config { get; set; }

        public UiClassicHdaConfig ClassicHdaConfig { get; set; }

        /// <summary>
        /// Specialized API wrapper to set IFeatureApi configuration to use the UiConfigs Configuration.
        /// </summary>
        public ClassicHdaApiWrapper FeatureApi { get; set; }

        /// <summary>
        /// The API is seen through its base type; it stays null until SetupHdaConfig creates the
        /// wrapper, and until then the fetch methods make no call and still return true.
        /// </summary>
        private ClassichdaApi ClassichdaApi
        {
            get
            {
                return FeatureApi;
            }
        }

        public OpcDaItemSelectorDialog Browser { get; set; }

        #region Feature API calls
        /// <summary>
        /// Loads the host list through Config.MakeApiCall; the chosen host is saved before and
        /// written back after Hosts is replaced, so the selected host ends as it was before the
        /// list changed.
        /// </summary>
        private async Task<bool> GetClassicHdaHosts()
        {
            if (ClassichdaApi != null)
            {
                if (ClassicHdaConfig.SelectedServer?.Host == null)
                {
                    // by default get from local host
                    ClassicHdaConfig.SelectedServer.Host = "localhost";
                }
                string hHost = ClassicHdaConfig.SelectedServer.Host;
                ClassicHdaHostList list = await Config.MakeApiCall(() => ClassichdaApi.ListClassicHdaHostsAsync());
                ClassicHdaConfig.Hosts = list;
                ClassicHdaConfig.SelectedServer.Host = hHost;
            }
            return true;
        }

        /// <summary>
        /// Fetches the servers for one host. While the call runs, an existing list is reduced to a
        /// single Loading... entry; the selected ServerId is saved first and written back after the
        /// clear and again after the new list arrives, keeping the selection through both list
        /// changes.
        /// </summary>
        private async Task<bool> GetClassicHdaServers(string host)
        {
            if (ClassichdaApi != null)
            {
                string serverId = ClassicHdaConfig.SelectedServer.ServerId;
                if (ClassicHdaConfig.Servers?.Servers != null)
                {
                    ClassicHdaConfig.Servers.Servers.Clear();
                    ClassicHdaConfig.Servers.Servers.Add(new ClassicHdaServer("", "", "Loading...", null));
                    ClassicHdaConfig.SelectedServer.ServerId = serverId;
                }
                ClassicHdaServerList l = await Config.MakeApiCall(() => ClassichdaApi.ListClassicHdaServersAsync(host));
                ClassicHdaConfig.Servers = l;
                ClassicHdaConfig.SelectedServer.ServerId = serverId;
            }
            return true;
        }
        #endregion Feature API calls

        /// <summary>
        /// Builds the HDA state from UiConfig.Current: an API wrapper using its API configuration,
        /// and a default selected server on localhost with an empty item list.
        /// </summary>
        private void SetupHdaConfig()
        {
            Config = UiConfig.Current;
            Configuration configuration = Config.CreateApiConfiguration();
            FeatureApi = new ClassicHdaApiWrapper() { Configuration = configuration };
            ClassicHdaConfig = new UiClassicHdaConfig();
            ClassicHdaConfig.SelectedServer = new OpcDaServerConnection(true, "", "", "localhost", "opc.tcp", "", "default", "", 0, 0, 5000, 1, 2, new ObservableCollection<string>(), 0, 5000, false, false, false, false, false, false, true, false, false, false, false, true, new ObservableCollection<OpcDaItem>());
        }

        /// <summary>
        /// The first handler that needs ClassicHdaConfig creates it; later calls reuse the same
        /// state.
        /// </summary>
        private void CheckHdaConfig()
        {
            if (ClassicHdaConfig == null)
            {
                SetupHdaConfig();
            }
        }

        /// <summary>
        /// The drop-down data is set only after the host call has finished, because the handler
        /// awaits it before reading Hosts.
        /// </summary>
        private async void ComputersComboBox_DropDownOpened(object sender, EventArgs e)
        {
            CheckHdaConfig();
            var prop = (sender as ComboBox).DataContext as SettingsProperty;
            await GetClassicHdaHosts();
            // A failed call leaves Hosts null, which gives an empty list.
            prop.Data.Data = ClassicHdaConfig.Hosts?.Hosts;
        }

        private void ComputersComboBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            CheckHdaConfig();
            // A picked entry's SelectedValue wins over typed text; either way the host goes to
            // both SelectedServer and the bound property.
            if (cb.SelectedValue != null)
            {
                ClassicHdaConfig.SelectedServer.Host = cb.SelectedValue.ToString();
            }
            else
            {
                ClassicHdaConfig.SelectedServer.Host = cb.Text;
            }
            ((sender as ComboBox).DataContext as SettingsProperty).Value = ClassicHdaConfig.SelectedServer.Host;
        }

        /// <summary>
        /// Servers are queried for whatever host is currently in SelectedServer, so the host chosen
        /// in the computers box decides this list.
        /// </summary>
        private async void ServersComboBox_DropDownOpened(object sender, EventArgs e)
        {
            var prop = (sender as ComboBox).DataContext as SettingsProperty;
            CheckHdaConfig();
            if (ClassicHdaConfig.SelectedServer != null)
            {
                await GetClassicHdaServers(ClassicHdaConfig.SelectedServer.Host);
            }
            // A failed call, or none when SelectedServer was null, leaves Servers null, which gives
            // an empty list.
            prop.Data.Data = ClassicHdaConfig.Servers?.Servers;
        }

        private void ServersComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ComboBox cb = sender as ComboBox;
                SetValue(cb.Text, cb.DataContext as SettingsProperty);
            }
        }

        private void ServersComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            SetValue(cb.Text, cb.DataContext as SettingsProperty);
        }

        /// <summary>
        /// Shared by the Enter, LostFocus and SelectionChanged handlers; it writes only when the
        /// property exists and the text differs, so repeated events with the same text change
        /// nothing, while SelectionChanged with no selected item passes null and clears a non-null
        /// Value.
        /// </summary>
        private void SetValue(string server, SettingsProperty settingsProperty)
        {
            if (settingsProperty != null && settingsProperty.Value != server)
            {
                settingsProperty.Value = server;
            }
        }

        private void ServersComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            SetValue(cb.SelectedItem?.ToString(), cb.DataContext as SettingsProperty);
        }

        /// <summary>
        /// Runs when the item selector loads: take the host from the browser's machine name, fetch
        /// servers only if none are cached, map the stored server name to its Url, rebuild Items
        /// from the stored selection, then hand a ClassicHda-typed UiDaConfig to the browser.
        /// </summary>
        private async void HdaBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            Browser = sender as OpcDaItemSelectorDialog;
            CheckHdaConfig();
            if (!String.IsNullOrWhiteSpace(Browser.HdaMachineName))
            {
                ClassicHdaConfig.SelectedServer.Host = Browser.HdaMachineName;
            }

            if (ClassicHdaConfig.Servers == null)
            {
                await GetClassicHdaServers(ClassicHdaConfig.SelectedServer.Host);
            }

            if (!String.IsNullOrWhiteSpace(Browser.HdaServerName))
            {
                // Matches by display Name but stores the server's Url as ServerId; no match, or no
                // server list, gives null.
                ClassicHdaConfig.SelectedServer.ServerId = ClassicHdaConfig.Servers?.Servers.FirstOrDefault(x => x.Name == Browser.HdaServerName)?.Url;
            }

            if (!String.IsNullOrWhiteSpace(Browser.HdaSelectedItemBrowseString))
            {
                // The stored selection is XML for a collection of BrowseInformation.
                ObservableCollection<BrowseInformation> browseInfos = new ObservableCollection<BrowseInformation>();
                var ser = new System.Xml.Serialization.XmlSerializer(browseInfos.GetType());
                using (TextReader reader = new StringReader(Browser.HdaSelectedItemBrowseString))
                {
                    browseInfos = (ObservableCollection<BrowseInformation>)ser.Deserialize(reader);
                }

                if (ClassicHdaConfig.SelectedServer.Items == null)
                {
                    ClassicHdaConfig.SelectedServer.Items = new ObservableCollection<OpcDaItem>();
                }
                // Cleared so the stored selection replaces, rather than adds to, any items already
                // present.
                ClassicHdaConfig.SelectedServer.Items.Clear();
                // Paths are slash-separated: an ItemPath of A/B/C gives PointName A.B.C and Path
                // with A, B and C.
                foreach (BrowseInformation info in browseInfos)
                {
                    OpcDaItem newItem = new OpcDaItem();
                    newItem.ItemName = info.ItemName;
                    newItem.PointName = info.ItemPath.Replace('/', '.');
                    newItem.Path = new ObservableCollection<string>(info.ItemPath.Split('/'));
                    newItem.WriteTo = info.WriteTo;
                    ClassicHdaConfig.SelectedServer.Items.Add(newItem);
                }
            }

            UiDaConfig uiDaConfig = new UiDaConfig();
            uiDaConfig.SelectedServer = ClassicHdaConfig.SelectedServer;
            uiDaConfig.Type = UiDaConfig.ParentType.ClassicHda;
            Browser.ClassicHdaConfig = ClassicHdaConfig;
            Browser.DataContext = uiDaConfig;
            Browser.StartHdaBrowse(uiDaConfig);
            // Removing before adding keeps exactly one Closing subscription even if Loaded fires
            // more than once; both calls do nothing when the browser's window is not a
            // HistorianSettingsDialog.
            HandleDialogClosing(false);
            HandleDialogClosing(true);
        }

        private void HandleDialogClosing(bool add)
        {
            HistorianSettingsDialog parentWindow = Window.GetWindow(Browser) as HistorianSettingsDialog;
            if (parentWindow != null)
            {
                if (add)
                {
                    parentWindow.Closing += new CancelEventHandler(SettingsDialog_Closing);
                }
                else
                {
                    parentWindow.Closing -= new CancelEventHandler(SettingsDialog_Closing);
                }
            }
        }

        /// <summary>
        /// Items are saved only when the settings dialog's DialogResult is true; the selector is
        /// closed and this handler unsubscribed on every close either way.
        /// </summary>
        private void SettingsDialog_Closing(object sender, CancelEventArgs e)
        {
            if ((sender as HistorianSettingsDialog) is HistorianSettingsDialog && (sender as HistorianSettingsDialog).DialogResult == true)
            {
                Browser.SaveHdaItems();
            }

            Browser.CloseOpcDaItemSelectorDialog();
            HandleDialogClosing(false);
        }
    }
}
