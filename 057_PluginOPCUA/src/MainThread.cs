/*
 * Runs an OPC UA plugin. On activation it reads the plugin's settings file, builds an OPC UA
 * client application instance with its certificate stores, and creates or checks the application
 * certificate. It then starts the server and client worker threads through InitialConfiguration.
 * Later changes come from the configuration window (OnApplyConfig), host commands
 * (ProcessDataHubCommand) or SafeApplyNewConfig. All of them end in FullyApplyConfig, which
 * compares the new settings with m_pluginConfig and starts, stops or reconfigures only the parts
 * that differ. Running workers are tracked in MyThread fields on the live configuration objects,
 * and their termination events are moved to the main thread, where those references are cleared.
 * The certificate methods queue CertificateCommand lists, run them through
 * ConfigurationExecutor.ExecuteExternal and treat a non-zero exit code as failure; they depend on
 * the static ApplicationInstance, which is set only at the end of InitializeClientAndServer.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Valrotia;
using DataHubPlugin;
using Opc.Ua;
using Opc.Ua.Configuration;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Plugin entry class for the host. The constructor writes each new instance into the static
    /// Current, so Current refers to the most recently constructed object.
    /// </summary>
    public class MainThread : PluginClass
    {
        /// <summary>
        /// Base OPC UA application instance built in InitializeClientAndServer. It is passed to the
        /// configuration window and to every worker thread, and it is published through the static
        /// ApplicationInstance once initialization ends.
        /// </summary>
        private ApplicationInstance m_appInstance;
        /// <summary>
        /// Currently applied configuration. FullyApplyConfig replaces it with a clone, and it is
        /// the object whose OpcUaServer.MyThread and per-connection MyThread fields track the live
        /// worker threads.
        /// </summary>
        private OpcUaConfiguration m_pluginConfig;
        /// <summary>
        /// Working copy for the UABeginEdit / UAEnable / UAApplyEdit command sequence. Null means
        /// no edit session is open, and CheckIsEditing rejects edit commands in that state.
        /// </summary>
        private OpcUaConfiguration m_editConfig;
        /// <summary>
        /// Non-null only between OnInitConfig and OnDestroyConfig. Every method that pushes state
        /// to the window checks it for null first.
        /// </summary>
        private OpcUaConfigWindow m_configurationWindow;
        /// <summary>
        /// Shared with the configuration window and the worker threads. ApplyServerConfig refreshes
        /// its groups from the applied configuration.
        /// </summary>
        private UserIdentityManager m_userIdManager;
        /// <summary>
        /// Created with a reference to this plugin and handed on to the window and the worker
        /// threads.
        /// </summary>
        private HostSearcher m_hostSearcher;

        // for debugging
        public OpcUaLogTraceThread m_logTraceThread;

        /// <summary>
        /// One connection manager shared by every worker thread through ThreadClassArgument.
        /// </summary>
        private OpcUaConnectionManager m_connectionManager = new OpcUaConnectionManager();
        /// <summary>
        /// Its ValidateHttps method is registered as the "opcua" certificate callback during
        /// initialization. The same object is also given to the window and to the worker threads.
        /// </summary>
        private HttpsClientValidator m_httpsCertValidator = new HttpsClientValidator();
        /// <summary>
        /// Null until InitializeClientAndServer reaches its end. The certificate methods test it
        /// for null to detect that initialization has not finished.
        /// </summary>
        public static ApplicationInstance ApplicationInstance { get; private set; }
        /// <summary>
        /// Pending certificate commands for the server. ApplyServerConfig writes them to a
        /// temporary file for an external process, and the list is cleared after a server start, a
        /// stop or a restart.
        /// </summary>
        private CommandList m_externalCommands = new CommandList();

        /// <summary>
        /// Set by the constructor. Gives static code access to the plugin object.
        /// </summary>
        public static MainThread Current;

        /// <summary>
        /// Sets the host-facing identity fields before the host calls any override.
        /// </summary>
        public MainThread()
        {
            m_HaveConfig = true;
            m_PluginName = "OPCUA";
            m_IconLabel = "OPC UA";
            m_TranslationDomain = "opcua";
            m_LicenseAbbrev = "OUA";
            m_IconFile = "Plugin_OPCUA.bmp";

            // Each construction overwrites the previous value.
            Current = this;
        }

        /// <summary>
        /// Copied into ApplicationConfiguration.ProductUri during initialization.
        /// </summary>
        public string ProductUri => "http://www.vendor.example";
        public OpcUaConfiguration PluginConfiguration => m_pluginConfig;
        /// <summary>
        /// Copy of m_ConfigFile, set at the start of InitializeClientAndServer.
        /// UpdateCertificateSubjectName writes the settings to this path.
        /// </summary>
        public static string ConfigFile { get; private set; }

        /// <summary>
        /// Initialization is skipped while m_IsConfigRun is set, and in that case m_pluginConfig
        /// and m_appInstance are not assigned here.
        /// </summary>
        public override void OnActivatePlugin()
        {
            if (!m_IsConfigRun) InitializeClientAndServer();
        }

        /// <summary>
        /// Removes only the validator registered under the "opcua" key. Worker threads are not
        /// stopped here.
        /// </summary>
        public override void OnDeactivatePlugin()
        {
            CertificateHelper.RemoveCertificateValidator("opcua");
        }

        /// <summary>
        /// Labels are set once the host has finished loading, so the translation lookup in
        /// SetLabels uses the loaded translation domain.
        /// </summary>
        public override void OnLoadComplete(string commandline)
        {
            SetLabels();
        }

        private void SetLabels()
        {
            // Config Replacements
            m_ConfigLabel = this._("OPC Unified Architecture (UA) Configuration");
        }

        /// <summary>
        /// Builds the plugin's OPC UA state in a fixed order: read settings, register commands,
        /// start the log trace thread, create the shared helpers, configure the application
        /// instance, then apply the initial configuration. Any exception inside the try block is
        /// only traced. Execution still reaches the end, so ApplicationInstance is published and
        /// InitialConfiguration runs even when the setup stopped partway.
        /// </summary>
        public void InitializeClientAndServer()
        {
            // The static copy lets static helpers and UpdateCertificateSubjectName find the same
            // file.
            ConfigFile = m_ConfigFile;
            RegistryAccesser.RegistryPath = HKCURegistryKey;
            // ReadConfigFile fills in defaults for every certificate store, so the code below can
            // read the Primary store fields without null checks.
            m_pluginConfig = ReadConfigFile(m_ConfigFile);

            // Registers the command names and argument counts that ProcessDataHubCommand later
            // handles.
            AddDataHubCommands();

            // The trace thread is started with a null argument, unlike the workers created through
            // CreateWorkerThread.
            m_logTraceThread = (OpcUaLogTraceThread) InstantiateThread(typeof(OpcUaLogTraceThread).FullName, null);

            m_userIdManager = new UserIdentityManager();
            m_hostSearcher = new HostSearcher(this);
            // The identity manager class reaches the settings database through this static
            // delegate. Any instance created later, such as those in the certificate methods, uses
            // it too.
            UserIdentityManager.OpenSettingsDatabase = OpenSettingsDatabase;

            try
            {

                // Add certificate validator that allows https to bypass http validation
                CertificateHelper.AddCertificateValidator("opcua", ".+", m_httpsCertValidator.ValidateHttps);
                // Collects the store commands produced by certificate creation and checks in this
                // method. They are run together in one external batch near the end.
                IList<CertificateCommand> externalCommands = new List<CertificateCommand>();

                // Create ApplicationInstance
                m_appInstance = new ApplicationInstance();
                // Spaces are stripped from the product name to form the section name; for example
                // "Data Hub" becomes "DataHub".
                m_appInstance.ConfigSectionName = m_ProductName.Replace(" ", "");
                // The configuration is loaded from m_ConfigDir first, and the lines below then
                // override its name, type and product URI.
                m_appInstance.LoadApplicationConfiguration(false, m_ConfigDir);

                // Create ApplicationConfiguration
                m_appInstance.ApplicationName = m_ProductName;
                // The type is forced to Client on both the instance and its configuration, and
                // Validate below is called with this type.
                m_appInstance.ApplicationType = ApplicationType.Client;
                m_appInstance.ApplicationConfiguration.ApplicationType = ApplicationType.Client;
                m_appInstance.ApplicationConfiguration.ApplicationName = m_ProductName;
                m_appInstance.ApplicationConfiguration.ProductUri = ProductUri;

                // Validate runs before the validator and the certificate identifiers are replaced,
                // so it checks the loaded configuration with the new name and type.
                m_appInstance.ApplicationConfiguration.Validate(m_appInstance.ApplicationConfiguration.ApplicationType);

                // The custom validator replaces the default one. Update loads the store settings
                // into it.
                m_appInstance.ApplicationConfiguration.CertificateValidator = new DataHubCertificateValidator();
                m_appInstance.ApplicationConfiguration.CertificateValidator.Update(
                    m_appInstance.ApplicationConfiguration.SecurityConfiguration);

                // Initialize ApplicationCertificate
                m_appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate =
                    new CertificateIdentifier();
                // The application certificate always lives in a directory store at
                // CertificateStores\MachineDefault under m_ConfigDir. Its subject comes from the
                // plugin settings, which hold an empty string on a first run.
                m_appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.StoreType = "Directory";
                m_appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.StorePath =
                    Path.Combine(m_ConfigDir, "CertificateStores\\MachineDefault");
                m_appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.SubjectName =
                    m_pluginConfig.SecurityConfiguration.CertificateSubjectName;

                // Initialize TrustedPeerCertificates
                m_appInstance.ApplicationConfiguration.SecurityConfiguration.TrustedPeerCertificates.StoreType =
                    m_pluginConfig.SecurityConfiguration.TrustedPeerCertificates.Primary.StoreType;
                // MakeRelativePath moves a saved path that contains a CertificateStores segment
                // under the current configuration directory.
                m_appInstance.ApplicationConfiguration.SecurityConfiguration.TrustedPeerCertificates.StorePath =
                    MakeRelativePath(m_pluginConfig.SecurityConfiguration.TrustedPeerCertificates.Primary.StorePath);
                // Only directory stores need a folder. The helper is called with its last flag set
                // so the folder is created, and its returned path is discarded, so StorePath keeps
                // the value assigned above.
                if (m_appInstance.ApplicationConfiguration.SecurityConfiguration.TrustedPeerCertificates.StoreType ==
                    "Directory")
                {
                    Utils.GetAbsoluteDirectoryPath(
                        m_appInstance.ApplicationConfiguration.SecurityConfiguration.TrustedPeerCertificates.StorePath,
                        false, false, true);
                }

                // Initialize TrustedIssuerCertificates
                m_appInstance.ApplicationConfiguration.SecurityConfiguration.TrustedIssuerCertificates.StoreType =
                    m_pluginConfig.SecurityConfiguration.TrustedIssuerCertificates.Primary.StoreType;
                // Same path rebasing and folder creation as for the trusted peer store.
                m_appInstance.ApplicationConfiguration.SecurityConfiguration.TrustedIssuerCertificates.StorePath =
                    MakeRelativePath(m_pluginConfig.SecurityConfiguration.TrustedIssuerCertificates.Primary.StorePath);
                if (
                    m_appInstance.ApplicationConfiguration.SecurityConfiguration.TrustedIssuerCertificates.StoreType ==
                    "Directory")
                {
                    Utils.GetAbsoluteDirectoryPath(
                        m_appInstance.ApplicationConfiguration.SecurityConfiguration.TrustedIssuerCertificates.
                            StorePath, false, false, true);
                }

                // Initialize RejectedCertificateStore
                m_appInstance.ApplicationConfiguration.SecurityConfiguration.RejectedCertificateStore.StoreType =
                    m_pluginConfig.SecurityConfiguration.RejectedCertificateStore.Primary.StoreType;
                // Same handling for the rejected store, which is used further down to find
                // duplicate certificates.
                m_appInstance.ApplicationConfiguration.SecurityConfiguration.RejectedCertificateStore.StorePath =
                    MakeRelativePath(m_pluginConfig.SecurityConfiguration.RejectedCertificateStore.Primary.StorePath);
                if (m_appInstance.ApplicationConfiguration.SecurityConfiguration.RejectedCertificateStore.StoreType == "Directory")
                {
                    Utils.GetAbsoluteDirectoryPath(
                        m_appInstance.ApplicationConfiguration.SecurityConfiguration.RejectedCertificateStore.StorePath,
                        false, false, true);
                }

                // If ApplicationCertificate doesn't exist create new one
                if (m_appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.Find(true) ==
                    null)
                {
                    // Find(true) looks for the certificate together with its private key. When
                    // none is found, a 2048-bit certificate valid for 600 months (50 years) is
                    // created. Its subject is stored in the plugin settings so the next start
                    // searches for the same subject. Binding commands for the server endpoints are
                    // queued, and the settings file is rewritten.
                    ushort keySize = 2048;
                    ushort lifeTimeInMonths = 600;
                    X509Certificate2 certificate = ApplicationInstance.CreateApplicationInstanceCertificate(
                        m_appInstance.ApplicationConfiguration, keySize, lifeTimeInMonths, ref externalCommands);
                    m_pluginConfig.SecurityConfiguration.CertificateSubjectName = certificate.Subject;
                    OpcUaUtils.AddSslBindingCertificateCommand(
                        m_pluginConfig.OpcUaServer.Endpoints,
                        m_appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate, certificate,
                        externalCommands);

                    WriteConfigFile();
                }

                // Initializing stays true for the rest of the try block while the validator
                // reloads the updated stores. The finally block resets it even when an exception
                // occurs.
                m_appInstance.ApplicationConfiguration.CertificateValidator.Initializing = true;
                m_appInstance.ApplicationConfiguration.CertificateValidator.Update(
                    m_appInstance.ApplicationConfiguration.SecurityConfiguration);

                // Set a secondary store to use as a trusted cert store if desired
                CertificateStore uaCertstore = new CertificateStore();
                // The secondary trusted peer store is always set to the Windows store
                // LocalMachine\UA Applications. This overwrites any secondary store in the loaded
                // settings, and the change stays in m_pluginConfig.
                uaCertstore.StoreType = "Windows";
                uaCertstore.StorePath = "LocalMachine\\UA Applications";
                m_pluginConfig.SecurityConfiguration.TrustedPeerCertificates.Secondary = uaCertstore;

                // The plugin-side store setting is copied into an SDK identifier because the
                // validator and the instance take that type.
                Opc.Ua.CertificateStoreIdentifier csi = new Opc.Ua.CertificateStoreIdentifier();
                csi.StoreType = m_pluginConfig.SecurityConfiguration.TrustedPeerCertificates.Secondary.StoreType;
                csi.StorePath = m_pluginConfig.SecurityConfiguration.TrustedPeerCertificates.Secondary.StorePath;

                m_appInstance.ApplicationConfiguration.CertificateValidator.SetTrustedSecondaryCertificateStore(csi);
                // Keeping the identifier on the instance lets UpdateApplicationCertificate later
                // add new certificates to this secondary store too.
                m_appInstance.TrustedSecondaryPeerCertificates = csi;

                // Secondary issuer and rejected stores from the settings are never applied; their
                // presence is only traced.
                if (m_pluginConfig.SecurityConfiguration.TrustedIssuerCertificates.Secondary != null)
                {
                    Utils.Trace(Utils.TraceMasks.StackTrace, "The trusted issuer certificates secondary setting will not be used.");
                }

                if (m_pluginConfig.SecurityConfiguration.RejectedCertificateStore.Secondary != null)
                {
                    Utils.Trace(Utils.TraceMasks.StackTrace, "The rejected certificates secondary setting will not be used.");
                }

                // check or create a default certificate for the application.
                if (m_appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate == null ||
                    m_appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.Certificate == null)
                {
                    // This second check covers a null identifier or an identifier whose
                    // Certificate was not loaded. Unlike the first branch, the subject is saved
                    // through UpdateCertificateSubjectName, which also writes the file and informs
                    // a running server thread; a failure is only traced.
                    ushort keySize = 2048;
                    ushort lifeTimeInMonths = 600;
                    X509Certificate2 existCertificate = ApplicationInstance.CreateApplicationInstanceCertificate(
                        m_appInstance.ApplicationConfiguration, keySize, lifeTimeInMonths, ref externalCommands);
                    string message = null;
                    if (!UpdateCertificateSubjectName(existCertificate.Subject, out message))
                    {
                        Utils.Trace(Utils.TraceMasks.Error, message);
                    }
                }

                // This check can append more commands to externalCommands, which is why the batch
                // is run only after it.
                m_appInstance.CheckApplicationInstanceCertificate(false, 0, m_PluginName, ref externalCommands);

                //Assign the options of certificate validation
                var validator = m_appInstance.ApplicationConfiguration.CertificateValidator as DataHubCertificateValidator;
                // The cast relies on the numeric values of the plugin's ValidationOptions matching
                // CertificateValidationOptions. The property is written only when it differs. If
                // the validator is not a DataHubCertificateValidator, the options are left
                // unchanged.
                if (validator != null)
                {
                    if (validator.ValidationOptions != (CertificateValidationOptions) m_pluginConfig.SecurityConfiguration.ValidationOptions)
                    {
                        validator.ValidationOptions =
                            (CertificateValidationOptions) m_pluginConfig.SecurityConfiguration.ValidationOptions;
                    }
                }

                // Make external calls to the Windows certificate store if required.
                if (externalCommands.Count > 0)
                {
                    // Adding a certificate to a trusted store should remove it from the rejected
                    // store. For each Add aimed at any other store, the rejected store is searched
                    // by thumbprint, and a Delete is queued when the certificate is found. For
                    // example, an Add to the trusted peer store for a certificate already held as
                    // rejected also yields a Delete against the rejected store.
                    CertificateStoreIdentifier rejectedCsi = new CertificateStoreIdentifier()
                        {
                            StoreType =
                                m_appInstance.ApplicationConfiguration.SecurityConfiguration.RejectedCertificateStore.
                                    StoreType,
                            StorePath =
                                m_appInstance.ApplicationConfiguration.SecurityConfiguration.RejectedCertificateStore.
                                    StorePath
                        };

                    // Extra commands are gathered separately because adding to externalCommands
                    // while enumerating it would throw InvalidOperationException.
                    var addCommands = new List<CertificateCommand>();
                    foreach (var command in externalCommands)
                    {
                        if (command.StoreId.StorePath != rejectedCsi.StorePath)
                        {
                            //To avoid duplicating the certificates, Delete the certificate whose location is different from the RejectedCertificateStore 
                            if (command.CommandAction == CertificateCommandAction.Add)
                            {
                                // The store is opened and disposed once per Add command.
                                using (var ts = rejectedCsi.OpenStore(true))
                                {
                                    var tcert = new X509Certificate2(command.CertificateRawData);
                                    if (ts.FindByThumbprint(tcert.Thumbprint) != null)
                                    {
                                        var dcmd = new CertificateCommand()
                                        {
                                            CommandAction = CertificateCommandAction.Delete,
                                            CertificateRawData = tcert.RawData
                                        };
                                        dcmd.SetCertificateStore(rejectedCsi);
                                        addCommands.Add(dcmd);
                                    }
                                }
                            }
                        }
                    }

                    foreach (var addCommand in addCommands)
                    {
                        externalCommands.Add(addCommand);
                    }

                    // The exit code of the batch is ignored here, unlike in the certificate
                    // methods further down.
                    ConfigurationExecutor.ExecuteExternal(externalCommands);
                }
            }
            catch (Exception e)
            {
                // Only the message is traced. The method continues below, so the instance is still
                // published and the initial configuration applied.
                Utils.Trace(Utils.TraceMasks.Error, "Initialize error : {0}", e.Message);
            }
            finally
            {
                // The null checks cover a failure that happens before the validator is assigned.
                if (m_appInstance.ApplicationConfiguration != null &&
                    m_appInstance.ApplicationConfiguration.CertificateValidator != null)
                {
                    m_appInstance.ApplicationConfiguration.CertificateValidator.Initializing = false;
                }
            }
            // From here on, the static ApplicationInstance lets the certificate methods run.
            ApplicationInstance = m_appInstance;
            // Starts the workers with no previous configuration to compare against.
            InitialConfiguration(m_pluginConfig);
        }
        /// <summary>
        /// Moves a certificate store path that contains a "CertificateStores" segment under the
        /// current configuration directory. The match ignores case and treats backslashes as
        /// slashes, but the kept tail comes from the original string. For example,
        /// "D:\Old\CertificateStores\UA Applications" becomes Path.Combine(m_ConfigDir,
        /// "CertificateStores\UA Applications"). A path without the segment, such as
        /// "LocalMachine\CA", is returned unchanged.
        /// </summary>
        private string MakeRelativePath(string path)
        {
            // Path.Combine with a single argument returns it unchanged, so the search text is
            // "certificatestores".
            string LOWER_SEARCH = Path.Combine("CertificateStores").Replace("\\", "/").ToLowerInvariant();
            int index = path.ToLowerInvariant().Replace("\\", "/").IndexOf(LOWER_SEARCH);
            // A match at index 0 also counts, so a relative "CertificateStores/..." path is
            // rebased too.
            if (index >= 0)
            {
                path = Path.Combine(m_ConfigDir, path.Substring(index));
            }
            return path;
        }

        private string DefaultServerEndpointName
        {
            // Every character other than letters, digits and underscore is removed before the
            // suffix is appended; for example "Data Hub-2" gives "DataHub2/DataAccess".
            get { return Regex.Replace(m_ProductName, "[^a-zA-Z0-9_]", "") + "/DataAccess"; }
        }

        /// <summary>
        /// Reads the settings file, or builds defaults when it is absent or unreadable. It then
        /// back-fills every section the rest of the class expects to be present, so callers such as
        /// InitializeClientAndServer can read the stores without null checks. The configuration
        /// window also reaches this method through its ReadConfigFromFile delegate.
        /// </summary>
        public OpcUaConfiguration ReadConfigFile(string configFilePath)
        {
            OpcUaConfiguration pluginConfig = null;

            // read from the config file if it exists, otherwise make a default one.
            if (File.Exists(configFilePath))
                pluginConfig = ReadConfigFile<OpcUaConfiguration>(configFilePath);

            // Null here means the file is missing or the generic reader returned nothing. Either
            // way the defaults are built.
            if (pluginConfig == null)
            {
                pluginConfig = new OpcUaConfiguration();
                pluginConfig.OpcUaServer.ServerName = DefaultServerEndpointName;
                pluginConfig.OpcUaServer.AutoAcceptUntrustedCertificate = false;
            }

            // Add necessary configuration properties that didn't already exist in the older config files
            if (pluginConfig.OpcUaServer.AlarmDomains.Count == 0)
            {
                // A list with no entries gets the single default domain "OPCAE". An existing
                // non-empty list is kept as it is.
                pluginConfig.OpcUaServer.AlarmDomains.Add("OPCAE");
            }

            if (pluginConfig.SecurityConfiguration == null)
            {
                pluginConfig.SecurityConfiguration = new CustomSecurityConfiguration();
                // An empty subject makes the certificate lookup during initialization fall through
                // to creating a new certificate.
                pluginConfig.SecurityConfiguration.CertificateSubjectName = "";
            }

            // Any missing piece, whether the store object, its Primary, its type or its path,
            // replaces the whole store object. Only the path is then set; the type is whatever a
            // new SecurityCertificateStore holds.
            if ((pluginConfig.SecurityConfiguration.TrustedPeerCertificates == null) ||
                (pluginConfig.SecurityConfiguration.TrustedPeerCertificates.Primary == null) ||
                (string.IsNullOrEmpty(pluginConfig.SecurityConfiguration.TrustedPeerCertificates.Primary.StoreType)) ||
                (string.IsNullOrEmpty(pluginConfig.SecurityConfiguration.TrustedPeerCertificates.Primary.StorePath)))
            {
                pluginConfig.SecurityConfiguration.TrustedPeerCertificates = new SecurityCertificateStore();
                pluginConfig.SecurityConfiguration.TrustedPeerCertificates.Primary.StorePath =
                    Path.Combine(m_ConfigDir, "CertificateStores/UA Applications");

            }

            // Same replacement rule for the rejected store, defaulting to RejectedCertificates
            // under the configuration directory.
            if ((pluginConfig.SecurityConfiguration.RejectedCertificateStore == null) ||
                (pluginConfig.SecurityConfiguration.RejectedCertificateStore.Primary == null) ||
                (string.IsNullOrEmpty(pluginConfig.SecurityConfiguration.RejectedCertificateStore.Primary.StoreType)) ||
                (string.IsNullOrEmpty(pluginConfig.SecurityConfiguration.RejectedCertificateStore.Primary.StorePath)))
            {
                pluginConfig.SecurityConfiguration.RejectedCertificateStore = new SecurityCertificateStore();
                pluginConfig.SecurityConfiguration.RejectedCertificateStore.Primary.StorePath =
                    Path.Combine(m_ConfigDir, "CertificateStores/RejectedCertificates");
            }

            // Unlike the other two stores, the issuer store defaults to the Windows store
            // LocalMachine\CA, with both type and path set.
            if ((pluginConfig.SecurityConfiguration.TrustedIssuerCertificates == null) ||
                (pluginConfig.SecurityConfiguration.TrustedIssuerCertificates.Primary == null) ||
                (string.IsNullOrEmpty(pluginConfig.SecurityConfiguration.TrustedIssuerCertificates.Primary.StoreType)) ||
                (string.IsNullOrEmpty(pluginConfig.SecurityConfiguration.TrustedIssuerCertificates.Primary.StorePath)))
            {
                pluginConfig.SecurityConfiguration.TrustedIssuerCertificates = new SecurityCertificateStore();
                pluginConfig.SecurityConfiguration.TrustedIssuerCertificates.Primary.StoreType = "Windows";
                pluginConfig.SecurityConfiguration.TrustedIssuerCertificates.Primary.StorePath = "LocalMachine\\CA";
            }

            // Three default endpoints are added only when the list is empty: TCP on 51310, HTTP on
            // 51311 and HTTPS on 51312. A saved list with any entry is kept as it is.
            if (pluginConfig.OpcUaServer.Endpoints.Count == 0)
            {
                // Initial Value
                pluginConfig.OpcUaServer.Endpoints.Add(new OpcUaServerEndpoint(ProtocolType.TCP, 51310));
                pluginConfig.OpcUaServer.Endpoints.Add(new OpcUaServerEndpoint(ProtocolType.HTTP, 51311));
                pluginConfig.OpcUaServer.Endpoints.Add(new OpcUaServerEndpoint(ProtocolType.HTTPS, 51312));
            }

            // MaximumUpdateRate is raised to a floor of 10. For example, 0 or 5 become 10, while
            // 250 stays 250.
            for (int i = 0; i < pluginConfig.OpcUaClient.Connections.Count; i++)
            {
                if (pluginConfig.OpcUaClient.Connections[i].MaximumUpdateRate < 10)
                {
                    pluginConfig.OpcUaClient.Connections[i].MaximumUpdateRate = 10;
                }
            }

            // The domain name is passed through GetHostName on every read, so the stored value is
            // normalized each time the file is loaded.
            pluginConfig.OpcUaServer.DomainName = OpcUaUtils.GetHostName(pluginConfig.OpcUaServer.DomainName);

            // A missing discovery URL defaults to the local discovery server on port 4840.
            if (string.IsNullOrEmpty(pluginConfig.OpcUaServer.DiscoveryServerURL))
            {
                pluginConfig.OpcUaServer.DiscoveryServerURL = "opc.tcp://localhost:4840/";
            }

            // Each manually selected node of every connection is initialized after loading.
            foreach (var conn in pluginConfig.OpcUaClient.Connections)
            {
                foreach (var manSelNode in conn.ManuallySelectNodes)
                {
                    OpcUaClientManuallySelectNode.Initialize(manSelNode);
                }
            }

            return pluginConfig;
        }

        /// <summary>
        /// The window edits a clone, so the live configuration changes only through OnApplyConfig.
        /// The applied configuration is passed separately so the window can compare against it.
        /// </summary>
        public override Control OnInitConfig()
        {
            OpcUaConfiguration newPluginConfig = m_pluginConfig.Clone();
            m_configurationWindow = new OpcUaConfigWindow(this, newPluginConfig, m_appInstance, m_userIdManager, m_hostSearcher);
            // The window can reload settings from disk through ReadConfigFile, which applies the
            // same defaults and back-fills.
            m_configurationWindow.ReadConfigFromFile = ReadConfigFile;
            m_configurationWindow.ConfigFilePath = m_ConfigFile;
            m_configurationWindow.SetAppliedPluginConfig(m_pluginConfig);
            m_configurationWindow.SetProductName(m_ProductName);
            m_configurationWindow.SetHttpsCertValidator(m_httpsCertValidator);

            // Window texts are translated before the host shows the control.
            TranslateFormText(m_configurationWindow);

            return m_configurationWindow;
        }

        /// <summary>
        /// The window's closing handler is called directly with null arguments. The field is then
        /// cleared so the update calls elsewhere stop reaching it.
        /// </summary>
        public override void OnDestroyConfig()
        {
            if (m_configurationWindow != null)
            {
                m_configurationWindow.OpcUaConfigWindow_FormClosing(null, null);
                m_configurationWindow = null;
            }
        }

        /// <summary>
        /// Reads the edited values from the window and applies them. Exceptions from either step
        /// are caught and discarded here.
        /// </summary>
        public override void OnApplyConfig()
        {
            try
            {
                OpcUaConfiguration newPluginConfig = m_configurationWindow.GetValues();
                FullyApplyConfig(newPluginConfig);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The apply runs synchronously on the main line, so result is set when RunInMainlineSync
        /// returns. It is true only when the new settings differed from the applied ones.
        /// </summary>
        public bool SafeApplyNewConfig(OpcUaConfiguration newConfig)
        {
            var result = false;
            RunInMainlineSync(delegate
                {
                    result = FullyApplyConfig(newConfig);
                });
            return result;
        }

        private void ApplySecurityConfiguration(CustomSecurityConfiguration newSecurityConfig)
        {
           
        }
        /// <summary>
        /// Reconciles client connections by ConnectionName. Connections that disappeared are
        /// stopped, running threads are carried over to the same-named new objects, and each
        /// remaining connection is then started, stopped or reconfigured.
        /// </summary>
        private void ApplyClientConfiguration(OpcUaClient oldClientConfig, OpcUaClient newClientConfig)
        {
            if (oldClientConfig != null)
            {
                // ToList fixes the set of removed connections before any of them is stopped.
                var toRemove = oldClientConfig.Connections
                        .Where(conn => (
                            newClientConfig
                                .Connections
                                .FirstOrDefault(newConn => (newConn.ConnectionName == conn.ConnectionName)) ==
                            null
                        ))
                        .ToList();
                // Only termination is requested here. Clearing MyThread on the old object leaves
                // the worker to finish on its own and report through ClientThread_IsTerminating.
                foreach (var conn in toRemove)
                {
                    this.StopClientConnection(conn);
                    conn.MyThread = null;
                }
            }

            // The new connection objects come from a clone, so the running thread is moved over
            // from the old connection with the same name. With no old configuration, as in
            // InitialConfiguration, MyThread is left as it was read.
            foreach (OpcUaClientConnection conn in newClientConfig.Connections)
            {
                OpcUaClientConnection oldConn = null;
                if (oldClientConfig != null)
                {
                    oldConn = oldClientConfig.Connections.FirstOrDefault(c => (c.ConnectionName == conn.ConnectionName));
                    if (oldConn != null)
                        conn.MyThread = oldConn.MyThread;
                    else
                        conn.MyThread = null;
                }

                // The connection is started when both it and the client are enabled and no thread
                // runs. A running thread is stopped when either flag is off. Otherwise the running
                // thread is reconfigured only when there is no old match or the old settings
                // differ. For example, renaming connection "A" to "B" stops A above, and B gets a
                // new thread here.
                if (conn.IsEnabled && newClientConfig.IsEnabled && conn.MyThread == null)
                {
                    this.StartClientConnection(conn);
                }
                else
                {
                    if (conn.MyThread != null)
                    {
                        if (!conn.IsEnabled || !newClientConfig.IsEnabled)
                        {
                            this.StopClientConnection(conn);
                            continue;
                        }
                    }
                    if (conn.MyThread != null)
                    {
                        if (oldConn == null || !oldConn.Equals(conn))
                            conn.MyThread.RunInThreadAsync(() => conn.MyThread.ChangeConfig(conn));
                    }
                }
            }
        }
        /// <summary>
        /// Copies diagnostics and the session and subscription limits into the SDK server
        /// configuration. ApplyServerConfig then works from m_pluginConfig rather than from
        /// newServerConfig, so m_pluginConfig must already hold the new settings, as
        /// FullyApplyConfig and InitialConfiguration ensure.
        /// </summary>
        private void ApplyServerConfiguration(OpcUaServer oldServerConfig, OpcUaServer newServerConfig)
        {
            m_appInstance.ApplicationConfiguration.ServerConfiguration.DiagnosticsEnabled =
                newServerConfig.DiagnosticsEnabled;
            m_appInstance.ApplicationConfiguration.ServerConfiguration.MaxSessionCount =
                newServerConfig.ServerCapabilities.MaxSessionCount;
            m_appInstance.ApplicationConfiguration.ServerConfiguration.MaxSubscriptionCount =
                newServerConfig.ServerCapabilities.MaxSubscriptionCount;

            ApplyServerConfig(oldServerConfig);
        }
        /// <summary>
        /// Reloads the validator's stores from the SDK security configuration after any change.
        /// </summary>
        private void UpdateCertificates()
        {
            m_appInstance.ApplicationConfiguration.CertificateValidator.Update(
            m_appInstance.ApplicationConfiguration.SecurityConfiguration);
        }
        /// <summary>
        /// Used once at startup. With null old configurations, every enabled connection gets a
        /// thread and the server branch in ApplyServerConfig is chosen from the current thread
        /// state alone.
        /// </summary>
        public void InitialConfiguration(OpcUaConfiguration newConfig)
        {
            ApplySecurityConfiguration(newConfig.SecurityConfiguration);
            ApplyClientConfiguration(null, newConfig.OpcUaClient);
            ApplyServerConfiguration(null, newConfig.OpcUaServer);
            UpdateCertificates();
        }
        /// <summary>
        /// Returns true only when the new settings differ from the applied ones. It applies
        /// security, client and server parts, refreshes an open window, saves the file and reloads
        /// the validator; if the settings are equal, nothing is touched.
        /// </summary>
        public bool FullyApplyConfig(OpcUaConfiguration newConfig)
        {
            var result = false;

            // When configuration changed
            if (!newConfig.Equals(m_pluginConfig))
            {
                // The old settings are cloned before m_pluginConfig is replaced, so the
                // comparisons below still have them. The applied settings are a separate Clone of
                // the caller's object.
                OpcUaConfiguration oldPluginConfig = m_pluginConfig.Clone();
                m_pluginConfig = newConfig = newConfig.Clone();

                if (!(newConfig.SecurityConfiguration.Equals(oldPluginConfig.SecurityConfiguration)))
                {
                    ApplySecurityConfiguration(newConfig.SecurityConfiguration);
                }
                // Client settings are always passed on; ApplyClientConfiguration itself skips
                // connections whose settings are unchanged.
                ApplyClientConfiguration(oldPluginConfig.OpcUaClient, newConfig.OpcUaClient);

                //threads were moved out of data types, and to fix the equality compare antics, moved the threads to be the same
                //before doing the compare.
                newConfig.OpcUaServer.MyThread = oldPluginConfig.OpcUaServer.MyThread;
                // Without copying MyThread first, a running server would make the two
                // configurations compare as different.
                if (!(newConfig.OpcUaServer.Equals(oldPluginConfig.OpcUaServer)))
                {
                    ApplyServerConfiguration(oldPluginConfig.OpcUaServer, newConfig.OpcUaServer);
                }

                // The window receives a clone, so edits in the window do not reach the applied
                // object directly.
                if (m_configurationWindow != null)
                {
                    m_configurationWindow.UpdateWindowValues(newConfig.Clone());
                }

                // WriteConfigFile also hands the saved settings to an open window as its applied
                // configuration.
                WriteConfigFile();

                UpdateCertificates();

                result = true;
            }
            return result;
        }

        /// <summary>
        /// Chooses one of three paths by the server thread and the enabled flag. With no thread, it
        /// starts one if enabled and runs pending external commands. With a thread but the server
        /// disabled, it stops the thread and runs pending commands. With a running, enabled server,
        /// it pushes live settings to the thread and restarts it when the server settings differ
        /// from oldServerConfig. Errors are only traced.
        /// </summary>
        private void ApplyServerConfig(OpcUaServer oldServerConfig)
        {
            try
            {
                // Groups are refreshed before any branch, so user rights follow the new settings
                // even when the server is not running.
                m_userIdManager.UpdateGroups(m_pluginConfig);

                // No thread exists, for example at startup or after a stop.
                if (m_pluginConfig.OpcUaServer.MyThread == null)
                {
                    if (m_pluginConfig.OpcUaServer.IsEnabled)
                    {
                        StartServerThread();
                    }

                    //This would be because of a config load from file, that someone set other options in
                    if (m_externalCommands.Commands.Count > 0)
                    {
                        // GetTempFileName creates the empty file that the command list is written
                        // to. Its path is passed quoted after "--commands" to the external
                        // process.
                        string path = Path.GetTempFileName();
                        CommandList.WriteConfigFile(m_externalCommands, path);
                        OpcUaServerThread.ExecuteExternal(ConfigurationExecutor.ProcessName, "--commands \"" + path + "\"", true);
                    }
                    // The pending list is cleared whether or not it was run.
                    m_externalCommands.Commands.Clear();
                }
                // When server shutdown because application certificate was invalid
                else if (!m_pluginConfig.OpcUaServer.IsEnabled)
                {
                    // A running thread while the server is disabled. It is stopped without a
                    // callback, so nothing restarts afterwards.
                    if (m_pluginConfig.OpcUaServer.MyThread != null)
                    {
                        StopServerThread(null);
                    }

                    //This would be because of a certificate change, which really nothing needs to be done except start and stop
                    if (m_externalCommands.Commands.Count > 0)
                    {
                        //need to shell out to update the connections
                        string path = Path.GetTempFileName();
                        CommandList.WriteConfigFile(m_externalCommands, path);
                        //this is a fire and forget.
                        OpcUaServerThread.ExecuteExternal(ConfigurationExecutor.ProcessName, "--commands \"" + path + "\"", true);
                    }
                    m_externalCommands.Commands.Clear();
                }
                else
                {
                    // Running and enabled server: each live setting is pushed to the thread only
                    // when it differs from the applied value.
                    if (m_pluginConfig.OpcUaServer.MyThread.AutoAcceptUntrustedCertificate !=
                        m_pluginConfig.OpcUaServer.AutoAcceptUntrustedCertificate)
                    {
                        m_pluginConfig.OpcUaServer.MyThread.AutoAcceptUntrustedCertificate =
                            m_pluginConfig.OpcUaServer.AutoAcceptUntrustedCertificate;
                    }

                    //Diagnosis
                    if (m_pluginConfig.OpcUaServer.MyThread.DiagnosticsEnabled !=
                        m_pluginConfig.OpcUaServer.DiagnosticsEnabled)
                    {
                        m_pluginConfig.OpcUaServer.MyThread.DiagnosticsEnabled =
                            m_pluginConfig.OpcUaServer.DiagnosticsEnabled;
                    }

                    //Max Session Count
                    if (m_pluginConfig.OpcUaServer.MyThread.MaxSessionCountEnabled !=
                        m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSessionCountEnabled)
                    {
                        m_pluginConfig.OpcUaServer.MyThread.MaxSessionCountEnabled =
                            m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSessionCountEnabled;
                    }
                    if (m_pluginConfig.OpcUaServer.MyThread.MaxSessionCount !=
                        m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSessionCount)
                    {
                        m_pluginConfig.OpcUaServer.MyThread.MaxSessionCount =
                            m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSessionCount;
                    }

                    //Max Subscription Count
                    if (m_pluginConfig.OpcUaServer.MyThread.MaxSubscriptionCountEnabled !=
                        m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSubscriptionCountEnabled)
                    {
                        m_pluginConfig.OpcUaServer.MyThread.MaxSubscriptionCountEnabled =
                            m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSubscriptionCountEnabled;
                    }
                    if (m_pluginConfig.OpcUaServer.MyThread.MaxSubscriptionCount !=
                        m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSubscriptionCount)
                    {
                        m_pluginConfig.OpcUaServer.MyThread.MaxSubscriptionCount =
                            m_pluginConfig.OpcUaServer.ServerCapabilities.MaxSubscriptionCount;
                    }

                    //Not Validate Time Between System
                    if (m_pluginConfig.OpcUaServer.MyThread.NotValidateTimeBetweenSystem !=
                        m_pluginConfig.OpcUaServer.ServerCapabilities.NotValidateTimeBetweenSystem)
                    {
                        m_pluginConfig.OpcUaServer.MyThread.NotValidateTimeBetweenSystem =
                            m_pluginConfig.OpcUaServer.ServerCapabilities.NotValidateTimeBetweenSystem;
                    }

                    //Allow creation of new nodes
                    if (m_pluginConfig.OpcUaServer.MyThread.AllowCreateNodes !=
                        m_pluginConfig.OpcUaServer.ServerCapabilities.AllowCreateNodes)
                    {
                        m_pluginConfig.OpcUaServer.MyThread.AllowCreateNodes =
                            m_pluginConfig.OpcUaServer.ServerCapabilities.AllowCreateNodes;
                    }

                    //Alarm Server Enabled
                    if (m_pluginConfig.OpcUaServer.MyThread.IsAlarmServerEnabled !=
                        m_pluginConfig.OpcUaServer.IsAlarmServerEnabled)
                    {
                        m_pluginConfig.OpcUaServer.MyThread.IsAlarmServerEnabled =
                            m_pluginConfig.OpcUaServer.IsAlarmServerEnabled;
                    }

                    //Alarm Domains
                    if (!m_pluginConfig.OpcUaServer.MyThread.AlarmDomains.SequenceEqual(m_pluginConfig.OpcUaServer.AlarmDomains))
                    {
                        m_pluginConfig.OpcUaServer.MyThread.AlarmDomains =
                            m_pluginConfig.OpcUaServer.AlarmDomains;
                    }

                    //Assign the options of certificate validation
                    var validator = m_appInstance.ApplicationConfiguration.CertificateValidator as DataHubCertificateValidator;
                    // Same options cast as in initialization, but a change is also traced here.
                    if (validator != null)
                    {
                        if (validator.ValidationOptions != (CertificateValidationOptions)m_pluginConfig.SecurityConfiguration.ValidationOptions)
                        {
                            validator.ValidationOptions =
                                (CertificateValidationOptions)m_pluginConfig.SecurityConfiguration.ValidationOptions;
                            Utils.Trace(Utils.TraceMasks.Information,
                                "UA Server: The certificate validation options = {0}.", validator.ValidationOptions.ToString());
                        }
                    }

                    // Node access rights are refreshed on every apply that reaches this branch,
                    // whether or not they changed.
                    m_pluginConfig.OpcUaServer.MyThread.UpdateNodeAccesses();
                    m_pluginConfig.OpcUaServer.MyThread.RegisterToLds = m_pluginConfig.OpcUaServer.RegisterToLds;
                    // The discovery endpoint is passed together with the registration flag, so the
                    // thread can both change the URL and decide whether to register.
                    m_pluginConfig.OpcUaServer.MyThread.ChangeDiscoveryServerEndpoint(
                        m_pluginConfig.OpcUaServer.DiscoveryServerURL,
                        m_pluginConfig.OpcUaServer.RegisterToLds);

                    // The thread receives the whole applied configuration after the
                    // single-property updates above.
                    m_pluginConfig.OpcUaServer.MyThread.UpdatePluginConfig(m_pluginConfig);

                    // Any server difference not covered by the live updates leads to a full
                    // stop-and-start through RestartServerThread.
                    if (!(m_pluginConfig.OpcUaServer.Equals(oldServerConfig)))
                    {
                        RestartServerThread();
                    }
                }
            }
            catch (Exception exception)
            {
                Utils.Trace(Utils.TraceMasks.Error, "Configuration failed: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Called directly from StartServerThread with null arguments. It asks the server thread
        /// for its status and forwards the state name to the thread's status update. If the status
        /// call throws, the state is reported as Shutdown.
        /// </summary>
        private void configurationWindow_Shown(object sender, EventArgs e)
        {
            if (m_pluginConfig.OpcUaServer.MyThread != null)
            {
                ServerStatusDataType state = null;
                try
                {
                    state = m_pluginConfig.OpcUaServer.MyThread.GetServerStatus();
                }
                catch
                {
                    state = new ServerStatusDataType();
                    state.State = ServerState.Shutdown;
                }
                if (state!=null)
                {
                    m_pluginConfig.OpcUaServer.MyThread.OnUpdateStatus(state.State.ToString());
                }
            }
        }

        #region Command handling

        private void AddDataHubCommands()
        {
            // The two numbers are the minimum and maximum argument counts, including the command
            // name. The enable commands take 1 or 2, UAEnable exactly 3, and the edit commands
            // exactly 1.
            AddDataHubCommand("UAEnableServer", 1, 2, "(UAEnableServer [true|false])", CommandAuthFlags.Builtin);
            AddDataHubCommand("UAEnableClient", 1, 2, "(UAEnableClient [true|false])", CommandAuthFlags.Builtin);
            AddDataHubCommand("UAEnable", 3, 3, "(UAEnable label true|false)", CommandAuthFlags.Builtin);

            AddDataHubCommand("UABeginEdit", 1, 1, "(UABeginEdit)", CommandAuthFlags.Builtin);
            AddDataHubCommand("UAApplyEdit", 1, 1, "(UAApplyEdit)", CommandAuthFlags.Builtin);
            AddDataHubCommand("UACancelEdit", 1, 1, "(UACancelEdit)", CommandAuthFlags.Builtin);
        }
        
        /// <summary>
        /// Command path for stopping the server. No callback is set, so nothing restarts after the
        /// stop.
        /// </summary>
        private void StopServerThreadCommand()
        {
            StopServerThread(null);
        }
        /// <summary>
        /// The callback runs from ServerThread_IsTerminatingHandler after MyThread has been
        /// cleared, so StartServerThread creates a fresh thread. If no server thread exists,
        /// StopServerThread does nothing and the callback never runs, so nothing is started.
        /// </summary>
        public void RestartServerThread()
        {
            StopServerThread(
                delegate
                {
                    this.StartServerThread();
                    //local changes all kept. Need to clear the external commands list 
                    this.m_externalCommands.Commands.Clear();
                }
            );
        }

        /// <summary>
        /// Starts the server worker if at least one endpoint is enabled and no thread exists. If
        /// the current thread is still stopping, it only marks it to restart once its termination
        /// has been handled.
        /// </summary>
        private void StartServerThread()
        {
            var serverConfig = m_pluginConfig.OpcUaServer;
            
            bool optionsExist = false;
            foreach(var endpoint in serverConfig.Endpoints)
            {
                if (endpoint.IsEnabled)
                {
                    optionsExist = true;
                    break;
                }
            }

            // With no enabled endpoint the server is not started, even when the command or the
            // settings ask for it.
            if (!optionsExist)
            {
                return;
            }

            // The lock on the server settings object keeps the check-and-create below from running
            // twice at once for the same object.
            lock (serverConfig)
            {
                var thisThread = serverConfig.MyThread;
                if (thisThread != null)
                {
                    // A thread that is stopping still occupies MyThread. Setting RestartAfterStop
                    // makes the termination handler call StartServerThread again once MyThread is
                    // null.
                    if (thisThread.IsStopping)
                    {
                        thisThread.RestartAfterStop = true;
                        return;
                    }
                }

                if (thisThread == null)
                {
                    // Both handlers are attached before the thread is stored, and they are
                    // detached again in ServerThread_IsTerminatingHandler.
                    thisThread = CreateWorkerThread<OpcUaConfiguration, OpcUaServerThread>(m_pluginConfig);
                    thisThread.IsTerminating += ServerThread_IsTerminating;
                    thisThread.UpdateStatus += MyThread_UpdateStatus;

                    m_pluginConfig.OpcUaServer.MyThread = thisThread;

                    if (m_configurationWindow != null)
                    {
                        m_configurationWindow.UpdateServerConfig(serverConfig);

                    }
                    // Requests the new thread's status so it reports its state right after start.
                    configurationWindow_Shown(null, null);
                }
            }
        }

        /// <summary>
        /// Starts a worker thread of the type with what it needs: the shared application and
        /// settings, and for a client thread its connection.
        /// </summary>
        private TThread CreateWorkerThread<TConfig, TThread>(TConfig config) where TThread : ThreadClass
        {
            // For the server, TConfig is OpcUaConfiguration, so the as-cast gives null and the
            // argument carries no connection. For a client, it carries the connection being
            // started.
            var argument = new ThreadClassArgument(this, m_appInstance, m_pluginConfig, m_userIdManager, m_hostSearcher,
                config as OpcUaClientConnection, m_connectionManager, m_httpsCertValidator);
            return (TThread)InstantiateThread(typeof(TThread), argument);
        }

        /// <summary>
        /// Stores the callback on the thread and sets IsStopping before requesting termination, so
        /// a StartServerThread call during the stop defers instead of creating a second thread.
        /// Nothing happens when no thread exists.
        /// </summary>
        private void StopServerThread(lambdaExpression onStopped)
        {
            if (m_pluginConfig.OpcUaServer.MyThread != null)
            {
                var thisThread = m_pluginConfig.OpcUaServer.MyThread;
                thisThread.serverTerminateCallback = onStopped;
                thisThread.IsStopping = true;
                TerminateThread(thisThread);
            }
        }

        /// <summary>
        /// When raised off the main thread, the handler waits 5000 ms before moving the cleanup
        /// onto the main line. Called on the main thread, it runs the cleanup at once.
        /// </summary>
        private void ServerThread_IsTerminating(ThreadClass sender)
        {
            if (Valrotia.PluginClass.m_MainThreadId != Thread.CurrentThread.ManagedThreadId)
            {
                Thread.Sleep(5000);
            }

            RunInMainlineSync(delegate
            {
                ServerThread_IsTerminatingHandler(sender);
            }); // as anonymous method
        }

        private void ServerThread_IsTerminatingHandler(ThreadClass sender)
        {
            //This error only occurs when started from configuration file.
            //Because StartThread registerd ServerThread_IsTerminating as IsTerminating event before OnConfigApply.
            //IsTerminating event invokes immediately after call StartThread because thread instance is still null
            //at this timing(can't get IsRunning(MyThread is null)).
            //StartThread is called when OnConfigApply is called, and also ApplyConfig is called many times when 
            //previous version data loads at first time and newest default version data is written.
            //So, ServerThread_IsTerminating is called when OnConfApply is not called.
            if (m_pluginConfig == null) return;

            // The sender can be a non-server thread or null. Then the event handlers are not
            // detached and no callback is taken, but MyThread is still cleared.
            OpcUaServerThread thisThread = sender as OpcUaServerThread;

            lambdaExpression creatorsCallback = null;
            if (thisThread != null)
            {
                thisThread.IsTerminating -= ServerThread_IsTerminating;
                thisThread.UpdateStatus -= MyThread_UpdateStatus;

                // The callback is read before MyThread is cleared, because the thread object is no
                // longer reachable through the settings after that.
                creatorsCallback = thisThread.serverTerminateCallback;
            }


            m_pluginConfig.OpcUaServer.MyThread = null;

            // The shared static instance is stopped, not a per-thread copy.
            MainThread.ApplicationInstance.Stop();

            if (m_configurationWindow != null)
            {
                m_configurationWindow.UpdateServerConfig(m_pluginConfig.OpcUaServer);
            }

            // The callback runs after MyThread is null, so a restart callback creates a new
            // thread. If RestartAfterStop is also set, the second StartServerThread finds that new
            // thread and leaves it alone.
            if (creatorsCallback != null)
            {
                creatorsCallback();
            }

            if (thisThread != null)
            {
                if (thisThread.RestartAfterStop)
                {
                    StartServerThread();
                }
            }
        }

        /// <summary>
        /// Starts or stops each connection by its own IsEnabled flag alone; the client-wide
        /// IsEnabled flag is not checked here. Null entries are skipped.
        /// </summary>
        private void StartAllClientConnections()
        {
            foreach (var clientConnection in m_pluginConfig.OpcUaClient.Connections)
            {
                if (clientConnection != null)
                {
                    if (clientConnection.IsEnabled)
                        StartClientConnection(clientConnection);
                    else
                        StopClientConnection(clientConnection);
                }
            }
        }
        /// <summary>
        /// The cancel flag is set first so a connection attempt in progress can stop, and
        /// termination is then queued on the worker's own thread. MyThread is cleared later by
        /// ClientThread_IsTerminatingWorker, not here.
        /// </summary>
        private void StopClientConnection(OpcUaClientConnection connection)
        {
            if (connection.MyThread != null)
            {
                var connDb = connection.MyThread;
                connDb?.SetConnectCancelFlag();
                //this is not wrapped in try catch because any kind of interface failure internal to 
                //this function would constitute a reason to terminate/leak the queue handling thread.
                //it may just spin here forever.
                connDb?.RunInThreadAsync(() =>
                {
                    connDb?.RequestTerminating();
                });
            }
        }
        /// <summary>
        /// Stops every connection's worker and marks all clients as not connected in an open
        /// window. Does nothing when no settings are loaded.
        /// </summary>
        private void StopAllClientConnections()
        {
            if (m_pluginConfig == null) return;
            foreach (var clientConnection in m_pluginConfig.OpcUaClient.Connections)
            {
                this.StopClientConnection(clientConnection);
            }

            if (m_configurationWindow != null)
            {
                m_configurationWindow.UpdateAllClientStateToNotConnected();
            }
        }
        /// <summary>
        /// Ignores disabled connections. A connection with a running thread is cancelled and then,
        /// on that thread, reconfigured, or started afresh if MyThread became null meanwhile. A
        /// connection without a thread is started at once.
        /// </summary>
        private void StartClientConnection(OpcUaClientConnection connection)
        {
            if (connection.IsEnabled)
            {
                if (connection.MyThread != null)
                {
                    connection.MyThread.SetConnectCancelFlag();
                    connection.MyThread.RunInThreadAsync(() =>
                    {
                        if (connection.MyThread != null)
                        {
                            connection.MyThread.ChangeConfig(connection);
                        }
                        else
                        {
                            this.InnerStartClientConnection(connection);
                        }
                    });
                }
                else
                {
                    this.InnerStartClientConnection(connection);
                }
            }
        }

        /// <summary>
        /// Creates the client worker and attaches both handlers, which
        /// ClientThread_IsTerminatingWorker detaches again. The window is told about the new
        /// thread.
        /// </summary>
        private void InnerStartClientConnection(OpcUaClientConnection connection)
        {
            connection.MyThread = CreateWorkerThread<OpcUaClientConnection, OpcUaClientThread>(connection);
            connection.MyThread.IsTerminating += ClientThread_IsTerminating;
            connection.MyThread.UpdateStatus += MyThread_UpdateStatus;

            if (m_configurationWindow != null)
            {
                m_configurationWindow.UpdateClientConfig(connection);
            }
        }

        /// <summary>
        /// Client terminations are moved onto the main line at once, without the delay used for the
        /// server thread.
        /// </summary>
        private void ClientThread_IsTerminating(ThreadClass sender)
        {
            RunInMainlineSync(delegate
            {
                ClientThread_IsTerminatingWorker(sender);
            }); // as anonymous method
        }

        /// <summary>
        /// Detaches the handlers and clears MyThread on every connection that points at the ended
        /// thread. It then refreshes each connection in the window and tells the server thread, on
        /// its own thread, which client ended. Does nothing when no settings are loaded.
        /// </summary>
        private void ClientThread_IsTerminatingWorker(ThreadClass sender)
        {
            if (m_pluginConfig == null) return;

            OpcUaClientThread thisThread = sender as OpcUaClientThread;
            if (thisThread != null)
            {
                thisThread.IsTerminating -= ClientThread_IsTerminating;
                thisThread.UpdateStatus -= MyThread_UpdateStatus;
                // Update "OpcUaClientThreads" to null for the thread that terminate
                foreach (OpcUaClientConnection conn in m_pluginConfig.OpcUaClient.Connections)
                {
                    if (conn.MyThread == thisThread)
                    {
                        conn.MyThread = null;
                    }
                    // The window is refreshed for every connection, not just the one whose thread
                    // ended.
                    if (m_configurationWindow != null)
                    {
                        m_configurationWindow.UpdateClientConfig(conn);
                    }
                }
            }

            var serverThread = m_pluginConfig.OpcUaServer.MyThread;
            if (serverThread != null)
            {
                serverThread.RunInThreadAsync(() =>
                {
                    serverThread.ClientTerminated(sender);
                });
            }
        }

        /// <summary>
        /// Status updates from server and client threads are forwarded to the window only while it
        /// is open.
        /// </summary>
        private void MyThread_UpdateStatus(object sender, UpdateStatusEventArgs e)
        {
            if (m_configurationWindow == null)
                return;
            m_configurationWindow.UpdateThreadStatus(sender, e.State);
        }

        /// <summary>
        /// Returns null for names it does not handle. The enable commands report the current state
        /// when the flag is omitted, and the other minimum counts registered in AddDataHubCommands
        /// must stay in place.
        /// </summary>
        public override string ProcessDataHubCommand(string[] args)
        {
            // Unrecognized command names leave this null.
            string returnVal = null;
            switch (args[0])
            {
                case "UAEnableServer":
                    {
                        // Without a flag the current state is reported; for example
                        // "(UAEnableServer)" returns "(UAEnableServer 1)" while the server is
                        // enabled.
                        if (args.Length < 2)
                        {
                            returnVal = string.Format("({0} {1})", args[0], this.PluginConfiguration.OpcUaServer.IsEnabled ? 1 : 0);
                            break;
                        }
                        // The server is started or stopped before IsEnabled is changed. The change
                        // stays in memory only, since WriteConfigFile is not called.
                        var flag = ToBool(args[1]);
                        if (flag)
                        {
                            this.StartServerThread();
                        }
                        else
                        {
                            this.StopServerThreadCommand();
                        }

                        returnVal = string.Format("({0} {1})", args[0], flag ? 1 : 0);

                        // StartServerThread does not check this flag, so its order relative to the
                        // start call does not matter.
                        this.PluginConfiguration.OpcUaServer.IsEnabled = flag;
                        if (m_configurationWindow != null)
                        {
                            m_configurationWindow.UpdateWindowValues(this.PluginConfiguration.Clone());
                        }
                        break;
                    }
                case "UAEnableClient":
                    {
                        if (args.Length < 2)
                        {
                            returnVal = string.Format("({0} {1})", args[0], this.PluginConfiguration.OpcUaClient.IsEnabled ? 1 : 0);
                            break;
                        }
                        // Same pattern as the server command, applied to all client connections.
                        // The client-wide flag is set after the connections are started or
                        // stopped.
                        var flag = ToBool(args[1]);
                        if (flag)
                        {
                            this.StartAllClientConnections();
                        }
                        else
                        {
                            this.StopAllClientConnections();
                        }
                        returnVal = string.Format("({0} {1})", args[0], flag ? 1 : 0);

                        this.PluginConfiguration.OpcUaClient.IsEnabled = flag;
                        if (m_configurationWindow != null)
                        {
                            m_configurationWindow.UpdateWindowValues(this.PluginConfiguration.Clone());
                        }
                        break;
                    }
                case "UAEnable":
                    {
                        // Without an open edit session, returnVal already holds the error text
                        // from CheckIsEditing and is returned as is.
                        if (CheckIsEditing(args[0], out returnVal))
                        {
                            returnVal = this.UaEnable(args[0], args[1], args[2]);
                        }
                        break;
                    }


                // Editing commands
                case "UABeginEdit":
                    {
                        // A second UABeginEdit discards any earlier, unapplied edits by taking a
                        // fresh clone.
                        this.m_editConfig = this.PluginConfiguration.Clone();
                        returnVal = "(success " + args[0] + " " + "\"Editing started\")";
                        //no need to pick default values for caller, because all the default values are already in the window.
                        break;
                    }
                case "UACancelEdit":
                    {
                        this.m_editConfig = null;
                        returnVal = "(success " + args[0] + " " + "\"Editing cancelled\")";
                        break;
                    }
                case "UAApplyEdit":
                    {
                        if (CheckIsEditing(args[0], out returnVal))
                        {
                            // The result of FullyApplyConfig is not checked, so "Editing applied"
                            // is returned even when nothing changed.
                            this.FullyApplyConfig(this.m_editConfig);
                            returnVal = "(success " + args[0] + " " + "\"Editing applied\")";
                            this.m_editConfig = null;
                        }
                        break;
                    }
            }

            return returnVal;
        }

        /// <summary>
        /// True when an edit session is open. Otherwise result is set to the error reply and the
        /// method returns false.
        /// </summary>
        private bool CheckIsEditing(string command, out string result)
        {
            if (this.m_editConfig == null)
            {
                result = "(error \"-1: " + command + ": Call UAEditConfig before calling edit functions\")";
                return false;
            }
            result = null;
            return true;
        }

        /// <summary>
        /// Finds the connection by a case-insensitive name match in the edit copy only, so the
        /// change takes effect on UAApplyEdit. The bool prints as True or False; for example,
        /// "(UAEnable plc1 true)" returns (success "UAEnable" "plc1 True").
        /// </summary>
        private string UaEnable(string caller, string label, string enableStr)
        {
            var returnStr = "";

            var enable = ToBool(enableStr);

            var clientConn =
                m_editConfig.OpcUaClient.Connections.FirstOrDefault(
                    x => x.ConnectionName.Equals(label, StringComparison.InvariantCultureIgnoreCase));

            if (clientConn == null)
            {
                returnStr = $"(error \"-1: ({caller} {label} {enable}): No such connection\")";
            }
            else
            {
                clientConn.IsEnabled = enable;
                returnStr = $"(success \"{caller}\" \"{label} {enable}\")";
            }

            return returnStr;
        }

        /// <summary>
        /// Joins the arguments with commas, so {"UAEnable", "x"} gives "UAEnable,x", and writes a
        /// warning in the host's error-reply format.
        /// </summary>
        public void WriteCommandErrorLog(string[] args, string message)
        {
            string logString = string.Empty;
            foreach (var arg in args)
            {
                if (!string.IsNullOrEmpty(logString))
                    logString += ",";

                logString += arg;
            }

            DataHubLog(LogFacility.Consumer, LogLevel.Warning, "Error in input: plugin-command, line: (" + logString + "): (error \" - 3: (" + logString + "): " + message + "\")");

        }
        #endregion

        /// <summary>
        /// Saves the applied settings and hands them to an open window as its applied
        /// configuration. Write errors are only traced, so callers do not learn of a failure.
        /// </summary>
        public void WriteConfigFile()
        {
            try
            {
                WriteConfigFile<OpcUaConfiguration>(m_pluginConfig, m_ConfigFile);

                if (m_configurationWindow != null)
                {
                    m_configurationWindow.SetAppliedPluginConfig(m_pluginConfig);
                }
            }
            catch (Exception e)
            {
                Utils.Trace(Utils.TraceMasks.Error, "Configration write error : {0}", e.Message);
            }
        }
        /// <summary>
        /// Saves a non-empty subject into the applied settings file and passes the current
        /// application certificate identifier to a running server thread. It returns false with a
        /// message on an empty subject or on either failure; the message stays empty on success.
        /// </summary>
        public bool UpdateCertificateSubjectName(string subjectName, out string message)
        {
            var result = false;
            message = "";

            if (string.IsNullOrEmpty(subjectName))
            {
                message = "Not update the subject name of the certificate because the subject name is null or empty";
                return result;
            }
            // write the config file
            try
            {
                this.PluginConfiguration.SecurityConfiguration.CertificateSubjectName = subjectName;
                // The static ConfigFile is used here; after initialization it holds the same path
                // as m_ConfigFile.
                WriteConfigFile<OpcUaConfiguration>(this.PluginConfiguration, ConfigFile);
            }
            catch (Exception exception)
            {
                message = $"Configration write error : {exception.Message}";
                result = false;
                return result;
            }
            // Inform the new certificate to the server thread
            try
            {
                if (this.PluginConfiguration.OpcUaServer.MyThread != null)
                {
                    // The thread receives the whole certificate identifier, not just the subject.
                    this.PluginConfiguration.OpcUaServer.MyThread.UpdateServerCertificate(
                        m_appInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate);
                }
            }
            catch (Exception exception)
            {
                message = $"Certificate update error : {exception.Message}";
                result = false;
                return result;
            }
            return result = true;
        }
        /// <summary>
        /// Returns a new quotas object holding copies of the eight values copied by
        /// CopyFromTransportQuotas.
        /// </summary>
        public static TransportQuotas CopyTransportQuotas(TransportQuotas quotas)
        {
            TransportQuotas newQuotas = new TransportQuotas();

            CopyFromTransportQuotas(newQuotas, quotas);
            
            return newQuotas;
        }
        /// <summary>
        /// Copies eight quota values onto dest and returns dest so the call can be chained.
        /// </summary>
        public static TransportQuotas CopyFromTransportQuotas(TransportQuotas dest, TransportQuotas src)
        {
            dest.ChannelLifetime = src.ChannelLifetime;
            dest.MaxArrayLength = src.MaxArrayLength;
            dest.MaxBufferSize = src.MaxBufferSize;
            dest.MaxByteStringLength = src.MaxByteStringLength;
            dest.MaxMessageSize = src.MaxMessageSize;
            dest.MaxStringLength = src.MaxStringLength;
            dest.OperationTimeout = src.OperationTimeout;
            dest.SecurityTokenLifetime = src.SecurityTokenLifetime;

            return dest;
        }
        /// <summary>
        /// Builds a per-connection instance from the base. Security, client and discovery settings
        /// are the same objects as the base's, while the transport quotas and the certificate
        /// validator are the connection's own. A non-null connection then overrides the copied
        /// quotas with its own values.
        /// </summary>
        public static ApplicationInstance CreateClientApplicationInstance(OpcUaClientConnection clientConnection,
            ApplicationInstance baseAppInstance, CustomSecurityConfiguration securityConfig)
        {
            ApplicationInstance instance = baseAppInstance.Clone();

            ApplicationConfiguration appConfig = new ApplicationConfiguration();

            appConfig.TransportQuotas = CopyTransportQuotas(baseAppInstance.ApplicationConfiguration.TransportQuotas);
            // These three assignments share the base's objects, so changes through either instance
            // are seen by both.
            appConfig.SecurityConfiguration = baseAppInstance.ApplicationConfiguration.SecurityConfiguration;

            appConfig.ClientConfiguration = baseAppInstance.ApplicationConfiguration.ClientConfiguration;
            appConfig.DiscoveryServerConfiguration =
                baseAppInstance.ApplicationConfiguration.DiscoveryServerConfiguration;

            ClientCertificateValidator certValidator = new ClientCertificateValidator();
            certValidator.Update(appConfig.SecurityConfiguration);

            // Update Secondary Trust Setting
            if ((securityConfig.TrustedPeerCertificates.Secondary != null) &&
                (!string.IsNullOrEmpty(securityConfig.TrustedPeerCertificates.Secondary.StoreType)) &&
                (!string.IsNullOrEmpty(securityConfig.TrustedPeerCertificates.Secondary.StorePath)))
            {
                CertificateStoreIdentifier csi = new CertificateStoreIdentifier();
                csi.StoreType = securityConfig.TrustedPeerCertificates.Secondary.StoreType;
                csi.StorePath = securityConfig.TrustedPeerCertificates.Secondary.StorePath;
                certValidator.SetTrustedSecondaryCertificateStore(csi);
            }

            // Server certificates that fail validation are not accepted automatically by this
            // validator.
            certValidator.AcceptInvalidServerCert = false;

            appConfig.CertificateValidator = certValidator;


            // Initialize ApplicationConfiguration
            appConfig.ApplicationName = baseAppInstance.ApplicationConfiguration.ApplicationName;
            appConfig.ApplicationType = baseAppInstance.ApplicationConfiguration.ApplicationType;
            appConfig.ApplicationUri = baseAppInstance.ApplicationConfiguration.ApplicationUri;
            appConfig.ProductUri = baseAppInstance.ApplicationConfiguration.ProductUri;

            instance.ApplicationConfiguration = appConfig;

            if (clientConnection != null)
            {
                // A null connection keeps the quotas copied from the base instance.
                CopyFromTransportQuotas(instance.ApplicationConfiguration.TransportQuotas, clientConnection.TransportQuotas);
            }

            return instance;
        }
        /// <summary>
        /// Replaces the application certificate with newCertificate. It first removes the old
        /// certificate from the discovery server trust list, then installs the new one, saves its
        /// subject and swaps the endpoint bindings, and finally restarts a running server. It
        /// returns false with a message at the first failing step, and steps already done are not
        /// undone.
        /// </summary>
        public bool AssignApplicationCertificate(X509Certificate2 newCertificate, out string message)
        {
            var result = false;
            message = null;

            if (newCertificate == null)
            {
                message = _("The new certificate is null.");
                return result;
            }

            if (!newCertificate.HasPrivateKey)
            {
                message = string.Format(_("Certificate does not have a private key. Thumbprint='{0}"), newCertificate.Thumbprint);
                return result;
            }

            if (ApplicationInstance == null || ApplicationInstance.ApplicationConfiguration == null ||
                ApplicationInstance.ApplicationConfiguration.SecurityConfiguration == null ||
                ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate == null)
            {
                message = _("OPC UA configuration is null.It may be that OPCUA is initializing.");
                return result;
            }

            IList<CertificateCommand> createdCommands = new List<CertificateCommand>();

            //check old certificate
            var oldCertificate = ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate
                    .Certificate;

            if (oldCertificate != null)
            {
                // The same certificate again is rejected, so the work below always involves a
                // different thumbprint.
                if (oldCertificate.Thumbprint == newCertificate.Thumbprint)
                {
                    message = string.Format(_("The certificate has already been assigned. Thumbprint='{0}'"), newCertificate.Thumbprint);
                    return result;
                }
                ApplicationInstance.DeletFromoDiscoveryServerTrustList(oldCertificate, ref createdCommands);

                if (createdCommands.Count > 0)
                {
                    // A non-zero exit code from the external command run stops the method before
                    // anything else changes.
                    if (ConfigurationExecutor.ExecuteExternal(createdCommands) != 0)
                    {
                        message = string.Format(
                            _("Could not delete old certificate from DiscoveryServer trusted certificate list. Thumbprint={0}"),
                            oldCertificate.Thumbprint);
                        return result;
                    }
                    createdCommands.Clear();
                }
            }
            //Update application Certificate
            result = UpdateApplicationCertificate(newCertificate, out message);
            if (!result)
            {
                return result;
            }

            //update configuration file
            result = UpdateCertificateSubjectName(newCertificate.Subject, out message);
            if (!result)
            {
                return result;
            }

            // Earlier steps returned on an equal thumbprint, so this block runs whenever an old
            // certificate existed.
            if (oldCertificate != null && (oldCertificate.Thumbprint != newCertificate.Thumbprint))
            {
                OpcUaUtils.DeleteSslBindingCertificateCommand(
                    m_pluginConfig.OpcUaServer.Endpoints,
                    ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate, 
                    oldCertificate, createdCommands);

                OpcUaUtils.AddSslBindingCertificateCommand(
                    m_pluginConfig.OpcUaServer.Endpoints,
                    ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate, newCertificate,
                    createdCommands);

                // Removal of the old binding and addition of the new one run together in one
                // external batch.
                if (createdCommands.Count > 0 && ConfigurationExecutor.ExecuteExternal(createdCommands) != 0)
                {
                    message = string.Format(
                        _("Failed to delete old certificate or failed to add new certificate. Old Thumbprint={0}, New Thumbprint={1}"),
                        oldCertificate == null ? "null" : oldCertificate.Thumbprint, newCertificate.Thumbprint);
                    return result;
                }

                // The server is restarted only when its thread reports "Running".
                CheckRestartServer();
            }

            return result = true;
        }
        /// <summary>
        /// Creates a new 2048-bit, 600-month application certificate. The old one is first deleted
        /// from the application and trusted peer stores and from the validator cache. The new
        /// certificate is then installed, the old one removed from the discovery server trust list,
        /// the subject saved, the endpoint bindings swapped, and a running server restarted. It
        /// returns false at the first failing step.
        /// </summary>
        public bool RegenerateApplicationCertificate(out string message)
        {
            var result = false;
            message = null;

            if (ApplicationInstance == null || ApplicationInstance.ApplicationConfiguration == null ||
                ApplicationInstance.ApplicationConfiguration.SecurityConfiguration == null ||
                ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate == null)
            {
                message = _("OPC UA configuration is null.It may be that OPCUA is initializing.");
                return result;
            }

            X509Certificate2 oldCertificate = ApplicationInstance.ApplicationConfiguration.SecurityConfiguration
                .ApplicationCertificate.Certificate;
            IList<CertificateCommand> createdCommands = new List<CertificateCommand>();
            if (oldCertificate != null)
            {
                DeleteApplicationCertificate(ApplicationInstance.ApplicationConfiguration.SecurityConfiguration,
                    oldCertificate, ref createdCommands);
                if (ApplicationInstance.ApplicationConfiguration.CertificateValidator != null)
                {
                    // Removing the thumbprint from the validator cache makes the old certificate
                    // stop validating without waiting for a store reload.
                    ApplicationInstance.ApplicationConfiguration.CertificateValidator.Delete(oldCertificate.Thumbprint);
                }

                if (createdCommands.Count > 0)
                {
                    if (ConfigurationExecutor.ExecuteExternal(createdCommands) != 0)
                    {
                        message = string.Format(
                            _("Could not delete old certificate from my application certificate. Thumbprint={0}"),
                            oldCertificate.Thumbprint);
                        return result;
                    }
                    createdCommands.Clear();
                }
            }

            ushort keySize = 2048;
            ushort lifeTimeInMonths = 600;

            // createdCommands was cleared after the delete batch ran, so it now holds only the
            // creation's commands. Those are not run here; the next ExecuteExternal of this list
            // is the final batch below.
            X509Certificate2 newCertificate =
                ApplicationInstance.CreateApplicationInstanceCertificate(
                    ApplicationInstance.ApplicationConfiguration, keySize, lifeTimeInMonths, ref createdCommands);

            result = UpdateApplicationCertificate(newCertificate, out message);
            if (!result)
            {
                // Regeneration failures are also traced, unlike in AssignApplicationCertificate.
                Utils.Trace(Utils.TraceMasks.Error, message, null);
                return result;
            }

            //Delete from DiscoveryServer Trusted certificate List
            if (oldCertificate != null)
            {
                ApplicationInstance.DeletFromoDiscoveryServerTrustList(oldCertificate, ref createdCommands);

                if (createdCommands.Count > 0)
                {
                    if (ConfigurationExecutor.ExecuteExternal(createdCommands) != 0)
                    {
                        message = string.Format(
                            _("Could not delete old certificate from DiscoveryServer trusted certificate list. Thumbprint={0}"),
                            oldCertificate.Thumbprint);
                        return result;
                    }
                    createdCommands.Clear();
                }
            }

            result = UpdateCertificateSubjectName(newCertificate.Subject, out message);
            if (!result)
            {
                Utils.Trace(Utils.TraceMasks.Error, message, null);
                return result;
            }

            if (oldCertificate != null)
            {
                // Without an old certificate only the new binding is added.
                OpcUaUtils.DeleteSslBindingCertificateCommand(
                    m_pluginConfig.OpcUaServer.Endpoints,
                    ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate,
                    oldCertificate, createdCommands);
            }

            OpcUaUtils.AddSslBindingCertificateCommand(
                m_pluginConfig.OpcUaServer.Endpoints,
                ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate, 
                newCertificate, createdCommands);

            if (createdCommands.Count > 0)
            {
                if (ConfigurationExecutor.ExecuteExternal(createdCommands) != 0)
                {
                    message = string.Format(
                        _("Failed to delete old certificate or failed to add new certificate. Old Thumbprint={0}, New Thumbprint={1}"),
                        oldCertificate == null ? "null" : oldCertificate.Thumbprint, newCertificate.Thumbprint);
                    return result;
                }
            }

            CheckRestartServer();

            return result = true;
        }

        /// <summary>
        /// Installs a certificate as the application certificate. It requires a private key. It
        /// deletes a different existing certificate, adds the new one to the discovery server trust
        /// list and both trusted peer stores, and removes it from the rejected store if it is
        /// there. After the commands run successfully, the SDK identifier is replaced. It returns
        /// false with a message when there is no private key or the command batch fails.
        /// </summary>
        public bool UpdateApplicationCertificate(X509Certificate2 certificate, out string message)
        {
            var result = false;
            message = "";
            if (!certificate.HasPrivateKey)
            {
                message = string.Format(
                    _("Cannot use a certificate without an accessible private key. Thumbprint='{0}'"),
                    certificate.Thumbprint);
                return result;
            }

            IList<CertificateCommand> createdCommands = new List<CertificateCommand>();

            if (ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate != null)
            {
                X509Certificate2 existCertificate = ApplicationInstance.ApplicationConfiguration.SecurityConfiguration
                    .ApplicationCertificate
                    .Find();

                // The currently stored certificate is deleted only when its thumbprint differs, so
                // reinstalling the same certificate keeps it.
                if (existCertificate != null && (existCertificate.Thumbprint != certificate.Thumbprint))
                {
                    DeleteApplicationCertificate(ApplicationInstance.ApplicationConfiguration.SecurityConfiguration,
                        existCertificate, ref createdCommands);
                    if (ApplicationInstance.ApplicationConfiguration.CertificateValidator != null)
                    {
                        ApplicationInstance.ApplicationConfiguration.CertificateValidator.Delete(
                            existCertificate.Thumbprint);
                    }
                    Utils.Trace(Utils.TraceMasks.ExternalSystem,
                        string.Format(_("Deleted the old certificate.Thumbprint={0}"), certificate.Thumbprint), null);
                }
            }

            // The primary trusted peer store is always a target. The secondary store recorded
            // during initialization is added when present.
            var csiList = new List<CertificateStoreIdentifier>();
            var csi = new CertificateStoreIdentifier
            {
                StoreType = ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.TrustedPeerCertificates.StoreType,
                StorePath = ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.TrustedPeerCertificates.StorePath
            };
            csiList.Add(csi);
            if (ApplicationInstance.TrustedSecondaryPeerCertificates != null)
                csiList.Add(ApplicationInstance.TrustedSecondaryPeerCertificates);

            ApplicationInstance.AddToDiscoveryServerTrustList
                (certificate,
                null,
                null,
                ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.TrustedPeerCertificates, 
                csiList,
                ref createdCommands);

            IList<CertificateCommand> list = new List<CertificateCommand>();
            foreach (CertificateCommand command in createdCommands)
            {
                // Same duplicate cleanup as during initialization: any Add aimed at a store other
                // than the rejected store queues a Delete from the rejected store when that store
                // already holds the certificate.
                if (command.StoreId.StorePath != ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.RejectedCertificateStore.StorePath
                    && command.CommandAction == CertificateCommandAction.Add)
                {
                    using (var ts = ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.RejectedCertificateStore.OpenStore(true))
                    {
                        var tcert = new X509Certificate2(command.CertificateRawData);
                        if (ts.FindByThumbprint(tcert.Thumbprint) != null)
                        {
                            var dcmd = new CertificateCommand()
                            {
                                CommandAction = CertificateCommandAction.Delete,
                                CertificateRawData = tcert.RawData
                            };
                            dcmd.SetCertificateStore(ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.RejectedCertificateStore);
                            list.Add(dcmd);
                        }
                    }
                }
            }

            foreach (CertificateCommand cmd in list)
            {
                createdCommands.Add(cmd);
            }

            if (createdCommands.Count > 0)
            {
                if (ConfigurationExecutor.ExecuteExternal(createdCommands) != 0)
                {
                    message = string.Format(
                        _("Could not update certificate from my application certificate. Thumbprint={0}"),
                        certificate.Thumbprint);
                    return result;
                }
            }

            // The object initializer reads the old identifier's store type and path before the
            // property is replaced, so the new identifier stays in the same store.
            ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate = new CertificateIdentifier()
            {
                StoreType = ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.StoreType,
                StorePath = ApplicationInstance.ApplicationConfiguration.SecurityConfiguration.ApplicationCertificate.StorePath,
                SubjectName = certificate.Subject,
                Thumbprint = certificate.Thumbprint,
                Certificate = certificate
            };

            return result = true;
        }

        /// <summary>
        /// Only queues commands, nothing runs here. It adds a Delete for the application store and,
        /// when the trusted peer store is set, one for that store too, so the caller gets one or
        /// two commands.
        /// </summary>
        private void DeleteApplicationCertificate(SecurityConfiguration config,  X509Certificate2 certificate, ref IList<CertificateCommand> commands)
        {
            commands.Add(new CertificateCommand()
            {
                CommandAction = CertificateCommandAction.Delete,
                CertificateRawData = certificate.RawData,
                StoreId = new CertificateStoreId(config.ApplicationCertificate.StoreType, config.ApplicationCertificate.StorePath)
            });

            if (config.TrustedPeerCertificates != null)
            {
                commands.Add(new CertificateCommand()
                {
                    CommandAction = CertificateCommandAction.Delete,
                    CertificateRawData = certificate.RawData,
                    StoreId = new CertificateStoreId((config.TrustedPeerCertificates).StoreType, (config.TrustedPeerCertificates).StorePath)
                });
            }
        }

        /// <summary>
        /// A restart is requested only when the server thread exists and its State string is
        /// exactly "Running".
        /// </summary>
        private void CheckRestartServer()
        {
            if (this.m_pluginConfig.OpcUaServer.MyThread != null)
            {
                if (this.m_pluginConfig.OpcUaServer.MyThread.State == "Running")
                {
                    RestartServerThread();
                    Utils.Trace(Utils.TraceMasks.Information, _("Restart UA server because the certificate was changed."));
                }
            }
        }

        /// <summary>
        /// Deletes certificates from one store. The arguments are checked first, and an empty list
        /// returns true at once. For a "Temporary" store no store command is queued, but each
        /// certificate is still removed from the validator cache and from the user list. The
        /// external batch runs last, and a non-zero exit code returns false with a message.
        /// </summary>
        public bool DeleteCertificatesFromStore(CertificateStoreId storeId, IList<X509Certificate2> certificates,
            out string message)
        {
            var result = false;
            message = null;
            if (certificates == null)
            {
                message = _("The certificate list is null.");
                return result;
            }

            if (storeId == null)
            {
                message = _("The certificate store is null.");
                return result;
            }

            if (string.IsNullOrEmpty(storeId.StoreType))
            {
                message = _("The store type is null or empty.");
                return result;
            }

            if (string.IsNullOrEmpty(storeId.StorePath))
            {
                message = _("The store path is null or empty.");
                return result;
            }

            if (certificates.Count == 0)
            {
                return result = true;
            }

            List<CertificateCommand> commands = new List<CertificateCommand>();
            // A fresh UserIdentityManager is created for this call instead of using
            // m_userIdManager.
            UserIdentityManager userMgr = new UserIdentityManager();
            foreach (X509Certificate2 certificate in certificates)
            {
                // Temporary entries exist only in the validator's memory, so there is nothing to
                // delete from a store for them.
                if (storeId.StoreType != "Temporary")
                {
                    CertificateCommand cmd = new CertificateCommand();
                    cmd.CommandAction = CertificateCommandAction.Delete;
                    cmd.CertificateRawData = certificate.RawData;
                    cmd.StoreId = storeId;

                    commands.Add(cmd);
                }

                ApplicationInstance.ApplicationConfiguration.CertificateValidator.Delete(certificate.Thumbprint);
                userMgr.DeleteUser(certificate);
            }

            // Delete certificate from the cache in CertificateValidator
            if (!DeleteCertificateFromCertificateValidator(certificates, out message))
            {
                return result;
            }

            int exitCode = ConfigurationExecutor.ExecuteExternal(commands);
            if (exitCode != 0)
            {
                message = string.Format(_("The certificate could not be deleted from the store. ResultCode={0}, Count={1}"), exitCode, certificates.Count);
                return result;
            }

            return result = true;
        }

        /// <summary>
        /// Moves certificates into destStoreId. For each certificate it queues an Add to the
        /// destination and a Delete from a complete, non-"Temporary" source. It also queues Deletes
        /// from any of otherStoreIds that hold the certificate, and registers the certificate as a
        /// user. The batch then runs, and the validator cache is purged only after it succeeds. A
        /// null source is allowed, giving an add-only move.
        /// </summary>
        public bool MoveCertificates(CertificateStoreId srcStoreId, CertificateStoreId destStoreId, IList<X509Certificate2> certificates,
            IList<CertificateStoreId> otherStoreIds, out string message)
        {
            var result = false;
            message = null;
            if (certificates == null)
            {
                message = _("The new certificate is null.");
                return result;
            }

            if (destStoreId == null)
            {
                message = _("The dest certificate store is null.");
                return result;
            }

            if (string.IsNullOrEmpty(destStoreId.StoreType))
            {
                message = _("The dest store type is null or empty.");
                return result;
            }

            if (string.IsNullOrEmpty(destStoreId.StorePath))
            {
                message = _("The dest store path is null or empty.");
                return result;
            }
            
            if(certificates.Count == 0)
            {
                return result = true ;
            }

            List<CertificateCommand> commands = new List<CertificateCommand>();
            UserIdentityManager userMgr = new UserIdentityManager();
            foreach (X509Certificate2 certificate in certificates)
            {
                if (destStoreId != null && !string.IsNullOrEmpty(destStoreId.StoreType) && !string.IsNullOrEmpty(destStoreId.StorePath))
                {
                    commands.Add(new CertificateCommand()
                    {
                        CommandAction = CertificateCommandAction.Add,
                        CertificateRawData = certificate.RawData,
                        StoreId = destStoreId
                    });
                }

                if (srcStoreId != null && !string.IsNullOrEmpty(srcStoreId.StoreType) && !string.IsNullOrEmpty(srcStoreId.StorePath) && srcStoreId.StoreType != "Temporary")
                {
                    commands.Add(new CertificateCommand()
                    {
                        CommandAction = CertificateCommandAction.Delete,
                        CertificateRawData = certificate.RawData,
                        StoreId = srcStoreId
                    });
                }
                // For example, moving into the trusted store with otherStoreIds listing the
                // trusted and rejected stores skips the trusted store as the destination and
                // deletes from the rejected store only if it holds the certificate.
                DeleteCertificateFromAnotherStore(destStoreId, certificate, otherStoreIds, commands);

                userMgr.AddUser(certificate);
            }

            // All Adds and Deletes for every certificate run as one external batch, and a failure
            // returns before the validator cache is touched.
            int exitCode = ConfigurationExecutor.ExecuteExternal(commands);
            if (exitCode != 0)
            {
                message = string.Format(_("Could not move certificate to store. ResultCode={0}, Count={1}"), exitCode, certificates.Count);
                return result;
            }

            // Delete certificate from the cache in CertificateValidator
            if (!DeleteCertificateFromCertificateValidator(certificates, out message))
            {
                return result;
            }

            return result = true;

        }

        /// <summary>
        /// Lists certificates without duplicates. For "Temporary", the list is the validator's
        /// validated certificates that are in neither trusted peer store nor the primary issuer
        /// store. For any other type, the named store is enumerated. It returns false with a
        /// message when the settings are missing or the store cannot be read.
        /// </summary>
        public bool GetCertificatesInStore(string storeType, string storePath, out IList<X509Certificate2> certificates, out string message)
        {
            var result = false;
            certificates = new List<X509Certificate2>();
            message = null;
            // Entries are deduplicated on subject text plus thumbprint, so the same certificate
            // listed twice appears once.
            var allList = new HashSet<string>();
            if (this.PluginConfiguration == null || this.PluginConfiguration.SecurityConfiguration == null)
            {
                message = _("OPC UA Plugin configuration is null.");
                return result;
            }

            try
            {
                if (storeType == "Temporary")
                {
                    var list = ApplicationInstance.ApplicationConfiguration.CertificateValidator.GetValidatedCertificates();
                    for (int i = 0; i < list.Count; i++)
                    {
                        var validatedCertificate = list[i];
                        if (validatedCertificate != null)
                        {
                            if (!ExistCertificateInTruestedStore(PluginConfiguration.SecurityConfiguration.TrustedPeerCertificates.Primary.StoreType,
                                PluginConfiguration.SecurityConfiguration.TrustedPeerCertificates.Primary.StorePath, validatedCertificate)
                                && !ExistCertificateInTruestedStore(PluginConfiguration.SecurityConfiguration.TrustedPeerCertificates.Secondary.StoreType,
                                PluginConfiguration.SecurityConfiguration.TrustedPeerCertificates.Secondary.StorePath, validatedCertificate)
                                && !ExistCertificateInTruestedStore(PluginConfiguration.SecurityConfiguration.TrustedIssuerCertificates.Primary.StoreType,
                                PluginConfiguration.SecurityConfiguration.TrustedIssuerCertificates.Primary.StorePath, validatedCertificate))
                            {
                                // The key is the subject name followed by the thumbprint, for
                                // example "CN=Plc" plus its thumbprint. A null SubjectName
                                // contributes an empty string.
                                var key = validatedCertificate.SubjectName?.ToString() + validatedCertificate.Thumbprint ;
                                if (!allList.Contains(key))
                                {
                                    certificates.Add(validatedCertificate);
                                    allList.Add(key);
                                }
                            }
                        }
                    }
                }
                else
                {
                    var csi = new CertificateStoreIdentifier();
                    csi.StoreType = storeType;
                    csi.StorePath = storePath;

                    // The store is disposed after enumeration even when reading throws, and the
                    // catch below turns that into a message.
                    using (ICertificateStore store = csi.OpenStore())
                    {
                        X509Certificate2Enumerator enumer = store.Enumerate().GetEnumerator();
                        while (enumer.MoveNext())
                        {
                            X509Certificate2 certificate = enumer.Current;
                            if (certificate != null)
                            {
                                var key = certificate.SubjectName?.ToString() + certificate.Thumbprint ;
                                if (!allList.Contains(key))
                                {
                                    certificates.Add(certificate);
                                    allList.Add(key);
                                }
                            }
                        }
                    }
                }
                result = true;
            }
            catch (Exception e)
            {
                // The error text is formatted first and then passed through translation.
                message = _(string.Format("An error occurred opening the store: {0}", e.Message));
            }
            return result;

        }

        /// <summary>
        /// Returns true only when a store of the given type and path contains the thumbprint. A
        /// null certificate or an empty type or path returns false without opening a store.
        /// </summary>
        private bool ExistCertificateInTruestedStore(string storeType, string storePath, X509Certificate2 certificate)
        {
            var result = false;

            if (certificate == null)
            {
                return result;
            }

            if (string.IsNullOrEmpty(storeType))
            {
                return result;
            }

            if (string.IsNullOrEmpty(storePath))
            {
                return result;
            }

            CertificateStoreIdentifier csi = new CertificateStoreIdentifier();
            csi.StoreType = storeType;
            csi.StorePath = storePath;
            using (ICertificateStore store = csi.OpenStore())
            {
                if (store.FindByThumbprint(certificate.Thumbprint) != null)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Appends a Delete for each listed store that holds the certificate. The store matching
        /// currentStoreId by type and path, and any "Temporary" store, are skipped. A null list
        /// adds nothing.
        /// </summary>
        private void DeleteCertificateFromAnotherStore(CertificateStoreId currentStoreId, X509Certificate2 certificate, IList<CertificateStoreId>  storeIds, IList<CertificateCommand> commands)
        {
            if (storeIds == null)
            {
                return;
            }

            foreach (var storeId in storeIds)
            {
                if ((currentStoreId == null || currentStoreId.StoreType != storeId.StoreType ||
                     currentStoreId.StorePath != storeId.StorePath)
                    && (storeId.StoreType != "Temporary"))
                {
                    // Only stores that currently contain the thumbprint get a Delete, so the batch
                    // contains no deletions of certificates that are absent.
                    if (ClientCertificateValidator.CertificateExists(new CertificateStoreIdentifier() { StoreType = storeId.StoreType, StorePath = storeId.StorePath }, certificate.Thumbprint))
                    {
                        var cmd = new CertificateCommand()
                        {
                            CommandAction = CertificateCommandAction.Delete,
                            CertificateRawData = certificate.RawData,
                            StoreId = storeId
                        };
                        commands.Add(cmd);
                    }
                }
            }
        }

        /// <summary>
        /// Removes each non-null certificate's thumbprint from the shared validator cache. It
        /// returns false with a message on a null list or on any exception; certificates removed
        /// before the failure stay removed.
        /// </summary>
        private bool DeleteCertificateFromCertificateValidator(IList<X509Certificate2> certificates, out string message)
        {
            var result = false;
            message = null;
            if (certificates == null)
            {
                message = "The certificate list is null.";
                return result;
            }

            try
            {
                for (int i = 0; i < certificates.Count; i++)
                {
                    if (certificates[i] != null)
                    {
                        ApplicationInstance.ApplicationConfiguration.CertificateValidator.Delete(certificates[i].Thumbprint);
                    }
                }
                result = true;
            }
            catch (Exception e)
            {
                message = string.Format(
                    _("An unexpected exception occurred while deleting the certificate in memory. message={0}"), e.Message);
            }

            return result;
        }
    }
}
