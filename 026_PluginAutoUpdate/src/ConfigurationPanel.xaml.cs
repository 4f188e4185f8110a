/*
 * WPF settings panel whose AutoUpdateConfig becomes the data context for bindings, while its
 * buttons hand update and license work to the AutoUpdateMain instance. After construction, the
 * Loaded event runs text translation over the panel. A filter on the FilteredSource view hides
 * license entries flagged as hidden. Choosing a key file writes the chosen path back into the
 * config, and the property setters raise PropertyChanged only when a value really changes.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using Valrotia;
using System.Security.Cryptography.X509Certificates;
using DataHubPlugin;
using DataHubUpdater;
using Newtonsoft.Json;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace Plugin_AutoUpdate
{
	public partial class ConfigurationPanel : UserControl, INotifyPropertyChanged
	{
		private HwndSource _ParentContainer;

		public event PropertyChangedEventHandler PropertyChanged;

		public HwndSource ParentContainer
		{
			get { return _ParentContainer; }
			set
			{
				if (Object.Equals(_ParentContainer, value)) return;
				_ParentContainer = value;
				OnPropertyChanged("ParentContainer");
			}
		}

		private AutoUpdateConfig _Config;
		public AutoUpdateConfig Config
		{
			get { return _Config; }
			set
			{
				if (Object.Equals(_Config, value)) return;
				_Config = value;
				OnPropertyChanged("Config");
			}
		}

		AutoUpdateMain MainThread;


		public ConfigurationPanel(AutoUpdateMain mainThread, AutoUpdateConfig config)
		{
			Config = config;
			MainThread = mainThread;

			InitializeComponent();
			this.DataContext = config;

			this.Loaded += ConfigurationPanel_Loaded;
			// The resource is looked up after InitializeComponent because the resources declared
			// in XAML only exist once it has run.
			var view = ((CollectionViewSource)(this.Resources["FilteredSource"]));
			view.Filter += View_Filter;

		}

		/// <summary>
		/// Runs once the panel is loaded, handing the whole control to MainThread so its displayed
		/// text can be translated.
		/// </summary>
		void ConfigurationPanel_Loaded(object sender, RoutedEventArgs e)
		{
			MainThread.TranslateXamlText(this);
		}


		void View_Filter(object sender, FilterEventArgs e)
		{
			// item of the filter are the same as the type of items
			// contained in the ListCollectionView.
			LicenseState lic = e.Item as LicenseState;
			// Items flagged IsHidden are dropped from the filtered view only; they remain in the
			// underlying collection.
			e.Accepted = !lic.IsHidden;
		}

		/// <summary>
		/// Returns the chosen path after PluginClass.InsertPlaceholders has processed it, or null
		/// if the dialog is cancelled or closed.
		/// </summary>
		private string SelectKeyFile()
		{
			// The default extension used by the Open file dialog.
			string keyExt = "key";
			string filename = null;
			var dlg = new Microsoft.Win32.OpenFileDialog();

			// Configure open file dialog box
			dlg.AddExtension = true;
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			dlg.DefaultExt = "." + keyExt;
			dlg.Filter = "Public Key|*." + keyExt + "|All Files|*.*";
			dlg.Multiselect = false;
			dlg.Title = "Select update server public key";
			dlg.ValidateNames = true;

			// Show open file dialog box
			var result = dlg.ShowDialog();

			// Process open file dialog box results
			if (result == true)
			{
				filename = dlg.FileName;
				filename = PluginClass.InsertPlaceholders(filename);
			}

			return filename;
		}

		private void BUpdateNow_Click(object sender, RoutedEventArgs e)
		{
			MainThread.DoInternalUpdate();
		}


		private void BUpdateNowFromFileServer_Click(object sender, RoutedEventArgs e)
		{
			string confirm = MainThread._("This will terminate " + MainThread.m_ProductName + " and execute the installer.");
			string title = MainThread._("Update Application");

			// ask if they're sure.
			if (MessageBox.Show(confirm, title, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
			{
				// do the update
				string message;
				// DoFileServerUpdate reports failure through its return value and explains it in
				// message; only a failure shows the error box.
				if (!MainThread.DoFileServerUpdate(out message))
				{
					var button = MessageBoxButton.OK;
					var img = MessageBoxImage.Error;
					MessageBox.Show(message, title, button, img);
				}
			}
		}

		private void BLicenseSelectKeyFile_Click(object sender, RoutedEventArgs e)
		{
			var filename = SelectKeyFile();

			// A cancelled dialog yields null, so the existing LicensePublicKeyFile is kept rather
			// than cleared.
			if (!String.IsNullOrEmpty(filename))
			{
				Config.LicensePublicKeyFile = filename;
			}
		}

			private void BLicenseNow_Click(object sender, RoutedEventArgs e)
		{
			MainThread.AcquireNewLicenses();
		}

		public virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate first means a subscriber removed between the null check and the
			// call cannot cause a null invocation.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

    }


}
