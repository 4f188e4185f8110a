/*
 * Lets the user keep the list of historian connections held by the GeneralHistorianConfiguration
 * in DataContext. Add and Edit both go through EditConfig, which opens a modal
 * HistorianSettingsDialog on a copy of the connection. When that dialog returns true, the result
 * is either appended through AddConnection or merged back by Id through ModifyConnection. Ticking
 * a connection's readable flag clears the flag on every other connection and raises
 * ReadableConnectionChanged. The file also holds the argument bundle for one edit, an OK/Cancel
 * forwarding-strategy window and an API wrapper built with a null Configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;
using Microsoft.Win32;
using Newtonsoft.Json;
using RemoteConfig.Extras;
using System.Windows.Input;

namespace RemoteConfig.GeneralHistorian
{
    /// <summary>
    /// Interaction logic for HistoryListControl.xaml
    /// </summary>
    public partial class HistoryListControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Registered with no metadata, so there is no default and no change callback.
        /// PropertyChanged fires only when a value is set through the CLR wrapper; a binding or a
        /// direct SetValue skips it.
        /// </summary>
        public static readonly DependencyProperty ConfigDirProperty =
             DependencyProperty.Register("ConfigDir", typeof(string), typeof(HistoryListControl), null);

        public static readonly DependencyProperty InstallDirProperty =
            DependencyProperty.Register("InstallDir", typeof(string), typeof(HistoryListControl), null);

        public static readonly DependencyProperty UserDataProperty =
            DependencyProperty.Register("UserData", typeof(object), typeof(HistoryListControl), null);

        /// <summary>
        /// Casts DataContext directly, so it throws if DataContext is null or of another type,
        /// whereas Config below returns null in that case.
        /// </summary>
        public ObservableCollection<HistorianConnection> Connections
        {
            get
            {
                return ((GeneralHistorianConfiguration) DataContext).Connections;
            }
        }

        public GeneralHistorianConfiguration Config
        {
            get { return DataContext as GeneralHistorianConfiguration; }
        }

        private string _historianType;
        public string HistorianType
        {
            get
            {
                return _historianType;
            }
            set
            {
                // Uses an ordinal comparison, so assigning an identical string raises no
                // PropertyChanged.
                if (string.Equals(_historianType, value, StringComparison.Ordinal)) return;
                _historianType = value;
                OnPropertyChanged(nameof(HistorianType));
            }
        }


        public event System.EventHandler<HistorianConnection> ReadableConnectionChanged;

        public string ConfigDir
        {
            get { return (string) GetValue(ConfigDirProperty); }
            set
            {
                if (string.Equals(ConfigDir, value, StringComparison.Ordinal)) return;
                SetValue(ConfigDirProperty, value);
                OnPropertyChanged(nameof(ConfigDir));
            }
        }

        public string InstallDir
        {
            get { return (string) GetValue(InstallDirProperty); }
            set
            {
                if (string.Equals(InstallDir, value, StringComparison.Ordinal)) return;
                SetValue(InstallDirProperty, value);
                OnPropertyChanged(nameof(InstallDir));
            }
        }

        public object UserData
        {
            get { return GetValue(UserDataProperty); }
            set
            {
                if (object.Equals(UserData, value)) return;
                SetValue(UserDataProperty, value);
                OnPropertyChanged(nameof(UserData));
            }
        }

        private HistorianConnection _selectedConnection;
        public HistorianConnection SelectedConnection 
        {
            get
            {
                return _selectedConnection;
            }
            set
            {
                if (object.Equals(_selectedConnection, value)) return;
                _selectedConnection = value;
                OnPropertyChanged(nameof(SelectedConnection));
            }                
        }

        private DataModel<DataPoint> _model;
        public DataModel<DataPoint> Model
        {
            get
            {
                return _model;
            }
            set
            {
                if (object.Equals(_model, value)) return;
                _model = value;
                OnPropertyChanged(nameof(Model));
            }
        }

        /// <summary>
        /// The type is assigned before InitializeComponent, so the value is already in place when
        /// the XAML is loaded.
        /// </summary>
        public HistoryListControl()
        {
            HistorianType = "DataHub Historian";
            InitializeComponent();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A double-click only opens the editor when a row is selected; the mouse event args are
        /// passed on as RoutedEventArgs.
        /// </summary>
        public void LVConnections_DoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SelectedConnection != null)
            {
                BConnectionEdit_Click(sender, e);
            }
        }

        private void BConnectionAdd_Click(object sender, RoutedEventArgs e)
        {

            // The new connection starts with empty Properties and Points and a fresh Guid Id,
            // which ModifyConnection would later match on. Its type is the first entry in
            // Config.HistorianTypes, or null if that list is empty.
            HistorianConnection newConnection = new HistorianConnection()
            {
                Settings = new HistorianSettings
                {
                    Properties = new ObservableCollection<SettingsProperty>(),
                    Points = new ObservableCollection<string>()
                },
                Id = Guid.NewGuid().ToString(),
                HistorianType = Config.HistorianTypes.FirstOrDefault()
            };

            // Applies the matching entry from HistorianConnectionTemplates for the chosen type
            // before the dialog shows it.
            newConnection.SetHistorianType(Config.HistorianTypes.FirstOrDefault(),
                Config.HistorianConnectionTemplates);

            EditConfig(newConnection, true);
        }

        private void BConnectionEdit_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedConnection != null)
            {
                EditConfig(SelectedConnection, false);
            }
        }

        private void BConnectionRemove_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedConnection != null)
            {
                // Removes the object from the configuration's own collection, so the change is
                // immediately part of Config.
                Connections.Remove(SelectedConnection);
            }
        }

        private void EditConfig(HistorianConnection conn, bool isNew)
        {
            // Bundles the user data, the connection and whether it is new; status.IsNew later
            // chooses between add and modify.
            var status = new HistorianConnectionConfigArgs(UserData, conn, this, isNew);

            // Give the EditDialog a copy of the cfg so a cancel does not change what is outside of this window.
            var copyCfg = status.ConnectionConfig.Copy();

            var configWindow = new HistorianSettingsDialog(Config.HistorianTypes, copyCfg, Config.ForwardingStrategies, Config.HistorianConnectionTemplates, InstallDir, ConfigDir);
            configWindow.SetDataContext(copyCfg, status.UserData);

            // ShowDialog returns bool?, so both false and null discard the edited copy.
            if (configWindow.ShowDialog() == true) // Only update if the window passed.
            {
                // The dialog may hand back a different object than copyCfg, so its result replaces
                // the local copy.
                copyCfg = configWindow.GetConnectionConfig();


                //Supress warnings from incorrect nullability info in Valrotia.NancyApi.dll
#pragma warning disable 8602
#pragma warning disable 8629
#pragma warning disable 8619
                //Command to make the browse possibilites good for round trips
                if (copyCfg.HistorianType?.Id == "HDAConnectionConfig")
                {
                    // For each of BrowseComputers and BrowseServers, the current Value is kept,
                    // Data.Data is cleared and the Value is written back. If either property is
                    // absent, FirstOrDefault returns null and this throws.
                    var browseSetting = copyCfg.Settings.Properties.FirstOrDefault(x => x.Name == "BrowseComputers").Value;
                    copyCfg.Settings.Properties.FirstOrDefault(x => x.Name == "BrowseComputers").Data.Data = null;
                    copyCfg.Settings.Properties.FirstOrDefault(x => x.Name == "BrowseComputers").Value = browseSetting;

                    browseSetting = copyCfg.Settings.Properties.FirstOrDefault(x => x.Name == "BrowseServers").Value;
                    copyCfg.Settings.Properties.FirstOrDefault(x => x.Name == "BrowseServers").Data.Data = null;
                    copyCfg.Settings.Properties.FirstOrDefault(x => x.Name == "BrowseServers").Value = browseSetting;
                }

#pragma warning restore 8602
#pragma warning restore 8629
#pragma warning restore 8619

                // Only new connections are appended; existing ones are matched by Id.
                if(status.IsNew)
                {
                    AddConnection(copyCfg);
                }
                else
                {
                    ModifyConnection(copyCfg);
                }
            }
        }

        /// <summary>
        /// Stores a further copy, so the caller's object is not shared with the list. Connections
        /// of type DataHubHistorian are never added. A null HistorianType throws on .Id, which the
        /// empty catch swallows, so nothing is added.
        /// </summary>
        public void AddConnection(HistorianConnection connection)
        {
            var copy = connection.Copy();
            try
            {

                if (copy.HistorianType.Id != "DataHubHistorian")
                {
                    Connections.Add(copy);
                }
            }
            catch { }
        }

        public void ModifyConnection(HistorianConnection connection)
        {
            // Looks the connection up by Id; with no match the edit is dropped silently.
            var current = Connections.FirstOrDefault(x => x.Id == connection.Id);
            if (current != null)
            {
                // If the type did not changed.
                if (current.GetType() == connection.GetType())
                {
                    // With the same runtime type the existing object is updated in place, so
                    // bindings and SelectedConnection still point at it.
                    current.CopyFrom(connection);
                }
                else
                {
                    // Replace the object.
                    var listindex = Connections.IndexOf(current);
                    Connections.Remove(current);
                    Connections.Insert(listindex, connection);
                }

            }
        }

        private void BIsReadable_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is the row's connection; a sender that is not a
            // FrameworkElement throws here.
            var hist = (HistorianConnection)(sender as FrameworkElement).DataContext;

            // Checking one connection clears every other one, leaving exactly one readable.
            // Unchecking changes nothing else.
            if (hist.IsReadConnection == true)
            {
                foreach (var con in Connections)
                {
                    if (con != hist)
                    {
                        con.IsReadConnection = false;
                    }
                }
            }

            // Reports the first readable connection, or null when none is left. For example, if A
            // was readable and B is checked, A is cleared and B is reported; unchecking B then
            // reports null.
            var readableConnection = Connections.FirstOrDefault(x => x.IsReadConnection == true);

            ReadableConnectionChanged?.Invoke(this, readableConnection);
        }
    }

    /// <summary>
    /// Carries the inputs of a single EditConfig call: the connection, the owning control, the
    /// caller's user data and the new-or-existing flag.
    /// </summary>
    public class HistorianConnectionConfigArgs
    {
        public HistorianConnection ConnectionConfig { get; set; }
        public HistoryListControl OwnerDialog { get; set; }

        public object UserData { get; set; }

        public bool IsNew { get; set; }

        public HistorianConnectionConfigArgs(object userdata, HistorianConnection connectionConfig, HistoryListControl ownerDialog, bool isNew)
        {
            OwnerDialog = ownerDialog;
            ConnectionConfig = connectionConfig;
            IsNew = isNew;
            
            UserData = userdata;
        }
    }


    /// <summary>
    /// Interaction logic for ForwardingStrategyDialog.xaml
    /// </summary>
    public partial class ForwardingStrategyDialog : PersistentWindow
    {
        private GeneralHistorianConfiguration _config;

        public GeneralHistorianConfiguration Config
        {
            get
            {
                return _config;
            }
            set 
            {
                if (object.Equals(_config, value)) return;
                _config = value;
                OnPropertyChanged(nameof(Config));
            }                
        }

        /// <summary>
        /// Config is assigned before InitializeComponent so the loaded XAML sees it. The string
        /// passed to SetWindowConfiguration names this window's persisted settings.
        /// </summary>
        public ForwardingStrategyDialog(GeneralHistorianConfiguration config)
        {
            Config = config;
            InitializeComponent();
            SetWindowConfiguration("ForwardingStrategyDialog");
        }

        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return this value.
            this.DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }


    /// <summary>
    /// Gives the generated Generalhistorian API type the IFeatureApi interface. It is built with a
    /// null Configuration, so how that is handled is left to the base class.
    /// </summary>
    public class GeneralHistorianApiWrapper : Valrotia.NancyApi.Api.GeneralhistorianApi, IFeatureApi<GeneralHistorianConfiguration>
    {
        public GeneralHistorianApiWrapper()
            : base((Configuration)null)
        {
        }
    }
}
