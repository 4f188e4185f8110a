/*
 * A WPF dialog for editing one historian connection: its plugin type, its settings, and the data
 * points it forwards. The caller builds it with the available historian types, forwarding
 * strategies and connection templates, then calls SetDataContext. After the dialog closes, it
 * reads the result through GetConnectionConfig, which returns the same connection object, changed
 * in place. Choosing another historian type applies that type to the connection through
 * SetHistorianType and rebinds the settings views. The point selector control shares the
 * connection's point list while it is shown; OK replaces that list with the checked point names. A
 * settings-driven regex can offer alternate point names to the selector.
 */
namespace RemoteConfig.GeneralHistorian {
    using Valrotia;
    using Valrotia.NancyApi.Model;
    using RemoteConfig.Extras;
    using RemoteConfig.Extras.Extensions;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using DataPointBase = Valrotia.DataHubAPI.DataPointBase;
    using DataHubDataControl = RemoteConfig.Extras.DataHubDataControl;
    using NameMappingEventArgs = RemoteConfig.Extras.NameMappingEventArgs;
    using PersistentWindow = RemoteConfig.PersistentWindow;

    /// <summary>
    /// Interaction logic for HistorianSettingsDialog.xaml
    /// </summary>
    public partial class HistorianSettingsDialog : PersistentWindow, INotifyPropertyChanged {
        #region Fields

        /// <summary>
        /// A dependency property, so XAML can bind to the caller's extra data.
        /// </summary>
        public static readonly DependencyProperty UserDataProperty = DependencyProperty.Register("UserData", typeof(object), typeof(HistorianSettingsDialog), new PropertyMetadata(null));

        private HistorianConnection _Config;

        /// <summary>
        /// An indexer over the connection settings; a new instance is assigned whenever the
        /// settings list is rebuilt.
        /// </summary>
        private SettingsPropertyIndexer _SettingsPropertyIndexer;

        private ObservableCollection<HistorianPluginType> _AvailableHistorians = new ObservableCollection<HistorianPluginType>();

        private ObservableCollection<ForwardingStrategy> _ForwardingStrategies = new ObservableCollection<ForwardingStrategy>();

        private ObservableCollection<HistorianConnection> _HistorianConnectionTemplates = new ObservableCollection<HistorianConnection>();

        private HistorianPluginType _SelectedHistorian;

        private SettingsList _SelectedProperties;

        private string _InstallDir;

        private string _ConfigDir;

        /// <summary>
        /// Set when the selector control raises Loaded; until then it is null, and OK leaves the
        /// point list untouched.
        /// </summary>
        private DataHubDataControl PointSelector;

        #endregion Fields

        #region Properties

        public HistorianConnection Config {
            get {
                return _Config;
            }
            private set {
                if (Equals(_Config, value)) {
                    return;
                }

                _Config = value;
                OnPropertyChanged("Config");
            }
        }

        public SettingsPropertyIndexer SettingsPropertyIndexer {
            get {
                return _SettingsPropertyIndexer;
            }
            set {
                if (Equals(_SettingsPropertyIndexer, value)) {
                    return;
                }

                _SettingsPropertyIndexer = value;
                OnPropertyChanged("SettingsPropertyIndexer");
            }
        }

        public ObservableCollection<HistorianPluginType> AvailableHistorians {
            get {
                return _AvailableHistorians;
            }
            set {
                if (Equals(_AvailableHistorians, value)) {
                    return;
                }

                _AvailableHistorians = value;
                OnPropertyChanged("AvailableHistorians");
            }
        }

        public ObservableCollection<ForwardingStrategy> ForwardingStrategies {
            get {
                return _ForwardingStrategies;
            }
            set {
                if (Equals(_ForwardingStrategies, value)) {
                    return;
                }

                _ForwardingStrategies = value;
                OnPropertyChanged("ForwardingStrategies");
            }
        }

        public ObservableCollection<HistorianConnection> HistorianConnectionTemplates {
            get {
                return _HistorianConnectionTemplates;
            }
            set {
                if (Equals(_HistorianConnectionTemplates, value)) {
                    return;
                }

                _HistorianConnectionTemplates = value;
                OnPropertyChanged("HistorianConnectionTemplates");
            }
        }

        public HistorianPluginType SelectedHistorian {
            get {
                return _SelectedHistorian;
            }
            set {
                if (Equals(_SelectedHistorian, value)) {
                    return;
                }

                _SelectedHistorian = value;
                OnPropertyChanged("SelectedHistorian");
            }
        }

        public SettingsList SelectedProperties {
            get {
                return _SelectedProperties;
            }
            set {
                if (Equals(_SelectedProperties, value)) {
                    return;
                }

                _SelectedProperties = value;
                OnPropertyChanged("SelectedProperties");
            }
        }

        public override string TranslationDomain {
            get {
                return "generalhistorian";
            }
        }

        public override IEnumerable<string> TranslationDomains {
            get {
                // Lookups use this dialog's "generalhistorian" domain first, then the base
                // window's domains.
                return new string[] { TranslationDomain, base.TranslationDomain };
            }
        }

        public object UserData {
            get {
                return (object)GetValue(UserDataProperty);
            }
            set {
                // The value is stored in the dependency property and also announced through
                // INotifyPropertyChanged, so both kinds of binding see it.
                if (Equals(UserData, value)) {
                    return;
                }

                SetValue(UserDataProperty, value);
                OnPropertyChanged("UserData");
            }
        }

        public string InstallDir {
            get {
                return _InstallDir;
            }
            set {
                if ((string.Equals(_InstallDir, value, System.StringComparison.Ordinal))) {
                    return;
                }

                _InstallDir = value;
                OnPropertyChanged("InstallDir");
            }
        }

        public string ConfigDir {
            get {
                return _ConfigDir;
            }
            set {
                if ((string.Equals(_ConfigDir, value, System.StringComparison.Ordinal))) {
                    return;
                }

                _ConfigDir = value;
                OnPropertyChanged("ConfigDir");
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Create a dialog for editing a connection with the specified parameters
        /// </summary>
        public HistorianSettingsDialog(ObservableCollection<HistorianPluginType> historians, HistorianConnection connectionConfig, ObservableCollection<ForwardingStrategy> strategies, ObservableCollection<HistorianConnection> connectionTemplates, string installDir, string configDir) {
            // These are assigned before InitializeComponent, so they are in place when the XAML
            // bindings are created.
            AvailableHistorians = historians;
            // The type is matched by Id among the available types, giving null when none matches;
            // a connection with no type gets an empty HistorianPluginType.
            SelectedHistorian = connectionConfig.HistorianType != null ? AvailableHistorians.FirstOrDefault(x => x.Id == connectionConfig.HistorianType.Id) : new HistorianPluginType();
            ForwardingStrategies = strategies;
            HistorianConnectionTemplates = connectionTemplates;
            InstallDir = installDir;
            ConfigDir = configDir;

            InitializeComponent();

            SetWindowConfiguration("HistorianSettingsDialog");
        }

        #endregion Constructors

        #region Methods

        public void SetDataContext(HistorianConnection connectionConfig, object userData) {
            // The window binds directly to the caller's connection object, so edits change it in
            // place; Cancel does not undo them.
            this.DataContext = Config = connectionConfig;
            UserData = userData;
            SelectedHistorian = connectionConfig.HistorianType != null ? AvailableHistorians.FirstOrDefault(x => x.Id == connectionConfig.HistorianType.Id) : new HistorianPluginType();
            // Assigning a new SettingsList and then a new indexer raises their change
            // notifications even when the same connection is passed again.
            SelectedProperties = new SettingsList(connectionConfig?.Settings?.Properties);
            // Now that we have a real settings list, update the indexer
            // This will cause the WPF DataContext to refresh
            SettingsPropertyIndexer = new SettingsPropertyIndexer(Config.Settings);
        }

        public HistorianConnection GetConnectionConfig() {
            return Config;
        }

        private void BOk_Click(object sender, RoutedEventArgs e) {
            if (PointSelector != null) {
                // The selector's checked points replace the settings' point list with a new
                // collection of their names.
                Config.Settings.Points = new ObservableCollection<string>(PointSelector.GetCheckedPoints().Select(x => x.Name));
            }
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }

        private void CBHistorianType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.AddedItems.Count > 0) {
                HistorianPluginType item = (HistorianPluginType)e.AddedItems[0];
                // The connection is kept as is and then passed back to SetDataContext. Because the
                // Config setter skips an equal value, the refresh comes from the new settings list
                // and indexer.
                HistorianConnection newCon = Config;
                if (Config != null) {
                    Config.SetHistorianType(item, HistorianConnectionTemplates);
                }
                if (newCon != null) {
                    SetDataContext(newCon, UserData);
                }
            }

            // Controls are retranslated after every selection change, so texts shown for the new
            // type's settings appear translated.
            TranslateControls(this, true);
        }

        private void PointSelector_NameMappingRequired(object sender, NameMappingEventArgs e) {
            string pattern = SelectedProperties["NamePattern"]?.Value;
            string replacement = SelectedProperties["NameReplacement"]?.Value;
            // A blank pattern leaves AlternateNames unset. With pattern "^Plant\." and an empty
            // replacement, "Plant.Temp" is offered as "Temp".
            if (!string.IsNullOrWhiteSpace(pattern)) {
                try {
                    Regex regex = new Regex(pattern);
                    var alternates = new List<string>();
                    // A missing replacement is treated as empty, so matched text is deleted.
                    replacement = replacement ?? "";
                    foreach (DataPointBase point in e.Points) {
                        alternates.Add(regex.Replace(point.Name, replacement));
                    }
                    e.AlternateNames = alternates;
                } catch {
                    // Just proceed without alternates. At least the original names will be there.
                }
            }
        }

        public static void AddPointPickerTemplate(string historianPluginTypeID, System.Type templateType) {
            // Registers a control type for a plugin type ID in a static table shared by all
            // instances of the dialog.
            PointSelectorItemTemplateSelector.DataTemplateControlTypes.Add(historianPluginTypeID, templateType);
        }

        #endregion Methods

        private void PointSelector_Loaded(object sender, RoutedEventArgs e) {
            PointSelector = sender as DataHubDataControl;
            PointSelector.Model = UiConfig.Current.DataConnection.Model;
            // The selector is given the settings' own point collection, so it starts with the
            // saved points checked.
            PointSelector.CheckedPointNames = Config.Settings.Points;
        }
    }
}
