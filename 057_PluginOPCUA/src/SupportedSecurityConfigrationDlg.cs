/*
 * Edits an OPC UA server configuration object in a modal dialog. It has tabs for endpoint
 * security, user-group browse access, alarm settings, operating limits and discovery, and it lists
 * the machine's HTTP namespace ACLs and SSL certificate bindings so they can be deleted.
 * ShowDialog stores the configuration, builds per-group access levels and calls UpdateValues,
 * which fills every tab and selects the first endpoint URI. That selection drives
 * ServerUriCB_SelectedIndexChanged, which rebuilds the two checkbox lists from the endpoint's flag
 * bits. Checkbox, grid and browse handlers write straight into the shared configuration object
 * while the dialog is open; OkBT_Click validates and copies the remaining control values before
 * handing the same object to the completion callback.
 */
using HttpNamespaceManager.Lib;
using HttpNamespaceManager.Lib.AccessControl;
using Opc.Ua;
using Opc.Ua.Configuration;
using Opc.Ua.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Window bounds and the eight column widths are kept in the registry between sessions. ACL and
    /// binding deletions are written as a command file and run through an external elevated
    /// process.
    /// </summary>
    public class SupportedSecurityConfigrationDlg : OpcUaForm
    {
        /// <summary>
        /// Registry key under which Load restores and FormClosing saves the window's position and
        /// size.
        /// </summary>
        private const string windowRegistryName = "opcua_server_advanced_window";
        /// <summary>
        /// Registry key for the column widths; both sides use one fixed order of eight entries, and
        /// Load ignores a stored list of any other length.
        /// </summary>
        private const string widthsRegistryName = "opcua_server_advanced_widths";
        /// <summary>
        /// The configuration being edited; handlers and OkBT_Click modify this object in place, and
        /// the same instance is passed to the completion callback.
        /// </summary>
        private OpcUaConfiguration m_pluginConfig;
        /// <summary>
        /// Maps each URI shown in ServerUriCB to its endpoint from ServerConfig.Endpoints. The
        /// handlers assign through the indexer (SecurityPolicy |= ...), which the language allows
        /// only for a class, so each change lands in the configuration's own endpoint objects.
        /// </summary>
        private Dictionary<string, OpcUaServerEndpoint> m_serverEndpoints = new Dictionary<string, OpcUaServerEndpoint>();
        private ListViewItem m_tokenAnonymousItem;
        private Dictionary<string, DataGridViewRow> m_userGroups = new Dictionary<string, DataGridViewRow>();
        /// <summary>
        /// Group name to access-level bits, filled in ShowDialog and copied back to each group's
        /// AccessLevels in OkBT_Click; every configured group name must be present here when OK is
        /// pressed, since the write-back indexes the map directly.
        /// </summary>
        private Dictionary<string, byte> m_groupAccessLevels = new Dictionary<string, byte>();
        private Dictionary<byte, DataGridViewRow> m_effectivePermissions = new Dictionary<byte, DataGridViewRow>();
        /// <summary>
        /// Supplied by the caller or created in ShowDialog; its groups are refreshed from the
        /// configuration before the controls are filled.
        /// </summary>
        private UserIdentityManager m_userNameManager;
        /// <summary>
        /// Yields null instead of throwing while no configuration has been set; ServerConfig and
        /// m_pluginConfig.OpcUaServer are used interchangeably below.
        /// </summary>
        private OpcUaServer ServerConfig => m_pluginConfig?.OpcUaServer;
        HttpApi m_HTTPNamespaceManager;
        /// <summary>
        /// Running server whose node tree the browse-node dialog shows; null means the server is
        /// not started, and the Configure button then only shows a warning.
        /// </summary>
        DataAccessServer m_server;
        /// <summary>
        /// Used by GetDomains to run the domain query synchronously on the main line.
        /// </summary>
        private MainThread OwnerThread;
        /// <summary>
        /// Set by ShowDialog and invoked from OkBT_Click only, so Cancel or closing the window
        /// never calls it.
        /// </summary>
        private Action<OpcUaConfiguration> m_completedCallback;

        /// <summary>
        /// One comparer per sortable list; each column-click handler sets its Column, and its Order
        /// if still unset, before sorting.
        /// </summary>
        ListViewItemComparer m_securityPoliciesLVItemSorter;
        ListViewItemComparer m_userTokenPoliciesLVItemSorter;
        ListViewItemComparer m_httpAccessRuleLVItemSorter;
        ListViewItemComparer m_sslBindLVItemSorter;

        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="ownerThread"></param>
        public SupportedSecurityConfigrationDlg(MainThread ownerThread)
        {
            this.OwnerThread = ownerThread;
            InitializeComponent();

            // Only the two checkbox lists get the width guard, which keeps their "On" checkbox
            // column at its designer width.
            SecurityPoliciesLV.ColumnWidthChanging += ColumnWidthChanging;
            UserTokenPoliciesLV.ColumnWidthChanging += ColumnWidthChanging;

            // Cancel is the default result, so closing by the window button or CancelBT reports
            // Cancel; only OkBT_Click sets OK.
            this.DialogResult = DialogResult.Cancel;
            GroupGV2.AlternatingRowsDefaultCellStyle.BackColor = Color.PeachPuff;

            m_HTTPNamespaceManager = new HttpApi();

            this.SecurityPoliciesLV.ColumnClick +=
                new ColumnClickEventHandler(SecurityPoliciesLV_ColumnClick);
            m_securityPoliciesLVItemSorter = new ListViewItemComparer();
            // Two modes for the two columns (checkbox and name); each slot of the new array keeps
            // the enum's zero value.
            m_securityPoliciesLVItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[2];
            this.SecurityPoliciesLV.ListViewItemSorter = m_securityPoliciesLVItemSorter;

            this.UserTokenPoliciesLV.ColumnClick +=
                    new ColumnClickEventHandler(UserTokenPoliciesLV_ColumnClick);
            m_userTokenPoliciesLVItemSorter = new ListViewItemComparer();
            m_userTokenPoliciesLVItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[2];
            this.UserTokenPoliciesLV.ListViewItemSorter = m_userTokenPoliciesLVItemSorter;

            this.HttpAccessRuleLV.ColumnClick +=
                new ColumnClickEventHandler(HttpAccessRuleLV_ColumnClick);
            m_httpAccessRuleLVItemSorter = new ListViewItemComparer()
            {
                ColumnModes = new ListViewItemComparer.ComparerMode[1],
            };
            this.HttpAccessRuleLV.ListViewItemSorter = m_httpAccessRuleLVItemSorter;

            this.SslBindLV.ColumnClick +=
                new ColumnClickEventHandler(SslBindLV_ColumnClick);
            // The four modes follow the binding columns in order: address, port, subject and
            // thumbprint, so only the port column gets the Integer mode.
            m_sslBindLVItemSorter = new ListViewItemComparer()
            {
                ColumnModes = new ListViewItemComparer.ComparerMode[]{
                    ListViewItemComparer.ComparerMode.String,
                    ListViewItemComparer.ComparerMode.Integer,
                    ListViewItemComparer.ComparerMode.String,
                    ListViewItemComparer.ComparerMode.String
                }
            };
            this.SslBindLV.ListViewItemSorter = m_sslBindLVItemSorter;
        }
        /// <summary>
        /// Prevents the first column from being resized.
        /// </summary>
        public void ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // Column 0 is the checkbox column. Cancelling the change and resetting NewWidth to the
            // current width keeps it fixed, while other columns resize freely.
            if (e.ColumnIndex == 0)
            {
                e.Cancel = true;
                e.NewWidth = (sender as ListView).Columns[e.ColumnIndex].Width;
            }
        }

        /// <summary>
        /// Displays the dialog.
        /// </summary>
        public void ShowDialog(OpcUaConfigWindow owner, OpcUaConfiguration config, DataAccessServer server, UserIdentityManager userNameManager, Action<OpcUaConfiguration> completedCallback)
        {
            m_pluginConfig = config;
            m_server = server;
            // A null manager is replaced with a fresh one so UpdateGroups always has an instance;
            // a caller-supplied manager is updated in place.
            if (userNameManager == null)
            {
                m_userNameManager = new UserIdentityManager();
            }
            else
            {
                m_userNameManager = userNameManager;
            }
            m_userNameManager.UpdateGroups(m_pluginConfig);

            foreach (OpcUaUserGroup group in m_pluginConfig.OpcUaServer.UserGroups)
            {
                // Each group's entry is reset to 0 and then ORed with its AccessLevels, which
                // amounts to a copy; if two groups share a name, the later group's bits replace
                // the earlier ones.
                m_groupAccessLevels[group.GroupName] = 0;
                m_groupAccessLevels[group.GroupName] |= group.AccessLevels;
            }
            // Fills all controls before the form is shown; selecting the first URI inside it also
            // builds the policy lists.
            UpdateValues();

            m_completedCallback = completedCallback;
            try
            {
                // The owner window is disabled through Invoke on its own thread while this modal
                // dialog runs, and the finally block re-enables it even if the dialog throws.
                owner.Invoke(new Action(() => { owner.Enable(false); }));
                // Blocks until Close; this calls the parameterless Form.ShowDialog, not this
                // overload.
                ShowDialog();
            }
            finally
            {
                owner.Invoke(new Action(() => { owner.Enable(true); }));
            }
        }


        /// <summary>
        /// Updates the controls.
        /// </summary>
        private void UpdateValues()
        {
            // When called off the UI thread, the work is re-posted with BeginInvoke and this call
            // returns before the controls are filled.
            if(InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    UpdateValues();
                }));

                return;
            }
            try
            {
                // The handler is detached while Checked is set from the configuration, so loading
                // a true value neither shows the confirmation prompt nor writes back. The finally
                // block reattaches it even if reading the configuration throws.
                this.AutoAcceptUntrustedCertificateCB.CheckedChanged -= new System.EventHandler(this.AutoAcceptUntrustedCertificateCB_CheckedChanged);
                this.AutoAcceptUntrustedCertificateCB.Checked = m_pluginConfig.OpcUaServer.AutoAcceptUntrustedCertificate;
                // The expiry checkbox is usable only while auto-accept is off.
                this.EnableSuppressCertificateExpiredCB(!this.AutoAcceptUntrustedCertificateCB.Checked);
            }
            finally
            {
                this.AutoAcceptUntrustedCertificateCB.CheckedChanged += new System.EventHandler(this.AutoAcceptUntrustedCertificateCB_CheckedChanged);
            }
            // The map is rebuilt from scratch on each call, while ServerUriCB.Items is appended to
            // without being cleared.
            m_serverEndpoints.Clear();
            // The host part of every URI comes from the configured domain name through
            // OpcUaUtils.GetHostName.
            string hostName = OpcUaUtils.GetHostName(m_pluginConfig.OpcUaServer.DomainName);
            foreach (OpcUaServerEndpoint endpoint in this.ServerConfig.Endpoints)
            {
                string protocol;
                switch (endpoint.ProtocolType)
                {
                    case ProtocolType.TCP:
                        protocol = "opc.tcp";
                        break;
                    case ProtocolType.HTTP:
                        protocol = "http";
                        break;
                    case ProtocolType.HTTPS:
                        protocol = "https";
                        break;
                    default:
                        // Endpoints with any other protocol type get no URI, so they cannot be
                        // selected or edited in this dialog.
                        continue;
                }
                string uri = string.Format("{0}://{1}:{2}/{3}", protocol, hostName, endpoint.Port, this.ServerConfig.ServerName);
                ServerUriCB.Items.Add(uri);
                m_serverEndpoints[uri] = endpoint;
            }
            if (ServerUriCB.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, which fills the security policy
                // and user token lists for this endpoint; with no endpoints both lists keep their
                // designer contents.
                ServerUriCB.SelectedIndex = 0;
            }

            #region User Group
            foreach (var ug in m_pluginConfig.OpcUaServer.UserGroups)
            {
                // Cell values follow the grid columns: hidden selection column, group name and All
                // Domains checkbox. The fourth, button column takes its text from the column
                // itself, and the row's Tag holds the group object.
                object[] neweles = { false, ug.GroupName, ug.AllBrowse };
                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(GroupGV2, neweles);
                row.Tag = ug;
                GroupGV2.Rows.Add(row);

                m_userGroups[ug.GroupName] = row;
            }
            #endregion

            #region ACLs
            // Each ACL pair's key is shown as the URL, and the whole pair is kept in Tag, which
            // HttpAccessRuleDeleteBT_Click casts back.
            var accessRules = m_HTTPNamespaceManager.QueryHttpNamespaceAcls();

            try
            {
                // Repainting is suspended while rows are added, and finally resumes it even if
                // enumerating the results throws midway.
                HttpAccessRuleLV.BeginUpdate();
                foreach (KeyValuePair<string, SecurityDescriptor> lviRule in accessRules)
                {
                    var lvi = new ListViewItem(lviRule.Key);
                    lvi.Tag = lviRule;
                    HttpAccessRuleLV.Items.Add(lvi);
                }
            }
            finally
            {
                HttpAccessRuleLV.EndUpdate();
            }
            #endregion

            #region Bindings
            var bindings = m_HTTPNamespaceManager.QuerySslCertificateBindings();
            try
            {
                SslBindLV.BeginUpdate();

                foreach (var binding in bindings.Values)
                {
                    if (binding is null) continue;
                    // The binding's store is opened in the Windows LocalMachine location; an empty
                    // StoreName falls back to "My", giving "LocalMachine\My".
                    var identifier = new CertificateStoreIdentifier
                    {
                        StoreType = "Windows",
                        StorePath = @"LocalMachine\" + (string.IsNullOrEmpty(binding.StoreName) ? "My" : binding.StoreName)
                    };

                    var certificateName = "<not found>";

                    // The store is disposed after the lookup; a thumbprint with no matching
                    // certificate shows "<not found>" instead of a subject.
                    using (var openCertificateStore = identifier.OpenStore())
                    {
                        X509Certificate2 certificate;
                        if((certificate = openCertificateStore.FindByThumbprint(binding.Thumbprint)) != null)
                        {
                            certificateName = certificate.Subject;
                        }
                        else
                        {
                            certificateName = "<not found>";
                        }
                    }

                    // Bindings without an IP address are left out of the list, so they cannot be
                    // deleted here.
                    if (binding.IPAddress is null) continue;
                    ListViewItem item = new ListViewItem(binding.IPAddress is null ? "-" : binding.IPAddress.ToString());
                    // Sub-items follow the column order address, port, subject, thumbprint.
                    // SslBindDeleteBT_Click reads indexes 1 to 3 back for its trace message, and
                    // Tag keeps the binding itself.
                    item.SubItems.Add(binding.Port.ToString());
                    item.SubItems.Add(certificateName);
                    item.SubItems.Add(binding.Thumbprint);
                    item.Tag = binding;
                    SslBindLV.Items.Add(item);

                }

            }
            finally
            {
                SslBindLV.EndUpdate();
            }
            #endregion

            #region Alarm Settings
            CBEnableAlarmServer.Checked = m_pluginConfig.OpcUaServer.IsAlarmServerEnabled;
            // Only the first configured alarm domain is shown, and an empty list shows blank text;
            // the combo's choices come from GetDomains and are appended to the existing items.
            CBAlarmDomain.Text = m_pluginConfig.OpcUaServer.AlarmDomains.Count > 0 ? m_pluginConfig.OpcUaServer.AlarmDomains[0] : string.Empty;
            CBAlarmDomain.Items.AddRange(GetDomains());
            #endregion
            #region Advanced
            ServerDiagnosticsEnabledCB.Checked = m_pluginConfig.OpcUaServer.DiagnosticsEnabled;
            // NumericUpDown throws for values outside its range (0 to 2147483646 here), so stored
            // counts must lie in that range.
            MaxSessionCountND.Value = m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSessionCount;
            MaxSubscriptionCountND.Value = m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSubscriptionCount;
            MaxSessionCountCB.Checked = m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSessionCountEnabled;
            // Assigning Checked raises CheckedChanged only when the value changes. The handler is
            // therefore called directly so the numeric box's Enabled state matches even when the
            // stored value equals the designer default; it also writes the same flag back to the
            // configuration.
            MaxSessionCountCB_CheckedChanged(null, null);
            MaxSubscriptionCountCB.Checked = m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSubscriptionCountEnabled;
            MaxSubscriptionCountCB_CheckedChanged(null, null);
            NotValidateTimeCB.Checked = m_pluginConfig.OpcUaServer.ServerCapabilities.NotValidateTimeBetweenSystem;
            CreateNodeCB.Checked = m_pluginConfig.OpcUaServer.ServerCapabilities.AllowCreateNodes;
            // Tested with a mask so other validation bits are ignored; the box is only ever set
            // here, never cleared, and starts unchecked from the designer.
            if ((m_pluginConfig.SecurityConfiguration.ValidationOptions & (int)CertificateValidationOptions.SuppressCertificateExpired) == (int)CertificateValidationOptions.SuppressCertificateExpired)
            {
                this.SuppressCertificateExpiredCB.Checked = true;
            }
            // Watermark shown while the box is empty; InputText carries the stored URL.
            DiscoveryServerUrlTB.HelpText = "opc.tcp://localhost:4840/";
            DiscoveryServerUrlTB.InputText = m_pluginConfig.OpcUaServer.DiscoveryServerURL;
            RegisterToLdsBT.Checked = m_pluginConfig.OpcUaServer.RegisterToLds;
            #endregion
        }

        /// <summary>
        /// Runs the domain query on the owner's main line and waits for it. The reply is then
        /// parsed: its first expression is taken and that expression's first element is dropped,
        /// and the remaining elements become the combo's choices.
        /// </summary>
        private string[] GetDomains()
        {
            var listOfDomains = "";
            OwnerThread.RunInMainlineSync(() => 
            { 
                listOfDomains = OwnerThread.DataHubCommand("(domains)"); 
            });
            return new Valrotia.LispString(listOfDomains).GetNextExpression().Skip(1).ToArray();
        }

        /// <summary>
        /// Clears the list of security policies.
        /// </summary>
        private void UpdateSecurityPoliciesForHtts()
        {
            // For HTTPS endpoints the policy list is only cleared, so no security policy can be
            // checked for them here; their stored SecurityPolicy bits are left as they are.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(UpdateSecurityPoliciesForHtts));
                return;
            }
            this.SecurityPoliciesLV.Items.Clear();
        }

        /// <summary>
        /// Updates the list of security polcies.
        /// </summary>
        private void UpdateSecurityPolicies()
        {
            // Rebuilds the four rows, all unchecked; ServerUriCB_SelectedIndexChanged then checks
            // the ones set in the endpoint's bits.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(UpdateSecurityPolicies));
                return;
            }

            this.SecurityPoliciesLV.Items.Clear();

            // Column 0 holds only the checkbox. The policy display name is both the visible
            // sub-item and the Tag, and the Tag string is what TryGetSecurityPolicy and
            // SecurityPoliciesLV_ItemChecked match on.
            ListViewItem item2 = new ListViewItem(String.Empty);
            item2.Checked = false;
            item2.SubItems.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.None));
            item2.Tag = SecurityPolicies.GetDisplayName(SecurityPolicies.None);

            ListViewItem item3 = new ListViewItem(String.Empty);
            item3.Checked = false;
            item3.SubItems.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic128Rsa15));
            item3.Tag = SecurityPolicies.GetDisplayName(SecurityPolicies.Basic128Rsa15);

            ListViewItem item4 = new ListViewItem(String.Empty);
            item4.Checked = false;
            item4.SubItems.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256));
            item4.Tag = SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256);

            ListViewItem item5 = new ListViewItem(String.Empty);
            item5.Checked = false;
            item5.SubItems.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256Sha256));
            item5.Tag = SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256Sha256);

            this.SecurityPoliciesLV.Items.Add(item2);
            this.SecurityPoliciesLV.Items.Add(item3);
            this.SecurityPoliciesLV.Items.Add(item4);
            this.SecurityPoliciesLV.Items.Add(item5);
        }
        /// <summary>
        /// Updates the list of user tokens.
        /// </summary>
        private void UpdateUserToken()
        {
            // Replaces the three rows the designer preloads, on every URI change. The visible text
            // comes from the Opc.Ua UserTokenType enum, but the Tag is the UserTokenTypes flag
            // name, which the lookups and the checked handler compare against.
            this.UserTokenPoliciesLV.Items.Clear();

            this.m_tokenAnonymousItem = new ListViewItem(String.Empty);
            m_tokenAnonymousItem.Checked = false;
            m_tokenAnonymousItem.SubItems.Add(UserTokenType.Anonymous.ToString());
            m_tokenAnonymousItem.Tag = UserTokenTypes.Anonymous.ToString();

            ListViewItem item2 = new ListViewItem(String.Empty);
            item2.Checked = false;
            item2.SubItems.Add(UserTokenType.UserName.ToString());
            item2.Tag = UserTokenTypes.UserName.ToString();

            ListViewItem item3 = new ListViewItem(String.Empty);
            item3.Checked = false;
            item3.SubItems.Add(UserTokenType.Certificate.ToString());
            item3.Tag = UserTokenTypes.Certificate.ToString();

            this.UserTokenPoliciesLV.Items.Add(m_tokenAnonymousItem);
            this.UserTokenPoliciesLV.Items.Add(item2);
            this.UserTokenPoliciesLV.Items.Add(item3);
        }

        private bool TryGetSecurityPolicy(string key, out ListViewItem item)
        {
            // Linear scan that returns the first row whose Tag text equals key and skips rows with
            // a null Tag; on no match, item stays null and the result is false.
            item = null;
            foreach (ListViewItem lvItem in SecurityPoliciesLV.Items)
            {
                if (lvItem.Tag != null)
                {
                    if (lvItem.Tag.ToString() == key)
                    {
                        item = lvItem;
                        return true;
                    }
                }
            }
            return false;
        }

        private bool TryGetUserToken(string key, out ListViewItem item)
        {
            // Same lookup as TryGetSecurityPolicy, over the user token list.
            item = null;
            foreach (ListViewItem lvItem in UserTokenPoliciesLV.Items)
            {
                if (lvItem.Tag != null)
                {
                    if (lvItem.Tag.ToString() == key)
                    {
                        item = lvItem;
                        return true;
                    }
                }
            }
            return false;
        }

        #region Event Handlers
        void OkBT_Click(object sender, EventArgs e)
        {
            // Zero means no policy bit is set for this endpoint. The user may accept None; the
            // second test then catches a No answer and disables the endpoint rather than keep it
            // with no policy. The loop covers every endpoint, including those never selected in
            // the combo.
            foreach (var endpoint in ServerConfig.Endpoints)
            {
                if (endpoint.SecurityPolicy == 0)
                {
                    if (MessageBox.Show(string.Format(_("Protocol:{0}\nNothing is chosen SecurityPolicy. Do you set None in SecurityPolicy?"), endpoint.ProtocolType), _("Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        endpoint.SecurityPolicy = SecurityModes.None;
                    }
                    if (endpoint.SecurityPolicy == 0)
                    {
                        MessageBox.Show(string.Format(_("Protocol:{0}\nThe SecurityPolicy is not effective setting. This protocol setting is disabled."), endpoint.ProtocolType), _("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        endpoint.IsEnabled = false;
                    }
                }
                // Same check for user tokens, offering Anonymous as the fallback.
                if (endpoint.UserTokenType == 0)
                {
                    if (MessageBox.Show(string.Format(_("Protocol:{0}\nNothing is chosen UserTokenType. Do you set Anonymous in UserTokenType?"), endpoint.ProtocolType), _("Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        endpoint.UserTokenType = UserTokenTypes.Anonymous;
                    }
                    if (endpoint.UserTokenType == 0)
                    {
                        MessageBox.Show(string.Format(_("Protocol:{0}\nThe UserTokenType is not effective setting. This protocol setting is disabled."), endpoint.ProtocolType), _("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        endpoint.IsEnabled = false;
                    }
                }
            }

            // Copies the access levels gathered in ShowDialog back to the groups by name.
            for (int i = 0; i < m_pluginConfig.OpcUaServer.UserGroups.Count; i++)
            {
                m_pluginConfig.OpcUaServer.UserGroups[i].AccessLevels = m_groupAccessLevels[m_pluginConfig.OpcUaServer.UserGroups[i].GroupName];
            }
            m_pluginConfig.OpcUaServer.DiagnosticsEnabled = ServerDiagnosticsEnabledCB.Checked;
            // Both boxes have a maximum that fits in an int, so Convert.ToInt32 cannot overflow.
            // The counts are saved even when their checkboxes are off; the Enabled flags were
            // already written by the checkbox handlers.
            m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSessionCount = Convert.ToInt32(MaxSessionCountND.Value);
            m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSubscriptionCount = Convert.ToInt32(MaxSubscriptionCountND.Value);
            m_pluginConfig.OpcUaServer.ServerCapabilities.NotValidateTimeBetweenSystem = NotValidateTimeCB.Checked;
            m_pluginConfig.OpcUaServer.ServerCapabilities.AllowCreateNodes = CreateNodeCB.Checked;
            // Only the expiry bit is changed. The XOR runs only when the bit is present, so it
            // acts as a clear: for a mask m set in options v, v ^ m removes exactly m and keeps
            // the other bits.
            if (this.SuppressCertificateExpiredCB.Checked)
            {
                m_pluginConfig.SecurityConfiguration.ValidationOptions |= (int)CertificateValidationOptions.SuppressCertificateExpired;
            }
            else if ((m_pluginConfig.SecurityConfiguration.ValidationOptions & (int)CertificateValidationOptions.SuppressCertificateExpired) == (int)CertificateValidationOptions.SuppressCertificateExpired)
            {
                m_pluginConfig.SecurityConfiguration.ValidationOptions ^= (int)CertificateValidationOptions.SuppressCertificateExpired;
            }
            try
            {
                // Constructing a Uri only validates the text; an invalid or empty string throws,
                // and the handler returns with the dialog still open. The endpoint, group and
                // Advanced values set above are already in the configuration by then.
                new Uri(DiscoveryServerUrlTB.Text);
                m_pluginConfig.OpcUaServer.DiscoveryServerURL = DiscoveryServerUrlTB.Text;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(string.Format(_("Discovery Server URL: {0}"), ex.Message), _("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            m_pluginConfig.OpcUaServer.RegisterToLds = RegisterToLdsBT.Checked;

            #region Alarm Settings
            m_pluginConfig.OpcUaServer.IsAlarmServerEnabled = CBEnableAlarmServer.Checked;
            // The domain list always ends with exactly one entry, the combo's text, which may be
            // empty.
            m_pluginConfig.OpcUaServer.AlarmDomains.Clear();
            m_pluginConfig.OpcUaServer.AlarmDomains.Add(CBAlarmDomain.Text);
            #endregion

            // OK is set before the callback runs and before Close; the callback receives the same
            // configuration instance that was edited.
            this.DialogResult = DialogResult.OK;

            if (m_completedCallback != null)
            {
                m_completedCallback(m_pluginConfig);
            }
            this.Close();
        }

        void CancelBT_Click(object sender, EventArgs e)
        {
            // Cancel only closes, and DialogResult stays Cancel from the constructor. Values the
            // handlers already wrote into the configuration stay there: endpoint bits,
            // auto-accept, session limit flags, group browse settings and custom browse nodes.
            this.Close();
        }

        private void ServerUriCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(InvokeRequired)
            {
                BeginInvoke(new Action<object, EventArgs>(ServerUriCB_SelectedIndexChanged), sender, e);
                return;
            }
            // SelectedIndex is -1 when nothing is selected, which makes this indexer throw; the
            // handler relies on UpdateValues having selected index 0.
            string uri = ServerUriCB.Items[ServerUriCB.SelectedIndex] as string;
            // Both ItemChecked handlers are detached, including the subscriptions from
            // InitializeComponent, so that rebuilding the rows and checking them from the stored
            // bits does not write back into the endpoint. They are reattached at the end of this
            // method.
            SecurityPoliciesLV.ItemChecked -= new ItemCheckedEventHandler(SecurityPoliciesLV_ItemChecked);
            UserTokenPoliciesLV.ItemChecked -= new ItemCheckedEventHandler(UserTokenPoliciesLV_ItemChecked);
            // SecurityPolicies
            if (m_serverEndpoints[uri].ProtocolType == ProtocolType.HTTPS) 
            { 
                UpdateSecurityPoliciesForHtts(); 
            }
            else 
            { 
                UpdateSecurityPolicies();
            }  
            // UserToken
            UpdateUserToken();

            // Each flag present in the endpoint checks the matching row if that row exists. For
            // HTTPS the policy list is empty, so TryGetSecurityPolicy finds nothing and no policy
            // row is checked.
            var endpoint = m_serverEndpoints[uri];
            ListViewItem lvItem;
            if ((endpoint.SecurityPolicy & SecurityModes.None) == SecurityModes.None)
            {
                if (TryGetSecurityPolicy(SecurityPolicies.GetDisplayName(SecurityPolicies.None), out lvItem))
                {
                    lvItem.Checked = true;
                }
            }
            if ((endpoint.SecurityPolicy & SecurityModes.Basic128Rsa15) == SecurityModes.Basic128Rsa15)
            {
                if (TryGetSecurityPolicy(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic128Rsa15), out lvItem))
                {
                    lvItem.Checked = true;
                }
            }
            if ((endpoint.SecurityPolicy & SecurityModes.Basic256) == SecurityModes.Basic256)
            {
                if (TryGetSecurityPolicy(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256), out lvItem))
                {
                    lvItem.Checked = true;
                }
            }
            if ((endpoint.SecurityPolicy & SecurityModes.Basic256Sha256) == SecurityModes.Basic256Sha256)
            {
                if (TryGetSecurityPolicy(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256Sha256), out lvItem))
                {
                    lvItem.Checked = true;
                }
            }

            // Same mapping for user tokens, looked up by the UserTokenTypes name stored in each
            // row's Tag.
            if ((endpoint.UserTokenType & UserTokenTypes.Anonymous) == UserTokenTypes.Anonymous)
            {
                if (TryGetUserToken(UserTokenTypes.Anonymous.ToString(), out lvItem))
                {
                    lvItem.Checked = true;
                }
            }
            if ((endpoint.UserTokenType & UserTokenTypes.UserName) == UserTokenTypes.UserName)
            {
                if(TryGetUserToken(UserTokenTypes.UserName.ToString(), out lvItem))
                {
                    lvItem.Checked = true;
                }
            }
            if ((endpoint.UserTokenType & UserTokenTypes.Certificate) == UserTokenTypes.Certificate)
            {
                if (TryGetUserToken(UserTokenTypes.Certificate.ToString(), out lvItem))
                {
                    lvItem.Checked = true;
                }
            }
            SecurityPoliciesLV.ItemChecked += new ItemCheckedEventHandler(SecurityPoliciesLV_ItemChecked);
            UserTokenPoliciesLV.ItemChecked += new ItemCheckedEventHandler(UserTokenPoliciesLV_ItemChecked);
        }

        private void SecurityPoliciesLV_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<object, ItemCheckedEventArgs>(SecurityPoliciesLV_ItemChecked), new object[] { sender, e });
                return;
            }

            // Edits the endpoint of the URI currently selected in the combo.
            string uri = ServerUriCB.Items[ServerUriCB.SelectedIndex] as string;
            // Checking ORs the matching flag into the endpoint's bits; a Tag matching none of the
            // four names changes nothing.
            if (e.Item.Checked)
            {
                if (e.Item.Tag.ToString() == SecurityPolicies.GetDisplayName(SecurityPolicies.None))
                {
                    m_serverEndpoints[uri].SecurityPolicy |= SecurityModes.None;
                }
                else if (e.Item.Tag.ToString() == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic128Rsa15))
                {
                    m_serverEndpoints[uri].SecurityPolicy |= SecurityModes.Basic128Rsa15;
                }
                else if (e.Item.Tag.ToString() == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256))
                {
                    m_serverEndpoints[uri].SecurityPolicy |= SecurityModes.Basic256;
                }
                else if (e.Item.Tag.ToString() == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256Sha256))
                {
                    m_serverEndpoints[uri].SecurityPolicy |= SecurityModes.Basic256Sha256;
                }
            }
            else
            {
                // Unchecking removes the flag with XOR only when it is present, so the XOR can
                // never turn a cleared bit on. Example: with bits None|Basic256, unchecking
                // Basic256 leaves None; a second uncheck finds the bit clear and changes nothing.
                if (e.Item.Tag.ToString() == SecurityPolicies.GetDisplayName(SecurityPolicies.None))
                {
                    if ((m_serverEndpoints[uri].SecurityPolicy & SecurityModes.None) == SecurityModes.None)
                    {
                        m_serverEndpoints[uri].SecurityPolicy ^= SecurityModes.None;
                    }
                }
                else if (e.Item.Tag.ToString() == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic128Rsa15))
                {
                    if ((m_serverEndpoints[uri].SecurityPolicy & SecurityModes.Basic128Rsa15) == SecurityModes.Basic128Rsa15)
                    {
                        m_serverEndpoints[uri].SecurityPolicy ^= SecurityModes.Basic128Rsa15;
                    }
                }
                else if (e.Item.Tag.ToString() == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256))
                {
                    if ((m_serverEndpoints[uri].SecurityPolicy & SecurityModes.Basic256) == SecurityModes.Basic256)
                    {
                        m_serverEndpoints[uri].SecurityPolicy ^= SecurityModes.Basic256;
                    }
                }
                else if (e.Item.Tag.ToString() == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256Sha256))
                {
                    if ((m_serverEndpoints[uri].SecurityPolicy & SecurityModes.Basic256Sha256) == SecurityModes.Basic256Sha256)
                    {
                        m_serverEndpoints[uri].SecurityPolicy ^= SecurityModes.Basic256Sha256;
                    }
                }
            }
        }

        private void UserTokenPoliciesLV_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<object, ItemCheckedEventArgs>(UserTokenPoliciesLV_ItemChecked), new object[] { sender, e });
                return;
            }

            // Same scheme for user token flags: OR on check, guarded XOR on uncheck, matched on
            // the Tag's UserTokenTypes name.
            string uri = ServerUriCB.Items[ServerUriCB.SelectedIndex] as string;
            if (e.Item.Checked)
            {
                if (e.Item.Tag.ToString() == UserTokenTypes.Anonymous.ToString())
                {
                    m_serverEndpoints[uri].UserTokenType |= UserTokenTypes.Anonymous;
                }
                else if (e.Item.Tag.ToString() == UserTokenTypes.UserName.ToString())
                {
                    m_serverEndpoints[uri].UserTokenType |= UserTokenTypes.UserName;
                }
                else if (e.Item.Tag.ToString() == UserTokenTypes.Certificate.ToString())
                {
                    m_serverEndpoints[uri].UserTokenType |= UserTokenTypes.Certificate;
                }
            }
            else
            {
                if (e.Item.Tag.ToString() == UserTokenTypes.Anonymous.ToString())
                {
                    if ((m_serverEndpoints[uri].UserTokenType & UserTokenTypes.Anonymous) == UserTokenTypes.Anonymous)
                    {
                        m_serverEndpoints[uri].UserTokenType ^= UserTokenTypes.Anonymous;
                    }
                }
                else if (e.Item.Tag.ToString() == UserTokenTypes.UserName.ToString())
                {
                    if ((m_serverEndpoints[uri].UserTokenType & UserTokenTypes.UserName) == UserTokenTypes.UserName)
                    {
                        m_serverEndpoints[uri].UserTokenType ^= UserTokenTypes.UserName;
                    }
                }
                else if (e.Item.Tag.ToString() == UserTokenTypes.Certificate.ToString())
                {
                    if ((m_serverEndpoints[uri].UserTokenType & UserTokenTypes.Certificate) == UserTokenTypes.Certificate)
                    {
                        m_serverEndpoints[uri].UserTokenType ^= UserTokenTypes.Certificate;
                    }
                }
            }
        }

        private void GroupGV2_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only the Configure button column (index 3) reacts; RowIndex is negative for header
            // clicks.
            if (e.ColumnIndex != 3 || e.RowIndex < 0)
            {
                return;
            }
            // The browse dialog needs the running server's domain nodes, so nothing opens while
            // m_server is null.
            if (m_server is null)
            {
                MessageBox.Show(string.Format(_("Please start OPC UA Server.")), _("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Column 1 holds the group name; rows without one are ignored.
            string groupName = GroupGV2.Rows[e.RowIndex].Cells[1].Value as string;
            if (string.IsNullOrEmpty(groupName))
            {
                return;
            }
            var confNodes = new BrowseNodesDlg();
            // The browse dialog returns the chosen nodes together with the group name through
            // CompletedConfigure.
            confNodes.ShowDialog(this, groupName, m_server.DomainNodeStates, m_pluginConfig, CompletedConfigure);
        }

        private void CompletedConfigure(string groupName, IList<BaseInstanceState> configureNodes)
        {
            // The chosen nodes replace the group's custom browse list entirely; an empty selection
            // leaves the list empty.
            var userGroup = m_pluginConfig.OpcUaServer.UserGroups.FirstOrDefault(group => groupName == group.GroupName);
            userGroup.CustomBrowseNodes.Clear();

            foreach (var nodeState in configureNodes)
            {
                // Each chosen node, and through SetAccessibleNodeState each ancestor reached by
                // Parent, is marked accessible to the group.
                var accessNodeState = nodeState as IAccessibleNodeState;
                if (accessNodeState != null)
                {
                    accessNodeState.AddAccessibleGroup(groupName);
                }
                var fullPath = string.Empty;
                // Starting from the parent, fullPath is built root first. Example: node Temp under
                // Line1 under root Plant gives fullPath "Plant\Line1" and FullPath
                // "Plant\Line1\Temp"; a node with no usable parent gets just its display name.
                SetAccessibleNodeState(groupName, nodeState.Parent as BaseInstanceState, ref fullPath);

                var item = new OpcUaServerBrowseNode();
                item.NodeId = nodeState.NodeId.ToString();
                item.DisplayName = nodeState.DisplayName.ToString();
                if (string.IsNullOrEmpty(fullPath))
                {
                    item.FullPath = item.DisplayName;
                }
                else
                {
                    item.FullPath = fullPath + @"\" + item.DisplayName;
                }
                userGroup.CustomBrowseNodes.Add(item);
            }
        }



        private void GroupGV2_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Column 0 is the hidden selection column; edits in other columns reach
            // CellValueChanged when the grid ends their edit.
            if (GroupGV2.CurrentCellAddress.X == 0 && GroupGV2.IsCurrentCellDirty)
            {
                // This fires the cell value changed handler below
                GroupGV2.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void GroupGV2_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            // Column 2 is the All Domains checkbox. Its true and false values are the strings
            // "true" and "false", while rows built in UpdateValues hold bools; both forms parse
            // with bool.TryParse.
            if (e.ColumnIndex == 2)
            {
                var groupName = GroupGV2.Rows[e.RowIndex].Cells[1].Value as string;
                bool allBrowse = true;
                // TryParse writes false to allBrowse when parsing fails, so the initial true never
                // survives a failed parse.
                bool.TryParse(GroupGV2.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(), out allBrowse);
                // A name that matches no group changes nothing.
                var group = m_pluginConfig.OpcUaServer.UserGroups.FirstOrDefault(gp => groupName == gp.GroupName);
                if (group != null)
                {
                    group.AllBrowse = allBrowse;
                }
            }
        }
        private void SetAccessibleNodeState(string groupName, BaseInstanceState nodeState, ref string fullPath)
        {
            // Recursion ends at a null node, which is also what the caller passes when a parent is
            // not a BaseInstanceState. Each level marks its node and recurses to the parent first,
            // then appends its own name after a backslash, so names come out root first. A null
            // display name adds nothing.
            if (nodeState is null) return;

            var accessNodeState = nodeState as IAccessibleNodeState;
            if (accessNodeState != null)
            {
                accessNodeState.AddAccessibleGroup(groupName);
            }
            SetAccessibleNodeState(groupName, nodeState.Parent as BaseInstanceState, ref fullPath);
            if (!string.IsNullOrEmpty(fullPath))
            {
                fullPath += @"\";
            }
            fullPath += nodeState.DisplayName?.ToString();
        }

        private void AutoAcceptUntrustedCertificateCB_CheckedChanged(object sender, EventArgs e)
        {
            // Declining the prompt sets Checked back to false, which re-enters this handler with
            // the box unchecked. That inner call stores false and re-enables the expiry box, and
            // the outer call then stores false again.
            if (this.AutoAcceptUntrustedCertificateCB.Checked)
            {
                if (System.Windows.Forms.MessageBox.Show(_("Selecting this option will disable client certificate verification for this connection, exposing the connection to man-in-the-middle attacks.  Are you sure you want to do this?"), _("Warning"), System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No)
                {
                    this.AutoAcceptUntrustedCertificateCB.Checked = false;
                }
            }

            // Written to the configuration at once, not in OkBT_Click.
            m_pluginConfig.OpcUaServer.AutoAcceptUntrustedCertificate = this.AutoAcceptUntrustedCertificateCB.Checked;
            EnableSuppressCertificateExpiredCB(!this.AutoAcceptUntrustedCertificateCB.Checked);
        }
        private void EnableSuppressCertificateExpiredCB(bool enable)
        {
            SuppressCertificateExpiredCB.Enabled = enable;
        }
        #endregion
        #region Widows Events
        private void SupportedSecurityConfigrationDlg_Load(object sender, EventArgs e)
        {
            // Each saved dimension is applied only when it is at least the form's minimum of 599
            // by 433. For example, a saved height of 300 keeps the designer height, while a saved
            // width of 700 is used. The saved location is always applied.
            Rectangle bound = RegistryAccesser.LoadPositionSize(windowRegistryName);
            if (this.MinimumSize.Height <= bound.Height)
                this.Size = new Size(this.Size.Width, bound.Height);
            if (this.MinimumSize.Width <= bound.Width)
                this.Size = new Size(bound.Width, this.Size.Height);
            this.Location = new Point(bound.X, bound.Y);

            var widths = RegistryAccesser.LoadWidths(widthsRegistryName);
            // Widths are applied only when exactly eight were stored, in the order FormClosing
            // writes them.
            if (widths != null && widths.Count == 8)
            {
                SecurityNameCH.Width = widths[0];
                UserTokenNameCH.Width = widths[1];
                GGroupGVC.Width = widths[2];
                HttpAccessRule_UrlCH.Width = widths[3];
                Binds_IpAddressCH.Width = widths[4];
                Binds_PortCH.Width = widths[5];
                Binds_SubjectNameCH.Width = widths[6];
                Binds_ThumbprintCH.Width = widths[7];
            }
        }

        private void SupportedSecurityConfigrationDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Bounds are passed as X, Y, Height, Width; any failure while saving is swallowed so
            // closing is not blocked.
            try
            {
                // Save the position and size of the window
                RegistryAccesser.SavePositionSize(windowRegistryName, this.Bounds.X, this.Bounds.Y, this.Bounds.Height, this.Bounds.Width);
                // This order must match the indexes read back in Load.
                List<int> widthList = new List<int>();
                widthList.Add(SecurityNameCH.Width);
                widthList.Add(UserTokenNameCH.Width);
                widthList.Add(GGroupGVC.Width);
                widthList.Add(HttpAccessRule_UrlCH.Width);
                widthList.Add(Binds_IpAddressCH.Width);
                widthList.Add(Binds_PortCH.Width);
                widthList.Add(Binds_SubjectNameCH.Width);
                widthList.Add(Binds_ThumbprintCH.Width);
                RegistryAccesser.SaveWidths(widthsRegistryName, widthList);
            }
            catch { /*nop*/ }

        }
        #endregion
        #region HTTP Access Controller
        private void HttpAccessRuleLV_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Delete is usable only with at least one selected row; the Delete key handler checks
            // the same Enabled state.
            bool enable = (HttpAccessRuleLV.SelectedItems.Count > 0);
            HttpAccessRuleDeleteBT.Enabled = enable;
        }

        private void HttpAccessRuleDeleteBT_Click(object sender, EventArgs e)
        {
            try
            {
                // The button is disabled while the deletion runs, and finally re-enables it
                // whether or not anything was deleted.
                HttpAccessRuleDeleteBT.Enabled = false;
                HttpAccessRuleLV.BeginUpdate();

                var deleteLvItems = new Dictionary<string, ListViewItem>();
                var commandList = new CommandList();

                // Each selected row's Tag is the ACL pair stored by UpdateValues. One delete
                // command with the "uri" argument and the pair's key is queued per row, while
                // deleteLvItems keeps one row per key.
                foreach (ListViewItem item in HttpAccessRuleLV.SelectedItems)
                {
                    var httpNamespaceAccessRule = (KeyValuePair<string, SecurityDescriptor>)item.Tag;

                    CommandSpec command
                        = new CommandSpec(
                            type: CommandType.SetSslBinding,
                            action: CommandAction.Delete,
                            args: new string[] { "uri", httpNamespaceAccessRule.Key });
                    commandList.Commands.Add(command);
                    if (!deleteLvItems.ContainsKey(httpNamespaceAccessRule.Key))
                    {
                        deleteLvItems.Add(httpNamespaceAccessRule.Key, item);
                    }
                }

                // With nothing selected the command list is empty and no process is started.
                if (commandList.Commands.Count > 0)
                {
                    // The commands are written to a temp file, and its quoted path is passed to
                    // the external executor, which runs with administrator rights.
                    string configPath = Path.GetTempFileName();
                    CommandList.WriteConfigFile<CommandList>(commandList, configPath);
                    var externResult = OpcUaServerThread.ExecuteExternal(
                        programName: ConfigurationExecutor.ProcessName,
                        arguments: "--commands \"" + configPath + "\"",
                        isAdmin: true
                        );
                    // Rows are removed and logged only when the process exits with 0; any other
                    // result leaves the list unchanged without a message, and exceptions are only
                    // traced.
                    if (externResult == 0)
                    {
                        foreach (ListViewItem item in deleteLvItems.Values)
                        {
                            HttpAccessRuleLV.Items.Remove(item);
                            Utils.Trace(Utils.TraceMasks.Operation,
                                _("Deleted the URL from the HTTP Access Rules. URL='{0}'"),
                                item.Text);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Utils.Trace(Utils.TraceMasks.Error,
                    _("UA Server: Http Access Rule delete error. {0}"),
                    ex.Message);
            }
            finally
            {
                HttpAccessRuleLV.EndUpdate();
                HttpAccessRuleDeleteBT.Enabled = true;
            }
        }

        #endregion
        #region SSL Access Controller
        private void SslBindLV_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Delete is usable only with at least one selected binding.
            bool enable = (SslBindLV.SelectedItems.Count > 0);
            SslBindDeleteBT.Enabled = enable;
        }

        private void SslBindDeleteBT_Click(object sender, EventArgs e)
        {
            try
            {
                SslBindDeleteBT.Enabled = false;
                SslBindLV.BeginUpdate();
                var deleteLvItems = new Dictionary<string, ListViewItem>();
                var commandList = new CommandList();
                foreach (ListViewItem lvItem in SslBindLV.SelectedItems)
                {
                    var sslCert = (SslCertificateBinding)lvItem.Tag;
                    var ipPort = $"{sslCert.IPAddress.ToString()}:{sslCert.Port}";
                    CommandSpec command
                        = new CommandSpec(
                            type: CommandType.Certificate,
                            action: CommandAction.Delete,
                            args: new string[] { "ipport", ipPort, "thumbprint", sslCert.Thumbprint });
                    commandList.Commands.Add(command);
                    if (!deleteLvItems.ContainsKey(ipPort))
                    {
                        deleteLvItems.Add(ipPort, lvItem);
                    }
                }

                if (commandList.Commands.Count > 0)
                {
                    string configPath = Path.GetTempFileName();
                    CommandList.WriteConfigFile<CommandList>(commandList, configPath);
                    var externResult = OpcUaServerThread.ExecuteExternal(
                        programName: ConfigurationExecutor.ProcessName,
                        arguments: "--commands \"" + configPath + "\"",
                        isAdmin: true
                        );
                    // On exit code 0 the recorded rows are removed, and each trace reads port,
                    // subject and thumbprint from sub-items 1 to 3.
                    if (externResult == 0)
                    {
                        foreach (var lvItem in deleteLvItems.Values)
                        {
                            SslBindLV.Items.Remove(lvItem);
                            Utils.Trace(Utils.TraceMasks.Operation,
                                _("Deleted the SSL binding information from the SSL/TLS bindings. Port='{0}' Subject='{1}' Thumbprint='{2}'"),
                                lvItem.SubItems[1].Text, lvItem.SubItems[2].Text, lvItem.SubItems[3].Text);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.Trace(Utils.TraceMasks.Error,
                    _("UA Server: SSL/TLS binding delete error. {0}"), ex.Message);
            }
            finally
            {
                SslBindLV.EndUpdate();
                SslBindDeleteBT.Enabled = true;
            }
        }
        #endregion
        #region Advanced
        private void MaxSessionCountCB_CheckedChanged(object sender, EventArgs e)
        {
            // Enables the numeric box together with the checkbox and writes the flag into the
            // configuration immediately. UpdateValues calls it with null arguments, which are
            // never read.
            MaxSessionCountND.Enabled = MaxSessionCountCB.Checked;
            m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSessionCountEnabled = MaxSessionCountCB.Checked;
        }

        private void MaxSubscriptionCountCB_CheckedChanged(object sender, EventArgs e)
        {
            // Same pairing for the subscription limit, also written to the configuration at once.
            MaxSubscriptionCountND.Enabled = MaxSubscriptionCountCB.Checked;
            m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSubscriptionCountEnabled = MaxSubscriptionCountCB.Checked;
        }
        #endregion
        #region Shortcut Keys
        private void HttpAccessRuleLV_KeyDown(object sender, KeyEventArgs e)
        {
            if(InvokeRequired)
            {
                BeginInvoke(new Action<object, KeyEventArgs>(HttpAccessRuleLV_KeyDown), sender, e);
                return;
            }
            // Delete acts only when the button is enabled, that is, when something is selected,
            // and calls the click handler directly with null arguments.
            if (e.KeyCode == Keys.Delete) // delete
            {
                if (HttpAccessRuleDeleteBT.Enabled)
                {
                    HttpAccessRuleDeleteBT_Click(null, null);
                }
                return;
            }
            // Ctrl+A selects every row inside one update batch.
            if (e.KeyCode == Keys.A && e.Control)
            {
                try
                {
                    HttpAccessRuleLV.BeginUpdate();
                    foreach (ListViewItem item in HttpAccessRuleLV.Items)
                    {
                        item.Selected = true;
                    }
                }
                finally
                {
                    HttpAccessRuleLV.EndUpdate();
                }
                return;
            }
        }
        private void SslBindLV_KeyDown(object sender, KeyEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, KeyEventArgs>(SslBindLV_KeyDown), sender, e);
                return;
            }
            // Same shortcuts for the binding list: Delete goes through the enabled button's
            // handler, and Ctrl+A selects all rows.
            if (e.KeyCode == Keys.Delete) // delete
            {
                if (SslBindDeleteBT.Enabled)
                {
                    SslBindDeleteBT_Click(null, null);
                }
                return;
            }
            if (e.KeyCode == Keys.A && e.Control)
            {
                try
                {
                    SslBindLV.BeginUpdate();
                    foreach (ListViewItem item in SslBindLV.Items)
                    {
                        item.Selected = true;
                    }
                }
                finally
                {
                    SslBindLV.EndUpdate();
                }
                return;
            }
        }
        #endregion
        #region Column Click
        private void SslBindLV_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, ColumnClickEventArgs>(SslBindLV_ColumnClick), sender, e);
                return;
            }
            try
            {
                // A comparer still at SortOrder.None is given Descending before the first sort;
                // this handler does not change Order after that. SetSortIcon shows the arrow on
                // the clicked column, and any exception is ignored.
                if (m_sslBindLVItemSorter.Order == SortOrder.None)
                {
                    m_sslBindLVItemSorter.Order = SortOrder.Descending;
                }

                m_sslBindLVItemSorter.Column = e.Column;
                SslBindLV.Sort();
                SslBindLV.SetSortIcon(e.Column, m_sslBindLVItemSorter.Order);
            }
            catch { /*nop*/  }
        }

        private void HttpAccessRuleLV_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, ColumnClickEventArgs>(HttpAccessRuleLV_ColumnClick), sender, e);
                return;
            }
            try
            {
                // Same sorting steps for the single-column ACL list.
                if (m_httpAccessRuleLVItemSorter.Order == SortOrder.None)
                {
                    m_httpAccessRuleLVItemSorter.Order = SortOrder.Descending;
                }

                m_httpAccessRuleLVItemSorter.Column = e.Column;
                HttpAccessRuleLV.Sort();
                HttpAccessRuleLV.SetSortIcon(e.Column, m_httpAccessRuleLVItemSorter.Order);
            }
            catch { /*nop*/  }
        }
        private void UserTokenPoliciesLV_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, ColumnClickEventArgs>(UserTokenPoliciesLV_ColumnClick), sender, e);
                return;
            }
            try
            {
                // Column 0 is the checkbox column and is not sortable in the two policy lists.
                if (e.Column == 0) return;
                if (m_userTokenPoliciesLVItemSorter.Order == SortOrder.None)
                {
                    m_userTokenPoliciesLVItemSorter.Order = SortOrder.Descending;
                }

                m_userTokenPoliciesLVItemSorter.Column = e.Column;
                UserTokenPoliciesLV.Sort();
                UserTokenPoliciesLV.SetSortIcon(e.Column, m_userTokenPoliciesLVItemSorter.Order);
            }
            catch { /*nop*/  }
        }
        private void SecurityPoliciesLV_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, ColumnClickEventArgs>(SecurityPoliciesLV_ColumnClick), sender, e);
                return;
            }
            try
            {
                // Same rule and sorting steps as the user token list.
                if (e.Column == 0) return;
                if (m_securityPoliciesLVItemSorter.Order == SortOrder.None)
                {
                    m_securityPoliciesLVItemSorter.Order = SortOrder.Descending;
                }

                m_securityPoliciesLVItemSorter.Column = e.Column;
                SecurityPoliciesLV.Sort();
                SecurityPoliciesLV.SetSortIcon(e.Column, m_securityPoliciesLVItemSorter.Order);
            }
            catch { /*nop*/  }
        }

        #endregion

        #region Windows Form Designer generated code
        private IContainer components;
        private ListView SecurityPoliciesLV;
        private GroupBox SecurityPoliciesGB;
        private GroupBox UserTokenPoliciesGB;
        private ListView UserTokenPoliciesLV;
        private ColumnHeader SecurityOnCH;
        private ColumnHeader SecurityNameCH;
        private ColumnHeader UserTokenOnCH;
        private ColumnHeader UserTokenNameCH;
        private Button OkBT;
        private Button CancelBT;
        private ComboBox ServerUriCB;
        private Label label1;
        private TabControl UaServerPropertiesTC;
        private TabPage GeneralTP;
        private TabPage UserGroupTP;
        private DataGridView GroupGV2;
        private CheckBox AutoAcceptUntrustedCertificateCB;
        private TabPage HttpAccessRuleTP;
        private Button HttpAccessRuleDeleteBT;
        private ListView HttpAccessRuleLV;
        private TabPage SslBindingsTP;
        private ColumnHeader HttpAccessRule_UrlCH;
        private ListView SslBindLV;
        private ColumnHeader Binds_IpAddressCH;
        private ColumnHeader Binds_PortCH;
        private ColumnHeader Binds_SubjectNameCH;
        private ColumnHeader Binds_ThumbprintCH;
        private Button SslBindDeleteBT;
        /// <summary>
        /// Grid columns by index: 0 hidden selection, 1 group name, 2 All Domains checkbox, 3
        /// Configure button. The grid handlers address cells by these numbers, so reordering
        /// columns needs matching changes there.
        /// </summary>
        private DataGridViewTextBoxColumn USelectGVC2;
        private DataGridViewTextBoxColumn GGroupGVC;
        private DataGridViewCheckBoxColumn GAllAccessible;
        private DataGridViewButtonColumn GConfigureNodes;
        private GroupBox CertificateReceivingSettingGB;
        private GroupBox EndpointSettingsGB;
        private TabPage AdvancedTP;
        private GroupBox OperationLimitsGB;
        /// <summary>
        /// Both count boxes allow 0 to 2147483646 in steps of 10, start at 1 and stay disabled
        /// until their checkbox is ticked.
        /// </summary>
        private NumericUpDown MaxSubscriptionCountND;
        private NumericUpDown MaxSessionCountND;
        private GroupBox ServerDiagnosticsGB;
        private CheckBox ServerDiagnosticsEnabledCB;
        private CheckBox MaxSubscriptionCountCB;
        private CheckBox MaxSessionCountCB;
        private GroupBox DiscoveryServerGB;
        private Label DiscoveryServerUrlLB;
        private WaterMarkTextBox DiscoveryServerUrlTB;
        private CheckBox SuppressCertificateExpiredCB;
        private GroupBox groupBox1;
        private CheckBox NotValidateTimeCB;
        private CheckBox CreateNodeCB;
        private CheckBox RegisterToLdsBT;
        private TabPage AlarmSettingsTP;
        private ComboBox CBAlarmDomain;
        private Label label2;
        private CheckBox CBEnableAlarmServer;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Frees the component container only when disposing; base.Dispose handles the
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out six tabs and wires every handler the code above relies on. UserTokenPoliciesLV
        /// starts with three checked rows that UpdateUserToken replaces, both Delete buttons start
        /// disabled, and the MinimumSize set here is what Load checks saved sizes against.
        /// </summary>
        private void InitializeComponent()
        {
            ListViewItem listViewItem1 = new ListViewItem(new string[] { "", "Anonymous" }, -1);
            ListViewItem listViewItem2 = new ListViewItem(new string[] { "", "UserName and password" }, -1);
            ListViewItem listViewItem3 = new ListViewItem(new string[] { "", "Certificate" }, -1);
            this.OkBT = new Button();
            this.UaServerPropertiesTC = new TabControl();
            this.GeneralTP = new TabPage();
            this.EndpointSettingsGB = new GroupBox();
            this.label1 = new Label();
            this.ServerUriCB = new ComboBox();
            this.SecurityPoliciesGB = new GroupBox();
            this.SecurityPoliciesLV = new ListView();
            this.SecurityOnCH = new ColumnHeader();
            this.SecurityNameCH = new ColumnHeader();
            this.UserTokenPoliciesGB = new GroupBox();
            this.UserTokenPoliciesLV = new ListView();
            this.UserTokenOnCH = new ColumnHeader();
            this.UserTokenNameCH = new ColumnHeader();
            this.CertificateReceivingSettingGB = new GroupBox();
            this.SuppressCertificateExpiredCB = new CheckBox();
            this.AutoAcceptUntrustedCertificateCB = new CheckBox();
            this.UserGroupTP = new TabPage();
            this.GroupGV2 = new DataGridView();
            this.USelectGVC2 = new DataGridViewTextBoxColumn();
            this.GGroupGVC = new DataGridViewTextBoxColumn();
            this.GAllAccessible = new DataGridViewCheckBoxColumn();
            this.GConfigureNodes = new DataGridViewButtonColumn();
            this.AlarmSettingsTP = new TabPage();
            this.CBAlarmDomain = new ComboBox();
            this.label2 = new Label();
            this.CBEnableAlarmServer = new CheckBox();
            this.AdvancedTP = new TabPage();
            this.groupBox1 = new GroupBox();
            this.CreateNodeCB = new CheckBox();
            this.NotValidateTimeCB = new CheckBox();
            this.OperationLimitsGB = new GroupBox();
            this.MaxSubscriptionCountCB = new CheckBox();
            this.MaxSessionCountCB = new CheckBox();
            this.MaxSubscriptionCountND = new NumericUpDown();
            this.MaxSessionCountND = new NumericUpDown();
            this.DiscoveryServerGB = new GroupBox();
            this.RegisterToLdsBT = new CheckBox();
            this.DiscoveryServerUrlTB = new WaterMarkTextBox();
            this.DiscoveryServerUrlLB = new Label();
            this.ServerDiagnosticsGB = new GroupBox();
            this.ServerDiagnosticsEnabledCB = new CheckBox();
            this.HttpAccessRuleTP = new TabPage();
            this.HttpAccessRuleDeleteBT = new Button();
            this.HttpAccessRuleLV = new ListView();
            this.HttpAccessRule_UrlCH = new ColumnHeader();
            this.SslBindingsTP = new TabPage();
            this.SslBindLV = new ListView();
            this.Binds_IpAddressCH = new ColumnHeader();
            this.Binds_PortCH = new ColumnHeader();
            this.Binds_SubjectNameCH = new ColumnHeader();
            this.Binds_ThumbprintCH = new ColumnHeader();
            this.SslBindDeleteBT = new Button();
            this.CancelBT = new Button();
            this.UaServerPropertiesTC.SuspendLayout();
            this.GeneralTP.SuspendLayout();
            this.EndpointSettingsGB.SuspendLayout();
            this.SecurityPoliciesGB.SuspendLayout();
            this.UserTokenPoliciesGB.SuspendLayout();
            this.CertificateReceivingSettingGB.SuspendLayout();
            this.UserGroupTP.SuspendLayout();
            ((ISupportInitialize)(this.GroupGV2)).BeginInit();
            this.AlarmSettingsTP.SuspendLayout();
            this.AdvancedTP.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.OperationLimitsGB.SuspendLayout();
            ((ISupportInitialize)(this.MaxSubscriptionCountND)).BeginInit();
            ((ISupportInitialize)(this.MaxSessionCountND)).BeginInit();
            this.DiscoveryServerGB.SuspendLayout();
            this.ServerDiagnosticsGB.SuspendLayout();
            this.HttpAccessRuleTP.SuspendLayout();
            this.SslBindingsTP.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkBT
            // 
            this.OkBT.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OkBT.Location = new Point(342, 373);
            this.OkBT.Name = "OkBT";
            this.OkBT.Size = new Size(106, 25);
            this.OkBT.TabIndex = 1;
            this.OkBT.Text = "OK";
            this.OkBT.UseVisualStyleBackColor = true;
            this.OkBT.Click += new EventHandler(this.OkBT_Click);
            // 
            // UaServerPropertiesTC
            // 
            this.UaServerPropertiesTC.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.UaServerPropertiesTC.Controls.Add(this.GeneralTP);
            this.UaServerPropertiesTC.Controls.Add(this.UserGroupTP);
            this.UaServerPropertiesTC.Controls.Add(this.AlarmSettingsTP);
            this.UaServerPropertiesTC.Controls.Add(this.AdvancedTP);
            this.UaServerPropertiesTC.Controls.Add(this.HttpAccessRuleTP);
            this.UaServerPropertiesTC.Controls.Add(this.SslBindingsTP);
            this.UaServerPropertiesTC.Location = new Point(3, 3);
            this.UaServerPropertiesTC.Name = "UaServerPropertiesTC";
            this.UaServerPropertiesTC.SelectedIndex = 0;
            this.UaServerPropertiesTC.Size = new Size(577, 363);
            this.UaServerPropertiesTC.TabIndex = 0;
            // 
            // GeneralTP
            // 
            this.GeneralTP.BackColor = SystemColors.Control;
            this.GeneralTP.Controls.Add(this.EndpointSettingsGB);
            this.GeneralTP.Controls.Add(this.CertificateReceivingSettingGB);
            this.GeneralTP.Location = new Point(4, 22);
            this.GeneralTP.Name = "GeneralTP";
            this.GeneralTP.Padding = new Padding(3);
            this.GeneralTP.Size = new Size(569, 337);
            this.GeneralTP.TabIndex = 0;
            this.GeneralTP.Text = "General";
            // 
            // EndpointSettingsGB
            // 
            this.EndpointSettingsGB.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.EndpointSettingsGB.Controls.Add(this.label1);
            this.EndpointSettingsGB.Controls.Add(this.ServerUriCB);
            this.EndpointSettingsGB.Controls.Add(this.SecurityPoliciesGB);
            this.EndpointSettingsGB.Controls.Add(this.UserTokenPoliciesGB);
            this.EndpointSettingsGB.Location = new Point(7, 18);
            this.EndpointSettingsGB.Name = "EndpointSettingsGB";
            this.EndpointSettingsGB.Size = new Size(556, 218);
            this.EndpointSettingsGB.TabIndex = 0;
            this.EndpointSettingsGB.TabStop = false;
            this.EndpointSettingsGB.Text = "Server Endpoint";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(15, 33);
            this.label1.Name = "label1";
            this.label1.Size = new Size(66, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Server URL:";
            // 
            // ServerUriCB
            // 
            this.ServerUriCB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ServerUriCB.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ServerUriCB.FormattingEnabled = true;
            this.ServerUriCB.Location = new Point(87, 29);
            this.ServerUriCB.Name = "ServerUriCB";
            this.ServerUriCB.Size = new Size(457, 21);
            this.ServerUriCB.TabIndex = 1;
            this.ServerUriCB.SelectedIndexChanged += new EventHandler(this.ServerUriCB_SelectedIndexChanged);
            // 
            // SecurityPoliciesGB
            // 
            this.SecurityPoliciesGB.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.SecurityPoliciesGB.Controls.Add(this.SecurityPoliciesLV);
            this.SecurityPoliciesGB.Location = new Point(8, 66);
            this.SecurityPoliciesGB.Name = "SecurityPoliciesGB";
            this.SecurityPoliciesGB.Size = new Size(249, 141);
            this.SecurityPoliciesGB.TabIndex = 2;
            this.SecurityPoliciesGB.TabStop = false;
            this.SecurityPoliciesGB.Text = "Security Policies";
            // 
            // SecurityPoliciesLV
            // 
            this.SecurityPoliciesLV.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.SecurityPoliciesLV.CheckBoxes = true;
            this.SecurityPoliciesLV.Columns.AddRange(new ColumnHeader[] { this.SecurityOnCH, this.SecurityNameCH });
            this.SecurityPoliciesLV.FullRowSelect = true;
            this.SecurityPoliciesLV.HideSelection = false;
            this.SecurityPoliciesLV.Location = new Point(12, 20);
            this.SecurityPoliciesLV.Name = "SecurityPoliciesLV";
            this.SecurityPoliciesLV.Size = new Size(223, 108);
            this.SecurityPoliciesLV.TabIndex = 0;
            this.SecurityPoliciesLV.UseCompatibleStateImageBehavior = false;
            this.SecurityPoliciesLV.View = View.Details;
            this.SecurityPoliciesLV.ItemChecked += new ItemCheckedEventHandler(this.SecurityPoliciesLV_ItemChecked);
            // 
            // SecurityOnCH
            // 
            this.SecurityOnCH.Text = "On";
            this.SecurityOnCH.Width = 34;
            // 
            // SecurityNameCH
            // 
            this.SecurityNameCH.Text = "Name";
            this.SecurityNameCH.Width = 101;
            // 
            // UserTokenPoliciesGB
            // 
            this.UserTokenPoliciesGB.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.UserTokenPoliciesGB.Controls.Add(this.UserTokenPoliciesLV);
            this.UserTokenPoliciesGB.Location = new Point(263, 66);
            this.UserTokenPoliciesGB.Name = "UserTokenPoliciesGB";
            this.UserTokenPoliciesGB.Size = new Size(284, 141);
            this.UserTokenPoliciesGB.TabIndex = 3;
            this.UserTokenPoliciesGB.TabStop = false;
            this.UserTokenPoliciesGB.Text = "User Token Policies";
            // 
            // UserTokenPoliciesLV
            // 
            this.UserTokenPoliciesLV.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.UserTokenPoliciesLV.CheckBoxes = true;
            this.UserTokenPoliciesLV.Columns.AddRange(new ColumnHeader[] { this.UserTokenOnCH, this.UserTokenNameCH });
            this.UserTokenPoliciesLV.FullRowSelect = true;
            this.UserTokenPoliciesLV.HideSelection = false;
            listViewItem1.Checked = true;
            listViewItem1.StateImageIndex = 1;
            listViewItem2.Checked = true;
            listViewItem2.StateImageIndex = 1;
            listViewItem3.Checked = true;
            listViewItem3.StateImageIndex = 1;
            this.UserTokenPoliciesLV.Items.AddRange(new ListViewItem[] { listViewItem1, listViewItem2, listViewItem3 });
            this.UserTokenPoliciesLV.Location = new Point(14, 20);
            this.UserTokenPoliciesLV.Name = "UserTokenPoliciesLV";
            this.UserTokenPoliciesLV.Size = new Size(258, 108);
            this.UserTokenPoliciesLV.TabIndex = 0;
            this.UserTokenPoliciesLV.UseCompatibleStateImageBehavior = false;
            this.UserTokenPoliciesLV.View = View.Details;
            this.UserTokenPoliciesLV.ItemChecked += new ItemCheckedEventHandler(this.UserTokenPoliciesLV_ItemChecked);
            // 
            // UserTokenOnCH
            // 
            this.UserTokenOnCH.Text = "On";
            this.UserTokenOnCH.Width = 34;
            // 
            // UserTokenNameCH
            // 
            this.UserTokenNameCH.Text = "Name";
            this.UserTokenNameCH.Width = 149;
            // 
            // CertificateReceivingSettingGB
            // 
            this.CertificateReceivingSettingGB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.CertificateReceivingSettingGB.Controls.Add(this.SuppressCertificateExpiredCB);
            this.CertificateReceivingSettingGB.Controls.Add(this.AutoAcceptUntrustedCertificateCB);
            this.CertificateReceivingSettingGB.Location = new Point(6, 243);
            this.CertificateReceivingSettingGB.Name = "CertificateReceivingSettingGB";
            this.CertificateReceivingSettingGB.Size = new Size(557, 76);
            this.CertificateReceivingSettingGB.TabIndex = 1;
            this.CertificateReceivingSettingGB.TabStop = false;
            this.CertificateReceivingSettingGB.Text = "Client Certificate Receiving";
            // 
            // SuppressCertificateExpiredCB
            // 
            this.SuppressCertificateExpiredCB.AutoSize = true;
            this.SuppressCertificateExpiredCB.Location = new Point(17, 47);
            this.SuppressCertificateExpiredCB.Name = "SuppressCertificateExpiredCB";
            this.SuppressCertificateExpiredCB.Size = new Size(281, 17);
            this.SuppressCertificateExpiredCB.TabIndex = 1;
            this.SuppressCertificateExpiredCB.Text = "Continue to accept client certificates when they expire";
            this.SuppressCertificateExpiredCB.UseVisualStyleBackColor = true;
            // 
            // AutoAcceptUntrustedCertificateCB
            // 
            this.AutoAcceptUntrustedCertificateCB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.AutoAcceptUntrustedCertificateCB.AutoSize = true;
            this.AutoAcceptUntrustedCertificateCB.Location = new Point(17, 23);
            this.AutoAcceptUntrustedCertificateCB.Name = "AutoAcceptUntrustedCertificateCB";
            this.AutoAcceptUntrustedCertificateCB.Size = new Size(225, 17);
            this.AutoAcceptUntrustedCertificateCB.TabIndex = 0;
            this.AutoAcceptUntrustedCertificateCB.Text = "Automatically accept untrusted certificates";
            this.AutoAcceptUntrustedCertificateCB.UseVisualStyleBackColor = true;
            this.AutoAcceptUntrustedCertificateCB.CheckedChanged += new EventHandler(this.AutoAcceptUntrustedCertificateCB_CheckedChanged);
            // 
            // UserGroupTP
            // 
            this.UserGroupTP.Controls.Add(this.GroupGV2);
            this.UserGroupTP.Location = new Point(4, 22);
            this.UserGroupTP.Name = "UserGroupTP";
            this.UserGroupTP.Size = new Size(569, 337);
            this.UserGroupTP.TabIndex = 2;
            this.UserGroupTP.Text = "Configure Data Domains";
            this.UserGroupTP.UseVisualStyleBackColor = true;
            // 
            // GroupGV2
            // 
            this.GroupGV2.AllowUserToAddRows = false;
            this.GroupGV2.AllowUserToDeleteRows = false;
            this.GroupGV2.BackgroundColor = SystemColors.Control;
            this.GroupGV2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GroupGV2.Columns.AddRange(new DataGridViewColumn[] { this.USelectGVC2, this.GGroupGVC, this.GAllAccessible, this.GConfigureNodes });
            this.GroupGV2.Dock = DockStyle.Fill;
            this.GroupGV2.Location = new Point(0, 0);
            this.GroupGV2.Name = "GroupGV2";
            this.GroupGV2.RowHeadersWidth = 30;
            this.GroupGV2.RowTemplate.Height = 21;
            this.GroupGV2.Size = new Size(569, 337);
            this.GroupGV2.TabIndex = 4;
            this.GroupGV2.CellContentClick += new DataGridViewCellEventHandler(this.GroupGV2_CellContentClick);
            this.GroupGV2.CellValueChanged += new DataGridViewCellEventHandler(this.GroupGV2_CellValueChanged);
            this.GroupGV2.CurrentCellDirtyStateChanged += new EventHandler(this.GroupGV2_CurrentCellDirtyStateChanged);
            // 
            // USelectGVC2
            // 
            this.USelectGVC2.HeaderText = "Selected";
            this.USelectGVC2.Name = "USelectGVC2";
            this.USelectGVC2.ReadOnly = true;
            this.USelectGVC2.Visible = false;
            // 
            // GGroupGVC
            // 
            this.GGroupGVC.HeaderText = "Group";
            this.GGroupGVC.Name = "GGroupGVC";
            this.GGroupGVC.ReadOnly = true;
            this.GGroupGVC.Width = 120;
            // 
            // GAllAccessible
            // 
            this.GAllAccessible.FalseValue = "false";
            this.GAllAccessible.HeaderText = "All Domains";
            this.GAllAccessible.Name = "GAllAccessible";
            this.GAllAccessible.Resizable = DataGridViewTriState.False;
            this.GAllAccessible.SortMode = DataGridViewColumnSortMode.Automatic;
            this.GAllAccessible.TrueValue = "true";
            this.GAllAccessible.Width = 80;
            // 
            // GConfigureNodes
            // 
            this.GConfigureNodes.HeaderText = "Configure Domains";
            this.GConfigureNodes.Name = "GConfigureNodes";
            this.GConfigureNodes.ReadOnly = true;
            this.GConfigureNodes.Resizable = DataGridViewTriState.False;
            this.GConfigureNodes.Text = "Configure";
            this.GConfigureNodes.UseColumnTextForButtonValue = true;
            // 
            // AlarmSettingsTP
            // 
            this.AlarmSettingsTP.BackColor = SystemColors.Control;
            this.AlarmSettingsTP.Controls.Add(this.CBAlarmDomain);
            this.AlarmSettingsTP.Controls.Add(this.label2);
            this.AlarmSettingsTP.Controls.Add(this.CBEnableAlarmServer);
            this.AlarmSettingsTP.Location = new Point(4, 22);
            this.AlarmSettingsTP.Name = "AlarmSettingsTP";
            this.AlarmSettingsTP.Size = new Size(569, 337);
            this.AlarmSettingsTP.TabIndex = 6;
            this.AlarmSettingsTP.Text = "Alarms and Conditions";
            // 
            // CBAlarmDomain
            // 
            this.CBAlarmDomain.FormattingEnabled = true;
            this.CBAlarmDomain.Location = new Point(269, 36);
            this.CBAlarmDomain.Name = "CBAlarmDomain";
            this.CBAlarmDomain.Size = new Size(172, 21);
            this.CBAlarmDomain.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 39);
            this.label2.Name = "label2";
            this.label2.Size = new Size(184, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Use alarm data from this data domain:";
            // 
            // CBEnableAlarmServer
            // 
            this.CBEnableAlarmServer.AutoSize = true;
            this.CBEnableAlarmServer.Location = new Point(5, 15);
            this.CBEnableAlarmServer.Name = "CBEnableAlarmServer";
            this.CBEnableAlarmServer.Size = new Size(241, 17);
            this.CBEnableAlarmServer.TabIndex = 0;
            this.CBEnableAlarmServer.Text = "Enable OPC UA Alarms and Conditions server";
            this.CBEnableAlarmServer.UseVisualStyleBackColor = true;
            // 
            // AdvancedTP
            // 
            this.AdvancedTP.BackColor = SystemColors.Control;
            this.AdvancedTP.Controls.Add(this.groupBox1);
            this.AdvancedTP.Controls.Add(this.OperationLimitsGB);
            this.AdvancedTP.Controls.Add(this.DiscoveryServerGB);
            this.AdvancedTP.Controls.Add(this.ServerDiagnosticsGB);
            this.AdvancedTP.Location = new Point(4, 22);
            this.AdvancedTP.Name = "AdvancedTP";
            this.AdvancedTP.Padding = new Padding(3);
            this.AdvancedTP.Size = new Size(569, 337);
            this.AdvancedTP.TabIndex = 5;
            this.AdvancedTP.Text = "Advanced";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.CreateNodeCB);
            this.groupBox1.Controls.Add(this.NotValidateTimeCB);
            this.groupBox1.Location = new Point(8, 164);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(556, 74);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Options";
            // 
            // CreateNodeCB
            // 
            this.CreateNodeCB.AutoSize = true;
            this.CreateNodeCB.Checked = true;
            this.CreateNodeCB.CheckState = CheckState.Checked;
            this.CreateNodeCB.Location = new Point(16, 47);
            this.CreateNodeCB.Name = "CreateNodeCB";
            this.CreateNodeCB.Size = new Size(305, 17);
            this.CreateNodeCB.TabIndex = 1;
            this.CreateNodeCB.Text = "Automatically create unknown items requested by the client";
            this.CreateNodeCB.UseVisualStyleBackColor = true;
            // 
            // NotValidateTimeCB
            // 
            this.NotValidateTimeCB.AutoSize = true;
            this.NotValidateTimeCB.Location = new Point(16, 23);
            this.NotValidateTimeCB.Name = "NotValidateTimeCB";
            this.NotValidateTimeCB.Size = new Size(339, 17);
            this.NotValidateTimeCB.TabIndex = 1;
            this.NotValidateTimeCB.Text = "Allow connections when the client and server clocks do not match";
            this.NotValidateTimeCB.UseVisualStyleBackColor = true;
            // 
            // OperationLimitsGB
            // 
            this.OperationLimitsGB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.OperationLimitsGB.Controls.Add(this.MaxSubscriptionCountCB);
            this.OperationLimitsGB.Controls.Add(this.MaxSessionCountCB);
            this.OperationLimitsGB.Controls.Add(this.MaxSubscriptionCountND);
            this.OperationLimitsGB.Controls.Add(this.MaxSessionCountND);
            this.OperationLimitsGB.Location = new Point(7, 77);
            this.OperationLimitsGB.Name = "OperationLimitsGB";
            this.OperationLimitsGB.Size = new Size(556, 81);
            this.OperationLimitsGB.TabIndex = 0;
            this.OperationLimitsGB.TabStop = false;
            this.OperationLimitsGB.Text = "Operating Limits";
            // 
            // MaxSubscriptionCountCB
            // 
            this.MaxSubscriptionCountCB.AutoSize = true;
            this.MaxSubscriptionCountCB.Location = new Point(16, 52);
            this.MaxSubscriptionCountCB.Name = "MaxSubscriptionCountCB";
            this.MaxSubscriptionCountCB.Size = new Size(141, 17);
            this.MaxSubscriptionCountCB.TabIndex = 2;
            this.MaxSubscriptionCountCB.Text = "Max Subscription Count:";
            this.MaxSubscriptionCountCB.UseVisualStyleBackColor = true;
            this.MaxSubscriptionCountCB.CheckedChanged += new EventHandler(this.MaxSubscriptionCountCB_CheckedChanged);
            // 
            // MaxSessionCountCB
            // 
            this.MaxSessionCountCB.AutoSize = true;
            this.MaxSessionCountCB.Location = new Point(16, 26);
            this.MaxSessionCountCB.Name = "MaxSessionCountCB";
            this.MaxSessionCountCB.Size = new Size(120, 17);
            this.MaxSessionCountCB.TabIndex = 0;
            this.MaxSessionCountCB.Text = "Max Session Count:";
            this.MaxSessionCountCB.UseVisualStyleBackColor = true;
            this.MaxSessionCountCB.CheckedChanged += new EventHandler(this.MaxSessionCountCB_CheckedChanged);
            // 
            // MaxSubscriptionCountND
            // 
            this.MaxSubscriptionCountND.Enabled = false;
            this.MaxSubscriptionCountND.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            this.MaxSubscriptionCountND.Location = new Point(191, 52);
            this.MaxSubscriptionCountND.Maximum = new decimal(new int[] { 2147483646, 0, 0, 0 });
            this.MaxSubscriptionCountND.Name = "MaxSubscriptionCountND";
            this.MaxSubscriptionCountND.Size = new Size(120, 20);
            this.MaxSubscriptionCountND.TabIndex = 3;
            this.MaxSubscriptionCountND.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // MaxSessionCountND
            // 
            this.MaxSessionCountND.Enabled = false;
            this.MaxSessionCountND.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            this.MaxSessionCountND.Location = new Point(191, 25);
            this.MaxSessionCountND.Maximum = new decimal(new int[] { 2147483646, 0, 0, 0 });
            this.MaxSessionCountND.Name = "MaxSessionCountND";
            this.MaxSessionCountND.Size = new Size(120, 20);
            this.MaxSessionCountND.TabIndex = 1;
            this.MaxSessionCountND.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // DiscoveryServerGB
            // 
            this.DiscoveryServerGB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.DiscoveryServerGB.Controls.Add(this.RegisterToLdsBT);
            this.DiscoveryServerGB.Controls.Add(this.DiscoveryServerUrlTB);
            this.DiscoveryServerGB.Controls.Add(this.DiscoveryServerUrlLB);
            this.DiscoveryServerGB.Location = new Point(8, 245);
            this.DiscoveryServerGB.Name = "DiscoveryServerGB";
            this.DiscoveryServerGB.Size = new Size(556, 83);
            this.DiscoveryServerGB.TabIndex = 2;
            this.DiscoveryServerGB.TabStop = false;
            this.DiscoveryServerGB.Text = "Local Discovery Server (LDS) Registration";
            // 
            // RegisterToLdsBT
            // 
            this.RegisterToLdsBT.AutoSize = true;
            this.RegisterToLdsBT.Checked = true;
            this.RegisterToLdsBT.CheckState = CheckState.Checked;
            this.RegisterToLdsBT.Location = new Point(16, 26);
            this.RegisterToLdsBT.Name = "RegisterToLdsBT";
            this.RegisterToLdsBT.Size = new Size(278, 17);
            this.RegisterToLdsBT.TabIndex = 2;
            this.RegisterToLdsBT.Text = "Automatically register with the Local Discovery Server";
            this.RegisterToLdsBT.UseVisualStyleBackColor = true;
            // 
            // DiscoveryServerUrlTB
            // 
            this.DiscoveryServerUrlTB.AllowBlankInput = false;
            this.DiscoveryServerUrlTB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.DiscoveryServerUrlTB.ForeColor = SystemColors.WindowText;
            this.DiscoveryServerUrlTB.HelpColor = Color.Black;
            this.DiscoveryServerUrlTB.HelpText = null;
            this.DiscoveryServerUrlTB.InputColor = SystemColors.WindowText;
            this.DiscoveryServerUrlTB.InputText = null;
            this.DiscoveryServerUrlTB.Location = new Point(190, 50);
            this.DiscoveryServerUrlTB.Name = "DiscoveryServerUrlTB";
            this.DiscoveryServerUrlTB.Size = new Size(350, 20);
            this.DiscoveryServerUrlTB.TabIndex = 1;
            // 
            // DiscoveryServerUrlLB
            // 
            this.DiscoveryServerUrlLB.AutoSize = true;
            this.DiscoveryServerUrlLB.Location = new Point(13, 54);
            this.DiscoveryServerUrlLB.Name = "DiscoveryServerUrlLB";
            this.DiscoveryServerUrlLB.Size = new Size(119, 13);
            this.DiscoveryServerUrlLB.TabIndex = 0;
            this.DiscoveryServerUrlLB.Text = "Discovery Server URL: ";
            // 
            // ServerDiagnosticsGB
            // 
            this.ServerDiagnosticsGB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ServerDiagnosticsGB.Controls.Add(this.ServerDiagnosticsEnabledCB);
            this.ServerDiagnosticsGB.Location = new Point(7, 18);
            this.ServerDiagnosticsGB.Name = "ServerDiagnosticsGB";
            this.ServerDiagnosticsGB.Size = new Size(556, 53);
            this.ServerDiagnosticsGB.TabIndex = 0;
            this.ServerDiagnosticsGB.TabStop = false;
            this.ServerDiagnosticsGB.Text = "Server Diagnostics";
            // 
            // ServerDiagnosticsEnabledCB
            // 
            this.ServerDiagnosticsEnabledCB.AutoSize = true;
            this.ServerDiagnosticsEnabledCB.Location = new Point(15, 22);
            this.ServerDiagnosticsEnabledCB.Name = "ServerDiagnosticsEnabledCB";
            this.ServerDiagnosticsEnabledCB.Size = new Size(167, 17);
            this.ServerDiagnosticsEnabledCB.TabIndex = 0;
            this.ServerDiagnosticsEnabledCB.Text = "Enable UA Server diagnostics";
            this.ServerDiagnosticsEnabledCB.UseVisualStyleBackColor = true;
            // 
            // HttpAccessRuleTP
            // 
            this.HttpAccessRuleTP.BackColor = SystemColors.Control;
            this.HttpAccessRuleTP.Controls.Add(this.HttpAccessRuleDeleteBT);
            this.HttpAccessRuleTP.Controls.Add(this.HttpAccessRuleLV);
            this.HttpAccessRuleTP.Location = new Point(4, 22);
            this.HttpAccessRuleTP.Name = "HttpAccessRuleTP";
            this.HttpAccessRuleTP.Padding = new Padding(3);
            this.HttpAccessRuleTP.Size = new Size(569, 337);
            this.HttpAccessRuleTP.TabIndex = 3;
            this.HttpAccessRuleTP.Text = "HTTP Access Rules";
            // 
            // HttpAccessRuleDeleteBT
            // 
            this.HttpAccessRuleDeleteBT.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.HttpAccessRuleDeleteBT.Enabled = false;
            this.HttpAccessRuleDeleteBT.Location = new Point(3, 303);
            this.HttpAccessRuleDeleteBT.Name = "HttpAccessRuleDeleteBT";
            this.HttpAccessRuleDeleteBT.Size = new Size(105, 25);
            this.HttpAccessRuleDeleteBT.TabIndex = 1;
            this.HttpAccessRuleDeleteBT.Text = "Delete";
            this.HttpAccessRuleDeleteBT.UseVisualStyleBackColor = true;
            this.HttpAccessRuleDeleteBT.Click += new EventHandler(this.HttpAccessRuleDeleteBT_Click);
            // 
            // HttpAccessRuleLV
            // 
            this.HttpAccessRuleLV.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.HttpAccessRuleLV.Columns.AddRange(new ColumnHeader[] { this.HttpAccessRule_UrlCH });
            this.HttpAccessRuleLV.FullRowSelect = true;
            this.HttpAccessRuleLV.HideSelection = false;
            this.HttpAccessRuleLV.Location = new Point(3, 3);
            this.HttpAccessRuleLV.Name = "HttpAccessRuleLV";
            this.HttpAccessRuleLV.Size = new Size(560, 293);
            this.HttpAccessRuleLV.TabIndex = 0;
            this.HttpAccessRuleLV.UseCompatibleStateImageBehavior = false;
            this.HttpAccessRuleLV.View = View.Details;
            this.HttpAccessRuleLV.SelectedIndexChanged += new EventHandler(this.HttpAccessRuleLV_SelectedIndexChanged);
            this.HttpAccessRuleLV.KeyDown += new KeyEventHandler(this.HttpAccessRuleLV_KeyDown);
            // 
            // HttpAccessRule_UrlCH
            // 
            this.HttpAccessRule_UrlCH.Text = "URL";
            this.HttpAccessRule_UrlCH.Width = 451;
            // 
            // SslBindingsTP
            // 
            this.SslBindingsTP.BackColor = SystemColors.Control;
            this.SslBindingsTP.Controls.Add(this.SslBindLV);
            this.SslBindingsTP.Controls.Add(this.SslBindDeleteBT);
            this.SslBindingsTP.Location = new Point(4, 22);
            this.SslBindingsTP.Name = "SslBindingsTP";
            this.SslBindingsTP.Size = new Size(569, 337);
            this.SslBindingsTP.TabIndex = 4;
            this.SslBindingsTP.Text = "SSL / TLS Bindings";
            // 
            // SslBindLV
            // 
            this.SslBindLV.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.SslBindLV.Columns.AddRange(new ColumnHeader[] { this.Binds_IpAddressCH, this.Binds_PortCH, this.Binds_SubjectNameCH, this.Binds_ThumbprintCH });
            this.SslBindLV.FullRowSelect = true;
            this.SslBindLV.HideSelection = false;
            this.SslBindLV.Location = new Point(3, 2);
            this.SslBindLV.Name = "SslBindLV";
            this.SslBindLV.Size = new Size(561, 298);
            this.SslBindLV.TabIndex = 0;
            this.SslBindLV.UseCompatibleStateImageBehavior = false;
            this.SslBindLV.View = View.Details;
            this.SslBindLV.SelectedIndexChanged += new EventHandler(this.SslBindLV_SelectedIndexChanged);
            this.SslBindLV.KeyDown += new KeyEventHandler(this.SslBindLV_KeyDown);
            // 
            // Binds_IpAddressCH
            // 
            this.Binds_IpAddressCH.Text = "IP Address";
            this.Binds_IpAddressCH.Width = 81;
            // 
            // Binds_PortCH
            // 
            this.Binds_PortCH.Text = "Port";
            this.Binds_PortCH.Width = 69;
            // 
            // Binds_SubjectNameCH
            // 
            this.Binds_SubjectNameCH.Text = "Subject Name";
            this.Binds_SubjectNameCH.Width = 187;
            // 
            // Binds_ThumbprintCH
            // 
            this.Binds_ThumbprintCH.Text = "Thumbprint";
            this.Binds_ThumbprintCH.Width = 226;
            // 
            // SslBindDeleteBT
            // 
            this.SslBindDeleteBT.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.SslBindDeleteBT.Enabled = false;
            this.SslBindDeleteBT.Location = new Point(3, 307);
            this.SslBindDeleteBT.Name = "SslBindDeleteBT";
            this.SslBindDeleteBT.Size = new Size(105, 25);
            this.SslBindDeleteBT.TabIndex = 5;
            this.SslBindDeleteBT.Text = "Delete";
            this.SslBindDeleteBT.UseVisualStyleBackColor = true;
            this.SslBindDeleteBT.Click += new EventHandler(this.SslBindDeleteBT_Click);
            // 
            // CancelBT
            // 
            this.CancelBT.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.CancelBT.Location = new Point(466, 373);
            this.CancelBT.Name = "CancelBT";
            this.CancelBT.Size = new Size(105, 25);
            this.CancelBT.TabIndex = 2;
            this.CancelBT.Text = "Cancel";
            this.CancelBT.UseVisualStyleBackColor = true;
            this.CancelBT.Click += new EventHandler(this.CancelBT_Click);
            // 
            // SupportedSecurityConfigrationDlg
            // 
            this.AcceptButton = this.OkBT;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(583, 406);
            this.Controls.Add(this.UaServerPropertiesTC);
            this.Controls.Add(this.CancelBT);
            this.Controls.Add(this.OkBT);
            this.Location = new Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(599, 433);
            this.Name = "SupportedSecurityConfigrationDlg";
            this.ShowIcon = false;
            this.Text = "UA Server Properties";
            this.FormClosing += new FormClosingEventHandler(this.SupportedSecurityConfigrationDlg_FormClosing);
            this.Load += new EventHandler(this.SupportedSecurityConfigrationDlg_Load);
            this.UaServerPropertiesTC.ResumeLayout(false);
            this.GeneralTP.ResumeLayout(false);
            this.EndpointSettingsGB.ResumeLayout(false);
            this.EndpointSettingsGB.PerformLayout();
            this.SecurityPoliciesGB.ResumeLayout(false);
            this.UserTokenPoliciesGB.ResumeLayout(false);
            this.CertificateReceivingSettingGB.ResumeLayout(false);
            this.CertificateReceivingSettingGB.PerformLayout();
            this.UserGroupTP.ResumeLayout(false);
            ((ISupportInitialize)(this.GroupGV2)).EndInit();
            this.AlarmSettingsTP.ResumeLayout(false);
            this.AlarmSettingsTP.PerformLayout();
            this.AdvancedTP.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.OperationLimitsGB.ResumeLayout(false);
            this.OperationLimitsGB.PerformLayout();
            ((ISupportInitialize)(this.MaxSubscriptionCountND)).EndInit();
            ((ISupportInitialize)(this.MaxSessionCountND)).EndInit();
            this.DiscoveryServerGB.ResumeLayout(false);
            this.DiscoveryServerGB.PerformLayout();
            this.ServerDiagnosticsGB.ResumeLayout(false);
            this.ServerDiagnosticsGB.PerformLayout();
            this.HttpAccessRuleTP.ResumeLayout(false);
            this.SslBindingsTP.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
