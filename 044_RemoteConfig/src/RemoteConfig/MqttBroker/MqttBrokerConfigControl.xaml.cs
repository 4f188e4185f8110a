/*
 * Provides a WPF control that edits the MQTT broker configuration, bound through LayoutRoot to
 * UiFeatureConfig and its MqttServerConfig. After a reset, a refresh or an accepted parser edit,
 * it recomputes ShortMessageFormat, the shortened preview of the parser's message format. The
 * parser and advanced-parser dialogs work on copies, and the edits are copied back into Config
 * only when the dialog returns true.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;
using Plugin_Mqtt;
using RemoteConfig.MqttClient;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MqttParserConfig = Valrotia.NancyApi.Model.MqttParserConfig;
using MqttParserConfigDialog = RemoteConfig.MqttClient.MqttParserConfigDialog;
using MqttAdvancedParserConfig = Valrotia.NancyApi.Model.MqttAdvancedParserConfig;

namespace RemoteConfig.MqttBroker
{
	/// <summary>
	/// Interaction logic for MqttBrokerConfigControl.xaml
	/// </summary>
	public partial class MqttBrokerConfigControl : ConfigControlBase<MqttBrokerApiWrapper, MqttServerConfig, UiMqttBrokerConfig>, INotifyPropertyChanged
    {
		public override string FeatureName => "MqttBroker";

        public override string TranslationDomain => "mqttbroker";

		private ObservableCollection<MqttOverflowStrategy> _overflowStrategies;
		/// <summary>
		/// Holds the choices for the queue-overflow setting. The setter raises PropertyChanged only
		/// when a different collection instance is assigned.
		/// </summary>
		public ObservableCollection<MqttOverflowStrategy> OverflowStrategies
		{
			get { return _overflowStrategies; }
			set
			{
				if (Object.Equals(_overflowStrategies, value))
				{
					return;
				}
				_overflowStrategies = value;
				OnPropertyChanged("OverflowStrategies");
			}
		}


		private string _ShortMessageFormat;
		/// <summary>
		/// Holds the preview text from GetShortMessageFormat; the setter skips the notification
		/// when the text is unchanged.
		/// </summary>
		public string ShortMessageFormat
		{
			get { return _ShortMessageFormat; }
			set
			{
				if (String.Equals(_ShortMessageFormat, value))
				{
					return;
				}
				_ShortMessageFormat = value;
				OnPropertyChanged("ShortMessageFormat");
			}
		}

		public MqttBrokerConfigControl()
		{
			// InitializeComponent runs before the list is filled. UpdateMessageFormats does
			// nothing here unless Config is already set.
			InitializeComponent();
			OverflowStrategies = new ObservableCollection<MqttOverflowStrategy>();
			OverflowStrategies.Add(new MqttOverflowStrategy(1, _("Drop newest message")));
			OverflowStrategies.Add(new MqttOverflowStrategy(0, _("Drop oldest queued message")));
			UpdateMessageFormats();
		}

		private MqttServerConfig Config => UiFeatureConfig.Config;

		public override void ResetConfiguration()
		{
			// The base reset runs first, so the DataContext and the preview are taken from the
			// configuration it leaves behind.
			base.ResetConfiguration();
			LayoutRoot.DataContext = UiFeatureConfig;
			UpdateMessageFormats();
		}

		public async override Task<bool> RefreshConfiguration()
		{
			var result = await base.RefreshConfiguration();
			// The preview is recomputed after the load, and the base result is passed through
			// unchanged.
			UpdateMessageFormats();
			return result;
		}

		private void UpdateMessageFormats()
		{
			if (Config != null)
			{
				ShortMessageFormat = Config.ParserConfiguration.GetShortMessageFormat();
			}
		}

		private void BSelectCert_Click(object sender, RoutedEventArgs e)
		{
			string file = Utilities.PromptForFileOrFolder(_("Select broker certificate file"), Config.CertificateFile, _("Certificate Files"), "*.pfx;*.p12;*.crt;*.cer;*.pem", false, true);
			// A null or empty path, such as from a cancelled prompt, leaves CertificateFile as it
			// was.
			if (!string.IsNullOrEmpty(file))
			{
				Config.CertificateFile = file;
			}
		}

		private void BEditParser_Click(object sender, RoutedEventArgs e)
		{
			// Because the dialog edits a copy, a cancelled dialog leaves the live parser
			// untouched.
			MqttParserConfig parser = Config.ParserConfiguration.Copy();
			MqttParserConfigDialog dlg = new MqttParserConfigDialog(parser);
			var result = dlg.ShowDialog();
			if (result == true)
			{
				Config.ParserConfiguration.CopyFrom(parser);
				UpdateMessageFormats();
			}
		}

		private void BEditAdvanced_Click(object sender, RoutedEventArgs e)
		{
			MqttAdvancedParserConfig config = Config.AdvancedParser.Copy();
			// advanced is the same object as config, so the dialog's edits land in the copy that
			// is committed below.
			MqttAdvancedParserConfig advanced = config;
			// The dialog gets test-mode runtime data marked as broker, and a null UsePrefixDomain
			// counts as false.
			ScriptRuntimeData data = new ScriptRuntimeData()
			{
				IsTesting = true,
				IsBroker = true,
				DefaultDomain = Config.NameProcessing.PrefixDomain,
				UseDefaultDomain = Config.NameProcessing.UsePrefixDomain == true
			};
			MqttAdvancedFormatDialog dlg = new MqttAdvancedFormatDialog(advanced, null, data);

			var result = dlg.ShowDialog();
			if (result == true)
			{
				Config.AdvancedParser.CopyFrom(config);
			}
		}
	}

	/// <summary>
	/// Pairs a numeric overflow strategy code with its translated display name.
	/// </summary>
	public class MqttOverflowStrategy
	{
		public MqttOverflowStrategy(Int32 strategy, String name)
		{
			Strategy = strategy;
			Name = name;
		}
		public Int32 Strategy { get; set; }
		public string Name { get; set; }
	}
}
