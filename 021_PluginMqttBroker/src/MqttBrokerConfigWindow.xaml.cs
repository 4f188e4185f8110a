/*
 * A WPF settings panel that edits a broker configuration object handed in by its owner, binding
 * the form to that object's server section. GetConfiguration returns that same object, so the
 * owner reads back every edit made here. Certificate selection writes straight into it, while
 * parser and advanced parser edits go through copies that are merged back only when their dialog
 * returns true. The advanced format dialog runs on its own STA thread while this panel is
 * disabled, and a semaphore tells the click handler when that dialog has finished.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Win32;
using MQTTnet.Server;
using Valrotia;
using Plugin_Mqtt;

namespace Plugin_MqttBroker
{
	/// <summary>
	/// Interaction logic for MqttBrokerConfigWindow.xaml
	/// </summary>
	public partial class MqttBrokerConfigWindow : UserControl, INotifyPropertyChanged
	{
		private HwndSource _ParentContainer;

		public HwndSource ParentContainer
		{
			get => _ParentContainer;
			set
			{
				if(Equals(_ParentContainer, value))
				{
					return;
				}

				_ParentContainer = value;
				OnPropertyChanged(nameof(ParentContainer));
			}
		}

		private ObservableCollection<MqttQosMap> _QosOptions;

		public ObservableCollection<MqttQosMap> QosOptions
		{
			get => _QosOptions;
			set
			{
				if(Equals(_QosOptions, value))
				{
					return;
				}

				_QosOptions = value;
				OnPropertyChanged(nameof(QosOptions));
			}
		}

		/// <summary>
		/// Filled in the Loaded handler rather than the constructor because the labels come from
		/// Owner's translation function, and Owner is assigned only after the chained parameterless
		/// constructor has run.
		/// </summary>
		private ObservableCollection<MqttOverflowStrategy> _OverflowStrategies;

		public ObservableCollection<MqttOverflowStrategy> OverflowStrategies
		{
			get => _OverflowStrategies;
			set
			{
				if(Equals(_OverflowStrategies, value))
				{
					return;
				}

				_OverflowStrategies = value;
				OnPropertyChanged(nameof(OverflowStrategies));
			}
		}

		/// <summary>
		/// Owner supplies translation and window settings; ConfigCopy is the object edited in place
		/// and returned by GetConfiguration.
		/// </summary>
		private MqttBrokerMainThread Owner;
		private MqttBrokerConfig ConfigCopy;

		public event PropertyChangedEventHandler PropertyChanged;

		public MqttBrokerConfigWindow()
		{
			InitializeComponent();
			QosOptions = MqttQosMap.GetAllQos();
			Loaded += MqttBrokerConfigWindow_Loaded;
		}

		private void MqttBrokerConfigWindow_Loaded(object sender, RoutedEventArgs e)
		{
			OverflowStrategies = new ObservableCollection<MqttOverflowStrategy>();
			OverflowStrategies.Add(new MqttOverflowStrategy(MqttPendingMessagesOverflowStrategy.DropNewMessage, Owner._("Drop newest message")));
			OverflowStrategies.Add(new MqttOverflowStrategy(MqttPendingMessagesOverflowStrategy.DropOldestQueuedMessage, Owner._("Drop oldest queued message")));

			Owner.TranslateXamlText(this);
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so InitializeComponent and the Loaded
		/// hookup happen before Owner and the config are stored.
		/// </summary>
		public MqttBrokerConfigWindow(MqttBrokerMainThread owner, MqttBrokerConfig config)
			: this()
		{
			Owner = owner;
			ConfigCopy = config;
			// The form's bindings write into config.Server, which belongs to the same object
			// GetConfiguration returns.
			DataContext = config.Server;
		}

		public MqttBrokerConfig GetConfiguration()
		{
			return ConfigCopy;
		}

		/// <summary>
		/// Returns the chosen path, or null when the dialog is cancelled, since a null ShowDialog
		/// result counts as false; with type "Certificate Files" and extension "*.pem", the filter
		/// becomes "Certificate Files|*.pem|All Files|*.*".
		/// </summary>
		private string GetFileName(string title, string type, string extension)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.AddExtension = true;
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			dlg.Filter = $"{type}|{extension}|All Files|*.*";
			dlg.Multiselect = false;
			dlg.Title = title;
			dlg.ValidateNames = true;

			if(dlg.ShowDialog() ?? false)
			{
				return dlg.FileName;
			}

			return null;
		}

		private void BSelectCert_Click(object sender, RoutedEventArgs e)
		{
			string file = GetFileName("Select broker certificate file", "Certificate Files", "*.pfx;*.p12;*.crt;*.cer;*.pem");

			if(file != null)
			{
				ConfigCopy.Server.CertificateFile = PluginClass.InsertPlaceholders(file);
			}
		}

		private void BEditParser_Click(object sender, RoutedEventArgs e)
		{
			MqttParserConfigDialog dlg = new MqttParserConfigDialog(Owner, Owner.Config.WindowSettings, "ParserConfigDialogPosition");

			// The dialog edits a copy, so cancelling leaves ConfigCopy unchanged; on a true result
			// the parser settings are copied into the existing object rather than replacing it.
			MqttServerConfig copy = ConfigCopy.Server.Copy();
			dlg.DataContext = copy.ParserConfiguration;

			if(dlg.ShowDialog() ?? false)
			{
				ConfigCopy.Server.ParserConfiguration.CopyFrom(copy.ParserConfiguration);
			}
		}

		/// <summary>
		/// Shared between the UI thread and the dialog thread; Result is written before Sem is
		/// released, so the UI thread reads it only after its wait completes.
		/// </summary>
		private class ThreadParameters
		{
			public SemaphoreSlim Sem;
			public bool? Result;
			public MqttAdvancedParserConfig Config;
			public HwndSource Parent;
		}

		private void AdvancedDialogThreadStart(object parameters)
		{
			ThreadParameters p = parameters as ThreadParameters;

			MqttAdvancedFormatDialog dlg = null;

			try
			{
				dlg = new MqttAdvancedFormatDialog(p.Config, null, new ScriptRuntimeData() { IsTesting = true, IsBroker = true, DefaultDomain = ConfigCopy.Server.NameProcessing.PrefixDomain, UseDefaultDomain = ConfigCopy.Server.NameProcessing.UsePrefixDomain });

				// On each activation the dialog's native window is given the panel's window handle
				// as its owner.
				dlg.Activated += (object s, EventArgs e) =>
				{
					Valrotia.WindowWrapper.SetWindowOwner(((HwndSource)PresentationSource.FromVisual(dlg)).Handle, p.Parent.Handle);
				};

				// An exception leaves Result null, which the caller treats like a cancel.
				p.Result = dlg.ShowDialog();
			}
			catch { }
			finally
			{
				// Shutting down the dialog's dispatcher ends message processing on this thread,
				// and releasing in finally lets the waiting click handler resume even if the
				// dialog failed to open.
				dlg?.Dispatcher?.InvokeShutdown();
				p.Sem.Release();
			}
		}

		private async void BEditAdvanced_Click(object sender, RoutedEventArgs e)
		{
			// Initial count 0, so WaitAsync completes only when the dialog thread calls Release.
			SemaphoreSlim sem = new SemaphoreSlim(0);
			Thread t = new Thread(AdvancedDialogThreadStart);
			// WPF windows need an STA thread.
			t.SetApartmentState(ApartmentState.STA);
			HwndSource hw = (HwndSource)PresentationSource.FromVisual(this);

			MqttAdvancedParserConfig advancedCopy = ConfigCopy.Server.AdvancedParser.Copy();
			ThreadParameters parameters = new ThreadParameters() { Sem = sem, Config = advancedCopy, Parent = hw };

			t.Start(parameters);

			// ShowDialog on the other thread does not block this UI thread, so the panel and its
			// hosting dialog are disabled by hand until it returns.
			Valrotia.WindowWrapper.EnablePropertiesDialog(this, false);
			IsEnabled = false;

			// ConfigureAwait(true) resumes on the UI thread, which the IsEnabled change and the
			// copy-back below need.
			await sem.WaitAsync().ConfigureAwait(true);

			IsEnabled = true;
			Valrotia.WindowWrapper.EnablePropertiesDialog(this, true);

			// False or null, from a cancel or an exception, discards the edited copy.
			if(parameters.Result ?? false)
			{
				ConfigCopy.Server.AdvancedParser.CopyFrom(advancedCopy);
			}
		}

		public virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
