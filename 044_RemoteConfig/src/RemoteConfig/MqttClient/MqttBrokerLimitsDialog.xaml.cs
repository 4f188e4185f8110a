/*
 * Code-behind for a modal dialog in the mqtt translation domain; OK and Cancel only set
 * DialogResult, which closes a window opened with ShowDialog and reports the choice.
 */
using System.Windows;

namespace RemoteConfig.MqttClient
{
	public partial class MqttBrokerLimitsDialog : PersistentWindow
	{
		public override string TranslationDomain
		{
			get { return "mqtt"; }
		}

		public MqttBrokerLimitsDialog() : base()
		{
			this.InitializeComponent();
		}

		private void BOk_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		private void BCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
