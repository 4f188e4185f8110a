/*
 * Lets the user pick items from a remote OPC DA or Classic HDA server, keeping the selected
 * server's Items list in step with a lazily loaded tree. In OPC DA mode, a DataContext change
 * opens the connection and loads the root. In Classic HDA mode, setting HdaServerName finds the
 * server URL and starts a browse that opens its own connection. Tree checkboxes, manual entry, row
 * removal and CSV import all edit Server.Items, and FindSelectedItem and FindTreeItem keep the
 * list and the loaded tree nodes matched. SaveHdaItems turns the final list into an XML string,
 * and two converters show or hide buttons by comparing a value with a parameter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Valrotia.NancyApi.Model;
using CsvHelper;
using CsvHelper.Configuration;
using RemoteConfig.Extras;
using System.Windows.Data;
using RemoteConfig.GeneralHistorian;
using System.Text;
using System.Xml.Serialization;

namespace RemoteConfig.OpcDa
{
    /// <summary>
    /// Interaction logic for OpcDaItemSelectorDialog.xaml
    /// </summary>
    public partial class OpcDaItemSelectorDialog : UserControl
    {
        #region Public variables
        /// <summary>
        /// Its change callback does nothing, but HdaServerNameChanged needs it to be non-blank, so
        /// it must be set before HdaServerName.
        /// </summary>
        public static readonly DependencyProperty HdaMachineNameProperty =
           DependencyProperty.Register("HdaMachineName", typeof(string), typeof(OpcDaItemSelectorDialog), new PropertyMetadata(null, HdaMachineNameChanged));

        /// <summary>
        /// A change to this property is what starts a Classic HDA browse.
        /// </summary>
        public static readonly DependencyProperty HdaServerNameProperty =
           DependencyProperty.Register("HdaServerName", typeof(string), typeof(OpcDaItemSelectorDialog), new PropertyMetadata(null, HdaServerNameChanged));

        /// <summary>
        /// Receives the XML string that SaveHdaItems writes.
        /// </summary>
        public static readonly DependencyProperty HdaSelectedItemBrowseStringProperty =
          DependencyProperty.Register("HdaSelectedItemBrowseString", typeof(string), typeof(OpcDaItemSelectorDialog));
        #endregion

        /// <summary>
        /// Text of the placeholder child that ItemTree_Expanded looks for when deciding whether a
        /// node's children still have to be fetched.
        /// </summary>
        private static string DummyTreeItemContent = "Loading...";
        /// <summary>
        /// Set by the connect call and used by every later browse and by the disconnect. Each
        /// Classic HDA root browse overwrites it.
        /// </summary>
        private string ConnectionId;

        private UiConfig Config { get; set; }

        private UiDaConfig DaConfig { get; set; }

        private OpcDaApiWrapper FeatureApi { get; set; }

        private ClassicHdaApiWrapper ClassicHdaFeatureApi { get; set; }

        public UiClassicHdaConfig ClassicHdaConfig { get; set; }

        /// <summary>
        /// Null when DaConfig or its SelectedServer is null. Most methods below dereference it
        /// directly, so they need a server to be selected.
        /// </summary>
        private OpcDaServerConnection Server
        {
            get { return DaConfig?.SelectedServer; }
        }

        public string HdaMachineName
        {
            get { return (string)GetValue(HdaMachineNameProperty); }
            set { SetValue(HdaMachineNameProperty, value); }
        }

        private static void HdaMachineNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public string HdaServerName
        {
            get { return (string)GetValue(HdaServerNameProperty); }
            set { SetValue(HdaServerNameProperty, value); }
        }

        private static void HdaServerNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dialog = sender as OpcDaItemSelectorDialog;
            // All three conditions must hold. If the server name is set while the machine name is
            // still blank, nothing happens, and a later change to the machine name does not retry.
            if (!string.IsNullOrWhiteSpace(e.NewValue as string) && !string.IsNullOrWhiteSpace(dialog.HdaMachineName) && dialog.ClassicHdaConfig != null)
            {
                // The URL must be written into Server.ServerId before the browse, because the
                // Classic HDA connect in UpdateChildrenOfParent reads it.
                dialog.SetUrl(e.NewValue as string);
                dialog.StartHdaBrowse(dialog.DaConfig);
            }
        }

        public string HdaSelectedItemBrowseString
        {
            get { return (string)GetValue(HdaSelectedItemBrowseStringProperty); }
            set { SetValue(HdaSelectedItemBrowseStringProperty, value); }
        }

        public OpcDaItemSelectorDialog()
        {
            InitializeComponent();
            DataContextChanged += OpcDaItemSelectorDialog_DataContextChanged;
        }

        /// <summary>
        /// Empties the root collection and reloads it. The supplied config must not be null, and it
        /// becomes the DaConfig that later handlers use.
        /// </summary>
        public void StartHdaBrowse(UiDaConfig uiDaConfig)
        {
            DaConfig = uiDaConfig;
            DaConfig.RootBrowseItems.Clear();
            UpdateChildrenOfParent(null);
        }

        /// <summary>
        /// Builds one BrowseInformation per selected item and XML-serializes the collection. For
        /// example, Path ["Area","Tank"] becomes ItemPath "Area.Tank", and a null WriteTo becomes
        /// false.
        /// </summary>
        public void SaveHdaItems()
        {
            var _classicHdaItems = new ObservableCollection<BrowseInformation>();
            foreach (var ir in DaConfig.SelectedServer.Items)
            {
                var item = new BrowseInformation();
                item.ItemName = ir.ItemName;
                item.ItemPath = string.Join(".", ir.Path);
                item.Name = ir.ItemName;
                item.WriteTo = ir.WriteTo.GetValueOrDefault();

                _classicHdaItems.Add(item);
            }

            var serializer = new XmlSerializer(_classicHdaItems.GetType());
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, _classicHdaItems);
                HdaSelectedItemBrowseString = writer.ToString();
            }
        }

        /// <summary>
        /// Supplies the state the DataContextChanged handler reads. If DaConfig is still null when
        /// the DataContext changes, no connection is opened.
        /// </summary>
        public void SetDataContext(UiConfig uiConfig, UiDaConfig daConfig, RemoteConfig.OpcDa.OpcDaApiWrapper featureApi)
        {
            Config = uiConfig;
            DaConfig = daConfig;
            FeatureApi = featureApi;
        }

        /// <summary>
        /// Chooses the API that matches the mode. In Classic HDA mode the wrapper exists only after
        /// a root browse has created it. Because the method is async void, callers cannot await the
        /// disconnect.
        /// </summary>
        public async void CloseOpcDaItemSelectorDialog()
        {
            if (DaConfig.Type == UiDaConfig.ParentType.ClassicHda)
            {
                await Config.MakeApiCall(() => ClassicHdaFeatureApi.DisconnectClassicHdaAsync(ConnectionId));
            }
            else
            {
                await Config.MakeApiCall(() => FeatureApi.DisconnectOpcDaAsync(ConnectionId));
            }
        }

        /// <summary>
        /// Only OPC DA mode connects here. Classic HDA connects inside UpdateChildrenOfParent.
        /// </summary>
        private async void OpcDaItemSelectorDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Root connection process to start the search
            if (DaConfig != null && DaConfig.Type == UiDaConfig.ParentType.OpcDa)
            {
                // The connection id has to be stored before the root browse, which passes it to
                // BrowseOpcDaAsync.
                ConnectionId = await Config.MakeApiCall(() => FeatureApi.ConnectOpcDaAsync(Server.Host, Server.ServerId));
                GetTopLevelOpcDaItems();
            }
        }

        private async void UpdateChildrenOfParent(OpcDaTreeItem parentItem)
        {
            // A null parent means the root, which is browsed with an empty name.
            var rootName = parentItem == null ? "" : parentItem.ItemName;

            // In ClassicHda mode, a root browse closes any earlier connection, replaces the API
            // wrapper, opens a new connection and overwrites ConnectionId. Child browses reuse it.
            if (DaConfig.Type == UiDaConfig.ParentType.ClassicHda)
            {
                if (ClassicHdaFeatureApi == null || parentItem == null)
                {
                    if (ClassicHdaFeatureApi != null && ConnectionId != null)
                    {
                        var oldApi = ClassicHdaFeatureApi;
                        var oldId = ConnectionId;
                        await Config.MakeApiCall(() => oldApi.DisconnectClassicHdaAsync(oldId));
                    }
                    // Switches to the current UiConfig and builds a fresh API configuration from
                    // it for the new wrapper.
                    Config = UiConfig.Current;
                    var config = Config.CreateApiConfiguration();
                    ClassicHdaFeatureApi = new ClassicHdaApiWrapper() { Configuration = config };
                    ConnectionId = await Config.MakeApiCall(() => ClassicHdaFeatureApi.ConnectClassicHdaAsync(Server.Host, Server.ServerId));
                }
                // If the call returns null, the children are left as they were, including any
                // placeholder child.
                var parentTreeItemBr = await Config.MakeApiCall(() => ClassicHdaFeatureApi.BrowseClassicHdaAsync(ConnectionId, rootName));
                if (parentTreeItemBr != null)
                {
                    // A Classic HDA browse result has the same items as an OPC DA one.
                    UpdateChildrenOfParentWorker(parentItem, Newtonsoft.Json.JsonConvert.DeserializeObject<OpcBrowseResult>(Newtonsoft.Json.JsonConvert.SerializeObject(parentTreeItemBr)));
                }
            }
            else
            {
                // Uses the ConnectionId that the DataContextChanged handler obtained.
                var parentTreeItemBr = await Config.MakeApiCall(() => FeatureApi.BrowseOpcDaAsync(ConnectionId, rootName));
                if (parentTreeItemBr != null)
                {
                    UpdateChildrenOfParentWorker(parentItem, parentTreeItemBr);
                }
            }
        }

        /// <summary>
        /// Fills either the parent's Children or the root collection from a browse result. Existing
        /// children are replaced only when Items is non-null. Each child that reports children gets
        /// a placeholder so it can be expanded, and any child already in Server.Items starts out
        /// checked.
        /// </summary>
        private void UpdateChildrenOfParentWorker(OpcDaTreeItem parentItem, OpcBrowseResult br)
        {
            ObservableCollection<OpcDaTreeItem> children;

            if (parentItem != null)
            {
                children = parentItem.Children;
            }
            else
            {
                children = DaConfig.RootBrowseItems;
            }

            if (br.Items != null)
            {
                children.Clear();
                foreach (var item in br.Items)
                {
                    var treeItem = new OpcDaTreeItem(parentItem, item);
                    children.Add(treeItem);

                    // Add the dummy child for the expansion box
                    if (treeItem.HasChildren.Value)
                    {
                        // The placeholder stays until ItemTree_Expanded sees it as the only child
                        // and fetches the real children, which replace it through Clear.
                        treeItem.Children.Add(new OpcDaTreeItem(parentItem) { Name = DummyTreeItemContent });
                    }

                    // ItemCheckBox_Checked also looks the item up before adding it, so ticking an
                    // item that is already listed does not add it again.
                    if (FindSelectedItem(treeItem.ItemName, treeItem.PointName) != -1)
                    {
                        treeItem.IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that needs both names to match. It returns the index of the first match,
        /// or -1 if there is none, and ItemCheckBox_Unchecked passes that index to RemoveAt.
        /// </summary>
        private int FindSelectedItem(string itemName, string pointName)
        {
            var i = -1;

            foreach (var item in Server.Items)
            {
                i++;
                if (item.PointName == pointName && item.ItemName == itemName)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Walks only the nodes already loaded, following the item's Path one segment at a time by
        /// node Name. For example, ["Plant","Tank1"] matches root "Plant" and then its child
        /// "Tank1". If a segment is missing or the Path is empty, it returns null.
        /// </summary>
        private OpcDaTreeItem FindTreeItem(OpcDaItem selectedItem)
        {
            var children = DaConfig.RootBrowseItems;
            OpcDaTreeItem result = null;

            foreach (var p in selectedItem.Path)
            {
                result = null;
                if (children != null)
                {
                    foreach (var child in children)
                    {
                        if (child.Name == p)
                        {
                            children = child.Children;
                            result = child;
                            break;
                        }
                    }
                }

                if (result == null)
                {
                    break;
                }
            }

            // Match item ID and path just to be certain
            if (result != null)
            {
                // The path alone could lead to a different node, so the item name must also agree.
                if (result.ItemName == selectedItem.ItemName)
                {
                    return result;
                }

                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        private void GetTopLevelOpcDaItems()
        {
            UpdateChildrenOfParent(null);
        }

        private void UpdateChildrenOfItem(OpcDaTreeItem parentItem)
        {
            UpdateChildrenOfParent(parentItem);
        }

        /// <summary>
        /// Adds a manually typed item, and only when both the item id and the point name are given.
        /// With branch delimiters on and delimiter "/", the point "Area/Tank/Level" gives the path
        /// ["Area","Tank","Level"] and is stored as the point name "Area.Tank.Level".
        /// </summary>
        private void DynamicItemAdd_Click(object sender, RoutedEventArgs e)
        {
            var ntype = OPC_NODE_TYPE.OPC_NODE_LEAF | OPC_NODE_TYPE.OPC_NODE_IS_EXPLICIT;
            if (!string.IsNullOrEmpty(DaConfig.SelectedPointName) && !string.IsNullOrEmpty(DaConfig.SelectedItemId))
            {
                string[] path;
                if (DaConfig.ManualRecognizeBranchDelimiters && !string.IsNullOrEmpty(DaConfig.ManualBranchDelimiter))
                {
                    // Only the first character of the delimiter string is used.
                    path = DaConfig.SelectedPointName.Split(DaConfig.ManualBranchDelimiter[0]);
                }
                else
                {
                    path = new string[] { DaConfig.SelectedPointName };
                }

                var joinedPath = string.Join(".", path);

                var itm = new OpcDaItem(Server.Label, (int)ntype, 0, DaConfig.SelectedItemId, false, joinedPath, new ObservableCollection<string>(path));
                Server.Items.Add(itm);

                // Ticks the matching tree node if that part of the tree is already loaded.
                var treeItem = FindTreeItem(itm);
                if (treeItem != null)
                {
                    treeItem.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Replaces ServerId with the Url of the first configured Classic HDA server whose Name
        /// matches. If no server matches, ServerId becomes null. Nothing changes when no server is
        /// selected.
        /// </summary>
        private void SetUrl(string serverName)
        {
            if (DaConfig.SelectedServer != null)
            {
                DaConfig.SelectedServer.ServerId = ClassicHdaConfig?.Servers?.Servers?.FirstOrDefault(x => x.Name == serverName)?.Url;
            }
        }

        /// <summary>
        /// The selected rows are copied first because removing them from Items changes the grid's
        /// selection.
        /// </summary>
        private void BRemoveManual_Click(object sender, RoutedEventArgs e)
        {
            var lvitems = new List<OpcDaItem>(from OpcDaItem item in DGSelectedItems.SelectedItems select item);

            // Items is wrapped in a RangedObservableCollection once, so RemoveRange is available.
            if (!(Server.Items is RangedObservableCollection<OpcDaItem>))
            {
                Server.Items = new RangedObservableCollection<OpcDaItem>(Server.Items);
            }

            (Server.Items as RangedObservableCollection<OpcDaItem>).RemoveRange(lvitems);

            // Clears the tree checkbox for each removed item whose node is loaded.
            foreach (var lvi in lvitems)
            {
                UncheckTreeItem(lvi);
            }
        }

        /// <summary>
        /// Has no effect when the item's node has not been loaded.
        /// </summary>
        private void UncheckTreeItem(OpcDaItem item)
        {
            var treeItem = FindTreeItem(item);
            if (treeItem != null)
            {
                treeItem.IsChecked = false;
            }
        }

        /// <summary>
        /// Closes with a true result only when the control is the direct content of a Window.
        /// Otherwise it does nothing.
        /// </summary>
        private void Done_Click(object sender, RoutedEventArgs e)
        {
            if (this.Parent is Window window)
            {
                window.DialogResult = true;
                window.Close();
            }
        }

        /// <summary>
        /// When name copying is on, fills the manual-entry fields from the clicked row so it can be
        /// edited and added again.
        /// </summary>
        private void DGSelectedItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = DGSelectedItems.SelectedItem as OpcDaItem;

            if (item != null && DaConfig.ManualItemsCopyNames)
            {
                DaConfig.SelectedItemId = item.ItemName;
                DaConfig.SelectedPointName = item.PointName;
            }
        }

        private void ItemTree_Expanded(object sender, RoutedEventArgs e)
        {
            // The Expanded event bubbles up from nested nodes, so OriginalSource is used to find
            // the node that actually opened.
            var item = ((TreeViewItem)e.OriginalSource).DataContext as OpcDaTreeItem;

            // If we only have the dummy item and are expanded, refresh from the remote server with go get the list
            if (item.Children.Count == 1 && item.Children[0].Name == DummyTreeItemContent)
            {
                UpdateChildrenOfParent(item);
            }
        }

        private void ItemCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var dataContext = (sender as CheckBox).DataContext as OpcDaTreeItem;
            // A node that is an item is marked as a leaf, and any other node as a branch.
            var ntype = OPC_NODE_TYPE.OPC_NODE_IS_EXPLICIT | (dataContext.IsItem.Value ? OPC_NODE_TYPE.OPC_NODE_LEAF : OPC_NODE_TYPE.OPC_NODE_BRANCH);

            if (FindSelectedItem(dataContext.ItemName, dataContext.PointName) == -1)
            {
                var itm = new OpcDaItem(Server.Label, (int)ntype, 0, dataContext.ItemName, false, dataContext.PointName, dataContext.Path);
                Server.Items.Add(itm);
            }
        }

        /// <summary>
        /// Removes only the first entry whose item and point names match the node.
        /// </summary>
        private void ItemCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            var dataContext = (sender as CheckBox).DataContext as OpcDaTreeItem;
            var selectedItem = FindSelectedItem(dataContext.ItemName, dataContext.PointName);

            if (selectedItem != -1)
            {
                Server.Items.RemoveAt(selectedItem);
            }
        }

        /// <summary>
        /// Offers defaults in the import dialog: a header row, ItemID in column 0, PointName in
        /// column 1, comma separators, "." path splitting and Replace mode. If the user confirms,
        /// the file is loaded. Load errors are logged and not rethrown.
        /// </summary>
        private void ImportItems_Click(object sender, RoutedEventArgs e)
        {
            var itemImporter = new ItemImporter();

            var cfgs = new ObservableCollection<ImportColumnConfig>();
            cfgs.Add(new ImportColumnConfig { ColumnName = "ItemID", ColumnNumber = 0 });
            cfgs.Add(new ImportColumnConfig { ColumnName = "PointName", ColumnNumber = 1 });

            var importSpec = new ImportSpecification
            {
                HaveHeader = true,
                PointSplitChar = ".",
                HavePointSplitChar = true,
                Separator = ",",
                Columns = cfgs,
                ReplaceType = ImportReplaceType.Replace,
                Name = Server.Label
            };

            itemImporter.DataContext = importSpec;
            var sdr = itemImporter.ShowDialog();
            if (sdr == true)
            {
                try
                {
                    LoadCsvFile(importSpec.Filename, importSpec);
                }
                catch (Exception x)
                {
                    UiConfig.Current.Log.Error(String.Format("Error loading CSV file: {0}: {1}", importSpec.Filename, x.Message));
                }
            }
        }

        /// <summary>
        /// Names are compared ignoring case, so "ItemId" finds the default "ItemID" column. Returns
        /// -1 when no column has that name.
        /// </summary>
        private int GetColumnIndex(ImportSpecification importSpec, string name)
        {
            var res = importSpec.Columns.FirstOrDefault(x => x.ColumnName.Equals(name, StringComparison.InvariantCultureIgnoreCase));

            if (res != null)
            {
                return res.ColumnNumber.Value;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Composite key, for example "A" and "B.C" give "A::B.C".
        /// </summary>
        private string UniqueId(string itemId, string pointName)
        {
            return itemId + "::" + pointName;
        }

        /// <summary>
        /// Reads item id and point name pairs from a CSV file and merges them into Server.Items
        /// according to the replace mode. Removals and additions are collected first and applied as
        /// two range operations at the end, and the counts are logged.
        /// </summary>
        private void LoadCsvFile(string filename, ImportSpecification importSpec)
        {
            // Fields are trimmed and blank lines skipped. The empty BadDataFound handler means
            // malformed fields do not raise an error.
            var config = new Configuration(System.Globalization.CultureInfo.InvariantCulture)
            {
                CultureInfo = System.Globalization.CultureInfo.InvariantCulture,
                Delimiter = importSpec.Separator,
                Encoding = Encoding.UTF8,
                DetectColumnCountChanges = false,
                HasHeaderRecord = importSpec.HaveHeader.Value,
                IgnoreBlankLines = true,
                IgnoreQuotes = false,
                LineBreakInQuotedFieldIsBadData = true,
                TrimOptions = TrimOptions.Trim,
                BadDataFound = c =>
                {
                }
            };

            if (!(Server.Items is RangedObservableCollection<OpcDaItem>))
            {
                Server.Items = new RangedObservableCollection<OpcDaItem>(Server.Items);
            }

            var itemIndex = GetColumnIndex(importSpec, "ItemId");
            var pointNameIndex = GetColumnIndex(importSpec, "PointName");

            int pointsSucceeded = 0;
            int pointsRetained = 0;
            int pointsFailed = 0;
            int pointsRemoved = 0;

            // If either column is missing, no file is read and the log reports all zeros.
            if ((itemIndex != -1) && (pointNameIndex != -1))
            {
                // Byte order mark detection is on, so a BOM in the file overrides the UTF-8
                // default.
                using (TextReader sr = new StreamReader(filename, Encoding.UTF8, true))
                {
                    using (var csv = new CsvReader(sr, config))
                    {
                        var dict = new Dictionary<string, OpcDaItem>();
                        List<OpcDaItem> removeItems = new List<OpcDaItem>();
                        List<OpcDaItem> addItems = new List<OpcDaItem>();

                        if (importSpec.HaveHeader == true)
                        {
                            csv.Read();
                            csv.ReadHeader();
                        }


                        // ReplaceAll clears every existing item up front and counts it as removed,
                        // so the dictionary below starts empty.
                        if (importSpec.ReplaceType == ImportReplaceType.ReplaceAll)
                        {
                            var existingItems = Server.Items.ToList();
                            pointsRemoved += Server.Items.Count;
                            (Server.Items as RangedObservableCollection<OpcDaItem>).RemoveRange(existingItems);
                            foreach (var item in existingItems)
                            {
                                UncheckTreeItem(item);
                            }
                        }

                        // The dictionary is keyed by ItemId::PointName, and only the first item
                        // with a given pair is recorded. For example, item "A" with point "B.C"
                        // gives the key "A::B.C".
                        foreach (var item in Server.Items)
                        {
                            if (!dict.ContainsKey(UniqueId(item.ItemName, item.PointName)))
                            {
                                dict.Add(UniqueId(item.ItemName, item.PointName), item);
                            }
                        }

                        while (csv.Read())
                        {
                            var itemId = csv.GetField<string>(itemIndex);
                            var pointName = csv.GetField<string>(pointNameIndex);

                            // Rows missing either value are skipped without being counted.
                            if (!string.IsNullOrEmpty(itemId) && !string.IsNullOrEmpty(pointName))
                            {
                                var uid = UniqueId(itemId, pointName);

                                var path = new ObservableCollection<string>();
                                // For example, "B.C" split on "." gives the path ["B","C"].
                                // Without splitting, the path stays empty and FindTreeItem cannot
                                // match the item.
                                if (importSpec.HavePointSplitChar.Value && !string.IsNullOrEmpty(importSpec.PointSplitChar))
                                {
                                    path = new ObservableCollection<string>(pointName.Split(importSpec.PointSplitChar[0]));
                                }
                                var item = new OpcDaItem(Server.Label, (int)(OPC_NODE_TYPE.OPC_NODE_LEAF | OPC_NODE_TYPE.OPC_NODE_IS_EXPLICIT), 0, itemId, false, pointName, path);
                                OpcDaItem itemToRemove = null;

                                // DoNotReplace keeps the listed item and drops the row, counting
                                // it as retained. Replace unchecks the old item, queues it for
                                // removal and lets the new one be added. Other modes simply add
                                // the row.
                                if (dict.ContainsKey(uid))
                                {
                                    itemToRemove = dict[uid];
                                    if (importSpec.ReplaceType == ImportReplaceType.DoNotReplace)
                                    {
                                        pointsRetained++;
                                        item = null;
                                    }
                                    else if (importSpec.ReplaceType == ImportReplaceType.Replace)
                                    {
                                        UncheckTreeItem(itemToRemove);
                                        removeItems.Add(itemToRemove);
                                        dict.Remove(uid);
                                    }
                                }

                                if (item != null)
                                {
                                    addItems.Add(item);
                                    // In Replace mode the key has just been removed, so the new
                                    // item takes its place and later rows with the same key are
                                    // compared with it.
                                    if (!dict.ContainsKey(uid))
                                    {
                                        dict.Add(uid, item);
                                    }
                                }
                            }
                        }

                        // Removals are applied before additions, so a replaced item ends up
                        // appended at the end of the list.
                        pointsRemoved += removeItems.Count;
                        pointsSucceeded += addItems.Count;

                        (Server.Items as RangedObservableCollection<OpcDaItem>).RemoveRange(removeItems);
                        (Server.Items as RangedObservableCollection<OpcDaItem>).AddRange(addItems);
                    }
                }
            }


            // Logged even when nothing was read.
            UiConfig.Current.Log.Info(String.Format("Import completed: {0} removed, {1} added, {2} retained, {3} failed",
                pointsRemoved, pointsSucceeded, pointsRetained, pointsFailed));
        }
    }

    /// <summary>
    /// Collapses the target when the value's string form equals the string parameter, and shows it
    /// otherwise. Conversion runs one way only.
    /// </summary>
    public class ButtonTypeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value?.ToString() == parameter as string ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Does the opposite of the converter above: visible on a match and collapsed otherwise.
    /// </summary>
    public class ButtonTypeVisibilityReverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value?.ToString() == parameter as string ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
