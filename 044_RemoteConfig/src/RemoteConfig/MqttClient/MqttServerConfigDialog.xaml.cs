/*
 * Editing dialog for one MQTT connection configuration. The object being edited is whatever
 * MqttConnectionConfig is set as the window's DataContext, and most fields bind to it directly.
 * Password boxes, the point selector and the reset-point controls are copied into the config by
 * hand, mainly in BOK_Click. Sub-editors (parser, advanced format, broker limits) each work on a
 * copy and write it back only when their dialog returns true. The Azure, Google and Amazon
 * reconfigure buttons overwrite connection settings with cloud-specific values and fill any
 * still-zero broker limits with per-cloud defaults.
 */
using Valrotia.NancyApi.Model;
using Plugin_Mqtt;
using RemoteConfig;
using RemoteConfig.Extras;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MqttConnectionConfig = Valrotia.NancyApi.Model.MqttConnectionConfig;
using MqttParserConfig = Valrotia.NancyApi.Model.MqttParserConfig;
using TextPromptDialog = RemoteConfig.Extras.TextPromptDialog;

namespace RemoteConfig.MqttClient
{
    public partial class MqttServerConfigDialog: PersistentWindow, INotifyPropertyChanged
    {
        public override string TranslationDomain => "mqtt";
        public UiConfig UiConfig => UiConfig.Current;
        /// <summary>
        /// Null whenever DataContext is unset or of another type. Most handlers dereference it
        /// without a check, so they assume the dialog is shown only after a config has been
        /// assigned.
        /// </summary>
        private MqttConnectionConfig Config => DataContext as MqttConnectionConfig;
        private string _selectedTopic;

        public string SelectedTopic
        {
            get { return _selectedTopic; }
            set
            {
                // Ordinal comparison with an early return means PropertyChanged fires only on a
                // real change. The same pattern repeats in the properties below.
                if (String.Equals(_selectedTopic, value, StringComparison.Ordinal))
                    return;
                _selectedTopic = value;
                OnPropertyChanged(nameof(SelectedTopic));
            }
        }

        private ObservableCollection<MqttQosMap> qosOptions;

        public ObservableCollection<MqttQosMap> QosOptions
        {
            get { return qosOptions; }
            set
            {
                if (Equals(qosOptions, value))
                    return;
                qosOptions = value;
                OnPropertyChanged(nameof(QosOptions));
            }
        }

        private ObservableCollection<string> forwarders;

        public ObservableCollection<string> Forwarders
        {
            get { return forwarders; }
            set
            {
                if (Equals(forwarders, value))
                    return;
                forwarders = value;
                OnPropertyChanged(nameof(Forwarders));
            }
        }

        private string shortMessageFormat;
        public string ShortMessageFormat
        {
            get { return shortMessageFormat; }
            set
            {
                if (string.Equals(shortMessageFormat, value, StringComparison.Ordinal))
                    return;
                shortMessageFormat = value;
                OnPropertyChanged(nameof(ShortMessageFormat));
            }
        }

        private string azureShortMessageFormat;
        public string AzureShortMessageFormat
        {
            get { return azureShortMessageFormat; }
            set
            {
                if (string.Equals(azureShortMessageFormat, value, StringComparison.Ordinal))
                    return;
                azureShortMessageFormat = value;
                OnPropertyChanged(nameof(AzureShortMessageFormat));
            }
        }

        private int shortenLength;
        public int ShortenLength
        {
            get { return shortenLength; }
            set
            {
                if (shortenLength == value)
                    return;
                shortenLength = value;
                OnPropertyChanged(nameof(ShortenLength));
            }
        }

        public MqttServerConfigDialog()
        {
            InitializeComponent();
            // The QoS choices are taken as MqttQosMap.AllQos as it stands, not as a new
            // collection.
            QosOptions = MqttQosMap.AllQos;
            SetWindowConfiguration("MqttServerConfigDialogPosition");

            // UpdateMessageFormats and the password boxes depend on Config, so they are refreshed
            // whenever a new config object is attached, not only here in the constructor.
            DataContextChanged += MqttServerConfigDialog_DataContextChanged;
            TCMqttClientProperties.SelectionChanged += TabControl_SelectionChanged;
            TCMqttCloudServer.SelectionChanged += TabControl_SelectionChanged;
            TCPointSelections.SelectionChanged += TabControl_SelectionChanged;

            // Starts with an empty list so bindings have a collection before the asynchronous
            // lookup below replaces it.
            Forwarders = new ObservableCollection<string>();
            // Fire-and-forget: the constructor returns before the strategies arrive, and
            // Forwarders is swapped in later when the await completes.
            GetForwardingStrategies();
            // During construction DataContext is usually still null, so this is a no-op until the
            // DataContextChanged handler runs it again.
            UpdateMessageFormats();
        }

        /// <summary>
        /// Loads forwarding-strategy labels from the "GeneralHistorian" feature, fetching its
        /// configuration first if needed. If the feature or its configuration is unavailable,
        /// Forwarders stays as it was.
        /// </summary>
        private async void GetForwardingStrategies()
        {
            var service = UiConfig.GetFeatureInstance("GeneralHistorian");
            if (service != null)
            {
                if (!service.HaveConfiguration)
                    await service.RefreshConfiguration().ConfigureAwait(true);
                if (service.HaveConfiguration)
                {
                    var historianConfig = service.DataHubConfiguration as Valrotia.NancyApi.Model.GeneralHistorianConfiguration;
                    if (historianConfig != null)
                        Forwarders = new ObservableCollection<string>(from x in historianConfig.ForwardingStrategies select x.Label);
                }
            }
        }

        /// <summary>
        /// Translates a tab's content the first time it is selected. A tab that is already loaded
        /// is translated at once; otherwise the work waits for its Loaded event.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var tc = e.AddedItems[0] as TabItem;
                if (tc != null)
                {
                    if (tc.IsLoaded)
                        TabControl_Loaded(tc.Content, e);
                    else
                        tc.Loaded += TabControl_Loaded;
                }
            }
        }

        /// <summary>
        /// Reached either directly with the tab's content or as the TabItem's Loaded handler. The
        /// handler removes itself so translation runs once per load, and for a TabItem sender it
        /// switches to the item's Content before translating.
        /// </summary>
        private void TabControl_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Loaded -= TabControl_Loaded;
            if (sender is TabItem)
                sender = ((TabItem) sender).Content;
            TranslateControls(sender as FrameworkElement, true);
        }

        private void MqttServerConfigDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateMessageFormats();
            if (Config != null)
            {
                // Password controls have no bindable Password property in WPF, so their values are
                // pushed in here and read back in BOK_Click.
                TBPassword.Password = Config.Password;
                PBClientCertificatePassword.Password = Config.ClientCertificatePassword;
            }
        }

        /// <summary>
        /// Refreshes the read-only summaries of the main parser and the Azure device-bound parser.
        /// It is called after each parser edit because those edits change the config objects in
        /// place, and the summary properties would otherwise go stale.
        /// </summary>
        private void UpdateMessageFormats()
        {
            if (Config != null)
            {
                ShortMessageFormat = Config.ParserConfiguration.GetShortMessageFormat();
                AzureShortMessageFormat = Config.AzureConfig.DeviceboundParser.GetShortMessageFormat();
            }
        }

        private void BSelectCert_Click(object sender, RoutedEventArgs e)
        {
            var file = Utilities.PromptForFileOrFolder(this, _("Enter Client Certificate"), Config.ClientCertificateFile, _("Certificate"), "*.pfx;*.p12;*.pem", false, true);
            if (!string.IsNullOrEmpty(file))
                Config.ClientCertificateFile = file;
        }

        private void BSelectCACert_Click(object sender, RoutedEventArgs e)
        {
            var file = Utilities.PromptForFileOrFolder(this, _("Enter CA Root Certificate"), Config.CACertificateFile, _("Certificate"), "*.crt;*.pem", false, true);
            if (!string.IsNullOrEmpty(file))
                Config.CACertificateFile = file;
        }

        /// <summary>
        /// Opens the parser editor on a copy, so Cancel leaves the original untouched. On OK, the
        /// copy's values are written back into the same parser instance with CopyFrom, which keeps
        /// existing references to it valid. Returns whether changes were applied; the callers here
        /// ignore it.
        /// </summary>
        private bool EditParser(MqttParserConfig parser)
        {
            bool retval = false;
            var copyConfig = parser.Copy();
            var editor = new MqttParserConfigDialog(copyConfig);
            bool? result = editor.ShowDialog();
            if (result == true)
            {
                parser.CopyFrom(copyConfig);
                retval = true;
            }

            return retval;
        }

        private void BEditParser_Click(object sender, RoutedEventArgs e)
        {
            EditParser(Config.ParserConfiguration);
            UpdateMessageFormats();
        }

        private void BAzureDeviceboundFormat_Click(object sender, RoutedEventArgs e)
        {
            EditParser(Config.AzureConfig.DeviceboundParser);
            UpdateMessageFormats();
        }

        private void BAzureReconfigure_Click(object sender, RoutedEventArgs e)
        {
            // Derives the connection from the hub and device names. For example, hub "h" and
            // device "d" give hostname "h.azure-devices.net", client id "d" and a username
            // beginning "h.azure-devices.net/d/".
            Config.ClientId = Config.AzureConfig.DeviceName;
            Config.Username = string.Format("{0}.azure-devices.net/{1}/api-version=2016-11-14", Config.AzureConfig.IotHubName, Config.AzureConfig.DeviceName);
            Config.Hostname = string.Format("{0}.azure-devices.net", Config.AzureConfig.IotHubName);
            Config.Port = 8883;
            Config.UseSsl = true;
            Config.RetainMessages = false;
            // QoS values above 1 are lowered to 1, while 0 and 1 are kept. The same cap is applied
            // for Google and Amazon.
            if (Config.QualityOfService > 1)
                Config.QualityOfService = 1;
            if (Config.LastWillQos > 1)
                Config.LastWillQos = 1;

            SetAzureBrokerDefaults();

            // Without a client certificate the password must be a SAS token. The check only warns
            // and changes nothing, and it reads the password box because Config.Password is
            // updated only on OK.
            if (string.IsNullOrEmpty(Config.ClientCertificateFile))
            {
                if (string.IsNullOrEmpty(TBPassword.Password) || !TBPassword.Password.StartsWith("SharedAccessSignature"))
                {
                    MessageBox.Show(_("Azure IoT device password must be a SAS key starting with 'SharedAccessSignature'"), _("Incorrect Azure Password"),
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }

        private void BGoogleReconfigure_Click(object sender, RoutedEventArgs e)
        {
            Config.Username = Config.GoogleConfig.DeviceId;
            Config.ClientId = Config.GoogleConfig.GetClientId();
            Config.Port = 8883;
            Config.UseSsl = true;
            Config.RetainMessages = false;
            Config.Hostname = "mqtt.googleapis.com";
            // Writer names get the "/devices/<id>/events" prefix, so published topics are placed
            // under the device's event path.
            Config.WriterNameProcessing.PrefixDomain = "/devices/" + Config.GoogleConfig.DeviceId + "/events";
            Config.WriterNameProcessing.UsePrefixDomain = true;
            SetGoogleBrokerDefaults();
            if (Config.QualityOfService > 1)
                Config.QualityOfService = 1;
            if (Config.LastWillQos > 1)
                Config.LastWillQos = 1;
        }

        /// <summary>
        /// Extracts and base64-decodes the first PEM block of the given type from a UTF-8 file, or
        /// returns null if its BEGIN or END marker is missing. Decoding starts after the newline
        /// that ends the BEGIN line and stops at the last newline before END. For "-----BEGIN
        /// X-----\nAAAA\n-----END X-----", only "AAAA" is decoded.
        /// </summary>
        private byte[] GetPem(string type, string fileName)
        {
            string pem = System.IO.File.ReadAllText(fileName, Encoding.UTF8);
            string header = "-----BEGIN " + type;
            string footer = "-----END " + type;
            int start = pem.IndexOf(header);
            int end = pem.IndexOf(footer);
            byte[] der = null;

            if (start != -1 && end != -1)
            {
                start = pem.IndexOf('\n', start) + 1;
                end = pem.LastIndexOf('\n', end);
                der = Convert.FromBase64String(pem.Substring(start, end - start).Trim());
            }

            return der;
        }

        private void BAmazonReconfigure_Click(object sender, RoutedEventArgs e)
        {
            Config.Port = 8883;
            Config.UseSsl = true;
            Config.RetainMessages = false;
            // Credentials are cleared because this setup authenticates with the client
            // certificate. The password box is also cleared, or BOK_Click would copy the old
            // password back.
            Config.Username = "";
            Config.Password = "";
            TBPassword.Password = "";
            if (Config.QualityOfService > 1)
                Config.QualityOfService = 1;
            if (Config.LastWillQos > 1)
                Config.LastWillQos = 1;

            SetAmazonBrokerDefaults();

            // Combine the PEM certificate and private key into one PFX file and store its path in the configuration.

            if (UiConfig.HostType == Valrotia.NancyApi.Model.HostType.Local)
            {
                if (!string.IsNullOrEmpty(Config.AmazonConfig.ClientCertificate) && !string.IsNullOrEmpty(Config.AmazonConfig.ClientPrivateKey))
                {
                    try
                    {
                        byte[] crtFile = GetPem("CERTIFICATE", Config.AmazonConfig.ClientCertificate);
                        // The key file must contain a "RSA PRIVATE KEY" block; a key stored under
                        // any other header makes GetPem return null here.
                        byte[] keyFile = GetPem("RSA PRIVATE KEY", Config.AmazonConfig.ClientPrivateKey);
                        var cert = new X509Certificate2(crtFile, string.Empty, X509KeyStorageFlags.Exportable);
                        var key = Crypto.DecodeRsaPrivateKey(keyFile);
                        cert.PrivateKey = key;

                        // The PFX is written beside the certificate with ".pfx" appended, so
                        // "device.crt" becomes "device.crt.pfx". It is exported with an empty
                        // password.
                        var pfxPath = Config.AmazonConfig.ClientCertificate + ".pfx";
                        var pfxByteData = cert.Export(X509ContentType.Pfx, string.Empty);
                        File.WriteAllBytes(pfxPath, pfxByteData);
                        Config.ClientCertificateFile = pfxPath;
                    }
                    catch (Exception ex)
                    {
                        // On any failure the error is only logged, and ClientCertificateFile keeps
                        // its previous value.
                        UiConfig.Log.Error(string.Format("Could not create Amazon PFX certificate: {0}", ex.Message));
                    }
                }
                if (!string.IsNullOrEmpty(Config.AmazonConfig.CaRootCertificate))
                    Config.CACertificateFile = Config.AmazonConfig.CaRootCertificate;
            }
        }

        /// <summary>
        /// Pause between subscription messages, derived from the broker limits. Subscriptions per
        /// second divided by subscriptions per message gives messages per second, and 1000 divided
        /// by that gives milliseconds, rounded down plus one. With the Amazon defaults of 50 and 8:
        /// 50/8 = 6.25, 1000/6.25 = 160, and the result is 161. Either limit being 0 yields 0.
        /// </summary>
        private int SubscriptionPauseMs
        {
            get
            {
                if (Config.BrokerLimits.MaxSubscriptionsPerSecond == 0
                    || Config.BrokerLimits.MaxSubscriptionsPerMessage == 0)
                    return 0;
                var bySecond = 1000.0 / ((double) Config.BrokerLimits.MaxSubscriptionsPerSecond.Value / Config.BrokerLimits.MaxSubscriptionsPerMessage.Value);
                return (int) Math.Floor(bySecond + 1);
            }
        }

        /// <summary>
        /// Each limit is set only while it is still 0, so values the user entered survive. The
        /// pause is computed last so it sees the limits just filled in. With subscriptions per
        /// second left at 0, the pause also stays 0.
        /// </summary>
        private void SetAzureBrokerDefaults()
        {
            var limits = Config.BrokerLimits;
            if (limits.MaxSubscriptions == 0)
                limits.MaxSubscriptions = 0;
            if (limits.MaxSubscriptionsPerMessage == 0)
                limits.MaxSubscriptionsPerMessage = 0;
            if (limits.MaxSubscriptionsPerSecond == 0)
                limits.MaxSubscriptionsPerSecond = 0;
            if (limits.MaxPublishPerSecond == 0)
                limits.MaxPublishPerSecond = 100;
            if (limits.MaxMessageLength == 0)
                limits.MaxMessageLength = 261120;
            if (limits.MaxTopicNameLength == 0)
                limits.MaxTopicNameLength = 0;
            if (limits.InterSubscriptionPauseMs == 0)
                limits.InterSubscriptionPauseMs = SubscriptionPauseMs;
        }

        private void SetAmazonBrokerDefaults()
        {
            var limits = Config.BrokerLimits;
            if (limits.MaxSubscriptions == 0)
                limits.MaxSubscriptions = 50;
            if (limits.MaxSubscriptionsPerMessage == 0)
                limits.MaxSubscriptionsPerMessage = 8;
            if (limits.MaxSubscriptionsPerSecond == 0)
                limits.MaxSubscriptionsPerSecond = 50;
            if (limits.MaxPublishPerSecond == 0)
                limits.MaxPublishPerSecond = 100;
            // 128 × 1024 − 1024 = 130048.
            if (limits.MaxMessageLength == 0)
                limits.MaxMessageLength = 128 * 1024 - 1024;
            if (limits.MaxTopicNameLength == 0)
                limits.MaxTopicNameLength = 256;
            if (limits.InterSubscriptionPauseMs == 0)
                limits.InterSubscriptionPauseMs = SubscriptionPauseMs;
        }

        private void SetGoogleBrokerDefaults()
        {
            var limits = Config.BrokerLimits;
            if (limits.MaxSubscriptions == 0)
                limits.MaxSubscriptions = 0;
            if (limits.MaxSubscriptionsPerMessage == 0)
                limits.MaxSubscriptionsPerMessage = 0;
            if (limits.MaxSubscriptionsPerSecond == 0)
                limits.MaxSubscriptionsPerSecond = 0;
            if (limits.MaxPublishPerSecond == 0)
                limits.MaxPublishPerSecond = 100;
            if (limits.MaxMessageLength == 0)
                limits.MaxMessageLength = 261120;
            if (limits.MaxTopicNameLength == 0)
                limits.MaxTopicNameLength = 255;
            if (limits.InterSubscriptionPauseMs == 0)
                limits.InterSubscriptionPauseMs = SubscriptionPauseMs;
        }

        private void BAddTopic_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is pre-filled with the selected topic, so adding a variant of an existing
            // topic needs only an edit.
            var prompt = new TextPromptDialog(this, _("Add topic"), _("Topic"), SelectedTopic, TextPromptOptions.None, "MqttTopicEditorPosition");
            if (prompt.ShowDialog() == true)
                Config.SubscribedTopics.Add(prompt.Text);
        }

        private void BEditTopic_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedTopic != null)
            {
                // IndexOf finds the first equal entry, so with duplicate topics the first copy is
                // the one replaced.
                var pos = Config.SubscribedTopics.IndexOf(SelectedTopic);
                var prompt = new TextPromptDialog(this, _("Edit topic"), _("Topic"), SelectedTopic, TextPromptOptions.None, "MqttTopicEditorPosition");
                if (prompt.ShowDialog() == true)
                    Config.SubscribedTopics[pos] = prompt.Text;
            }
        }

        private void BRemoveTopic_Click(object sender, RoutedEventArgs e)
        {
            // Removes the first entry equal to the selected text.
            if (SelectedTopic != null)
                Config.SubscribedTopics.Remove(SelectedTopic);
        }

        private void BOK_Click(object sender, RoutedEventArgs e)
        {
            // update non-obvious properties
            Config.SelectedPoints = new ObservableCollection<string>(PointSelector.GetCheckedPoints().Select(x => x.Name));
            Config.Password = TBPassword.Password;
            Config.ClientCertificatePassword = PBClientCertificatePassword.Password;
            // Setting DialogResult closes the modal window and becomes the ShowDialog return value
            // for the caller.
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void BSelectClientCertificate_Click(object sender, RoutedEventArgs e)
        {
            var file = Utilities.PromptForFileOrFolder(this, _("Enter Client Certificate"), Config.AmazonConfig.ClientCertificate,
                _("Certificate"), "*.crt;*.cer;*.pem", false, true);
            if (!string.IsNullOrEmpty(file))
                Config.AmazonConfig.ClientCertificate = file;
        }

        private void BSelectClientKey_Click(object sender, RoutedEventArgs e)
        {
            var file = Utilities.PromptForFileOrFolder(this, _("Enter Client Key"), Config.AmazonConfig.ClientPrivateKey,
                _("Key File"), "*.key", false, true);
            if (!string.IsNullOrEmpty(file))
                Config.AmazonConfig.ClientPrivateKey = file;
        }

        private void BSelectCaRootCertificate_Click(object sender, RoutedEventArgs e)
        {
            var file = Utilities.PromptForFileOrFolder(this, _("Enter CA Root Certificate"), Config.AmazonConfig.CaRootCertificate,
                _("Certificate"), "*.crt;*.cer;*.pem", false, true);
            if (!string.IsNullOrEmpty(file))
                Config.AmazonConfig.CaRootCertificate = file;
        }

        /// <summary>
        /// Same copy-edit-commit pattern as EditParser: the limits change only if the limits dialog
        /// returns true.
        /// </summary>
        private void BBrokerLimits_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new MqttBrokerLimitsDialog();
            var copyConfig = Config.BrokerLimits.Copy();
            dialog.DataContext = copyConfig;
            bool? result = dialog.ShowDialog();
            if (result == true)
                Config.BrokerLimits.CopyFrom(copyConfig);
        }

        private void SparkplugType_Checked(object sender, RoutedEventArgs e)
        {
            // Both flags are nullable and read with .Value, so they must hold a value when a
            // Sparkplug type is checked.
            if (Config.IsSparkplugEnabled.Value)
            {
                if (Config.SparkplugConfig.IsEonDevice.Value)
                    Config.PushDataPoints = true;
                else
                {
                    // Sparkplug host node
                    Config.PullDataTopics = true;
                    // Switching to host-node mode discards all existing subscriptions and
                    // subscribes to the single "spBv1.0/#" wildcard.
                    Config.SubscribedTopics.Clear();
                    Config.SubscribedTopics.Add("spBv1.0/#");
                }
            }
        }

        private void TBResetId_TextChanged(object sender, TextChangedEventArgs e)
        {
            var box = sender as TextBox;
            // Shares ForwardingResetPoint with the date picker below, so whichever control changes
            // last sets the reset point.
            Config.ForwardingResetPoint = box.Text;
        }

        private void DPResetDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                DateTime date = (DateTime) e.AddedItems[0];
                // Stored as DateTime.ToString(), that is, in the current culture's date format.
                Config.ForwardingResetPoint = date.ToString();
            }
        }

        private void BEditAdvanced_Click(object sender, RoutedEventArgs e)
        {
            var copyConfig = Config.AdvancedParser.Copy();
            var nameProcessing = Config.WriterNameProcessing;
            // The advanced editor is given a copy plus test-mode runtime data carrying the
            // writer's prefix domain. A null UsePrefixDomain counts as false.
            var dialog = new MqttAdvancedFormatDialog(copyConfig, null, new ScriptRuntimeData
            {
                IsTesting = true,
                IsBroker = false,
                DefaultDomain = nameProcessing.PrefixDomain,
                UseDefaultDomain = nameProcessing.UsePrefixDomain == true
            });
            var result = dialog.ShowDialog();
            // The copy is written back into the existing AdvancedParser only on OK.
            if (result == true)
                Config.AdvancedParser.CopyFrom(copyConfig);
        }
    }
}
