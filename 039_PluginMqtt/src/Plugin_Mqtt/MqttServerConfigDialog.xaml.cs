/*
 * Edits one MQTT connection's settings in a WPF dialog whose DataContext is that connection, with
 * the owning config thread supplying translated text, point reads and the point model.
 * SetDataContext must run before the dialog is shown, because every button handler writes through
 * Config. Password boxes are filled from the connection there and copied back only in the OK
 * handler. The cloud-provider buttons overwrite broker fields with preset values. Nested editors
 * (parser, advanced parser, broker limits) work on copies that are copied back only when their
 * dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using Valrotia;
using Valrotia.Historian;
using Microsoft.Win32;

namespace Plugin_Mqtt
{
	public partial class MqttServerConfigDialog : PersistentWindow, System.ComponentModel.INotifyPropertyChanged
	{
		private MqttConnectionConfig Config;
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Supplies translation through its _ and TranslateXamlText methods, reads points and owns
		/// the model the point selector browses.
		/// </summary>
		private MqttServerConfigThread OwnerThread;
		private ObservableCollection<MqttQosMap> qosOptions;

		public ObservableCollection<MqttQosMap> QosOptions
		{
			get { return qosOptions; }
			set
			{
				if (object.Equals(qosOptions, value))
					return;

				qosOptions = value;
				this.OnPropertyChanged(nameof(QosOptions));
			}
		}

		private ObservableCollection<String> forwarders;

		public ObservableCollection<String> Forwarders
		{
			get { return forwarders; }
			set
			{
				if (object.Equals(forwarders, value))
					return;

				forwarders = value;
				this.OnPropertyChanged(nameof(Forwarders));
			}
		}

		private string selectedTopic;

		public string SelectedTopic
		{
			get { return selectedTopic; }
			set
			{
				if (string.Equals(selectedTopic, value, StringComparison.Ordinal))
					return;

				selectedTopic = value;
				this.OnPropertyChanged(nameof(SelectedTopic));
			}
		}

		public MqttServerConfigDialog(MqttServerConfigThread ownerThread)
		{
			// Filled before InitializeComponent so the list already exists when the XAML is
			// loaded.
			this.QosOptions = MqttQosMap.GetAllQos();
			OwnerThread = ownerThread;
			InitializeComponent();

			this.Loaded += MqttServerConfigDialog_Loaded;

			// Applies the window settings stored under this key in the shared settings object.
			base.SetWindowConfiguration(MqttMainThread.WindowSettings, "ServerConfigDialogPosition");

			// A newly selected tab gets its own translation pass, since content of a tab not shown
			// at load time may have missed the window-wide pass.
			this.TCMqttClientProperties.SelectionChanged += TabControl_SelectionChanged;
			this.TCMqttCloudServer.SelectionChanged += TabControl_SelectionChanged;
			this.TCPointSelections.SelectionChanged += TabControl_SelectionChanged;

			this.Forwarders = new ObservableCollection<String>(ForwardingManager.GetForwardingStrategies());

			Closed += MqttServerConfigDialog_Closed;
		}

		private void MqttServerConfigDialog_Closed(object sender, EventArgs e)
		{
			// The dialog runs on a thread of its own (see the config thread's Run), so stopping
			// this dispatcher ends that thread's message loop once the window closes.
			this.Dispatcher.InvokeShutdown();
		}

		void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Only the first newly selected item is handled, and anything that is not a TabItem is
			// ignored.
			if (e.AddedItems.Count > 0)
			{
				var element = e.AddedItems[0] as System.Windows.Controls.TabItem;
				if (element != null)
				{
					// Already-loaded tabs are translated now; others are translated when their
					// Loaded event fires.
					if (element.IsLoaded)
					{
						TabControl_Loaded(element.Content, e);
					}
					else
					{
						element.Loaded += TabControl_Loaded;
					}
				}
			}
		}

		private void TabControl_Loaded(object sender, RoutedEventArgs e)
		{
			(sender as System.Windows.FrameworkElement).Loaded -= TabControl_Loaded;
			// The Loaded path passes the TabItem itself and the direct path passes its content, so
			// both end up translating the content.
			if (sender is System.Windows.Controls.TabItem)
				sender = (sender as System.Windows.Controls.TabItem).Content;

			// Let the element render on it's own since this is coming from a panel load
			base.Dispatcher.BeginInvoke(new Action(() => { OwnerThread.TranslateXamlText(sender as FrameworkElement); }), System.Windows.Threading.DispatcherPriority.Render);
		}

		private void MqttServerConfigDialog_Loaded(object sender, RoutedEventArgs e)
		{
			// Queued rather than run inline, so translation happens after the Loaded handlers
			// return.
			this.Dispatcher.BeginInvoke(new Action(() => { this.OwnerThread.TranslateXamlText(this); }));
		}

		public void SetDataContext(MqttConnectionConfig connectionConfig)
		{
			// The dialog and its bindings edit this object in place; the config thread passes a
			// copy, so Cancel leaves the original unchanged.
			DataContext = Config = connectionConfig;
			// Password boxes are filled by hand because PasswordBox.Password does not support data
			// binding; BOK_Click copies them back.
			PBClientCertificatePassword.Password = Config.ClientCertificatePassword;
			this.TBPassword.Password = Config.Password;
			// Pattern names become plain DataPoint objects without a read; all other names are
			// read through the owner thread, and the pattern points are appended after them.
			// Example: with pattern P1 and plain name T1, T1 is read and P1 follows it.
			var selectedPoints = Config.SelectedPoints.Where(x => DataPointBase.NameIsPattern(x)).Select(n => new DataPoint(n)).ToArray();
			var allPoints = new ObservableCollection<DataPoint>(this.OwnerThread.ReadPoints(Config.SelectedPoints.Where(x => !DataPointBase.NameIsPattern(x)).ToArray(), true));
			foreach (var point in selectedPoints)
			{
				allPoints.Add(point);
			}
			// The selector receives the merged list together with the owner's model to browse.
			this.PointSelector.SetOwnerThread(this.OwnerThread, allPoints, OwnerThread.Model);
		}

		public void TranslateControls(DependencyObject root)
		{
			this.OwnerThread.TranslateXamlText(root as System.Windows.FrameworkElement);
		}

		public IList<DataPoint> GetSelectedPoints()
		{
			return PointSelector.GetSelectedPoints();
		}

		private void BOK_Click(object sender, RoutedEventArgs e)
		{
			// Only here do the password boxes reach the connection, so Cancel leaves both
			// passwords as they were.
			Config.ClientCertificatePassword = this.PBClientCertificatePassword.Password;
			Config.Password = this.TBPassword.Password;
			this.DialogResult = true;
		}

		private void BCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private string EnterTopic(string initialValue)
		{
			return EnterString(this.OwnerThread._("Add topic"), this.OwnerThread._("Topic"), initialValue);
		}

		private string EnterString(string title, string prompt, string initialValue)
		{
			// Null when the prompt is cancelled, so callers treat null like empty input.
			string result = null;
			TextPromptDialog dialog = new TextPromptDialog(this, title, prompt, initialValue);
			if (dialog.ShowDialog() == true)
				result = dialog.Text;

			return result;
		}

		private void BAddTopic_Click(object sender, RoutedEventArgs e)
		{
			string newTopic = this.EnterTopic("");

			// Cancelled or empty input and topics already in the list are ignored.
			if (!string.IsNullOrEmpty(newTopic) && !Config.SubscribedTopics.Contains(newTopic))
				Config.SubscribedTopics.Add(newTopic);
		}

		private void BEditTopic_Click(object sender, RoutedEventArgs e)
		{
			// Nothing changes when no topic is selected, when input is cancelled or empty, or when
			// it equals the current topic.
			if (this.SelectedTopic != null)
			{
				string editedTopic = this.EnterTopic(this.SelectedTopic);
				if (!string.IsNullOrEmpty(editedTopic) && editedTopic != this.SelectedTopic)
				{
					// The new topic goes back at the old position, keeping list order. Example:
					// [a, b, c] with b edited to x gives index 1, then [a, c], then [a, x, c].
					var index = Config.SubscribedTopics.IndexOf(this.SelectedTopic);
					Config.SubscribedTopics.Remove(this.SelectedTopic);
					Config.SubscribedTopics.Insert(index, editedTopic);
				}
			}
		}

		private void BRemoveTopic_Click(object sender, RoutedEventArgs e)
		{
			if (this.SelectedTopic != null)
				this.Config.SubscribedTopics.Remove(this.SelectedTopic);
		}

		private void EditParser(MqttParserConfig parserConfig)
		{
			// The parser config is edited on a copy, and the original takes the copy's values only
			// when the dialog returns true.
			MqttParserConfigDialog dialog = new MqttParserConfigDialog(OwnerThread, MqttMainThread.WindowSettings, "ParserConfigDialogPosition");

			var copy = parserConfig.Copy();
			// A parser is built over the copy from this connection's name processing, sender id
			// and client id, and is disposed after the dialog closes, whatever its result.
			var parser = new MqttMessageParser(copy, Config.NameProcessing, Config.SenderId, Config.ClientId);
			dialog.DataContext = copy;
			if (dialog.ShowDialog() == true)
			{
				parserConfig.CopyFrom(copy);
			}
			parser.Dispose();
		}

		private void BEditParser_Click(object sender, RoutedEventArgs e)
		{
			EditParser(Config.ParserConfiguration);
		}

		private string GetFileName(string title, string type, string extension)
		{
			var dlg = new OpenFileDialog();
			dlg.AddExtension = true;
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			// Builds a filter such as "Certificate|*.pfx;*.p12;*.pem|All Files|*.*"; the method
			// returns the chosen path, or null on cancel.
			dlg.Filter = type + "|" + extension + "|All Files|*.*";
			dlg.Multiselect = false;
			dlg.Title = title;
			dlg.ValidateNames = true;
			if (dlg.ShowDialog() == true)
			{
				return dlg.FileName;
			}
			return null;
		}

		private void BSelectCert_Click(object sender, RoutedEventArgs e)
		{
			// Sets the connection's own client certificate; BSelectClientCertificate_Click sets
			// the Amazon-specific one with a different extension list.
			string fileName = GetFileName("Enter Client Certificate", "Certificate", "*.pfx;*.p12;*.pem");
			if (fileName != null)
			{
				Config.ClientCertificateFile = fileName;
			}
		}

		private void BSelectCACert_Click(object sender, RoutedEventArgs e)
		{
			string fileName = GetFileName("Enter CA Root Certificate", "Certificate", "*.crt;*.pem");
			if (fileName != null)
			{
				Config.CACertificateFile = fileName;
			}
		}

		private void BAzureDeviceboundFormat_Click(object sender, RoutedEventArgs e)
		{
			EditParser(Config.AzureConfig.DeviceboundParser);
		}

		private void BAzureReconfigure_Click(object sender, RoutedEventArgs e)
		{
			// Client id, user name and host are rebuilt from the hub and device names, then port
			// 8883, the standard MQTT-over-TLS port, is used with SSL on and retained messages
			// off.
			Config.ClientId = Config.AzureConfig.DeviceName;
			Config.Username = $"{Config.AzureConfig.IotHubName}.azure-devices.net/{Config.AzureConfig.DeviceName}/api-version=2016-11-14";
			Config.Hostname = $"{Config.AzureConfig.IotHubName}.azure-devices.net";
			Config.Port = 8883;
			Config.UseSsl = true;
			Config.RetainMessages = false;

			// Publish and last-will QoS are capped at 1; values of 0 or 1 stay as they are.
			if (Config.QualityOfService > 1)
				Config.QualityOfService = 1;
			if (Config.LastWillQos > 1)
				Config.LastWillQos = 1;

			Config.BrokerLimits.SetAzureDefaults();

			// With no client certificate the password must be a SAS token. The password box is
			// checked rather than Config.Password, since the box reaches the connection only on
			// OK. The check only warns and leaves the new settings in place.
			if (string.IsNullOrEmpty(Config.ClientCertificateFile))
			{
				if (string.IsNullOrEmpty(this.TBPassword.Password) || !this.TBPassword.Password.StartsWith("SharedAccessSignature"))
				{
					MessageBox.Show("Azure IoT device password must be a SAS key starting with 'SharedAccessSignature'", "Incorrect Azure Password");
				}
			}
		}

		private void BGoogleReconfigure_Click(object sender, RoutedEventArgs e)
		{
			Config.Username = Config.GoogleConfig.DeviceId;
			Config.ClientId = Config.GoogleConfig.ClientId;
			Config.Port = 8883;
			Config.UseSsl = true;
			Config.RetainMessages = false;
			Config.Hostname = "mqtt.googleapis.com";

			// Outgoing point names get the device's events path as their prefix domain.
			Config.WriterNameProcessing.PrefixDomain = $"/devices/{Config.GoogleConfig.DeviceId}/events";
			Config.WriterNameProcessing.UsePrefixDomain = true;

			Config.BrokerLimits.SetGooogleDefaults();
			if (Config.QualityOfService > 1)
				Config.QualityOfService = 1;
			if (Config.LastWillQos > 1)
				Config.LastWillQos = 1;
		}

		private void BAmazonReconfigure_Click(object sender, RoutedEventArgs e)
		{
			Config.Port = 8883;
			Config.UseSsl = true;
			Config.RetainMessages = false;
			// The box is cleared too, or BOK_Click would copy its old text back into
			// Config.Password.
			Config.Username = "";
			Config.Password = "";
			this.TBPassword.Password = "";

			if (Config.QualityOfService > 1)
				Config.QualityOfService = 1;
			if (Config.LastWillQos > 1)
				Config.LastWillQos = 1;

			Config.BrokerLimits.SetAwsDefaults();

			// A CA certificate chosen in the Amazon settings replaces the connection's CA file;
			// with none chosen, the existing file stays.
			if (!string.IsNullOrEmpty(Config.AmazonConfig.CaRootCertificate))
			{
				Config.CACertificateFile = Config.AmazonConfig.CaRootCertificate;
			}
		}

		private void BBrokerLimits_Click(object sender, RoutedEventArgs e)
		{
			MqttBrokerLimitsDialog dialog = new MqttBrokerLimitsDialog(OwnerThread);
			// Limits are edited on a copy made by the copy constructor and copied back only on OK.
			var copy = new MqttBrokerLimits(Config.BrokerLimits);
			dialog.DataContext = copy;
			if (dialog.ShowDialog() == true)
				Config.BrokerLimits.CopyFrom(copy);
		}

		private void BSelectClientCertificate_Click(object sender, RoutedEventArgs e)
		{
			string fileName = this.GetFileName("Enter Client Certificate", "Certificate", "*.crt;*.cer;*.pem");
			if (!string.IsNullOrEmpty(fileName))
			{
				Config.AmazonConfig.ClientCertificate = fileName;
			}
		}

		private void BSelectClientKey_Click(object sender, RoutedEventArgs e)
		{
			string fileName = this.GetFileName("Enter Client Key", "Key File", "*.key");
			if (!string.IsNullOrEmpty(fileName))
			{
				Config.AmazonConfig.ClientPrivateKey = fileName;
			}
		}

		private void BSelectCaRootCertificate_Click(object sender, RoutedEventArgs e)
		{
			string fileName = this.GetFileName("Enter CA Root Certificate", "Certificate", "*.crt;*.cer;*.pem");
			if (!string.IsNullOrEmpty(fileName))
			{
				Config.AmazonConfig.CaRootCertificate = fileName;
			}
		}

		private void SparkplugType_Checked(object sender, RoutedEventArgs e)
		{
			// Runs on each check of a Sparkplug type option but changes nothing while Sparkplug is
			// disabled.
			if (Config.IsSparkplugEnabled)
			{
				if (Config.SparkplugConfig.IsEonDevice)
				{
					Config.PushDataPoints = true;
				}
				else
				{
					// When not an EoN device, the connection pulls topics and its subscriptions
					// are replaced by one wildcard; MQTT's # makes it match every topic under that
					// namespace.
					Config.PullDataTopics = true;
					Config.SubscribedTopics.Clear();
					Config.SubscribedTopics.Add("spBv1.0/#");
				}
			}
		}

		private void DPResetDate_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0)
			{
				// The picked date is stored as text in the current culture's default format. The
				// reset id box writes the same field, so whichever was edited last wins.
				var newDate = (DateTime)e.AddedItems[0];
				this.Config.ForwardingResetPoint = newDate.ToString();
			}
		}

		private void TBResetId_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			var element = (sender as System.Windows.Controls.TextBox);
			// Every keystroke overwrites the reset point with the box's full text.
			this.Config.ForwardingResetPoint = element.Text;
		}

		private void BEditAdvanced_Click(object sender, RoutedEventArgs e)
		{
			MqttAdvancedParserConfig parserConfig = Config.AdvancedParser.Copy();
			// The advanced parser is edited on a copy, and its test run takes the reader's default
			// domain settings; values come back only on OK.
			MqttAdvancedFormatDialog dialog = new MqttAdvancedFormatDialog(parserConfig, null, new ScriptRuntimeData()
			{
				IsTesting = true,
				IsBroker = true,
				DefaultDomain = Config.ReaderNameProcessing.PrefixDomain,
				UseDefaultDomain = Config.ReaderNameProcessing.UsePrefixDomain
			});
			if (dialog.ShowDialog() == true)
			{
				Config.AdvancedParser.CopyFrom(parserConfig);
			}
		}

		public virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the handler first means a subscriber removed between the null check and the
			// call cannot cause a null invocation.
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
