/*
 * Main window of a connection manager that keeps a tree of connection groups and hosts, loaded
 * from an XML file under %APPDATA%. It lets the user select, edit, drag and reorganise entries,
 * and writes the tree back on login and on close. CopyEnteredData moves values in both directions
 * between the selected tree item and Config.ConnectionConfig, the form being edited. Stored
 * passwords are decrypted after reading; on writing they are encrypted, or cleared unless
 * SavePassword is set. Startup arguments can select or create a profile when the window loads.
 * Child windows register through the static Current so they are closed along with this window.
 */
using RemoteConfig.Extras;
using RemoteConfig.Xlate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RemoteConfig {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : PersistentWindow, INotifyPropertyChanged {
        private UiConfig afb;

        /// <summary>
        /// Raises PropertyChanged only when the new value differs by Object.Equals; the private
        /// setter is used only by the constructor.
        /// </summary>
        public UiConfig Config {
            get {
                return afb;
            }
            private set {
                if (Object.Equals(afb, value)) {
                    return;
                }

                afb = value;
                OnPropertyChanged("Config");
            }
        }
        /// <summary>
        /// SelectedGroup and SelectedConnection record which tree item the form currently mirrors,
        /// so a selection change can write the form back to that item before loading the next one.
        /// </summary>
        private ConfigurationGroup SelectedGroup;
        private ConnectionConfiguration _SelectedConnection;
        private ConnectionConfiguration SelectedConnection {
            get {
                return _SelectedConnection;
            }
            set {
                if (object.Equals(_SelectedConnection, value)) {
                    return;
                }

                _SelectedConnection = value;
                OnPropertyChanged("SelectedConnection");

                // Without WebSocket support, a selected connection stored as WebSocket is switched
                // to plain TCP and its port recomputed: DataPort 443 with TcpIsSsl true becomes
                // 4503, while DataPort 5000 stays 5000.
                if (!Config.HaveWebSocket && _SelectedConnection != null && _SelectedConnection.IsWebSocket) {
                    _SelectedConnection.IsWebSocket = false;
                    _SelectedConnection.DataPort = RecomputeDataPort(_SelectedConnection.IsWebSocket, _SelectedConnection.TcpIsSsl, _SelectedConnection.DataPort, _SelectedConnection.HttpPort);
                }
            }
        }
        /// <summary>
        /// Filled through the static ChildWindowOpened and ChildWindowClosed, and emptied in
        /// MainWindow_Closing after every listed window has been closed.
        /// </summary>
        private HashSet<Window> OpenChildWindows;
        /// <summary>
        /// Assigned in the constructor; the static child-window methods dereference it, so they
        /// must not run before a MainWindow exists.
        /// </summary>
        public static MainWindow Current;
        /// <summary>
        /// The settings file is ConfigFileDir combined with ConfigFileName; ReadConfigFile and
        /// WriteConfigFile also use ".bak" and "._tmp" files beside it.
        /// </summary>
        private string ConfigFileDir = Environment.ExpandEnvironmentVariables(@"%APPDATA%\Valrotia");
        private string ConfigFileName = Environment.ExpandEnvironmentVariables(@"RemoteConfig.xml");
        private SimpleEncryption Encryptor = new SimpleEncryption();
        /// <summary>
        /// Kept as the DataContext of ConnectionPanel rather than in a field, so it can only be set
        /// after InitializeComponent has created that panel; the getter yields null if that
        /// DataContext is not a ConfigurationSet.
        /// </summary>
        private ConfigurationSet HostConfigurations {
            get {
                return ConnectionPanel.DataContext as ConfigurationSet;
            }
            set {
                if (Object.Equals(HostConfigurations, value)) {
                    return;
                }
                ConnectionPanel.DataContext = value;

                OnPropertyChanged("HostConfigurations");
            }
        }
        public MainWindow() {
            // This local hides the property of the same name; it starts as a default tree with one
            // "Local Network" group holding "Local Host", and is replaced by the file contents
            // when they can be read.
            var HostConfigurations = new ConfigurationSet();
            var group = new ConfigurationGroup() { Name = "Local Network" };
            var host = new ConnectionConfiguration() { Name = "Local Host" };
            group.Add(host);
            HostConfigurations.Add(group);

            // Config must exist before ReadConfigFile, which logs through Config.Log.
            Config = new UiConfig(this);

            var configSet = ReadConfigFile<ConfigurationSet>(Path.Combine(ConfigFileDir, ConfigFileName));
            // Restores ParentGroup on every item of the loaded tree, because ExpandItem, drag-drop
            // and the menu handlers navigate upward through it; a null set is ignored.
            ReparentChildren(configSet);
            if (configSet != null) {
                // Decrypts stored passwords in place and marks those entries as saved.
                ResetPassword(configSet, onWrite: false);
                HostConfigurations = configSet;
            }
            Config.CurrentConfiguration = HostConfigurations;
            PersistentWindow.ConfigSet = HostConfigurations;

            // Must run before the property assignment below, whose setter writes
            // ConnectionPanel.DataContext.
            InitializeComponent();

            Current = this;
            this.HostConfigurations = HostConfigurations;

            Config.DiagnosticLog.CollectionChanged += DiagnosticLog_CollectionChanged;
            Login.EnterPressed += Login_EnterPressed;
            this.Loaded += MainWindow_Loaded;
            this.Closed += MainWindow_Closed;
            this.Closing += MainWindow_Closing;
            OpenChildWindows = new HashSet<Window>();

            ConfigurationRoot.DataContext = Config;
            SetWindowConfiguration("MainWindowPosition");

            ConnectionTree.MouseMove += ConnectionTree_MouseMove;
            // Class handlers fire for every TreeViewItem, even for events already marked handled,
            // so the drag start point is recorded although the item handles the click itself.
            EventManager.RegisterClassHandler(typeof(TreeViewItem), TreeViewItem.MouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(TreeViewItem_MouseLeftButtonDown), handledEventsToo: true);
            EventManager.RegisterClassHandler(typeof(TreeViewItem), TreeViewItem.MouseLeftButtonUpEvent, new System.Windows.Input.MouseButtonEventHandler(TreeViewItem_MouseLeftButtonUp), handledEventsToo: true);
        }
        /// <summary>
        /// Depth-first search in child order: the first host whose nameGetter value matches the
        /// regex is selected and ends the search. Any non-host is treated as a ConfigurationGroup
        /// and searched before its later siblings. Returns true once something was selected.
        /// </summary>
        private bool SelectFirstByElement(IEnumerable<ConfigurationBase> children, string namePattern, Func<ConfigurationBase, string> nameGetter) {
            var pattern = new System.Text.RegularExpressions.Regex(namePattern);
            bool result = false;

            foreach (var child in children) {
                if (child.IsHost && pattern.IsMatch(nameGetter(child))) {
                    SelectItem(child);
                    result = true;
                    break;
                } else if (!result && !child.IsHost) {
                    result = SelectFirstByElement((child as ConfigurationGroup).Children, namePattern, nameGetter);
                    if (result) {
                        break;
                    }
                }

            }
            return result;
        }
        /// <summary>
        /// Searches names across the whole tree first and only then host names; with ^localhost$,
        /// an entry named localhost anywhere wins over an earlier entry whose HostName is
        /// localhost.
        /// </summary>
        private bool SelectFirst(IEnumerable<ConfigurationBase> children, string namePattern) {
            if (!SelectFirstByElement(children, namePattern, (c) => c.Name)) {
                return SelectFirstByElement(children, namePattern, (c) => c.HostName);
            }
            return true;
        }
        private void ReparentChildren(ConfigurationGroup group) {
            if (group != null) {
                foreach (var child in group.Children) {
                    ReparentChild(group, child);
                }
            }
        }
        private void ReparentChild(ConfigurationGroup parent, ConfigurationBase child) {
            child.ParentGroup = parent;
            ReparentChildren(child as ConfigurationGroup);
        }
        /// <summary>
        /// The passwords are assigned explicitly after CopyFrom, so both always travel with the
        /// rest of the entered data.
        /// </summary>
        private void CopyEnteredData(ConfigurationBase target, ConfigurationBase source) {
            target.CopyFrom(source);
            target.Password = source.Password;
            target.ProxyPassword = source.ProxyPassword;
        }
        
        /// <summary>
        /// Applies a startup profile by selecting the matching entry, or creating one, then
        /// overriding its fields with any given arguments and loading it into the form.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e) {
            bool found = false;

            if (!string.IsNullOrEmpty(StartupArguments.Current.ProfileName)) {
                // Cleared first so that SelectedConnection afterwards holds only what SelectFirst
                // selected, which the else branch reads.
                SelectedConnection = null;
                SelectedGroup = null;
                // The profile name is embedded between ^ and $, so a host entry matches only when
                // its Name (or else HostName) matches the whole pattern.
                found = SelectFirst(HostConfigurations.Children, "^" + StartupArguments.Current.ProfileName + "$");
                ConnectionConfiguration conn;

                if (!found) {
                    // No match: a new connection named after the profile is added to the current
                    // configuration, so startup always ends with an entry for the requested
                    // profile.
                    conn = new ConnectionConfiguration();
                    Config.CurrentConfiguration.Add(conn);
                    conn.Name = StartupArguments.Current.ProfileName;
                    found = true;
                } else {
                    conn = SelectedConnection;
                }
                SelectItem(conn);
                if (found) {
                    // Each argument that was supplied overrides the matching field; absent ones
                    // leave the stored value untouched.
                    StartupArguments a = StartupArguments.Current;

                    if (a.HttpPort.HasValue) {
                        conn.HttpPort = a.HttpPort.Value;
                    }

                    if (a.DataPort.HasValue) {
                        conn.DataPort = a.DataPort.Value;
                    }

                    if (!string.IsNullOrEmpty(a.HostName)) {
                        conn.HostName = a.HostName;
                    }

                    if (!string.IsNullOrEmpty(a.Username)) {
                        conn.Username = a.Username;
                    }

                    if (!string.IsNullOrEmpty(a.Password)) {
                        conn.Password = a.Password;
                    }

                    if (a.IsWebSocket.HasValue) {
                        conn.IsWebSocket = a.IsWebSocket.Value;
                    }

                    if (a.IsHttps.HasValue) {
                        conn.HttpIsSsl = a.IsHttps.Value;
                    }

                    if (a.IsSsl.HasValue) {
                        conn.TcpIsSsl = a.IsSsl.Value;
                    }

                    if (a.AcceptAnyCert.HasValue) {
                        conn.AcceptInvalidCertificates = a.AcceptAnyCert.Value;
                    }

                }
                // Loads the resulting connection into the login form.
                CopyEnteredData(Config.ConnectionConfig, conn);
            }

            if (!found) {
                found = SelectFirst(HostConfigurations.Children, @"^(localhost|127.0.0.1)$");
            }
        }
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // Drops any open data connection before the child windows are closed.
            if (Config.DataConnection != null) {
                Config.DataConnection.Disconnect();
            }

            // Iterates a ToList snapshot so that removals from OpenChildWindows during Close, such
            // as through ChildWindowClosed, do not disturb the loop.
            foreach (var child in OpenChildWindows.ToList()) {
                child.Close();
            }

            OpenChildWindows.Clear();
        }
        private void MainWindow_Closed(object sender, EventArgs e) {
            // Writes the form back into the selected connection first, so edits made since the
            // last selection change are included in the saved file.
            if (SelectedConnection != null) {
                CopyEnteredData(SelectedConnection, Config.ConnectionConfig);
                Config.Reset();
            }
            WriteConfigFile();
        }
        public static void ChildWindowOpened(Window child) {
            // Relies on Current having been set by the constructor.
            if (!Current.OpenChildWindows.Contains(child)) {
                Current.OpenChildWindows.Add(child);
            }
        }
        public static void ChildWindowClosed(Window child) {
            if (Current.OpenChildWindows.Contains(child)) {
                Current.OpenChildWindows.Remove(child);
            }
        }

        public override string TranslationDomain => "datahubgui";
        public override IEnumerable<string> TranslationDomains => Xlate.Xlate.AllCatalogs;

        private void Login_EnterPressed(object sender, EventArgs e) {
            // Saves the entered data into the selected connection, then persists the whole tree,
            // creating the settings folder when it is missing.
            if (SelectedConnection != null) {
                CopyEnteredData(SelectedConnection, Config.ConnectionConfig);
            }

            if (HostConfigurations != null) {
                if (!Directory.Exists(ConfigFileDir)) {
                    Directory.CreateDirectory(ConfigFileDir);
                }
                WriteConfigFile();
            }
        }

        /// <summary>
        /// The order matters: the form is first copied into the previously selected group or
        /// connection, then the new selection is recorded, reset and loaded. Swapping these steps
        /// would write the old edits into the new item.
        /// </summary>
        private void ConnectionTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            if (SelectedGroup != null) {
                CopyEnteredData(SelectedGroup, Config.ConnectionConfig);
            } else if (SelectedConnection != null) {
                CopyEnteredData(SelectedConnection, Config.ConnectionConfig);
            }
            SelectedGroup = e.NewValue as ConfigurationGroup;
            SelectedConnection = e.NewValue as ConnectionConfiguration;
            if (SelectedConnection != null) {
                // Config.Reset runs before the copy so that the form ends up holding the new
                // item's values.
                Config.Reset();
                CopyEnteredData(Config.ConnectionConfig, SelectedConnection);
            } else if (SelectedGroup != null) {
                Config.Reset();
                CopyEnteredData(Config.ConnectionConfig, SelectedGroup);
            }
        }
        /// <summary>
        /// Data port after a transport change. With WebSocket the HTTP port is reused, e.g.
        /// HttpPort 8080 gives 8080. With TCP, only 80 or 443 are replaced: by 4503 when isSsl is
        /// true, otherwise by 4502. Any other port is kept.
        /// </summary>
        public int RecomputeDataPort(bool isWebSocket, bool isSsl, int currentPort, int currentHttpPort) {
            int result = currentPort;
            if (!isWebSocket) {
                if (currentPort == 80 || currentPort == 443) {
                    result = isSsl ? 4503 : 4502;
                }
            } else {
                result = currentHttpPort;
            }
            return result;
        }
        /// <summary>
        /// Recurses to the root first, so every ancestor of the group ends up expanded; a null
        /// group ends the recursion.
        /// </summary>
        private void ExpandItem(ConfigurationGroup group) {
            if (group != null) {
                ExpandItem(group.ParentGroup);
                group.IsExpanded = true;
            }
        }
        /// <summary>
        /// Expands the ancestors so the item is visible before marking it selected.
        /// SelectedConnection becomes null when a group is selected.
        /// </summary>
        private void SelectItem(ConfigurationBase config) {
            if (config != null) {
                ExpandItem(config.ParentGroup);
                config.IsSelected = true;
                SelectedConnection = config as ConnectionConfiguration;
            }
        }
        /// <summary>
        /// Deserialises the file with XmlSerializer. It returns default(SettingsType) when the file
        /// is missing or reading fails, logging a debug or error message respectively instead of
        /// throwing.
        /// </summary>
        public SettingsType InnerReadConfigFile<SettingsType>(string filename) {
            TextReader reader = null;
            SettingsType result = default(SettingsType);

            if (File.Exists(filename)) {
                try {
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SettingsType));
                    reader = new StreamReader(filename);

                    if (reader != null) {
                        result = (SettingsType)serializer.Deserialize(reader);
                        if (result == null) {
                            this.Config.Log.Error("Invalid content in configuration file: " + filename + ": trying backup file");
                            reader.Close();
                        }
                    } else {
                        throw (new FileNotFoundException());
                    }
                } catch (Exception ex) {
                    this.Config.Log.Error("Could not read configuration: " + typeof(SettingsType).Name + ": " + filename + ": " + ex.Message);
                } finally {
                    if (reader != null) {
                        reader.Close();
                    }
                }
            } else {
                this.Config.Log.Debug("Could not read configuration: " + typeof(SettingsType).Name + ": " + filename + ": File does not exist");
            }

            return result;
        }
        /// <summary>
        /// Falls back to the ".bak" file written by WriteConfigFile when the main file yields null
        /// and a backup exists.
        /// </summary>
        public SettingsType ReadConfigFile<SettingsType>(string filename) {
            SettingsType result = default(SettingsType);
            string backupFileName = filename + ".bak";

            result = this.InnerReadConfigFile<SettingsType>(filename);

            if (result == null && File.Exists(backupFileName)) {
                this.Config.Log.Error("Attempting to read backup configuration file: " + backupFileName);
                result = this.InnerReadConfigFile<SettingsType>(backupFileName);
            }
            return (result);
        }
        /// <summary>
        /// Password handling is applied to the object returned by HostConfigurations.Copy(), which
        /// is then serialised to the settings file.
        /// </summary>
        public bool WriteConfigFile() {
            ConfigurationSet save = HostConfigurations.Copy() as ConfigurationSet;
            ResetPassword(save, onWrite: true);
            return WriteConfigFile(save, Path.Combine(ConfigFileDir, ConfigFileName));
        }
        /// <summary>
        /// Serialises to a "._tmp" file next to the target and compares it with the existing file
        /// as UTF-8 text. Errors are logged rather than thrown.
        /// </summary>
        public bool WriteConfigFile<SettingsType>(SettingsType settings, string filename) {
            TextWriter writer = null;
            bool result = true;

            try {
                string tempFileName = filename + "._tmp";
                string backupFileName = filename + ".bak";
                bool filesDiffer = true;
                string tempDir = Path.GetDirectoryName(tempFileName);

                if (!Directory.Exists(tempDir)) {
                    Directory.CreateDirectory(tempDir);
                }

                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SettingsType));
                writer = new StreamWriter(tempFileName);
                serializer.Serialize(writer, settings);
                writer.Close();
                writer = null;

                if (File.Exists(filename)) {
                    string origContent = File.ReadAllText(filename, System.Text.Encoding.UTF8);
                    string tempContent = File.ReadAllText(tempFileName, System.Text.Encoding.UTF8);

                    if (origContent == tempContent) {
                        filesDiffer = false;
                    }
                }

                // When the content changed, the old ".bak" is deleted, the current file becomes
                // ".bak" and the temp file takes its place. When it is identical, the temp file is
                // deleted and the file and backup stay as they were.
                if (filesDiffer) {
                    if (File.Exists(backupFileName)) {
                        File.Delete(backupFileName);
                    }
                    if (File.Exists(filename)) {
                        File.Move(filename, backupFileName);
                    }
                    File.Move(tempFileName, filename);
                } else {
                    File.Delete(tempFileName);
                }

                result = false;
            } catch (Exception ex) {
                this.Config.Log.Error("Could not write configuration: " + typeof(SettingsType).Name + ": " + filename + ": " + ex.Message);
            } finally {
                if (writer != null) {
                    writer.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Walks the whole tree. On write, each password is cleared unless SavePassword is set,
        /// otherwise it is encrypted. On read, any non-empty password implies SavePassword and is
        /// decrypted.
        /// </summary>
        private void ResetPassword(ConfigurationBase conf, bool onWrite) {
            if (onWrite) {
                if (!conf.SavePassword) {
                    conf.Password = string.Empty;
                } else {
                    conf.Password = Encryptor.Encrypt(conf.Password);
                }
            } else if (!string.IsNullOrEmpty(conf.Password)) {
                conf.SavePassword = true;
                // If decryption throws, the password keeps the text that was stored.
                try {
                    string enc = conf.Password;
                    conf.Password = Encryptor.Decrypt(enc);
                } catch { }
            }

            if (conf is ConfigurationGroup) {
                foreach (var child in (conf as ConfigurationGroup).Children) {
                    ResetPassword(child, onWrite);
                }
            }
        }
        /// <summary>
        /// True when ancestor is a group and child, or child's parent group if child is a host, is
        /// that group or lies below it. A group therefore counts as its own child.
        /// </summary>
        private bool ItemIsChild(ConfigurationBase child, ConfigurationBase ancestor) {
            if (ancestor is ConfigurationGroup) {
                ConfigurationGroup group = ancestor as ConfigurationGroup;
                ConfigurationGroup p = child is ConfigurationGroup ? child as ConfigurationGroup : child.ParentGroup;
                for (; p != null; p = p.ParentGroup) {
                    if (p == group) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Drop target is the item under the ContentPresenter; the dragged object travels under the
        /// "inadt" format set by StartDrag. A drop onto a host means its parent group.
        /// </summary>
        void TreeViewItem_Drop(object sender, DragEventArgs e) {
            var ctrl = e.Source as System.Windows.Controls.ContentPresenter;
            if (ctrl != null) {
                ConfigurationBase targetItem = ctrl.Content as ConfigurationBase;
                ConfigurationBase draggedData = e.Data.GetData("inadt", false) as ConfigurationBase;
                if (targetItem != null && draggedData != null) {
                    ConfigurationGroup targetGroup = targetItem is ConfigurationGroup ? targetItem as ConfigurationGroup : targetItem.ParentGroup;

                    // don't allow dropping a group onto a child of itself.
                    if (targetGroup != null && !ItemIsChild(targetGroup, draggedData)) {
                        // Reordering within one group: with [A, B, C], dragging A onto C gives
                        // targetIndex 2 and draggedIndex 0; after RemoveAt it is [B, C], and
                        // Insert at 2 gives [B, C, A]. Dragging C onto A gives [C, A, B].
                        if (targetGroup == draggedData.ParentGroup && targetItem is ConnectionConfiguration) {
                            int targetIndex = targetGroup.Children.IndexOf(targetItem);
                            int draggedIndex = targetGroup.Children.IndexOf(draggedData);
                            targetGroup.Children.RemoveAt(draggedIndex);
                            targetGroup.Children.Insert(targetIndex, draggedData);
                        } else {
                            // Otherwise the item is detached from its old parent and appended to
                            // the target group.
                            draggedData.ParentGroup.Remove(draggedData);
                            targetGroup.Add(draggedData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drag state: _CanDrag is set by a left press on a tree item and cleared by release or
        /// drag start; _IsDragging blocks a second drag while DoDragDrop runs.
        /// </summary>
        private Point _startPoint;
        private bool _IsDragging = false;
        private bool _CanDrag = false;

        private void TreeViewItem_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            _startPoint = e.GetPosition(null);
            _CanDrag = true;
        }

        private void TreeViewItem_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            _CanDrag = false;
        }

        /// <summary>
        /// Begins a drag only after the pointer has moved further than the system minimum drag
        /// distance, in window coordinates, from the recorded press point.
        /// </summary>
        void ConnectionTree_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed) {
                if (!_IsDragging && _CanDrag) {
                    Point pos = e.GetPosition(null);
                    if (Math.Abs(pos.X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(pos.Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance) {
                        StartDrag(e);
                    }
                }
            }
        }

        private void ConnectionTree_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        }

        /// <summary>
        /// Drags the tree's currently selected item rather than the item under the pointer;
        /// DoDragDrop returns only when the drop ends, and the finally clears _IsDragging even if
        /// it throws.
        /// </summary>
        private void StartDrag(System.Windows.Input.MouseEventArgs e) {
            object draggedItem = this.ConnectionTree.SelectedItem;
            if (draggedItem != null) {
                try {
                    _IsDragging = true;
                    _CanDrag = false;
                    DataObject masterData = null;
                    masterData = new DataObject("inadt", draggedItem);

                    if (masterData != null) {
                        DragDropEffects dde = DragDropEffects.Move;
                        // A right-button drag offers all drop effects, a left-button drag only
                        // Move.
                        if (e.RightButton == MouseButtonState.Pressed) {
                            dde = DragDropEffects.All;
                        }
                        System.Windows.DragDrop.DoDragDrop((DependencyObject)this.ConnectionTree, masterData, dde);
                    }
                } finally {
                    _IsDragging = false;
                }
            }
        }
        #region Menu Handling
        private void MIAddGroup_Click(object sender, RoutedEventArgs e) {
            // Menu handlers take their target from the MenuItem's DataContext, i.e. the tree item
            // whose menu was opened.
            ConfigurationGroup group = (sender as MenuItem).DataContext as ConfigurationGroup;
            if (group != null) {
                ConfigurationGroup newGroup = new ConfigurationGroup() { Name = "New Group" };
                if (newGroup != null) {
                    group.Add(newGroup);
                    SelectItem(newGroup);
                }
            }
        }
        private void MIDeleteGroup_Click(object sender, RoutedEventArgs e) {
            ConfigurationGroup group = (sender as MenuItem).DataContext as ConfigurationGroup;
            if (group != null) {
                // A group without a ParentGroup is left in place.
                if (group.ParentGroup != null) {
                    group.ParentGroup.Remove(group);
                }
            }
        }
        private void MIAddHost_Click(object sender, RoutedEventArgs e) {
            ConfigurationGroup group = (sender as MenuItem).DataContext as ConfigurationGroup;
            // Adds a new connection to the group whose menu was used and selects it.
            ConnectionConfiguration newHost = new ConnectionConfiguration("New Connection", group);
            group.Add(newHost);
            SelectItem(newHost);
        }
        private void MIDeleteHost_Click(object sender, RoutedEventArgs e) {
            ConnectionConfiguration host = (sender as MenuItem).DataContext as ConnectionConfiguration;
            if (host != null) {
                if (host.ParentGroup != null) {
                    host.ParentGroup.Remove(host);
                }
            }
        }
        private void MICopyHost_Click(object sender, RoutedEventArgs e) {
            ConnectionConfiguration host = (sender as MenuItem).DataContext as ConnectionConfiguration;
            if (host != null) {
                // The duplicate is built from the source host by that constructor, added beside
                // the original under the same parent, then selected.
                ConnectionConfiguration newHost = new ConnectionConfiguration("Copy of " + host.Name, host);
                host.ParentGroup.Add(newHost);
                SelectItem(newHost);
            }
        }
        private void MIRenameGroup_Click(object sender, RoutedEventArgs e) {
            ConfigurationGroup group = (sender as MenuItem).DataContext as ConfigurationGroup;
            // An empty or cancelled dialog result leaves the name unchanged.
            string result = TextPromptDialog.ShowDialog(this, "Enter Group Name", "Group name:", group.Name, TextPromptOptions.None, "RenameGroupDialogPosition");
            if (!string.IsNullOrEmpty(result)) {
                group.Name = result;
            }
        }
        private void MIRootGroup_Click(object sender, RoutedEventArgs e) {
            ConfigurationGroup group = (sender as MenuItem).DataContext as ConfigurationGroup;
            // remove from it's current location and add to root list
            group.ParentGroup.Remove(group);
            HostConfigurations.Add(group);
        }
        private void MIMoveUp_Click(object sender, RoutedEventArgs e) {
            ConfigurationGroup group = (sender as MenuItem).DataContext as ConfigurationGroup;
            // Index 0 cannot move up; -1 from GetGroupIndex also fails this test.
            int index = GetGroupIndex(group);
            if (index > 0) {
                group.ParentGroup.Children.RemoveAt(index);
                group.ParentGroup.Children.Insert(index - 1, group);
            }
        }
        private void MIMoveDown_Click(object sender, RoutedEventArgs e) {
            ConfigurationGroup group = (sender as MenuItem).DataContext as ConfigurationGroup;
            int index = GetGroupIndex(group);
            // Moves down only when a later sibling exists; e.g. with three children, index 2 stays
            // put.
            if (index >= 0 && index < group.ParentGroup.Children.Count - 1) {
                group.ParentGroup.Children.RemoveAt(index);
                group.ParentGroup.Children.Insert(index + 1, group);
            }
        }
        /// <summary>
        /// Position of the group among its parent's children by reference, or -1 when it has no
        /// parent.
        /// </summary>
        private int GetGroupIndex(ConfigurationGroup group) {
            if (group.ParentGroup != null) {
                int result = 0;
                foreach (var child in group.ParentGroup.Children) {
                    if (child == group) {
                        return result;
                    }
                    ++result;
                }
            }
            return -1;
        }
        /// <summary>
        /// Hides the toolbar's overflow area and removes the margin of its main panel border,
        /// looked up by name in the control template; missing parts are skipped.
        /// </summary>
        private void MenuToolBar_Loaded(object sender, RoutedEventArgs e) {
            ToolBar toolBar = sender as ToolBar;
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null) {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null) {
                mainPanelBorder.Margin = new Thickness();
            }
        }
        /// <summary>
        /// Adds a top-level "New Group" and selects it.
        /// </summary>
        private void NewRootGroupCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            if (HostConfigurations != null) {
                var newGroup = new ConfigurationGroup() { Name = "New Group" };
                HostConfigurations.Add(newGroup);
                SelectItem(newGroup);
            }

        }

        private void NewConnectionCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            Config.Reset();
        }

        private void EditConnectionSettingsCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            // Edits a scratch ConfigurationSet so that a cancelled dialog leaves the current
            // settings untouched; on OK the settings are copied back and the form is reset.
            ConfigurationSet newConfig = new ConfigurationSet();
            newConfig.CopySettings(Config.CurrentConfiguration);
            AppSettingsDialog dlg = new AppSettingsDialog(newConfig);
            bool? ok = dlg.ShowDialog();
            if (ok == true) {
                Config.CurrentConfiguration.CopySettings(newConfig);
                Config.Reset();
            }

        }

        private void ViewConnectionsCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
        }

        private void ViewMessagesCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
        }

        private void ViewResetWindowsCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            // Clearing the stored window, grid or splitter settings in the three handlers here
            // resets those layouts.
            Config.CurrentConfiguration.WindowSettings.Clear();
        }

        private void ViewResetListsCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            Config.CurrentConfiguration.GridSettings.Clear();
        }

        private void ViewResetSplittersCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            Config.CurrentConfiguration.SplitterSettings.Clear();
        }
        private void MenuItem_SubmenuOpened(object sender, RoutedEventArgs e) {
            TranslateMenu(sender);
        }
        #endregion

        /// <summary>
        /// Queued through the Dispatcher so the UI work runs on the window's thread, and the list
        /// view scrolls to the newest log entry.
        /// </summary>
        private void DiagnosticLog_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            this.Dispatcher.BeginInvoke((Action)(() => {
                LVDiagnostics.Items.MoveCurrentToLast();
                LVDiagnostics.ScrollIntoView(LVDiagnostics.Items.CurrentItem);
            }));
        }
    }
}
