/*
 * Handles the edit button in the shared templates. It opens the script editor on the text of the
 * IOTextBox held in the button's Tag, inside the hosting ScriptActionDialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Valrotia;

namespace Plugin_Notification {
	/// <summary>
	/// Interaction logic for DataTemplates.xaml
	/// </summary>
	public partial class DataTemplates : UserControl {
		public DataTemplates()
			: base() {
			this.InitializeComponent();
		}

		private async void BEditScript_Click(object sender, RoutedEventArgs e) {
			Window window = Window.GetWindow(sender as DependencyObject);
			ScriptActionDialog dependancymanager = window as ScriptActionDialog;

			
			ScriptEditorDialog dlg = new ScriptEditorDialog(dependancymanager.OwnerThread, window.DataContext);
			IOTextBox tb = (sender as Button).Tag as IOTextBox;
			dlg.SetScript("Edit script", tb.Text);
			// Cancelling or closing the editor leaves the text box unchanged. Only a true result
			// copies the edited script back.
			bool? ok = await dlg.ShowDialog(window);
			if (ok == true) {
				tb.Text = dlg.ScriptText;
			}
		}

	}

}
