using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Opc.Ua.Configuration;

namespace Plugin_OPCUA
{
    /// <summary>
    /// The plugin's configuration window: the server (on or off, its status, its security and
    /// users, its sessions) and the client connections (on or off, each with its state), edited on
    /// a copy of the settings that the hub applies.
    /// </summary>
    public class OpcUaConfigWindow : OpcUaForm
    {
        private readonly MainThread m_mainThread;
        private readonly ApplicationInstance m_appInstance;
        private readonly UserIdentityManager m_userIdManager;
        private readonly HostSearcher m_hostSearcher;
        private OpcUaConfiguration m_config;
        private OpcUaConfiguration m_appliedConfig;
        private HttpsClientValidator m_httpsCertValidator;
        private bool m_closed;

        private readonly CheckBox ServerEnabledCB = new CheckBox { Name = "ServerEnabledCB", Text = "Act as an OPC UA server", AutoSize = true, Location = new Point(12, 12) };
        private readonly Label ServerStatusLB = new Label { Name = "ServerStatusLB", AutoSize = true, Location = new Point(250, 14) };
        private readonly Button SecurityBT = new Button { Name = "SecurityBT", Text = "Security and Users...", Location = new Point(12, 40), Size = new Size(150, 25) };
        private readonly Button ServerStatusBT = new Button { Name = "ServerStatusBT", Text = "Server Status...", Location = new Point(170, 40), Size = new Size(150, 25) };
        private readonly CheckBox ClientEnabledCB = new CheckBox { Name = "ClientEnabledCB", Text = "Act as an OPC UA client", AutoSize = true, Location = new Point(12, 80) };
        private readonly ListView ConnectionsLV = new ListView { Name = "ConnectionsLV", View = View.Details, FullRowSelect = true, Location = new Point(12, 106), Size = new Size(520, 180) };
        private readonly Button AddBT = new Button { Name = "AddBT", Text = "Add...", Location = new Point(12, 294), Size = new Size(90, 25) };
        private readonly Button EditBT = new Button { Name = "EditBT", Text = "Edit...", Location = new Point(110, 294), Size = new Size(90, 25) };
        private readonly Button RemoveBT = new Button { Name = "RemoveBT", Text = "Remove", Location = new Point(208, 294), Size = new Size(90, 25) };
        private readonly Button RevertBT = new Button { Name = "RevertBT", Text = "Reload from File", Location = new Point(402, 294), Size = new Size(130, 25) };

        public OpcUaConfigWindow(MainThread mainThread, OpcUaConfiguration config, ApplicationInstance appInstance, UserIdentityManager userIdManager, HostSearcher hostSearcher)
        {
            m_mainThread = mainThread;
            m_appInstance = appInstance;
            m_userIdManager = userIdManager;
            m_hostSearcher = hostSearcher;

            Text = "OPC UA";
            ClientSize = new Size(544, 330);
            ConnectionsLV.Columns.Add("Name", 140);
            ConnectionsLV.Columns.Add("Endpoint", 220);
            ConnectionsLV.Columns.Add("Status", 150);
            Controls.AddRange(new Control[] { ServerEnabledCB, ServerStatusLB, SecurityBT, ServerStatusBT, ClientEnabledCB, ConnectionsLV, AddBT, EditBT, RemoveBT, RevertBT });

            AddBT.Click += AddBT_Click;
            EditBT.Click += EditBT_Click;
            ConnectionsLV.DoubleClick += EditBT_Click;
            RemoveBT.Click += RemoveBT_Click;
            SecurityBT.Click += SecurityBT_Click;
            ServerStatusBT.Click += ServerStatusBT_Click;
            RevertBT.Click += RevertBT_Click;
            FormClosing += OpcUaConfigWindow_FormClosing;

            UpdateWindowValues(config);
        }

        /// <summary>
        /// Reads a settings file; the window reloads its values from the plugin's file with it.
        /// </summary>
        public Func<string, OpcUaConfiguration> ReadConfigFromFile { get; set; }

        public string ConfigFilePath { get; set; }

        /// <summary>
        /// The settings the plugin runs with now.
        /// </summary>
        public void SetAppliedPluginConfig(OpcUaConfiguration appliedConfig)
        {
            m_appliedConfig = appliedConfig;
        }

        public void SetHttpsCertValidator(HttpsClientValidator validator)
        {
            m_httpsCertValidator = validator;
        }

        /// <summary>
        /// The settings as edited in the window.
        /// </summary>
        public OpcUaConfiguration GetValues()
        {
            m_config.OpcUaServer.IsEnabled = ServerEnabledCB.Checked;
            m_config.OpcUaClient.IsEnabled = ClientEnabledCB.Checked;
            return m_config;
        }

        /// <summary>
        /// Shows the settings (on the window's thread).
        /// </summary>
        public void UpdateWindowValues(OpcUaConfiguration config)
        {
            if (RunOnWindowThread(() => UpdateWindowValues(config)))
            {
                return;
            }
            m_config = config;
            ServerEnabledCB.Checked = config.OpcUaServer.IsEnabled;
            ClientEnabledCB.Checked = config.OpcUaClient.IsEnabled;
            ConnectionsLV.Items.Clear();
            foreach (OpcUaClientConnection connection in config.OpcUaClient.Connections)
            {
                AddConnectionItem(connection);
            }
            UpdateServerConfig(m_mainThread.PluginConfiguration.OpcUaServer);
            foreach (OpcUaClientConnection connection in m_mainThread.PluginConfiguration.OpcUaClient.Connections)
            {
                UpdateClientConfig(connection);
            }
        }

        /// <summary>
        /// The server's thread started or ended.
        /// </summary>
        public void UpdateServerConfig(OpcUaServer server)
        {
            if (RunOnWindowThread(() => UpdateServerConfig(server)))
            {
                return;
            }
            ServerStatusBT.Enabled = server.MyThread != null;
            ServerStatusLB.Text = server.MyThread == null ? _("Stopped") : server.MyThread.State;
        }

        /// <summary>
        /// A connection's thread started or ended.
        /// </summary>
        public void UpdateClientConfig(OpcUaClientConnection connection)
        {
            if (RunOnWindowThread(() => UpdateClientConfig(connection)))
            {
                return;
            }
            ListViewItem item = FindConnectionItem(connection.ConnectionName);
            if (item != null)
            {
                item.SubItems[2].Text = connection.MyThread == null ? OpcUaClientThread.ConnectionState.NotConnected.ToString() : connection.MyThread.State;
            }
        }

        public void UpdateAllClientStateToNotConnected()
        {
            if (RunOnWindowThread(UpdateAllClientStateToNotConnected))
            {
                return;
            }
            foreach (ListViewItem item in ConnectionsLV.Items)
            {
                item.SubItems[2].Text = OpcUaClientThread.ConnectionState.NotConnected.ToString();
            }
        }

        /// <summary>
        /// A thread reports its state: the server's is shown beside the server, a connection's in
        /// its row.
        /// </summary>
        public void UpdateThreadStatus(object sender, string state)
        {
            if (RunOnWindowThread(() => UpdateThreadStatus(sender, state)))
            {
                return;
            }
            if (sender is OpcUaServerThread)
            {
                ServerStatusLB.Text = state;
            }
            var clientThread = sender as OpcUaClientThread;
            ListViewItem item = clientThread == null || clientThread.ConnectionConfig == null ? null : FindConnectionItem(clientThread.ConnectionConfig.ConnectionName);
            if (item != null)
            {
                item.SubItems[2].Text = state;
            }
        }

        /// <summary>
        /// "Connection1", "Connection2"... the first that no connection has.
        /// </summary>
        public string GetNewConnectionName()
        {
            int number = 1;
            while (!IsUniqueConnectionName("Connection" + number))
            {
                number++;
            }
            return "Connection" + number;
        }

        public bool IsUniqueConnectionName(string name)
        {
            return !m_config.OpcUaClient.Connections.Any(connection => string.Equals(connection.ConnectionName, name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// The window no longer shows the threads' states.
        /// </summary>
        public void OpcUaConfigWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_closed = true;
        }

        /// <summary>
        /// True when the call was passed to the window's thread (or the window is gone).
        /// </summary>
        bool RunOnWindowThread(Action action)
        {
            if (m_closed || IsDisposed)
            {
                return true;
            }
            if (InvokeRequired)
            {
                BeginInvoke(action);
                return true;
            }
            return false;
        }

        ListViewItem FindConnectionItem(string name)
        {
            return ConnectionsLV.Items.Cast<ListViewItem>().FirstOrDefault(item => ((OpcUaClientConnection)item.Tag).ConnectionName == name);
        }

        ListViewItem AddConnectionItem(OpcUaClientConnection connection)
        {
            var item = new ListViewItem(new[] { connection.ConnectionName, connection.EndpointURI, OpcUaClientThread.ConnectionState.NotConnected.ToString() }) { Tag = connection };
            ConnectionsLV.Items.Add(item);
            return item;
        }

        ServerConfig NewConnectionDialog()
        {
            var dialog = new ServerConfig(m_mainThread);
            dialog.SetProductName(m_productName);
            dialog.SetHttpsCertValidator(m_httpsCertValidator);
            return dialog;
        }

        private void AddBT_Click(object sender, EventArgs e)
        {
            var connection = new OpcUaClientConnection(m_appInstance.ApplicationConfiguration.TransportQuotas);
            NewConnectionDialog().ShowDialog(this, m_hostSearcher, connection, m_appInstance, added =>
            {
                m_config.OpcUaClient.Connections.Add(added);
                AddConnectionItem(added);
            });
        }

        private void EditBT_Click(object sender, EventArgs e)
        {
            if (ConnectionsLV.SelectedItems.Count == 0)
            {
                return;
            }
            ListViewItem selected = ConnectionsLV.SelectedItems[0];
            var connection = ((OpcUaClientConnection)selected.Tag).Clone();
            NewConnectionDialog().ShowDialog(this, m_hostSearcher, connection, m_appInstance, (item, edited) =>
            {
                int index = m_config.OpcUaClient.Connections.IndexOf((OpcUaClientConnection)item.Tag);
                m_config.OpcUaClient.Connections[index] = edited;
                item.Tag = edited;
                item.SubItems[0].Text = edited.ConnectionName;
                item.SubItems[1].Text = edited.EndpointURI;
            }, selected, null);
        }

        private void RemoveBT_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in ConnectionsLV.SelectedItems.Cast<ListViewItem>().ToList())
            {
                m_config.OpcUaClient.Connections.Remove((OpcUaClientConnection)item.Tag);
                ConnectionsLV.Items.Remove(item);
            }
        }

        private void SecurityBT_Click(object sender, EventArgs e)
        {
            OpcUaServerThread serverThread = m_mainThread.PluginConfiguration.OpcUaServer.MyThread;
            new SupportedSecurityConfigrationDlg(m_mainThread).ShowDialog(this, m_config, serverThread == null ? null : serverThread.OpcUaServerInstance, m_userIdManager,
                edited => UpdateWindowValues(edited));
        }

        private void ServerStatusBT_Click(object sender, EventArgs e)
        {
            OpcUaServerThread serverThread = m_mainThread.PluginConfiguration.OpcUaServer.MyThread;
            if (serverThread != null && serverThread.OpcUaServerInstance != null)
            {
                new OpcUaServerStatusDlg().ShowDialog(this, serverThread);
            }
        }

        /// <summary>
        /// Throws the edits away: the settings come again from the plugin's file (or, without
        /// one, are those the plugin runs with).
        /// </summary>
        private void RevertBT_Click(object sender, EventArgs e)
        {
            if (ReadConfigFromFile != null && !string.IsNullOrEmpty(ConfigFilePath))
            {
                UpdateWindowValues(ReadConfigFromFile(ConfigFilePath));
            }
            else if (m_appliedConfig != null)
            {
                UpdateWindowValues(m_appliedConfig.Clone());
            }
        }
    }
}
