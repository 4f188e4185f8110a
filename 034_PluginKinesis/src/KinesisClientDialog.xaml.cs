/*
 * Code-behind for an OK/Cancel dialog: each button sets DialogResult to true or false, which
 * closes the window when it is shown modally.
 */
using System.Windows;

namespace Plugin_Kinesis
{
	/// <summary>
	/// Interaction logic for KinesisClientDialog.xaml
	/// </summary>
	public partial class KinesisClientDialog : Valrotia.PersistentWindow
	{
		public KinesisClientDialog()
		{
			InitializeComponent();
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
