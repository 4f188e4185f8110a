/*
 * Dialog for filter settings that remembers its window position under its own key. OK and Cancel
 * close it by setting DialogResult. Ticking or unticking a leaf checkbox raises Checked or
 * Unchecked with the tree item stored in that checkbox's Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcAe
{
	/// <summary>
	/// Interaction logic for OpcAeFilterDialog.xaml
	/// </summary>
	public partial class OpcAeFilterDialog : PersistentWindow
	{
		public override string TranslationDomain { get { return "opcae"; } }

		public event EventHandler<GenericTreeItem> Checked;
		public event EventHandler<GenericTreeItem> Unchecked;

		public OpcAeFilterDialog()
		{
			InitializeComponent();
			SetWindowConfiguration("OpcAeFilterDialogPosition");
		}

		void BOk_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		void BCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void CBTreeLeaf_Checked(object sender, RoutedEventArgs e)
		{
			var chk = sender as CheckBox;

			// The item comes from the checkbox Tag; with no subscribers, nothing is raised.
			Checked?.Invoke(this, chk.Tag as GenericTreeItem);
		}

		private void CBTreeLeaf_Unchecked(object sender, RoutedEventArgs e)
		{
			var chk = sender as CheckBox;

			// Mirrors the Checked path, so subscribers can track each item's state across both
			// events.
			Unchecked?.Invoke(this, chk.Tag as GenericTreeItem);
		}
	}
}
