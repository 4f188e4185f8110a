/*
 * Provides a modal Windows Forms dialog that edits one OPC UA client connection object. It fills
 * its controls from that object, lets the user find servers and endpoints, and writes the controls
 * back into the same object when OK is pressed. Server discovery runs as a cancellable Task that
 * calls FindServers on each candidate discovery URL and refills the endpoint list. It then queues
 * an endpoint fetch on a dedicated thread, which calls GetEndpoints, checks server certificates
 * and passes the reply to UpdateServerConfig to rebuild the security policy and user token
 * choices. Workers reach the controls only through BeginInvoke, and the integer m_configGetting
 * lets at most one endpoint fetch start at a time. Stored passwords stay TripleDES hex strings
 * that are decrypted into the controls on load and encrypted again on save.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Drawing;
using System.Globalization;
using System.IO;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Server;
using Opc.Ua.Configuration;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using System.Text.RegularExpressions;
using System.ServiceProcess;
using Valrotia;
using System.Linq;

using StatusCode = Opc.Ua.StatusCode;
using Session = Opc.Ua.Client.Session;
using PasswordDlg = Opc.Ua.Client.Controls.PasswordDlg;
namespace Plugin_OPCUA
{
    /// <summary>
    /// Displays the configuration dialog for the plugin.
    /// </summary>
    public partial class ServerConfig : OpcUaForm
    {
        #region Private Fields

        public const string DefaultPrefixName = "OPCUA";
        
        /// <summary>
        /// User Identity
        /// </summary>
        private const string Anonymous = "Anonymous";

        /// <summary>
        /// User Identity
        /// </summary>
        private const string UserName = "User Name";

        /// <summary>
        /// User Identity by Another Certificate
        /// </summary>
        private const string AnotherCertificate = "Another Certificate";

        /// <summary>
        /// User Identity by My Certificate
        /// </summary>
        public const string MyCertificate = "My Certificate";

        /// <summary>
        /// User Identity by Certificate
        /// </summary>
        public class CertificateIdentityToken : X509IdentityToken
        {
            /// <summary>
            /// the acquisition file of certificate
            /// </summary>
            public string FilePath { get; set; }
            /// <summary>
            /// the decrypted password for private key
            /// </summary>
            public string DecryptedPassword { get; set; }
        }

        /// <summary>
        /// Parameters for getting the server configuration
        /// </summary>
        private class EndpointConnection
        {
            /// <summary>
            /// Immutable snapshot of endpoint text, policy display name and token-type text, passed
            /// as the thread start argument so the endpoint worker never reads controls itself.
            /// </summary>
            public EndpointConnection(string endpoint, string securityPolicy, string userToken)
            {
                Endpoint = endpoint;
                SelectedSecurityPlicy = securityPolicy;
                SelectedUserToken = userToken;
            }

            public string Endpoint { get; private set; }

            public string SelectedSecurityPlicy { get; private set; }

            public string SelectedUserToken { get; private set; }
        }

        /// <summary>
        /// Working list of manually chosen nodes. It starts empty and UpdateValues appends the
        /// config's nodes to it. The Configure Nodes callback replaces it as a whole, and
        /// CopyConnectionConfig copies its non-null entries back into the config.
        /// </summary>
        private IList<OpcUaClientManuallySelectNode> m_configureNodes = new List<OpcUaClientManuallySelectNode>();
        /// <summary>
        /// Maps the short policy name shown in the security combo (the text after '#') to the first
        /// endpoint that offered it; it is cleared and refilled on every UpdateServerConfig.
        /// </summary>
        private IDictionary<string, EndpointDescription> m_securityPolicies = new Dictionary<string, EndpointDescription>();
        /// <summary>
        /// Certificate tokens chosen during this session, keyed by the token-type combo text.
        /// SetUserToken and the browse button write entries here, and CopyConnectionConfig reads
        /// the Another Certificate entry to save the file path and encrypted password.
        /// </summary>
        private IDictionary<string, UserIdentityToken> m_userIdentities = new Dictionary<string, UserIdentityToken>();

        /// <summary>
        /// Update Rate 
        /// </summary>
        private const int DefaultUpdateRate = 1000;

        /// <summary>
        /// Key under which RegistryAccesser stores the dialog position on closing and reads it back
        /// on load.
        /// </summary>
        private const string windowRegistryName = "opcua_client_window";

        private ApplicationInstance m_appInstance;
        private OpcUaClientConnection m_connectionConfig;
        /// <summary>
        /// True for the add overload. UpdateValues uses it to choose between starting an endpoint
        /// fetch at once and only resetting the policy and token lists.
        /// </summary>
        private bool m_isNewConfig;

        /// <summary>
        /// External processing at the time of addition completion
        /// </summary>
        private Action<OpcUaClientConnection> m_addCompletedCallback;

        /// <summary>
        /// External processing at the time of edit completion
        /// </summary>
        private Action<ListViewItem, OpcUaClientConnection> m_editCompletedCallback;

        /// <summary>
        /// Selection ListViewItem of OPC UA Add-in Structure Tree
        /// </summary>
        private ListViewItem m_listItem;

        /// <summary>
        /// For connecting Session
        /// </summary>
        private Session m_connectedSession;
        /// <summary>
        /// Shared host searcher; the dialog subscribes to its HostsDiscovered event in ShowDialog
        /// and unsubscribes in the closing handler so a closed form is not called back.
        /// </summary>
        private HostSearcher m_hostEnumerator;
        /// <summary>
        /// Designer dropdown width captured in the constructor. The domain and endpoint dropdowns
        /// are widened past it for long entries but never set narrower.
        /// </summary>
        private int m_dropDownWidth;
        /// <summary>
        /// Domain text as it stood when the combo last gained focus; Leave starts a new discovery
        /// only if the text now differs.
        /// </summary>
        private string m_currentHostName;
        /// <summary>
        /// Endpoint text as it stood on Enter or on the last selection; Leave starts an endpoint
        /// fetch only when the text has changed since then.
        /// </summary>
        private string m_currentEndpointUri;
        /// <summary>
        /// Set by FiltersLV_MouseDown when a mouse-down carries a click count of two, and cleared
        /// by any other mouse-down.
        /// </summary>
        private bool m_doubleClickFlag;
        private OpcUaConfigWindow m_ownerWindow;
        /// <summary>
        /// Per-endpoint validator registry. An endpoint URL is added before a fetch, test or node
        /// browse and removed in that operation's finally block. SetHttpsCertValidator can replace
        /// this default instance with the caller's.
        /// </summary>
        private HttpsClientValidator m_httpsCertValidator = new HttpsClientValidator();

        /// <summary>
        /// UaServer Searching Task
        /// </summary>
        private CancellationTokenSource m_discoverTaskCancellationTokenSource = null;

        /// <summary>
        /// GetEndpoint Thread
        /// </summary>
        private Thread m_getEndpointThread = null;

        /// <summary>
        /// Backup ConnectionConfig
        /// </summary>
        private string m_PreviousConnectionName = null;

        /// <summary>
        /// Whether Getting server config
        /// </summary>
        private int m_configGetting = 0;

        /// <summary>
        /// Host plugin; GetDomains runs the data hub command through it on the plugin's main line.
        /// </summary>
        private PluginClass ParentPlugin;
        #endregion
        #region Constructors
        /// <summary> 
        /// Initializes a new instance of the ClientConfiguration class.
        /// </summary>
        public ServerConfig(PluginClass parent)
        {
            ParentPlugin = parent;
            InitializeComponent();
            // Display initial values

            // Name dialog controls.
            DataDomainTB.HelpText = "default";

            // Placeholder of 1000 ms until UpdateValues copies the stored rate in.
            UpdateRateND.Value = DefaultUpdateRate;

            // Seeds the four built-in policies so the combo has choices before any server answers;
            // InitializeSecurityPolicy and UpdateServerConfig rebuild this list later.
            SecurityPolicyCB.Items.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.None));
            SecurityPolicyCB.Items.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic128Rsa15));
            SecurityPolicyCB.Items.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256));
            SecurityPolicyCB.Items.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256Sha256));
            // None is preselected as the fallback choice.
            SetSecurityPolicy(SecurityPolicies.GetDisplayName(SecurityPolicies.None));

            // These combo texts double as keys in m_userIdentities and as the case labels of every
            // token switch in this class, so the constant and the displayed text must stay
            // identical.
            UserTokenTypeCB.Items.Add(Anonymous);
            UserTokenTypeCB.Items.Add(UserName);
            UserTokenTypeCB.Items.Add(AnotherCertificate);
            UserTokenTypeCB.Items.Add(MyCertificate);

            // Anonymous is item 0, so index 0 means Anonymous until a server narrows the list.
            UserTokenTypeCB.SelectedIndex = 0;
            // Save the current Endpoint ComboBox width
            m_dropDownWidth = EndPointUriCB.DropDownWidth;

            // The designer gives this control its own maximum. Raising it to int.MaxValue, with
            // the default minimum of zero, lets the control show any stored count in that range.
            MaxMonitoredItemND.Maximum = int.MaxValue;
            // Matches the clamp in UpdateValues, which lifts stored rates below 10 ms to 10 before
            // assigning them, because NumericUpDown throws for a Value below Minimum.
            UpdateRateND.Minimum = 10;
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// Gets or sets the connection configuration to display.
        /// </summary>
        /// <value>The connection configuration.</value>
        public OpcUaClientConnection ConnectionConfig
        {
            get { return m_connectionConfig; }
            set
            {
                m_connectionConfig = value;
                // Remembers the name as loaded so OkBT_Click checks uniqueness only after a
                // rename; assigning null keeps the previously remembered name.
                if (m_connectionConfig != null) { m_PreviousConnectionName = m_connectionConfig.ConnectionName; }
            }
        }

        /// <summary>
        /// Gets the application instance.
        /// </summary>
        /// <value>The application instance.</value>
        public ApplicationInstance AppInstance
        {
            get { return m_appInstance; }
            set { m_appInstance = value; }
        }

        /// <summary>
        /// Gets the application configuration.
        /// </summary>
        /// <value>The application configuration.</value>
        public ApplicationConfiguration AppConfiguration
        {
            get
            {
                // Null without an instance. DiscoverServers, OnGetServerConfig and the certificate
                // handlers dereference the result directly, so AppInstance must be set first, as
                // ShowDialog does before loading.
                if (m_appInstance != null)
                {
                    return m_appInstance.ApplicationConfiguration;
                }
                return null;
            }
        }

        public void SetHttpsCertValidator(HttpsClientValidator validator)
        {
            // Later add and remove calls around fetches, tests and node browsing go to this
            // instance instead of the default one.
            m_httpsCertValidator = validator;
        }

        /// <summary>
        /// Shows the dialog displaying deafult values.
        /// </summary>
        public void ShowDialog(OpcUaConfigWindow owner, HostSearcher hostEnumerator, OpcUaClientConnection config, ApplicationInstance appInstance, bool isNew, Session connectedSession)
        {
            // Called from a worker thread, the request is posted to the UI thread and this call
            // returns at once, without waiting for the dialog to close.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<OpcUaConfigWindow, HostSearcher, OpcUaClientConnection, ApplicationInstance, bool, Session>(ShowDialog), new Object[] {owner, hostEnumerator, config, appInstance, isNew, connectedSession});
                return;
            }

            try
            {
                m_ownerWindow = owner;
                if (owner != null)
                {
                    // The owner is disabled through its own Invoke so the call runs on the owner's
                    // thread; the finally block re-enables it the same way after the modal loop
                    // ends or loading fails.
                    owner.Invoke(new Action(delegate () 
                    {
                        owner.Enable(false);
                    }));
                }
                // Must come before UpdateValues, which reads AppConfiguration for certificate
                // options and, through SetUserToken, for the application certificate.
                AppInstance = appInstance;
                m_hostEnumerator = hostEnumerator; 
                m_connectedSession = connectedSession;
                m_isNewConfig = isNew;
                //Searcher Setting

                if (m_hostEnumerator != null)
                {
                    // Hosts already known to the searcher fill the domain combo now; later
                    // discoveries arrive through the event and are merged the same way.
                    SetHostNames(m_hostEnumerator.HostNames);
                    m_hostEnumerator.HostsDiscovered += hostEnumerator_HostsDiscovered;
                }
                // Going through the property also captures the original connection name for the
                // uniqueness check on OK.
                ConnectionConfig = config;
                try
                {
                    // Both selection handlers are detached while UpdateValues fills the combos, so
                    // programmatic selections start neither a discovery nor an endpoint fetch; the
                    // finally block reattaches them even if loading throws.
                    DiscoveryDomainCB.SelectedIndexChanged -= DiscoveryDomainCB_SelectedIndexChanged;
                    EndPointUriCB.SelectedIndexChanged -= EndPointUriCB_SelectedIndexChanged;
                    // Initialize Controls from Connection Config
                    UpdateValues(false);
                }
                finally
                {
                    EndPointUriCB.SelectedIndexChanged += EndPointUriCB_SelectedIndexChanged;
                    DiscoveryDomainCB.SelectedIndexChanged += DiscoveryDomainCB_SelectedIndexChanged;
                }
                EndPointUriCB.SizeChanged += EndPointUriCB_SizeChanged1;
                DiscoveryDomainCB.SizeChanged += DiscoveryDomainCB_SizeChanged1;
                // Resets the token list to all four types so the switch below can select the
                // stored type whatever the loading left in the combo.
                InitializeUserTokenType();

                // config.SecurityPolicy holds a display name; a name not in the list keeps the
                // current selection or falls back to the first entry.
                SetSecurityPolicy(config.SecurityPolicy);

                // Maps the stored token type to a combo text. Certificate is split by
                // UserTokenKey: the literal My Certificate text marks the application's own
                // certificate, and any other key is treated as a certificate file path.
                switch (config.UserTokenType)
                {
                    case UserTokenType.Anonymous:
                        {
                            SetUserTokenType(Anonymous);
                            break;
                        }

                    case UserTokenType.UserName:
                        {
                            SetUserTokenType(UserName);
                            break;
                        }

                    case UserTokenType.Certificate:
                        {
                            if (config.UserTokenKey == MyCertificate)
                            {
                                SetUserTokenType(MyCertificate);
                            }
                            else
                            {
                                SetUserTokenType(AnotherCertificate);
                            }
                            break;
                        }
                }

                //Server Setting
                StartGetServerConfig(true);
                // Blocks in the modal loop until OK, Cancel or close; the fetch started just above
                // reports back through BeginInvoke while the dialog is up.
                base.ShowDialog();
            }
            catch
            {
                // A failure while loading or showing, such as the ArgumentException SetUserToken
                // throws for a password it cannot decrypt, raises FormClosing so the handler
                // unhooks events, saves the position and stops the workers.
                OnFormClosing(new FormClosingEventArgs(CloseReason.WindowsShutDown, false));
            }
            finally
            {
                if (owner != null)
                {
                    owner.Invoke(new Action(delegate ()
                    {
                        owner.Enable(true);
                    }));
                }
            }
        
            // The reference is dropped once the dialog has closed; the edited object lives on in
            // the caller's own reference and in whatever the completion callback received.
            m_connectionConfig = null;
        }

        /// <summary>
        /// Shows the dialog displaying deafult values.
        /// </summary>
        public void ShowDialog(OpcUaConfigWindow owner, HostSearcher hostEnumerator, OpcUaClientConnection config, ApplicationInstance appInstance, Action<OpcUaClientConnection> completedCallback)
        {
            m_addCompletedCallback = completedCallback;
            // With an owner, the config gets a fresh connection name from it; a null owner keeps
            // the name the config already has.
            if (owner != null)
            {
                // Set the ConnectionName given the user by default
                config.ConnectionName = owner.GetNewConnectionName();
            }
            // Add mode: marked as new and given no live session, so node browsing opens without
            // one.
            ShowDialog(owner, hostEnumerator, config, appInstance, true, null);
        }

        /// <summary>
        /// Shows the dialog displaying deafult values.
        /// </summary>
        public void ShowDialog(OpcUaConfigWindow owner, HostSearcher hostEnumerator, OpcUaClientConnection config, ApplicationInstance appInstance, Action<ListViewItem, OpcUaClientConnection> completedCallback, ListViewItem listItem, Session connectedSession)
        {
            // Edit mode: the list item is kept so the edit callback can hand it back together with
            // the config, letting the caller update that row.
            m_editCompletedCallback = completedCallback;
            m_listItem = listItem;
            ShowDialog(owner, hostEnumerator, config, appInstance, false, connectedSession);
        }

        /// <summary>
        /// Handles the discovery complete event.
        /// </summary>
        private void hostEnumerator_HostsDiscovered(object sender, HostEnumeratorEventArgs e)
        {
            if (InvokeRequired)
            {
                // Discovery events come from the searcher's thread, so the call is posted back to
                // the UI thread before any control is touched.
                BeginInvoke(new Action<Object, HostEnumeratorEventArgs>(hostEnumerator_HostsDiscovered), new object[] { sender, e });
                return;
            }

            // An event without arguments carries no host list and is ignored.
            if (e == null) { return; }

            SetHostNames(e.Hostnames);
        }

        public void SetHostNames(IList<string> hostNames)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<IList<string>>(SetHostNames), new object[] { hostNames });
                return;
            }

            try
            {
                DiscoveryDomainCB.SelectedIndexChanged -= DiscoveryDomainCB_SelectedIndexChanged;
                // 'localhost' is added once and is selected only when it is first added. The
                // selection handler is detached here, so this selection starts no discovery.
                if (!DiscoveryDomainCB.Items.Contains("localhost"))
                {
                    DiscoveryDomainCB.Items.Add("localhost");
                    DiscoveryDomainCB.SelectedIndex = 0;
                }
                if (hostNames != null && hostNames.Count > 0)
                {
                    // The dropdown width becomes the widest host name measured in the combo font.
                    // For example, a base width of 200 with names measuring 150 and 260 gives 260;
                    // the width is never set below the designer value.
                    int newWidth = m_dropDownWidth;
                    foreach (String hostName in hostNames)
                    {
                        try
                        {
                            if (!DiscoveryDomainCB.Items.Contains(hostName))
                            {
                                DiscoveryDomainCB.Items.Add(hostName);
                            }
                            newWidth = Math.Max(newWidth, TextRenderer.MeasureText(hostName, DiscoveryDomainCB.Font).Width);
                        }
                        catch
                        {
                        }
                    }
                    // Resize the ComboBox dropdown, if required
                    if (m_dropDownWidth < newWidth)
                    {
                        DiscoveryDomainCB.DropDownWidth = newWidth;
                    }
                }
            }
            finally
            {
                DiscoveryDomainCB.SelectedIndexChanged += DiscoveryDomainCB_SelectedIndexChanged;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles the Click event of the CancelBT control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CancelBT_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Handles the Click event of the OkBT control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OkBT_Click(object sender, EventArgs e)
        {
            // Add
            CopyConnectionConfig(ConnectionConfig);
            string errorMessage;
            // Validation runs on the config after the controls were copied into it, so a rejected
            // OK leaves the object already holding the edited values.
            if (!OpcUaUtils.CheckConnectionParameter(ConnectionConfig, out errorMessage))
            {
                ShowError(errorMessage, _("Configuration Error"));
                return;
            }
            else if (ConnectionConfig.ConnectionName != m_PreviousConnectionName)
            {
                // Checked only after a rename, so an unchanged name in edit mode is not compared
                // against its own entry; without an owner window the check is skipped.
                if (m_ownerWindow != null && !m_ownerWindow.IsUniqueConnectionName(ConnectionConfig.ConnectionName))
                {
                    ShowError(string.Format(_("The selected connection name, '{0}', is not unique.")
                                            , ConnectionConfig.ConnectionName)
                                            , _("Configuration Error"));
                    return;
                }
            }
            // The result is set before the callbacks run, and whichever callback the ShowDialog
            // overload supplied receives the same config object that was just filled.
            DialogResult = DialogResult.OK;
            if (m_addCompletedCallback != null) { m_addCompletedCallback(ConnectionConfig); }
            if (m_editCompletedCallback != null) { m_editCompletedCallback(m_listItem, ConnectionConfig); }
            Close();
        }

        public static UserTokenType GetUserTokenType(string typeName)
        {
            // Unknown text and Anonymous both give Anonymous. Both certificate texts give
            // Certificate, so the enum alone cannot tell them apart and UserTokenKey carries the
            // difference.
            UserTokenType userTokenType = UserTokenType.Anonymous;
            switch(typeName)
            {
                case ServerConfig.UserName:
                    userTokenType = UserTokenType.UserName;
                    break;
                case ServerConfig.AnotherCertificate:
                case ServerConfig.MyCertificate:
                    userTokenType = UserTokenType.Certificate;
                    break;
            }
            return userTokenType;
        }
        /// <summary>
        /// Copy the connection configuration.
        /// </summary>
        /// <param name="connectionConfig">The connection configuration.</param>
        private void CopyConnectionConfig(OpcUaClientConnection connectionConfig)
        {
            // The whole copy sits in a try whose catch swallows errors. A failure stops the copy
            // at that field and leaves the later fields unchanged, and callers validate the result
            // afterwards.
            try
            {
                connectionConfig.ConnectionName = ConnectionNameTB.Text;
                // The localhost default is overwritten straight away, so the stored discovery
                // value is whatever the domain combo shows, either a host name or a full URL.
                string hostName = "localhost";
                hostName = DiscoveryDomainCB.Text;
                connectionConfig.DiscoveryServerURI = hostName;
                connectionConfig.EndpointURI = EndPointUriCB.Text;
                connectionConfig.SecurityPolicy = SecurityPolicyCB.Text;
                
                // The token type starts as Invalid. With nothing selected, the method returns at
                // the next line, leaving Invalid set and every field from the data domain onward
                // unchanged.
                connectionConfig.UserTokenType = UserTokenType.Invalid;
                if (UserTokenTypeCB.SelectedItem == null) { return; }
                string item = UserTokenTypeCB.SelectedItem.ToString();
                switch (item)
                {
                    case ServerConfig.Anonymous:
                        {
                             connectionConfig.UserTokenType = UserTokenType.Anonymous;
                            // Anonymous clears any stored credentials so an earlier user name or
                            // certificate does not linger in the config.
                            connectionConfig.UserTokenKey = "";
                            connectionConfig.UserTokenValue = "";
                            break;
                        }

                    case ServerConfig.UserName:
                        {
                            connectionConfig.UserTokenType = UserTokenType.UserName;
                            connectionConfig.UserTokenKey = UserNameTB.Text;
                            try
                            {
                                // The password is stored only as a TripleDES hex string. If
                                // encryption throws, the error is traced and UserTokenValue keeps
                                // its previous content.
                                connectionConfig.UserTokenValue = TripleDES.EncryptDataToHexString(UserIdentityManager.DesKey, UserIdentityManager.DesIv, PasswordTB.Text);
                            }
                            catch
                            {
                                Utils.Trace(Utils.TraceMasks.Error, _("Password is invalid. ConnectionName={0}, User Name={1}"), connectionConfig.ConnectionName, UserNameTB.Text);
                            }
                            break;
                        }
                    case ServerConfig.AnotherCertificate:
                    case ServerConfig.MyCertificate:
                        {
                            if (item == ServerConfig.AnotherCertificate)
                            {
                                connectionConfig.UserTokenType = UserTokenType.Certificate;
                                // With no token under this key, no certificate file was chosen on
                                // load or in this session, so both key and value are cleared.
                                if (m_userIdentities.ContainsKey(item))
                                {
                                    var token = m_userIdentities[item] as ServerConfig.CertificateIdentityToken;
                                    // break leaves the switch with key and value as they were when
                                    // the stored object is not a certificate token.
                                    if (token == null) { break; }
                                    connectionConfig.UserTokenKey = token.FilePath;
                                    bool strComplete = false;
                                    // Repeats until encryption succeeds; each failure is traced
                                    // and PasswordDlg asks for the password again, and the new
                                    // entry is what the next pass encrypts.
                                    do
                                    {
                                        try
                                        {
                                            connectionConfig.UserTokenValue = TripleDES.EncryptDataToHexString(UserIdentityManager.DesKey, UserIdentityManager.DesIv, token.DecryptedPassword);
                                            strComplete = true;
                                        }
                                        catch
                                        {
                                            string errMessage = string.Format(_("Password is invalid. file name={0}"), token.FilePath);
                                            Utils.Trace(Utils.TraceMasks.Error, errMessage);
                                            PasswordDlg dlg = new PasswordDlg();
                                            token.DecryptedPassword = dlg.ShowDialog(token.DecryptedPassword, errMessage);
                                        }
                                    } while (strComplete == false);
                                }
                                else
                                {
                                    connectionConfig.UserTokenKey = "";
                                    connectionConfig.UserTokenValue = "";
                                }
                            }
                            else if (item == ServerConfig.MyCertificate)
                            {
                                connectionConfig.UserTokenType = UserTokenType.Certificate;
                                // The literal My Certificate text is the key marker for the
                                // application certificate; UserTokenValue is not touched for this
                                // choice.
                                connectionConfig.UserTokenKey = ServerConfig.MyCertificate;
                            }
                            break;
                        }
                }
                // An empty data domain falls back to the watermark help text, which the
                // constructor sets; UpdateValues uses the same rule in reverse.
                connectionConfig.DataDomain = string.IsNullOrEmpty(DataDomainTB.Text) ? DataDomainTB.HelpText : DataDomainTB.Text;
                connectionConfig.AlarmDataDomain = AlarmDomainCB.Text;
                connectionConfig.MaximumUpdateRate = (int)UpdateRateND.Value;
                connectionConfig.QueueSize = (uint)QueueSizeND.Value;
                // Combo texts are converted to behavior enums by OpcUaUtils; UpdateValues uses the
                // reverse conversion to find the matching combo item.
                connectionConfig.ReadBehaviorType = OpcUaUtils.ConverOpcUaReadBehaviorType(ReadBehaviorCB.Text);
                connectionConfig.WriteBehaviorType = OpcUaUtils.ConverOpcUaWriteBehaviorType(WriteBehaviorCB.Text);
                connectionConfig.IsTransmitOnlyGood = TransmitGoodOnlyCB.Checked;
                connectionConfig.IsLoadMetadata = LoadMetadataCB.Checked;
                connectionConfig.IsAcceptIncompleteAck = AcceptIncompleteCB.Checked;
                connectionConfig.IgnoreServerState = IgnoreServerStateCB.Checked;
                connectionConfig.NotReceiveNullValue = NotReceiveNullValueCB.Checked;
                connectionConfig.UseMultipleSubscriptions = UseMultipleSubscriptionsCB.Checked;
                connectionConfig.ReadAlarms = ReadAlarmsCB.Checked;
                connectionConfig.MaximumBrowseNodes = (int)MaximumBrowseNodesTB.Value;
                connectionConfig.IsReadOnly = IsReadOnlyCB.Checked;
                connectionConfig.WaitForRunningMs = (int)WaitForRunningMsTB.Value;
                connectionConfig.PauseBeforeReadingMs = (int)PauseBeforeReadingMsTB.Value;
                connectionConfig.ModelPropsAsValues = PropsAsValuesCB.Checked;
                connectionConfig.IsSelectAllVariableNodes = AllNodesCB.Checked;
                connectionConfig.IsManuallySelectNodes = ManualNodesCB.Checked;
                // Cleared and refilled so nodes removed in Configure Nodes do not survive in the
                // config; null entries are dropped.
                connectionConfig.ManuallySelectNodes.Clear();
                foreach (var node in m_configureNodes)
                {
                    if (node != null)
                    {
                        connectionConfig.ManuallySelectNodes.Add(node);
                    }
                }
                connectionConfig.AcceptInvalidServerCert = AcceptInvalidServerCertCB.Checked;
                // The control's range of 0 to int.MaxValue keeps this value non-negative, so the
                // cast to uint does not wrap.
                connectionConfig.MaxRequestItemCount = (uint)MaxMonitoredItemND.Value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Update values
        /// </summary>
        private void UpdateValues(bool isUserTriggered)
        {
            // Can be reached from a worker, so it reposts itself to the UI thread with the same
            // user-triggered flag.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                    {
                        UpdateValues(isUserTriggered);
                    }));
                return;
            }

            ConnectionNameTB.Text = ConnectionConfig.ConnectionName;

            // The stored discovery value is added if missing and then selected. While ShowDialog
            // has the handler detached, this selection starts nothing.
            if (!string.IsNullOrEmpty(ConnectionConfig.DiscoveryServerURI))
            {
                if (!DiscoveryDomainCB.Items.Contains(ConnectionConfig.DiscoveryServerURI))
                {
                    DiscoveryDomainCB.Items.Add(ConnectionConfig.DiscoveryServerURI);
                }
                int findIndex = DiscoveryDomainCB.Items.IndexOf(ConnectionConfig.DiscoveryServerURI);
                // If item is found, assign the the Text directly to the combo box.
                if (findIndex >= 0)
                {
                    DiscoveryDomainCB.SelectedIndex = findIndex;
                }
                else
                {
                    DiscoveryDomainCB.SelectedIndex = 0;
                }
            }
            // A null endpoint leaves the list alone; any other stored value, even an empty one, is
            // added and selected.
            if (ConnectionConfig.EndpointURI != null)
            {
                if (!EndPointUriCB.Items.Contains(ConnectionConfig.EndpointURI))
                {
                    EndPointUriCB.Items.Add(ConnectionConfig.EndpointURI);
                }
                int findIndex = EndPointUriCB.Items.IndexOf(ConnectionConfig.EndpointURI);
                // If item is found, assign the the Text directly to the combo box.
                if (findIndex >= 0)
                {
                    EndPointUriCB.SelectedIndex = findIndex;
                }
            }

            // Starts an asynchronous discovery. It clears the endpoint list on this thread right
            // away and refills it later through OnUpdateServers.
            OnDiscoverServers(null, null, false, isUserTriggered);

            // The help text stands in when the config has no data domain, matching how
            // CopyConnectionConfig reads it back.
            DataDomainTB.InputText = string.IsNullOrEmpty(ConnectionConfig.DataDomain) ? DataDomainTB.HelpText : ConnectionConfig.DataDomain;

            // Clamps to the control minimum and writes the clamped value into the config too; for
            // example, a stored 0 becomes 10.
            if (ConnectionConfig.MaximumUpdateRate < 10)
            {
                ConnectionConfig.MaximumUpdateRate = 10;
            }
            UpdateRateND.Value = ConnectionConfig.MaximumUpdateRate;
            QueueSizeND.Value = ConnectionConfig.QueueSize;
            TransmitGoodOnlyCB.Checked = ConnectionConfig.IsTransmitOnlyGood;
            LoadMetadataCB.Checked = ConnectionConfig.IsLoadMetadata;
            AcceptIncompleteCB.Checked = ConnectionConfig.IsAcceptIncompleteAck;
            IgnoreServerStateCB.Checked = ConnectionConfig.IgnoreServerState;
            NotReceiveNullValueCB.Checked = ConnectionConfig.NotReceiveNullValue;
            UseMultipleSubscriptionsCB.Checked = ConnectionConfig.UseMultipleSubscriptions;
            ReadAlarmsCB.Checked = ConnectionConfig.ReadAlarms;
            // Fills the alarm-domain suggestions from the data hub, then shows the stored text
            // even if it is not one of them.
            AlarmDomainCB.Items.AddRange(GetDomains());
            AlarmDomainCB.Text = ConnectionConfig.AlarmDataDomain;
            MaximumBrowseNodesTB.Value = ConnectionConfig.MaximumBrowseNodes;
            IsReadOnlyCB.Checked = ConnectionConfig.IsReadOnly;
            WaitForRunningMsTB.Value = ConnectionConfig.WaitForRunningMs;
            PauseBeforeReadingMsTB.Value = ConnectionConfig.PauseBeforeReadingMs;
            PropsAsValuesCB.Checked = ConnectionConfig.ModelPropsAsValues;
            MaxMonitoredItemND.Value = ConnectionConfig.MaxRequestItemCount;
            ManualNodesCB.Checked = ConnectionConfig.IsManuallySelectNodes;
            // Called directly so the Configure Nodes button follows the checkbox even when Checked
            // did not change and CheckedChanged never fired.
            UpdateConfigureManualBT(null, null);
            AllNodesCB.Checked = ConnectionConfig.IsSelectAllVariableNodes;

            // With endpoints listed, a new config fetches server details right away, while an
            // existing one only resets the policy and token lists. With none listed, both lists
            // are reset to their full defaults.
            if (EndPointUriCB.Items.Count > 0)
            {
                if (m_isNewConfig)
                {
                    StartGetServerConfig(false);
                }
                else
                {
                    InitializeSecurityPolicy();
                    InitializeUserTokenType();
                }
            }
            else
            {
                InitializeSecurityPolicy();
                InitializeUserTokenType();
            }

            // After the lists were reset, the stored policy and token are selected again.
            SetSecurityPolicy(ConnectionConfig.SecurityPolicy);
            string key = ConnectionConfig.UserTokenKey;
            string value = ConnectionConfig.UserTokenValue;
            // Key and value go by ref because SetUserToken can encrypt a certificate password
            // again; the results are written back into the config.
            SetUserToken(ConnectionConfig.UserTokenType, ref key, ref value);
            ConnectionConfig.UserTokenKey = key;
            ConnectionConfig.UserTokenValue = value;
            
            // Selects the read method whose text equals the stored type converted to text; no
            // match leaves the current selection. The write loop below works the same way.
            for (int i = 0; i < ReadBehaviorCB.Items.Count; i++)
            {
                String strItem = ReadBehaviorCB.Items[i].ToString();
                if (strItem == OpcUaUtils.ConverOpcUaReadBehaviorType(ConnectionConfig.ReadBehaviorType))
                {
                    ReadBehaviorCB.SelectedIndex = i;
                    break;
                }
            }

            for (int i = 0; i < WriteBehaviorCB.Items.Count; i++)
            {
                String strItem = WriteBehaviorCB.Items[i].ToString();
                if (strItem == OpcUaUtils.ConverOpcUaWriteBehaviorType(ConnectionConfig.WriteBehaviorType))
                {
                    WriteBehaviorCB.SelectedIndex = i;
                    break;
                }
            }

            // Appends the stored nodes to the working list that CopyConnectionConfig later saves.
            foreach (var node in ConnectionConfig.ManuallySelectNodes)
            {
                m_configureNodes.Add(node);
            }

            // Bit test on the stored validation flags. The checkbox handler is detached so
            // restoring the tick does not change the flags again, and the validator takes the
            // stored options as a whole.
            if ((ConnectionConfig.ValidationOptions & (int)CertificateValidationOptions.SuppressCertificateExpired) == (int)CertificateValidationOptions.SuppressCertificateExpired)
            {
                try
                {
                    SuppressCertificateExpiredCB.CheckedChanged -= SuppressCertificateExpiredCB_CheckedChanged;
                    SuppressCertificateExpiredCB.Checked = true;
                    var validator = AppConfiguration.CertificateValidator as ClientCertificateValidator;
                    if (validator != null)
                    {
                        validator.ValidationOptions = (CertificateValidationOptions)ConnectionConfig.ValidationOptions;
                    }
                }
                finally
                {
                    SuppressCertificateExpiredCB.CheckedChanged += SuppressCertificateExpiredCB_CheckedChanged;
                }
            }

            // Restores the accept-invalid flag without its confirmation prompt, and disables the
            // expired-certificate option while that flag is on.
            try
            {
                AcceptInvalidServerCertCB.CheckedChanged -= AcceptInvalidServerCertCB_CheckedChanged;
                AcceptInvalidServerCertCB.Checked = ConnectionConfig.AcceptInvalidServerCert;
                EnableSuppressCertificateExpiredCB(!AcceptInvalidServerCertCB.Checked);
            }
            finally
            {
                AcceptInvalidServerCertCB.CheckedChanged += AcceptInvalidServerCertCB_CheckedChanged;
            }
        }

        private string[] GetDomains()
        {
            String domains = "";

            // The command runs synchronously on the plugin's main line; the lambda writes its
            // reply into the captured local.
            ParentPlugin.RunInMainlineSync(() =>
            {
                domains = ParentPlugin.DataHubCommand("(domains)");
            });

            // The reply is parsed as one expression and its first element is dropped. For example,
            // a list of items A, B and C yields the names B and C.
            return new LispString(domains).GetNextExpression().Skip(1).ToArray();
        }
        /// <summary>
        /// Selects the combo item for the stored token and loads its credentials. These are a user
        /// name with its decrypted password, the application certificate summary, or a certificate
        /// file whose token goes into m_userIdentities.
        /// </summary>
        private void SetUserToken(UserTokenType userTokenType, ref string userTokenKey, ref string userTokenValue)
        {
            if (userTokenType == UserTokenType.Certificate)
            {
                if (userTokenKey == ServerConfig.MyCertificate)
                {
                    UserTokenTypeCB.SelectedIndex = UserTokenTypeCB.Items.IndexOf(ServerConfig.MyCertificate);
                }
                else
                {
                    UserTokenTypeCB.SelectedIndex = UserTokenTypeCB.Items.IndexOf(ServerConfig.AnotherCertificate);
                }
            }
            else
            {
                // Non-certificate types select the first combo item that maps to the same enum
                // through GetUserTokenType.
                for (int i = 0; i < UserTokenTypeCB.Items.Count; i++)
                {
                    if(GetUserTokenType(UserTokenTypeCB.Items[i].ToString()) == userTokenType)
                    {
                        UserTokenTypeCB.SelectedIndex = i;
                        break;
                    }
                }
            }
            if (userTokenType == UserTokenType.UserName)
            {
                UserNameTB.Text = userTokenKey;
                try
                {
                    PasswordTB.Text = TripleDES.DecryptDataFromHexString(UserIdentityManager.DesKey, UserIdentityManager.DesIv, userTokenValue);
                }
                catch
                {
                    // A stored password that cannot be decrypted becomes an ArgumentException.
                    // Called from UpdateValues during ShowDialog, it ends in the catch that closes
                    // the dialog.
                    throw new ArgumentException(string.Format(_("Password is invalid. user name={0}"), UserNameTB.Text));
                }
            }
            else if (userTokenType == UserTokenType.Certificate)
            {
                if (userTokenKey == ServerConfig.MyCertificate)
                {
                    SetMyCertificateInformation();
                }
                else
                {
                    string certificateFile = userTokenKey;
                    UserIdentityTB.Text = certificateFile;
                    UserIdentityTB.Select(UserIdentityTB.Text.Length, 0);
                    string certificatePassword = string.Empty;
                    try
                    {
                        // An empty stored value means no password was saved, so decryption is
                        // skipped and the password stays empty.
                        if (!string.IsNullOrEmpty(userTokenValue))
                        {
                            certificatePassword = TripleDES.DecryptDataFromHexString(UserIdentityManager.DesKey, UserIdentityManager.DesIv, userTokenValue);
                        }
                    }
                    catch
                    {
                        // A password that cannot be decrypted is asked for in PasswordDlg instead
                        // of aborting the load.
                        string errMessage = string.Format(_("Password is invalid. file name={0}"), certificateFile);
                        Utils.Trace(Utils.TraceMasks.Error, errMessage);
                        PasswordDlg dlg = new PasswordDlg();
                        certificatePassword = dlg.ShowDialog(certificatePassword, errMessage);
                    }

                    // A missing file leaves its path shown and the browse button enabled so
                    // another file can be picked; no token is stored and the password is not
                    // re-encrypted.
                    if (!File.Exists(certificateFile))
                    {
                        Utils.Trace(Utils.TraceMasks.Error, string.Format(_("Update error: The file does not exist. file name={0}"), certificateFile));
                        UserIdentityBT.Enabled = true;
                        return;
                    }

                    // SelectCertificate can update the path and password through ref; a null
                    // result stores no token.
                    var cert = OpcUaUtils.SelectCertificate(this, true, ref certificateFile, ref certificatePassword);
                    CertificateIdentityToken certificateIdentityToken = new CertificateIdentityToken();
                    if (cert != null)
                    {
                        UserTokenItem item = new UserTokenItem(UserTokenType.Certificate);
                        certificateIdentityToken.Certificate = cert;
                        certificateIdentityToken.CertificateData = certificateIdentityToken.Certificate.GetRawCertData();
                        certificateIdentityToken.PolicyId = item.Policy.PolicyId;
                        certificateIdentityToken.FilePath = certificateFile;
                        certificateIdentityToken.DecryptedPassword = certificatePassword;
                        // Keyed by the selected combo text, which the start of this method set to
                        // Another Certificate.
                        m_userIdentities[UserTokenTypeCB.Items[UserTokenTypeCB.SelectedIndex].ToString()] = certificateIdentityToken;
                        UserIdentityTB.Text = certificateFile;
                        UserIdentityTB.Select(UserIdentityTB.Text.Length, 0);
                        // The possibly new password is encrypted into userTokenValue, which the
                        // caller writes back to the config.
                        if (!string.IsNullOrEmpty(certificatePassword))
                        {
                            bool strComplete = false;
                            do
                            {
                                try
                                {
                                    userTokenValue = TripleDES.EncryptDataToHexString(UserIdentityManager.DesKey, UserIdentityManager.DesIv, certificatePassword);
                                    strComplete = true;
                                }
                                catch
                                {
                                    string errMessage = string.Format(_("Password is invalid. file name={0}"), certificateFile);
                                    Utils.Trace(Utils.TraceMasks.Error, errMessage);
                                    PasswordDlg dlg = new PasswordDlg();
                                    certificateIdentityToken.DecryptedPassword = dlg.ShowDialog(certificatePassword, errMessage);
                                }
                            } while (strComplete == false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set SecurityPolicy.
        /// </summary>
        /// <param name="securityPolicyName">The display name of SecurityPolicy.</param>
        private void SetSecurityPolicy(string securityPolicyName)
        {
            // Exact text match. If nothing matches, an earlier selection stays, and with no
            // selection at all index 0 is taken.
            for (int i = 0; i < SecurityPolicyCB.Items.Count; i++)
            {
                String strItem = SecurityPolicyCB.Items[i].ToString();
                if (strItem == securityPolicyName)
                {
                    SecurityPolicyCB.SelectedIndex = i;
                    break;
                }
            }
            if (SecurityPolicyCB.SelectedIndex < 0)
            {
                // Initial value
                SecurityPolicyCB.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Set User Token type.
        /// </summary>
        /// <param name="selectedUserToken">The display name of User Token type.</param>
        private void SetUserTokenType(string selectedUserToken)
        {
            // Spaces are stripped on both sides so enum names passed by StartGetServerConfig match
            // the combo texts: 'UserName' and 'User Name' both become 'UserName'. No match leaves
            // the selection as it was.
            for (int i = 0; i < UserTokenTypeCB.Items.Count; i++)
            {
                String strItem = UserTokenTypeCB.Items[i].ToString();
                // Line up the space
                if (strItem != null
                    && strItem.Replace(" ", "") == selectedUserToken.Replace(" ", ""))
                {
                    UserTokenTypeCB.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Change whether the Configuration Nodes button is valid
        /// </summary>
        private void UpdateConfigureManualBT(object sender, EventArgs e)
        {
            // Wired to the manual-nodes checkbox and also called directly from UpdateValues; it
            // enables the Configure Nodes button only while manual selection is ticked.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, EventArgs>(UpdateConfigureManualBT)
                        , new object[] { sender, e });
                return;
            }
            if (ManualNodesCB.Checked == true)
            {
                ConfigureManualBT.Enabled = true;
                return;
            }
            ConfigureManualBT.Enabled = false;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Event handler of searching (called on discovery thread)
        /// </summary>
        /// <param name="state">URL string list</param>
        /// <param name="isUserTriggered">Is triggring with user action</param>
        private void OnDiscoverServers(object state, bool isUserTriggered, CancellationToken token)
        {
            // Runs on the discovery task. It tries each URL in order and stops at the first
            // FindServers that answers. Only when every URL failed and the run was not cancelled
            // does it clear the endpoint list through OnUpdateServers with null.
            bool isFound = false;
            try
            {
                IList<string> hosts = state as IList<string>;
                if (hosts != null)
                {
                    foreach (string host in hosts)
                    {
                        Uri url = Utils.ParseUri(host);
                        if (url != null && DiscoverServers(url, isUserTriggered, token))
                        {
                            isFound = true;
                            break;
                        }
                    }
                    if (!isFound && token.IsCancellationRequested != true)
                    {
                        OnUpdateServers(null, isUserTriggered);
                    }

                    // An endpoint fetch is queued after the loop whether or not a server was
                    // found, even after cancellation; StartGetServerConfig posts itself to the UI
                    // thread.
                    StartGetServerConfig(false);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch
            {
                Utils.Trace(Utils.TraceMasks.Error, _("Unexpected error discovering servers."));
            }

            // A cancelled run leaves the status icon alone so it cannot overwrite the result of
            // the newer run.
            if (token.IsCancellationRequested != true)
            {
                SetDiscoveryStatus(isFound ? DiscoveryImageIndex.Success : DiscoveryImageIndex.Fail);
            }
        }

        /// <summary>
        /// Discover servers.
        /// </summary>
        /// <returns>If server is found, it returns true. Otherwise, it returns false.</returns>
        private bool DiscoverServers(Uri discoveryUrl, bool isUserTriggered, CancellationToken token)
        {
            EndpointConfiguration configuration = EndpointConfiguration.Create(AppConfiguration);
            DiscoveryClient client = null;
            bool found = false;
            try
            {
                // A new client is made for each URL and closed in the finally block whatever the
                // outcome.
                client = DiscoveryClient.Create(
                    discoveryUrl,
                    BindingFactory.Create(AppConfiguration, AppConfiguration.CreateMessageContext()),
                    EndpointConfiguration.Create(AppConfiguration));
                if (client == null)
                {
                    Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Could not fetch servers from url: {0}"), discoveryUrl);
                }
                else
                {
                    // Find Servers Service.
                    ApplicationDescriptionCollection servers = client.FindServers(null);
                    // Results from a cancelled run are dropped, and the run does not count as
                    // found, so an older search cannot replace a newer one's list.
                    if (token.IsCancellationRequested != true)
                    {
                        OnUpdateServers(servers, isUserTriggered);
                        found = true;
                    }
                }
            }
            catch (ThreadAbortException exception)
            {
                // Thread aborts are passed up to the caller's ThreadAbortException handler instead
                // of being traced as a failed URL.
                throw exception;
            }
            catch (Exception ex)
            {
                Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Could not fetch servers from url: {0}. Error={1}"), discoveryUrl, ex.Message);
            }
            finally
            {
                if (client != null)
                {
                    client.Close();
                }
            }
            return found;
        }

        /// <summary>
        /// Event handler of DiscoveryDomainCB changing its selected index
        /// </summary>
        private void DiscoveryDomainCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing another domain reruns discovery exactly like the refresh button.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, EventArgs>(DiscoveryDomainCB_SelectedIndexChanged)
                        , new object[] { sender, e });
                return;
            }
            DiscoveryBT_Click(sender, e);
        }

        /// <summary>
        /// Event handler of DiscoveryBT button click
        /// </summary>
        private void DiscoveryBT_Click(object sender, EventArgs e)
        {
            // Asynchronous, user-triggered discovery for whatever the domain combo currently
            // shows.
            OnDiscoverServers(sender, e, false, true);
        }

        /// <summary>
        /// Get the list of server URL.
        /// </summary>
        public static StringCollection GetTargetDiscoveryServers(string hostname, StringCollection suggestedDiscoveryServers)
        {
            // Uses the configured well-known discovery URLs when any are given; otherwise it falls
            // back to the stack's defaults in Utils.DiscoveryUrls.
            StringCollection discoveryUrls = null;
            if (suggestedDiscoveryServers != null)
            {
                discoveryUrls = suggestedDiscoveryServers;
            }
            if (discoveryUrls == null || discoveryUrls.Count == 0)
            {
                //Connect UA Server using default URL.
                discoveryUrls = new StringCollection(Utils.DiscoveryUrls);
            }
            StringCollection urlsToUse = new StringCollection();
            // A bare host name is put into each URL template with Utils.Format, so two templates
            // give two URLs for that host. Text containing '://' is taken as a complete URL and
            // used alone.
            if (!hostname.Contains("://"))
            {
                foreach (string discoveryUrl in discoveryUrls)
                {
                    urlsToUse.Add(Utils.Format(discoveryUrl, hostname));
                }
            }
            else
            {
                urlsToUse.Add(hostname);
            }
            return urlsToUse;
        }

        /// <summary>
        /// Make a list of servers.
        /// </summary>
        private void OnDiscoverServers(object sender, EventArgs e, bool isSync, bool isUserTriggered)
        {
            // Runs on the UI thread: it clears the endpoint list, shows the searching icon,
            // settles the host name and starts the discovery worker.
            string hostname = string.Empty;
            EndPointUriCB.Items.Clear();

            SetDiscoveryStatus(DiscoveryImageIndex.Searching);

            if (string.IsNullOrEmpty(DiscoveryDomainCB.Text))
            {
                // An empty domain is filled with this machine's host name, which is also written
                // back into the combo.
                hostname = DiscoveryDomainCB.Text = Dns.GetHostName();
            }
            else
            {
                hostname = DiscoveryDomainCB.Text;
            }
            // Records the host as current so the Leave handler does not start a second discovery
            // for the same text.
            UpdateDiscoveryDomainCB();
            OnUpdateStatus(Utils.Format(_("Discovering servers on host '{0}'"), hostname));
            // Without a client configuration, null is passed and the stack defaults are used.
            var urlsToUse = GetTargetDiscoveryServers(hostname, this.AppConfiguration != null && this.AppConfiguration.ClientConfiguration != null ? this.AppConfiguration.ClientConfiguration.WellKnownDiscoveryUrls : null);

            // The synchronous branch runs the worker here without a cancellation token; both calls
            // in this class pass false and take the task path.
            if (isSync)
            {
                this.OnDiscoverServers(urlsToUse, isUserTriggered, CancellationToken.None);
                return;
            }
            // Cancels any earlier search first. Its FindServers call is not interrupted, but its
            // token checks drop its results and status updates.
            if (m_discoverTaskCancellationTokenSource != null)
            {
                m_discoverTaskCancellationTokenSource.Cancel();
            }
            m_discoverTaskCancellationTokenSource = null;
            m_discoverTaskCancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = m_discoverTaskCancellationTokenSource.Token;

            // The lambda captures this run's token, which the worker checks before updating the
            // list or the icon.
            Task discoverTask = new Task(() => 
            {
                this.OnDiscoverServers(urlsToUse, isUserTriggered, token);
            }, token);
            discoverTask.Start();
        }

        /// <summary>
        /// Rebuilds the endpoint list from a FindServers result, or just clears it when given null;
        /// always runs on the UI thread.
        /// </summary>
        private void OnUpdateServers(object state, bool isUserTriggered)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    OnUpdateServers(state, isUserTriggered);
                }));
                return;
            }
            OnUpdateStatus(Utils.Format(_("Discovery: FindServers Finished.")));

            // The current endpoint text is kept so the same URL can be selected again after the
            // list is rebuilt.
            string endpointUri = EndPointUriCB.Text;
            EndPointUriCB.Items.Clear();

            ApplicationDescriptionCollection servers = state as ApplicationDescriptionCollection;
            if (servers != null)
            {
                foreach (ApplicationDescription server in servers)
                {
                    // The product, name, locale and URI checks below only trace a warning; the
                    // server is still listed.
                    if (string.IsNullOrEmpty(server.ProductUri))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: FindServers warning: ProductUri is null or empty. Endpoint={0}"), server.ApplicationUri);
                    }
                    if (server.ApplicationName == null || string.IsNullOrEmpty(server.ApplicationName.Text))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: FindServers warning: ApplicationName is null or empty. Endpoint={0}"), server.ApplicationUri);
                    }
                    else if (!VerifyLocale(server.ApplicationName.Locale))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: FindServers warning: Locale is not valid. Endpoint={0}, Locale={1}"), server.ApplicationUri, server.ApplicationName.Locale);
                    }
                    if (!VerifyApplicationUri(server.ApplicationUri))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: FindServers warning: ApplicationUri is not valid. Endpoint={0}"), server.ApplicationUri);
                    }
                    // Discovery servers are skipped silently; clients and servers without
                    // discovery URLs are skipped with a trace.
                    if (server.ApplicationType == ApplicationType.DiscoveryServer)
                    {
                    }
                    else if (server.ApplicationType == ApplicationType.Client)
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: FindServers warning: ApplicationType is Client. Endpoint={0}"), server.ApplicationUri);
                    }
                    else if (server.DiscoveryUrls.Count == 0)
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: FindServers warning: DiscoveryUrls is zero. Endpoint={0}"), server.ApplicationUri);
                    }
                    else
                    {
                        // Adapt the length of the ComboBox dropdown
                        int newWidth = m_dropDownWidth;
                        foreach (String url in server.DiscoveryUrls)
                        {
                            string endpointUrl = url;
                            // A URL ending in '/discovery' is split on that text and its first
                            // part kept, so the endpoint list holds the base URL without the
                            // discovery path.
                            if (endpointUrl.EndsWith("/discovery"))
                            {
                                string[] splitText = { "/discovery" };
                                string[] endpoint = endpointUrl.Split(splitText, 
                                    StringSplitOptions.RemoveEmptyEntries);
                                if (endpoint.Length > 0)
                                {
                                    endpointUrl = endpoint[0];
                                }
                            }
                            // A URL reported by more than one server is listed only once.
                            if (!EndPointUriCB.Items.Contains(endpointUrl))
                            {
                                EndPointUriCB.Items.Add(endpointUrl);
                            }
                            // Width is measured on the URL before stripping, which is never
                            // shorter than the listed entry.
                            newWidth = Math.Max(newWidth, TextRenderer.MeasureText(url, EndPointUriCB.Font).Width);
                            Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: FindServers : Added url of UA Server. Endpoint={0}"), endpointUrl);
                        }
                        // Resize the dropdown menu length
                        if (m_dropDownWidth < newWidth)
                        {
                            EndPointUriCB.DropDownWidth = newWidth;
                        }
                        // Constantly keep the display position of automatic search URL unless Endpoint changes
                        if (EndPointUriCB.Items.Contains(endpointUri) && m_connectionConfig.EndpointURI != EndPointUriCB.Text)
                        {
                            // Reached when the rebuilt list still holds the earlier text and the
                            // config differs from the shown text; the earlier URL goes back into
                            // both the config and the selection.
                            m_connectionConfig.EndpointURI = endpointUri;
                            EndPointUriCB.SelectedItem = endpointUri;
                        }
                    }
                }
            }
            // With no endpoints, the policy and token lists are rebuilt as defaults and the
            // previous choices selected again where they exist.
            if (EndPointUriCB.Items.Count == 0)
            {
                string securityPolicy = SecurityPolicyCB.Text;
                string userTokenType = UserTokenTypeCB.Text;
                InitializeSecurityPolicy();
                InitializeUserTokenType();
                SetSecurityPolicy(securityPolicy);
                SetUserTokenType(userTokenType);
                OnUpdateStatus(Utils.Format(_("No servers to display.")));
                SetDiscoveryStatus(DiscoveryImageIndex.Fail);
                return;
            }
        }

        /// <summary>
        /// Verify ApplicationUri.
        /// </summary>
        /// <returns>If supported endpoint is found, it returns true. Otherwise, it returns false.</returns>
        private bool VerifyApplicationUri(string url)
        {
            // DNS host names containing a dot (such as a.b) give false, while single-label names
            // (such as plc1) and parsable IP hosts give true. Unparsable URIs give false and other
            // host types pass. Callers only trace the result.
            bool applicationUriValidFlag = true;
            try
            {
                var applicationUri = new Uri(url);
                IPAddress ipAddress = null;

                switch (applicationUri.HostNameType)
                {
                    case UriHostNameType.Dns:
                        {
                            if (applicationUri.Host.Contains(".") && !IPAddress.TryParse(applicationUri.Host, out ipAddress))
                            {
                                applicationUriValidFlag = false;
                            }
                            break;
                        }

                    case UriHostNameType.IPv4:
                    case UriHostNameType.IPv6:
                        {
                            if (!IPAddress.TryParse(applicationUri.Host, out ipAddress))
                            {
                                applicationUriValidFlag = false;
                            }
                            break;
                        }
                }
            }
            catch
            {
                applicationUriValidFlag = false;
            }
            return applicationUriValidFlag;
        }

        /// <summary>
        /// Verify Locale.
        /// </summary>
        /// <returns>If supported endpoint is found, it returns true. Otherwise, it returns false.</returns>
        private bool VerifyLocale(string locale)
        {
            // Accepts culture names starting with en or ja, such as en-US or ja-JP. Null, an
            // unknown culture (whose constructor throws) and any other language, such as de-DE,
            // give false. Callers only trace the result.
            bool localeValidFlag = false;
            CultureInfo cultureInfo = null;
            try
            {
                if (locale != null)
                {
                    cultureInfo = new CultureInfo(locale);
                    //  Only English and Japanese locales are accepted
                    if (cultureInfo.Name.StartsWith("en") || cultureInfo.Name.StartsWith("ja"))
                    {
                        localeValidFlag = true;
                    }
                }
                else
                {
                    localeValidFlag = false;
                }
            }
            catch
            {
                localeValidFlag = false;
            }
            return localeValidFlag;
        }

        /// <summary>
        /// Set Discovery Status Image
        /// </summary>
        /// <param name="image">Image Kind</param>
        private void SetDiscoveryStatus(DiscoveryImageIndex image)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => { SetDiscoveryStatus(image); }));
                return;
            }
            // The enum value is used directly as an index into the designer's image list.
            BDiscoveryStatus.ImageIndex = (int)image;
        }

        /// <summary>
        /// Start to get Sever configuration.
        /// </summary>
        private void StartGetServerConfig(Boolean initialized)
        {
            // Called from workers and handlers alike, so it posts itself to the UI thread before
            // touching the guard or the combos.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => { StartGetServerConfig(initialized); }));
                return;
            }
            // At most one fetch at a time: the flag goes from 0 to 1 here and back to 0 when the
            // worker exits early or fails, or when UpdateServerConfig finishes. A call while it is
            // 1 does nothing, so the request is dropped rather than queued.
            if (Interlocked.CompareExchange(ref m_configGetting, 1, 0) == 0)
            {
                // Aborts the thread left from an earlier fetch if its reference is still set.
                StopGetServerConfig();
                EndpointConnection endpointConnection = null;
                string securityPolicy = null;
                string userTokenType = null;
                // True reads the stored config, as on first show; false reads the current combo
                // selections.
                if (initialized)
                {
                    securityPolicy = ConnectionConfig.SecurityPolicy;
                    if (ConnectionConfig.UserTokenType == UserTokenType.Certificate)
                    {
                        string normalizedExpectedPath = Utils.GetAbsoluteDirectoryPath(Path.Combine(AppConfiguration.SecurityConfiguration.ApplicationCertificate.StorePath, "private"), false, false);
                        // A certificate token is turned back into one of the two combo texts by
                        // the key marker.
                        userTokenType = AnotherCertificate;
                        if (ConnectionConfig.UserTokenKey == MyCertificate)
                        {
                            userTokenType = MyCertificate;
                        }
                        else
                        {
                            userTokenType = AnotherCertificate;
                        }
                        endpointConnection = new EndpointConnection(EndPointUriCB.Text, ConnectionConfig.SecurityPolicy, userTokenType);
                    }
                    else
                    {
                        // Enum names such as UserName are passed as they are; SetUserTokenType
                        // strips spaces so they still match the combo texts.
                        userTokenType = ConnectionConfig.UserTokenType.ToString();
                        endpointConnection = new EndpointConnection(EndPointUriCB.Text, ConnectionConfig.SecurityPolicy, ConnectionConfig.UserTokenType.ToString());
                    }
                }
                else
                {
                    // Uses the texts at the selected indexes, so both combos need a selection
                    // before this runs.
                    securityPolicy = SecurityPolicyCB.Items[SecurityPolicyCB.SelectedIndex].ToString();
                    userTokenType = UserTokenTypeCB.Items[UserTokenTypeCB.SelectedIndex].ToString();
                    endpointConnection = new EndpointConnection(EndPointUriCB.Text, securityPolicy, userTokenType);
                }

                // Resets the policy list for the scheme of the endpoint text and reselects the
                // choices, so the combos stay valid while the worker runs.
                InitializeSecurityPolicy();
                SetSecurityPolicy(securityPolicy);
                SetUserTokenType(userTokenType);

                // A new named thread runs each fetch and gets the snapshot as its start argument.
                m_getEndpointThread = new System.Threading.Thread(OnGetServerConfig);
                m_getEndpointThread.Name = "GetEndpointThread";
                m_getEndpointThread.Start(endpointConnection);
            }
        }

        /// <summary>
        /// Stop to get Sever configuration.
        /// </summary>
        private void StopGetServerConfig()
        {
            // Called before each new fetch and from the closing handler.
            if (m_getEndpointThread != null)
            {
                m_getEndpointThread.Abort();
                m_getEndpointThread = null;
            }
        }

        /// <summary>
        ///  Event handler of GetSever Info.(called on discovery thread)
        /// </summary>
        private void OnGetServerConfig(object state)
        {
            // Runs on GetEndpointThread. It asks the endpoint's server for its endpoints, checks
            // certificates of the relevant ones and hands the list to UpdateServerConfig, which
            // releases m_configGetting.
            OnUpdateStatus(_("Get connection information of OPC UA server."));

            EndpointConnection endpointConnection = state as EndpointConnection;
            // Each early exit resets m_configGetting itself, because UpdateServerConfig is not
            // reached on these paths.
            if (endpointConnection == null)
            {
                OnUpdateStatus(_("Get connection information has not completed."));
                Interlocked.Exchange(ref m_configGetting, 0);
                return;
            }

            EndpointDescriptionCollection endpoints = null;
            string securityPolicy = endpointConnection.SelectedSecurityPlicy;
            string userTokenType = endpointConnection.SelectedUserToken;
            Uri uri = null;
            Uri discoveryUri = null;
            Uri endpointUri = null;
            try
            {
                // An empty endpoint text ends the fetch before any connection is made.
                if (string.IsNullOrEmpty(endpointConnection.Endpoint))
                {
                    OnUpdateStatus(_("Get connection information has not completed."));
                    Interlocked.Exchange(ref m_configGetting, 0);
                    return;
                }

                // Confirm Uri
                uri = new Uri(endpointConnection.Endpoint);
                // A loopback host in the request is replaced with this machine's name, so it
                // compares equal with endpoint URLs that UpdateServerConfig rewrites the same way.
                if (uri.Host == "localhost")
                {
                    discoveryUri = new Uri(Regex.Replace(uri.AbsoluteUri, "localhost", Dns.GetHostName()));
                }
                else if (uri.Host == "127.0.0.1")
                {
                    discoveryUri = new Uri(Regex.Replace(uri.AbsoluteUri, "127.0.0.1", Dns.GetHostName()));
                }
                else
                {
                    discoveryUri = uri;
                }
                // endpointUri keeps the URL without the discovery suffix; UpdateServerConfig
                // filters returned endpoints against it.
                endpointUri = discoveryUri;
                // Only plain http gets the discovery suffix appended; other schemes are queried at
                // the URL as given.
                if (uri.Scheme == Utils.UriSchemeHttp)
                {
                    discoveryUri = new Uri(discoveryUri.ToString() + Utils.DiscoverySuffix);
                }

                EndpointConfiguration configuration = EndpointConfiguration.Create(AppConfiguration);
                using (DiscoveryClient client = DiscoveryClient.Create(discoveryUri, BindingFactory.Create(AppConfiguration, AppConfiguration.CreateMessageContext()), configuration))
                {
                    // The shared client validator is initialized for this endpoint and HTTPS
                    // validation is switched on until the finally block below.
                    var validator = AppConfiguration.CertificateValidator as ClientCertificateValidator;
                    validator.IsHttpsValidateSuspended = false;
                    validator.Initialize(endpointConnection.Endpoint);
                    m_httpsCertValidator.Add(endpointConnection.Endpoint, validator);
                    try
                    {
                        // Verify normality of end point.
                        endpoints = client.GetEndpoints(null);

                        // Verify validity of certificate of normal end point.
                        string securityPolicyUri = SecurityPolicies.None;
                        // Display name back to policy URI; an unrecognised name keeps None.
                        if (securityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic128Rsa15))
                        {
                            securityPolicyUri = SecurityPolicies.Basic128Rsa15;
                        }
                        else if (securityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256))
                        {
                            securityPolicyUri = SecurityPolicies.Basic256;
                        }
                        else if (securityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256Sha256))
                        {
                            securityPolicyUri = SecurityPolicies.Basic256Sha256;
                        }
                        bool findSecurityPolicy = false;
                        // The policy URI is never empty here, so the loop runs; findSecurityPolicy
                        // turns true on the first endpoint with a non-empty URL, whatever that
                        // endpoint's policy.
                        if (!string.IsNullOrEmpty(securityPolicyUri))
                        {
                            foreach (EndpointDescription endpoint in endpoints)
                            {
                                if (string.IsNullOrEmpty(endpoint.EndpointUrl))
                                {
                                    Utils.Trace(Utils.TraceMasks.StackTrace, _("UA Client: GetEndpoints warning: Ignore EndpointUrl because EndpointUrl is null."));
                                    continue;
                                }

                                Uri url = new Uri(endpoint.EndpointUrl);

                                // For the chosen policy, the server certificate is checked when
                                // the endpoint shares the request scheme and uses a signing
                                // policy, or is an https URL under the discovery URI. Https
                                // endpoints under that URI are checked for other policies too. An
                                // exception from Validate ends the fetch in the catch below.
                                if (endpoint.SecurityPolicyUri == securityPolicyUri)
                                {
                                    if (url.Scheme == discoveryUri.Scheme &&
                                        (endpoint.SecurityPolicyUri == SecurityPolicies.Basic128Rsa15 ||
                                        endpoint.SecurityPolicyUri == SecurityPolicies.Basic256 ||
                                        endpoint.SecurityPolicyUri == SecurityPolicies.Basic256Sha256))
                                    {
                                        X509Certificate2 certificate = new X509Certificate2(endpoint.ServerCertificate);
                                        validator.Validate(new X509Certificate2Collection(certificate));
                                    }
                                    else if (url.AbsoluteUri.StartsWith(discoveryUri.AbsoluteUri) && url.Scheme == Utils.UriSchemeHttps)
                                    {
                                        X509Certificate2 certificate = new X509Certificate2(endpoint.ServerCertificate);
                                        validator.Validate(new X509Certificate2Collection(certificate));
                                    }
                                }
                                else if (url.AbsoluteUri.StartsWith(discoveryUri.AbsoluteUri) && url.Scheme == Utils.UriSchemeHttps)
                                {
                                    X509Certificate2 certificate = new X509Certificate2(endpoint.ServerCertificate);
                                    validator.Validate(new X509Certificate2Collection(certificate));
                                }
                                findSecurityPolicy = true;
                            }
                        }
                        // Exceptions thrown here still pass through the finally block, so the
                        // combos are updated with whatever endpoints arrived.
                        if (!findSecurityPolicy)
                        {
                            throw new ServiceResultException(_("Connection information of the target does not exist."));
                        }
                        if (endpoints.Count == 0)
                        {
                            throw new ServiceResultException(_("Endpoints is empty."));
                        }
                    }
                    finally
                    {
                        // Runs on failure too, with endpoints possibly null; it posts to the UI
                        // thread and releases m_configGetting there.
                        UpdateServerConfig(endpoints, uri, discoveryUri, endpointUri, configuration, securityPolicy, userTokenType);
                        // HTTPS validation is suspended again and the endpoint is taken out of the
                        // registry.
                        validator.IsHttpsValidateSuspended = true;
                        m_httpsCertValidator.Remove(endpointConnection.Endpoint);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // An abort from StopGetServerConfig releases the guard so the next fetch can
                // start.
                Interlocked.Exchange(ref m_configGetting, 0);
            }
            catch (Exception ex)
            {
                // A ServiceResultException gets a message built from its status code; the
                // requested URI is appended in quotes for the trace.
                ServiceResultException ex2 = ex as ServiceResultException;
                string message = ex.Message;
                if (ex2 != null)
                {
                    message = OpcUaUtils.GetErrorMessage(ex2.StatusCode, ex.Message);
                }
                message += " Endpoint='";
                if (uri != null)
                {
                    message += uri.AbsoluteUri;
                }
                message += "'";

                Utils.Trace(Utils.TraceMasks.Error, _("UA Client: GetEndpoints failed: ") + message);
                OnUpdateStatus(_("Get connection information has not completed."));
                Interlocked.Exchange(ref m_configGetting, 0);
            }
        }

        /// <summary>
        /// Update server configuration.
        /// </summary>
        private void UpdateServerConfig(EndpointDescriptionCollection endpoints, Uri uri, Uri discoveryUri, Uri endpointUri, EndpointConfiguration configuration, string selectedPlicy, string selectedUserToken)
        {
            // Filters the returned endpoints and rebuilds the security policy and token combos
            // from those that pass; always ends by reselecting the previous choices and releasing
            // m_configGetting.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<EndpointDescriptionCollection, Uri, Uri, Uri, EndpointConfiguration, string, string>(UpdateServerConfig), new Object[] { endpoints, uri, discoveryUri, endpointUri, configuration, selectedPlicy, selectedUserToken });
                return;
            }

            try
            {
                HashSet<string> entriesAdded = new HashSet<string>();

                // Both lists and the policy map are cleared first; a null endpoint list leaves
                // them empty, and the finally block restores the defaults.
                SecurityPolicyCB.Items.Clear();
                UserTokenTypeCB.Items.Clear();
                m_securityPolicies.Clear();
                UserIdentityTB.Text = "";

                if (endpoints == null) { return; }
                for (int ii = 0; ii < endpoints.Count; ii++)
                {
                    // Separate into acceptable security policies
                    var endpoint = endpoints[ii];
                    if (endpoint == null || string.IsNullOrEmpty(endpoint.EndpointUrl))
                    {
                        continue;
                    }

                    // localhost in a returned URL becomes this machine's name, like the request
                    // URI, so the prefix test below compares like with like.
                    endpoint.EndpointUrl = Regex.Replace(endpoint.EndpointUrl, "localhost", Dns.GetHostName());

                    // The returned URL is lower-cased and given a trailing slash when the request
                    // has one, so a request ending '/Server/' matches a returned URL ending
                    // '/Server'.
                    string denormalizedEndpointUrl = endpoint.EndpointUrl.ToLowerInvariant();

                    if (endpointUri.AbsoluteUri.EndsWith("/") && !denormalizedEndpointUrl.EndsWith("/"))
                    {
                        denormalizedEndpointUrl += "/";
                    }
                    // Returned endpoints whose URL does not start with the requested URL are
                    // dropped.
                    if (!denormalizedEndpointUrl.StartsWith(endpointUri.AbsoluteUri.ToLowerInvariant()))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: Ignore Endpoint because It does not match the requested URL. Requested URL='{0}', Returned URL='{1}'"), endpoint.EndpointUrl, endpointUri.AbsoluteUri);
                        continue;
                    }
                    // Discovery servers and clients are dropped with an error trace.
                    if (!VerifyEndpointApplicationType(endpoint))
                    {
                        continue; // Discovery Server or Client
                    }

                    //Investigate whether the value can use or not

                    if (!VerifyEndpointSecurity(endpoint))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: UserIdentityToken is invalid. SecurityPolicyUri={0}"), endpoint.SecurityPolicyUri);
                        continue;
                    }
                    // Token policy and security-level mismatches only trace; the endpoint is kept.
                    if (!VerifyUserIdentityToken(endpoint))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: UserIdentityToken is invalid. SecurityPolicyUri={0}"), endpoint.SecurityPolicyUri);
                    }
                    VerifyEndpointSecurityLevel(endpoint);
                    if (!VerifyLocale(endpoint.Server.ApplicationName.Locale))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: Locale is not valid. Endpoint={0}, Locale={1}"), endpoint.EndpointUrl, endpoint.Server.ApplicationName.Locale);
                    }
                    // Endpoints missing a URL, application URI or discovery URL, or belonging to a
                    // discovery server or client, are dropped here.
                    if (string.IsNullOrEmpty(endpoint.EndpointUrl))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: EndpointUrl is null or empty. SecurityPolicyUri={0}"), endpoint.SecurityPolicyUri);
                        continue;
                    }
                    else if (string.IsNullOrEmpty(endpoint.Server.ApplicationUri))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: ApplicationUri is null or empty. SecurityPolicyUri={0}"), endpoint.SecurityPolicyUri);
                        continue;
                    }
                    else if (endpoint.Server.DiscoveryUrls.Count == 0)
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: DiscoveryUrls is empty. SecurityPolicyUri={0}"), endpoint.SecurityPolicyUri);
                        continue;
                    }
                    else if (endpoint.Server.ApplicationType == ApplicationType.DiscoveryServer)
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: ApplicationType is DiscoveryServer. Endpoint={0}"), endpoint.Server.ApplicationUri);
                        continue;
                    }
                    else if (endpoint.Server.ApplicationType == ApplicationType.Client)
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: ApplicationType is Client. Endpoint={0}"), endpoint.Server.ApplicationUri);
                        continue;
                    }

                    Uri endpointUrl2 = Utils.ParseUri(endpoint.EndpointUrl);

                    // The returned host must equal the discovery URI host, which has loopback
                    // names already replaced.
                    if (discoveryUri.Host != endpointUrl2.Host)
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: Host do not match it. endpoint host={0}, get endpoint host={1}"), uri.Host, endpointUrl2.Host);
                        continue;
                    }
                    // If the server sent a certificate, the application URI inside it must equal
                    // the server's ApplicationUri, or the endpoint is dropped.
                    if (endpoint.ServerCertificate != null)
                    {
                        var certificate = new X509Certificate2(endpoint.ServerCertificate);

                        // Verify Appliation URI.
                        string certificateApplicationUri = Utils.GetApplicationUriFromCertficate(certificate);

                        if (endpoint.Server.ApplicationUri != certificateApplicationUri)
                        {
                            Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: ApplicationUri do not match it.  applicationUri={0}, certificateApplicationUri={1}"), endpoint.Server.ApplicationUri, certificateApplicationUri);
                            continue;
                        }
                    }
                    // An invalid mode, or an empty policy or transport profile, drops the
                    // endpoint.
                    if (endpoint.SecurityMode == MessageSecurityMode.Invalid)
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: SecurityMode is Invalid. SecurityPolicyUri={0}"), endpoint.SecurityPolicyUri);
                        continue;
                    }
                    else if (string.IsNullOrEmpty(endpoint.SecurityPolicyUri))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: SecurityPolicyUri is null or empty. "));
                        continue;
                    }
                    else if (string.IsNullOrEmpty(endpoint.TransportProfileUri))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: TransportProfileUri is null or empty. "));
                        continue;
                    }
                    else
                    {
                        try
                        {
                            // Only checks that the transport profile parses as a URI; the value
                            // itself is discarded.
                            var dummy = new Uri(endpoint.TransportProfileUri);
                        }
                        catch
                        {
                            Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: TransportProfileUri is Invalid. "));
                            continue;
                        }
                    }

                    if (entriesAdded.Contains(endpoint.EndpointUrl + ":" + endpointUrl2.Host + ":" + endpoint.SecurityPolicyUri + ":" + endpoint.TransportProfileUri))
                    {
                        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: It has been already added. EndpointUrl={0}, SecurityPolicyUri={1}"), endpoint.EndpointUrl, endpoint.SecurityPolicyUri);
                        continue;
                    }

                    // The transport profile checks per request scheme only trace a warning.
                    if (uri.Scheme == Utils.UriSchemeOpcTcp)
                    {
                        if (endpoint.TransportProfileUri != Profiles.UaTcpTransport)
                        {
                            Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: Communication is unstable. It is not UaTcpTransport. Scheme={0}, TransportProfileUri={1}"), uri.Scheme, endpoint.TransportProfileUri);
                        }
                    }
                    else if (uri.Scheme == Utils.UriSchemeHttps)
                    {
                        if (endpoint.TransportProfileUri != "http://opcfoundation.org/UA-Profile/Transport/https-uasoapxml" &&
                            endpoint.TransportProfileUri != "http://opcfoundation.org/UA-Profile/Transport/https-uabinary" &&
                            endpoint.TransportProfileUri != "http://opcfoundation.org/UA-Profile/Transport/https-uasoapxml-uabinary")
                        {
                            Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: Communication is unstable. It is not UaTcpTransport. Scheme={0}, TransportProfileUri={1}"), uri.Scheme, endpoint.TransportProfileUri);
                        }
                    }
                    else
                    {
                        if (endpoint.TransportProfileUri != "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml-uabinary" && endpoint.TransportProfileUri != "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml")
                        {
                            Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: Communication is unstable. It is not UaTcpTransport. Scheme={0}, TransportProfileUri={1}"), uri.Scheme, endpoint.TransportProfileUri);
                        }
                    }
                    // Filter by the scheme
                    if (endpoint.EndpointUrl.StartsWith(uri.Scheme))
                    {
                        // Filter by Security Policy.
                        char[] separators = { '#' };
                        // Reached only for endpoints whose URL begins with the request scheme's
                        // text; only these add security and token choices.
                        string[] splitText = endpoint.SecurityPolicyUri.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                        // The last '#'-separated part becomes the combo text; for example, a
                        // policy URI ending '#Basic256Sha256' gives 'Basic256Sha256'. The first
                        // endpoint with that name is kept in m_securityPolicies.
                        string securityPolicyUri = splitText[splitText.Length - 1];
                        if (securityPolicyUri.Length > 0)
                        {

                            if (!SecurityPolicyCB.Items.Contains(securityPolicyUri))
                            {
                                SecurityPolicyCB.Items.Add(securityPolicyUri);
                                m_securityPolicies[securityPolicyUri] = endpoint;
                            }
                        }
                        else
                        {
                            OnUpdateStatus(string.Format(_("failed in conversion of the security policy. SecurityPolicy={0}"), endpoint.SecurityPolicyUri));
                        }
                        // Update available User Token Types


                        ConfiguredEndpoint cfEndpoint = new ConfiguredEndpoint(null, endpoint, configuration);
                        foreach (UserTokenPolicy policy in endpoint.UserIdentityTokens)
                        {
                            // Issued tokens are not offered; a certificate policy adds both
                            // certificate choices.
                            if (policy.TokenType != UserTokenType.IssuedToken) // Maybe it does not use temporarily.
                            {
                                UserTokenItem userTokenItem = new UserTokenItem(policy);
                                switch (userTokenItem.Policy.TokenType)
                                {
                                    case UserTokenType.Anonymous:
                                        if (!UserTokenTypeCB.Items.Contains(ServerConfig.Anonymous))
                                        {
                                            UserTokenTypeCB.Items.Add(ServerConfig.Anonymous);
                                        }
                                        break;

                                    case UserTokenType.UserName:
                                        if (!UserTokenTypeCB.Items.Contains(ServerConfig.UserName))
                                        {
                                            UserTokenTypeCB.Items.Add(ServerConfig.UserName);
                                        }
                                        break;

                                    case UserTokenType.Certificate:
                                        if (!UserTokenTypeCB.Items.Contains(ServerConfig.AnotherCertificate))
                                        {
                                            UserTokenTypeCB.Items.Add(ServerConfig.AnotherCertificate);
                                        }
                                        if (!UserTokenTypeCB.Items.Contains(ServerConfig.MyCertificate))
                                        {
                                            UserTokenTypeCB.Items.Add(ServerConfig.MyCertificate);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    // Records each endpoint that got past the filters above.
                    entriesAdded.Add(endpoint.EndpointUrl + ":" + endpointUrl2.Host + ":" + endpoint.SecurityPolicyUri);
                }
            }
            catch (Exception exception)
            {
                Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Update error to server configuration: {0}"), exception.Message);
            }
            finally
            {
                // With no policy left from the server, the lists fall back to the defaults for the
                // request scheme, and the status reports an incomplete fetch; the previous choices
                // are applied afterwards either way.
                if (SecurityPolicyCB.Items.Count > 0)
                {
                    OnUpdateStatus(_("Get connection information has completed."));
                }
                else
                {
                    // Select the initial value
                    InitializeSecurityPolicy(uri);
                    InitializeUserTokenType();
                    OnUpdateStatus(_("Get connection information has not completed."));
                }
                SetSecurityPolicy(selectedPlicy);
                if (selectedUserToken != null)
                {
                    SetUserTokenType(selectedUserToken);
                }
                // If the remembered token type is not offered, the first listed item is taken.
                if (UserTokenTypeCB.SelectedIndex < 0)
                {
                    UserTokenTypeCB.SelectedIndex = 0;
                }

                // Called directly so the credential controls match the selection even when
                // SelectedIndex did not change and the event did not fire.
                UserTokenTypeCB_SelectedIndexChanged(null, null);

                // The last step frees the guard for the next StartGetServerConfig.
                Interlocked.Exchange(ref m_configGetting, 0);
            }
        }

        /// <summary>
        /// Initialize Security policy.
        /// </summary>
        private void InitializeSecurityPolicy(Uri uri)
        {
            // An https URI gets only None, and any other scheme or null gets all four policies;
            // the first entry is selected.
            SecurityPolicyCB.Items.Clear();
            SecurityPolicyCB.Items.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.None));
            if (uri == null || uri.Scheme != Utils.UriSchemeHttps)
            {
                SecurityPolicyCB.Items.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic128Rsa15));
                SecurityPolicyCB.Items.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256));
                SecurityPolicyCB.Items.Add(SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256Sha256));
            }
            SecurityPolicyCB.SelectedIndex = 0;
        }

        /// <summary>
        /// Initialize Security policy.
        /// </summary>
        private void InitializeSecurityPolicy()
        {
            // Fallback URI used when the endpoint text is empty or does not parse, which yields
            // the full opc.tcp policy set.
            string endpointUrl = "opc.tcp://localhost:51310/TalmeNix/DataAccessServer";
            Uri uri = new Uri(endpointUrl);
            if (!string.IsNullOrEmpty(EndPointUriCB.Text))
            {
                try
                {
                    uri = new Uri(EndPointUriCB.Text);
                }
                catch
                {
                    uri = new Uri(endpointUrl);
                }
            }
            InitializeSecurityPolicy(uri);
        }

        /// <summary>
        /// Initialize User token type.
        /// </summary>
        private void InitializeUserTokenType()
        {
            // Full default list with Anonymous selected; setting the index can raise
            // SelectedIndexChanged and refresh the credential controls.
            UserTokenTypeCB.Items.Clear();
            UserTokenTypeCB.Items.Add(ServerConfig.Anonymous);
            UserTokenTypeCB.Items.Add(ServerConfig.UserName);
            UserTokenTypeCB.Items.Add(ServerConfig.AnotherCertificate);
            UserTokenTypeCB.Items.Add(ServerConfig.MyCertificate);
            UserTokenTypeCB.SelectedIndex = 0;
        }

        /// <summary>
        /// Judge EndpointApplicationType .
        /// </summary>
        private bool VerifyEndpointApplicationType(EndpointDescription endpoint)
        {
            // Discovery servers and clients fail with an error trace; every other application type
            // passes.
            bool endpointApplicationTypeFlag = true;

            if (endpoint.Server.ApplicationType == ApplicationType.DiscoveryServer)
            {
                Utils.Trace(Utils.TraceMasks.Error, _("UA Client: GetEndpoints error: ApplicationType is DiscoveryServer. SecurityPolicyUri={0}"), endpoint.SecurityPolicyUri);
                endpointApplicationTypeFlag = false;
            }
            else if (endpoint.Server.ApplicationType == ApplicationType.Client)
            {
                Utils.Trace(Utils.TraceMasks.Error, _("UA Client: GetEndpoints error: ApplicationType is Client. SecurityPolicyUri={0}"), endpoint.SecurityPolicyUri);
                endpointApplicationTypeFlag = false;
            }
            return endpointApplicationTypeFlag;
        }

        /// <summary>
        /// Judge EndpointSecurity .
        /// </summary>
        private bool VerifyEndpointSecurity(EndpointDescription endpoint)
        {
            // A signing policy needs Sign or SignAndEncrypt, and None needs mode None. Any policy
            // URI other than the four known ones is rejected.
            bool endpointSecurityFlag = true;

            if (endpoint.SecurityPolicyUri == SecurityPolicies.Basic128Rsa15 ||
                endpoint.SecurityPolicyUri == SecurityPolicies.Basic256 ||
                endpoint.SecurityPolicyUri == SecurityPolicies.Basic256Sha256)
            {
                if (endpoint.SecurityMode != MessageSecurityMode.Sign &&
                    endpoint.SecurityMode != MessageSecurityMode.SignAndEncrypt)
                {
                    Utils.Trace(Utils.TraceMasks.Error, _("UA Client: GetEndpoints error: SecurityPolicyUri and SecurityMode do not match it. SecurityMode={0}, SecurityPolicyUri={1}"), endpoint.SecurityMode, endpoint.SecurityPolicyUri);
                    endpointSecurityFlag = false;
                }
            }
            else if (endpoint.SecurityPolicyUri == SecurityPolicies.None)
            {
                if (endpoint.SecurityMode != MessageSecurityMode.None)
                {
                    Utils.Trace(Utils.TraceMasks.Error, _("UA Client: GetEndpoints error: SecurityPolicyUri and SecurityMode do not match it. SecurityMode={0}, SecurityPolicyUri={1}"), endpoint.SecurityMode, endpoint.SecurityPolicyUri);
                    endpointSecurityFlag = false;
                }
            }
            else
            {
                Utils.Trace(Utils.TraceMasks.Error, _("UA Client: GetEndpoints error: SecurityPolicyUri is not valid. SecurityPolicyUri={0}"), endpoint.SecurityPolicyUri);
                endpointSecurityFlag = false;
            }
            return endpointSecurityFlag;
        }

        /// <summary>
        /// Judge EndpointSecurityLevel .
        /// </summary>
        private bool VerifyEndpointSecurityLevel(EndpointDescription endpoint)
        {
            // Compares SecurityLevel with the numeric value of the mode and traces a mismatch; the
            // result is true in every case and the caller ignores it.
            bool endpointSecurityLevelFlag = true;

            if (endpoint.SecurityLevel != (byte)endpoint.SecurityMode)
            {
                Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: SecurityLevel and SecurityMode do not match. SecurityMode={0}, SecurityLevel={1}"), endpoint.SecurityMode, (MessageSecurityMode)endpoint.SecurityLevel);
            }
            return endpointSecurityLevelFlag;
        }

        /// <summary>
        /// Judge UserIdentityToken.
        /// </summary>
        private bool VerifyUserIdentityToken(EndpointDescription endpoint)
        {
            // Returns false at the first token policy whose PolicyId disagrees with its TokenType.
            // A numeric PolicyId must equal the enum value, such as '1' for UserName; a text one
            // must start with the enum name; a null one is allowed only for Anonymous. An empty
            // list also gives false.
            bool userIdentityTokenFlag = true;

            if (endpoint.UserIdentityTokens.Count == 0)
            {
                Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: UserIdentityTokens is empty. SecurityPolicyUri={0}"), endpoint.SecurityPolicyUri);
                userIdentityTokenFlag = false;
                return userIdentityTokenFlag;
            }

            foreach (UserTokenPolicy userTokenPolicy in endpoint.UserIdentityTokens)
            {
                int number = -1;
                if (userTokenPolicy.PolicyId != null)
                {
                    if (Int32.TryParse(userTokenPolicy.PolicyId, out number))
                    {
                        if (number != (int)userTokenPolicy.TokenType)
                        {
                            Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: PolicyId and TokenType do not match. PolicyId={0}, TokenType={1}"), userTokenPolicy.PolicyId, userTokenPolicy.TokenType);
                            userIdentityTokenFlag = false;
                            break;
                        }
                    }
                    else
                    {
                        if (!userTokenPolicy.PolicyId.StartsWith(userTokenPolicy.TokenType.ToString()))
                        {
                            Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: PolicyId and TokenType do not match. PolicyId={0}, TokenType={1}"), userTokenPolicy.PolicyId, userTokenPolicy.TokenType);
                            userIdentityTokenFlag = false;
                            break;
                        }
                    }
                }
                else if (userTokenPolicy.TokenType != UserTokenType.Anonymous)
                {
                    Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: GetEndpoints warning: null PolicyId and TokenType not Anonymous. PolicyId={0}, TokenType={1}"), userTokenPolicy.PolicyId, userTokenPolicy.TokenType);
                    userIdentityTokenFlag = false;
                    break;
                }
            }
            return userIdentityTokenFlag;
        }

        /// <summary>
        /// Change window by selection of User Token type.
        /// </summary>
        private void UserTokenTypeCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switches the credential controls. User Name shows the name and password boxes,
            // Another Certificate a read-only path with an enabled browse button, My Certificate a
            // read-only certificate summary, and Anonymous a disabled identity row.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, EventArgs>(UserTokenTypeCB_SelectedIndexChanged), new object[] { sender, e });
                return;
            }

            // Cleared first so a stale path or summary never shows under another token type.
            UserIdentityTB.Text = "";
            string selectedIndex = UserTokenTypeCB.SelectedItem.ToString();
            switch (selectedIndex)
            {
                case ServerConfig.UserName:
                    {
                        UserIdentityLB.Text = _("User Name:");
                        // Change to User and Password text box
                        UserNameTB.Visible = true;
                        PasswordTB.Visible = true;
                        PasswordLB.Visible = true;

                        // Hide File Path and Reference Button.
                        UserIdentityTB.Visible = false;
                        UserIdentityBT.Visible = false;

                        // Disable Reference Button
                        UserIdentityBT.Enabled = false;
                        UserIdentityLB.Enabled = true;
                        break;
                    }
                case ServerConfig.AnotherCertificate:
                    {
                        UserIdentityLB.Text = _("Certificate File:");
                        // Change to X.509 Certificate
                        UserNameTB.Visible = false;
                        PasswordTB.Visible = false;
                        PasswordLB.Visible = false;

                        // Show File Path and Reference Button.
                        UserIdentityTB.Visible = true;
                        UserIdentityBT.Visible = true;
                        UserIdentityBT.Enabled = true;
                        UserIdentityLB.Enabled = true;

                        // Display User Identity set up beforehand
                        if (m_userIdentities.ContainsKey(selectedIndex.ToString()))
                        {

                            // A certificate already chosen this session is shown again; the caret
                            // moves to the end so the file name stays visible.
                            var token = m_userIdentities[selectedIndex.ToString()] as ServerConfig.CertificateIdentityToken;
                            if (token == null) { break; }

                            UserIdentityTB.Text = token.FilePath;
                            UserIdentityTB.Select(UserIdentityTB.Text.Length, 0);
                        }
                        break;
                    }
                case ServerConfig.MyCertificate:
                    {
                        UserIdentityLB.Text = _("My Certificate:");
                        UserNameTB.Visible = false;
                        PasswordTB.Visible = false;
                        PasswordLB.Visible = false;

                        // Show File Path and Reference Button.
                        UserIdentityTB.Visible = true;
                        UserIdentityBT.Visible = true;

                        // Disable Reference Button
                        UserIdentityBT.Enabled = false;
                        UserIdentityLB.Enabled = true;
                        SetMyCertificateInformation();
                        break;
                    }
                default:
                    {
                        UserIdentityLB.Text = _("User Identity:");
                        UserIdentityTB.Visible = true;
                        UserIdentityBT.Visible = true;

                        // Hide window to about UserName and Password
                        UserNameTB.Visible = false;
                        PasswordTB.Visible = false;
                        PasswordLB.Visible = false;

                        // Disable Reference Button
                        UserIdentityBT.Enabled = false;
                        UserIdentityLB.Enabled = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Shows the application certificate as its CN followed by its thumbprint in brackets, so
        /// subject 'CN=Client, O=Org' gives 'Client [thumbprint]'. Without a CN, only the bracketed
        /// thumbprint is shown.
        /// </summary>
        private void SetMyCertificateInformation()
        {
            StringBuilder stringBuilder = new StringBuilder();
            string subjectName = null;
            foreach (string domain in Utils.ParseDistinguishedName(AppConfiguration.SecurityConfiguration.ApplicationCertificate.Certificate.Subject))
            {
                if (domain.StartsWith("CN="))
                {
                    subjectName = domain.Substring("CN=".Length);
                    break;
                }
            }
            if (!string.IsNullOrEmpty(subjectName))
            {
                stringBuilder.Append(subjectName);
                stringBuilder.Append(" ");
            }
            stringBuilder.Append("[");
            stringBuilder.Append(AppConfiguration.SecurityConfiguration.ApplicationCertificate.Thumbprint);
            stringBuilder.Append("]");
            UserIdentityTB.Text = stringBuilder.ToString();
            UserIdentityTB.Select(UserIdentityTB.Text.Length, 0);
        }

        /// <summary>
        /// Status text callable from any thread; null is ignored and errors while setting the label
        /// are swallowed.
        /// </summary>
        private void OnUpdateStatus(object status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object>(OnUpdateStatus), new object[] { status });
                return;
            }
            try
            {
                if (status == null)
                {
                    return;
                }
                StatusSSL.Text = status.ToString();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Event handler for User Identity button .
        /// </summary>
        private void UserIdentityBT_Click(object sender, EventArgs e)
        {
            // Acts only for Another Certificate: a .pfx file is picked, SelectCertificate loads it
            // with its password, and the new token replaces the one under that key.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, EventArgs>(UserIdentityBT_Click), new object[] { sender, e });
                return;
            }
            try
            {
                string selectedIndex = ServerConfig.Anonymous;
                // It evades to be unable to specify because of the suppression display of the error dialogue when selectedIndex is -1
                if (this.UserTokenTypeCB.SelectedIndex != -1)
                {
                    selectedIndex = this.UserTokenTypeCB.SelectedItem.ToString();
                }

                UserIdentityToken userIdentityToken = null;
                m_userIdentities.TryGetValue(selectedIndex, out userIdentityToken);


                switch (selectedIndex)
                {
                    case ServerConfig.AnotherCertificate:
                        {
                            // Starts from the stored key, but the picked file name replaces it
                            // before SelectCertificate sees it.
                            string current = this.ConnectionConfig.UserTokenKey;
                            string currentPassword = string.Empty;

                            OpenFileDialog openFileDialog = new OpenFileDialog();
                            openFileDialog.CheckFileExists = true;
                            openFileDialog.CheckPathExists = true;
                            openFileDialog.DefaultExt = ".pfx";
                            openFileDialog.Filter = "PKCS#12 Files (*.pfx)|*.pfx|All Files (*.*)|*.*";
                            openFileDialog.Multiselect = false;
                            openFileDialog.ValidateNames = true;
                            openFileDialog.Title = _("Select Certificate File");
                            openFileDialog.FileName = null;
                            openFileDialog.RestoreDirectory = true;

                            // Cancelling the file dialog, or getting a null certificate, keeps the
                            // previous token and text.
                            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                            {
                                current = openFileDialog.FileName;
                                var cert = OpcUaUtils.SelectCertificate(this, true, ref current, ref currentPassword);

                                CertificateIdentityToken certificateIdentityToken = new CertificateIdentityToken();
                                if (cert != null)
                                {
                                    certificateIdentityToken.Certificate = cert;
                                    certificateIdentityToken.CertificateData = certificateIdentityToken.Certificate.GetRawCertData();
                                    certificateIdentityToken.FilePath = current;
                                    certificateIdentityToken.DecryptedPassword = currentPassword;
                                    m_userIdentities[selectedIndex] = certificateIdentityToken;
                                    UserIdentityTB.Text = current;
                                    UserIdentityTB.Select(UserIdentityTB.Text.Length, 0);
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception exception)
            {
                this.ShowError(exception.Message, _("Error"));
            }
        }

        /// <summary>
        /// Event handler of Configure Nodes button click
        /// </summary>
        private void ConfigureManualBT_Click(object sender, EventArgs e)
        {
            // Nodes can be browsed only with a valid config, so the controls are copied and
            // checked first; a failed check shows its message and stops.
            try
            {
                ConfigureNodesDlg dlg = new ConfigureNodesDlg();
                CopyConnectionConfig(ConnectionConfig);
                string errorMessage;
                if (!OpcUaUtils.CheckConnectionParameter(ConnectionConfig, out errorMessage))
                {
                    MessageBox.Show(string.Format(_("Please complete the connection configuration.\n{0}"), errorMessage), _("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // HTTPS validation is active and the endpoint is registered only while the node
                // dialog is open; the finally block undoes both and re-enables this form.
                var validator = AppConfiguration.CertificateValidator as ClientCertificateValidator;
                validator.Initialize(ConnectionConfig.EndpointURI);
                validator.IsHttpsValidateSuspended = false;
                m_httpsCertValidator.Add(ConnectionConfig.EndpointURI, validator);
                try
                {
                    Enable(false);
                    // CompletedConfigureNodes receives the dialog's selection when it finishes.
                    dlg.ShowDialog(this, ConnectionConfig, AppInstance, new Action<IList<OpcUaClientManuallySelectNode>>(CompletedConfigureNodes), m_connectedSession);
                }
                finally
                {
                    validator.IsHttpsValidateSuspended = true;
                    m_httpsCertValidator.Remove(ConnectionConfig.EndpointURI);
                    Enable(true);
                }
            }
            catch (Exception exception)
            {
                // Any error is reported together with a hint to delete and reconfigure the
                // connection.
                MessageBox.Show(string.Format(_("{0}\nPlease delete and reconfigure the connection."), exception.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void CompletedConfigureNodes(IList<OpcUaClientManuallySelectNode> configureNodes)
        {
            // The returned list replaces the working list by reference; it reaches the config only
            // on OK or at the next CopyConnectionConfig.
            m_configureNodes = configureNodes;
        }
        #endregion
        #region Event Handler
        /// <summary>
        /// Handler of opening the dialog (for room restoration)
        /// </summary>
        /// <param name="sender">Handler (Form)</param>
        /// <param name="e">Event</param>
        private void ServerConfig_Load(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, EventArgs>(ServerConfig_Load), 
                    new object[] { sender, e });
                return;
            }
            // Only the saved location is applied; the size stays as the designer sets it.
            Rectangle bounds = RegistryAccesser.LoadPositionSize(windowRegistryName);
            Location = new System.Drawing.Point(bounds.X, bounds.Y);
        }

        /// <summary>
        /// Event handler of Dialog closing (save of room position)
        /// </summary>
        /// <param name="sender">Origin</param>
        /// <param name="e">Event</param>
        private void ServerConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, FormClosingEventArgs>(ServerConfig_FormClosing), 
                    new object[] { sender, e });
                return;
            }
            try
            {
                if (m_hostEnumerator != null)
                {
                    // Unsubscribing keeps the shared searcher from calling into a closed form.
                    m_hostEnumerator.HostsDiscovered -= hostEnumerator_HostsDiscovered;
                }
                // Width and height are stored as zero, since only the location is read back on
                // load.
                RegistryAccesser.SavePositionSize(windowRegistryName, this.Bounds.X, this.Bounds.Y, 0, 0);
                if (m_discoverTaskCancellationTokenSource != null)
                {
                    // Cancels a running discovery so its late results are dropped.
                    m_discoverTaskCancellationTokenSource.Cancel();
                    m_discoverTaskCancellationTokenSource = null;
                }
                // Aborts any endpoint fetch still running.
                StopGetServerConfig();
            }
            catch
            {
            }
        }

        private void EndPointUriCB_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter without modifiers commits the endpoint text as if focus had left the box.
            if (e.KeyCode == Keys.Enter && e.Alt == false && e.Control == false && e.Shift == false)
            {
                EndPointUriCB_Leave(sender, null);
            }
        }

        private void EndPointUriCB_Leave(object sender, EventArgs e)
        {
            // Changed text becomes the current text and starts an endpoint fetch.
            if (m_currentEndpointUri != EndPointUriCB.Text)
            {
                EndPointUriCB_Enter(sender, e);
                StartGetServerConfig(false);
            }
        }

        private void EndPointUriCB_Enter(object sender, EventArgs e)
        {
            m_currentEndpointUri = EndPointUriCB.Text;
        }

        private void EndPointUriCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, EventArgs>(EndPointUriCB_SelectedIndexChanged), new object[] { sender, e });
                return;
            }

            // A selection counts as the new current text, so a later Leave does not fetch again
            // for it.
            EndPointUriCB_Enter(sender, e);
            StartGetServerConfig(false);
        }

        #endregion
        /// <summary>
        /// ColumndWidth cannot be changed
        /// </summary>
        public void ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            if (InvokeRequired) {
                BeginInvoke(new Action<Object, ColumnWidthChangingEventArgs>(ColumnWidthChanging), 
                    new object[] { sender, e });
                return;
            }
            // The first column's resize is cancelled and its current width kept.
            if ((e.ColumnIndex == 0)) {
                e.Cancel = true;
                e.NewWidth = (sender as ListView).Columns[e.ColumnIndex].Width;
            }
        }

        private void ConnectionTestBT_Click(object sender, EventArgs e)
        {
            // The test uses the config after the controls are copied into it; unlike OK, nothing
            // is checked first.
            CopyConnectionConfig(ConnectionConfig);
            ConnectionTestDlg dlg = new ConnectionTestDlg();
            var validator = AppConfiguration.CertificateValidator as ClientCertificateValidator;
            // Removing before adding keeps this form in OwnerForms only once.
            if (validator.OwnerForms.Contains(this))
            {
                validator.OwnerForms.Remove(this);
            }
            validator.OwnerForms.Add(this);
            // HTTPS validation is active and the endpoint is registered only during the test; the
            // finally block reverses each step and re-enables the form.
            validator.IsHttpsValidateSuspended = false;
            validator.Initialize(ConnectionConfig.EndpointURI);
            m_httpsCertValidator.Add(ConnectionConfig.EndpointURI, validator);
            try
            {
                Enable(false);
                dlg.ShowDialog(this, ConnectionConfig, AppInstance);
            }
            finally
            {
                validator.IsHttpsValidateSuspended = true;
                m_httpsCertValidator.Remove(ConnectionConfig.EndpointURI);
                validator.OwnerForms.Remove(this);
                Enable(true);
            }
        }

        private void DiscoveryDomainCB_Enter(object sender, EventArgs e)
        {
            UpdateDiscoveryDomainCB();
        }

        private void UpdateDiscoveryDomainCB()
        {
            // The text at focus is remembered and added to the list if new, so a typed host stays
            // available as a choice.
            m_currentHostName = DiscoveryDomainCB.Text;
            if (!DiscoveryDomainCB.Items.Contains(m_currentHostName))
            {
                DiscoveryDomainCB.Items.Add(m_currentHostName);
            }
        }

        private void DiscoveryDomainCB_Leave(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, EventArgs>(DiscoveryDomainCB_Leave), new object[] { sender, e });
                return;
            }

            // Discovery reruns only when the domain text changed since it gained focus.
            if (m_currentHostName != DiscoveryDomainCB.Text)
            {
                DiscoveryBT_Click(sender, e);
            }
        }

        private void DiscoveryDomainCB_KeyUp(object sender, KeyEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, KeyEventArgs>(DiscoveryDomainCB_KeyUp), new object[] { sender, e });
                return;
            }
            // Enter without modifiers commits the domain text like leaving the box.
            if (e.KeyCode == Keys.Enter && e.Alt == false && e.Control == false && e.Shift == false)
            {
                DiscoveryDomainCB_Leave(sender, null);
            }
        }

        private void FiltersLV_MouseDown(object sender, MouseEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, MouseEventArgs>(FiltersLV_MouseDown),
                    new object[] { sender, e });
                return;
            }

            // A click count of two marks a double-click.
            if (e.Clicks == 2)
            {
                m_doubleClickFlag = true;
                return;
            }
            m_doubleClickFlag = false;
        }

        private void DiscoveryDomainCB_SizeChanged1(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, EventArgs>(DiscoveryDomainCB_SizeChanged1),
                    new object[] { sender, e });
                return;
            }
            // Puts the caret at the start with nothing selected after a resize.
            DiscoveryDomainCB.Select(0, 0);
        }

        private void EndPointUriCB_SizeChanged1(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Object, EventArgs>(DiscoveryDomainCB_SizeChanged1),
                    new object[] { sender, e });
                return;
            }
            // Same caret reset for the endpoint box.
            EndPointUriCB.Select(0, 0);
        }

        private void AcceptInvalidServerCertCB_CheckedChanged(object sender, EventArgs e)
        {
            var validator = AppConfiguration.CertificateValidator as ClientCertificateValidator;
            if (validator == null) { return; }

             // Ticking asks for confirmation; answering No unticks the box, which raises this
             // handler again with the box clear.
             if (AcceptInvalidServerCertCB.Checked == true)
             {
                 if (MessageBox.Show(_("Selecting this option will disable server certificate verification for this connection, exposing the connection to man-in-the-middle attacks.  Are you sure you want to do this?"), _("Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                 {
                     AcceptInvalidServerCertCB.Checked = false;
                 }
             }
             // The validator follows the final state, and the expired-certificate option is
             // disabled while all invalid certificates are accepted.
             validator.AcceptInvalidServerCert = AcceptInvalidServerCertCB.Checked;
             EnableSuppressCertificateExpiredCB(!AcceptInvalidServerCertCB.Checked);
         }

        private void EnableSuppressCertificateExpiredCB(bool enable)
        {
            SuppressCertificateExpiredCB.Enabled = enable;
        }

        private void SuppressCertificateExpiredCB_CheckedChanged(object sender, EventArgs e)
        {
            var validator = AppConfiguration.CertificateValidator as ClientCertificateValidator;
            if (validator == null) { return; }

            // The flag is set or cleared in both the live validator and the config, so a
            // connection test sees it before OK is pressed.
            if (SuppressCertificateExpiredCB.Checked == true)
            {
                validator.ValidationOptions |= CertificateValidationOptions.SuppressCertificateExpired;
                ConnectionConfig.ValidationOptions |= (int)CertificateValidationOptions.SuppressCertificateExpired;
            }
            else
            {
                // XOR is applied only after the bit test, so clearing a flag that is already clear
                // does not set it.
                if ((validator.ValidationOptions & CertificateValidationOptions.SuppressCertificateExpired) == CertificateValidationOptions.SuppressCertificateExpired)
                {
                    validator.ValidationOptions = validator.ValidationOptions ^ CertificateValidationOptions.SuppressCertificateExpired;
                }
                if ((ConnectionConfig.ValidationOptions & (int)CertificateValidationOptions.SuppressCertificateExpired) == (int)CertificateValidationOptions.SuppressCertificateExpired)
                {
                    ConnectionConfig.ValidationOptions ^= (int)CertificateValidationOptions.SuppressCertificateExpired;
                }
            }
        }

        private void BAdvanced_Click(object sender, EventArgs e)
        {
            // The advanced dialog edits the same config object directly, so its changes stand
            // whether or not this dialog ends with OK.
            var dlg = new AdvancedClientSettings(ConnectionConfig);
            dlg.ShowDialog(this);
        }
	}
}
