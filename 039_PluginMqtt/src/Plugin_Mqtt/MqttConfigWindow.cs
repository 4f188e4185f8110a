using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Plugin_Mqtt
{
    /// <summary>
    /// The plugin's configuration page: the enable switch and the broker connections with their
    /// live status. It edits the copy it is given; GetConfiguration hands that copy back.
    /// </summary>
    public class MqttConfigWindow : UserControl
    {
        readonly MqttMainThread Owner;
        readonly MqttConfig Config;
        readonly ListView Connections;

        public MqttConfigWindow(MqttMainThread owner, MqttConfig config)
        {
            Owner = owner;
            Config = config;
            DataContext = config;

            var enabled = new CheckBox { Content = owner._("Enabled"), Margin = new Thickness(4) };
            enabled.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsEnabled"));

            var columns = new GridView();
            foreach (var column in new[] { "Label", "Hostname", "Port", "Status" })
                columns.Columns.Add(new GridViewColumn { Header = owner._(column), DisplayMemberBinding = new Binding(column) });
            Connections = new ListView { View = columns, Margin = new Thickness(4) };
            Connections.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Connections"));

            var add = new Button { Content = owner._("Add"), Margin = new Thickness(4) };
            add.Click += (s, e) => EditConnection(new MqttConnectionConfig(), true);
            var edit = new Button { Content = owner._("Edit"), Margin = new Thickness(4) };
            edit.Click += (s, e) => { if (Connections.SelectedItem is MqttConnectionConfig c) EditConnection(c, false); };
            var remove = new Button { Content = owner._("Remove"), Margin = new Thickness(4) };
            remove.Click += (s, e) => { if (Connections.SelectedItem is MqttConnectionConfig c) Config.Connections.Remove(c); };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(add);
            buttons.Children.Add(edit);
            buttons.Children.Add(remove);

            var panel = new DockPanel();
            DockPanel.SetDock(enabled, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(enabled);
            panel.Children.Add(buttons);
            panel.Children.Add(Connections);
            Content = panel;
        }

        /// <summary>
        /// Opens the server dialog for the connection on its own thread; OK puts the edited
        /// connection back into this window's config (a new one is added).
        /// </summary>
        void EditConnection(MqttConnectionConfig connection, bool isNew)
        {
            Owner.InstantiateThread<MqttServerConfigThread>(new MqttServerConfigArgs { BaseConfig = Config, Parent = this, ConnectionConfig = connection, IsNew = isNew });
        }

        public MqttConfig GetConfiguration()
        {
            return Config;
        }

        public void SetConnectionStatus(Guid id, string status)
        {
            Dispatcher.BeginInvoke((Action)(() => Config.SetStatus(id, status)));
        }

        public void ClearForwardingPoint(Guid connectionId)
        {
            var connection = Config.Connections.FirstOrDefault(x => x.Id == connectionId);
            if (connection != null)
                connection.ForwardingResetPoint = null;
        }
    }
}
