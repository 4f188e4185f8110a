using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Integration;
using System.Xml;
using System.Xml.Schema;
using Valrotia;
using Valrotia.Historian;
using Valrotia.Plugins.Configuration;
using DataHubPlugin;
using DataHubPlugin.Helpers;
using Newtonsoft.Json;
using IconPixel = System.Drawing.Bitmap;

namespace Plugin_AutoUpdate
{
    /// <summary>
    ///     Main class for AutoUpdate plugin.
    /// </summary>
    public class AutoUpdateMain : PluginClass
    {
        /// <summary> Global variable for generic Action Delegate </summary>
        public delegate void Action();

        /// <summary> The delegate command for More Options </summary>
        private static uint DH_CMD_HIDDEN = 0x80000000;

        private static uint DH_AUTH_CONFIG = 0x00000020;

        /// <summary> Thread for Updating </summary>
        private AutoUpdateThread UpdateThread;

        /// <summary> Configuration information for system </summary>
        private AutoUpdateConfig m_Config;

        /// <summary>
        ///     Gets or sets the Configuration
        /// </summary>
        public AutoUpdateConfig Config
        {
            get { return m_Config; }

            private set
            {
                // The value is assigned before the version check runs on it, so this setter must
                // never receive null.
                m_Config = value;

                // Ensure we do not get a server version like "iss.10.7.0  (Built on Jun 30 2025 at 09:35:36)"
                // which could cause a problem down the road during an update
                m_Config.CheckDataHubFileServerVersion( true );
            }
        }

        /// <summary> Get Current AutoUpdateMain </summary>
        public static AutoUpdateMain Current { get; private set; }

        /// <summary> Number of days to copy to Azure Config </summary>
        public readonly int LICENSE_REQUEST_DAYS = 30;

        /// <summary> Do we Use Percent or Fixed Days before expiry </summary>
        public readonly bool LICENSE_REQUEST_THRESHOLD_IS_PERCENT = true;

        /// <summary> Percent before expiry to trigger license update when using Percent </summary>
        public readonly double LICENSE_REQUEST_THRESHOLD_DAYS_BEFORE_EXPIRY_PERCENT = 0.10; // 10%

        /// <summary> Number of days before expiry to trigger license update when using Fixed</summary>
        public readonly int LICENSE_REQUEST_THRESHOLD_DAYS_BEFORE_EXPIRY_FIXED = 3; // 3

        /// <summary>
        ///     Initializes a new instance of the <see cref="AutoUpdateMain" /> class.
        /// </summary>
        public AutoUpdateMain()
        {
            // Configuration is allowed only for an Azure managed app or while a debugger is
            // attached.
            m_HaveConfig = AzureDetector.IsAzureManagedApp;

            // Always Allow the local dev to configure this
            if (Debugger.IsAttached)
            {
                m_HaveConfig = true;
            }

            m_PluginName = "Application";
            m_TranslationDomain = "application";
            m_LicenseAbbrev = "CORE";
            m_IconFile = "Plugin_AutoUpdate.bmp";

            AutoUpdateMain.Current = this;
        }

        /// <summary>
        ///     Called after successful load of this plugin
        /// </summary>
        /// <param name="commandline">command line</param>
        public override void OnLoadComplete(string commandline)
        {
            base.OnLoadComplete( commandline );

            // Set Config Labels
            SetConfigLabels();

            // Read / Load Config File
            ReadConfigFile( m_ConfigFile );

            // Ensure Config is Not NULL
            if( Config == null || m_HaveConfig == false )
            {
                // Outside an Azure managed app and without a debugger, the configuration read from
                // file is discarded for defaults.
                Config = new AutoUpdateConfig();
            }

            // Set Account Identifiers if they are NEW for the first time
            SetConfigAccountIdentifiers( true );

            // Our license codes - Capture them
            var originalState = new ObservableCollection<LicenseState>( Config.LicenseStates );

            // Regenerate all of them
            Config.LicenseStates.Clear();

            var info = LicenseCodeInfo.GetLicenseCodeInfo( IsCloudConfiguration, AzureDetector.IsAzureManagedApp, true );

            foreach( var licenseInfo in info )
            {
                AddLicenseState( Config, licenseInfo, IsCloudConfiguration, AzureDetector.IsAzureManagedApp );
            }

            // Update any that are on
            foreach( var item in originalState )
            {
                // Enabled flags carry over by exact, case-sensitive code match. Codes that
                // LicenseCodeInfo no longer returns are dropped. If the old list held a code
                // twice, the later entry wins. This runs after AddLicenseState, so it also
                // overrides the default it gave hidden and read-only states.
                foreach( var existing in Config.LicenseStates.Where( x => x.LicenseCode == item.LicenseCode ) )
                {
                    existing.IsEnabled = item.IsEnabled;
                }
            }

            // Thread commands
            AddDataHubCommand( "UpdateProgram", 3, 3, "(UpdateProgram baseUrl clientUID)", DH_AUTH_CONFIG | DH_CMD_HIDDEN );
            AddDataHubCommand( "GetLicenses", 3, 3, "(GetLicenses baseUrl clientUID)", DH_AUTH_CONFIG | DH_CMD_HIDDEN );

            // Do we have stop information?
            if( string.IsNullOrEmpty( Config.LastServer ) == false )
            {
                StartServerRestartUpdateThread();
            }

            // Get Licenses
            GetDisabledLicenses();

            // Apply Licenses
            ApplyLicenses();

            // Reach out for new licenses as we start up
            if( AzureDetector.IsAzureManagedApp )
            {
                // The periodic license check runs only for Azure managed apps.
                StartPeriodicLicenseUpdateThread();
            }

            // Set Cloud Install Branch
            PluginClass.ConfigurationJobMetadataRequest += ( o, e ) =>
            {
                // The handler captures this instance. A null Config yields a null branch rather
                // than an exception.
                e.AzureFileServerInstallBranch = this.Config?.InstallBranch;
            };
        }

        /// <summary>
        /// Sets the Config Account Identifiers from Azure Metadata where able
        /// </summary>
        /// <param name="firstTime">first time call</param>
        /// <returns>true if identifiers were updated, false otherwise</returns>
        internal bool SetConfigAccountIdentifiers( bool firstTime )
        {
            // Get Account Information first
            if( AzureDetector.IsAzureManagedApp )
            {
                // If this is the first time reset the account information from Config file
                if( firstTime )
                {
                    // Clearing the stored identifiers first means any non-empty subscription id or
                    // app name from the metadata counts as a change. The values always come from
                    // Azure on startup.
                    Current.Config.AccountId = Guid.Empty;
                    Current.Config.AccountName = null;
                }

                // Grab the new Account Information
                var subscriptionId = AzureDetector.GetAzureMetadata()?.SubscriptionId ?? Guid.Empty;
                var appName = AzureDetector.GetAzureMetadata()?.AppName;

                // Validate if the account identifiers have changed?
                var changed = subscriptionId != Guid.Empty
                    && subscriptionId != this.Config.AccountId
                    || !string.IsNullOrEmpty( appName )
                    && !appName.Equals( this.Config.AccountName );

                // We have changed through an environment update let's update this
                if( changed )
                {
                    // Both values are written together, even when only one differs. If only the
                    // app name changed and the subscription id is missing, AccountId becomes
                    // Guid.Empty.
                    Current.Config.AccountId = subscriptionId;
                    Current.Config.AccountName = appName;

                    // Update the Form
                    if( this.ConfigurationPanel != null )
                    {
                        this.ConfigurationPanel.Config.AccountId = subscriptionId;
                        this.ConfigurationPanel.Config.AccountName = appName;
                    }

                    // And log it
                    this.DataHubLog( LogFacility.Application, LogLevel.Information, "Account identifiers have been acquired from Azure" );
                }

                return changed;
            }

            return false;
        }

        /// <summary>
        /// Get any 'Disabled' licenses from the DataHub
        /// </summary>
        /// <returns>true if we disabled any licenses</returns>
        private bool GetDisabledLicenses()
        {
            var disabledLicenseCodes = GetDisabledLicenseCodes();

            bool anyDisabled = false;

            if( disabledLicenseCodes != null )
            {
                foreach( var licenseCode in disabledLicenseCodes )
                {
                    // Codes match case-insensitively, and only the first matching state is
                    // changed. Null entries in the returned codes would throw here.
                    var license = this.Config.LicenseStates.FirstOrDefault( x => x.LicenseCode.Equals( licenseCode, StringComparison.InvariantCultureIgnoreCase ) );

                    if( license != null && license.IsEnabled == true )
                    {
                        license.IsEnabled = false;
                        anyDisabled = true;
                    }
                }
            }

            if( anyDisabled )
            {
                // The open panel gets the change so a later Apply does not re-enable these
                // licenses.
                this.ConfigurationPanel?.Config.CopyFrom( this.Config );
            }

            return anyDisabled;
        }

        /// <summary>
        ///     Apply Licenses
        /// </summary>
        private void ApplyLicenses()
        {
            bool historianAffected = false;

            var lastLicenseState = Config.LicenseStates.LastOrDefault();

            foreach( var licenseState in Config.LicenseStates )
            {
                // The last argument is 1 for every license except the last one and 0 for the last,
                // so only the final enable_license call carries 0. This sets historianAffected
                // exactly when the list holds at least one state. An empty list sends no commands
                // and skips the historian refresh.
                int notifyDependents = ( licenseState != lastLicenseState ) ? 1 : 0;
                historianAffected |= notifyDependents == 0;

                string command = $"(enable_license {licenseState.LicenseCode} {( licenseState.IsEnabled ? 1 : 0 )} {notifyDependents})";

                DataHubCommand( command );
            }

            // Post-update for direct-attached hosts
            if( historianAffected )
            {
                Valrotia.Historian.Historian.GetHistorianTypes( true );
            }
        }

        /// <summary>
        ///     Add New Configuration State
        /// </summary>
        /// <param name="config">configuration file</param>
        /// <param name="info">license code to use</param>
        /// <param name="isSkkyHub">is this a cloud implementation</param>
        /// <param name="isAzure">is this an Azure Managed Application false otherwise</param>
        private void AddLicenseState( AutoUpdateConfig config, LicenseCodeInfo info, bool isSkkyHub, bool isAzure )
        {
            var iNotCloudConfiguration = !isSkkyHub && !isAzure;

            // make a new state object for this license
            var state = new LicenseState( info );

            // add it
            config.LicenseStates.Add( state );

            // and initialize all the fields, based on our initial Xml parse as well as the current state
            state.IsEnabled = ( info.Flags & LicenseCodeFlags.IsEnabledByDefault ) != 0;
            // A state is hidden when the visibility flag for the current platform is missing. If
            // both isSkkyHub and isAzure are true, a missing flag for either hides it.
            state.IsHidden  = isAzure && !info.Flags.HasFlag( LicenseCodeFlags.VisibleOnAzure ) ||
                isSkkyHub && !info.Flags.HasFlag( LicenseCodeFlags.VisibleOnSkkyhub ) ||
                iNotCloudConfiguration && !info.Flags.HasFlag( LicenseCodeFlags.VisibleOnDataHub );
            // Read-only follows the same rule, using each platform's Readonly flag.
            state.IsReadOnly = isAzure && !info.Flags.HasFlag( LicenseCodeFlags.AzureReadonly ) ||
                isSkkyHub && !info.Flags.HasFlag( LicenseCodeFlags.SkkyhubReadonly ) ||
                iNotCloudConfiguration && !info.Flags.HasFlag( LicenseCodeFlags.DataHubReadonly );

            state.Flags = info.Flags;

            // Clone now to prevent changes
            state.Plugins = new ObservableCollection<PluginInfo>();

            // Each plugin entry is copied so edits to the state do not reach the shared
            // LicenseCodeInfo.
            foreach( var info1 in info.Plugins )
            {
                state.Plugins.Add( info1.Copy() );
            }

            // reset 'Hidden' and 'ReadOnly' licenses to their default state
            if( state.IsHidden || state.IsReadOnly )
            {
                state.IsEnabled = ( info.Flags & LicenseCodeFlags.IsEnabledByDefault ) != 0;
            }
        }

        /// <summary>
        ///     Set Config Labels
        /// </summary>
        private void SetConfigLabels()
        {
            m_ConfigLabel = _( "Application and Feature Settings" );
            m_IconLabel = _( "Features" );
        }

        /// <summary>
        /// Do internal update
        /// </summary>
        /// <returns>number of changes</returns>
        public int DoInternalUpdate()
        {
            return DoUpdate();
        }

        /// <summary>
        /// Create Update Thread Arguments
        /// </summary>
        /// <param name="command">method to call</param>
        /// <param name="config">configuration to use, or null for the current configuration</param>
        /// <returns>new instance of <see cref="AutoUpdateThreadArgs" />for an acquire licenses command</returns>
        internal AutoUpdateThreadArgs CreateAcquireLicensesUpdateArgs( string command, AutoUpdateConfig config = null )
        {
            if( config == null )
            {
                config = this.Config;
            }

            // Setup Thread Args
            var updaterArgs = new AutoUpdateThreadArgs( this )
            {
                Command = command,
                ServerUrl = config.LicenseServerUrl,
                ClientId = config.LastClientId,
                AccountId = config.AccountId,
                AccountName = config.AccountName,
                Days = this.LICENSE_REQUEST_DAYS,
                MachineId = RegistryHelper.MachineId,
                MachineName = RegistryHelper.ComputerName,
                Platform = "azure",
                Config = config
            };

            // Allow manual override via exposed Plugin Settings
            if( m_LicenseRequestsFromSettings == null )
            {
                // The parsed list is cached on the first call. A later change to the
                // LicenseRequests setting has no effect until the plugin is loaded again. An empty
                // or missing setting caches an empty list.
                m_LicenseRequestsFromSettings = new List<LicenseRequest>();

                string extraLicenseRequestsSetting = GetSetting( "LicenseRequests" ) as string;

                if( string.IsNullOrEmpty( extraLicenseRequestsSetting ) == false )
                {
                    // Split the specified values 
                    foreach( var item in extraLicenseRequestsSetting.Split( new[] { "," }, StringSplitOptions.RemoveEmptyEntries ) )
                    {
                        if( string.IsNullOrEmpty( item ) == false )
                        {
                            var items = item.Split( new[] { ";" }, StringSplitOptions.RemoveEmptyEntries );

                            // Entries are "type;policy;count" separated by commas. For example,
                            // "A;P;5,B;Q;x" yields one request (A, P, 5), and "B;Q;x" is dropped
                            // because its count parses to 0. "A;;5" splits into only 2 parts and
                            // is skipped.
                            if( items.Length == 3 )
                            {
                                var request = new LicenseRequest();
                                request.LicenseType = items[0]?.Trim();
                                request.Policy = items[1]?.Trim();
                                // int.TryParse accepts surrounding white space, so " 5" still
                                // counts as 5 without trimming.
                                request.Count = int.TryParse( items[2], out var count ) ? count : 0;

                                if( string.IsNullOrEmpty( request.LicenseType ) == false
                                    && string.IsNullOrEmpty( request.Policy ) == false
                                    && request.Count > 0 )
                                {
                                    m_LicenseRequestsFromSettings.Add( request );
                                }
                            }
                        }
                    }
                }
            }

            // Move into the acquire license types
            if( m_LicenseRequestsFromSettings?.Count > 0 )
            {
                // Requests from the setting replace the configured ones entirely; the two are not
                // merged. The cached list itself is passed on, not a copy.
                updaterArgs.LicenseTypes = m_LicenseRequestsFromSettings;
            }
            else
            {
                // This reads the live Config, even when a different config was passed in.
                updaterArgs.LicenseTypes = Config.LicenseRequests?.ToList() ?? new List<LicenseRequest>();
            }

            return updaterArgs;
        }

        /// <summary>
        ///     If we have previously been restarted by the update server, send a notification
        /// </summary>
        private void StartServerRestartUpdateThread()
        {
            var updaterArgs = new AutoUpdateThreadArgs( this )
            {
                Command = "TellServer_Restart",
                ServerUrl = Config.LastServer,
                ClientId = Config.LastClientId,
                Config = Config
            };

            InstantiateThread( "Plugin_AutoUpdate.AutoUpdateThread", updaterArgs );
        }

        /// <summary>
        /// Acquire new licenses for this license
        /// </summary>
        public void AcquireNewLicenses()
        {
            // With no panel open this passes null, which falls back to Config.
            var updaterArgs = CreateAcquireLicensesUpdateArgs( "AcquireLicensesNow", this.ConfigurationPanel?.Config );

            InstantiateThread( "Plugin_AutoUpdate.AutoUpdateThread", updaterArgs );
        }

        /// <summary>
        /// Start Licensing Thread that checks for validity and acquire new Licenses in Azure
        /// </summary>
        public void StartPeriodicLicenseUpdateThread()
        {
            var updaterArgs = CreateAcquireLicensesUpdateArgs( "PeriodicLicenseUpdate" );

            InstantiateThread( "Plugin_AutoUpdate.AutoUpdateThread", updaterArgs );
        }

        // utility function to log and set our status bar at the same time
        private void Log( LogFacility facility, LogLevel level, params string[] args )
        {
            // The parts are joined without separators, so callers supply their own spacing.
            string message = "Update: " + string.Join( "", args );

            DataHubLog( (int)facility, (int)level, message );

            SetStatus( message );
        }

        /// <summary>
        ///     Perform command-line update.
        ///     Returns an error code.
        /// </summary>
        /// <param name="argv">various arguments</param>
        /// <returns>errors</returns>
        public int DoUpdate( params string[] argv )
        {
            // From the command line, argv[0] is the command name ("UpdateProgram" or
            // "GetLicenses"). DoInternalUpdate passes nothing, giving "internal", Config.ServerUrl
            // and an empty client id.
            string command = ( argv.Length < 1 ) ? @"internal" : argv[0];
            string server = ( argv.Length < 2 ) ? Config.ServerUrl : argv[1];
            string clientId = ( argv.Length < 3 ) ? Guid.Empty.ToString() : argv[2];

            if( string.IsNullOrEmpty( server ) )
            {
                Log( LogFacility.Application, LogLevel.Error, "Remote update requested but server not supplied" );

                return 13;
            }

            // already running a thread?
            if( UpdateThread != null )
            {
                Log( LogFacility.Application, LogLevel.Information, "Update requested while an update was already running" );

                // Only the thread held in UpdateThread blocks a new update. The restart and
                // license threads started elsewhere are not tracked here.
                return 4;
            }

            // Save last update server AND CLIENT so we can detect a restart...
            Config.LastServer = server;
            Config.LastClientId = clientId;

            // The server and client are saved before the thread starts. If the update restarts the
            // process, OnLoadComplete finds LastServer set and sends the restart notification.
            WriteConfigFile( m_ConfigFile );

            var updaterArgs = new AutoUpdateThreadArgs( this )
            {
                Command = command,
                ServerUrl = server,
                ClientId = clientId,
                Config = Config
            };

            UpdateThread =
                InstantiateThread( "Plugin_AutoUpdate.AutoUpdateThread", updaterArgs ) as AutoUpdateThread;

            UpdateThread.IsTerminating += updater_IsTerminating;

            // something  is not right...
            if( UpdateThread.LastMessage != null )
            {
                // A non-null LastMessage right after creation means the thread reported a problem.
                // It is stopped at once and the caller gets 1.
                Log( LogFacility.Application, LogLevel.Warning, UpdateThread.LastMessage );

                TerminateThread( UpdateThread );

                return 1;
            }

            return 0;
        }

        // The WPF panel, typed dynamic so the plugin loads where WPF does not.
        private dynamic ConfigurationPanel;

        /// <summary>
        ///     Set status.
        /// </summary>
        /// <param name="message">message</param>
        public void SetStatus( string message )
        {
        }

        private List<LicenseRequest> m_LicenseRequestsFromSettings;

        /// <summary>
        /// Process a command from Datahub Cli.
        /// </summary>
        /// <param name="argv">command parameters</param>
        /// <returns></returns>
        public override string ProcessDataHubCommand( string[] argv )
        {
            int rc = 0;

            if( argv[0] == @"UpdateProgram" )
            {
                // Only UpdateProgram depends on EnableRemoteUpdates; GetLicenses always runs.
                if( this.Config.EnableRemoteUpdates )
                {
                    rc = DoUpdate( argv );
                }
                else
                {
                    // Update Not Enabled
                    rc = 25;
                }
            }
            else if( argv[0] == @"GetLicenses" )
            {
                rc = DoUpdate( argv );
            }
            else
            {
                rc = -1;
            }

            string format;

            if( rc != 0 )
            {
                string reason = @"Error";
                switch( rc )
                {
                    // error codes from DoUpdate
                    case 4:
                        reason = @"An update is already running";
                        break;
                    case 13:
                        reason = @"No update server was specified";
                        break;
                    case 23:
                        reason = @"Permission denied";
                        break;
                    case 25:
                        reason = @"Function not enabled";
                        break;
                }

                // The error code is sent negated. An unknown command's -1 becomes 1, and codes
                // without a case here are reported as "Error".
                format = CommandFailure( argv, -rc, reason );
            }
            else
            {
                format = CommandSuccess( argv );
            }

            return format;
        }

        /// <summary>
        ///     OnInitConfig
        /// </summary>
        /// <returns>Configuration Control</returns>
        public override Control OnInitConfig()
        {
            //
            // Create the WPF control host
            //
            var valrotiaControl = new ElementHost();

            //
            // Create the WPF control
            //
            this.ConfigurationPanel = new ConfigurationPanel( this, Config.Copy() );

            //
            // Assign the WPF control as the host control's child.
            //
            valrotiaControl.Child = this.ConfigurationPanel;

            // This runs after the panel is created, so any licenses disabled by the DataHub are
            // copied into it.
            GetDisabledLicenses();

            return valrotiaControl;
        }

        /// <summary>
        ///     OnApplyConfig
        /// </summary>
        public override void OnApplyConfig()
        {
            // ConfigurationPanel is null after OnDestroyConfig, so this needs the panel to be
            // open.
            ApplyConfiguration( this.ConfigurationPanel.Config );
        }

        /// <summary>
        ///     Apply Configuration from the Config Panel
        /// </summary>
        /// <param name="newConfig">new configuration</param>
        public void ApplyConfiguration( AutoUpdateConfig newConfig )
        {
            // force this back onto the main thread
            RunInMainlineSync( () =>
            {
                if( Config.Equals( newConfig ) == false )
                {
                    // Remember the last license state to determine if we need to restart properties
                    var restartProperties = !Config.LicenseStates.SequenceEqual( newConfig.LicenseStates );

                    Config.CopyFrom( newConfig );

                    // Placeholders are expanded after the copy and before the file is written, so
                    // the expanded path is what gets persisted.
                    Config.LicensePublicKeyFile = InsertPlaceholders( Config.LicensePublicKeyFile );

                    // Persist these changes
                    WriteConfigFile( m_ConfigFile );

                    // Tell DataHub this
                    ApplyLicenses();

                    // Reopen the Data Hub properties
                    if( restartProperties )
                    {
                        // The properties are reopened only when the license states differ from the
                        // previous ones.
                        DataHubCommand( "(reopen_properties 0)" );
                    }

                    // Ensure we do not get a server version like "iss.10.7.0  (Built on Jun 30 2025 at 09:35:36)"
                    // which could cause a problem down the road during an update
                    Config.CheckDataHubFileServerVersion( true );
                    // The panel's copy is normalised too, so it keeps comparing equal to Config
                    // after the apply.
                    newConfig.CheckDataHubFileServerVersion( true );
                }
            } );
        }

        /// <summary>
        ///     Clear Config Panel
        /// </summary>
        public override void OnDestroyConfig()
        {
            this.ConfigurationPanel = null;
        }

        /// <summary>
        ///     Terminate update.
        /// </summary>
        /// <param name="sender">sender object</param>
        private void updater_IsTerminating( ThreadClass sender )
        {
            // Clearing the reference is what lets the next DoUpdate start a new thread instead of
            // returning 4.
            UpdateThread = null;
        }

        /// <summary>
        /// Read the configuration file
        /// </summary>
        /// <param name="filename">File Name</param>
        private void ReadConfigFile( string filename )
        {
            var cfg = ReadConfigFile<AutoUpdateConfig>( filename );

            if( cfg != null )
            {
                Config = cfg;
            }
            else
            {
                Config = new AutoUpdateConfig();
            }

            // Set the License URL Plugin Setting if it's missing
            if( string.IsNullOrEmpty( Config.LicenseServerUrl ) )
            {
                // The plugin setting is used only when the file gave no value. A non-string
                // setting becomes null through the as cast.
                Config.LicenseServerUrl = GetSetting( "LicenseServerUrl" ) as string;
            }

            // Get the Update URL Plugin Setting if it's missing
            if( string.IsNullOrEmpty( Config.ServerUrl ) )
            {
                Config.ServerUrl = GetSetting( "UpdateServerUrl" ) as string;
            }
        }

        private void WriteConfigFile( string filename )
        {
            WriteConfigFile( Config, filename );
        }
    }
}
