/*
 * Security plugin for the DataHub host. The constructor records a static singleton and whether
 * this is a reload. OnLoadComplete creates the security manager threads and registers the text
 * commands, and OnAllPluginsLoaded registers the ASP request handlers and starts the content
 * manager in the background when the ASP host setting is on. A configuration run skips both of
 * those steps. ProcessDataHubCommand first confirms the security manager is ready, then dispatches
 * on the first argument to handlers that look up SecurityManager sessions and build Lisp-style
 * replies. Most exceptions become "(error ...)" strings.
 */
using System;
using Valrotia;
using Valrotia.DataHub;
using Valrotia.DataHub.Serialization;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Text;
using System.Security.Principal;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Net;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Implements behavior shared between all security providers.  Note that the SecurityProviders need to instantiate the PL class internally.
    /// Furthermore, the SecurityProvider DLL cannot be loaded dynamically if this SecurityMain class instantiates (static) PL member variables.
    /// That means we don't want to statics to avoid implementing (and instantiating) the PL.
    /// </summary>
    public class SecurityMain : PluginClass
	{
        /// <summary>
        /// Set to true only by the constructor, after IsReinitializing has been read from it. The
        /// constructor checks it against Instance to tell a first load from a reload.
        /// </summary>
        static bool m_ThisPluginAlreadyLoadedOnce;

        /// <summary>
        /// Holds the most recently constructed plugin. It is assigned at the end of the
        /// constructor, so every later construction that passes the checks replaces it.
        /// </summary>
        public static SecurityMain Instance;

        /// <summary>
        /// True when this instance was constructed after an earlier one. Initialize uses it to
        /// choose SecurityInitializeType.All rather than ConditionalUser.
        /// </summary>
        internal static bool IsReinitializing { get; private set; }

        /// <summary>
        /// The SecurityThread that was last handed to SetConfigurationThread.
        /// SecurityThread_Terminating resets it to null when a SecurityThread raises Terminating.
        /// </summary>
        public SecurityThread ConfigThread;
        /// <summary>
        /// Created in Initialize through InstantiateThread. The "as" cast leaves this null if the
        /// returned object is not a SecurityManagerThread.
        /// </summary>
        public SecurityManagerThread SecurityManagerThread;
        /// <summary>
        /// Created in Initialize right after SecurityManagerThread, and before
        /// SecurityManager.CreateInstance runs.
        /// </summary>
        public SecurityManagerLoggerThread SecurityManagerLoggerThread;

        // Storage for the configuration control.
        ConfigWindow m_ConfigWindow;

		#region Constructor(s)
		/// <summary>
		/// Constructor sets the plugin name.
		/// Note: Can be invoked multiple times, especially by ILRuntime.
		/// </summary>
		public SecurityMain () 
			: base () 
		{
			// Plugin metadata fields. m_PluginName is later copied into
			// ManagerAccessor.SecurityPluginName by Initialize. m_TranslationDomain, m_ConfigLabel
			// and m_IconLabel go with the _() translations in SetConfigLabels.
			m_HaveConfig = true;
            m_PluginName = "Security";
            m_LicenseAbbrev = "CORE";
            m_TranslationDomain = "security";
            m_IconFile = "Security.bmp";

            // Instance invariants not true?!?
            if (Instance == null && m_ThisPluginAlreadyLoadedOnce)
            {
                // Throwing here leaves both Instance and m_ThisPluginAlreadyLoadedOnce unchanged.
                // This case means a load has happened before, yet Instance is null.
                throw new SecurityInfrastructureException("Security plugin has already been loaded but static Instance is not set.");
            }
            else if (Instance != null && !m_ThisPluginAlreadyLoadedOnce)
            {
                // This constructor sets Instance and the flag together, so Instance can only be
                // set while the flag is false if the public static field was assigned somewhere
                // else.
                throw new SecurityInfrastructureException("Security plugin restart requested, but previous initialization has not yet completed.");
            }

            // Record reinitializing state
            IsReinitializing = m_ThisPluginAlreadyLoadedOnce;

            // Capture singleton
            Instance = this;
            // Runs after IsReinitializing has taken the old value. The first construction
            // therefore sees false, and each later successful one sees true.
            m_ThisPluginAlreadyLoadedOnce = true;
		}
		#endregion

		#region Plugin Life Cycle
		/// <summary>
		/// The OnLoadComplete() function is one of the Plugin Life Cycle methods.
		/// This function will be called by the core DataHub after all loaded Plugins
		/// have completed calling their constructors.  No Data Access thread is running at
		/// this time, and all Plugins have been loaded.
		/// </summary>
        /// <param name="commandline">The commandline text.</param>
		public override void OnLoadComplete (string commandline)
		{
            // The base life-cycle step runs first. In a configuration run, Initialize is skipped,
            // so no manager threads, SecurityManager instance or commands are created.
            base.OnLoadComplete(commandline);

            if (!m_IsConfigRun)
                Initialize();
		}

        /// <summary>
        /// Initialize the Security Plugin.
        /// </summary>
        private void Initialize()
        {
            // These two values are published to ManagerAccessor before any thread, the
            // SecurityManager or any command is created below.
            ManagerAccessor.IsCloudConfiguration = IsCloudConfiguration;
            ManagerAccessor.SecurityPluginName = m_PluginName;

            //
            // Translate config items.
            //
            SetConfigLabels();

            // Order of setup: manager thread, logger thread, SecurityManager.CreateInstance,
            // command registration, and finally the SecurityThread. The SecurityThread receives
            // this plugin, true and the initialize type through SecurityThreadArg.
            SecurityManagerThread = InstantiateThread(typeof(SecurityManagerThread), this) as SecurityManagerThread;
            SecurityManagerLoggerThread = InstantiateThread(typeof(SecurityManagerLoggerThread), this) as SecurityManagerLoggerThread;
            SecurityManager.CreateInstance();
            AddDataHubCommands();

            // Worked example: on the first load IsReinitializing is false, so the type is
            // ConditionalUser. On any reload it is true, so the type is All.
            SecurityInitializeType type = IsReinitializing ? SecurityInitializeType.All : SecurityInitializeType.ConditionalUser;

            var thread = InstantiateThread(typeof(SecurityThread), new SecurityThreadArg(this, true, type)) as SecurityThread;
            // Hooks the new thread's Terminating event, so ConfigThread returns to null when that
            // thread ends.
            SetConfigurationThread(thread);
        }

        /// <summary>
        /// The OnAllPluginsLoaded() function is one of the Plugin Life Cycle methods.
        /// This function will be called by the core DataHub after all loaded Plugins
        /// have completed their OnLoadComplete() functions, and will be the last
        /// function called before the Data Access thread is started.
        /// </summary>
        public override void OnAllPluginsLoaded () 
		{
            // The base step runs first. The return below keeps a configuration run from
            // registering handlers or starting the content manager.
            base.OnAllPluginsLoaded();

            if (m_IsConfigRun)
                return;

            // Handlers are registered synchronously. The content manager is started with Task.Run,
            // so this method returns without waiting for it, and any exception thrown there stays
            // inside the returned task.
            RegisterRequestHandlers();

            // Start the Content Manager, which relies on this plugin for securitization.
            Task.Run(() => StartContentManager());
        }

        /// <summary>
        /// Registers the handlers for all secure requests. (ASP pages)
        /// </summary>
        private void RegisterRequestHandlers()
        {
            // GetSetting may return null. The ?. then yields a null string, and ParseAsBoolean is
            // given false as its default, so a missing setting means no handlers are registered.
            // StartContentManager reads the same setting.
            if ((GetSetting("IsAspHostRunning")?.ToString()).ParseAsBoolean(false))
            {
                // When the request type is RequestType.GenericPost, a request is consider "secure".
                DeclareASP("/Security", typeof(SecurityRequestThread), true, false);
                // All three paths are declared with the same two flags. Each maps a URL prefix to
                // the request-thread type that serves it.
                DeclareASP("/Session", typeof(SessionRequestThread), true, false);
                DeclareASP("/WebView", typeof(WebViewRequestThread), true, false);
            }
            else
            {
                // Records why no ASP handlers exist, so their absence can be traced in the log.
                DataHubLog(DataHubLogFacility.DataAccess, (int)LogLevel.Info, $"ASP request handlers will not be registered because AspHost is not configured to run");
            }
        }

        /// <summary>
        /// Set some translation labels and hints, etc.
        /// </summary>
        void SetConfigLabels()
        {
            // Called both from Initialize and from OnInitConfig, so the labels are translated in a
            // normal run and in a configuration run.
            m_ConfigLabel = _("Configure Users and Groups");
            m_IconLabel = _("Security");
        }
        #endregion

        #region Configuration Control Stop

        /// <summary>Creates the configuration control.</summary>
        /// <returns>A window object containing the config control to display on the main config dialog.</returns>
        public override Control OnInitConfig()
        {
            // A new window is created on each call. Its reference is kept so that
            // TranslateConfigWindow can reach it, and OnDestroyConfig drops it.
            m_ConfigWindow = new ConfigWindow();
            m_ConfigWindow.Plugin = this;

            SetConfigLabels();
            // This must run after m_ConfigWindow is assigned, because TranslateConfigWindow does
            // nothing while the field is null.
            TranslateConfigWindow();
            return m_ConfigWindow;
        }

        /// <summary>Applies any changes that may have been made in the config.</summary>
        public override void OnApplyConfig()
        {
        }

        public override void OnDestroyConfig()
        {
            // Once the field is cleared, TranslateConfigWindow becomes a no-op until OnInitConfig
            // runs again.
            m_ConfigWindow = null;
        }
        #endregion


        #region Thread Helpers
        public void SetConfigurationThread(SecurityThread thread)
        {
            if (ConfigThread != null)
                ConfigThread.Terminating -= SecurityThread_Terminating;

            ConfigThread = thread;
            ConfigThread.Terminating += SecurityThread_Terminating;
        }
        #endregion

        #region Translation
        /// <summary>Translates the text in the configuration control.</summary>
        public void TranslateConfigWindow()
        {
            // Translation needs a live configuration window. Outside OnInitConfig and
            // OnDestroyConfig there is none, and the call does nothing.
            if (m_ConfigWindow != null)
            {
                m_ConfigWindow.BConfigure.Text = _("Configure Permissions");
                m_ConfigWindow.groupBox1.Text = _("Maintenance");
                m_ConfigWindow.BResetDefaults.Text = _("Reset Default Users and Groups");
                m_ConfigWindow.BResetDatabase.Text = _("Reset Entire Permission Database");
            }
        }
        #endregion

        #region Content Manager Initialize
        /// <summary>
        /// Runs on a thread-pool thread through Task.Run. It instantiates ContentManagerThread with
        /// a null argument, but only when the same IsAspHostRunning setting used by
        /// RegisterRequestHandlers parses as true.
        /// </summary>
        void StartContentManager()
        {
            if ((GetSetting("IsAspHostRunning")?.ToString()).ParseAsBoolean(false))
            {
                InstantiateThread(typeof(ContentManagerThread), null);
            }
            else
            {
                DataHubLog(DataHubLogFacility.DataAccess, (int)LogLevel.Info, $"Content Manager will not be initialized because the web server is not configured to run");
            }
        }
        #endregion

        #region Firewall
        /// <summary>
        /// Opens the TCP port to inbound connections in the host's firewall (netsh on Windows), in
        /// a rule named after the purpose unless a rule name is given, for the program when one is
        /// given. A failure throws unless ignoreFailure, which then only logs it.
        /// </summary>
        void OpenFirewallPort(int port, string purpose, bool ignoreFailure, string ruleName, string program)
        {
            // Double quotes in the rule name and program path become single quotes, so they cannot
            // end the quoted values early. Worked example: port 8080, purpose "Web", no rule name
            // and no program gives: advfirewall firewall add rule name="Web" dir=in action=allow
            // protocol=TCP localport=8080.
            RunFirewallCommand(String.Format("advfirewall firewall add rule name=\"{0}\" dir=in action=allow protocol=TCP localport={1}{2}",
                (ruleName ?? purpose).Replace("\"", "'"), port, program != null ? " program=\"" + program.Replace("\"", "'") + "\"" : ""), ignoreFailure);
        }

        /// <summary>
        /// Removes the rule that opened the TCP port.
        /// </summary>
        void CloseFirewallPort(int port, string purpose, bool ignoreFailure, string ruleName, string program)
        {
            // Builds the rule name exactly as OpenFirewallPort does (ruleName, else purpose, with
            // quotes replaced), so the same purpose and port find the rule that was added. The
            // program argument is not used in the delete command.
            RunFirewallCommand(String.Format("advfirewall firewall delete rule name=\"{0}\" protocol=TCP localport={1}", (ruleName ?? purpose).Replace("\"", "'"), port), ignoreFailure);
        }

        /// <summary>
        /// Starts netsh directly, without a shell or window, and blocks until it exits. A non-zero
        /// exit code becomes an exception. The filter catches that exception, and a failure to
        /// start, only when ignoreFailure is true, and then only logs a warning. Otherwise the
        /// exception reaches the caller.
        /// </summary>
        void RunFirewallCommand(string arguments, bool ignoreFailure)
        {
            try
            {
                using (Process netsh = Process.Start(new ProcessStartInfo("netsh", arguments) { UseShellExecute = false, CreateNoWindow = true }))
                {
                    netsh.WaitForExit();
                    if (netsh.ExitCode != 0)
                        throw new Exception($"netsh {arguments} failed ({netsh.ExitCode})");
                }
            }
            catch (Exception e) when (ignoreFailure)
            {
                DataHubLog(DataHubLogFacility.DataAccess, (int)LogLevel.Warning, $"Firewall: {e.Message}");
            }
        }
        #endregion

        #region Threading
        /// <summary>
        /// Unsubscribes from the ending thread and clears ConfigThread. The sender is checked only
        /// for its type, which is why SetConfigurationThread unhooks replaced threads.
        /// </summary>
        void SecurityThread_Terminating(object sender, EventArgs e)
        {
            if (sender is SecurityThread)
            {
                (sender as SecurityThread).Terminating -= SecurityThread_Terminating;
                ConfigThread = null;
            }
        }
        #endregion

        /// <summary>
        /// Each call passes a name, two counts, a usage text and the authorization flags. The
        /// counts include the command name itself. For example, AuthEndSession is 2,2 for the name
        /// plus sessionId, and AuthSecurityCheck is 6,7 because permission is optional. Five
        /// commands omit DenyWebView: AuthGetPermission, AuthGetDomainPermissions,
        /// AuthGetDataHubPublicKey, GetOrgNameByDnsName and GetWebViewOrgInitParam.
        /// </summary>
        private void AddDataHubCommands()
        {
            AddDataHubCommand("IsSecurityManagerReady", 1, 1, "(IsSecurityManagerReady)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("IsConfigManagerEnabled", 1, 1, "(IsConfigManagerEnabled)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("IsConfigManagerReady", 1, 1, "(IsConfigManagerReady)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("IsContentManagerEnabled", 1, 1, "(IsContentManagerEnabled)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("IsContentManagerReady", 1, 1, "(IsContentManagerReady)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));

            AddDataHubCommand("AuthSecurityCheck", 6, 7, "(AuthSecurityCheck sessionId scheme method ipAddress baseUrl [permission])", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("AuthGetPermission", 4, 4, "(AuthGetPermission sessionId domainName permissionName)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster));
            AddDataHubCommand("AuthGetPermissions", 2, 2, "(AuthGetPermissions sessionId)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("AuthGetDomainPermissions", 3, 3, "(AuthGetDomainPermissions sessionId domain)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster));
            AddDataHubCommand("AuthStartSession", 1, 2, "(AuthStartSession [ipaddress])", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("AuthEndSession", 2, 2, "(AuthEndSession sessionId)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("AuthAuthenticateSession", 7, 7, "(AuthAuthenticateSession sessionId organization username ipaddress password flags)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("AuthAssociateWithSessionPrincipal", 4, 4, "(AuthAssociateWithSessionPrincipal oldSessionId newSessionId ipaddress)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("StatsCloseClient", 2, 2, "(StatsCloseClient clientStats)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("AuthGetDataHubPublicKey", 1, 1, "(AuthGetDataHubPublicKey)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster));

            // Always answers with the local organization.
            AddDataHubCommand("GetOrgNameByDnsName", 2, 2, "(GetOrgNameByDnsName dnsName)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster));

            AddDataHubCommand("GetWebViewOrgInitParam", 2, 2, "(GetWebViewOrgInitParam orgName)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster));
            AddDataHubCommand("GetContentItemList", 2, 2, "(GetContentItemList contentType)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));

            AddDataHubCommand("OpenFirewallPort", 3, 3, "(OpenFirewallPort port purpose)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("CloseFirewallPort", 3, 3, "(CloseFirewallPort port purpose)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
            AddDataHubCommand("OpenCloseDatabase", 1, 1, "(OpenCloseDatabase)", (CommandAuthFlags)(CommandAuthFlags.AtLeastUser | CommandAuthFlags.NotUnderCluster | CommandAuthFlags.DenyWebView));
        }

        public override string ProcessDataHubCommand(string[] args)
        {
            // This call sits outside the try below, so if it throws, the exception leaves the
            // method instead of becoming an "(error ...)" reply.
            ManagerAccessor.ConfirmSecurityManagerIsReady($"{GetType().Name} command {(args.Length > 0 ? args[0] : "N/A")}");

            string reply;

            try
            {
                // An empty args array gives a null command. No case matches null, so it falls to
                // the default branch.
                string command = args.Length > 0 ? args[0] : null;
                switch (command)
                {
                    // The headers are validated before any session lookup. When they are valid,
                    // the reply depends on whether GetSession finds the session for this id and
                    // IP: "(success AreSecurityHeadersValid)" if so, "(error
                    // AreSecurityHeadersValid)" if not.
                    case "AreSecurityHeadersValid":
                        {
                            string sessionIdString = args.Length > 1 ? args[1] : null;
                            string ipAddress = args.Length > 2 ? args[2] : null;
                            if (!SecurityManager.Authentication.IsSessionIdValid(sessionIdString, ipAddress))
                            {
                                reply = SecurityManager.SerializeAndReturnString(RequestErrorFactory.Create(command, sessionIdString, ipAddress, null, "Invalid security headers"));
                            }
                            else
                            {
                                DataHubSession session = SecurityManager.GetSession(new Guid(sessionIdString), ipAddress);
                                reply = session != null ? string.Format("(success {0})", command) : string.Format("(error {0})", command);
                            }
                            break;
                        }

                    // Arguments in order are ipAddress, the encrypted client public key and an
                    // optional original session id. When the handshake cannot be set up, the reply
                    // is null.
                    case "InitializeDataHubSession_UsingWebViewPublicKey":
                        {
                            string ipAddress = args.Length > 1 ? args[1] : null;
                            string encryptedWebViewPublicKey = args.Length > 2 ? args[2] : null;
                            string originalSessionId = args.Length > 3 ? args[3] : null;

                            reply = CreateDataHubSession_UsingWebViewPublicKey(ipAddress, encryptedWebViewPublicKey, originalSessionId);
                            break;
                        }
                    case "IsSecurityManagerReady":
                        {
                            // This pattern is shared by the five status commands. "?.IsReady ==
                            // true" turns a missing manager into 0, for example
                            // "(IsSecurityManagerReady 0)". A ready manager gives
                            // "(IsSecurityManagerReady 1)".
                            reply = $"({command} {(ManagerAccessor.SecurityManagerHelper?.IsReady == true ? 1 : 0)})";
                            break;
                        }
                    case "IsConfigManagerEnabled":
                        {
                            reply = $"({command} {(ManagerAccessor.ConfigManager?.IsEnabled == true ? 1 : 0)})";
                            break;
                        }
                    case "IsConfigManagerReady":
                        {
                            reply = $"({command} {(ManagerAccessor.ConfigManager?.IsReady == true ? 1 : 0)})";
                            break;
                        }
                    case "IsContentManagerEnabled":
                        {
                            reply = $"({command} {(ManagerAccessor.ContentManager?.IsEnabled == true ? 1 : 0)})";
                            break;
                        }
                    case "IsContentManagerReady":
                        {
                            reply = $"({command} {(ManagerAccessor.ContentManager?.IsReady == true ? 1 : 0)})";
                            break;
                        }
                    case "AuthSecurityCheck":
                        {
                            // The whole args array, command name included, is handed to the
                            // SecurityManager instance, which builds the reply itself.
                            reply = SecurityManager.InternalInstance.AuthSecurityCheck(args);
                            break;
                        }
                    case "AuthGetPermission":
                        {
                            reply = AuthGetPermissionHandler(args);
                            break;
                        }
                    case "AuthGetPermissions":
                        {
                            reply = AuthGetPermissionsHandler(args);
                            break;
                        }
                    case "AuthGetDomainPermissions":
                        {
                            reply = AuthGetDomainPermissionsHandler(args);
                            break;
                        }
                    case "AuthStartSession":
                        {
                            reply = AuthStartSessionHandler(args);
                            break;
                        }
                    case "AuthEndSession":
                        {
                            reply = AuthEndSessionHandler(args);
                            break;
                        }
                    case "AuthAuthenticateSession":
                        {
                            reply = AuthAuthenticateSessionHandler(args);
                            break;
                        }
                    case "AuthAssociateWithSessionPrincipal":
                        {
                            reply = AuthAssociateWithSessionPrincipalHandler(args);
                            break;
                        }
                    case "StatsCloseClient":
                        {
                            // Acknowledges the command without reading the clientStats argument.
                            reply = $"(success {args[0]})";
                            break;
                        }
                    case "AuthGetDataHubPublicKey":
                        {
                            // The first element is the command name, escaped without quotes. The
                            // second is the DataHub public key as a quoted string.
                            reply = $"({LispString.EscapedString(args[0], false)} {LispString.EscapedString(SecureHandshake.DataHubPublicKey, true)})";
                            break;
                        }
                    case "GetOrgNameByDnsName":
                        {
                            // args[0] is the command name, so the reply takes the form
                            // "(GetOrgNameByDnsName Local)" whatever dnsName was passed.
                            string targetDnsName = args[0];
                            string defaultToLocal = Esc("Local");
                            reply = $"({targetDnsName} {defaultToLocal})";
                            break;
                        }
                    case "GetWebViewOrgInitParam":
                        {
                            string targetOrgName = args[0];
                            // The organization is fixed to Local and organization login to false.
                            // The parameter string is escaped as one quoted value, and the command
                            // name is echoed first.
                            string orgInitParam = Escq($"organization={"Local"},organizationlogin=false");
                            reply = $"({LispString.EscapedString(targetOrgName, false)} {orgInitParam})";
                            break;
                        }
                    case "GetContentItemList":
                        {
                            WebServerFileContentType webServerFileContentType;
                            // A missing argument defaults to the text "None". If Enum.TryParse,
                            // which ignores case here, fails, the value is left at the enum's zero
                            // value and no error is raised.
                            string webServerFileContentTypeString = args.Length > 1 ? args[1] : WebServerFileContentType.None.ToString();
                            Enum.TryParse(webServerFileContentTypeString, true, out webServerFileContentType);
                            try
                            {
                                var contentItems = ContentHelper.GetContentItemList(webServerFileContentType);
                                // Each item becomes a quoted, escaped string, and the items are
                                // joined with spaces after the command name. An empty list still
                                // yields "(GetContentItemList )".
                                var quotedContentItems = String.Join(" ", contentItems.Select(x => LispString.EscapedString(x, true, true)));
                                reply = $"({String.Join(" ", args[0], quotedContentItems)})";
                            }
                            catch (Exception ex)
                            {
                                // This local catch gives a content-list failure its own error
                                // text, naming the command, instead of the outer "Security Manager
                                // exception" reply.
                                reply = $"(error \"-1: ({args[0]}): {ex.Message}\")";
                            }
                            break;
                        }
                    case "ChangeUserPassword":
                        {
                            // Arguments in order are sessionId, ipAddress, currentPassword and
                            // newPassword. An invalid session, a failed decryption and a refused
                            // change all fall through to the same error reply. That reply echoes
                            // only the session id and IP, never the passwords.
                            string sessionIdString = args.Length > 1 ? args[1] : null;
                            string ipAddress = args.Length > 2 ? args[2] : null;
                            string currentPassword = args.Length > 3 ? args[3] : null;
                            string newPassword = args.Length > 4 ? args[4] : null;

                            if (SecurityManager.Authentication.IsSessionIdValid(sessionIdString, ipAddress))
                            {
                                var session = SecurityManager.GetSession(new Guid(sessionIdString), ipAddress);
                                if (ChangeUserPassword(session, currentPassword, newPassword))
                                {
                                    reply = $"(success {command})";
                                    break;
                                }
                            }

                            reply = $@"(error ""-1: ({command} {sessionIdString} {ipAddress})"")";
                            break;
                        }
                    case "AuthPrefetchIdentityAndPrincipal":
                        {
                            // A constant reply. No identity or principal work is done for this
                            // command.
                            reply = "(AuthPrefetchIdentityAndPrincipal 1)";
                            break;
                        }
                    case "OpenFirewallPort":
                        {
                            // Validate arguments
                            int port;
                            // A TryParse failure leaves port at 0, which the check below rejects.
                            // Only values of 0 or less are rejected. For example, "abc" gives "0
                            // is not a valid port number".
                            Int32.TryParse(args.Length > 1 ? args[1] : "0", out port);
                            string purpose = args.Length > 2 ? args[2] : null;
                            try
                            {
                                if (port <= 0)
                                    throw new Exception($"Unable to open firewall port: {port} is not a valid port number");
                                if (string.IsNullOrWhiteSpace(purpose))
                                    throw new Exception($"Unable to open firewall port: 'purpose' is a required argument");

                                // ignoreFailure is false, so a netsh failure throws into the catch
                                // below and becomes the error reply. On success the reply is
                                // "(OpenFirewallPort 1)", where {1} is the literal 1.
                                OpenFirewallPort(port, purpose, false, null, null);
                                reply = $"({args[0]} {1})";
                            }
                            catch (Exception e)
                            {
                                reply = $"(error \"-1: ({args[0]}): {e.Message}\")";
                            }
                            break;
                        }
                    case "CloseFirewallPort":
                        {
                            // Validate arguments
                            int port;
                            Int32.TryParse(args.Length > 1 ? args[1] : "0", out port);
                            string purpose = args.Length > 2 ? args[2] : null;
                            try
                            {
                                if (port <= 0)
                                    throw new Exception($"Unable to close firewall port: {port} is not a valid port number");
                                if (string.IsNullOrWhiteSpace(purpose))
                                    throw new Exception($"Unable to close firewall port: 'purpose' is a required argument");

                                // Unlike opening, closing passes ignoreFailure true. A netsh
                                // failure is then only logged, and the reply is still
                                // "(CloseFirewallPort 1)".
                                CloseFirewallPort(port, purpose, true, null, null);
                                reply = $"({args[0]} {1})";
                            }
                            catch (Exception e)
                            {
                                reply = $"(error \"-1: ({args[0]}): {e.Message}\")";
                            }
                            break;
                        }
                    case "OpenCloseDatabase":
                        {
                            // Opens the settings database and closes it again straight away,
                            // replying "t" once both calls return.
                            var db = OpenSettingsDatabase();
                            db.Close();
                            reply = "t";
                            break;
                        }
                    default:
                        {
                            // Every command not matched above needs valid security headers. An
                            // invalid pair returns a serialized RequestError. Otherwise the
                            // session is looked up with the same id and IP before the inner
                            // dispatch.
                            string sessionIdString = args.Length > 1 ? args[1] : null;
                            string ipAddress = args.Length > 2 ? args[2] : null;

                            if (!SecurityManager.Authentication.IsSessionIdValid(sessionIdString, ipAddress))
                            {
                                reply = SecurityManager.SerializeAndReturnString(RequestErrorFactory.Create(command, sessionIdString, ipAddress, null, "Invalid security headers"));
                                break;
                            }

                            DataHubSession session = SecurityManager.GetSession(new Guid(sessionIdString), ipAddress);

                            switch (command)
                            {
                                case "AreSecurityHeadersValid":
                                    {
                                        reply = $"(success {command})";
                                        break;
                                    }
                                case "ValidateCredentials":
                                    {
                                        string organizationName = null, userName = null, evidence = null;
                                        // With 5 args the layout is command, sessionId, ip, user,
                                        // evidence. With 6 args the organization is inserted at
                                        // index 3. Any other count throws, and the outer catch
                                        // turns that into the generic exception reply.
                                        if (args.Length == 5)
                                        {
                                            userName = args[3];
                                            evidence = args[4];
                                        }
                                        else if (args.Length == 6)
                                        {
                                            organizationName = args[3];
                                            userName = args[4];
                                            evidence = args[5];
                                        }
                                        else
                                        {
                                            throw new ArgumentException("Unexpected number of arguments on call to ValidateCredentials.");
                                        }

                                        string reason;
                                        // The evidence is treated as encrypted with the session
                                        // key. On success the serialized user profile is the
                                        // reply. Otherwise a serialized RequestError carries the
                                        // reason set by the validator.
                                        UserProfile userProfile = ValidateCredentialsAndReturnUserProfile(session, organizationName, userName, evidence, true, out reason);
                                        reply = userProfile != null
                                            ? SecurityManager.SerializeAndReturnString(userProfile)
                                            : SecurityManager.SerializeAndReturnString(RequestErrorFactory.Create(command, sessionIdString, ipAddress, userName, reason));
                                        break;
                                    }
                                case "GetPermissions":
                                    {
                                        // The type and context are optional. If
                                        // GetPermissionRecord cannot build a record, the reply is
                                        // null.
                                        string permissionType = args.Length > 3 ? args[3] : null;
                                        string context = args.Length > 4 ? args[4] : null;
                                        reply = GetPermissionRecord(session, permissionType, context);
                                        break;
                                    }
                                default:
                                    {
                                        // An unrecognised command is logged and answered with an
                                        // error. The command text is escaped before it goes into
                                        // the reply.
                                        DataHubLog($"SecurityMain.ProcessDataHubCommand: Unexpected command '{command}'");
                                        reply = $"(error \"-1: No such command: {Esc(command)}\")";
                                        break;
                                    }
                            }
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                // Catches failures from any branch, including the ArgumentException for
                // ValidateCredentials. It logs the exception type and message at Error level and
                // returns a generic error carrying the message.
                DataHubLog(DataHubLogFacility.DataAccess, (int)LogLevel.Error, $"{GetType().Name} {e.GetType().Name} while processing '{args[0]}': {e.Message}");
                reply = $"(error \"-1: Security Manager exception: {e.Message}\")";
            }

            return reply;
        }

        /// <summary>
        /// Handshake with a web client. A missing IP or key returns null. An anonymous session is
        /// created, linked to the original session when one is found. If the DataHub private key
        /// can decrypt, the client's public key is decrypted and tested. The session key and IV are
        /// then encrypted for the client and returned in a SessionHandshakeResponse element. Any
        /// encryption shortfall returns null, while a bad client key returns a serialized error.
        /// </summary>
        private string CreateDataHubSession_UsingWebViewPublicKey(string ipAddress, string encryptedWebViewPublicKey, string originalSessionId)
        {
            // IP Address must be provided
            if (String.IsNullOrEmpty(ipAddress))
            {
                DataHubLog($"Unable to create DataHubSession. IPAddress is missing.");
                return null;
            }
            if (String.IsNullOrEmpty(encryptedWebViewPublicKey))
            {
                DataHubLog($"Unable to create DataHubSession. WVPK is missing.");
                return null;
            }

            Guid originalId;
            Guid.TryParse(originalSessionId, out originalId);
            // A missing or unparsable originalSessionId leaves originalId as Guid.Empty, and no
            // lookup is made. In that case originalSession is null.
            DataHubSession originalSession = originalId != Guid.Empty ? SecurityManager.GetSession(originalId, ipAddress) : null;
            DataHubSession session = SecurityManager.SessionManagement.CreateSessionWithInternalAnonymous(ipAddress, originalSession, originalId) as DataHubSession;
            SecurityManager.InternalInstance.AssociateIpAddressWithSession(session, ipAddress);

            // SessionType becomes WebInternal before the decryption attempt. It therefore stays
            // set even when the key turns out to be bad and an error reply is returned.
            if (session.SecureHandshake.CanDecrypt(SecureHandshake.EncryptionKey.DataHubPrivateKey))
            {
                // Once we can decrypt with DataHubPrivateKey then we no longer need to secure fprintf messages.
                session.SessionType = SessionTypes.WebInternal;

                // Now we can decrypt a message encrypted with DataHubPublicKey
                try
                {
                    // This method could throw an exception if client sent a bad key.
                    session.SecureHandshake.WebViewPublicKey = session.SecureHandshake.DecryptAsString(SecureHandshake.EncryptionKey.DataHubPrivateKey, encryptedWebViewPublicKey);
                    // Failures from DecryptAsString or TestKeys are caught below and returned as a
                    // serialized RequestError rather than null.
                    session.SecureHandshake.TestKeys();
                }
                catch (Exception e)
                {
                    return SecurityManager.SerializeAndReturnString(RequestErrorFactory.Create(e, session, Valrotia.DataHub.Security.Helpers.Diagnostics.GetMethodName()));
                }

                // Now we can send encrypted messages to the user
                if (session.SecureHandshake.CanEncrypt(SecureHandshake.EncryptionKey.WebViewPublicKey))
                {
                    // The session key and IV are each encrypted with the client's public key. The
                    // test data is encrypted with the session key itself, so the client can
                    // decrypt it to the known text and confirm it recovered the key.
                    string encryptedSessionKey = session.SecureHandshake.EncryptAsString(SecureHandshake.EncryptionKey.WebViewPublicKey, session.SecureHandshake.SessionKey.Key);
                    string encryptedSessionKey_IV = session.SecureHandshake.EncryptAsString(SecureHandshake.EncryptionKey.WebViewPublicKey, session.SecureHandshake.SessionKey.IV);
                    string sessionTestData = session.SecureHandshake.EncryptAsString(SecureHandshake.EncryptionKey.SessionKey, "Hello World!");

                    const string responseHeader = @"<c:SessionHandshakeResponse xmlns=""http://schemas.microsoft.com/client/2007"" xmlns:c=""clr-namespace:Valrotia.DataHubWebView;assembly=DataHubWebViewApplicationInfrastructure"" ";
                    const string responseTrailer = @"/>";
                    const string responseKeysAndValues = @"SessionId=""{0}"" IPAddress=""{1}"" OriginalSessionId=""{2}"" SKey=""{3}"" SIV=""{4}"" TestData=""{5}"" ServerVersion=""{6}""";

                    // OriginalSessionId falls back to the new session's own id. Without an
                    // original session, the SessionId and OriginalSessionId attributes are
                    // therefore equal.
                    string outboundMessage = String.Format(responseKeysAndValues, session.SessionId.ToString(), ipAddress, (originalSession?.SessionId ?? session.SessionId).ToString(), encryptedSessionKey, encryptedSessionKey_IV, sessionTestData, SecurityManagerThread.GetVersionMajorMinorRevisionBuild(Version));

                    // The header, the attributes and the trailer are joined with newlines into one
                    // self-closing element.
                    return $"{responseHeader}\n{outboundMessage}\n{responseTrailer}";
                }
            }
            // Do not trigger an error dialog in AspHost--just do not create the session and report failure.
            DataHubLog($"Unable to create DataHubSession. Encryption error.");
            // Reached when the private key cannot decrypt or the client public key cannot encrypt.
            // In both cases no reply payload is produced.
            return null;
        }

        /// <summary>
        /// The evidence is decrypted with the session key when it is marked encrypted. A null
        /// session, or a key that cannot decrypt, leaves it null and fails. An identity is created
        /// and checked with the Password scheme, then a principal is built for the session's IP. On
        /// success, when CanUserConnect allows it, the principal is stored on the session and a
        /// serializable profile copy is returned. Every failure returns null with reason set.
        /// </summary>
        private UserProfile ValidateCredentialsAndReturnUserProfile(DataHubSession session, string organizationName, string userName, string evidence, bool evidenceIsEncrypted, out string reason)
        {
            string plainTextEvidence = null;
            IDataHubIdentity identity = null;
            reason = null;

            if (evidenceIsEncrypted)
            {
                if (session != null && session.SecureHandshake.CanDecrypt(SecureHandshake.EncryptionKey.SessionKey))
                {
                    plainTextEvidence = session.SecureHandshake.DecryptAsString(SecureHandshake.EncryptionKey.SessionKey, evidence);
                }
            }
            else
            {
                plainTextEvidence = evidence;
            }

            if (plainTextEvidence != null)
            {
                try
                {
                    identity = SecurityManager.Authentication.CreateDataHubIdentity(organizationName, userName);
                    if (identity != null)
                    {
                        // The identity is bound to the session before Authenticate runs.
                        identity.SessionId = session.SessionId;
                        if (identity.Authenticate("Password", plainTextEvidence))
                        {
                            var principal = SecurityManager.Authentication.CreateDataHubPrincipal(identity, session.IpAddress.ToString());
                            // A refusal here leaves the reason from CanUserConnect and falls
                            // through to the end. That reason is kept unless the identity is
                            // unrecognized.
                            if (SecurityManager.Authorization.CanUserConnect(principal, session.SessionType, out reason))
                            {
                                session.Principal = principal;
                                // Make a copy--don't disclose inner workings of DataHub identity and principal.
                                return ((IUserProfile)principal).GetSerializableUserProfile();
                            }
                        }
                        else
                        {
                            reason = identity.AuthenticationProhibitedReason;
                        }
                    }
                    else
                    {
                        // Improve diagnostics
                        throw new ArgumentException($"CreateDataHubIdentity returned null for {organizationName}/{userName}.");
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are only logged, including the ArgumentException thrown above for
                    // a null identity. The reason is then settled by the rules below.
                    DataHubLog($"ValidateCredentials failed for '{organizationName}/{userName}'. {ex.Message}");
                }
            }
            else
            {
                DataHubLog($"ValidateCredentials failed for '{organizationName}/{userName}'. {"Evidence is missing or could not be decrypted."}");
            }

            // Don't disclose account state on failure.
            if (identity == null || !identity.IsRecognized)
                reason = "Invalid credentials.";
            // How the reason is chosen: a null or unrecognized identity always gives "Invalid
            // credentials.". A wrong password keeps AuthenticationProhibitedReason. A connect
            // refusal keeps its own reason. Any reason still empty falls back to
            // AuthenticationProhibitedReason.
            if (String.IsNullOrEmpty(reason))
                reason = identity.AuthenticationProhibitedReason;

            return null;
        }

        /// <summary>
        /// Escapes a value as a quoted Lisp string, with all characters considered and not only
        /// special ones.
        /// </summary>
        private string Escq(string s)
        {
            return LispString.EscapedString(s, quoted: true, special_only: false);
        }

        /// <summary>
        /// The same escaping as Escq, but without surrounding quotes. Used for error text and
        /// echoed arguments.
        /// </summary>
        private string Esc(string s)
        {
            return LispString.EscapedString(s, quoted: false, special_only: false);
        }

        /// <summary>
        /// Arguments are command, sessionId, domain and name, and the session is looked up by id
        /// alone. With an empty domain, a DataHub permission is evaluated for the principal, and an
        /// existing web permission counts as granted. Otherwise a data permission is checked within
        /// the domain. Only a granted permission gets a positive reply. A denied one and an unknown
        /// one both report "permission not found".
        /// </summary>
        private string AuthGetPermissionHandler(string[] argv)
        {
            var sessionid = Guid.Empty;
            Guid.TryParse(argv[1], out sessionid);
            if (sessionid == Guid.Empty)
                return $"(error \"-1: ({argv[0]} {Esc(argv[1])}): invalid session id\")";

            var session = SecurityManager.GetSession(sessionid);
            if (session == null)
                return $"(error \"-1: ({argv[0]} {Esc(argv[1])}): session not found\")";

            var domain = argv[2];
            var name = argv[3];

            bool permissionValue = false;
            if (String.IsNullOrEmpty(domain))
            {
                if (Permission.DoesPermissionExist(name))
                {
                    permissionValue = session.Principal.HasDataHubPermission(name, true);
                }
                else if (Permission.DoesWebPermissionExist(name))
                {
                    permissionValue = true;
                }
            }
            else if (Permission.DoesDataPermissionExist(name))
            {
                permissionValue = session.Principal.HasDataPermission(domain, name, true);
            }

            if (permissionValue)
                return $"({argv[0]} {Escq(argv[1])} {Escq(domain)} {name} {(permissionValue ? 1 : 0)})";
            else
                return $"(error \"-1: ({argv[0]} {Esc(argv[1])} {Esc(domain)} {name}): permission not found\")";
        }

        /// <summary>
        /// Creates an internal anonymous session for an optional IP. It then runs
        /// AuthAuthenticateSessionHandler with the session's own organization and user, so no
        /// password check happens. Only the identity IP may be updated, and that handler's reply is
        /// discarded. The reply carries the lowercased user name and the quoted session id.
        /// </summary>
        private string AuthStartSessionHandler(string[] argv)
        {
            var ipAddress = (argv.Length > 1) ? argv[1] : null;
            var session = SecurityManager.SessionManagement.CreateSessionWithInternalAnonymous(ipAddress);
            if (session != null)
            {
                AuthAuthenticateSessionHandler(new string[] { "AuthAuthenticateSession", session.SessionId.ToString(), session.Principal.Identity.OrganizationName, session.Principal.Identity.UserName, session.IpAddress?.ToString(), null, "0" });
                return $"({argv[0]} {session.Principal.Identity.UserName.ToLower()} {Escq(session.SessionId.ToString())})";
            }

            // A null session yields an error naming the fixed Internal/Anonymous account.
            return $"(error \"-1: {argv[0]}: Unable to create session for '{"Internal"}/{"Anonymous"}'\")";
        }

        /// <summary>
        /// Only the session id format is checked. CloseSession is called even for an id with no
        /// session, and any well-formed id gets the reply "t".
        /// </summary>
        private string AuthEndSessionHandler(string[] argv)
        {
            var sessionId = Guid.Empty;
            Guid.TryParse(argv[1], out sessionId);
            if (sessionId == Guid.Empty)
                return $"(error \"-1: ({argv[0]} {Esc(argv[1])}): invalid session id\")";

            SecurityManager.CloseSession(sessionId);
            DataHubLog(LogFacility.DataAccess, LogLevel.Info, $"Closed session {Esc(argv[1])}");

            return "t";
        }

        /// <summary>
        /// Arguments are command, sessionId, organization, user, ip, password and flags, and flags
        /// is not read here. If the organization or user differs from the session principal, the
        /// password is checked and a new principal replaces the old one. Otherwise only the
        /// identity IP may be updated. The IPs must then agree before an authenticated identity
        /// produces the success reply.
        /// </summary>
        private string AuthAuthenticateSessionHandler(string[] argv)
        {
            string reply = null;

            try
            {
                // Find identified session or fail...
                var sessionId = Guid.Empty;
                Guid.TryParse(argv[1], out sessionId);
                if (sessionId == Guid.Empty)
                    throw new SecurityInfrastructureException($"Invalid SessionId {Esc(argv[1])}");

                var session = SecurityManager.GetSession(sessionId);
                if (session == null)
                    throw new SecurityInfrastructureException($"Session {Esc(argv[1])} not found");

                // Validate IP
                IPAddress ipAddress = null;
                // An empty IP argument is allowed. It leaves ipAddress null, and the session's own
                // IP is used instead.
                if (!String.IsNullOrEmpty(argv[4]) && !IPAddress.TryParse(argv[4], out ipAddress))
                    throw new SecurityInfrastructureException($"Invalid IPAddress {argv[4]}");

                // The comparison ignores case. For example, a session for Internal/Anonymous asked
                // about internal/anonymous skips the password check entirely.
                if (!argv[2].Equals(session.Principal.Identity.OrganizationName, StringComparison.InvariantCultureIgnoreCase)
                    || !argv[3].Equals(session.Principal.Identity.UserName, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Attempt to create a new principal by authenticating the user and password...
                    var identity = SecurityManager.Authentication.CreateDataHubIdentity(argv[2], argv[3], true);
                    if (identity == null)
                    {
                        // A null identity only sets reply and execution continues. If the existing
                        // principal is authenticated, the success reply below overwrites this
                        // error. Otherwise reply is not null, so this error is kept.
                        reply = $"(error \"-1: ({argv[0]} {Esc(argv[1])} {Esc(argv[3])}): {_("Could not authenticate user and password")}\")";
                    }
                    else
                    {
                        identity.IpAddress = ipAddress ?? session.IpAddress;
                        string failureReason;
                        if (identity.Authenticate("Password", argv[5], out failureReason))
                        {
                            session.Principal = SecurityManager.Authentication.CreateDataHubPrincipal(identity);
                        }
                        else
                        {
                            reply = $"(error \"-1: ({argv[0]} {Esc(argv[1])} {Esc(argv[3])}): {failureReason}\")";
                            // A failed password returns at once, skipping the IP consistency check
                            // and the success reply.
                            return reply;
                        }
                    }
                }
                else if (ipAddress != null && !ipAddress.Equals(session.Principal.Identity.IpAddress))
                {
                    session.Principal.Identity.IpAddress = ipAddress;
                }

                //
                // Sanity check...
                //
                if (session.IpAddress != null || session.Principal.IpAddress != null || session.Principal.Identity.IpAddress != null)
                {
                    // Once any of the three IPs is set, both principal IPs must equal
                    // session.IpAddress. Any other outcome throws, and the catch below reports
                    // "unable to authenticate".
                    if (!session.IpAddress.Equals(session.Principal.IpAddress)
                        || !session.IpAddress.Equals(session.Principal.Identity.IpAddress))
                        throw new SecurityInfrastructureException("Session.IpAddress does not match Session.Principal.Identity.IpAddress");
                }

                // Reply form: the command, then the quoted session id, user name and principal IP,
                // with the text "null" when the principal has no IP.
                if (session.Principal.Identity.IsAuthenticated)
                {
                    reply = $"({argv[0]} {Escq(session.SessionId.ToString())} {Escq(session.Principal.Identity.UserName)} {Escq(session.Principal.IpAddress?.ToString() ?? "null")})";
                }
                else if (reply == null)
                {
                    string replyReason = $"Session principal is set but identity '{Esc(session.Principal.Identity.FullUserName)}' was not authenticated";
                    reply = $"(error \"-1: ({argv[0]} {Esc(argv[1])} {Esc(argv[3])}): {replyReason}\")";
                }
            }
            catch (Exception e)
            {
                reply = $"(error \"-1: ({argv[0]} {Esc(argv[1])} {Esc(argv[3])}): unable to authenticate ({e.Message})\")";
            }

            return reply;
        }

        /// <summary>
        /// Arguments are command, sessionId and domain. For each data permission in the domain, the
        /// principal's value is checked by Id. Example with one granted permission:
        /// (AuthGetDomainPermissions "id" "dom" (("dom" Cat Name 1))). No permissions yields an
        /// empty inner list "()".
        /// </summary>
        private string AuthGetDomainPermissionsHandler(string[] argv)
        {
            var sessionId = Guid.Empty;
            Guid.TryParse(argv[1], out sessionId);
            if (sessionId == Guid.Empty)
                return $"(error \"-1: ({argv[0]} {Esc(argv[1])}): invalid session id\")";

            var session = SecurityManager.GetSession(sessionId);
            if (session == null)
                return $"(error \"-1: ({argv[0]} {Esc(argv[1])}): session not found\")";

            var domain = argv[2];

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("({0} {1} {2} ", argv[0], Escq(argv[1]), Escq(argv[2]));
            stringBuilder.Append("(");
            foreach (var availablePermission in session.Principal.GetDataPermissions(domain, false))
            {
                var permissionValue = session.Principal.HasDataPermission(domain, availablePermission.Id, false);

                stringBuilder.AppendFormat("({0} {1} {2} {3})", Escq(domain), availablePermission.Category, availablePermission.Name, permissionValue ? 1 : 0);
            }
            stringBuilder.Append("))");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Produces the same nested shape as AuthGetDomainPermissions for DataHub permissions. The
        /// domain is "*" and each entry carries the permission's own Value rather than a 0/1 check.
        /// </summary>
        private string AuthGetPermissionsHandler(string[] argv)
        {
            var sessionId = Guid.Empty;
            Guid.TryParse(argv[1], out sessionId);
            if (sessionId == Guid.Empty)
                return $"(error \"-1: ({argv[0]} {Esc(argv[1])}): invalid session id\")";

            var session = SecurityManager.GetSession(sessionId);
            if (session == null)
                return $"(error \"-1: ({argv[0]} {Esc(argv[1])}): session not found\")";

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("({0} {1} ", argv[0], Escq(argv[1]));
            stringBuilder.Append("(");
            foreach (var permission in session.Principal.GetDataHubPermissions(false))
            {
                // A wildcard domain is used for all permissions
                stringBuilder.AppendFormat("({0} {1} {2} {3})", Escq("*"), permission.Category, permission.Name, permission.Value);
            }
            stringBuilder.Append("))");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Arguments are command, primary session id, new session id and ip. argv[1] is parsed into
        /// originalId and is the primary session, and argv[2] is parsed into id and is the new one.
        /// When every check passes, the primary principal is attached to the new session, and the
        /// reply names the new session, its IP and the user.
        /// </summary>
        private string AuthAssociateWithSessionPrincipalHandler(string[] argv)
        {
            const int expectedNumberOfArguments = 4;
            // Caller must be a trusted plugin...
            string reply;
            // Builds the error template once. The doubled braces leave a literal {0} for each
            // reason. Example: args {"AuthAssociateWithSessionPrincipal", "abc"} gives (error "-1:
            // (AuthAssociateWithSessionPrincipal abc): {0}"). With fewer than two args, Guid.Empty
            // stands in.
            string replyFormat = $"(error \"-1: ({argv?.FirstOrDefault()} {((argv?.Length >= 2) ? argv[1] : Guid.Empty.ToString())}): {{0}}\")";
            string logMessage;
            var logSeverity = DataHubLogSeverity.Debug;

            try
            {
                // The fallback reply, in case no later branch assigns one.
                reply = String.Format(replyFormat, "Unknown reason.");

                // Verify correct number of arguments
                if (argv.Length < expectedNumberOfArguments)
                    return String.Format(replyFormat, "Invalid number of arguments.");

                var stringId = argv[1];
                var stringOriginalId = argv[2];
                var stringIpAddress = argv[3];

                // Validate SessionId and IPAddress...
                Guid originalId;
                if (!Guid.TryParse(stringId, out originalId))
                    return String.Format(replyFormat, "Invalid primary sessionId. Unrecognized Guid.");

                IPAddress ipAddress;
                // An IP that does not parse ends the request before any session lookup.
                if (!stringIpAddress.TryParseIpAddress(out ipAddress))
                    return String.Format(replyFormat, "Invalid ipAddress. Unrecognized format.");

                // Both sessions are looked up with the same IP string taken from the arguments.
                DataHubSession originalSession = SecurityManager.GetSession(originalId, stringIpAddress);
                if (null == originalSession)
                    return String.Format(replyFormat, "Invalid primary sessionId. Unknown session.");

                // Validate SessionId and IPAddress...
                Guid id;
                if (!Guid.TryParse(stringOriginalId, out id))
                    return String.Format(replyFormat, "Invalid new sessionId. Unrecognized Guid.");

                DataHubSession session = SecurityManager.GetSession(id, stringIpAddress);
                if (null == session)
                    return String.Format(replyFormat, "Invalid new sessionId. Unknown session.");

                // Information level is used when the new session has no principal or a special
                // identity, Debug otherwise.
                logSeverity = session.Principal == null || session.Principal.Identity.IsSpecial ? DataHubLogSeverity.Information : DataHubLogSeverity.Debug;

                // The new session's IP may change only while its principal is absent or special
                // and its current IP is null or localhost. object.Equals tolerates a null on
                // either side.
                if (!object.Equals(session.IpAddress, ipAddress))
                {
                    if (session.Principal != null && session.Principal.Identity != null && !session.Principal.Identity.IsSpecial)
                        return String.Format(replyFormat, "Invalid request to upgrade ip address. New session principal is not special.");

                    if (!session.IpAddress.IsNullOrLocalhost())
                        return String.Format(replyFormat, "Invalid request to upgrade ip address. New session ip address is not null or localhost.");

                    DataHubLog(DataHubLogFacility.DataAccess, (int)logSeverity, $"Changing ip address associated with session {session.SessionId} ({(session.Principal != null ? session.Principal.Identity.FullUserName : "null identity")}): ip address {session.IpAddress} => {ipAddress}");

                    // If session.IpAddress is not null, it should equal to ipAddress or this SecurityMain logic is broken.
                    // Setting the IpAddress directly instead of calling ResetSessionPrincipalIpAddress because ResetSessionPrincipalIpAddress will result in an infinite loop.
                    session.ForceUpdateIpAddress(ipAddress);
                }

                // Double check that primary session principal is valid
                if (originalSession.Principal == null || originalSession.Principal.Identity == null)
                    return String.Format(replyFormat, "Invalid principal for primary session. Principal or identity is null.");
                if (!(originalSession.Principal is DataHubPrincipal))
                    return String.Format(replyFormat, "Invalid principal for primary session. Principal must be an authenticated DataHubPrincipal.");
                if (!originalSession.Principal.Identity.IsAuthenticated || !(originalSession.Principal is DataHubPrincipal))
                    return String.Format(replyFormat, $"Invalid principal for primary session. Identity is not authenticated ({originalSession.Principal.Identity.FullUserName}).");
                if (!originalSession.Principal.IpAddress.Equals(session.IpAddress))
                    return String.Format(replyFormat, $"Invalid ipAddress for cloned session. IpAddress ({session.IpAddress}) argument does not match ipAddress of primary principal ({originalSession.Principal.IpAddress}).");

                logMessage = String.Format("Associating data connection {0} ({1}) with primary session {4}: identity {2} => {3}",
                    session.SessionId, session.IpAddress != null ? session.IpAddress.ToString() : "null ip",
                    session.Principal != null ? session.Principal.Identity.FullUserName : "null",
                    originalSession.Principal != null ? originalSession.Principal.Identity.FullUserName : "null", originalSession.SessionId);

                // The new session now shares the primary principal and remembers the primary
                // session's id.
                SecurityManager.Authentication.AssociatePrincipalWithSession(id, originalSession.Principal);
                session.OriginalSessionId = originalId;

                reply = $"({argv[0]} {Escq(session.SessionId.ToString())} {Escq(session.IpAddress.ToString())} {Escq(session.Principal.Identity.FullUserName)})";
            }
            catch (Exception e)
            {
                // The exception message is escaped as a quoted string in the reply and reused as
                // the log text.
                reply = String.Format(replyFormat, Escq(e.Message));
                logMessage = reply;
                Debug.Assert(false, $"Internal Exception--this probably should not happend: {e.Message}");
            }

            // Only the success path and the exception path reach this log call. Every early return
            // above skips it.
            DataHubLog(DataHubLogFacility.DataAccess, (int)logSeverity, logMessage);

            return reply;
        }

        /// <summary>
        /// Arguments are command, identity name and permission. A DataHub permission is evaluated
        /// for a principal built from that identity, and only when the identity is recognized. An
        /// existing web permission counts as granted. A reply other than "permission not found"
        /// appears only when the value is true.
        /// </summary>
        private string AuthUserHasPermissionHandler(string[] argv)
        {
            var identityName = argv[1];
            var permissionString = argv[2];

            var permissionValue = false;
            if (Permission.DoesPermissionExist(permissionString))
            {
                var identity = SecurityManager.Authentication.CreateDataHubIdentity(identityName);
                if (identity.IsRecognized) {
                    permissionValue = SecurityManager.Authentication.CreateDataHubPrincipal(identity).HasDataHubPermission(permissionString, true);
                }
            }
            else if (Permission.DoesWebPermissionExist(permissionString))
            {
                permissionValue = true;
            }

            if (permissionValue)
                return $"({argv[0]} {identityName} {permissionString} {(permissionValue ? 1 : 0)})";
            else
                return $"(error \"-1: ({argv[0]} {identityName} {permissionString}): permission not found\")";
        }

        /// <summary>
        /// Looks up the stored value for the user and realm. The reply carries it as a quoted
        /// string, and a null result gives the "not found" error.
        /// </summary>
        private string AuthGetUserRealmHashHandler(string[] argv)
        {
            var user = argv[1];
            var realm = argv[2];

            var hash = DataOperator.Selector.SelectUserRealmPassword(user, realm);
            if (hash != null)
                return $"({argv[0]} {user} {realm} {Escq(hash)})";
            else
                return $"(error \"-1: ({argv[0]} {user} {realm}): password for user/realm not found\")";
        }

        /// <summary>
        /// Requires an authenticated principal on the session. When encrypted, both values are
        /// decrypted with the session key, and a key that cannot decrypt leaves them null, so the
        /// method returns false. Only the new value is tested for null. The current one is passed
        /// on as it is to ConfirmCurrentPasswordAndChange.
        /// </summary>
        bool ChangeUserPassword(DataHubSession session, string currentEvidence, string newEvidence, bool evidenceIsEncrypted = true)
        {
            if (session != null && session.Principal != null && session.Principal.Identity != null && session.Principal.Identity.IsAuthenticated)
            {
                string plainTextNewEvidence = null;
                string plainTextCurrentEvidence = null;

                if (evidenceIsEncrypted)
                {
                    if (session != null && session.SecureHandshake.CanDecrypt(SecureHandshake.EncryptionKey.SessionKey))
                    {
                        plainTextCurrentEvidence = session.SecureHandshake.DecryptAsString(SecureHandshake.EncryptionKey.SessionKey, currentEvidence);
                        plainTextNewEvidence = session.SecureHandshake.DecryptAsString(SecureHandshake.EncryptionKey.SessionKey, newEvidence);
                    }
                }
                else
                {
                    plainTextCurrentEvidence = currentEvidence;
                    plainTextNewEvidence = newEvidence;
                }

                if (plainTextNewEvidence != null)
                {
                    return session.Principal.Identity.ConfirmCurrentPasswordAndChange(plainTextCurrentEvidence, plainTextNewEvidence);
                }
            }

            return false; // Could not change the password.
        }

        /// <summary>
        /// An empty type is treated like a missing one and returns all permissions. "DataHub",
        /// "Data" and "Web" match exactly, so "data" takes the error branch. The context is used
        /// only for Data and Web. A session without a principal yields null.
        /// </summary>
        private string GetPermissionRecord(DataHubSession session, string permissionType, string context)
        {
            if (permissionType == String.Empty)
                permissionType = null;

            if (session != null && session.Principal != null && session != null)
            {
                PermissionRecord permissionRecord = new PermissionRecord();
                permissionRecord.Identity = ((IDataHubSessionTargetPrincipal)session).Identity.FullUserName;
                switch (permissionType)
                {
                    case null:
                        {
                            var permissions = session.Principal.GetAllPermissions(false);
                            var serializedPermissions = SecurityManager.Authorization.CreateSerializedPermissionsWithShadowedUris(permissions);
                            permissionRecord.Permissions.AddRange(serializedPermissions);
                            break;
                        }
                    case "DataHub":
                        {
                            var dataHubPermissions = session.Principal.GetDataHubPermissions(false);
                            var serializedDataHubPermissions = SecurityManager.Authorization.CreateSerializedPermissionsWithShadowedUris(dataHubPermissions);
                            permissionRecord.Permissions.AddRange(serializedDataHubPermissions);
                            break;
                        }
                    case "Data":
                        {
                            var dataPermissions = session.Principal.GetDataPermissions(context, false);
                            var serializedDataPermissions = SecurityManager.Authorization.CreateSerializedPermissionsWithShadowedUris(dataPermissions);
                            permissionRecord.Permissions.AddRange(serializedDataPermissions);
                            break;
                        }
                    case "Web":
                        {
                            var webPermissions = session.Principal.GetWebPermissions(context, false);
                            var serializedWebPermissions = SecurityManager.Authorization.CreateSerializedPermissionsWithShadowedUris(webPermissions);
                            permissionRecord.Permissions.AddRange(serializedWebPermissions);
                            break;
                        }
                    default:
                        {
                            var reason = $"GetPermissions request failed. Unexpected permission type ('{permissionType}').";
                            DataHubLog(LogFacility.DataAccess, LogLevel.Error, reason);
                            return $"(error \"-1: {reason}\")";
                        }
                }

                return SecurityManager.SerializeAndReturnString(permissionRecord);
            }

            return null; // Could not create a permission record.
        }

        /// <summary>
        /// Returns the first column of the first row as an int. No table or no rows yields -1,
        /// which cannot be told apart from a stored -1.
        /// </summary>
        public int GetOneInt(SQLiteDatabaseBase db, string query)
        {
            var obj = GetOneObject(db, query);
            if (obj != null)
                return Convert.ToInt32(obj);
            else
                return -1;
        }

        /// <summary>
        /// Returns the first column of the first row as a string, or null when the query returns no
        /// table or no rows.
        /// </summary>
        public string GetOneString(SQLiteDatabaseBase db, string query)
        {
            var obj = GetOneObject(db, query);
            if (obj != null)
                return Convert.ToString(obj);
            else
                return null;
        }

        /// <summary>
        /// Reads only row 0, column 0. Any further rows and columns are ignored.
        /// </summary>
        public object GetOneObject(SQLiteDatabaseBase db, string query)
        {
            var table = db.Query(query);
            if (table != null && table.Rows.Count > 0)
            {
                var row = table.Rows[0];
                return row[0];
            }
            return null;
        }

        /// <summary>
        /// Returns the first column of every row. No table or no rows gives an empty list rather
        /// than null.
        /// </summary>
        public IEnumerable<object> GetOneColumn(SQLiteDatabaseBase db, string query)
        {
            IEnumerable<object> column = new List<object>();
            var table = db.Query(query);

            if (table != null && table.Rows.Count > 0)
            {
                column = table.Rows.Select(x => x[0]);
            }

            return column;
        }
    }
}
