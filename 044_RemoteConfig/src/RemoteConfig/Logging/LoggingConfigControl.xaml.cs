/*
 * Hosts the logging feature page: the DSN list is refreshed before the base configuration load,
 * and the logging and query dialogs open sharing this control's API wrapper and feature config.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;

namespace RemoteConfig.Logging
{
	public partial class LoggingConfigControl : ConfigControlBase<LoggingApiWrapper, LoggingConfiguration, UiLoggingConfig>
	{
		public override string FeatureName { get { return "Logging"; } }
		public override string TranslationDomain { get { return "datahubgui"; } }

		public LoggingConfigControl()
		{
			InitializeComponent();
			LayoutRoot.DataContext = UiFeatureConfig;
		}

		public async override Task<bool> RefreshConfiguration()
		{
			// The DSN list requested matches the bitness read from the version string, and it is
			// fetched before the base refresh whose result is returned.
			bool is64bit = UiConfig.About.Version.Contains(" x64");
			UiConfig.DsnList = await UiConfig.MakeApiCall(() =>
			{
				return FeatureApi.GetDsnListAsync(is64bit);
			});
			return await base.RefreshConfiguration();
		}

		void BConfigureLogging_Click(object sender, RoutedEventArgs e)
		{
			var dialog = new DataLoggingDialog();
			dialog.SetDataContext(FeatureApi, this.UiConfig, this.UiFeatureConfig);
			// Show is non-modal, so several dialogs can edit the same UiFeatureConfig at once.
			dialog.Show();
		}
		void BCacheDirectory_Click(object sender, RoutedEventArgs e)
		{
		}
		void BConfigureQuery_Click(object sender, RoutedEventArgs e)
		{
			var dialog = new QueryDialog();
			dialog.SetDataContext(FeatureApi, this.UiConfig, this.UiFeatureConfig);
			dialog.Show();
		}
	}
}
