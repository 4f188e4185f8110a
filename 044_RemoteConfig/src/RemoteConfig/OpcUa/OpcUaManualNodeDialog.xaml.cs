/*
 * Lets the user pick OPC UA nodes from a server tree that is browsed lazily, type nodes in by
 * hand, or import them from a CSV file, and collects the result in the connection's
 * ManuallySelectNodes. SetDataContext opens a server session, fills SelectedNodeLookup from the
 * nodes already selected and browses the root level. Tree levels are fetched when expanded or
 * right-clicked, using a single "loading..." child as the marker for an unfetched level. Every add
 * or remove goes through AddSelection or RemoveSelection (CSV import batches its own updates),
 * which keep the FullPath lookup, ManuallySelectNodes and each node's IsSelected check in step.
 * Closing the window closes the session if one was opened.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Valrotia.NancyApi.Model;

using System.Windows.Controls;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Text;

using System.ComponentModel;

using Valrotia;

using RemoteConfig.Extras;
using CsvHelper.Configuration;
using CsvHelper;

namespace RemoteConfig.OpcUa
{
    /// <summary>
    /// Interaction logic for OpcUaManualNodeDialog.xaml
    /// </summary>
    public partial class OpcUaManualNodeDialog : PersistentWindow, INotifyPropertyChanged
    {
        public override string TranslationDomain
        {
            get => "opcua";
        }

        /// <summary>
        /// These four fields are assigned only in SetDataContext. It has to run before any handler
        /// that browses, selects or imports, because until then they are null.
        /// </summary>
        UiConfig UiConfig;
        UiOpcUaConfig UaConfig;
        OpcUaApiWrapper UaApi;
        OpcUaConnection UaConnection;
        /// <summary>
        /// Holds the Message of a successful OpenUaConnection response and is sent with every
        /// browse request. It stays null when opening failed, and the Closing handler checks that
        /// before closing a session.
        /// </summary>
        string SessionId;

        /// <summary>
        /// GetManualNamespaceId looks for this URI in UaConnection.Namespaces to choose the
        /// namespace id for nodes entered by hand or imported.
        /// </summary>
        string DataHubNamespace = "http://www.talmenix.com/DataHub";
        /// <summary>
        /// Returned by GetManualNamespaceId when no namespace with the URI above has a non-null Id.
        /// </summary>
        int DataHubDefaultNamespaceId = 3;

        /// <summary>
        /// Name given to the single placeholder child of a level that has not been fetched yet.
        /// IsUnpopulated and IsPlaceholder compare names against it, so a server node carrying
        /// exactly this name is handled the same way.
        /// </summary>
        string LoadingMessage = "loading...";

        /// <summary>
        /// List of nodes returned from browse server, which are shown in the tree view
        /// </summary>
        ObservableCollection<OpcUaManualNode> _serverBrowseRootNodes;

        /// <summary>
        /// Like the other bindable properties below, the setter raises PropertyChanged only when
        /// the value actually changes. Collections are compared by reference through Equals, and
        /// strings are compared ordinally.
        /// </summary>
        public ObservableCollection<OpcUaManualNode> ServerBrowseRootNodes
        {
            get => _serverBrowseRootNodes;
            set
            {
                if (Equals(_serverBrowseRootNodes, value)) return;
                _serverBrowseRootNodes = value;
                OnPropertyChanged(nameof(ServerBrowseRootNodes));
            }
        }

        private bool _onlyValueNodes;
        /// <summary>
        /// When true, AddSelection accepts only nodes whose NodeClass is "Variable".
        /// ToggleSelectionState then also decides between adding and removing from the first
        /// Variable node instead of the first node.
        /// </summary>
        public bool OnlyValueNodes
        {
            get => _onlyValueNodes;
            set
            {
                if (_onlyValueNodes == value) return;
                _onlyValueNodes = value;
                OnPropertyChanged(nameof(OnlyValueNodes));
            }
        }

        private string _inputPointName;
        /// <summary>
        /// Read by BApplyManualNode_Click. While InputCopyName is on,
        /// LVSelectedNodes_SelectionChanged overwrites it with the FullPath of the list item just
        /// selected.
        /// </summary>
        public string InputPointName
        {
            get => _inputPointName;
            set
            {
                if (string.Equals(_inputPointName, value, StringComparison.Ordinal)) return;
                _inputPointName = value;
                OnPropertyChanged(nameof(InputPointName));
            }

        }

        private string _inputNodeId;
        public string InputNodeId
        {
            get => _inputNodeId;
            set
            {
                if (string.Equals(_inputNodeId, value, StringComparison.Ordinal)) return;
                _inputNodeId = value;
                OnPropertyChanged(nameof(InputNodeId));
            }
        }


        /// <summary>
        /// Backing field of InputApplyDelimiter, which is declared further down.
        /// </summary>
        private bool _inputApplyDelimiter;

        private ObservableCollection<string> _inputDelimiters;
        public ObservableCollection<string> InputDelimiters
        {
            get => _inputDelimiters;
            set
            {
                if (Equals(_inputDelimiters, value)) return;
                _inputDelimiters = value;
                OnPropertyChanged(nameof(InputDelimiters));
            }
        }

        private string _inputDelimiter;
        /// <summary>
        /// Only the first character of this string is used as the split character in
        /// BApplyManualNode_Click.
        /// </summary>
        public string InputDelimiter
        {
            get => _inputDelimiter;
            set
            {
                if (string.Equals(_inputDelimiter, value, StringComparison.Ordinal)) return;
                _inputDelimiter = value;
                OnPropertyChanged(nameof(InputDelimiter));
            }
        }

        private bool _inputCopyName;
        /// <summary>
        /// While true, picking an item in LVSelectedNodes copies that item's Id and FullPath into
        /// InputNodeId and InputPointName.
        /// </summary>
        public bool InputCopyName
        {
            get => _inputCopyName;
            set
            {
                if (_inputCopyName == value) return;
                _inputCopyName = value;
                OnPropertyChanged(nameof(InputCopyName));
            }
        }

        public bool InputApplyDelimiter
        {
            get => _inputApplyDelimiter;
            set
            {
                if (_inputApplyDelimiter == value) return;
                _inputApplyDelimiter = value;
                OnPropertyChanged(nameof(InputApplyDelimiter));
            }
        }

        /// <summary>
        /// Returns null unless ManuallySelectNodes is already a RangedObservableCollection.
        /// LoadCsvFile therefore calls ConvertManualNodesToRangedCollection before it uses this
        /// property.
        /// </summary>
        private RangedObservableCollection<OpcUaManualNode> RangedNodeCollection
        {
            get => UaConnection.ManuallySelectNodes as RangedObservableCollection<OpcUaManualNode>;
        }

        ObservableCollection<OpcUaManualNode> _selectedTreeNodes;


        /// <summary>
        /// The check and uncheck handlers test whether the clicked node is in this collection. If
        /// it is, they act on every node in it instead of only on the clicked one.
        /// </summary>
        public ObservableCollection<OpcUaManualNode> SelectedTreeNodes
        {
            get => _selectedTreeNodes;
            set
            {
                if (Equals(_selectedTreeNodes, value)) return;
                _selectedTreeNodes = value;
                OnPropertyChanged(nameof(SelectedTreeNodes));
            }
        }

        /// <summary>
        /// Lookup used to speedup retreiving selected page responses
        /// </summary>
        Dictionary<string, OpcUaManualNode> SelectedNodeLookup = new Dictionary<string, OpcUaManualNode>();

        /// <summary>
        /// Creates a new OPC UA Manual Node Dialog window
        /// </summary>
        public OpcUaManualNodeDialog()
        {
            InitializeComponent();
            // Hooked so that the server session opened in SetDataContext is closed when the window
            // goes away.
            Closing += OpcUaManualNodeDialog_Closing;
            SetWindowConfiguration("OpcUaManualNodeDialogPosition");

            // The delimiter choices. The default "." set below is the first entry.
            InputDelimiters = new ObservableCollection<string> { ".", "/", @"\" };
            InputDelimiter = ".";
            InputCopyName = true;
            InputApplyDelimiter = true;

            SelectedTreeNodes = new ObservableCollection<OpcUaManualNode>();
        }

        /// <summary>
        /// The handler returns at its first await, so the window closes without waiting for
        /// CloseUaConnection to finish, and nothing sets e.Cancel.
        /// </summary>
        private async void OpcUaManualNodeDialog_Closing(object sender, CancelEventArgs e)
        {
            if (SessionId != null)
            {
                await UaApi.CloseUaConnection(UiConfig, SessionId);
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; the window can be shown while the
        /// connection is still opening. The fields are stored first, then the session is opened,
        /// then the lookup is rebuilt and the root level is browsed.
        /// </summary>
        public async void SetDataContext(OpcUaApiWrapper uaApi, UiConfig uiConfig, UiOpcUaConfig uaConfig, OpcUaConnection uaConnection)
        {
            UiConfig = uiConfig;

            UaConfig = uaConfig;
            UaApi = uaApi;
            UaConnection = uaConnection;

            DataContext = uiConfig;

            // The window binds to uiConfig, while everything under LayoutRoot binds to the
            // connection being edited.
            LayoutRoot.DataContext = uaConnection;

            var response = await uaApi.OpenUaConnection(uiConfig, uaConnection);
            // A null response, meaning the call itself failed, shows no message box. Both failure
            // paths leave SessionId null.
            if (response?.Code == ErrorCode.None)
            {
                // Keyed by FullPath, the same key AddSelection, RemoveSelection and
                // SetSelectionState use. When FullPaths are duplicated, the first node is kept and
                // each later one is only logged.
                SelectedNodeLookup.Clear();
                foreach (var node in UaConnection.ManuallySelectNodes)
                {
                    if (SelectedNodeLookup.ContainsKey(node.FullPath))
                    {
                        uiConfig.Log.Error($"OPC UA Manually selected node list contains duplicate defintions for point: {node.FullPath}");
                    }
                    else
                    {
                        SelectedNodeLookup.Add(node.FullPath, node);
                    }
                }

                // Has to be set before BrowseChildren, because the browse request carries
                // SessionId.
                SessionId = response.Message;
                // A null parent sends a null node Id, which asks for the root level. The returned
                // children get their placeholder child and their check state inside
                // BrowseChildren.
                ServerBrowseRootNodes = await BrowseChildren(null, false);
            }
            else
            {
                if (response != null)
                {
                    MessageBox.Show(string.Format(_("Could not open OPC UA connection: {0}"), response.Message), _("Connection Failed"), MessageBoxButton.OK, MessageBoxImage.Warning );
                }

                SessionId = null;
            }
        }

        /// <summary>
        /// Populates the children for the parent given.
        /// </summary>
        private async Task<ObservableCollection<OpcUaManualNode>> BrowseChildren(OpcUaManualNode parentNode, bool recursive)
        {
            OpcUaBrowseRequest request = new OpcUaBrowseRequest(parentNode?.Id, SessionId, recursive);

            // When MakeApiCall returns null, the method returns null and not an empty list.
            // SpliceMissingNodes ignores a null source, but TreeViewItem_Expanded assigns the null
            // directly to Children.
            var response = await UiConfig.MakeApiCall(() => UaApi.BrowseServerAsync(request));

            ObservableCollection<OpcUaManualNode> children = null;
            if (response != null)
            {
                children = new ObservableCollection<OpcUaManualNode>(response.Children);
                foreach (var child in children)
                {
                    // Passing null as parentFullPath makes FullPath come from parent.FullPath, or
                    // from the name alone at the root. Any grandchildren returned by a recursive
                    // browse get their paths in the recursion.
                    SetFullPaths(parentNode, child, null);

                    // For a one-level browse, each child gets a single placeholder child, so the
                    // tree shows an expander and IsUnpopulated is true until the level is fetched.
                    // A recursive browse keeps the children the server returned.
                    if (!recursive)
                    {
                        child.Children = new ObservableCollection<OpcUaManualNode> { new OpcUaManualNode { Name = LoadingMessage, IsSelected = false } };
                    }

                    // Runs after SetFullPaths because the lookup is keyed by FullPath.
                    SetSelectionState(child);
                }
            }

            return children;
        }

        /// <summary>
        /// Checks a node when its FullPath is in SelectedNodeLookup and unchecks it otherwise, then
        /// recurses into its children. A stored entry also takes the browsed node's Id, so nodes
        /// loaded from configuration or CSV pick up the server's Id. Placeholders and their
        /// subtrees are skipped.
        /// </summary>
        private void SetSelectionState(OpcUaManualNode node)
        {
            if (!IsPlaceholder(node))
            {
                if (SelectedNodeLookup.ContainsKey(node.FullPath))
                {
                    SelectedNodeLookup[node.FullPath].Id = node.Id;
                    node.IsSelected = true;
                }
                else
                {
                    node.IsSelected = false;
                }
                if (node.Children != null)
                {
                    foreach (var child in node.Children)
                    {
                        SetSelectionState(child);
                    }
                }
            }
        }

        /// <summary>
        /// Builds PathElements by copying the parent's elements and appending this node's own, and
        /// joins names with "." for FullPath. Example: parent FullPath "Objects" with elements
        /// [(0,"Objects")] and child "Pump1" in namespace 2 give [(0,"Objects"),(2,"Pump1")] and
        /// "Objects.Pump1".
        /// </summary>
        private void SetFullPaths(OpcUaManualNode parent, OpcUaManualNode node, string parentFullPath)
        {
            var pathElements = new ObservableCollection<OpcUaPathElement>();
            if (parent != null && parent.PathElements != null)
            {
                foreach (var pathElement in parent.PathElements)
                {
                    pathElements.Add(pathElement);
                }
            }
            pathElements.Add(new OpcUaPathElement(node.NamespaceId, node.Name));
            node.PathElements = pathElements;

            if (parent == null)
            {
                node.FullPath = node.Name;
            } 
            else
            {
                if (string.IsNullOrEmpty(parentFullPath))
                {
                    node.FullPath = parent.FullPath + "." + node.Name;
                }
                else
                {
                    node.FullPath = parentFullPath + "." + node.Name;
                }
            }

            // Direct children passed in from BrowseChildren get null here. Only nodes reached
            // through the recursion below receive their parent's FullPath.
            node.ParentFullPath = parentFullPath;

            if (node.Children != null)
            { 
                foreach (var child in node.Children)
                {
                    SetFullPaths(node, child, node.FullPath);
                }
            }
        }


        /// <summary>
        /// Selections have already been applied to UaConnection.ManuallySelectNodes as they were
        /// made. Both buttons only set DialogResult, which closes the dialog.
        /// </summary>
        private void BOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void BCancel_Click(object sender, RoutedEventArgs e) 
        {
            DialogResult = false;
        }

        /// <summary>
        /// True only for a node whose Children is exactly one child named LoadingMessage, meaning
        /// that level has not been fetched yet.
        /// </summary>
        private bool IsUnpopulated(OpcUaManualNode node)
        {
            return node.Children != null && node.Children.Count == 1 && node.Children[0].Name == LoadingMessage;
        }

        /// <summary>
        /// The list form of the same test. A null list counts as populated.
        /// </summary>
        private bool IsUnpopulated(IList<OpcUaManualNode> nodes)
        {
            return nodes != null && nodes.Count == 1 && nodes[0].Name == LoadingMessage;
        }

        /// <summary>
        /// Placeholders have no FullPath because BrowseChildren creates them after SetFullPaths has
        /// run. Selection code uses this test to skip them and their subtrees.
        /// </summary>
        private bool IsPlaceholder(OpcUaManualNode node)
        {
            return string.IsNullOrEmpty(node.FullPath) || node.Name == LoadingMessage;
        }

        private async void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            var item = sender as TreeViewItem;
            var node = (item.DataContext as OpcUaManualNode);
            // The level is fetched only the first time, while the placeholder is still there. The
            // Children collection is replaced as a whole, and unlike PopulateNode this path does
            // not call UpdateSelectedNodes. Lookup entries therefore keep the objects they held
            // and only take the browsed Id from SetSelectionState.
            if (item.IsExpanded && IsUnpopulated(node))
            {
                var children = await BrowseChildren(node, false);
                node.Children = children;
            }
        }

        private void TVServerNodes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void TVServerNodes_OnSelecting(object sender, SelectionChangedCancelEventArgs e)
        {
        }

        /// <summary>
        /// update node selected node tracking, applying download selections, when a node is populated
        /// </summary>
        /// <param name="node"></param>
        private void UpdateSelectedNodes(OpcUaManualNode node)
        {
            if (!IsPlaceholder(node))
            {
                if (SelectedNodeLookup.ContainsKey(node.FullPath))
                {
                    SelectedNodeLookup[node.FullPath] = node;
                }
                if (node.Children != null)
                {
                    foreach (var child in node.Children)
                    {
                        UpdateSelectedNodes(child);
                    }
                }
            }
        }

        /// <summary>
        /// Merges source into target by FullPath and keeps the objects already in target, so their
        /// checks and bindings survive. A target holding only the placeholder is emptied first, and
        /// a null source changes nothing. Example: target [A, B] and source [B2, C], where B2 has
        /// B's path, give [A, B, C], and B2's children are merged into B's children the same way.
        /// </summary>
        private void SpliceMissingNodes(IList<OpcUaManualNode> target, IList<OpcUaManualNode> source)
        {
            if (source != null)
            {
                if (IsUnpopulated(target))
                {
                    target.Clear();
                }
                var lookup = new Dictionary<string, OpcUaManualNode>();
                foreach (var existing in target)
                {
                    // The indexer is used instead of Add, so duplicate FullPaths in target do not
                    // throw; the last one wins.
                    lookup[existing.FullPath] = existing;
                }
                foreach (var node in source)
                {
                    if (!lookup.ContainsKey(node.FullPath))
                    {
                        target.Add(node);
                    }
                    else
                    {
                        SpliceMissingNodes(lookup[node.FullPath].Children, node.Children);
                    }
                }
            }
        }

        /// <summary>
        /// Loads children of node (if needed)
        /// </summary>
        private async Task PopulateNode(OpcUaManualNode node, bool recursive)
        {
            // A recursive request always browses again, even when this level is already loaded,
            // because deeper levels may still hold placeholders. Splicing runs before
            // UpdateSelectedNodes so the lookup ends up pointing at the nodes the tree keeps.
            if (recursive || IsUnpopulated(node))
            {
                var children = await BrowseChildren(node, recursive);
                SpliceMissingNodes(node.Children, children);
                UpdateSelectedNodes(node);
                SetSelectionState(node);
            }
        }

        /// <summary>
        /// Searches depth first in list order and returns the first node whose NodeClass is
        /// "Variable", or null. Example: for [Folder F with children [V1], V2], a recursive search
        /// returns V1 and a flat search returns V2.
        /// </summary>
        private OpcUaManualNode FirstValueNode(IList<OpcUaManualNode> nodes, bool recursive)
        {
            if (nodes != null)
            {
                foreach (var node in nodes)
                {
                    if (node.NodeClass == "Variable")
                    {
                        return node;
                    }
                    else if (recursive)
                    {
                        var found = FirstValueNode(node.Children, recursive);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }
            return null;
        }

       
        /// <summary>
        /// When adding is not given, it is taken as the opposite of the first node's check, or of
        /// the first Variable node's check under OnlyValueNodes. Example: for [A checked, B
        /// unchecked] both are removed. The chosen direction is passed down the recursion so a
        /// whole subtree moves one way. With OnlyValueNodes and no Variable found, nothing changes.
        /// Unfetched lists are left alone.
        /// </summary>
        private void ToggleSelectionState(IList<OpcUaManualNode> nodes, bool recursive, bool? adding = null)
        {
            if (nodes != null && !IsUnpopulated(nodes) && nodes.Count > 0)
            {
                // figure out if we are adding or removing based the first value node.
                if (!adding.HasValue)
                {
                    var first = nodes[0];
                    if (OnlyValueNodes)
                    {
                        first = FirstValueNode(nodes, recursive);
                    }
                    if (first != null)
                    {
                        adding = !first.IsSelected.Value;
                    }
                }

                // by this point we should have a valid add or remove state as we do not want mixed selection states.
                if (adding != null)
                {
                    if (adding.Value)
                    {
                        foreach (var node in nodes)
                        {
                            AddSelection(node);
                            if (recursive)
                            {
                                ToggleSelectionState(node.Children, recursive, adding);
                            }
                        }
                    }
                    else
                    {
                        // The whole list is removed in one call before recursing. The add branch
                        // above instead handles each node and then its children in turn.
                        RemoveSelection(nodes);
                        if (recursive)
                        {
                            foreach (var node in nodes)
                            {
                                ToggleSelectionState(node.Children, recursive, adding);
                            }
                        }
                    }
                }
            }
        }

        // handle preloading children, then applying selection to the loaded children.
        private async void CheckBox_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender can be the node itself, a TreeViewItem or a CheckBox. The last two are
            // resolved through their DataContext.
            var clickedNode = sender as OpcUaManualNode;
            if (clickedNode == null && sender is TreeViewItem)
            {
                clickedNode = (sender as TreeViewItem).DataContext as OpcUaManualNode;
            }
            if (clickedNode == null && sender is CheckBox)
            {
                clickedNode = (sender as CheckBox).DataContext as OpcUaManualNode;
            }
            if (clickedNode?.Children != null)
            {
                // Holding Ctrl makes both the fetch and the toggle recursive. The fetch is awaited
                // so the toggle sees real children instead of the placeholder. Only the clicked
                // node's children are toggled, not the node itself.
                bool recursive = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
                await PopulateNode(clickedNode, recursive);
                ToggleSelectionState(clickedNode.Children, recursive);
            }
        }

        private void TreeViewItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void TreeViewItem_Selected(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Replaces the connection's list with a new RangedObservableCollection that holds the same
        /// items. Code still holding the old collection object will not see later changes.
        /// </summary>
        private void ConvertManualNodesToRangedCollection()
        {
            if (UaConnection.ManuallySelectNodes as RangedObservableCollection<OpcUaManualNode> == null)
            {
                UaConnection.ManuallySelectNodes = new RangedObservableCollection<OpcUaManualNode>(UaConnection.ManuallySelectNodes);
            }
        }

        /// <summary>
        /// The lookup check means each FullPath is added at most once, and a null node or a
        /// filtered-out node class is ignored. Lookup, ManuallySelectNodes and the check are
        /// updated together, and RemoveSelection undoes all three.
        /// </summary>
        private void AddSelection(OpcUaManualNode node)
        {
            if (node != null)
            {
                if (!OnlyValueNodes || node.NodeClass == "Variable")
                {
                    if (!SelectedNodeLookup.ContainsKey(node.FullPath))
                    {
                        SelectedNodeLookup.Add(node.FullPath, node);
                        UaConnection.ManuallySelectNodes.Add(node);
                        node.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the nodes out of the selection (AddSelection's counterpart): out of the lookup and
        /// the connection's manually selected nodes, and unchecked.
        /// </summary>
        private void RemoveSelection(IEnumerable<OpcUaManualNode> nodes)
        {
            // Iterates over a copy because callers pass live collections such as
            // ManuallySelectNodes or SelectedTreeNodes, which the Remove calls below change during
            // the loop. Both the lookup entry and the given node are removed because they can be
            // different objects with the same FullPath, for example a tree node and a node loaded
            // from configuration.
            foreach (var node in nodes.ToList())
            {
                if (node != null && SelectedNodeLookup.TryGetValue(node.FullPath, out var selected))
                {
                    SelectedNodeLookup.Remove(node.FullPath);
                    UaConnection.ManuallySelectNodes.Remove(selected);
                    UaConnection.ManuallySelectNodes.Remove(node);
                    selected.IsSelected = false;
                }
                node.IsSelected = false;
            }
        }

        /// <summary>
        /// Only clears the check. LoadCsvFile removes the node from the lookup and from
        /// ManuallySelectNodes itself.
        /// </summary>
        private void UncheckTreeItem(OpcUaManualNode node)
        {
            node.IsSelected = false;
        }

        /// <summary>
        /// Also called from TreeViewItem_KeyDown with the node as sender and null event arguments,
        /// which is why the sender may be a node. When the clicked node is part of
        /// SelectedTreeNodes, every node in that selection is added.
        /// </summary>
        private void TreeCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var selection = SelectedTreeNodes;
            OpcUaManualNode clicked = sender as OpcUaManualNode;
            if (clicked == null && sender is CheckBox)
            {
                clicked = (sender as CheckBox).DataContext as OpcUaManualNode;
            }
            if (clicked != null)
            {
                if (selection.Contains(clicked))
                {
                    foreach (var node in selection)
                    {
                        AddSelection(node);
                    } 
                }
                else
                {
                    AddSelection(clicked);
                }
            }
        }

        private void TreeCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            var selection = SelectedTreeNodes;
            var clicked = sender as OpcUaManualNode;
            if (clicked == null && sender is CheckBox)
            {
                clicked = (sender as CheckBox).DataContext as OpcUaManualNode;
            }
            if (clicked != null)
            {
                // Ctrl unchecks the clicked node's children instead of the node itself, and does
                // nothing while the level is still unfetched.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (!IsUnpopulated(clicked))
                    {
                        RemoveSelection(clicked.Children);
                    } 
                }
                else
                {
                    if (selection.Contains(clicked))
                    {
                        RemoveSelection(selection);
                    }
                    else
                    {
                        RemoveSelection(new List<OpcUaManualNode> { clicked });
                    }
                }
            }
        }

        /// <summary>
        /// After the removal the same index is selected again, clamped to the new end. Example:
        /// with five items and index 4 removed, the count becomes 4 and index 3 is selected. When
        /// the list empties, the clamp gives -1, which clears the selection.
        /// </summary>
        private void RemoveSelectedItems()
        {
            if (LVSelectedNodes.SelectedItems != null)
            {
                var selectedIndex = LVSelectedNodes.SelectedIndex;

                var selectedItems = new List<OpcUaManualNode>();
                foreach (var item in LVSelectedNodes.SelectedItems)
                {
                    selectedItems.Add(item as OpcUaManualNode);
                }
                RemoveSelection(selectedItems);

                if (selectedIndex > -1)
                {
                    if (selectedIndex >= UaConnection.ManuallySelectNodes.Count)
                    {
                        selectedIndex = UaConnection.ManuallySelectNodes.Count - 1;
                    }
                    LVSelectedNodes.SelectedIndex = selectedIndex;
                }
            }
        }

        private void LVSelectedNodes_KeyDown(object sender, KeyEventArgs e)
        {
            // Both Delete and Backspace remove the highlighted list items.
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                RemoveSelectedItems();
            }
        }

        private void BRemoveSelected_Click(object sender, RoutedEventArgs e)
        {
            RemoveSelectedItems();
        }

        /// <summary>
        /// Returns the Id of the first namespace with the DataHub URI and a non-null Id. Matching
        /// entries whose Id is null are passed over, and the search goes on before falling back to
        /// the default.
        /// </summary>
        private int GetManualNamespaceId()
        {
            foreach (var nmSpc in UaConnection.Namespaces)
            {
                if (nmSpc.Uri == DataHubNamespace)
                {
                    if (nmSpc.Id != null)
                    {
                        return (int)nmSpc.Id;
                    }
                }
            }
            return DataHubDefaultNamespaceId;
        }

        /// <summary>
        /// A name is rejected if it contains any character of forbiddenChars, which is currently
        /// only ':'. The caller checks for null or empty before calling.
        /// </summary>
        private bool IsValidPointName(string pointName)
        {
            const string forbiddenChars = ":";

            foreach (char forbiddenChar in forbiddenChars)
            {
                if (pointName.Contains(forbiddenChar))
                {
                    return false;
                }
            }

            return true;
        }

        private void BApplyManualNode_Click(object sender, RoutedEventArgs e)
        {
            var namespaceId = GetManualNamespaceId();
            // An invalid or empty input does nothing and shows no message. AddSelection also
            // ignores a FullPath that is already selected.
            if (!string.IsNullOrEmpty(InputPointName) && !string.IsNullOrEmpty(InputNodeId) && IsValidPointName(InputPointName))
            {
                var node = new OpcUaManualNode(InputNodeId, InputPointName, null, InputPointName, null, namespaceId, null, 1, null, new ObservableCollection<OpcUaPathElement>());

                // Example: "Area.Pump1.Speed" with "." gives path elements Area, Pump1 and Speed
                // in the manual namespace, and Name becomes "Speed". Without a delimiter,
                // PathElements stays empty.
                if (InputApplyDelimiter && !string.IsNullOrEmpty(InputDelimiter))
                {
                    var segments = InputPointName.Split(new char[] { InputDelimiter[0] });
                    foreach (var segment in segments)
                    {
                        node.PathElements.Add(new OpcUaPathElement(namespaceId, segment));
                    }
                    node.Name = segments[segments.Length - 1];
                }

                AddSelection(node);
            }
        }

        private void LVSelectedNodes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is copied, so an existing entry can be used as a
            // template for a new manual node.
            if (InputCopyName && e.AddedItems.Count > 0)
            {
                InputNodeId = (e.AddedItems[0] as OpcUaManualNode).Id;
                InputPointName = (e.AddedItems[0] as OpcUaManualNode).FullPath;
            }
        }

        private void BImport_Click(object sender, RoutedEventArgs e)
        {
            // import setup
            ItemImporter dialog = new ItemImporter();

            // Default mapping: NodeId in column 0 and PointName in column 1, with a header row,
            // comma separators and "." splitting point names. The ItemImporter dialog edits this
            // spec through its DataContext.
            var columns = new ObservableCollection<ImportColumnConfig>();
            columns.Add(new ImportColumnConfig { ColumnName = "NodeId", ColumnNumber = 0 });
            columns.Add(new ImportColumnConfig { ColumnName = "PointName", ColumnNumber = 1 });

            var importSpec = new ImportSpecification
            {
                HaveHeader = true,
                PointSplitChar = ".",
                HavePointSplitChar = true,
                Separator = ",",
                Columns = columns,
                ReplaceType = ImportReplaceType.ReplaceChanged,
                Name = UaConnection.ConnectionName
            };

            dialog.DataContext = importSpec;

            var result = dialog.ShowDialog();
            if (result == true)
            {
                // A failure is only logged, not shown. Apart from ReplaceAll clearing and
                // unchecking during reading, LoadCsvFile changes the list only after all rows are
                // read, so a failure part-way leaves the rest of the selection as it was.
                try
                {
                    LoadCsvFile(importSpec.Filename, importSpec);
                }
                catch (Exception err)
                {
                    UiConfig.Log.Error($"Error loading CSV file: {importSpec.Filename}: {err.Message}");
                }
            }
        }

        /// <summary>
        /// Matches the column name case-insensitively. A result of -1 makes LoadCsvFile skip
        /// reading entirely and log zero counts.
        /// </summary>
        private int GetColumnIndex(ImportSpecification importSpec, string name)
        {
            var item =
                importSpec.Columns.FirstOrDefault(x => x.ColumnName.Equals(name, StringComparison.InvariantCultureIgnoreCase));

            if (item != null)
            {
                return (int)item.ColumnNumber;
            }

            // -1 indicates the column was not mapped to the configuration
            return -1;
        }

        /// <summary>
        /// Conflict key made from node id and point name. Example: "N1" and "Area.Pump" give
        /// "N1::Area.Pump".
        /// </summary>
        private string UniqueId(string itemId, string pointName)
        {
            return itemId + "::" + pointName;
        }

        private void LoadCsvFile(string filename, ImportSpecification importSpec)
        {
            // The empty BadDataFound callback makes CsvHelper ignore malformed fields instead of
            // throwing. Fields are trimmed and blank lines skipped.
            var csvConfig = new CsvHelper.Configuration.Configuration(CultureInfo.InvariantCulture)
            {
                CultureInfo = CultureInfo.InvariantCulture,
                Delimiter = importSpec.Separator,
                Encoding = Encoding.UTF8,
                DetectColumnCountChanges = false,
                // The rest of the settings are copied from our default configuration.
                HasHeaderRecord = importSpec.HaveHeader.Value,
                IgnoreBlankLines = true,
                IgnoreQuotes = false,
                LineBreakInQuotedFieldIsBadData = true,
                TrimOptions = CsvHelper.Configuration.TrimOptions.Trim,
                BadDataFound = c =>
                {
                }
            };

            // Setup for differential update
            ConvertManualNodesToRangedCollection();

            int nodeIdPosition = GetColumnIndex(importSpec, "NodeId");
            int pointNamePosition = GetColumnIndex(importSpec, "PointName");

            int items = 0;
            int addedItems = 0;
            int removedItems = 0;
            int failedItems = 0;

            // conditional flows:
            //  
            //  import spec specifies delimiter or not
            //  import spec specifies have header or not
            //  existing node ids conflict with new nodes (replace type):
            //      retain existing item
            //      modify existing item
            //      overwrite existing item

            if (nodeIdPosition != -1 && pointNamePosition != -1)
            {
                // open import config, and adapt import config file settings based on user input give in the Import Config page.
                // then create the csv reader with the open import configuration
                using (TextReader fileReader = new StreamReader(filename, Encoding.UTF8, true))
                {
                    using (var csv = new CsvReader(fileReader, csvConfig))
                    {
                        Dictionary<string, OpcUaManualNode> existingNodes = new Dictionary<string, OpcUaManualNode>();
                        List<OpcUaManualNode> nodesToRemove = new List<OpcUaManualNode>();
                        List<OpcUaManualNode> nodesToAdd = new List<OpcUaManualNode>();

                        // skip a row before reading the header
                        if (importSpec.HaveHeader == true)
                        {
                            // CsvHelper needs a Read before ReadHeader. After both calls the
                            // header row is consumed and the loop below starts at the first data
                            // row.
                            csv.Read();
                            csv.ReadHeader();
                        }

                        // replace all items
                        if (importSpec.ReplaceType == ImportReplaceType.ReplaceAll)
                        {
                            // The whole current list counts as removed. RemoveSelection works on a
                            // copy and also clears the lookup entries and the checks.
                            removedItems += UaConnection.ManuallySelectNodes.Count;
                            RemoveSelection(UaConnection.ManuallySelectNodes.ToList());
                        }

                        // calculate item conflicts after import replace all
                        foreach (var node in UaConnection.ManuallySelectNodes)
                        {
                            // Keys for existing nodes always join their path element names with
                            // ".", while keys for file rows use the point name as written in the
                            // file.
                            var pointName = string.Join(".", node.PathElements.Select(x => x.Name));
                            // Only the first node with a given key is recorded.
                            if (!existingNodes.ContainsKey(UniqueId(node.Id, pointName)))
                            {
                                existingNodes.Add(UniqueId(node.Id, pointName), node);
                            }
                        }

                        // process implict ends because a row might be valid because it has at least one object
                        while (csv.Read())
                        {
                            string nodeId = csv.GetField<string>(nodeIdPosition);

                            string pointName = csv.GetField<string>(pointNamePosition);

                            // Rows missing either field are skipped and are not counted in any
                            // total.
                            if (!string.IsNullOrEmpty(nodeId) && !string.IsNullOrEmpty(pointName))
                            {
                                var uniqueKey = UniqueId(nodeId, pointName);

                                int namespaceId = GetManualNamespaceId();

                                ObservableCollection<OpcUaPathElement> pathElements = null;

                                // Example: "Area.Pump1" with split character "." gives elements
                                // Area and Pump1. Without splitting, the whole name becomes a
                                // single element.
                                if (importSpec.HavePointSplitChar == true && !string.IsNullOrEmpty(importSpec.PointSplitChar))
                                {
                                    pathElements = new ObservableCollection<OpcUaPathElement>(pointName.Split(new char[] { (char)importSpec.PointSplitChar[0] }).Select(x => new OpcUaPathElement(namespaceId, x)));
                                }
                                else
                                {
                                    pathElements = new ObservableCollection<OpcUaPathElement> { new OpcUaPathElement(namespaceId, pointName) };
                                }

                                var node = new OpcUaManualNode(nodeId, pointName, null, pointName, null, namespaceId, null, 1, null, pathElements);

                                // For RetainChanged a matching row is counted as retained and
                                // dropped. For ReplaceChanged the existing node is unchecked and
                                // queued for removal, and its key is dropped so the new node takes
                                // it below.
                                OpcUaManualNode existingNode = existingNodes.ContainsKey(uniqueKey) ? existingNodes[uniqueKey] : null;
                                if (existingNode != null)
                                {
                                    if (importSpec.ReplaceType == ImportReplaceType.RetainChanged)
                                    {
                                        // item exists, skip this item
                                        items++;
                                        node = null;
                                    }
                                    else if (importSpec.ReplaceType == ImportReplaceType.ReplaceChanged)
                                    {
                                        // item exists, queue it for removal

                                        // need to unselect the node in the tree

                                        UncheckTreeItem(existingNode);

                                       nodesToRemove.Add(existingNode);
                                        existingNodes.Remove(uniqueKey);

                                    }
                                }
                                if (node != null)
                                {
                                    // queue up the addition
                                    nodesToAdd.Add(node);

                                    // add it to list of existing nodes, so it is not added twice if it is duplicated in the file.
                                    if (!existingNodes.ContainsKey(uniqueKey))
                                    {
                                        existingNodes.Add(uniqueKey, node);
                                    }
                                }
                            }
                        }

                        // do differental update:
                        removedItems += nodesToRemove.Count();
                        // Removals are applied before additions, and each batch raises a single
                        // Reset notification instead of one event per item.
                        addedItems += nodesToAdd.Count;
                        RangedNodeCollection.RemoveRange(nodesToRemove);
                        RangedNodeCollection.AddRange(nodesToAdd);
                        // The lookup is updated in the same order. A replaced node's FullPath is
                        // freed at the first loop, so its replacement is entered at the second.
                        // Nodes whose FullPath is already in the lookup are not entered again.
                        foreach (var removed in nodesToRemove)
                        {
                            SelectedNodeLookup.Remove(removed.FullPath);
                        }
                        foreach (var added in nodesToAdd)
                        {
                            if (!SelectedNodeLookup.ContainsKey(added.FullPath))
                            {
                                SelectedNodeLookup.Add(added.FullPath, added);
                            }
                        }
                    }
                }
            }

            // Logged even when a column was unmapped and nothing was read. In that case every
            // count is zero.
            UiConfig.Current.Log.Info($"Import completed: {removedItems} removed, {addedItems} added, {items} retained, {failedItems} failed");
        }

        private void TreeViewItem_KeyDown(object sender, KeyEventArgs e)
        {
            // Space toggles the highlighted tree node's check through the same handlers as the
            // checkbox. Handled stops the key from routing further.
            if (e.Key == Key.Space)
            {
                var selectedNode = TVServerNodes.SelectedItem as OpcUaManualNode;
                if (selectedNode != null)
                {
                    if (selectedNode.IsSelected == true)
                    {
                        TreeCheckBox_Unchecked(selectedNode, null);
                    }
                    else
                    {
                        TreeCheckBox_Checked(selectedNode, null);
                    }
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Treats two nodes as equal when their FullPaths are equal, using ordinal comparison, with
        /// a hash taken from FullPath to match. Two nulls are equal, and a null never equals a
        /// non-null node.
        /// </summary>
        private class ManualNodeComparer : IEqualityComparer<OpcUaManualNode>
        {
            public bool Equals(OpcUaManualNode x, OpcUaManualNode y)
            {
                if (x is null && y is null)
                {
                    return true;
                }
                if (x is null || y is null)
                {
                    return false;
                }
                return x.FullPath.Equals(y.FullPath);
            }
            public int GetHashCode(OpcUaManualNode obj)
            {
                return obj.FullPath.GetHashCode();
            }
        }
    }
}
