/*
 * Code-behind for the InfluxDB configuration panel. On each status-timer tick it polls the
 * feature's status and copies each client's status onto the matching configured server, enabling
 * only running servers. Per-server buttons either edit a copy of the server in a dialog or open
 * its web address on the connected host. After each reset or refresh it rebinds the layout to the
 * current feature configuration. A converter decides server availability from whether the
 * connection is to the local host.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valrotia.NancyApi.Model;
using log4net;

namespace RemoteConfig.InfluxDB
{
	/// <summary>
	/// Interaction logic for InfluxConfigWindow.xaml.
	/// </summary>
	public partial class InfluxConfigWindow : ConfigControlBase<InfluxApiWrapper, InfluxConfiguration, UiInfluxConfig>
	{
		#region Private fields

		private string _installDir;
		private string _configDir;

		#endregion


		#region Overrides

		public override string FeatureName => "InfluxDB";

		public override string TranslationDomain => "generalhistorian";

		public override bool UsesStatusTimer => true;

		#endregion


		#region Public / properties

		public string InstallDir
		{
			get { return _installDir; }
			set
			{
				// Returning early on an equal value keeps PropertyChanged from firing when nothing
				// changed.
				if (string.Equals(_installDir, value))
				{
					return;
				}

				_installDir = value;
				OnPropertyChanged(nameof(InstallDir));
			}
		}

		public string ConfigDir
		{
			get { return _configDir; }
			set
			{
				if (String.Equals(_configDir, value))
				{
					return;
				}

				_configDir = value;
				OnPropertyChanged(nameof(ConfigDir));
			}
		}

		private InfluxConfiguration InfluxConfig => UiFeatureConfig.Config;

		#endregion

		public InfluxConfigWindow()
		{
			InitializeComponent();
			OnStatusUpdateTick += InfluxConfigWindow_OnStatusUpdateTick;
		}

		#region Event handlers

		private async void InfluxConfigWindow_OnStatusUpdateTick(object sender, EventArgs e)
		{
			var dbStatus = await UiConfig.MakeApiCall(false, () => FeatureApi.GetStatusInformationAsync());
			// Skips the update when the call yields no status or no configuration is loaded yet.
			if (dbStatus != null && UiFeatureConfig.Config != null)
			{
				foreach (var client in dbStatus.ClientStatusList)
				{
					// Clients are matched to servers by exact name, and clients without a matching
					// server are ignored.
					var clientServer = UiFeatureConfig.Config.Servers.FirstOrDefault(x => x.Name == client.ConnectionName);
					// ReSharper disable once PossibleNullReferenceException
					var clientStatus = (InfluxServerStatus)Enum.Parse(typeof(InfluxServerStatus), client.Status);
					if (clientServer != null && clientServer.Status != clientStatus)
					{
						clientServer.Status = clientStatus;
						// A server is enabled only while running; for example, a Stopped status
						// leaves it disabled.
						clientServer.IsEnabled = (clientServer.Status == InfluxServerStatus.Running);
					}
				}
			}
		}

		private void BConfigureServer_Click(object sender, RoutedEventArgs e)
		{
			// The install and config directories come from the About feature, so the dialog cannot
			// open without it.
			var generalConfig = UiConfig.GetFeatureInstance("About").DataHubConfiguration;
			if (generalConfig == null)
			{
				MessageBox.Show("'About' module is not available.  Cannot determine configuration path.", "Path not available", MessageBoxButton.OK);
				return;
			}
			InstallDir = generalConfig.InstallDir;
			ConfigDir = generalConfig.ConfigDir;

			var consoleServer = (sender as FrameworkElement).DataContext as ConsoleServer;
			var dlg = new InfluxServerDialog();
			// The dialog edits a copy so that cancelling leaves the listed server unchanged;
			// changes are copied back only on OK.
			var myCopy = consoleServer.Copy();
			dlg.DataContext = myCopy;
			dlg.ConfigDir = ConfigDir;
			dlg.InstallDir = InstallDir;
			//if user clicked ok on the window then update the orig object
			if (dlg.ShowDialog() == true)
			{
				consoleServer.CopyFrom(myCopy);
			}
		}

		private void BBrowseServer_Click(object sender, RoutedEventArgs e)
		{
			var consoleServer = (sender as FrameworkElement).DataContext as ConsoleServer;
			// A null CanBrowse counts as not browsable.
			if (consoleServer.CanBrowse == true && consoleServer.Status == InfluxServerStatus.Running)
			{
				// open web site in browser
				try
				{
					var myUrl = new Uri(consoleServer.Url);
					if (myUrl.Scheme != Uri.UriSchemeHttp && myUrl.Scheme != Uri.UriSchemeHttps)
					{
						return;
					}
					var browserUrl = $"{myUrl.Scheme}://{UiConfig.ConnectionConfig.HostName}:{myUrl.Port}{myUrl.PathAndQuery}";
					System.Diagnostics.Process.Start(browserUrl);
				}
				catch (Exception ex)
				{
					UiConfig.Log.Error($"Could not browse server {consoleServer.Name}: {ex.Message}");
				}
			}
		}

		#endregion

		public override void ResetConfiguration()
		{
			base.ResetConfiguration();
			// Rebinding after the base call makes the layout use the UiFeatureConfig instance
			// current at that point.
			LayoutRoot.DataContext = UiFeatureConfig;
		}

		public override async Task<bool> RefreshConfiguration()
		{
			var success = await base.RefreshConfiguration();
			LayoutRoot.DataContext = UiFeatureConfig;
			return success;
		}
	}

	[ValueConversion(typeof(bool), typeof(bool))]
	public class ConsoleServerAvailabilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Yields true only for a ConsoleServer whose availability flag for the current
			// connection mode is true; a null flag or any other value gives false.
			var retVal = value is ConsoleServer
				&& ((UiConfig.Current.IsLocalHost && (value as ConsoleServer).IsAvailableForLocalHostConfiguration == true)
					|| (!UiConfig.Current.IsLocalHost && (value as ConsoleServer).IsAvailableForRemoteConfiguration == true));
			return retVal;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The converter is one-way only.
			throw new NotSupportedException();
		}
	}
}
