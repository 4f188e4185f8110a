namespace Valrotia.Historian.Dialog {
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Controls;

    /// <summary>
    /// The list of historian connections in a historian plugin's configuration window. The
    /// settings dialog (HistorianConfigThread) hands each new or edited connection back here.
    /// </summary>
    public class HistoryListControl : UserControl {
        public ObservableCollection<IHistorianConnection> Connections { get; private set; }

        /// <summary>The plugin whose connections are listed (037 sets it).</summary>
        public PluginClass MainThread { get; set; }

        /// <summary>Raised with the connection marked for reading, or null when none is.</summary>
        public event System.EventHandler<IHistorianConnection> ReadableConnectionChanged;

        public HistoryListControl() {
            Connections = new ObservableCollection<IHistorianConnection>();
            Content = new ListBox() { ItemsSource = Connections, DisplayMemberPath = "Label" };
        }

        public void AddConnection(IHistorianConnection connection) {
            Connections.Add(connection);
            OnReadableConnectionChanged();
        }

        private void OnReadableConnectionChanged() {
            ReadableConnectionChanged?.Invoke(this, Connections.FirstOrDefault(x => x.IsReadConnection));
        }

        /// <summary>
        /// Replaces the connection with the same Id; an unknown one is added.
        /// </summary>
        public void ModifyConnection(IHistorianConnection connection) {
            var existing = Connections.FirstOrDefault(x => x.Id == connection.Id);
            if (existing == null) {
                AddConnection(connection);
            } else {
                Connections[Connections.IndexOf(existing)] = connection;
            }
            OnReadableConnectionChanged();
        }
    }

    /// <summary>
    /// What HistorianConfigThread is started with: the connection to edit, the list it belongs
    /// to, and whether it is a new one.
    /// </summary>
    public class HistorianConnectionConfigArgs {
        public PluginClass MainThread { get; set; }
        public IHistorianConnection ConnectionConfig { get; set; }
        public HistoryListControl OwnerDialog { get; set; }
        public object UserData { get; set; }
        public bool IsNew { get; set; }
    }
}
