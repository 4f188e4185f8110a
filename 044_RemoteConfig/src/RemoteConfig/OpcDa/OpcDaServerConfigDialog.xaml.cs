/*
 * A dialog for editing one OPC-DA server connection, which is the SelectedServer of the bound
 * DaConfig. When the data context changes, it loads the host list and, if a host is already set,
 * that host's server list. Both lists come from calls wrapped in Config.MakeApiCall on FeatureApi.
 * Filter buttons edit the server's Filters collection through a text prompt. OK stamps the server
 * label onto its items before closing with a true result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using RemoteConfig.Extras;
using Valrotia.NancyApi.Api;

namespace RemoteConfig.OpcDa {
	/// <summary>
	/// Interaction logic for OpcDaServerConfigDialog.xaml
	/// </summary>
	public partial class OpcDaServerConfigDialog : PersistentWindow {
		private UiConfig _Config;
		public UiConfig Config {
			get { return _Config; }
			set {
				if (Equals(_Config, value)) return;
				_Config = value;
				OnPropertyChanged("Config");
			}
		}

		private UiDaConfig _DaConfig;
		public UiDaConfig DaConfig {
			get { return _DaConfig; }
			set {
				if (Equals(_DaConfig, value)) return;
				_DaConfig = value;
				// Server is read through DaConfig.SelectedServer, so a new DaConfig also announces
				// a change to Server.
				OnPropertyChanged("Server");
				OnPropertyChanged("DaConfig");
			}
		}

		private OpcDaApiWrapper _FeatureApi;
		public OpcDaApiWrapper FeatureApi {
			get { return _FeatureApi; }
			set {
				if (Equals(_FeatureApi, value)) return;
				_FeatureApi = value;
				// OpcdaApi is derived from FeatureApi, so both names are announced.
				OnPropertyChanged("OpcdaApi");
				OnPropertyChanged("FeatureApi");
			}
		}
		private OpcdaApi OpcdaApi => FeatureApi;

		public override string TranslationDomain => "opc";

		private Valrotia.NancyApi.Model.OpcDaServerConnection Server => DaConfig?.SelectedServer;

		public OpcDaServerConfigDialog() {
			InitializeComponent();
			DataContextChanged += OpcDaServerConfigDialog_DataContextChanged;
			// The window position is stored under the class name plus "Position".
			SetWindowConfiguration(nameof(OpcDaServerConfigDialog)+"Position");
		}

		/// <summary>
		/// Hosts always reload, but servers reload only when a host is already chosen, since the
		/// server list is per host.
		/// </summary>
		private void OpcDaServerConfigDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			GetOpcDaHosts();
			if (Server != null && !string.IsNullOrEmpty(Server.Host)) {
				GetOpcDaServers(Server.Host);
			}
		}

		private void BLocalHost_Click(object sender, RoutedEventArgs e) {
			if (Server != null) {
				Server.Host = "localhost";
			}
		}
		private void Window_Closing(object sender, CancelEventArgs e) {
			((sender as Window).Content as OpcDaItemSelectorDialog).CloseOpcDaItemSelectorDialog();
		}
		/// <summary>
		/// Returns null when the prompt is cancelled; callers make no change on null or empty text.
		/// </summary>
		private string EditFilter(string initialValue) {
			var dlg = new TextPromptDialog(this, "Enter a new filter string", "Item Name Filter: ", initialValue, TextPromptOptions.None, nameof(EditFilter)+"DialogPosition");
			var result = dlg.ShowDialog();
			if (result == true) {
				return dlg.Text;
			}
			return null;
		}

		private void BAddFilter_Click(object sender, RoutedEventArgs e) {
			if (Server != null) {
				var filter = EditFilter("");
				if (!string.IsNullOrEmpty(filter)) {
					Server.Filters.Add(filter);
				}
			}
		}

		/// <summary>
		/// Removing and inserting at the same index keeps the filter's position: editing b in [a,
		/// b, c] to x gives [a, x, c]. IndexOf returns the first match, so with duplicate entries
		/// the first one is replaced.
		/// </summary>
		private void BEditFilter_Click(object sender, RoutedEventArgs e) {
			var oldFilter = GFilterList.SelectedItem as string;
			if (oldFilter != null) {
				var coll = Server.Filters;
				var newFilter = EditFilter(oldFilter);
				if (!string.IsNullOrEmpty(newFilter)) {
					var i = coll.IndexOf(oldFilter);
					coll.RemoveAt(i);
					coll.Insert(i, newFilter);
				}
			}
		}

		private void BRemoveFilter_Click(object sender, RoutedEventArgs e) {
			var filter = GFilterList.SelectedItem as string;
			if (Server != null && filter != null) {
				Server.Filters.Remove(filter);
			}
		}

		private async void GetOpcDaHosts() {
			if (OpcdaApi != null && DaConfig != null) {
				// The host is saved before the call and written back after Hosts is replaced, so
				// the chosen host is kept across the refresh.
				var tmp= Server?.Host;
				var result = await Config.MakeApiCall(() => OpcdaApi.ListOpcDaHostsAsync());
				DaConfig.Hosts = result;
				if (Server != null) {
					Server.Host = tmp;
				}
			}
		}

		private async void GetOpcDaServers(string host) {
			if (OpcdaApi != null) {
				// The ServerId is saved and restored after both the placeholder swap and the final
				// assignment, so the selection survives each rebuild of the list.
				var tmp =Server.ServerId;
				// Display a placeholder entry while loading to avoid
				// combo box data duplication.
				if (DaConfig.Servers?.Servers != null)
				{
					DaConfig.Servers.Servers.Clear();
					DaConfig.Servers.Servers.Add(new Valrotia.NancyApi.Model.OpcDaServer("", "", _("Loading..."), null));
					Server.ServerId = tmp;
				}
				
				var result = await Config.MakeApiCall(() => OpcdaApi.ListOpcDaServersAsync(host));
				DaConfig.Servers = result;
				Server.ServerId = tmp;
			}
		}

		private void BServerOK_Click(object sender, RoutedEventArgs e) {
			// Each item takes the server's current Label before the dialog closes with a true
			// result.
			foreach (var item in Server.Items) {
				item.ParentLabel = Server.Label;
			}
			DialogResult = true;
		}

		private void BServerCancel_Click(object sender, RoutedEventArgs e) {
			DialogResult = false;
		}

		private void TBServerId_DropDownOpened(object sender, EventArgs e) {
			// The server list refreshes from the host text box each time the dropdown opens; an
			// empty host skips the call.
			if(!string.IsNullOrEmpty(TBHost.Text)) {
				GetOpcDaServers(TBHost.Text);
			}
		}
	}
}
