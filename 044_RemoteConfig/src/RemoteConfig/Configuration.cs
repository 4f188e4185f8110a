/*
 * An XML-serialisable tree of connection settings: ConfigurationBase holds one node's connection
 * fields, ConfigurationGroup adds a child collection, and ConfigurationSet is the root that also
 * stores window, grid and splitter layout. Every setter raises PropertyChanged only on a real
 * change. Each node listens to its own events and, while not frozen, rebuilds BaseUrl and tells
 * UiConfig. Frozen is resolved upward, because a node with a parent reports its parent's value, so
 * the root's flag governs the whole tree. Copying uses reflection over [XmlElement] properties,
 * with children and list settings copied separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RemoteConfig
{
    [XmlRoot]
    public class ConfigurationBase : INotifyPropertyChanged
    {
        private string _Name;
        /// <summary>
        /// [XmlElement] serves two purposes here: it controls serialisation and marks the
        /// properties CopyFrom copies by reflection. A new property without it is neither saved nor
        /// copied.
        /// </summary>
        [XmlElement]
        public string Name
        {
            get { return _Name; }
            // The equality guard matters because every raised event can trigger a BaseUrl rebuild
            // and a UiConfig notification.
            set { if (!string.Equals(_Name, value)) { _Name = value; OnPropertyChanged("Name"); } }
        }


        private string _HostName;
        [XmlElement]
        public string HostName
        {
            get { return _HostName; }
            set { if (!string.Equals(_HostName, value)) { _HostName = value; OnPropertyChanged("HostName"); } }
        }

        private int _HttpPort;
        [XmlElement]
        public int HttpPort
        {
            get { return _HttpPort; }
            set { if (_HttpPort != value) { _HttpPort = value; OnPropertyChanged("HttpPort"); } }
        }

        private int _DataPort;
        [XmlElement]
        public int DataPort
        {
            get { return _DataPort; }
            set { if (_DataPort != value) { _DataPort = value; OnPropertyChanged("DataPort"); } }
        }

        private bool _HttpIsSsl;
        [XmlElement]
        public bool HttpIsSsl
        {
            get { return _HttpIsSsl; }
            set { if (_HttpIsSsl != value) { _HttpIsSsl = value; OnPropertyChanged("HttpIsSsl"); } }
        }


        private bool _TcpIsSsl;
        [XmlElement]
        public bool TcpIsSsl
        {
            get { return _TcpIsSsl; }
            set { if (_TcpIsSsl != value) { _TcpIsSsl = value; OnPropertyChanged("TcpIsSsl"); } }
        }

        private bool _IsWebSocket;
        [XmlElement]
        public bool IsWebSocket
        {
            get { return _IsWebSocket; }
            set { if (_IsWebSocket != value) { _IsWebSocket = value; OnPropertyChanged("IsWebSocket"); } }
        }

        private string _Username;
        [XmlElement]
        public string Username
        {
            get { return _Username; }
            set { if (!string.Equals(_Username, value)) { _Username = value; OnPropertyChanged("Username"); } }
        }

        private string _Password;
        [XmlElement]
        public string Password
        {
            get { return _Password; }
            set { if (!string.Equals(_Password, value)) { _Password = value; OnPropertyChanged("Password"); } }
        }

        private bool _AcceptInvalidCertificates;
        [XmlElement]
        public bool AcceptInvalidCertificates
        {
            get { return _AcceptInvalidCertificates; }
            set { if (_AcceptInvalidCertificates != value) { _AcceptInvalidCertificates = value; OnPropertyChanged("AcceptInvalidCertificates"); } }
        }


        private string _ProxyHostname;
        [XmlElement]
        public string ProxyHostname
        {
            get { return _ProxyHostname; }
            set { if (!string.Equals(_ProxyHostname, value)) { _ProxyHostname = value; OnPropertyChanged("ProxyHostname"); } }
        }

        private int _ProxyPort;
        [XmlElement]
        public int ProxyPort
        {
            get { return _ProxyPort; }
            set { if (_ProxyPort != value) { _ProxyPort = value; OnPropertyChanged("ProxyPort"); } }
        }

        private string _ProxyUsername;
        [XmlElement]
        public string ProxyUsername
        {
            get { return _ProxyUsername; }
            set { if (!string.Equals(_ProxyUsername, value)) { _ProxyUsername = value; OnPropertyChanged("ProxyUsername"); } }
        }

        private string _ProxyPassword;
        [XmlElement]
        public string ProxyPassword
        {
            get { return _ProxyPassword; }
            set { if (!string.Equals(_ProxyPassword, value)) { _ProxyPassword = value; OnPropertyChanged("ProxyPassword"); } }
        }


        private bool _SavePassword;
        [XmlElement]
        public bool SavePassword
        {
            get { return _SavePassword; }
            set { if (_SavePassword != value) { _SavePassword = value; OnPropertyChanged("SavePassword"); } }
        }

        private string _BaseUrl;
        /// <summary>
        /// BaseUrl is derived from HttpIsSsl, HostName and HttpPort. It is neither saved nor copied
        /// and is recomputed only through UpdateBaseUrl.
        /// </summary>
        [XmlIgnore]
        public string BaseUrl
        {
            get { return _BaseUrl; }
            set { if (!string.Equals(_BaseUrl, value)) { _BaseUrl = value; OnPropertyChanged("BaseUrl"); } }
        }


        private ConfigurationGroup _ParentGroup;
        [XmlIgnore]
        public ConfigurationGroup ParentGroup
        {
            get { return _ParentGroup; }
            // Frozen is raised as well because the Frozen getter reads the parent. The event also
            // reaches this node's own handler, so attaching a node to an unfrozen group rebuilds
            // its BaseUrl immediately.
            set { if (!object.Equals(_ParentGroup, value)) { _ParentGroup = value; OnPropertyChanged("Frozen"); OnPropertyChanged("ParentGroup"); } }
        }

        private bool _IsHost;
        [XmlIgnore]
        public bool IsHost
        {
            get { return _IsHost; }
            set { if (_IsHost != value) { _IsHost = value; OnPropertyChanged("IsHost"); } }
        }

        private bool _IsExpanded;
        [XmlIgnore]
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set { if (_IsExpanded != value) { _IsExpanded = value; OnPropertyChanged("IsExpanded"); } }
        }


        private bool _IsSelected;
        [XmlIgnore]
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { if (_IsSelected != value) { _IsSelected = value; OnPropertyChanged("IsSelected"); } }
        }


        private Guid _Id;
        [XmlIgnore]
        public Guid Id
        {
            get { return _Id; }
            // Each instance gets a new Guid in its constructor. Because Id is ignored by XML and
            // by CopyFrom, copies and reloaded nodes get different Ids.
            private set { if (!_Id.Equals(value)) { _Id = value; OnPropertyChanged("Id"); } }
        }


        /// <summary>
        /// Starts true, so a fresh node does not build URLs while its constructor and defaults run.
        /// </summary>
        protected bool _Frozen = true;
        public virtual bool Frozen
        {
            get
            {
                // Parented nodes delegate upward, so the whole tree answers with the root's flag.
                if (ParentGroup != null) { return ParentGroup.Frozen; }
                return _Frozen;
            }
            set
            {
                // On a parented node the assignment is silently ignored. Only parentless nodes
                // store the flag, and it applies again once Remove clears ParentGroup.
                if (_Frozen == value) { return; }
                if (ParentGroup == null)
                {
                    _Frozen = value;
                    OnPropertyChanged("Frozen");
                }
            }
        }


        public ConfigurationBase()
        {
            IsHost = false;
            Id = Guid.NewGuid();
            // Subscribing to its own event routes every property change, including UI-only ones
            // such as IsSelected, through the BaseUrl rebuild whenever the node is unfrozen.
            PropertyChanged += ConfigurationBase_PropertyChanged;
        }


        private void ConfigurationBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Setting BaseUrl raises this handler again; it stops once the BaseUrl doesn't change when it is set.
            if (!Frozen) { UpdateBaseUrl(); }
        }

        protected void UpdateBaseUrl()
        {
            BaseUrl = string.Format("{0}://{1}:{2}/config/",
                HttpIsSsl ? "https" : "http",
                HostName,
                HttpPort);

            // Runs on every call, even when BaseUrl did not change. A change to HostName on an
            // unfrozen node therefore notifies twice: once from the nested BaseUrl event and once
            // from the outer call.
            if (UiConfig.Current != null) { UiConfig.Current.OnAuthorizationChanged(); }
        }

        /// <summary>
        /// UpdateBaseUrl ignores Frozen, so a direct call always rebuilds. This base version covers
        /// only this node, and groups override it to walk their children.
        /// </summary>
        public virtual void UpdateBaseUrlRecursive()
        {
            UpdateBaseUrl();
        }


        public virtual ConfigurationBase Copy()
        {
            var clone = new ConfigurationBase();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>Copy all elements but not child elements.</summary>
        public virtual void CopyFrom(ConfigurationBase other)
        {
            // If other is this node's runtime type or derived from it, that type's properties are
            // used, including subclass properties. Otherwise only ConfigurationBase's are used.
            // Fields and properties without [XmlElement], such as Children, ParentGroup, Id and
            // BaseUrl, are skipped.
            var properties = (GetType().IsInstanceOfType(other) ? GetType() : typeof(ConfigurationBase))
                .GetProperties().Where(prop => prop.IsDefined(typeof(XmlElementAttribute), false)).ToList();
            foreach (var property in properties)
            {
                // Each value goes through the public setter, so change events fire and an unfrozen
                // node rebuilds its URL during the copy.
                property.SetValue(this, property.GetValue(other));
            }
            // IsHost is [XmlIgnore], so the reflection loop misses it and it is copied by hand.
            IsHost = other.IsHost;
        }


        /// <summary>
        /// Returns this so a call can be chained onto construction.
        /// </summary>
        public virtual ConfigurationBase SetDefaults()
        {
            AcceptInvalidCertificates = false;

            DataPort = 80;
            HostName = "localhost";
            HttpIsSsl = false;
            HttpPort = 80;

            IsWebSocket = true;

            Password = "";
            ProxyHostname = "";
            ProxyPassword = "";
            ProxyPort = 80;
            ProxyUsername = "";

            TcpIsSsl = false;
            Username = "";

            SavePassword = false;
            return this;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

    }



    [XmlRoot]
    public class ConfigurationGroup : ConfigurationBase
    {
        private System.Collections.ObjectModel.ObservableCollection<ConfigurationBase> _Children;
        /// <summary>
        /// The serialiser writes each child as a Group or Host element depending on its runtime
        /// type.
        /// </summary>
        [XmlArray("Children")]
        [XmlArrayItem("Group", typeof(ConfigurationGroup))]
        [XmlArrayItem("Host", typeof(ConnectionConfiguration))]
        public System.Collections.ObjectModel.ObservableCollection<ConfigurationBase> Children
        {
            get { return _Children; }
            set { if (!object.Equals(_Children, value)) { _Children = value; OnPropertyChanged("Children"); } }
        }


        public ConfigurationGroup()
        {
            Children = new System.Collections.ObjectModel.ObservableCollection<ConfigurationBase>();
            // Runs while the new group is parentless and frozen, so no URL is built.
            SetDefaults();
        }

        public override ConfigurationBase SetDefaults()
        {
            base.SetDefaults();
            return this;
        }


        /// <summary>Generally you should make sure this.Frozen = false before calling.</summary>
        public void Add(ConfigurationBase child)
        {
            // ParentGroup is set before the child joins the collection, so observers see it
            // already reporting the parent's Frozen. If the parent is unfrozen, the resulting
            // Frozen event makes the child rebuild its BaseUrl.
            child.ParentGroup = this;
            Children.Add(child);
        }

        public void Remove(ConfigurationBase child)
        {
            // After removal the child falls back to its own stored Frozen value.
            child.ParentGroup = null;
            Children.Remove(child);
        }


        public override ConfigurationBase Copy()
        {
            // Fields are copied into a frozen, parentless clone, so no URLs are rebuilt. The
            // children are then deep-copied and attached to the clone.
            var clone = new ConfigurationGroup();
            clone.CopyFrom(this);
            clone.CopyChildren(this);
            return clone;
        }

        /// <summary>
        /// Freezing changes raise events only on the root, so children keep stale URLs until this
        /// walk rebuilds every descendant regardless of Frozen.
        /// </summary>
        public override void UpdateBaseUrlRecursive()
        {
            UpdateBaseUrl();
            foreach (var child in this.Children)
            {
                child.UpdateBaseUrlRecursive();
            }
        }


        /// <summary>
        /// Each child is copied through its virtual Copy, so nested groups copy recursively, and
        /// Add reparents every copy to this group.
        /// </summary>
        protected void CopyChildren(ConfigurationGroup other)
        {
            foreach (var child in other.Children)
            {
                Add(child.Copy());
            }
        }


    }



    [XmlRoot]
    public class ConfigurationSet : ConfigurationGroup, INotifyPropertyChanged
    {
        /// <summary>
        /// These are public fields, not properties, so the reflection in CopyFrom never sees them;
        /// Copy duplicates them element by element.
        /// </summary>
        [XmlElement]
        public List<WindowSetting> WindowSettings;

        [XmlElement]
        public List<GridColumnSetting> GridSettings;

        [XmlElement]
        public List<SplitterSetting> SplitterSettings;


        private bool _ViewConnections = true;
        [XmlElement]
        public bool ViewConnections
        {
            get { return _ViewConnections; }
            set { if (_ViewConnections != value) { _ViewConnections = value; OnPropertyChanged(nameof(ViewConnections)); } }
        }

        private bool _ViewMessages = true;
        [XmlElement]
        public bool ViewMessages
        {
            get { return _ViewMessages; }
            set { if (_ViewMessages != value) { _ViewMessages = value; OnPropertyChanged(nameof(ViewMessages)); } }
        }

        private string _SelectedLocale;
        [XmlElement]
        public string SelectedLocale
        {
            get { return _SelectedLocale; }
            set { if (!string.Equals(_SelectedLocale, value)) { _SelectedLocale = value; OnPropertyChanged("SelectedLocale"); } }
        }


        private int _HttpTimeoutMs;
        [XmlElement]
        public int HttpTimeoutMs
        {
            get { return _HttpTimeoutMs; }
            set { if (_HttpTimeoutMs != value) { _HttpTimeoutMs = value; OnPropertyChanged(nameof(HttpTimeoutMs)); } }
        }


#pragma warning disable CS1591
        /// <summary>
        /// Only the getter is overridden, so assignments still go through the base setter. Reading
        /// returns this set's own flag even if it has a parent, and [XmlIgnore] keeps it out of the
        /// saved XML.
        /// </summary>
        [XmlIgnore]
        public override bool Frozen
		{
			get { return _Frozen; }
		}
#pragma warning restore CS1591


		public ConfigurationSet()
        {
            Frozen = true;
            SelectedLocale = "en";
            WindowSettings = new List<WindowSetting>();
            GridSettings = new List<GridColumnSetting>();
            SplitterSettings = new List<SplitterSetting>();
            // 100000 ms is a 100-second default.
            HttpTimeoutMs = 100000;
        }


        public override ConfigurationBase Copy()
        {
            var clone = new ConfigurationSet();

            // Copy settings
            foreach (var window in WindowSettings)
            {
                // New setting objects are created so that editing the clone's lists does not
                // change the original's entries.
                clone.WindowSettings.Add(new WindowSetting() { Key = window.Key, Value = window.Value });
            }

            foreach (var grid in GridSettings)
            {
                clone.GridSettings.Add(new GridColumnSetting() { Key = grid.Key, State = grid.State });
            }

            foreach (var splitter in SplitterSettings)
            {
                clone.SplitterSettings.Add(new SplitterSetting() { Key = splitter.Key, Position = splitter.Position });
            }

            clone.SelectedLocale = SelectedLocale;

            clone.HttpTimeoutMs = HttpTimeoutMs;

            clone.CopyChildren(this);
            // CopyFrom runs last and copies every [XmlElement] property of the set, including
            // ViewConnections, ViewMessages, SelectedLocale, HttpTimeoutMs and the connection
            // fields.
            clone.CopyFrom(this);
            return clone;
        }


        public override void CopyFrom(ConfigurationBase other)
        {
            // A source that is not a ConfigurationSet copies nothing at all.
            if (other is ConfigurationSet)
            {
                var originalFrozen = _Frozen;
                // The set is frozen during the copy so the setters do not rebuild URLs. If it was
                // unfrozen before, restoring false raises Frozen, and the handler then rebuilds
                // the set's own BaseUrl once.
                Frozen = true;
                base.CopyFrom(other);
                Frozen = originalFrozen;
            }
        }

        public void CopySettings(ConfigurationSet other)
        {
            // Only the HTTP timeout is taken; a null source leaves everything unchanged.
            if (other != null)
            {
                HttpTimeoutMs = other.HttpTimeoutMs;
            }
        }


        public void SetWindowSetting(string name, string value)
        {
            // Keys are compared with ordinal, case-sensitive ==. Only the first match is updated,
            // so duplicates loaded from XML stay untouched.
            var window = WindowSettings.FirstOrDefault(x => x.Key == name);
            if (window == null)
            {
                window = new WindowSetting() { Key = name };
                WindowSettings.Add(window);
            }
            // Adds the entry if the key is missing, otherwise overwrites its value.
            window.Value = value;
        }

        public string GetWindowSetting(string name)
        {
            var window = WindowSettings.FirstOrDefault(x => x.Key == name);
            // Returns null for a missing key, so callers cannot tell it apart from a stored null
            // value.
            if (window != null) { return window.Value; }
            return null;
        }


        public void SetGridColumnSetting(string name, Extras.GridColumnState state)
        {
            var grid = GridSettings.FirstOrDefault(x => x.Key == name);
            if (grid == null)
            {
                grid = new GridColumnSetting() { Key = name };
                GridSettings.Add(grid);
            }
            grid.State = state;
        }

        public Extras.GridColumnState GetGridColumnSetting(string name)
        {
            var grid = GridSettings.FirstOrDefault(x => x.Key == name);
            if (grid != null) { return grid.State; }
            return null;
        }


        public double? GetSplitterSetting(string name)
        {
            var splitter = SplitterSettings.FirstOrDefault(x => x.Key == name);
            // The nullable return separates a missing splitter from a stored position of 0.
            if (splitter != null) { return splitter.Position; }
            return null;
        }

        public void SetSplitterSetting(string name, double position)
        {
            var splitter = SplitterSettings.FirstOrDefault(x => x.Key == name);
            if (splitter == null)
            {
                splitter = new SplitterSetting() { Key = name };
                SplitterSettings.Add(splitter);
            }
            splitter.Position = position;
        }


    }
}
