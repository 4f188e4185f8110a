/*
 * Holds the single shared state object of the configuration UI: connection settings, connection
 * status, remote feature lists, logs and translation helpers, all exposed as change-notifying
 * properties for data binding. The constructor publishes the instance through the static Current,
 * sets up log4net with an in-memory appender that feeds DiagnosticLog, loads the installed
 * languages and then calls Reset. ConnectData creates a data client whose events fill the domain,
 * event-log and script-log collections and set IsConnected. MakeApiCall wraps every remote HTTP
 * call, setting IsHttpConnected, the wait cursor and logging from the outcome. Reset returns
 * everything to the disconnected state.
 */
using Valrotia;
using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Microsoft.Win32;
using Newtonsoft.Json;
using NJsonSchema.Infrastructure;
using Ookii.Dialogs.Wpf;
using RemoteConfig.Extras;
using RemoteConfig.Xlate;
using Scripting.SSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Channels;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DataDomain = Valrotia.DataHubAPI.DataDomain;
using DataPointBase = Valrotia.DataHubAPI.DataPointBase;
using LispString = Valrotia.LispString;

namespace RemoteConfig
{
    /// <summary>
    /// This class is a singleton that gets created at the beginning of the UI program and
    /// is referred to in many places throughout the code.  It contains all the properties
    /// that are data-bound to the controls in the UI.
    ///
    /// Use the INotifyPropertyChanged methods and have a "member" and "property" for each
    /// attribute in order for many UI controls to be bound to it.
    /// </summary>
    public class UiConfig : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned as the very first step of the constructor, so the static translation helpers
        /// and CreateApiConfiguration always reach the most recently constructed instance; before
        /// any instance exists it is null and those helpers would throw.
        /// </summary>
        public static UiConfig Current { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<Object> AuthorizationChanged;

        /// <summary>
        /// Several setters also raise names of computed properties that have no setter of their
        /// own, such as CanEdit, AppApi, IsWebSocketConnected and ConnectionStatusFlags, so
        /// bindings on those are refreshed when their inputs change.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        ObservableCollection<TranslationLanguage> translationLanguages;
        /// <summary>
        /// Folder beside the executable that holds languagecodes.dat and one subfolder per
        /// installed language; both LoadLanguageCodes and the translation helpers read from it.
        /// </summary>
        public static string LocaleFolder => Path.Combine(App.ExecutableDirectory, "locale");

        public ObservableCollection<TranslationLanguage> TranslationLanguages
        {
            get { return translationLanguages; }
            set
            {
                if (Equals(translationLanguages, value)) { return; }
                translationLanguages = value;
                OnPropertyChanged("TranslationLanguages");
            }
        }

        /// <summary>
        /// The settings that affect the connection to the remote host.
        /// </summary>
        ConnectionConfiguration connectionConfig;
        /// <summary>
        /// Also raises AppApi so bindings re-read it, but the cached API client is only rebuilt
        /// after AppApi has been set to null, as Reset does.
        /// </summary>
        public ConnectionConfiguration ConnectionConfig
        {
            get { return connectionConfig; }
            set
            {
                if (Equals(connectionConfig, value)) { return; }
                connectionConfig = value;
                OnPropertyChanged("AppApi");
                OnPropertyChanged("ConnectionConfig");
            }
        }

        DataHubDataClient dataConnection;
        /// <summary>
        /// Null while disconnected; ConnectData creates a client only when this is null, and
        /// DisconnectData sets it back to null.
        /// </summary>
        public DataHubDataClient DataConnection
        {
            get { return dataConnection; }
            set
            {
                if (Equals(dataConnection, value)) { return; }
                dataConnection = value;
                OnPropertyChanged("DataConnection");
            }
        }

        bool isConnected = false;
        /// <summary>
        /// Only set from the data connection handlers; it also raises IsWebSocketConnected and
        /// ConnectionStatusFlags because both are computed from this value.
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
            private set
            {
                if (isConnected == value) { return; }

                isConnected = value;
                OnPropertyChanged("IsWebSocketConnected");
                OnPropertyChanged("ConnectionStatusFlags");
                OnPropertyChanged("IsConnected");
            }
        }

        bool isHttpConnected = false;
        /// <summary>
        /// Set by MakeApiCall after every remote call: true when the call completed, false when it
        /// threw, including the errors that are not logged.
        /// </summary>
        public bool IsHttpConnected
        {
            get { return isHttpConnected; }
            private set
            {
                if (isHttpConnected == value) { return; }

                isHttpConnected = value;
                OnPropertyChanged("ConnectionStatusFlags");
                OnPropertyChanged("IsHttpConnected");
            }
        }

        public bool IsWebSocketConnected => IsConnected;

        /// <summary>
        /// Bit 1 is HTTP and bit 2 is WebSocket, giving a range of 0 to 3. For example, HTTP down
        /// and WebSocket up gives 2.
        /// </summary>
        /// <summary>
        /// The values of ConnectionStatusFlags.
        /// </summary>
        public enum ConnectionStatusType
        {
            DataAndHttpError = 0,
            DataError = 1,
            HttpError = 2,
            Connected = 3,
        }

        /// <summary>
        /// For example, HTTP up and WebSocket down gives 1 + 0 = 1, which is
        /// ConnectionStatusType.DataError.
        /// </summary>
        public int ConnectionStatusFlags => (IsHttpConnected ? 1 : 0) + (IsWebSocketConnected ? 2 : 0);

        /// <summary>
        /// The last saved configuration file contents, or the last configuration saved.
        /// The saving of this is meant to see if the user is changing the configuration
        /// in the UI, so we can prompt them to save it before exiting.
        /// </summary>
        ConfigurationSet currentConfiguration;
        /// <summary>
        /// Must be non-null before AppApi, CreateApiConfiguration or the translation helpers are
        /// used, because they read its HttpTimeoutMs and SelectedLocale.
        /// </summary>
        public ConfigurationSet CurrentConfiguration
        {
            get { return currentConfiguration; }
            set
            {
                if (Equals(currentConfiguration, value)) { return; }
                currentConfiguration = value;
                OnPropertyChanged("AppApi");
                OnPropertyChanged("CurrentConfiguration");

            }
        }

        /// <summary>
        /// The currently selected configuration control on the left.
        /// </summary>
        IConfigPane selectedPane;
        /// <summary>
        /// Raises CanEdit as well, since CanEdit looks up the selected pane's feature in
        /// RemoteFeatures.
        /// </summary>
        public IConfigPane SelectedPane
        {
            get { return selectedPane; }
            set
            {

                if (Equals(selectedPane, value)) { return; }
                selectedPane = value;
                OnPropertyChanged("CanEdit");
                OnPropertyChanged("SelectedPane");

            }
        }

        bool _IsAuthEntered = false;
        /// <summary>
        /// Besides PropertyChanged it fires AuthorizationChanged, but only when the value really
        /// changes; Reset sets it back to false.
        /// </summary>
        public bool IsAuthEntered
        {
            get { return _IsAuthEntered; }
            set
            {
                if (_IsAuthEntered == value) { return; }
                _IsAuthEntered = value;
                OnPropertyChanged("IsAuthEntered");
                AuthorizationChanged?.Invoke(this, null);
            }
        }

        bool _IsAuthRequired = false;
        public bool IsAuthRequired
        {
            get { return _IsAuthRequired; }
            set
            {
                if (_IsAuthRequired == value) { return; }
                _IsAuthRequired = value;
                OnPropertyChanged("IsAuthRequired");
            }
        }

        private string windowTitle;
        public string WindowTitle
        {
            get { return windowTitle; }
            set
            {
                if (string.Equals(windowTitle, value)) { return; }
                windowTitle = value;
                OnPropertyChanged("WindowTitle");
            }
        }

        /// <summary>
        /// True only when a remote feature whose name matches the selected pane's FeatureName,
        /// ignoring case, reports CanEdit. With no pane the name is null, string.Equals with null
        /// returns false, and the result is false; a null RemoteFeatures also gives false.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                var featureName = SelectedPane?.FeatureName;
                return RemoteFeatures?.FirstOrDefault(x => x.FeatureName.Equals(featureName, StringComparison.InvariantCultureIgnoreCase))?.CanEdit == true;
            }
        }

        ObservableCollection<Valrotia.DataHubAPI.DataDomain> bindableDomains;
        public ObservableCollection<Valrotia.DataHubAPI.DataDomain> BindableDomains
        {
            get { return bindableDomains; }
            set
            {
                if (Equals(bindableDomains, value)) { return; }
                bindableDomains = value;
                OnPropertyChanged("BindableDomains");
            }
        }

        Valrotia.NancyApi.Model.DataHubConnectionList allConnections;
        public Valrotia.NancyApi.Model.DataHubConnectionList AllConnections
        {
            get { return allConnections; }
            set
            {
                if (Equals(allConnections, value)) { return; }
                allConnections = value;
                OnPropertyChanged("AllConnections");
            }
        }

        ObservableCollection<ScriptLogMessage> scriptLogMessages;
        public ObservableCollection<ScriptLogMessage> ScriptLogMessages
        {
            get { return scriptLogMessages; }
            set
            {
                if (Equals(scriptLogMessages, value)) { return; }
                scriptLogMessages = value;
                OnPropertyChanged("ScriptLogMessages");
            }
        }

        ObservableCollection<EventLogMessage> eventLogMessages;
        public ObservableCollection<EventLogMessage> EventLogMessages
        {
            get { return eventLogMessages; }
            set
            {
                if (Equals(eventLogMessages, value)) { return; }
                eventLogMessages = value;
                OnPropertyChanged("EventLogMessages");
            }
        }

        ObservableCollection<string> scriptCommandHistory;
        /// <summary>
        /// The collection is created once in the constructor and afterwards only cleared by Reset,
        /// so bindings keep the same instance.
        /// </summary>
        public ObservableCollection<string> ScriptCommandHistory
        {
            get { return scriptCommandHistory; }
            private set
            {
                if (Equals(scriptCommandHistory, value)) { return; }
                scriptCommandHistory = value;
                OnPropertyChanged("ScriptCommandHistory");
            }
        }

        int scriptLogMaxMessages;
        /// <summary>
        /// Cap used by the script log handler, which trims the oldest entries until exactly this
        /// many remain.
        /// </summary>
        public int ScriptLogMaxMessages
        {
            get { return scriptLogMaxMessages; }
            set
            {
                if (scriptLogMaxMessages == value) { return; }
                scriptLogMaxMessages = value;
                OnPropertyChanged("ScriptLogMaxMessages");
            }
        }

        /// <summary>
        /// Limit on number of event log messages.
        /// </summary>
        int eventLogMaxMessages;
        /// <summary>
        /// Used by the event log handler, which trims in batches: with 2000, adding entry 2001
        /// removes the oldest until 1800 are left.
        /// </summary>
        public int EventLogMaxMessages
        {
            get { return eventLogMaxMessages; }
            set
            {
                if (eventLogMaxMessages == value) { return; }
                eventLogMaxMessages = value;
                OnPropertyChanged("EventLogMaxMessages");
            }
        }

        bool eventLogAutoScroll;
        public bool EventLogAutoScroll
        {
            get { return eventLogAutoScroll; }
            set
            {
                if (eventLogAutoScroll == value) { return; }
                eventLogAutoScroll = value;
                OnPropertyChanged("EventLogAutoScroll");
            }
        }

        bool scriptLogAutoScroll;
        public bool ScriptLogAutoScroll
        {
            get { return scriptLogAutoScroll; }
            set
            {
                if (scriptLogAutoScroll == value) { return; }
                scriptLogAutoScroll = value;
                OnPropertyChanged("ScriptLogAutoScroll");
            }
        }

        bool useProxy;
        public bool UseProxy
        {
            get { return useProxy; }
            set
            {
                if (useProxy == value) { return; }
                useProxy = value;
                OnPropertyChanged("UseProxy");
            }
        }

        string proxyHostname;
        public string ProxyHostname
        {
            get { return proxyHostname; }
            set
            {
                if (string.Equals(proxyHostname, value)) { return; }
                proxyHostname = value;
                OnPropertyChanged("ProxyHostname");
            }
        }

        int proxyPort;
        public int ProxyPort
        {
            get { return proxyPort; }
            set
            {
                if (proxyPort == value) { return; }
                proxyPort = value;
                OnPropertyChanged("ProxyPort");
            }
        }

        string proxyUsername;
        public string ProxyUsername
        {
            get { return proxyUsername; }
            set
            {
                if (string.Equals(proxyUsername, value)) { return; }
                proxyUsername = value;
                OnPropertyChanged("ProxyUsername");
            }
        }

        string proxyPassword;
        public string ProxyPassword
        {
            get { return proxyPassword; }
            set
            {
                if (string.Equals(proxyPassword, value)) { return; }
                proxyPassword = value;
                OnPropertyChanged("ProxyPassword");
            }
        }

        /// <summary>
        /// Whether or not the currently hosting machine supports WebSockets.  This will be false if it's Windows
        /// 7 or earlier.
        /// </summary>
        public bool SupportsWebSockets = (Environment.OSVersion.Platform == PlatformID.Win32NT
                   && (Environment.OSVersion.Version.Major > 6
                      || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2)));

        bool haveWebSocket;
        /// <summary>
        /// Initialised in the constructor from SupportsWebSockets, which needs Windows NT version
        /// 6.2 or later: 6.1 gives false, 6.2 or 10.0 gives true.
        /// </summary>
        public bool HaveWebSocket
        {
            get { return haveWebSocket; }
            set
            {
                if (haveWebSocket == value) { return; }
                haveWebSocket = value;
                OnPropertyChanged("HaveWebSocket");
            }
        }

        int maxLogMessagesInMemory;
        /// <summary>
        /// Passed once to the LimitedMemoryAppender when it is constructed, and read again by
        /// MemoryLog_Updated on every event to trim DiagnosticLog.
        /// </summary>
        public int MaxLogMessagesInMemory
        {
            get { return maxLogMessagesInMemory; }
            set
            {
                if (maxLogMessagesInMemory == value) { return; }
                maxLogMessagesInMemory = value;
                OnPropertyChanged("MaxLogMessagesInMemory");
            }
        }

        Valrotia.NancyApi.Model.DsnList dsnList;
        public Valrotia.NancyApi.Model.DsnList DsnList
        {
            get { return dsnList; }
            set
            {
                if (Equals(dsnList, value)) { return; }
                dsnList = value;
                OnPropertyChanged("DsnList");
            }
        }

        HashSet<Valrotia.NancyApi.Model.RemoteFeature> remoteFeatures;
        /// <summary>
        /// Null until the remote feature list is loaded and again after Reset; every lookup below
        /// treats null as no features. The setter raises CanEdit because CanEdit depends on this
        /// set.
        /// </summary>
        public HashSet<Valrotia.NancyApi.Model.RemoteFeature> RemoteFeatures
        {
            get { return remoteFeatures; }
            set
            {
                if (Equals(remoteFeatures, value)) { return; }
                remoteFeatures = value;
                OnPropertyChanged("CanEdit");
                OnPropertyChanged("RemoteFeatures");
            }
        }

        /// <summary>
        /// Returns false for a null or empty name or a null RemoteFeatures; otherwise matches
        /// FeatureName ignoring case with invariant rules, so "Scripts" finds "scripts".
        /// </summary>
        public bool IsFeatureAvailable(string featureName)
        {
            return !string.IsNullOrEmpty(featureName) && RemoteFeatures != null && RemoteFeatures.Any(x => featureName.Equals(x.FeatureName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Same checks as IsFeatureAvailable, but matches against each feature's ModuleName
        /// instead.
        /// </summary>
        public bool IsModuleAvailable(string moduleName)
        {
            return !string.IsNullOrEmpty(moduleName) && RemoteFeatures != null && RemoteFeatures.Any(x => moduleName.Equals(x.ModuleName, StringComparison.InvariantCultureIgnoreCase));
        }

        Valrotia.NancyApi.Model.AboutConfiguration about;
        public Valrotia.NancyApi.Model.AboutConfiguration About
        {
            get { return about; }
            set
            {
                if (Equals(about, value)) { return; }
                about = value;
                OnPropertyChanged("About");
            }
        }

        ILog log;
        /// <summary>
        /// A log object for logging various debug messages.
        /// </summary>
        public ILog Log
        {
            get { return log; }
            private set
            {
                if (Equals(log, value)) { return; }
                log = value;
                OnPropertyChanged("Log");
            }
        }

        LimitedMemoryAppender memoryLog;
        public LimitedMemoryAppender MemoryLog
        {
            get { return memoryLog; }
            private set
            {
                if (Equals(memoryLog, value)) { return; }
                memoryLog = value;
                OnPropertyChanged("MemoryLog");
            }
        }

        ObservableCollection<LoggingEvent> diagnosticLog;
        public ObservableCollection<LoggingEvent> DiagnosticLog
        {
            get { return diagnosticLog; }
            set
            {
                if (Equals(diagnosticLog, value)) { return; }
                diagnosticLog = value;
                OnPropertyChanged("DiagnosticLog");
            }
        }

        private bool isCloud;
        public bool IsCloud
        {
            get { return isCloud; }
            set
            {
                if (isCloud == value) { return; }
                isCloud = value;
                OnPropertyChanged("IsCloud");
            }
        }

        private bool isService;
        public bool IsService
        {
            get { return isService; }
            set
            {
                if (isService == value) { return; }
                isService = value;
                OnPropertyChanged("IsService");
            }
        }

        private double majorMinorVersion;
        public double MajorMinorVersion
        {
            get { return majorMinorVersion; }
            set
            {
                if (majorMinorVersion == value) { return; }
                majorMinorVersion = value;
                OnPropertyChanged("MajorMinorVersion");
            }
        }

        /// <summary>
        /// Extracts the leading "major.minor" number from a version text. For "Version 3.2.1 build
        /// 7" group 1 is "3.2", parsed to 3.2; a null text, or one not starting with "Version ",
        /// gives 0.
        /// </summary>
        public double GetMajorMinorVersion(string versionString)
        {
            if (versionString != null)
            {
                Match match = Regex.Match(versionString, @"^Version ([0-9]*.[0-9]*).*");
                var versionStr = match.Success && match.Groups.Count > 1 ? match.Groups[1].Value : null;

                // Parsed with the invariant culture so "3.2" reads as three point two even when
                // the user's locale uses a comma as decimal separator; a failed parse falls
                // through to 0.
                if (double.TryParse(versionStr, NumberStyles.Float, CultureInfo.InvariantCulture, out double version))
                {
                    return version;
                }
            }
            return 0;
        }

        public string AppName => Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
        /// <summary>
        /// Starts with the string from the version helper; the setter allows it to be replaced and
        /// notifies bindings.
        /// </summary>
        string appVersion = Valrotia.Version.GetString();
        public string AppVersion
        {
            get { return appVersion; }
            set
            {
                if (string.Equals(appVersion, value)) { return; }
                appVersion = value;
                OnPropertyChanged("AppVersion");
            }
        }
        public string AppVersionDate => Valrotia.Version.VersionDate.ToString("yyyy-MM-dd");

        Valrotia.NancyApi.Api.ApplicationApi _AppApi;
        /// <summary>
        /// Built lazily on first read from CreateApiConfiguration, so the connection settings and
        /// CurrentConfiguration must be in place by then; setting it to null makes the next read
        /// build a new client from the current settings.
        /// </summary>
        public Valrotia.NancyApi.Api.ApplicationApi AppApi
        {
            get
            {
                if (_AppApi == null)
                {
                    var config = CreateApiConfiguration();
                    // The client is constructed without a configuration and the configuration is
                    // assigned through the initializer right after.
                    _AppApi = new ApplicationApi((Valrotia.NancyApi.Client.Configuration)null) { Configuration = config };
                }
                return _AppApi;
            }
            set
            {
                if (Equals(_AppApi, value)) { return; }
                _AppApi = value;
                OnPropertyChanged("AppApi");
            }
        }

        bool isLocalHost;
        public bool IsLocalHost
        {
            get { return isLocalHost; }
            set
            {
                if (isLocalHost == value) { return; }
                isLocalHost = value;
                OnPropertyChanged("IsLocalHost");
            }
        }

        private HostType hostType;
        public HostType HostType
        {
            get { return hostType; }
            set
            {
                if (hostType == value) { return; }
                hostType = value;
                OnPropertyChanged("HostType");
            }
        }

        /// <summary>
        /// A link to the parent UI.
        /// </summary>
        DispatcherObject parent;
        DispatcherObject Parent
        {
            get { return parent; }
            set
            {
                if (Equals(parent, value)) { return; }
                parent = value;
                OnPropertyChanged("Parent");
            }
        }


        /// <summary>
        /// Order matters here: Current is set first so code reached from Reset can use it, log
        /// settings are set before the appender that depends on them, and every collection is
        /// created before Reset clears them.
        /// </summary>
        public UiConfig(DispatcherObject parent)
        {
            Current = this;

            // log4net reads its settings from log4net.xml in the folder of the entry assembly, not
            // the working directory.
            XmlConfigurator.Configure(new System.IO.FileInfo(System.IO.Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "log4net.xml")));
            Log = LogManager.GetLogger("Logger");
            MaxLogMessagesInMemory = 1000;
            // Sized from MaxLogMessagesInMemory, so that property must be set on the line before.
            MemoryLog = new LimitedMemoryAppender(MaxLogMessagesInMemory);
            // Messages below Info, such as Debug, do not reach the appender and so never appear in
            // DiagnosticLog.
            MemoryLog.Threshold = Level.Info;
            MemoryLog.ActivateOptions();
            (Log.Logger as IAppenderAttachable).AddAppender(MemoryLog);
            // Created before MemoryLog_Updated is subscribed, because that handler adds to this
            // collection.
            DiagnosticLog = new ObservableCollection<LoggingEvent>();

            EventLogMaxMessages = 2000;
            ScriptLogMaxMessages = 2000;
            EventLogAutoScroll = true;
            ScriptLogAutoScroll = true;
            HaveWebSocket = SupportsWebSockets;

            // Drops the default trace listener from the global Trace listener list, affecting all
            // Trace output of the process.
            Trace.Listeners.Remove(Trace.Listeners.OfType<DefaultTraceListener>().FirstOrDefault());

            // A placeholder connection until the user selects a host; its changes are observed
            // through ConnectionConfig_PropertyChanged.
            ConnectionConfig = new ConnectionConfiguration("Select or create host", null);
            ConnectionConfig.PropertyChanged += ConnectionConfig_PropertyChanged;
            ConnectionConfig.Frozen = false;
            Parent = parent;

            // Subscribed before the "Starting" message so that message is the first entry in
            // DiagnosticLog.
            MemoryLog.Updated += MemoryLog_Updated;
            Log.Info("Starting");


            // These must exist before Reset runs, since Reset calls Clear on each of them and
            // would throw on null.
            BindableDomains = new ObservableCollection<Valrotia.DataHubAPI.DataDomain>();
            ScriptLogMessages = new ObservableCollection<ScriptLogMessage>();
            EventLogMessages = new ObservableCollection<EventLogMessage>();
            ScriptCommandHistory = new ObservableCollection<string>();

            LoadLanguageCodes();

            // Leaves the object in the disconnected state, with no selected pane, no API client
            // and the window title set to AppName.
            Reset();
        }

        /// <summary>
        /// Fills TranslationLanguages from languagecodes.dat, keeping only languages that have a
        /// locale subfolder and a culture name the platform accepts; a missing file leaves the list
        /// empty.
        /// </summary>
        private void LoadLanguageCodes()
        {
            var nth = Path.Combine(LocaleFolder, "languagecodes.dat");

            TranslationLanguages = new ObservableCollection<TranslationLanguage>();

            if (File.Exists(nth))
            {
                LispString infile = new LispString(File.ReadAllText(nth));

                // Each expression arrives as an array of strings; the loop stops at the end of the
                // file, signalled by null, or at an empty expression.
                string[] nthexp = infile.GetNextExpression();
                while (nthexp != null && nthexp.Length > 0)
                {
                    // Expressions with fewer than two items are skipped: item 0 is the culture
                    // code and item 1 its name, with an optional item 2.
                    if ((nthexp.Length >= 2))
                    {
                        // See if the specific locale is installed
                        // And that the locale is actually recognized
                        if (Directory.Exists(Path.Combine(LocaleFolder, nthexp[0])))
                        {
                            bool reallyExists = true;
                            nthexp[0] = nthexp[0].Replace('_', '-');
                            try
                            {
                                // The culture object is built only as a check: an unrecognised
                                // name throws and the language is left out.
                                CultureInfo culture = new CultureInfo(nthexp[0]);
                            }
                            catch (Exception e)
                            {
                                reallyExists = false;
                            }
                            if (reallyExists)
                            {
                                var locale = nthexp[1];
                                // With three items the display text puts item 2 first, so ("pt_BR"
                                // "Portuguese" "Portugues") yields code "pt-BR" shown as
                                // "Portugues (Portuguese)".
                                if (nthexp.Length > 2) { locale = nthexp[2] + " (" + nthexp[1] + ")"; }
                                TranslationLanguages.Add(new TranslationLanguage(nthexp[0], locale));

                            }
                        }
                    }

                    nthexp = infile.GetNextExpression();
                }
            }

        }

        /// <summary>
        /// Translates the text of the controls in the tree under the root control.
        /// </summary>
        /// <param name="rootControl"></param>
        /// <param name="translationDomain"></param>
        public static void TranslateControls(UIElement rootControl, string translationDomain)
        {
            // Returns early in the designer, where Current and its configuration are not set up
            // and the lookup below would fail.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            if (rootControl != null)
            {
                // Needs Current.CurrentConfiguration to be non-null, since the selected locale is
                // read from it on each call.
                Xlate.Xlate.TranslateControlTree(rootControl, translationDomain, UiConfig.LocaleFolder, Current.CurrentConfiguration.SelectedLocale);
            }

        }

        /// <summary>
        /// Same as the single-domain overload, but passes several translation domains for the same
        /// control tree.
        /// </summary>
        public static void TranslateControls(UIElement rootControl, IEnumerable<string> translationDomains)
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            if (rootControl != null)
            {
                Xlate.Xlate.TranslateControlTree(rootControl, translationDomains, UiConfig.LocaleFolder, Current.CurrentConfiguration.SelectedLocale);
            }

        }

        /// <summary>
        /// Unlike TranslateControls this has no designer check, so it requires Current and its
        /// CurrentConfiguration at every call.
        /// </summary>
        public static string TranslateString(string value, string translationDomain)
        {
            return Xlate.Xlate.GetTranslatedString(value, translationDomain, UiConfig.LocaleFolder, Current.CurrentConfiguration.SelectedLocale);
        }

        /// <summary>
        /// Raises AuthorizationChanged without changing IsAuthEntered, for callers whose
        /// authorization state changed in some other way.
        /// </summary>
        public void OnAuthorizationChanged()
        {
            AuthorizationChanged?.Invoke(this, null);
        }

        private void ConnectionConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HostName")
            {
                var hostName = (sender as ConnectionConfiguration).HostName;
            }
        }

        /// <summary>
        /// Mirrors appender events into DiagnosticLog. Trimming happens before the add, so the list
        /// can briefly hold one more than MaxLogMessagesInMemory: at 1000 entries nothing is
        /// removed and the add gives 1001.
        /// </summary>
        private void MemoryLog_Updated(object sender, LogEventArgs e)
        {
            while (DiagnosticLog.Count > MaxLogMessagesInMemory)
            {
                DiagnosticLog.RemoveAt(0);
            }
            // When the newest entry has the same rendered text as the incoming event, the older
            // one is removed so a repeated message shows only once, as its latest occurrence.
            if ((DiagnosticLog.Count > 0) && (DiagnosticLog[DiagnosticLog.Count - 1].RenderedMessage == e.LogEvent.RenderedMessage))
            {
                DiagnosticLog.RemoveAt(DiagnosticLog.Count - 1);
            }
            DiagnosticLog.Add(e.LogEvent);
        }

        /// <summary>
        /// Builds the HTTP client settings from the current host URL and credentials; the object
        /// initializer then replaces the constructor's 100000 timeout with
        /// CurrentConfiguration.HttpTimeoutMs.
        /// </summary>
        public Valrotia.NancyApi.Client.Configuration CreateApiConfiguration()
        {
            return new Valrotia.NancyApi.Client.Configuration(
                new ApiClient(UiConfig.Current.ConnectionConfig.BaseUrl),
                    null,                   // options
                    UiConfig.Current.ConnectionConfig.Username,
                    UiConfig.Current.ConnectionConfig.Password,
                    null,                   // accessToken
                    null,                   // defaultHeaders
                    null,                   // defaultCookies
                    null,                   // tempFolderPath
                    null,                   // dateTimeFormat
                    100000,                 // timeout
                    "Swagger-Codegen/1.0.0/csharp"      // userAgent
                )
            { Timeout = UiConfig.Current.CurrentConfiguration.HttpTimeoutMs };
        }

        /// <summary>
        /// Being async void, callers cannot await it; the steps after the awaited pane change run
        /// only once that change completes. The data connection is dropped first so no handler adds
        /// to the collections while they are cleared.
        /// </summary>
        public async void Reset()
        {
            DisconnectData();

            if (ConfigPage.Current != null)
            {
                await ConfigPage.Current.ChangeSelectedPane(null);
                ConfigPage.Current.ResetAllConfigurations();
            }

            SelectedPane = null;
            ConfigPage.Current?.CloseDataViewer();
            ConfigPage.Current?.CloseEventLog();
            ConfigPage.Current?.CloseConnectionViewer();
            ConfigPage.Current?.CloseScriptLog();
            AllConnections = null;
            BindableDomains.Clear();
            ScriptLogMessages.Clear();
            EventLogMessages.Clear();
            ScriptCommandHistory.Clear();
            IsAuthEntered = false;
            // Clearing the API client makes the next AppApi read build a new one from the
            // connection settings in effect at that time.
            AppApi = null;
            this.About = null;
            RemoteFeatures = null;
            WindowTitle = AppName;
        }

        /// <summary>
        /// Does nothing when a client already exists; use ReconnectData to force a new connection.
        /// </summary>
        public void ConnectData()
        {
            if (DataConnection == null)
            {
                DataConnection = new DataHubDataClient(Parent);
                DataConnection.DomainAdded += DataConnection_DomainAdded;
                DataConnection.ConnectionFailed += DataConnection_ConnectionFailed;
                DataConnection.ConnectionSucceeded += DataConnection_ConnectionSucceeded;
                DataConnection.DataModelChanged += DataConnection_DataModelChanged;
                DataConnection.ConnectionInfoReceived += DataConnection_ConnectionInfoReceived;
                DataConnection.EventLogMessageReceived += DataConnection_EventLogMessageReceived;
                DataConnection.ScriptLogMessageReceived += DataConnection_ScriptLogMessageReceived;
                DataConnection.ConnectionLogEvent += DataConnection_ConnectionLogEvent;
                // Handlers are attached before Connect so no early domain, log or status event is
                // missed.
                DataConnection.Connect(UiConfig.Current);
            }
        }

        /// <summary>
        /// Forwards the client's connection messages to log4net at the matching level; INFO and
        /// above also reach DiagnosticLog through the memory appender, and any other severity is
        /// dropped.
        /// </summary>
        private void DataConnection_ConnectionLogEvent(object sender, EventLogMessage e)
        {
            switch (e.Severity)
            {
                case TraceSeverity.ERROR:
                    Log.Error(e.Message);
                    break;
                case TraceSeverity.WARN:
                    Log.Warn(e.Message);
                    break;
                case TraceSeverity.INFO:
                    Log.Info(e.Message);
                    break;
                case TraceSeverity.DEBUG:
                    Log.Debug(e.Message);
                    break;
            }
        }

        /// <summary>
        /// Keeps exactly ScriptLogMaxMessages entries at most by removing the oldest one by one
        /// after each add.
        /// </summary>
        private void DataConnection_ScriptLogMessageReceived(object sender, ScriptLogMessage e)
        {
            ScriptLogMessages.Add(e);
            while (ScriptLogMessages.Count > ScriptLogMaxMessages)
            {
                ScriptLogMessages.RemoveAt(0);
            }
        }

        private void DataConnection_EventLogMessageReceived(object sender, EventLogMessage e)
        {
            EventLogMessages.Add(e);
            if (EventLogMessages.Count > EventLogMaxMessages)
            {
                // Trims to 90% of the cap so trimming does not run on every new message: with a
                // cap of 2000 the list drops to 2000 - 200 = 1800 entries.
                while (EventLogMessages.Count > EventLogMaxMessages - (EventLogMaxMessages / 10))
                {
                    EventLogMessages.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Replaces the whole connection list on each update rather than merging, so the property
        /// setter notifies bindings.
        /// </summary>
        private void DataConnection_ConnectionInfoReceived(object sender, DataHubConnectionList e)
        {
            AllConnections = e;
        }

        private void DataConnection_DataModelChanged(object sender, DataPointBase[] e)
        {
            _ = e[0];
            _ = e[1];
        }

        /// <summary>
        /// Clears domains and logs so stale data is not shown; IsConnected is read from the
        /// connector's actual state rather than forced to false.
        /// </summary>
        private void DataConnection_ConnectionFailed(object sender, string e)
        {
            BindableDomains.Clear();
            ConfigPage.Current.ResetEventLog();
            ConfigPage.Current.ResetScriptLog();
            IsConnected = DataConnection?.Connector?.isConnected() == true;
        }

        /// <summary>
        /// Same reset as on failure, so DomainAdded repopulates BindableDomains from scratch; then
        /// the about data is refreshed from the newly connected host.
        /// </summary>
        private void DataConnection_ConnectionSucceeded(object sender, string e)
        {
            BindableDomains.Clear();
            ConfigPage.Current.ResetEventLog();
            ConfigPage.Current.ResetScriptLog();
            IsConnected = DataConnection?.Connector?.isConnected() == true;
            ConfigPage.Current.RefreshAbout(true);
        }

        private void DataConnection_DomainAdded(object sender, DataDomain e)
        {
            BindableDomains.Add(e);
        }

        /// <summary>
        /// Safe to call repeatedly: with no client it does nothing, otherwise it disconnects and
        /// clears DataConnection so ConnectData will create a new one.
        /// </summary>
        public void DisconnectData()
        {
            if (DataConnection != null)
            {
                DataConnection.Disconnect();
                DataConnection = null;
            }

        }

        /// <summary>
        /// Always builds a fresh client, even if the current one is still connected.
        /// </summary>
        public void ReconnectData()
        {
            DisconnectData();
            ConnectData();
        }

        /// <summary>
        /// Adapts a call with no result to the generic overload by returning true, which is then
        /// discarded.
        /// </summary>
        public async Task MakeApiCall(bool waitCursor, Func<Task> func)
        {
            await MakeApiCall(waitCursor, async () =>
            {
                await func();
                return true;
            });
        }

        /// <summary>
        /// Runs one remote call, showing a wait cursor if requested, setting IsHttpConnected from
        /// the outcome and logging success or failure under a caller name derived from the
        /// delegate. Failures are caught and return default(T) unless ThrowError is set.
        /// </summary>
        public async Task<T> MakeApiCall<T>(ApiCallFlags flags, Func<Task<T>> func)
        {
            T result = default(T);
            // The delegate's target object type supplies the logged class name; for a nested type
            // its enclosing type's name is used instead.
            var type = func.Target.GetType();
            string errorMessage = null;

            string typeName = type.Name;
            if (type.ReflectedType != null)
            {
                typeName = type.ReflectedType.Name;
            }
            if (typeName.Contains("<>"))
            {
                typeName = Regex.Replace(type.FullName, @".*\.(.*)(\+|<>).*", "$1");
            }

            string methodName = null;
            if (func.Method != null)
            {
                methodName = func.Method.Name;
                // Keeps only the text between angle brackets, so a method name such as
                // "<SaveAsync>b__0" is logged as "SaveAsync"; names without brackets are kept as
                // they are.
                methodName = Regex.Replace(methodName, @".*<(.*)>.*", "$1");
            }

            try
            {
                if (flags.HasFlag(ApiCallFlags.WaitCursor))
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                }
                result = await func();
                IsHttpConnected = true;
                if (!flags.HasFlag(ApiCallFlags.NoLog))
                {
                    Log.Info("Remote API call succeeded from: " + typeName + "." + methodName);
                }
            }
            catch (Exception e)
            {
                // Any exception marks HTTP as down, even when it is one of the ignored errors
                // below.
                IsHttpConnected = false;
                bool logError = true;
                if (e is Valrotia.NancyApi.Client.ApiException)
                {
                    // A "Service not ready" error from restarting or updating the data hub is
                    // expected, so it is neither logged nor kept as errorMessage, and ThrowError
                    // will not rethrow it.
                    string[] ignoreMethods = { "RestartDataHub", "UpdateDataHub" };
                    var match = Regex.Match(e.Message, @"Error calling (?<methodName>(.*)): Service not ready");
                    if (match?.Success == true)
                    {
                        if (ignoreMethods.Contains(match.Groups["methodName"]?.Value))
                        {
                            // Do not log the Service not ready if caused when starting/stopping/restarting data hub
                            logError = false;
                        }
                    }
                }
                if (logError)
                {
                    if (!flags.HasFlag(ApiCallFlags.NoLog))
                    {
                        Log.Error("Remote API call failed: " + typeName + "." + methodName + ": " + e.Message);
                    }
                    errorMessage = e.Message;
                }
            }

            // The catch takes every exception, so this reset runs after both success and failure.
            if (flags.HasFlag(ApiCallFlags.WaitCursor))
            {
                Mouse.OverrideCursor = null;
            }
            // Failures are reported to the caller as a new ApiException with status 500 carrying
            // only the original message; the ignored errors leave errorMessage null and so do not
            // throw.
            if (flags.HasFlag(ApiCallFlags.ThrowError) && !String.IsNullOrEmpty(errorMessage))
            {
                throw new Valrotia.NancyApi.Client.ApiException(500, errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Maps the boolean to WaitCursor or None, so logging stays on and errors are not rethrown.
        /// </summary>
        public async Task<T> MakeApiCall<T>(bool waitCursor, Func<Task<T>> func)
        {
            return await MakeApiCall(waitCursor ? ApiCallFlags.WaitCursor : ApiCallFlags.None, func);
        }

        /// <summary>
        /// Defaults to showing the wait cursor.
        /// </summary>
        public async Task<T> MakeApiCall<T>(Func<Task<T>> func)
        {
            return await MakeApiCall(true, func);
        }

        /// <summary>
        /// Defaults to showing the wait cursor for a call with no result.
        /// </summary>
        public async Task MakeApiCall(Func<Task> func)
        {
            await MakeApiCall(true, func);
        }

        /// <summary>
        /// Matches the feature name exactly and case-sensitively, unlike IsFeatureAvailable;
        /// returns null when no pane has that name.
        /// </summary>
        public IConfigPane GetFeatureInstance(string featureName)
        {
            return RemoteConfig.ConfigPage.GetConfigurationPanes().FirstOrDefault(x => x.FeatureName == featureName);
        }

    }
}
