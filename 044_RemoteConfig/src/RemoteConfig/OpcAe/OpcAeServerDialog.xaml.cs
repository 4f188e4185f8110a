/*
 * Edits an OPC AE server connection bound to LayoutRoot. When the host changes, it loads the list
 * of servers on that host through the feature API, skipping a host it has just queried. Each
 * filter button fetches the server's hierarchy and opens it as a checkable tree. Items are
 * pre-checked from the connection's current area, source and category filters, and each node's
 * ChildIsSelected flag is kept current as items are checked or unchecked. On OK, the three filter
 * lists are rebuilt from the checked paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Valrotia.NancyApi.Model;
using System.Windows.Input;

namespace RemoteConfig.OpcAe
{
    /// <summary>
    /// Interaction logic for OpcAeServerDialog.xaml
    /// </summary>
    public partial class OpcAeServerDialog : PersistentWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Owning control, which supplies UiConfig and FeatureApi through the properties below.
        /// </summary>
        OpcAeConfigControl ParentWindow;
        /// <summary>
        /// Host whose server list was last loaded, so that repeated focus loss, Enter presses or
        /// context changes for the same host make no new API call.
        /// </summary>
        string LastHostServerQuery;

        public override string TranslationDomain => "opcae";
        UiConfig UiConfig => ParentWindow.UiConfig;
        OpcAeApiWrapper FeatureApi => ParentWindow.FeatureApi;
        /// <summary>
        /// Null when LayoutRoot's data context is not a connection; the host handlers check for
        /// this before use.
        /// </summary>
        OpcAeServerConnection Connection => LayoutRoot.DataContext as OpcAeServerConnection;

        OpcDaServerList _serverIds;
        public OpcDaServerList ServerIds
        {
            get { return _serverIds; }
            set
            {
                // Skips the change notification when the same list object is assigned again.
                if (Equals(_serverIds, value))
                    return;
                _serverIds = value;
                this.OnPropertyChanged(nameof(ServerIds));
            }
        }

        OpcAeHierarchy FilterHierarchy;

        public OpcAeServerDialog(OpcAeConfigControl parent)
        {
            InitializeComponent();
            this.ParentWindow = parent;
            this.SetWindowConfiguration("OpcAeServerDialogPosition");

            // Make sure we update the server list when data context changes
            this.DataContextChanged += OpcAeServerDialog_DataContextChanged;
            // The window and LayoutRoot can each receive a new context, and both lead to the same
            // server query. Duplicate triggers for one host are absorbed by LastHostServerQuery.
            LayoutRoot.DataContextChanged += OpcAeServerDialog_DataContextChanged;
        }

        private void OpcAeServerDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            GetOpcAeServers();
        }

        void BSetLocalhost_Click(object sender, RoutedEventArgs e)
        {
            if (Connection != null)
            {
                // Queries with the new host directly rather than waiting for a focus or selection
                // event.
                Connection.Host = "localhost";
                GetOpcAeServers(Connection.Host);
            }
        }

        void BOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        void BCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        void GetOpcAeServers()
        {
            if (Connection != null)
                GetOpcAeServers(Connection.Host);
        }

        async void GetOpcAeServers(string host)
        {
            // An empty host, or a host equal to the last one queried, makes no call. For example,
            // entering "localhost" twice queries once.
            if (FeatureApi != null && !string.IsNullOrEmpty(host) && host != LastHostServerQuery)
            {
                // The chosen ServerId is saved before the list is replaced and restored
                // afterwards, so the selection survives the new list.
                string tmp = Connection.ServerId;
                this.ServerIds = await UiConfig.MakeApiCall( () => FeatureApi.ListOpcAeServersAsync(host));
                Connection.ServerId = tmp;
                // Recorded only after the list arrives, so a second request for the same host made
                // during the await still queries.
                LastHostServerQuery = host;
            }
        }

        /// <summary>
        /// Sets every item in the subtree, not just the matches, so items whose FullPath is absent
        /// from the set are unchecked. For example, with the set {A/B}, A is cleared and A/B is
        /// checked.
        /// </summary>
        void SetChecks(IEnumerable<GenericTreeItem> baseItems, HashSet<string> matches)
        {
            if (baseItems != null)
            {
                foreach (GenericTreeItem item in baseItems)
                {
                    item.IsSelected = matches.Contains(item.FullPath);

                    SetChecks(item.Children, matches);
                }
            }
        }

        /// <summary>
        /// Collects paths in pre-order and includes the item itself when it is checked. A null
        /// (indeterminate) IsSelected is not counted.
        /// </summary>
        List<string> CollectSelectedPaths(GenericTreeItem item)
        {
            var selectedPaths = new List<string>();

            if (item.IsSelected == true)
                selectedPaths.Add(item.FullPath);

            if (item.Children != null)
            {
                foreach (var child in item.Children)
                    selectedPaths.AddRange(CollectSelectedPaths(child));
            }

            return selectedPaths;
        }

        enum FilterType
        {
            Area,
            Source,
            Category
        }

        /// <summary>
        /// Recurses to the root first, then expands on the way back, so the item and all its
        /// ancestors end up open. It needs the Parent links set by SetParents, and does nothing for
        /// a null item.
        /// </summary>
        void ExpandUpTree(GenericTreeItem item)
        {
            if (item != null)
            {
                ExpandUpTree(item.Parent);
                item.IsExpanded = true;
            }
        }

        /// <summary>
        /// Links every node to its parent; the root gets null. ExpandUpTree and
        /// RecomputeAncestorStates walk these links, so this must run first.
        /// </summary>
        void SetParents(GenericTreeItem item, GenericTreeItem parent)
        {
            item.Parent = parent;

            if (item.Children!=null)
            {
                foreach (var child in item.Children)
                    SetParents(child, item);
            }
        }

        async Task ShowFilterDialog(FilterType filterType)
        {
            var hierarchy = await UiConfig.MakeApiCall( () => FeatureApi.GetHierarchyAsync(Connection.Host, Connection.ServerId));
            FilterHierarchy = hierarchy;
            if (hierarchy != null && hierarchy.RootNode != null)
            {
                SetParents(hierarchy.RootNode, null);

                var filterDlg = new OpcAeFilterDialog();
                filterDlg.Checked += FilterDlg_Checked;
                filterDlg.Unchecked += FilterDlg_Unchecked;
                filterDlg.DataContext = Connection;
                filterDlg.LayoutRoot.DataContext = new ObservableCollection<GenericTreeItem>() { hierarchy.RootNode };

                // Branches are found by display name. A missing branch yields null, which
                // ExpandUpTree, SetChecks and the rebuild below all tolerate.
                var baseNodeForAreas = hierarchy.RootNode.Children.FirstOrDefault(x => x.DisplayName == "Areas");
                var baseNodeForSources = hierarchy.RootNode.Children.FirstOrDefault(x => x.DisplayName == "Sources");
                var baseNodeForCategories = hierarchy.RootNode.Children.FirstOrDefault(x => x.DisplayName == "Event Categories");

                switch (filterType)
                {
                    case FilterType.Area:
                        ExpandUpTree(baseNodeForAreas);
                        break;
                    case FilterType.Source:
                        ExpandUpTree(baseNodeForSources);
                        break;
                    case FilterType.Category:
                        ExpandUpTree(baseNodeForCategories);
                        break;
                }

                // Only the branches' children are set from the saved filters; the three branch
                // nodes keep their own state.
                SetChecks(baseNodeForAreas?.Children, new HashSet<string>(Connection.Filters.AreaFilters));
                SetChecks(baseNodeForSources?.Children, new HashSet<string>(Connection.Filters.SourceFilters));
                SetChecks(baseNodeForCategories?.Children, new HashSet<string>(Connection.Filters.CategoryFilters));

                // Get a starting value for the ChildIsSelected value of all tree nodes.
                ComputeAllSelectionStates(hierarchy.RootNode);

                // Checked and Unchecked events fire while this modal dialog runs and keep the
                // ChildIsSelected flags current.
                var result = filterDlg.ShowDialog();
                if (result == true)
                {
                    // Rebuild the filter lists from checked items!
                    // A missing branch keeps its saved filters.
                    var areaFilters = baseNodeForAreas != null ? CollectSelectedPaths(baseNodeForAreas) : Connection.Filters.AreaFilters.ToList();
                    var sourceFilters = baseNodeForSources != null ? CollectSelectedPaths(baseNodeForSources) : Connection.Filters.SourceFilters.ToList();
                    var categoryFilters = baseNodeForCategories != null ? CollectSelectedPaths(baseNodeForCategories) : Connection.Filters.CategoryFilters.ToList();

                    Connection.Filters.AreaFilters = new ObservableCollection<string>(areaFilters);
                    Connection.Filters.SourceFilters = new ObservableCollection<string>(sourceFilters);
                    Connection.Filters.CategoryFilters = new ObservableCollection<string>(categoryFilters);
                }
            }
            else
            {
                // Reached when the hierarchy or its root is missing; the filters stay as they
                // were.
                var msg = _("Could not connect to OPC AE server: " + Connection.ServerId);
                MessageBox.Show(msg, _("Server Connection Error"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        bool ToBool(bool? x) => x.HasValue && x.Value == true;

        bool HasSelectedDescendant(GenericTreeItem item) => ToBool(item.IsSelected) || ToBool(item.ChildIsSelected);

        /// <summary>
        /// Update the ChildIsSelected values of the given item and all of its ancestors
        /// </summary>
        void RecomputeAncestorStates(GenericTreeItem item)
        {
            if (item.Children != null && !ToBool(item.IsSelected))
            {
                // Only unchecked nodes with children are recomputed; a checked node keeps its
                // flag. The node is true if any child is checked or has a checked descendant.
                item.ChildIsSelected = item.Children.FirstOrDefault(child => ToBool(child.IsSelected) || ToBool(child.ChildIsSelected)) != null;
            }

            if (item.Parent != null)
            {
                // This sets the parent from this one child only. The recursive call then
                // recomputes an unchecked parent from all its children. For example, with parent P
                // and children A (checked) and B, unchecking B first sets P to false, and the next
                // step restores it to true because of A.
                item.Parent.ChildIsSelected = HasSelectedDescendant(item);
                RecomputeAncestorStates(item.Parent);
            }
        }

        /// <summary>
        /// Post-order, so children are settled before their parent. Each call also walks up to the
        /// root, so the work grows with node count times depth.
        /// </summary>
        void ComputeAllSelectionStates(GenericTreeItem rootItem)
        {
            if (rootItem.Children != null)
            {
                foreach (var child in rootItem.Children)
                    ComputeAllSelectionStates(child);
            }

            RecomputeAncestorStates(rootItem);
        }

        /// <summary>
        /// The item whose check state changed arrives as the event argument.
        /// </summary>
        private void FilterDlg_Unchecked(object sender, GenericTreeItem e)
        {
            RecomputeAncestorStates(e);
        }

        private void FilterDlg_Checked(object sender, GenericTreeItem e)
        {
            RecomputeAncestorStates(e);
        }

        async void BFilterCategories_Click(object sender, RoutedEventArgs e)
        {
            await ShowFilterDialog(FilterType.Category);
        }

        async void BFilterAreas_Click(object sender, RoutedEventArgs e)
        {
            await ShowFilterDialog(FilterType.Area);
        }

        async void BFilterSources_Click(object sender, RoutedEventArgs e)
        {
            await ShowFilterDialog(FilterType.Source);
        }


        private void CBHost_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var selectedItem = e.AddedItems[0];
                // A non-string item becomes null, which GetOpcAeServers ignores as an empty host.
                GetOpcAeServers(selectedItem as string);
            }
        }

        private void CBHost_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void CBHost_LostFocus(object sender, RoutedEventArgs e)
        {
            // Uses Connection.Host as it currently stands, so leaving the box queries a newly
            // typed host.
            GetOpcAeServers();
        }

        private void CBHost_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return and Enter give the same query without having to leave the box.
            if (e.Key==Key.Return || e.Key==Key.Enter)
                GetOpcAeServers();
        }
    }
}
