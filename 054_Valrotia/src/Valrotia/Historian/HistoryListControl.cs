namespace Valrotia.Historian.Dialog {
    using System.Collections;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The list of historian connections in a historian plugin's configuration window: the
    /// Connections of the configuration the window binds (its DataContext). Add and Edit show the
    /// settings dialog on a HistorianConfigThread, which hands each new or edited connection back
    /// here.
    /// </summary>
    public class HistoryListControl : UserControl {
        private ListBox List = new ListBox() { DisplayMemberPath = "Label" };

        public IList Connections { get { return List.ItemsSource as IList; } }

        /// <summary>The plugin whose connections are listed (037 sets it).</summary>
        public PluginClass MainThread { get; set; }

        /// <summary>Raised with the connection marked for reading, or null when none is.</summary>
        public event System.EventHandler<IHistorianConnection> ReadableConnectionChanged;

        public HistoryListControl() {
            List.SetBinding(ItemsControl.ItemsSourceProperty, "Connections");
            StackPanel buttons = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(NewButton("Add", BConnectionAdd_Click));
            buttons.Children.Add(NewButton("Edit", BConnectionEdit_Click));
            buttons.Children.Add(NewButton("Remove", BConnectionRemove_Click));
            DockPanel.SetDock(buttons, Dock.Bottom);
            Content = new DockPanel() { Children = { buttons, List } };
        }

        private static Button NewButton(string label, RoutedEventHandler click) {
            Button button = new Button() { Content = label, MinWidth = 75, Margin = new Thickness(4) };
            button.Click += click;
            return button;
        }

        /// <summary>
        /// A new connection starts as the first historian type that is not hidden; the settings
        /// dialog can change its type.
        /// </summary>
        private void BConnectionAdd_Click(object sender, RoutedEventArgs e) {
            HistorianPluginType type = Historian.GetHistorianTypes(false).FirstOrDefault(x => !x.IsHidden);
            if (type != null) {
                IHistorianConnection connection = Historian.CreateConnection(null, type.Type);
                connection.RebuildSettings();
                EditConnection(connection, true);
            }
        }

        private void BConnectionEdit_Click(object sender, RoutedEventArgs e) {
            if (List.SelectedItem != null) {
                EditConnection((IHistorianConnection)List.SelectedItem, false);
            }
        }

        private void BConnectionRemove_Click(object sender, RoutedEventArgs e) {
            if (List.SelectedItem != null) {
                Connections.Remove(List.SelectedItem);
                OnReadableConnectionChanged();
            }
        }

        private void EditConnection(IHistorianConnection connection, bool isNew) {
            MainThread.InstantiateThread(typeof(HistorianConfigThread), new HistorianConnectionConfigArgs() { MainThread = MainThread, ConnectionConfig = connection, OwnerDialog = this, IsNew = isNew });
        }

        public void AddConnection(IHistorianConnection connection) {
            Connections.Add(connection);
            OnReadableConnectionChanged();
        }

        private void OnReadableConnectionChanged() {
            ReadableConnectionChanged?.Invoke(this, Connections.OfType<IHistorianConnection>().FirstOrDefault(x => x.IsReadConnection));
        }

        /// <summary>
        /// Replaces the connection with the same Id; an unknown one is added.
        /// </summary>
        public void ModifyConnection(IHistorianConnection connection) {
            var existing = Connections.OfType<IHistorianConnection>().FirstOrDefault(x => x.Id == connection.Id);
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
