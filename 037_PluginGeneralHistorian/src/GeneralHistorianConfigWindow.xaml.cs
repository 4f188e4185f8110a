/*
 * Editor control for the plugin settings that works on a copy of the original config, so changes
 * stay local until the host takes the result through GetConfiguration. It keeps the
 * read-connection choice in sync between the combo box and each connection's IsReadConnection
 * flag. Forwarding strategies are edited through ForwardingStrategyDialog on copies, so a
 * cancelled dialog changes nothing.
 */
using Valrotia;
using Valrotia.Historian;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Timers;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Plugin_GeneralHistorian
{
    /// <summary>
    /// Interaction logic for GeneralHistorianConfigWindow.xaml
    /// </summary>
    public partial class GeneralHistorianConfigWindow : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        private GeneralHistorianMain MainThread;
        
        private GeneralHistorianConfig config;
        public GeneralHistorianConfig Config
        {
            get
            {
                return this.config;
            }

            private set
            {
                // object.Equals calls the config's overridden Equals, so assigning a config whose
                // content equals the current one keeps the old instance and raises no
                // notification.
                if (object.Equals(this.config, value))
                {
                    return;
                }
                this.config = value;
                this.OnPropertyChanged("Config");
            }
        }

        private GeneralHistorianConfig ConfigOriginal;

        public ObservableCollection<string> ReadableConnections { get { return readableConnections; } set { if (Equals(readableConnections, value)) return; readableConnections = value; OnPropertyChanged("ReadableConnections"); } }
        private ObservableCollection<string> readableConnections;
        public string ReadableConnection { get { return readableConnection; } set { if (Equals(readableConnection, value)) return; readableConnection = value; OnPropertyChanged("ReadableConnection"); } }
        private string readableConnection;

        public ForwardingStrategy SelectedForwardingStrategy { get { return selectedForwardingStrategy; } set { if (Equals(selectedForwardingStrategy, value)) return; selectedForwardingStrategy = value; OnPropertyChanged("SelectedForwardingStrategy"); } }
        private ForwardingStrategy selectedForwardingStrategy;

        public event PropertyChangedEventHandler PropertyChanged;

        public HwndSource ParentContainer { get { return parentContainer; } set { if (Equals(parentContainer, value)) return; parentContainer = value; OnPropertyChanged("ParentContainer"); } }
        private HwndSource parentContainer;
        
        public GeneralHistorianConfigWindow()
        {
            this.ReadableConnections = new ObservableCollection<string>();
            InitializeComponent();
        }

        public GeneralHistorianConfigWindow(GeneralHistorianMain mainThread, GeneralHistorianConfig configOriginal)
            : this()
        {
            MainThread = mainThread;
            UCConnectionConfig.MainThread = mainThread;
            ConfigOriginal = configOriginal;
            // The working copy becomes the DataContext, so bindings edit it rather than the
            // original.
            this.Config = new GeneralHistorianConfig(configOriginal);
            this.DataContext = Config;
            UpdateReadableConnections();

            // Each connection takes its status from the original connection with the same Id. The
            // last connection flagged as the read connection sets the initial combo box selection.
            foreach(var conn in Config.Connections)
            {
                var origConn = configOriginal.Connections.FirstOrDefault(x => x.Id == conn.Id);
                if (origConn != null)
                {
                    conn.Status = origConn.Status;
                }
                if (conn.IsReadConnection)
                {
                    ReadableConnection = conn.Label;
                }
            }

            this.Loaded += GeneralHistorianConfigWindow_Loaded;
        }

        private void GeneralHistorianConfigWindow_Loaded(object sender, RoutedEventArgs e)
        {
            MainThread.TranslateXamlText(this);
        }

        public GeneralHistorianConfig GetConfiguration()
        {
            return Config;
        }

        /// <summary>
        /// Flags every connection whose label equals label and that can read, and clears the flag
        /// on all others. A label that matches no readable connection clears every flag and sets
        /// ReadableConnection to null.
        /// </summary>
        private void SetReadableConnection(string label)
        {
            bool foundConnection = false;
            Valrotia.Historian.Historian.GetHistorianTypes(false);

            foreach (var conn in Config.Connections)
            {
                if (conn.Label == label && conn.CanRead)
                {
                    conn.IsReadConnection = true;
                    ReadableConnection = conn.Label;
                    foundConnection = true;
                }
                else
                {
                    conn.IsReadConnection = false;
                }
            }

            if (!foundConnection)
            {
                ReadableConnection = null;
            }
        }

        /// <summary>
        /// Rebuilds the combo box entries as a blank first entry followed by the labels of every
        /// connection that can read, in connection order. The previous selection is restored only
        /// if its label is still listed.
        /// </summary>
        private void UpdateReadableConnections()
        {
            string sel = ReadableConnection;
            ReadableConnections.Clear();
            ReadableConnections.Add("");
            Valrotia.Historian.Historian.GetHistorianTypes(false);
            foreach (var conn in this.Config.Connections)
            {
                if (conn.CanRead)
                {
                    ReadableConnections.Add(conn.Label);
                }
            }
            if (ReadableConnections.Contains(sel))
            {
                ReadableConnection = sel;
            }
        }

        private void UCConnectionConfig_ReadableConnectionChanged(object sender, IHistorianConnection e)
        {
            // A null argument, or one that is not a HistorianConnection, passes a null label,
            // which clears the read connection.
            HistorianConnection conn = e as HistorianConnection;
            SetReadableConnection(conn?.Label);
        }

        private void CBReadableConnections_DropDownOpened(object sender, EventArgs e)
        {
            // Refreshing when the drop-down opens picks up connections added or renamed since the
            // last refresh.
            UpdateReadableConnections();
        }

        private void CBReadableConnections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Applies the current ReadableConnection value to the connections' flags.
            SetReadableConnection(ReadableConnection);
        }

        private bool EditForwardingStrategy(ForwardingStrategy strategy)
        {
            // The dialog edits a copy, and the copy is written back into strategy with CopyFrom
            // only on OK, so Cancel leaves the strategy as it was. Returns whether the edit was
            // accepted.
            ForwardingStrategyDialog dialog = new ForwardingStrategyDialog(Config);

            ForwardingStrategy copy = strategy.Copy();
            bool copied = false;
            dialog.DataContext = copy;
            if (dialog.ShowDialog() == true)
            {
                strategy.CopyFrom(copy);
                copied = true;
            }

            return copied;
        }

        public void LVForwardingStrategies_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            BEditForwarding_Click(sender, e);
        }
        
        private void BAddForwarding_Click(object sender, RoutedEventArgs e)
        {
            // The new strategy is added, with this plugin's name as provider, only if the dialog
            // is confirmed; on cancel it is discarded.
            ForwardingStrategy newStrat = new ForwardingStrategy();
            newStrat.InitializeSettings();

            if (EditForwardingStrategy(newStrat))
            {
                newStrat.ProviderPluginName = GeneralHistorianMain.Current.m_PluginName;
                Config.ForwardingStrategies.Add(newStrat);
            }
        }

        private void BEditForwarding_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedForwardingStrategy != null)
            {
                // The edit is applied in place to the selected strategy inside
                // Config.ForwardingStrategies.
                EditForwardingStrategy(SelectedForwardingStrategy);
            }
        }

        private void BRemoveForwarding_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedForwardingStrategy != null)
            {
                // After removal the selection moves to the item that took the removed one's place,
                // or to the new last item. For example, with three strategies, removing index 2
                // leaves two, so index becomes 1 and the second is selected. If the list becomes
                // empty, index is -1 and the selection is left unchanged.
                int index = Config.ForwardingStrategies.IndexOf(SelectedForwardingStrategy);
                Config.ForwardingStrategies.Remove(SelectedForwardingStrategy);
                if (index >= Config.ForwardingStrategies.Count)
                { 
                    index--;
                }
                if (index >= 0)
                {
                    SelectedForwardingStrategy = Config.ForwardingStrategies[index];
                }
            }
        }
        
        /// <summary>
        /// Raised by every property setter in this control, and each setter skips unchanged values
        /// first.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
