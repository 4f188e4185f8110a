using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Valrotia;
using DataHubPlugin.Helpers;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Plugin_AutoUpdate
{
    [XmlRoot("AutoUpdateConfig")]
    public partial class LicenseState : LicenseCodeInfo, INotifyPropertyChanged, IEquatable<LicenseState>
    {
        private bool _isHidden;
        private bool _isReadOnly;

        // This INotifyPropertyChanged (INPC) support may not seem to do much at the moment in
        // Plugin_AutoUpdate, but it will be meaningful when we start allowing license codes to be
        // edited by the user.  In fact, the read-only status of a license code entry will need to
        // be updated when License Server DataHub clients are connected (and clients might have
        // different identities, and those identities may have different authorization
        // permissions).

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Indicates whether a LicenseState entry should be hidden from the license grid.
        /// </summary>
        [XmlAttribute]
        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                // The early return means the event is raised only on a real change, which keeps
                // bound grids from redrawing for nothing.
                if (_isHidden == value)
                    return;
                _isHidden = value;
                OnPropertyChanged(nameof(IsHidden));
            }
        }

        /// <summary>
        /// Indicates whether the user has insufficient permissions to edit a LicenseState
        /// (renew/edit it) in the license grid.
        /// </summary>
        [XmlAttribute]
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly == value)
                    return;
                _isReadOnly = value;
                OnPropertyChanged(nameof(IsReadOnly));
            }
        }

        public LicenseState()
        {
        }

        /// <summary>
        /// The info argument is copied field by field. The new entry starts visible and editable.
        /// </summary>
        public LicenseState(LicenseCodeInfo info)
        {
            // NOTE: Explicit cast to the EXACT base-class type is required here because CopyFrom
            // is overloaded, and otherwise it will call itself (with an undesired result).
            CopyFrom((LicenseCodeInfo) info);
        }

        /// <summary>
        /// Base fields are copied before the flags. other must be non-null.
        /// </summary>
        public void CopyFrom(LicenseState other)
        {
            base.CopyFrom(other);
            IsHidden = other.IsHidden;
            IsReadOnly = other.IsReadOnly;
        }

        /// <summary>
        /// This gives an independent entry, so changing the flags on the clone leaves the source
        /// unchanged.
        /// </summary>
        public LicenseState Copy()
        {
            var clone = new LicenseState();
            clone.CopyFrom(this);
            return clone;
        }

        public override string ToString()
        {
            // The doubled braces produce literal braces, for example "{LicenseState} ABC 'x'
            // (IsHidden=False, IsReadOnly=False)".
            return $"{{{nameof(LicenseState)}}} {LicenseCode} '{Features}' (IsHidden={IsHidden}, IsReadOnly={IsReadOnly})";
        }

        public bool Equals(LicenseState other)
        {
            // Both the base license fields and the two display flags must match.
            return base.Equals(other) && IsHidden == other.IsHidden && IsReadOnly == other.IsReadOnly;
        }
    }

    [XmlRoot("AutoUpdateConfig")]
    public class LicenseRequest : INotifyPropertyChanged, IEquatable<LicenseRequest>
    {
        private string _licenseType;
        private string _policy;
        /// <summary>
        /// A new request asks for a count of one, unless the value is overwritten by XML or
        /// CopyFrom.
        /// </summary>
        private int _count = 1;

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlAttribute]
        public string LicenseType
        {
            get => _licenseType;
            set
            {
                // An ordinal compare treats two nulls as equal, and differs from null for an empty
                // string. The same rule applies to every string setter here.
                if (string.Equals(_licenseType, value, StringComparison.Ordinal))
                    return;
                _licenseType = value;
                OnPropertyChanged(nameof(LicenseType));
            }
        }

        [XmlAttribute]
        public string Policy
        {
            get => _policy;
            set
            {
                if (string.Equals(_policy, value, StringComparison.Ordinal))
                    return;
                _policy = value;
                OnPropertyChanged(nameof(Policy));
            }
        }

        [XmlAttribute]
        public int Count
        {
            get => _count;
            set
            {
                if (_count == value)
                    return;
                _count = value;
                OnPropertyChanged(nameof(Count));
            }
        }

        public LicenseRequest()
        {
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// other must be non-null. Each assignment raises change events only for the fields that
        /// differ.
        /// </summary>
        public void CopyFrom(LicenseRequest other)
        {
            LicenseType = other.LicenseType;
            Policy = other.Policy;
            Count = other.Count;
        }

        public LicenseRequest Copy()
        {
            var clone = new LicenseRequest();
            clone.CopyFrom(this);
            return clone;
        }

        public override string ToString()
        {
            return $"{{{nameof(LicenseRequest)}}} {LicenseType};{Policy};{Count}";
        }

        public bool Equals(LicenseRequest other)
        {
            // A null other gives false. Strings compare by ordinal value.
            return !ReferenceEquals(other, null) && LicenseType == other.LicenseType && Policy == other.Policy &&
                   Count == other.Count;
        }
    }

    [XmlRoot("AutoUpdateConfig")]
    public class AutoUpdateConfig : INotifyPropertyChanged, IEquatable<AutoUpdateConfig>
    {
        private bool _userHasShutdownPermission;
        private string _lastServer;
        private string _lastClientId;
        private string _serverUrl;
        private bool _enableRemoteUpdates;
        private bool _allowRemoteVersionUpdates;
        private string _installBranch;

        // Properties added during the "file server updates" work:
        private bool _allowFileServerUpdates;
        private bool _isFileServerQueryPending;
        private string _currentDataHubVersion;
        private string _availableDataHubFileServerVersion;
        private int _dataHubFileServerVersionComparison;
        private string _statusOfDataHubFileServerVersionComparison;
        private bool _canUpgradeDataHubFileServerVersion;

        private Guid _accountId;
        private string _accountName;
        private string _licencePublicKeyFile;
        private string _licenseServerUrl;
        private ObservableCollection<LicenseState> _licenseStates;
        private ObservableCollection<LicenseRequest> _licenseRequests;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This delegates to the main add-on's translation lookup, so AutoUpdateMain.Current must
        /// exist before any status text is built.
        /// </summary>
        private string _(string english)
        {
            return AutoUpdateMain.Current._(english);
        }

        // "Remote updates" tab..

        public bool UserHasShutdownPermission
        {
            get => _userHasShutdownPermission;
            set
            {
                if (_userHasShutdownPermission == value)
                    return;
                _userHasShutdownPermission = value;
                // CanRestartDataHub is derived from this value, so its change is announced too.
                // The notification order is dependent first.
                OnPropertyChanged(nameof(CanRestartDataHub));
                OnPropertyChanged(nameof(UserHasShutdownPermission));
            }
        }

        /// <summary>
        /// Most recent remote server.
        /// </summary>
        [XmlAttribute("LastServer")]
        public string LastServer
        {
            get => _lastServer;
            set
            {
                if (string.Equals(_lastServer, value, StringComparison.Ordinal))
                    return;
                _lastServer = value;
                OnPropertyChanged(nameof(LastServer));
            }
        }

        /// <summary>
        /// Most recent remote client ID.
        /// </summary>
        [XmlAttribute("LastClientId")]
        public string LastClientId
        {
            get => _lastClientId;
            set
            {
                if (string.Equals(_lastClientId, value, StringComparison.Ordinal))
                    return;
                _lastClientId = value;
                OnPropertyChanged(nameof(LastClientId));
            }
        }

        /// <summary>
        /// Most recent secondary DMZ server URL.
        /// </summary>
        [XmlAttribute("ServerUrl")]
        public string ServerUrl
        {
            get => _serverUrl;
            set
            {
                if (string.Equals(_serverUrl, value, StringComparison.Ordinal))
                    return;
                _serverUrl = value;
                OnPropertyChanged(nameof(ServerUrl));
            }
        }

        /// <summary>
        /// Master enable for remote updates (from DataHub development team/release team).
        /// </summary>
        [XmlAttribute("EnableRemoteUpdates")]
        public bool EnableRemoteUpdates
        {
            get => _enableRemoteUpdates;
            set
            {
                if (_enableRemoteUpdates == value)
                    return;
                _enableRemoteUpdates = value;
                OnPropertyChanged(nameof(EnableRemoteUpdates));
            }
        }

        /// <summary>
        /// Enables remote updates (from DataHub development team/release team) to the currently
        /// running Plugin_AutoUpdate code.
        /// </summary>
        [XmlAttribute("AllowRemoteVersionUpdates")]
        [XmlIgnore]
        public bool AllowRemoteVersionUpdates
        {
            get => _allowRemoteVersionUpdates;
            set
            {
                if (_allowRemoteVersionUpdates == value)
                    return;
                _allowRemoteVersionUpdates = value;
                OnPropertyChanged(nameof(AllowRemoteVersionUpdates));
            }
        }

        /// <summary>
        /// The branch of DataHub distribution to use when download the most recent version of
        /// Plugin_AutoUpdate.  Defaults to "Release".
        /// </summary>
        [XmlAttribute("InstallBranch")]
        public string InstallBranch
        {
            get => _installBranch;
            set
            {
                if (string.Equals(_installBranch, value, StringComparison.Ordinal))
                    return;
                _installBranch = value;
                OnPropertyChanged(nameof(InstallBranch));
            }
        }

        // "File Server Updates" tab...

        /// <summary>
        /// Enables remote updates to the currently running DataHub version.
        /// </summary>
        [XmlAttribute("AllowFileServerUpdates")]
        [XmlIgnore]
        public bool AllowFileServerUpdates
        {
            get => _allowFileServerUpdates;
            set
            {
                if (_allowFileServerUpdates == value)
                    return;
                _allowFileServerUpdates = value;
                OnPropertyChanged(nameof(AllowFileServerUpdates));
            }
        }

        [XmlAttribute("IsFileServerQueryPending")]
        [XmlIgnore]
        public bool IsFileServerQueryPending
        {
            get => _isFileServerQueryPending;
            set
            {
                if (_isFileServerQueryPending == value)
                    return;
                _isFileServerQueryPending = value;
                OnPropertyChanged(nameof(IsFileServerQueryPending));
            }
        }

        [XmlIgnore]
        [XmlAttribute("CurrentDataHubVersion")]
        public string CurrentDataHubVersion
        {
            get => _currentDataHubVersion;
            set
            {
                if (string.Equals(_currentDataHubVersion, value, StringComparison.Ordinal))
                    return;
                _currentDataHubVersion = value;
                OnPropertyChanged(nameof(CurrentDataHubVersion));
            }
        }

        [XmlIgnore]
        [XmlAttribute("AvailableDataHubFileServerVersion")]
        public string AvailableDataHubFileServerVersion
        {
            get => _availableDataHubFileServerVersion;
            set
            {
                if (string.Equals(_availableDataHubFileServerVersion, value, StringComparison.Ordinal))
                    return;
                _availableDataHubFileServerVersion = value;
                OnPropertyChanged(nameof(AvailableDataHubFileServerVersion));
            }
        }

        [XmlIgnore]
        [XmlAttribute("DataHubFileServerVersionComparison")]
        public int DataHubFileServerVersionComparison
        {
            get => _dataHubFileServerVersionComparison;
            set
            {
                if (_dataHubFileServerVersionComparison == value)
                    return;
                _dataHubFileServerVersionComparison = value;
                OnPropertyChanged(nameof(DataHubFileServerVersionComparison));
            }
        }

        [XmlIgnore]
        [XmlAttribute("StatusOfDataHubFileServerVersionComparison")]
        public string StatusOfDataHubFileServerVersionComparison
        {
            get => _statusOfDataHubFileServerVersionComparison;
            set
            {
                if (string.Equals(_statusOfDataHubFileServerVersionComparison, value, StringComparison.Ordinal))
                    return;
                _statusOfDataHubFileServerVersionComparison = value;
                OnPropertyChanged(nameof(StatusOfDataHubFileServerVersionComparison));
            }
        }

        [XmlIgnore]
        [XmlAttribute("CanUpgradeDataHubFileServerVersion")]
        public bool CanUpgradeDataHubFileServerVersion
        {
            get => _canUpgradeDataHubFileServerVersion;
            set
            {
                if (_canUpgradeDataHubFileServerVersion == value)
                    return;
                _canUpgradeDataHubFileServerVersion = value;
                OnPropertyChanged(nameof(CanUpgradeDataHubFileServerVersion));
            }
        }

        /// <summary>
        /// This is computed, so the UserHasShutdownPermission setter must raise its change
        /// notification.
        /// </summary>
        [XmlAttribute("CanRestartDataHub")]
        [XmlIgnore]
        public bool CanRestartDataHub => UserHasShutdownPermission;

        #region Getting the DataHub Account and License Codes from the active DataHub instance.

        /// <summary>
        /// GUID assigned by DataHub account services if this DataHub instance has been registered
        /// for DataHub-Cloud features.
        /// </summary>
        [XmlIgnore]
        public Guid AccountId
        {
            get => _accountId;
            set
            {
                // Guid equality is by value, so setting an equal GUID raises no event.
                if (EqualityComparer<Guid>.Default.Equals(_accountId, value))
                    return;
                _accountId = value;
                OnPropertyChanged(nameof(AccountId));
            }
        }

        /// <summary>
        /// Human-readable string as registered with DataHub account services.
        /// </summary>
        [XmlAttribute("AccountName")]
        public string AccountName
        {
            get => _accountName;
            set
            {
                if (string.Equals(_accountName, value, StringComparison.Ordinal))
                    return;
                _accountName = value;
                OnPropertyChanged(nameof(AccountName));
            }
        }

        /// <summary>
        /// GUID generated by DataHub that uniquely identifies this DataHub "machine role", and can
        /// be used for registration and uninstallation purposes in the cloud.
        /// </summary>
        [XmlIgnore]
        public Guid MachineId => RegistryHelper.MachineId;

        /// <summary>
        /// The hostname for this DataHub as either read from the registry (by the DataHub
        /// Application) or otherwise queried from the OS (by Plugin_AutoUpdate).
        /// </summary>
        [XmlIgnore]
        public string MachineName => RegistryHelper.ComputerName;

        /// <summary>
        /// The filename of the public channel that corresponds to a private channel generated by
        /// the license server.  This filename is relative to the "Secrets" folder, and should
        /// contain an EccPublicChannel object that may be used to verify XML-signature
        /// call-home responses from the license server.
        /// </summary>
        [XmlAttribute("LicensePublicKeyFile")]
        public string LicensePublicKeyFile
        {
            get => _licencePublicKeyFile;
            set
            {
                if (string.Equals(_licencePublicKeyFile, value, StringComparison.Ordinal))
                    return;
                _licencePublicKeyFile = value;
                OnPropertyChanged(nameof(LicensePublicKeyFile));
            }
        }

        /// <summary>
        /// The URL of the default license server.
        /// </summary>
        [XmlAttribute("LicenseServerUrl")]
        public string LicenseServerUrl
        {
            get => _licenseServerUrl;
            set
            {
                if (string.Equals(_licenseServerUrl, value, StringComparison.Ordinal))
                    return;
                _licenseServerUrl = value;
                OnPropertyChanged(nameof(LicenseServerUrl));
            }
        }

        /// <summary>
        /// A checklist of checks, and XML-signed call-home responses from the license server in
        /// support of those checks.
        /// </summary>
        [XmlElement]
        public ObservableCollection<LicenseState> LicenseStates
        {
            get => _licenseStates;
            set
            {
                // For these collections, Equals is a reference comparison. Assigning the same
                // instance raises no notification, and changes to the contents are reported only
                // by the collection itself.
                if (Equals(_licenseStates, value))
                    return;
                _licenseStates = value;
                OnPropertyChanged(nameof(LicenseStates));
            }
        }

        /// <summary>
        /// Temporary license requests.
        /// </summary>
        [XmlElement]
        public ObservableCollection<LicenseRequest> LicenseRequests
        {
            get => _licenseRequests;
            set
            {
                if (Equals(_licenseRequests, value))
                    return;
                _licenseRequests = value;
                OnPropertyChanged(nameof(LicenseRequests));
            }
        }

        #endregion

        /// <summary>
        /// The collections must start non-null, because CopyFrom and Equals enumerate them without
        /// checks. This default enables remote updates and names the public key file relative to
        /// the Secrets folder.
        /// </summary>
        public AutoUpdateConfig()
        {
            EnableRemoteUpdates = true;
            LicensePublicKeyFile = "UpdateServer.public.xml";
            LicenseStates = new ObservableCollection<LicenseState>();
            LicenseRequests = new ObservableCollection<LicenseRequest>();
        }

        private bool _firstResetCurrentState;

        /// <summary>
        /// This flag carries the caller's argument into QueryDataHubFileServerVersionAndCompare,
        /// which Task.Run starts without parameters. A second call before the query reads it
        /// replaces the value.
        /// </summary>
        private bool FirstResetCurrentState
        {
            get => _firstResetCurrentState;
            set
            {
                if (_firstResetCurrentState == value)
                    return;
                _firstResetCurrentState = value;
                OnPropertyChanged(nameof(FirstResetCurrentState));
            }
        }

        public void CheckDataHubFileServerVersion(bool firstResetCurrentState = true)
        {
            // An empty or whitespace branch falls back to "Release". This happens before the URL
            // alternatives for InstallerNotes.json are built from it.
            if (string.IsNullOrWhiteSpace(InstallBranch))
                InstallBranch = "Release";

            FirstResetCurrentState = firstResetCurrentState;
            // A full reset clears all derived file-server state. File-server updates are
            // re-enabled only when running as an Azure managed app.
            if (FirstResetCurrentState)
            {
                AllowRemoteVersionUpdates = false;
                AllowFileServerUpdates = AzureDetector.IsAzureManagedApp;

                CanUpgradeDataHubFileServerVersion = false;
                DataHubFileServerVersionComparison = 0;
                StatusOfDataHubFileServerVersionComparison = null;
                CurrentDataHubVersion = null;
                AvailableDataHubFileServerVersion = null;
            }

            if (AllowFileServerUpdates)
            {
                // The typical case will be the first time this method is called for this
                // AutoUpdateConfig object when executing on the mainline thread, so we'll make the
                // initial query asynchronous so that the UI updates where AutoUpdateMainControl
                // gets instantiated on the mainline thread (currently the initial checkbox state)
                // happens sooner.
                if (Thread.CurrentThread.ManagedThreadId == PluginClass.m_MainThreadId)
                {
                    // Task.Run is used here to run on the ThreadPool because it affects the logic
                    // in QueryDataHubFileServerVersionAndCompare. The issue is that
                    // RunInMianlineSync is invoked and it continously polls to see if the state of
                    // the mainline thread has changed... this is a problem because the mainline
                    // thread was never busy, so it does not notice such a change.
                    Task.Run(QueryDataHubFileServerVersionAndCompare);
                    // The caller returns at once, so the version fields are still being filled in
                    // after this method exits.
                    return;
                }

                // Off the mainline thread the query runs synchronously, on the caller's thread.
                QueryDataHubFileServerVersionAndCompare();
            }
        }

        private void QueryDataHubFileServerVersionAndCompare()
        {
            // Checked again here because the method may run later on the thread pool, after
            // AllowFileServerUpdates has changed.
            if (AllowFileServerUpdates)
            {
                // The "..." placeholders appear only on a full reset. A refresh keeps the previous
                // values visible until new ones arrive.
                if (FirstResetCurrentState)
                {
                    IsFileServerQueryPending = true;
                    StatusOfDataHubFileServerVersionComparison = "...";
                    CurrentDataHubVersion = "...";
                    AvailableDataHubFileServerVersion = "...";
                }

                DataHubVersion currentVersion = null;
                try
                {
                    string currentVersionString = null;

                    // The version is read inside RunInMainlineSync, so the calling thread blocks
                    // until the mainline runs the delegate. This is why
                    // CheckDataHubFileServerVersion moves mainline calls onto the thread pool
                    // first.
                    AutoUpdateMain.Current.RunInMainlineSync(() =>
                    {
                        // ReSharper disable once AccessToModifiedClosure
                        currentVersionString = AutoUpdateMain.Current.Version;
                    });

                    // If reading the version throws, the empty catch leaves currentVersion null
                    // and CurrentDataHubVersion unchanged. The later null checks then turn that
                    // into "indeterminate current version" or block the upgrade.
                    currentVersion = new DataHubVersion(currentVersionString);
                    if (currentVersion.IsValid)
                    {
                        CurrentDataHubVersion = currentVersion.ToNumericString();
                    }
                    else
                    {
                        AutoUpdateMain.Current.DataHubLog(LogFacility.Other, LogLevel.Warning,
                            GetType().Name + @" is unable to parse current DataHub version (" +
                            currentVersionString + @").");
                        CurrentDataHubVersion = null;
                    }
                }
                catch
                {
                }

                // availableVersion is not always a version. It can be the translated "Unavailable"
                // text or an exception message, and is only meaningful when isValid is true.
                var isValid = IsAvailableFileServerInstallerValid(out string availableVersion);
                var availableDataHubFileServerVersion = new DataHubVersion(availableVersion);

                // This property is set even when isValid is false, so it shows whatever
                // ToNumericString makes of the failure text.
                AvailableDataHubFileServerVersion = availableDataHubFileServerVersion.ToNumericString();

                var bothAreValid = false;
                if (isValid)
                {
                    // DataHubFileServerVersionComparison is only written when both versions exist,
                    // so after a failed query it keeps its earlier value, or 0 after a reset. It
                    // is negative when the current version is older than the file-server version.
                    bothAreValid = currentVersion != null && availableDataHubFileServerVersion != null;
                    if (bothAreValid)
                        DataHubFileServerVersionComparison = currentVersion.CompareTo(availableDataHubFileServerVersion);
                }

                // A null status means success. Any other value is a user-facing reason. The
                // current-version failure is reported before the installer failure.
                if (CurrentDataHubVersion != null && isValid && bothAreValid)
                {
                    StatusOfDataHubFileServerVersionComparison = null;
                }
                else
                {
                    StatusOfDataHubFileServerVersionComparison = _("Unable to upgrade") + " - " +
                                                                 (CurrentDataHubVersion == null
                                                                     ? _("indeterminate current version")
                                                                     : _("new installer is not currently available"));
                }

                // Upgrading needs shutdown permission as well as two usable versions. Note that a
                // newer installer is not required, only a successful comparison.
                CanUpgradeDataHubFileServerVersion = UserHasShutdownPermission &&
                                                     !(CurrentDataHubVersion == null) && isValid && bothAreValid;

                // This is cleared only at the end, on the path where AllowFileServerUpdates is
                // true.
                IsFileServerQueryPending = false;
            }
        }

        /// <summary>
        /// Downloads InstallerNotes.json and attempts to parse the DataHub version number.
        /// </summary>
        private bool IsAvailableFileServerInstallerValid(out string fileServerVersion)
        {
            try
            {
                // See comments in Install_Scripts/Generate_Release_Files.cs for details about
                // InstallerNotes.json.
                var escapedJsonString = AutoUpdateMain.Current.DownloadStringFromWebServer(
                    AutoUpdateMain.Current.GetUrlAlternatives(InstallBranch, "InstallerNotes.json"));

                // A null, empty or whitespace download counts as no installer, and the out value
                // is set to the translated "Unavailable" text.
                if (string.IsNullOrWhiteSpace(escapedJsonString))
                {
                    fileServerVersion = _("Unavailable");
                    return false;
                }

                // The version is read dynamically from a "version" member. If that member is
                // missing, the out value is null but the method still returns true.
                dynamic dynamicObject = JsonConvert.DeserializeObject(escapedJsonString);
                fileServerVersion = dynamicObject.version;
                return true;
            }
            catch (Exception ex)
            {
                // The exception text goes into the out value instead of a version, and the method
                // returns false.
                fileServerVersion = ex.Message;
            }

            return false;
        }

        public void CopyFrom(AutoUpdateConfig other)
        {
            LastServer = other.LastServer;
            LastClientId = other.LastClientId;
            ServerUrl = other.ServerUrl;
            EnableRemoteUpdates = other.EnableRemoteUpdates;

            AccountId = other.AccountId;
            AccountName = other.AccountName;
            LicensePublicKeyFile = other.LicensePublicKeyFile;
            LicenseServerUrl = other.LicenseServerUrl;
            // The lists are cleared and refilled with copies, so this instance keeps its own
            // collection objects and never shares entries with other. The transient file-server
            // fields and AllowRemoteVersionUpdates are not copied.
            LicenseStates.Clear();
            foreach (var state in other.LicenseStates)
                LicenseStates.Add(state.Copy());
            LicenseRequests.Clear();
            foreach (var request in other.LicenseRequests)
                LicenseRequests.Add(request.Copy());

            InstallBranch = other.InstallBranch;
        }

        public bool Equals(AutoUpdateConfig other)
        {
            // Equality covers the persisted settings and license states only. The runtime
            // file-server fields do not affect it. other must not be null.
            return LastServer == other.LastServer &&
                   LastClientId == other.LastClientId &&
                   ServerUrl == other.ServerUrl &&
                   EnableRemoteUpdates == other.EnableRemoteUpdates &&
                   AccountId == other.AccountId &&
                   AccountName == other.AccountName &&
                   LicensePublicKeyFile == other.LicensePublicKeyFile &&
                   LicenseServerUrl == other.LicenseServerUrl &&
                   LicenseStates.SequenceEqual(other.LicenseStates) &&
                   InstallBranch == other.InstallBranch;
        }

        public AutoUpdateConfig Copy()
        {
            var clone = new AutoUpdateConfig();
            clone.CopyFrom(this);
            // The clone resets its file-server fields and starts a fresh version query, so a copy
            // never carries over another instance's query results. When it is called on the main
            // thread, that query runs in the background and finishes after Copy returns.
            clone.CheckDataHubFileServerVersion();
            return clone;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
