/*
 * Edits the OPC AE client connection list bound to the layout root and shows each connection's
 * live status. A status timer polls the feature API and copies each reported status onto the
 * connection whose label matches. Add and Edit both go through EditConnection, which loads host
 * names, edits a copy in a dialog and writes it back only on OK. Add appends the new connection
 * only after that confirmation. Reload runs the server reload off the UI thread and shows any
 * error in a message box.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Valrotia.NancyApi.Model;
using RemoteConfig.OpcDa;

namespace RemoteConfig.OpcAe
{
	/// <summary>
	/// Interaction logic for OpcAeConfigControl.xaml
	/// </summary>
	public partial class OpcAeConfigControl : ConfigControlBase<OpcAeApiWrapper, OpcAeConfiguration, UiOpcAeConfig>
	{
		OpcAeServerConnection _SelectedConnection;
		ObservableCollection<string> _ComputerNames;

		public override string TranslationDomain
		{
			get { return "opcae"; }
		}

		public override string FeatureName
		{
			get { return "OpcAe"; }
		}

		public override bool UsesStatusTimer
		{
			get { return true; }
		}

		public OpcAeServerConnection SelectedConnection
		{
			get { return _SelectedConnection; }
			set
			{
				if (Equals(_SelectedConnection, value))
					return;

				_SelectedConnection = value;
				OnPropertyChanged();
			}
		}

		public ObservableCollection<string> ComputerNames
		{
			get { return _ComputerNames; }
			set
			{
				if (Equals(_ComputerNames, value))
					return;

				_ComputerNames = value;
				OnPropertyChanged();
			}
		}

		public OpcAeConfigControl()
		{
			InitializeComponent();
			// Bindings inside the layout resolve against the feature config, while the control
			// itself stays available for properties like ComputerNames.
			LayoutRoot.DataContext = UiFeatureConfig;

			OnStatusUpdateTick += OpcAeConfigControl_OnStatusUpdateTick;
		}

		async void OpcAeConfigControl_OnStatusUpdateTick(object sender, EventArgs e)
		{
			var result = await UiConfig.MakeApiCall(false, () => FeatureApi.GetStatusInformationAsync());

			// Nothing is updated until a status reply exists and a configuration has been loaded.
			if (result == null || UiFeatureConfig.Config == null)
				return;
			
			foreach (var client in result.ClientStatusList)
			{
				// Statuses are matched by label to connection name; the first match wins, and
				// statuses with no matching connection are ignored.
				var conn = UiFeatureConfig.Config.ClientConnections
					.FirstOrDefault(x => x.Label == client.ConnectionName);

				if (conn == null)
					continue;

				conn.Status = client.Status;
			}
		}

		async Task<OpcDaHostList> GetHosts()
		{
			// The DA wrapper shares this feature's Configuration, so the host list comes from the
			// same API settings.
			var daApi = new OpcDa.OpcDaApiWrapper
			{
				Configuration = FeatureApi.Configuration
			};
			
			var result = await UiConfig.MakeApiCall(() => daApi.ListOpcDaHostsAsync());
			return result;
		}

		async Task<bool> EditConnection(OpcAeServerConnection conn)
		{
			bool result = false;

			var wizardResult = await GetHosts();

			// When no host list comes back, ComputerNames keeps its previous value.
			if (wizardResult != null)
				ComputerNames = wizardResult.Hosts;

			// The dialog edits a copy, so Cancel leaves the original connection untouched.
			var validationData = conn.Copy();

			// The dialog's layout binds to the copy, while the window itself binds to this control
			// to reach ComputerNames.
			var dlg = new OpcAeServerDialog(this)
			{
				LayoutRoot = { DataContext = validationData },
				DataContext = this
			};

			if (dlg.ShowDialog() == true)
			{
				conn.CopyFrom(validationData);
				result = true;
			}

			return result;
		}

		/* Add button */
		async void BAdd_Click(object sender, RoutedEventArgs e)
		{
			// The label is built from the "OPCAE" prefix and the labels already in the list; the
			// remaining arguments are the defaults shown in the dialog.
			var conn = new OpcAeServerConnection(true, Extras.LabelGenerator.Generate("OPCAE", UiFeatureConfig.Config.ClientConnections.Select(x => x.Label).ToList()), null, "localhost", "OPC A&E 1.1", null, "OPCAE", "OPCAEDetails", 3000, 5000, false, false, true, false, false, false, new OpcAeFilterSpec(false, false, false, false, false, false, false, false, 0, 1000, new ObservableCollection<string>(), new ObservableCollection<string>(), new ObservableCollection<string>()), false);

			// A cancelled dialog means the new connection is never added.
			if (await EditConnection(conn))
				UiFeatureConfig.Config.ClientConnections.Add(conn);
		}

		/* Edit button */
		async void BEdit_Click(object sender, RoutedEventArgs e)
		{
			if (SelectedConnection != null)
				await EditConnection(SelectedConnection);
		}

		/* Remove button */
		void BRemove_Click(object sender, RoutedEventArgs e)
		{
			if (SelectedConnection != null)
				UiFeatureConfig.Config.ClientConnections.Remove(SelectedConnection);
		}

		async void BReload_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Task.Run keeps the UI thread responsive while servers reload; any exception
				// surfaces in the catch below.
				await Task.Run(() => FeatureApi.ReloadServers("*", true));
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		void ListViewItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Double-clicking a row behaves exactly like the Edit button.
			BEdit_Click(sender, e);
		}
	}
}
