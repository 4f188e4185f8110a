using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Valrotia.NancyApi.Model;
using Valrotia.Wpf;
using RemoteConfig.OpcDa;

namespace RemoteConfig.GeneralHistorian
{
    /// <summary>
    /// The UI model for the ClassicHdaConfiguration
    /// </summary>
    public class UiClassicHdaConfig : UiFeatureConfig<ClassicHdaConfiguration>
    {
        #region Fields

        private ClassicHdaHostList _hosts;
        private ClassicHdaServerList _servers;
        private ObservableCollection<OpcDaTreeItem> _rootBrowseItems;
        private List<ClassicHdaMethod> _readMethods;
        private bool _manualItemsCopyNames;
        private bool _manualRecognizeBranchDelimiters;
        private string _manualBranchDelimiter;
        private string _selectedItemId;
        private string _selectedPointName;
        private OpcDaServerConnection _selectedServer;

        /// <summary>
        /// Gets or sets the list of DCOM on remote hosts to browse.
        /// </summary>
        public ClassicHdaHostList Hosts
        {
            get { return _hosts; }
            set
            {
                if (Equals(_hosts, value)) return;
                _hosts = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the list of servers in the configuration.
        /// </summary>
        public ClassicHdaServerList Servers
        {
            get { return _servers; }
            set
            {
                if (Equals(_servers, value)) return;
                _servers = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The root nodes of the properties browse tree.
        /// </summary>
        public ObservableCollection<OpcDaTreeItem> RootBrowseItems
        {
            get { return _rootBrowseItems; }
            set
            {
                if (Equals(_rootBrowseItems, value)) return;
                _rootBrowseItems = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The available methods for reading values.
        /// </summary>
        public List<ClassicHdaMethod> ReadMethods
        {
            get { return _readMethods; }
            set
            {
                if (Equals(_readMethods, value)) return;
                _readMethods = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// For manual items, should the name be a copy of the item.
        /// </summary>
        public bool ManualItemsCopyNames
        {
            get { return _manualItemsCopyNames; }
            set
            {
                if (_manualItemsCopyNames == value) return;
                _manualItemsCopyNames = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Whether or not faked branches should be found for objectIDs and property names.
        /// </summary>
        public bool ManualRecognizeBranchDelimiters
        {
            get { return _manualRecognizeBranchDelimiters; }
            set
            {
                if (_manualRecognizeBranchDelimiters == value) return;
                _manualRecognizeBranchDelimiters = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The character to use as the branch delimiter.
        /// </summary>
        public string ManualBranchDelimiter
        {
            get { return _manualBranchDelimiter; }
            set
            {
                if (string.Equals(_manualBranchDelimiter, value)) return;
                _manualBranchDelimiter = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The current manual object ID.
        /// </summary>
        public string SelectedItemId
        {
            get { return _selectedItemId; }
            set
            {
                if (string.Equals(_selectedItemId, value)) return;
                _selectedItemId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The current selected point's name.
        /// </summary>
        public string SelectedPointName
        {
            get { return _selectedPointName; }
            set
            {
                if (string.Equals(_selectedPointName, value)) return;
                _selectedPointName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The currently selected server.
        /// </summary>
        public OpcDaServerConnection SelectedServer
        {
            get { return _selectedServer; }
            set
            {
                if (Equals(_selectedServer, value)) return;
                _selectedServer = value;
                OnPropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// The manual-entry defaults are to copy item names and to split IDs into branches on ".".
        /// </summary>
        public UiClassicHdaConfig()
        {
            RootBrowseItems = new ObservableCollection<OpcDaTreeItem>();
            ManualItemsCopyNames = true;
            ManualRecognizeBranchDelimiters = true;
            ManualBranchDelimiter = ".";

            // The Value numbers are the codes for each read method and are not ordered by list
            // position, so list position must not be used as the code.
            ReadMethods = new List<ClassicHdaMethod>
            {
                new ClassicHdaMethod {Name = "Asynchronous Advise", Value = 1},
                new ClassicHdaMethod {Name = "Asynchronous Read", Value = 3},
                new ClassicHdaMethod {Name = "Synchronous Cache Read", Value = 2},
                new ClassicHdaMethod {Name = "Synchronous Device Read", Value = 7}
            };
        }
    }
}
