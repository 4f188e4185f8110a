/*
 * Shows a WPF tree of data-hub domains and points beside two lists: the points the user has
 * checked, and the child points of the current tree item. Setting Model builds a
 * DataModelViewModel, and the checked list is rebuilt from CheckedPointNames whenever that name
 * list or the view model is replaced. Tree selection, domain registration and hierarchy
 * notifications all feed one 200 ms thread-pool timer, which waits for a quiet period and then
 * refreshes SelectedDataPoints on the UI thread, raising the detail events. Checkbox handlers,
 * pattern dialogs and CSV import add and remove checked points, edit CheckedPointNames in place
 * and raise the selection events.
 */
using Valrotia;
using Valrotia.DataHubAPI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using Valrotia.NancyApi.Model;
using DataPoint = Valrotia.DataHubAPI.DataPoint;
using DataPointBase = Valrotia.DataHubAPI.DataPointBase;
using DataDomain = Valrotia.DataHubAPI.DataDomain;

namespace RemoteConfig.Extras
{
    // A user control that combines a tree viewer for data domains and points with
    // list viewers for the checked points and selected points.
    public partial class DataHubDataControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Checked view models shown in the checked points list; ResetCheckedStatus rebuilds it,
        /// and the checkbox, pattern, import and remove handlers edit it.
        /// </summary>
        private RangedObservableCollection<DataPointViewModel> checkedPoints;
        /// <summary>
        /// Points shown in the point list for the current tree item, rebuilt only by
        /// UpdateSelectedPointsWorker.
        /// </summary>
        private RangedObservableCollection<DataPointBase> selectedPoints;
        private DataModelViewModel<DataPoint> viewModel;
        private DataDomainViewModel selectedDomain;
        private bool useRegex;
        private string regexText;
        /// <summary>
        /// Thread-pool timer that debounces hierarchy and selection changes; it is non-null only
        /// while an update is pending.
        /// </summary>
        private Timer HierarchyDoneTimer;
        /// <summary>
        /// Set on every queued change and cleared by each timer tick, so an update runs only after
        /// one full tick period passes with no new change.
        /// </summary>
        private bool HasHierarchyChanged = false;
        /// <summary>
        /// Last name passed to SelectPoint, kept so the Loaded handler can apply it again after it
        /// creates a view model.
        /// </summary>
        private string InitialPointSelection;
        bool _PointsInTree = false;
        private bool showPointPanel;
        private bool showSelectionPanel;
        private bool useDomainCheckboxes;
        private bool useBranchCheckboxes;
        private bool useLeafCheckboxes;
        private string filterText;
        private CollectionViewSource pointsView;
        /// <summary>
        /// Compiled filter built from the filter box text; null when that text is not a valid
        /// regex.
        /// </summary>
        Regex PointNameFilter = null;
        List<PointItem> PointsToExpand = null;             // list of points to expand when a point is selected
        /// <summary>
        /// Maps each view model on the path to the selected point to its expansion state, so
        /// TreeViewItem_Loaded can look up containers as they are generated.
        /// </summary>
        Dictionary<DataPointViewModel, PointItem> PointItems = null;
        /// <summary>
        /// Guard for HierarchyTimerTick: 1 while a tick is running, so a tick that overlaps a
        /// still-running one does nothing.
        /// </summary>
        int HierarchyTimerInterlock = 0;

        // Fired when a tree item is selected
        public event EventHandler<object> BranchSelectionChanged;
        public event EventHandler<object> BranchClicked;        // fired when a branch header within the tree is clicked
        public event EventHandler<SelectionChangedEventArgs> PointSelectionChanged;
        public event EventHandler<DataPointBase> PointAddedToDetails;
        public event EventHandler<DataPointBase> PointAddedToSelections;
        public event EventHandler<DataPointBase> PointRemovedFromDetails;
        public event EventHandler<DataPointBase> PointRemovedFromSelections;
        public event PropertyChangedEventHandler PropertyChanged;

        public RangedObservableCollection<DataPointViewModel> CheckedPoints
        {
            get
            {
                return checkedPoints;
            }
            set
            {
                // Every setter here returns early on an equal value, so PropertyChanged is raised
                // only for real changes.
                if (Equals(checkedPoints, value))
                {
                    return;
                }
                checkedPoints = value;
                OnPropertyChanged("CheckedPoints");
            }
        }

        public RangedObservableCollection<DataPointBase> SelectedDataPoints
        {
            get
            {
                return selectedPoints;
            }
            set
            {
                if (Equals(selectedPoints, value))
                {
                    return;
                }
                selectedPoints = value;
                OnPropertyChanged("SelectedDataPoints");
            }
        }

        // View model for the tree domains and points.
        public DataModelViewModel<DataPoint> ViewModel
        {
            get
            {
                return viewModel;
            }
            set
            {
                if (Equals(viewModel, value))
                {
                    return;
                }
                viewModel = value;
                OnPropertyChanged("ViewModel");
            }
        }

        public DataDomainViewModel SelectedDomain
        {
            get
            {
                return selectedDomain;
            }
            set
            {
                if (Equals(selectedDomain, value))
                {
                    return;
                }
                selectedDomain = value;
                OnPropertyChanged("SelectedDomain");
            }
        }

        public bool UseRegex
        {
            get
            {
                return useRegex;
            }
            set
            {
                if (useRegex == value)
                {
                    return;
                }
                useRegex = value;
                OnPropertyChanged("UseRegex");
            }
        }

        public string RegexText
        {
            get
            {
                return regexText;
            }
            set
            {
                if (string.Equals(regexText, value, StringComparison.Ordinal))
                {
                    return;
                }
                regexText = value;
                OnPropertyChanged("RegexText");
            }
        }

        public event EventHandler<DataPointViewModel> SelectedTreeItemChanged;
        public event EventHandler<NameMappingEventArgs> NameMappingRequired;

        public IList<string> CheckedPointNames
        {
            // Mutating the returned list (Add or Remove) does not raise CheckedPointNamesChanged;
            // only assigning a different list does, and that rebuilds CheckedPoints.
            get { return (IList<string>)GetValue(CheckedPointNamesProperty); }
            set
            {
                // Bindings and styles write the dependency property through SetValue directly, so
                // this wrapper and its PropertyChanged call run only when code assigns the
                // property.
                if (Equals(CheckedPointNames, value))
                    return;

                SetValue(CheckedPointNamesProperty, value);
                OnPropertyChanged("CheckedPointNames");
            }
        }

        // using a DependencyProperty as the backing store for CheckedPointNames.  
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CheckedPointNamesProperty =
            DependencyProperty.Register("CheckedPointNames", typeof(IList<string>), typeof(DataHubDataControl), new PropertyMetadata(null, CheckedPointNamesChanged));

        /// <summary>
        /// Runs on each new list reference and rebuilds CheckedPoints from the names.
        /// </summary>
        private static void CheckedPointNamesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DataHubDataControl).ResetCheckedStatus();
        }

        /// <summary>
        /// Assigning a model replaces the view model through ModelChanged; assigning null only
        /// releases it.
        /// </summary>
        public Valrotia.DataHubAPI.DataModel<DataPoint> Model
        {
            get
            {
                return (Valrotia.DataHubAPI.DataModel<DataPoint>)GetValue(ModelProperty);
            }
            set
            {
                if (Equals(Model, value))
                {
                    return;
                }
                SetValue(ModelProperty, value);
                OnPropertyChanged("Model");
            }
        }

        // using a DependencyProperty as the backing store for Model.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(Valrotia.DataHubAPI.DataModel<DataPoint>), typeof(DataHubDataControl), new PropertyMetadata(null, ModelChanged));

        public static readonly DependencyProperty MultiSelectionProperty =
            DependencyProperty.Register("MultiSelection", typeof(bool), typeof(DataHubDataControl), new PropertyMetadata(true));

        public static readonly DependencyProperty SingleClickSelectProperty =
            DependencyProperty.Register("SingleClickSelect", typeof(bool), typeof(DataHubDataControl), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectedTreeItemProperty =
            DependencyProperty.Register("SelectedTreeItem", typeof(object), typeof(DataHubDataControl), new PropertyMetadata(null, SelectedTreeItemChangedCallback));

        public static readonly DependencyProperty ShowMappingColumnProperty =
            DependencyProperty.Register("ShowMappingColumn", typeof(bool), typeof(DataHubDataControl), null);

        public static readonly DependencyProperty MappingDataTemplateProperty =
            DependencyProperty.Register("MappingDataTemplate", typeof(DataTemplate), typeof(DataHubDataControl), null);

        /// <summary>
        /// The old view model is released before a new one is built, so its HierarchyChanged
        /// handler is detached and it is disposed; CreateViewModel also calls ResetCheckedStatus,
        /// so names set before the model are applied once the model arrives.
        /// </summary>
        private static void ModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as DataHubDataControl;
            if (control.ViewModel != null)
                control.ReleaseViewModel();

            if (e.NewValue != null)
                control.CreateViewModel();
        }

        // Determines whether multiple tree items may be selected.
        public bool MultiSelection
        {
            get
            {
                return (bool)GetValue(MultiSelectionProperty);
            }
            set
            {
                if (MultiSelection == value)
                {
                    return;
                }
                SetValue(MultiSelectionProperty, value);
                OnPropertyChanged("MultiSelection");
            }
        }

        // Determines whether clicking on points selects them as well as expanding the tree.
        public bool SingleClickSelect
        {
            get
            {
                return (bool)GetValue(SingleClickSelectProperty);
            }
            set
            {
                if (SingleClickSelect == value)
                {
                    return;
                }
                SetValue(SingleClickSelectProperty, value);
                OnPropertyChanged("SingleClickSelect");
            }
        }

        // Current selected item in the points tree.
        public object SelectedTreeItem
        {
            get
            {
                return GetValue(SelectedTreeItemProperty);
            }
            set
            {
                if (Equals(SelectedTreeItem, value))
                {
                    return;
                }
                SetValue(SelectedTreeItemProperty, value);
                OnPropertyChanged("SelectedTreeItem");
            }
        }

        /// <summary>
        /// Only point items raise SelectedTreeItemChanged; choosing a domain, or clearing the
        /// selection, raises nothing here.
        /// </summary>
        private static void SelectedTreeItemChangedCallback(object sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as DataHubDataControl;
            if(e.NewValue is DataPointViewModel)
                control.SelectedTreeItemChanged?.Invoke(control, e.NewValue as DataPointViewModel);
        }

        // Determines whether the CheckedPoints listview has an extra column for
        // name mapping and if the user may edit it.
        public bool ShowMappingColumn
        {
            get
            {
                return (bool)GetValue(ShowMappingColumnProperty);
            }
            set
            {
                if (ShowMappingColumn == value)
                {
                    return;
                }
                SetValue(ShowMappingColumnProperty, value);
                OnPropertyChanged("ShowMappingColumn");
            }
        }

        public DataTemplate MappingDataTemplate
        {
            get
            {
                return (DataTemplate)GetValue(MappingDataTemplateProperty);
            }
            set
            {
                if (Equals(MappingDataTemplate, value))
                {
                    return;
                }
                SetValue(MappingDataTemplateProperty, value);
                OnPropertyChanged("MappingDataTemplate");
            }
        }

        // Determines whether points are displayed in the tree as children
        // of parent points or as leaf nodes of branch items.
        public bool PointsInTree
        {
            get
            {
                return _PointsInTree;
            }
            set
            {
                if (_PointsInTree == value)
                    return;

                _PointsInTree = value;
                OnPropertyChanged("PointsInTree");
                
                ChangePointsInTreeItems();
            }
        }

        // Whether to show the tree of points.
        public bool ShowPointPanel
        {
            get
            {
                return showPointPanel;
            }
            set
            {
                if (showPointPanel == value)
                {
                    return;
                }
                showPointPanel = value;
                OnPropertyChanged("ShowPointPanel");
            }
        }

        public bool ShowSelectionPanel
        {
            get
            {
                return showSelectionPanel;
            }
            set
            {
                if (showSelectionPanel == value)
                {
                    return;
                }
                showSelectionPanel = value;
                OnPropertyChanged("ShowSelectionPanel");
            }
        }

        // Whether domain items should support checkboxes
        public bool UseDomainCheckboxes
        {
            get
            {
                return useDomainCheckboxes;
            }
            set
            {
                if (useDomainCheckboxes == value)
                {
                    return;
                }
                useDomainCheckboxes = value;
                OnPropertyChanged("UseDomainCheckboxes");
            }
        }

        // Whether branch items should support checkboxes
        public bool UseBranchCheckboxes
        {
            get
            {
                return useBranchCheckboxes;
            }
            set
            {
                if (useBranchCheckboxes == value)
                {
                    return;
                }
                useBranchCheckboxes = value;
                OnPropertyChanged("UseBranchCheckboxes");
            }
        }

        // Whether leaf nodes should support checkboxes (points)
        public bool UseLeafCheckboxes
        {
            get
            {
                return useLeafCheckboxes;
            }
            set
            {
                if (useLeafCheckboxes == value)
                {
                    return;
                }
                useLeafCheckboxes = value;
                OnPropertyChanged("UseLeafCheckboxes");
            }
        }

        public string FilterText
        {
            get
            {
                return filterText;
            }
            set
            {
                if (string.Equals(filterText, value, StringComparison.Ordinal))
                {
                    return;
                }
                filterText = value;
                OnPropertyChanged("FilterText");
            }
        }

        public CollectionViewSource PointsView
        {
            get
            {
                return pointsView;
            }
            private set
            {
                if (Equals(pointsView, value))
                {
                    return;
                }
                pointsView = value;
                OnPropertyChanged("PointsView");
            }
        }

        /// <summary>
        /// The collections are created before PointsView is read, and LVPointList exists only after
        /// InitializeComponent, so this order is required.
        /// </summary>
        public DataHubDataControl()
        {
            InitializeComponent();
            CheckedPoints = new RangedObservableCollection<DataPointViewModel>();
            SelectedDataPoints = new RangedObservableCollection<DataPointBase>();
            // The filter is attached to the list's CollectionViewSource resource; if that resource
            // is missing, the point list is shown unfiltered.
            PointsView = this.LVPointList.FindResource("SelectedPoints") as CollectionViewSource;
            if (PointsView != null)
            {
                PointsView.Filter += View_Filter;
            }

            this.Unloaded += DataHubDataControl_Unloaded;
            this.Loaded += DataHubDataControl_Loaded;
        }

        #region filter
        /// <summary>
        /// RegexText keeps the raw text for substring mode, while PointNameFilter holds the
        /// compiled case-insensitive form for regex mode.
        /// </summary>
        private void UpdateFilter(string filterText)
        {
            this.RegexText = filterText;

            try
            {
                // An empty string compiles to a regex that matches every name, so clearing the box
                // shows all points.
                PointNameFilter = new Regex(filterText, RegexOptions.IgnoreCase);
            }
            catch (Exception)
            {
                // ignored
                PointNameFilter = null;
            }
        }

        // Applies the point name filter to each datapoint.
        private void View_Filter(object sender, FilterEventArgs e)
        {
            // Items start as accepted, so non-DataPoint items and an invalid pattern leave the
            // list unfiltered.
            e.Accepted = true;

            // Filter if our filter is valid
            if (PointNameFilter != null)
            {
                DataPoint point = e.Item as DataPoint;
                if (point != null)
                {
                    // Even in substring mode, filtering runs only when the text also compiled as a
                    // regex; text such as "a(" makes PointNameFilter null and every item is
                    // accepted.
                    if (UseRegex)
                    {
                        e.Accepted = PointNameFilter.IsMatch(point.ShortName);
                    }
                    else
                    {
                        // Substring mode ignores case: "TEMP" matches a short name "boilerTemp1",
                        // and an empty RegexText gives index 0, so every item is accepted.
                        e.Accepted = point.ShortName.IndexOf(RegexText, StringComparison.OrdinalIgnoreCase) >= 0;
                    }
                }
            }
        }

        private void TBFilter_KeyDown(object sender, KeyEventArgs e)
        {
            // Marking Return as handled keeps it from reaching parent controls, such as a dialog's
            // default button.
            if (e.Key == Key.Return)
            {
                UpdateFilter((sender as TextBox).Text);
                this.PointsView.View.Refresh();

                e.Handled = true;
            }
        }

        private void TBFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The filter is rebuilt and the view refreshed on every keystroke; the Return handler
            // repeats the same work.
            UpdateFilter((sender as TextBox).Text);
            this.PointsView.View.Refresh();
        }
        #endregion

        // Bind events and ensure the view model exists.
        private void DataHubDataControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The control can be loaded again after being unloaded, for example when a tab is
            // switched back; the view model released in Unloaded is rebuilt here and the last
            // SelectPoint target is expanded again.
            this.DataContextChanged += DataHubDataControl_DataContextChanged;
            if (ViewModel == null)
            {
                CreateViewModel();
                this.SelectPoint(InitialPointSelection);
            }

            // Passes this control to PersistentWindow.TranslateControls with false as its second
            // argument, each time the control loads.
            PersistentWindow.TranslateControls(this, false);
        }

        // Unbind and release the view model.
        private void DataHubDataControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // ReleaseViewModel detaches and disposes the view model; listeners then get
            // PointRemovedFromDetails for each shown point, although SelectedDataPoints itself is
            // not cleared.
            this.DataContextChanged -= DataHubDataControl_DataContextChanged;
            ReleaseViewModel();

            foreach (DataPointBase point in this.SelectedDataPoints)
            {
                PointRemovedFromDetails?.Invoke(this, point);
            }

            // Stopping the timer here keeps a pending tick from updating a control that has been
            // unloaded.
            CancelHierarchyTimer();
        }

        private void DataHubDataControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        // Creates the view model and listens to its hierarchy changes.
        private void CreateViewModel()
        {
            // Replacing an existing view model releases it first, so only one view model at a time
            // has a HierarchyChanged handler on this control.
            if (ViewModel != null)
                ReleaseViewModel();

            if (Model != null)
            {
                ViewModel = new DataModelViewModel<DataPoint>(Model);
                ViewModel.HierarchyChanged += this.ViewModel_HierarchyChanged;
                // Names set before the model existed are applied now, since ResetCheckedStatus
                // does nothing while ViewModel is null.
                ResetCheckedStatus();
            }
        }

        private void ReleaseViewModel()
        {
            if (ViewModel != null)
            {
                ViewModel.HierarchyChanged -= this.ViewModel_HierarchyChanged;
                ViewModel.Dispose();
                ViewModel = null;
            }
        }

        // Identifies the domain and point to select.
        // Expands each parent tree item for each point as it's encountered.
        public void SelectPoint(string pointName)
        {
            // Path state is reset before the empty check, so an empty name clears any earlier
            // pending expansion.
            InitialPointSelection = pointName;
            PointsToExpand = new List<PointItem>();
            PointItems = new Dictionary<DataPointViewModel, PointItem>();
            
            if (string.IsNullOrEmpty(pointName))
                return;

            // ensure the domain of the selecteed point is expanded
            string domainName;
            // Only the domain part of the qualified name is used here, to expand that domain's
            // tree item before the point path.
            DataPointBase.unqualifyName(pointName, out domainName);
            DataDomainViewModel domainVm = ViewModel.GetDomainViewModel(domainName);
            if(domainVm != null)
                domainVm.IsExpanded = true;

            DataPoint point = this.Model.LookupPoint(pointName);
            DataPointViewModel pointVm = null;
            if(point != null)
                pointVm = ViewModel.GetPointViewModel(point);

            // Walks from the point up through its DataPoint parents, recording each level; the
            // loop ends at the first parent that is not a DataPoint or at the root.
            while (pointVm != null)
            {
                var pointItem = new PointItem() { Point = pointVm };
                PointsToExpand.Add(pointItem);
                PointItems[pointVm] = pointItem;

                point = point.Parent as DataPoint;
                if (point != null)
                    pointVm = ViewModel.GetPointViewModel(point);
                else
                    pointVm = null;
            }

            // reverse the order so that the root point is expanded first.
            PointsToExpand.Reverse();
            ExpandToNextPointItem();
        }

        // Expands each point on the path to the selected point that is not yet expanded.
        public void ExpandToNextPointItem()
        {
            // Sets IsExpanded on every recorded level in one pass; levels already expanded are
            // left alone.
            if (this.PointsToExpand.Count > 0)
            {
                for (int i = 0; i < this.PointsToExpand.Count; ++i)
                {
                    if (!this.PointsToExpand[i].Point.IsExpanded)
                    {
                        this.PointsToExpand[i].Point.IsExpanded = true;
                    }
                }
            }
        }

        // Expands the items on the path to the selected point as their containers are loaded.
        private void TreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Tree containers are created lazily as parents expand, so this handler finishes the
            // path expansion level by level as each container appears.
            var treeViewItem = sender as TreeViewItem;
            if (treeViewItem == null)
                return;
            
            DataPointViewModel pointViewModel = treeViewItem.Header as DataPointViewModel;
            if (pointViewModel == null)
                return;

            PointItem pointItem;
            if (PointItems != null && PointItems.TryGetValue(pointViewModel, out pointItem))
            {
                // AlreadyExpanded makes this a one-time action per level, so a container that
                // loads again later, for example after the user collapses it, is not forced open
                // again; leaf points are not expanded.
                if (pointViewModel.Point.Children != null && pointViewModel.Point.Children.Count > 0 && !pointItem.AlreadyExpanded)
                {
                    pointItem.AlreadyExpanded = true;
                    pointViewModel.IsExpanded = true;
                    treeViewItem.BringIntoView();
                }
            }
        }

        /// <summary>
        /// Clearing the cursor here undoes the wait cursor set in StartHierarchyTimer.
        /// </summary>
        private void CancelHierarchyTimer()
        {
            if(HierarchyDoneTimer != null)
            {
                this.Cursor = null;
                HierarchyDoneTimer.Dispose();
                HierarchyDoneTimer = null;
            }
        }

        private void StartHierarchyTimer()
        {
            // A timer that is already running is kept, so repeated calls do not move its schedule;
            // the wait cursor stays until the update completes or the control unloads.
            if(HierarchyDoneTimer == null)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                HierarchyDoneTimer = new Timer(HierarchyTimerTick, null, 200, 200);
            }
        }

        // callback to complete view model hierarchy changed notifications
        private void HierarchyTimerTick(object state)
        {
            // Ticks run on thread-pool threads and Dispatcher.Invoke blocks until the UI work
            // finishes, so a second tick arriving meanwhile finds the interlock set and skips.
            if (Interlocked.Exchange(ref HierarchyTimerInterlock, 1) == 0)
            {
                // Changes at 0, 50 and 150 ms start the timer at 0; the 200 ms tick sees the flag
                // set and clears it, and the 400 ms tick sees it clear and runs the update on the
                // UI thread.
                if (!HasHierarchyChanged)
                {
                    Dispatcher.Invoke(() =>
                    {
                        CancelHierarchyTimer();
                        UpdateSelectedPointsWorker();
                    });
                }
                HasHierarchyChanged = false;
                Interlocked.Exchange(ref HierarchyTimerInterlock, 0);
            }
        }

        // Fired when the tree hierarchy is changed, point domain/parents reassigned
        private void ViewModel_HierarchyChanged(object sender, ViewModelHierarchyChangedEventArgs e)
        {
            // Each hierarchy event restarts the quiet-period count by setting the flag; the timer
            // itself is created only once.
            StartHierarchyTimer();
            HasHierarchyChanged = true;
        }

        // Returns the points of the checked points list.
        public List<DataPointBase> GetCheckedPoints()
        {
            return CheckedPoints.Select(x => x.Point).ToList();
        }

        // sets the CheckedPoints list from the CheckedPointNames property.
        private void ResetCheckedStatus()
        {
            // The old entries are copied before Clear so that any that no longer appear can be
            // unchecked afterwards.
            var previouslyChecked = CheckedPoints.ToList();
            CheckedPoints.Clear();

            if (CheckedPointNames != null && ViewModel != null)
            {
                foreach (string CheckedPointName in CheckedPointNames)
                {
                    var point = this.Model.LookupPoint(CheckedPointName);

                    DataPointViewModel pointVm = null;
                    // A name the model cannot resolve is added as an unattached child of the view
                    // model, so it can still be shown and checked.
                    if (point == null)
                    {
                        pointVm = ViewModel.AddUnattachedChild(CheckedPointName);
                    }
                    else
                    {
                        pointVm = ViewModel.GetPointViewModel(point);
                    }

                    if (pointVm != null)
                    {
                        pointVm.IsChecked = true;
                        CheckedPoints.Add(pointVm);
                    }
                }
            }

            // View models no longer in the list are unchecked.
            foreach (var oldVm in previouslyChecked.Except(CheckedPoints))
                oldVm.IsChecked = false;
        }

        // Updates the bindind for each of the header templates (domains and branches) of the view model.
        private void ChangePointsInTreeItems()
        {
            // The six templates are tree resources; each swap below changes which collection every
            // domain and point item shows as its children.
            var domainTemplate = this.PointTree.FindResource("DomainTemplate") as HierarchicalDataTemplate;
            var branchTemplate = this.PointTree.FindResource("BranchTemplate") as HierarchicalDataTemplate;
            var leafTemplate = this.PointTree.FindResource("LeafTemplate") as HierarchicalDataTemplate;
            var cbDomainTemplate = this.PointTree.FindResource("CheckedDomainTemplate") as HierarchicalDataTemplate;
            var cbBranchTemplate = this.PointTree.FindResource("CheckedBranchTemplate") as HierarchicalDataTemplate;
            var cbLeafTemplate = this.PointTree.FindResource("CheckedLeafTemplate") as HierarchicalDataTemplate;

            // Points mode nests points under root points and their children; otherwise domains
            // show root assemblies and items show branches.
            if (PointsInTree)
            {
                domainTemplate.ItemsSource = new Binding("BindableRootPoints");
                branchTemplate.ItemsSource = new Binding("BindableChildren");
                leafTemplate.ItemsSource = new Binding("BindableChildren");
                cbDomainTemplate.ItemsSource = new Binding("BindableRootPoints");
                cbBranchTemplate.ItemsSource = new Binding("BindableChildren");
                cbLeafTemplate.ItemsSource = new Binding("BindableChildren");
            }
            else
            {
                domainTemplate.ItemsSource = new Binding("BindableRootAssemblies");
                branchTemplate.ItemsSource = new Binding("BindableBranches");
                leafTemplate.ItemsSource = new Binding("BindableBranches");
                cbDomainTemplate.ItemsSource = new Binding("BindableRootAssemblies");
                cbBranchTemplate.ItemsSource = new Binding("BindableBranches");
                cbLeafTemplate.ItemsSource = new Binding("BindableBranches");
            }
        }

        private void PointTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Only raises PointRemovedFromDetails for each shown point; the caller clears the list
        /// itself.
        /// </summary>
        private void RemoveSelectedPoints()
        {
            foreach (DataPointBase point in this.SelectedDataPoints)
            {
                PointRemovedFromDetails?.Invoke(this, point);
            }
        }

        // Queues the update process to deal with extra selection change notifications.
        private void UpdateSelectedPoints()
        {
            StartHierarchyTimer();
            HasHierarchyChanged = true;
        }

        private void UpdateSelectedPointsWorker()
        {
            // A domain yields its root points and a point yields its children; in both cases an
            // assembly is kept only if it has a value, and with no selection the list comes out
            // empty.
            var newList = new List<DataPointViewModel>();

            if (SelectedTreeItem != null)
            {
                if (SelectedTreeItem is DataDomainViewModel)
                {
                    // This local name hides the SelectedDomain property, so the property is
                    // written through this.SelectedDomain.
                    DataDomainViewModel SelectedDomain = this.SelectedTreeItem as DataDomainViewModel;
                    if (SelectedDomain != null && SelectedDomain.BindableRootPoints != null)
                    {
                        newList.AddRange(SelectedDomain.BindableRootPoints.Where(p => !p.IsAssembly || p.HaveValue));
                        this.SelectedDomain = SelectedDomain;
                    }
                }
                else if (SelectedTreeItem is DataPointViewModel)
                {
                    DataPointViewModel SelectedPoint = this.SelectedTreeItem as DataPointViewModel;
                    if (SelectedPoint != null && SelectedPoint.BindableChildren != null)
                    {
                        newList.AddRange(SelectedPoint.BindableChildren.Where(p => !p.IsAssembly || p.HaveValue));
                        this.SelectedDomain = SelectedPoint.Domain;
                    }
                }
            }

            // Comparing by order and identity with the current points skips the rebuild, and its
            // paired remove/add events, when nothing changed.
            if (!this.SelectedDataPoints.SequenceEqual(newList.Select(x => x.Point)))
            {
                // Listeners get a removal for every old point before any new additions, even when
                // the two sets overlap.
                RemoveSelectedPoints();

                // The rebuild runs between Freeze and Thaw, and PointAddedToDetails is raised for
                // each point as it is added.
                this.SelectedDataPoints.Freeze();
                this.SelectedDataPoints.Clear();
                foreach (DataPointViewModel vm in newList)
                {
                    this.SelectedDataPoints.Add(vm.Point);
                    PointAddedToDetails?.Invoke(this, vm.Point);
                }
                this.SelectedDataPoints.Thaw();
            }
        }

        // Updates registration of selected items in the point tree as well as in the
        // checked points list items.
        private void PointTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // unattach the point tree item to stop receiving domain change messages
            if (SelectedTreeItem != null)
            {
                // The old item is detached first so that a domain no longer selected stops
                // restarting the timer when its root points change.
                WatchTreeItem(SelectedTreeItem, true);
            }

            // listen to the new point tree item
            if (viewModel != null)
            {
                // With no view model the old item is still detached, but SelectedTreeItem keeps
                // its old value.
                SelectedTreeItem = e.NewValue;
                
                if (SelectedTreeItem != null)
                {
                    WatchTreeItem(SelectedTreeItem);
                }

                UpdateSelectedPoints();

                if(SelectedTreeItem is DataPointViewModel)
                {
                    BranchSelectionChanged?.Invoke(this, (SelectedTreeItem as DataPointViewModel).Point);
                }
                else if(SelectedTreeItem is DataDomainViewModel)
                {
                    DataDomainViewModel domainViewModel = SelectedTreeItem as DataDomainViewModel;
                    // Selecting a domain whose roots are not loaded yet asks the runtime to
                    // initialize it; the resulting hierarchy changes then rebuild the point list.
                    RegisterDomain(domainViewModel);
                    BranchSelectionChanged?.Invoke(this, domainViewModel.Domain);
                }
            }
        }

        // Register a new domain with the DHP runtime and populate the root assemblies tree
        // if the roots are not loaded.
        private void RegisterDomain(DataDomainViewModel domainVm)
        {
            DataDomain domain = domainVm.Domain;
            // Only a domain with no root assemblies and no root points is registered, so later
            // selections or expansions do nothing for a loaded domain.
            if(domain != null && domain.RootAssemblies.Count == 0 && domain.RootPoints.Count == 0)
            {
                // The timer starts before the request so the wait cursor shows while the domain
                // loads, and the list is refreshed afterwards.
                StartHierarchyTimer();
                UiConfig.Current.DataConnection.Registrar.InitializeDomain(domain.Name);

                domainVm.SetLoading(false);
            }
        }

        // Notifies listeners that a point or domain item was clicked
        private void PointTree_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var treeViewItem = sender as TreeViewItem;
            // ItemFromContainer maps the clicked container back to its data item, so listeners
            // receive the underlying point or domain rather than a view model.
            object item = PointTree.ItemContainerGenerator.ItemFromContainer(treeViewItem);

            if (item is DataPointViewModel)
            {
                BranchClicked?.Invoke(this, (item as DataPointViewModel).Point);
            }
            else if (item is DataDomainViewModel)
            {
                BranchClicked?.Invoke(this, (item as DataDomainViewModel).Domain);
            }
        }

        // Attaches and detaches from the domain root points collection changed event
        // when items in the point tree item selection changes.
        private void WatchTreeItem(object item, bool release = false)
        {
            // Only domain items are watched; point items need no subscription here.
            var domainViewModel = item as DataDomainViewModel;

            if (domainViewModel != null)
            {
                if(release)
                    domainViewModel.BindableRootPoints.CollectionChanged -= DomainRootPoints_CollectionChanged;
                else
                    domainViewModel.BindableRootPoints.CollectionChanged += DomainRootPoints_CollectionChanged;
            }
            
        }

        private void DomainRootPoints_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The flag is not set here, so a single collection change lets the next tick run the
            // update, roughly within one timer period.
            StartHierarchyTimer();
        }

        private void LVPointList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PointSelectionChanged?.Invoke(this, e);
        }

        // Adds the point viewmodel behind the checkbox tag (or creates a pattern point for
        // the whole domain) to the list of checked points.
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The checkbox Tag carries the view model behind the item; exactly one of these casts
            // succeeds for a given box.
            DataPointViewModel PointVM = (sender as System.Windows.Controls.CheckBox).Tag as DataPointViewModel;
            DataDomainViewModel DomainVM = (sender as System.Windows.Controls.CheckBox).Tag as DataDomainViewModel;

            if (PointVM != null && !CheckedPoints.Contains(PointVM))
            {
                CheckedPoints.Add(PointVM);

                // Adding to CheckedPointNames edits the bound list in place, so ResetCheckedStatus
                // does not run again.
                CheckedPointNames.Add(PointVM.Name);
                PointAddedToSelections?.Invoke(this, PointVM.Point);
            }
            else if (DomainVM != null)
            {
                // A checked domain becomes one pattern point matching every point in that domain;
                // the name check below keeps the same pattern from being added twice.
                var pattern = DataPointBase.MakePattern(DomainVM.Name + ":.+");
                var PointVmPattern = new DataPointViewModel(new DataPointBase(pattern), DomainVM);
                if (this.CheckedPoints.Any(x => x.Name == pattern) == false)
                {
                    this.CheckedPoints.Add(PointVmPattern);
                    CheckedPointNames.Add(PointVmPattern.Name);
                    PointAddedToSelections?.Invoke(this, PointVmPattern.Point);
                }
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            DataPointViewModel PointVM = (sender as System.Windows.Controls.CheckBox).Tag as DataPointViewModel;
            DataDomainViewModel DomainVM = (sender as System.Windows.Controls.CheckBox).Tag as DataDomainViewModel;

            // Only a view model that is actually in the list is removed, so an uncheck raised
            // while ResetCheckedStatus unchecks old entries, after they have left the list,
            // changes nothing.
            if (PointVM != null && CheckedPoints.Contains(PointVM))
            {
                CheckedPoints.Remove(PointVM);
                CheckedPointNames.Remove(PointVM.Name);
                PointRemovedFromSelections?.Invoke(this, PointVM.Point);
            }
            else if (DomainVM != null)
            {
                var pattern = DataPointBase.MakePattern(DomainVM.Name + ":.+");
                // The domain's pattern is found by name, because the view model created when it
                // was checked is not kept anywhere else.
                var PointVmPattern = CheckedPoints.FirstOrDefault(x => x.Name == pattern);
                if (PointVmPattern != null)
                {
                    CheckedPoints.Remove(PointVmPattern);
                    CheckedPointNames?.Remove(PointVmPattern.Name);
                    PointRemovedFromSelections?.Invoke(this, PointVmPattern.Point);
                }
            }
        }

        private void LVCheckedPoints_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        // Registers a domain when its tree item is expanded.
        private void PointTree_Expanded(object sender, RoutedEventArgs e)
        {
            var treeViewItem = sender as TreeViewItem;
            object item = PointTree.ItemContainerGenerator.ItemFromContainer(treeViewItem);
            // Expanding a domain registers it the same way selecting it does, so its roots load on
            // either action.
            if ((item is DataPointViewModel) == false && item is DataDomainViewModel)
            {
                RegisterDomain(item as DataDomainViewModel);
            }
        }

        private void BImport_Click(object sender, RoutedEventArgs e)
        {
            ItemImporter itemImporter = new ItemImporter();
            ObservableCollection<ImportColumnConfig> columns = new ObservableCollection<ImportColumnConfig>();
            columns.Add(new ImportColumnConfig() { ColumnName = "PointName", ColumnNumber = 0 });
            // Defaults shown in the import dialog: a header row, comma separator, point names in
            // column 0 and RetainSourceOnly; the dialog edits this same object through its
            // DataContext.
            ImportSpecification importSpec = new ImportSpecification()
            { HaveHeader = true, PointSplitChar = ".", HavePointSplitChar = true, Separator = ",", Columns = columns, ReplaceType = ImportReplaceType.RetainSourceOnly, Name = string.Empty };
            itemImporter.DataContext = importSpec;
            bool? result = itemImporter.ShowDialog();
            if (result is true)
            {
                try
                {
                    // Read and parse failures are logged rather than shown, and the checked list
                    // keeps any changes made before the failure.
                    LoadCsvFile(importSpec.Filename, importSpec);
                }
                catch (Exception ex)
                {
                    UiConfig.Current.Log.Error($"Error loading CSV file: {importSpec.Filename}: {ex.Message}");
                }
            }
        }

        private string EditPattern(string pattern)
        {
            // The stored pattern is trimmed to plain regex text for editing, and MakePattern
            // rewraps the entered text; cancelling returns null.
            pattern = DataPointBase.TrimPattern(pattern);

            TextPromptDialog textPromptDialog = new TextPromptDialog(this, "Enter Pattern", "Regex pattern",
                pattern, TextPromptOptions.None, "addPatternDialog", "Enter a pattern using .NET regex format", "");

            if (textPromptDialog.ShowDialog() is true)
                pattern = DataPointBase.MakePattern(textPromptDialog.Text);
            else
                pattern = null;

            return pattern;
        }

        private void BAddPattern_Click(object sender, RoutedEventArgs e)
        {
            // The default ".+:.+" matches any non-empty domain and point name separated by a
            // colon.
            var pattern = EditPattern(".+:.+");
            if (!string.IsNullOrEmpty(pattern))
                CreatePointFromPattern(pattern);
        }

        private void BEditPattern_Click(object sender, RoutedEventArgs e)
        {
            // create a new point from the edited pattern and replace the selected one
            ExListView listView = this.FindName("LVCheckedPoints") as ExListView;
            if (listView != null)
            {
                // Check if a pattern point is selected - if so, fill out a dialog based on the pattern to edit it...
                List<DataPointViewModel> patterns = new List<DataPointViewModel>(listView.SelectedItems.Cast<DataPointViewModel>());
                // Editing needs exactly one selected item whose name is a pattern; anything else
                // does nothing.
                if (patterns.Count == 1 && DataPointBase.NameIsPattern(patterns[0].Point.Name))
                {
                    var index = CheckedPoints.Select(x => x.Point).ToList().IndexOf(patterns[0].Point);
                    var pattern = EditPattern(patterns[0].Point.Name);
                    if (!string.IsNullOrEmpty(pattern))
                    {
                        // The old entry is removed only after the dialog returns a pattern, and
                        // the edited one is appended at the end of the list, so its position is
                        // not kept.
                        CheckedPoints.RemoveAt(index);
                        CheckedPointNames?.Remove(patterns[0].Name);
                        CreatePointFromPattern(pattern);
                    }
                }
            }
        }

        private void CreatePointFromPattern(string pattern)
        {
            // Add a point to the checked points...
            DataPointBase point = new DataPointBase(pattern);
            // Unlike the domain-checkbox pattern, this view model is built with no domain, only
            // the point.
            DataPointViewModel PointVmPattern = new DataPointViewModel() { Point = point };

            if (this.CheckedPoints.Any(x => x.Name == pattern) == false)
            {
                this.CheckedPoints.Add(PointVmPattern);
                CheckedPointNames.Add(PointVmPattern.Name);
                PointAddedToSelections?.Invoke(this, PointVmPattern.Point);
            }
        }

        // Returns the column number configured for the named column, or -1.
        private int GetColumnIndex(ImportSpecification importSpec, string name)
        {
            // Column names match case-insensitively; a missing PointName column skips reading the
            // file entirely.
            ImportColumnConfig col = importSpec.Columns.FirstOrDefault(x => x.ColumnName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            if (col != null)
                return col.ColumnNumber.Value;
            return -1;
        }

        // key used for the checked points lookup
        private string UniqueId(string pointName)
        {
            // Every key in LoadCsvFile's lookup goes through this helper, so existing names and
            // imported names are compared on equal terms.
            return "::" + pointName;
        }

        private void LoadCsvFile(string filename, ImportSpecification importSpec)
        {
            // Fields are trimmed, blank lines skipped, and rows with bad data are passed over
            // silently instead of raising an error.
            CsvHelper.Configuration.Configuration configuration = new CsvHelper.Configuration.Configuration(System.Globalization.CultureInfo.InvariantCulture)
            {
                CultureInfo = System.Globalization.CultureInfo.InvariantCulture,
                Delimiter = importSpec.Separator,
                Encoding = Encoding.UTF8,
                DetectColumnCountChanges = false,
                HasHeaderRecord = importSpec.HaveHeader.Value,
                IgnoreBlankLines = true,
                IgnoreQuotes = false,
                LineBreakInQuotedFieldIsBadData = true,
                TrimOptions = CsvHelper.Configuration.TrimOptions.Trim,
                BadDataFound = (CsvHelper.ReadingContext c) => { return; }
            };


            var pointNameCol = GetColumnIndex(importSpec, "PointName");
            int added = 0, retained = 0, removed = 0, failed = 0;
            // Only the PointName column is read
            if (pointNameCol != -1)
            {
                using (TextReader textReader = new StreamReader(filename, Encoding.UTF8, true))
                using (var readerCsv = new CsvHelper.CsvReader(textReader, configuration))
                {
                    Dictionary<string, DataPointViewModel> checkedPointsListCopy = new Dictionary<string, DataPointViewModel>();
                    List<DataPointViewModel> checkedPointsToRemove = new List<DataPointViewModel>();
                    List<DataPointViewModel> pointsToAdd = new List<DataPointViewModel>();
                    
                    // With a header the first row is consumed as the header, so only data rows
                    // reach the loop.
                    if (importSpec.HaveHeader == true)
                    {
                        readerCsv.Read();   // read the header
                        readerCsv.ReadHeader();
                    }

                    // ReplaceAll unchecks and drops every existing entry before any rows are read,
                    // counting each as removed.
                    if (importSpec.ReplaceType == ImportReplaceType.ReplaceAll)
                    {
                        foreach (var checkedPointVm in CheckedPoints.ToList())
                        {
                            checkedPointVm.IsChecked = false;
                            CheckedPointNames?.Remove(checkedPointVm.Name);
                            ++removed;
                        }
                        this.CheckedPoints.Clear();
                    }

                    // The lookup holds the entries left after the ReplaceAll step, keyed through
                    // UniqueId.
                    foreach (var checkedPointVm in CheckedPoints)
                    {
                        checkedPointsListCopy.Add(UniqueId(checkedPointVm.Point.Name), checkedPointVm);
                    }

                    while (readerCsv.Read())
                    {
                        // Get points
                        string pointName = readerCsv.GetField<string>(pointNameCol);

                        if (!string.IsNullOrEmpty(pointName))
                        {
                            string pointNameNoStar = UniqueId(pointName);
                            
                            // Each named row is resolved through the view model; a null result
                            // counts as failed but does not stop the row from matching an existing
                            // entry below.
                            DataPointViewModel pointVm = ViewModel.AddUnattachedChild(pointName);
                            DataPointViewModel checkedPoint = checkedPointsListCopy.ContainsKey(pointNameNoStar) ? checkedPointsListCopy[pointNameNoStar] : null;

                            if (pointVm == null)
                                ++failed;

                            // With entries A and B and a file holding A and C under
                            // RetainSourceOnly, A's old entry is unchecked and queued for removal,
                            // and the row's view models for A and C are queued to add, giving
                            // removed 1, added 2, and B untouched.
                            if (checkedPoint != null)
                            {
                                if (importSpec.ReplaceType == ImportReplaceType.RetainAll)
                                {
                                    // RetainAll keeps the existing entry and drops the row, so a
                                    // name already checked, or repeated later in the same file, is
                                    // counted once as retained.
                                    pointVm = null;
                                    ++retained;
                                }
                                else if (importSpec.ReplaceType == ImportReplaceType.RetainSourceOnly)
                                {
                                    checkedPoint.IsChecked = false;
                                    checkedPointsToRemove.Add(checkedPoint);
                                    checkedPointsListCopy.Remove(pointNameNoStar);
                                    ++removed;
                                }
                            }

                            if (pointVm != null)
                            {
                                pointsToAdd.Add(pointVm);
                                pointVm.IsChecked = true;
                                // The new entry goes into the lookup so later rows with the same
                                // name find it as an existing entry.
                                if (!checkedPointsListCopy.ContainsKey(pointNameNoStar))
                                {
                                    checkedPointsListCopy.Add(pointNameNoStar, pointVm);
                                }
                                ++added;
                            }
                        }
                    }

                    // removing ranged, adding ranged...
                    this.CheckedPoints.RemoveRange(checkedPointsToRemove);
                    this.CheckedPoints.AddRange(pointsToAdd);
                    foreach (var removedVm in checkedPointsToRemove)
                        CheckedPointNames?.Remove(removedVm.Name);
                    foreach (var addedVm in pointsToAdd)
                        if (CheckedPointNames?.Contains(addedVm.Name) == false)
                            CheckedPointNames.Add(addedVm.Name);
                }
            }

            // The count shown covers rows the view model could not resolve; rows with empty names
            // are skipped without being counted.
            if (failed > 0)
                System.Windows.MessageBox.Show($"{failed} points failed to import.  Point names must be fully qualified like domain:point.name", "Import Points", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

            UiConfig.Current.Log.Info($"Import completed: {removed} removed, {added} added, {retained} retained, {failed} failed");
        }

        private void BRemove_Click(object sender, RoutedEventArgs e)
        {
            ExListView listView = this.FindName("LVCheckedPoints") as ExListView;
            if (listView != null)
            {
                List<DataPointViewModel> items = new List<DataPointViewModel>(listView.SelectedItems.Cast<DataPointViewModel>());
                // The old index is kept so that a selection stays at the same position after
                // removal, clamped to the last item: with five items and the last one selected,
                // removing it selects index 3.
                var nextSelected = listView.SelectedIndex;
                // removing ranged...
                this.CheckedPoints.RemoveRange(items);
                foreach (var pointVm in items)
                {
                    pointVm.IsChecked = false;
                    this.CheckedPointNames.Remove(pointVm.Name);       // remove from checked point names
                    PointRemovedFromSelections?.Invoke(this, pointVm.Point);
                }
                
                // update selection of items
                if (listView.Items.Count > 0)
                {
                    if (nextSelected >= listView.Items.Count)
                        nextSelected = listView.Items.Count - 1;
                    listView.SelectedIndex = nextSelected;
                }
            }
        }

        private void CBIsRegex_Checked(object sender, RoutedEventArgs e)
        {
            // Switching between regex and substring mode changes View_Filter's test, so the point
            // list's default view is refreshed to apply it again.
            CollectionViewSource.GetDefaultView(this.LVPointList.ItemsSource).Refresh();
        }

        /// <summary>
        /// Handlers fill AlternateNames on the shared event args; the result is null when no points
        /// are given, the sequence is empty, or no handler sets names.
        /// </summary>
        public IEnumerable<string> FireNameMappingRequired(IEnumerable<DataPointBase> points)
        {
            IEnumerable<string> names = null;

            if (points != null && points.Count() > 0)
            {
                NameMappingEventArgs e = new NameMappingEventArgs(points);
                NameMappingRequired?.Invoke(this, e);
                names = e.AlternateNames;
            }

            return names;
        }

        /// <summary>
        /// Requests names for the points shown in the point list.
        /// </summary>
        public IEnumerable<string> FireNameMappingRequired()
        {
            return FireNameMappingRequired(this.SelectedDataPoints);
        }

        public IEnumerable<string> FireNameMappingRequired(DataPointBase point)
        {
            return FireNameMappingRequired(new List<DataPointBase>() { point });
        }

        public IEnumerable<string> FireNameMappingRequired(DataPointViewModel point)
        {
            return FireNameMappingRequired(new List<DataPointBase>() { point.Point });
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// One entry per level on the path to the point given to SelectPoint; AlreadyExpanded turns
        /// true once its tree container has loaded and been expanded.
        /// </summary>
        private class PointItem
        {
            public DataPointViewModel Point;
            public bool AlreadyExpanded;
        }
    }
}
