/*
 * Shows data domains and their points in a tree and keeps an editable list of chosen points, regex
 * patterns and whole-domain patterns. SetOwnerThread must run first: it stores the owner, model
 * and domains, copies the starting selections, ticks the matching boxes, and sets a view model
 * that shares the same Selections collection as the DataContext. Tree checkboxes, domain
 * checkboxes and the add, edit and remove buttons all change that one collection. Picking entries
 * in the list, or calling SelectPoint, expands the tree from the domain down to a point by finding
 * or forcing the generated TreeViewItems level by level. The file also holds the name-mapping
 * event args, the view model, the selector node models, a template selector and a column-width
 * converter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup.Localizer;
using System.Windows.Media;
using Microsoft.Win32;

namespace Valrotia
{
    /// <summary>
    /// Interaction logic for DataPointSelector.xaml
    /// </summary>
    public partial class DataPointSelector : UserControl
    {
        /// <summary>
        /// One step of the SelectPoint path: the point, plus its TreeViewItem once one has been
        /// found or loaded.
        /// </summary>
        private class PointItem
        {
            /// <summary>
            /// The data point for this step of the path.
            /// </summary>
            public DataPoint Point;
            /// <summary>
            /// Stays null until GetTreeItem or TreeViewItem_Loaded finds the generated container
            /// for Point.
            /// </summary>
            public TreeViewItem Item;
        }

        #region Dependency properties
        /// <summary>
        /// Registered with no metadata, so it is false unless set. The template selector reads it
        /// to choose between the plain and the checkbox domain template.
        /// </summary>
        public static readonly DependencyProperty AllowDomainSelectionProperty =
            DependencyProperty.Register("AllowDomainSelection", typeof(bool), typeof(DataPointSelector));

        /// <summary>
        /// Allows the user to select entire domains
        /// </summary>
        public bool AllowDomainSelection
        {
            get {return (bool)GetValue(AllowDomainSelectionProperty);}
            set {SetValue(AllowDomainSelectionProperty, value);}
        }

        /// <summary>
        /// Registered with no metadata, so it defaults to false.
        /// </summary>
        public static readonly DependencyProperty AllowRegexProperty =
            DependencyProperty.Register("AllowRegex", typeof(bool), typeof(DataPointSelector));

        /// <summary>
        /// Allow the user to add patterns using Regex
        /// </summary>
        public bool AllowRegex
        {
            get { return (bool)GetValue(AllowRegexProperty); }
            set { SetValue(AllowRegexProperty, value); }
        }

        /// <summary>
        /// Defaults to true. While it is true, TVPoints_SelectedItemChanged never sets
        /// TreeSelection.
        /// </summary>
        public static readonly DependencyProperty MultiSelectionProperty =
            DependencyProperty.Register("MultiSelection", typeof(bool), typeof(DataPointSelector), new PropertyMetadata(true));

        /// <summary>
        /// True if the selector should allow multiple points as its value.
        /// </summary>
        public bool MultiSelection
        {
            get { return (bool)GetValue(MultiSelectionProperty); }
            set { SetValue(MultiSelectionProperty, value); }
        }

        /// <summary>
        /// Defaults to false. It only takes effect together with MultiSelection set to false.
        /// </summary>
        public static readonly DependencyProperty SingleClickSelectProperty =
            DependencyProperty.Register("SingleClickSelect", typeof(bool), typeof(DataPointSelector), new PropertyMetadata(false));

        /// <summary>
        /// True if the selector should select items with a single click. This will
        /// not have any effect if MultiSelect is true.
        /// </summary>
        public bool SingleClickSelect
        {
            get { return (bool)GetValue(SingleClickSelectProperty); }
            set { SetValue(SingleClickSelectProperty, value); }
        }

        /// <summary>
        /// BEditPattern_Click sets this to the replacement point after a pattern is edited.
        /// </summary>
        public static readonly DependencyProperty SelectedPointProperty =
            DependencyProperty.Register("SelectedPoint", typeof(DataPoint), typeof(DataPointSelector));

        /// <summary>
        /// Set and fetch from the list view.
        /// </summary>
        public DataPoint SelectedPoint
        {
            get { return (DataPoint)GetValue(SelectedPointProperty); }
            set { SetValue(SelectedPointProperty, value); }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static readonly DependencyProperty ShowSelectionsProperty =
            DependencyProperty.Register("ShowSelections", typeof(bool), typeof(DataPointSelector), new PropertyMetadata(true));

        /// <summary>
        /// Show the selections window along with the tree to add and remove
        /// patterns and selected points to a list.
        /// </summary>
        public bool ShowSelections
        {
            get { return (bool)GetValue(ShowSelectionsProperty); }
            set { SetValue(ShowSelectionsProperty, value); }
        }

        /// <summary>
        /// Fires when the TreeViewSelection is changed by the user.
        /// </summary>
        public event EventHandler<DataPoint> TreeSelectionChanged;

        /// <summary>
        /// Has a change callback, so TreeSelectionChanged is raised each time the value really
        /// changes. Setting the same point again raises nothing.
        /// </summary>
        public static readonly DependencyProperty TreeSelectionProperty =
            DependencyProperty.Register("TreeSelection", typeof(DataPoint), typeof(DataPointSelector),
                                        new PropertyMetadata(null, TreeSelectionChangedCallback));

        /// <summary>
        /// Returns the selection in the TreeView when the user clicks an item and single
        /// selction mode is used, e.g. MultiSelect is false and SingleClickSelect is true.
        /// </summary>
        public DataPoint TreeSelection
        {
            get { return (DataPoint)GetValue(TreeSelectionProperty); }
            set { SetValue(TreeSelectionProperty, value); }
        }

        /// <summary>
        /// Raises TreeSelectionChanged with the control as sender and the new value. The value is
        /// null when the selection is cleared.
        /// </summary>
        private static void TreeSelectionChangedCallback(DependencyObject sender,
                                     DependencyPropertyChangedEventArgs e)
        {
            var control = sender as DataPointSelector;
            control.TreeSelectionChanged?.Invoke(control, e.NewValue as DataPoint);
        }

        /// <summary>
        /// Defaults to true. The template selector reads it on each call to choose the checked or
        /// the plain point template.
        /// </summary>
        public static readonly DependencyProperty ShowPointCheckboxesProperty =
            DependencyProperty.Register("ShowPointCheckboxes", typeof(bool), typeof(DataPointSelector), new PropertyMetadata(true));

        /// <summary>
        /// Show the checkboxes in the tree to select a point.
        /// </summary>
        public bool ShowPointCheckboxes
        {
            get { return (bool)GetValue(ShowPointCheckboxesProperty); }
            set { SetValue(ShowPointCheckboxesProperty, value); }
        }
        
        /// <summary>
        /// Defaults to false. The registered change callback has no body, so a change has no side
        /// effect here.
        /// </summary>
        public static readonly DependencyProperty ShowMappingColumnProperty =
            DependencyProperty.Register("ShowMappingColumn", typeof(bool), typeof(DataPointSelector), new PropertyMetadata((bool)false, ShowMappingColumnChanged));

        public bool ShowMappingColumn
        {
            get { return (bool)GetValue(ShowMappingColumnProperty); }
            set { SetValue(ShowMappingColumnProperty, value); }
        }
        
        /// <summary>
        /// Called by WPF when ShowMappingColumn changes. It does nothing.
        /// </summary>
        private static void ShowMappingColumnChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Registered with no default, so it is null until set.
        /// </summary>
        public static readonly DependencyProperty MappingDataTemplateProperty =
            DependencyProperty.Register("MappingDataTemplate", typeof(DataTemplate), typeof(DataPointSelector));

        /// <summary>
        /// Data Template to use for the mapping column. You need to handle NameMappingRequired and fill in the
        /// AlternateNames collection with the strings to show for the specificed points.
        /// </summary>
        public DataTemplate MappingDataTemplate
        {
            get { return (DataTemplate)GetValue(MappingDataTemplateProperty); }
            set { SetValue(MappingDataTemplateProperty, value); }
        }

        /// <summary>
        /// Raised by FireNameMappingRequired. Handlers are expected to fill AlternateNames on the
        /// args they receive.
        /// </summary>
        public event EventHandler<NameMappingEventArgs> NameMappingRequired;
        #endregion Dependency properties

        /// <summary>
        /// Only hooks Loaded here. Domains, model and selections come later from SetOwnerThread.
        /// </summary>
        public DataPointSelector()
        {
            this.InitializeComponent();
            Loaded += DataPointSelector_Loaded;
        }

        /// <summary>
        /// Runs when the control is loaded. If SetOwnerThread has not run yet, OwnerThread is null
        /// and the call is skipped.
        /// </summary>
        private void DataPointSelector_Loaded(object sender, RoutedEventArgs e)
        {
            OwnerThread?.TranslateXamlText(this);
        }

        /// <summary>
        /// Returns null without raising the event when points is null or empty. Otherwise it raises
        /// NameMappingRequired and returns whatever AlternateNames the handlers left, which is null
        /// if no handler set it.
        /// </summary>
        public IEnumerable<string> FireNameMappingRequired(IEnumerable<DataPoint> points)
        {
            var args = new NameMappingEventArgs(points);
            // Count() walks the whole sequence, so a lazy query passed in is enumerated here and
            // again by any handler.
            if (points != null && points.Count() > 0)
            {
                NameMappingRequired?.Invoke(this, args);
                return args.AlternateNames;
            }
            return null;
        }

        /// <summary>
        /// Maps the current selection list. Before SetOwnerThread it passes null and so returns
        /// null.
        /// </summary>
        public IEnumerable<string> FireNameMappingRequired()
        {
            return FireNameMappingRequired(Selections);
        }

        /// <summary>
        /// Wraps the single point in a one-item list. A null point still counts as one item, so the
        /// event is raised.
        /// </summary>
        public IEnumerable<string> FireNameMappingRequired(DataPoint point)
        {
            return FireNameMappingRequired((new List<DataPoint>() { point }));
        }

        /// <summary>
        /// Gets the points selected by the user.
        /// </summary>
        /// <returns></returns>
        public IList<DataPoint> GetSelectedPoints()
        {
            return Selections;
        }

        /// <summary>
        /// Call before the control is used. Every handler below reads OwnerThread, Model, Domains
        /// or Selections, and the DataContext is only built at the end of this method.
        /// </summary>
        public void SetOwnerThread(ThreadClass owner, IEnumerable<DataPoint> selections, DataModel<DataPoint> model)
        {
            OwnerThread = owner;
            Model = model;
            if (model != null)
            {
                // Takes the model's bindable domain collection as it is, so the tree shows later
                // changes made to it.
                Domains = Model.BindableDomains;
            }
            else
            {
                Domains = null;
            }
            if (selections != null)
            {
                // Copies the incoming selections into a new collection, so adding or removing
                // entries later leaves the caller's sequence alone.
                Selections = new ObservableCollection<DataPoint>(selections);
                foreach (var sel in selections)
                {
                    // Pattern entries are not tree nodes. The only pattern handled here is a
                    // domain pattern, which ticks that domain's checkbox. Plain points get their
                    // own IsChecked set.
                    if (DataPoint.NameIsPattern(sel.FullName))
                    {
                        string domainName;
                        if (DataPoint.NameIsDomainPattern(sel.FullName, out domainName))
                        {
                            // Domains is null when model was null, so a domain pattern here needs
                            // a model to be passed in.
                            var startDomain = Domains.FirstOrDefault(x => x.Name == domainName);
                            if (startDomain != null)
                            {
                                startDomain.IsChecked = true;
                            }
                        }
                    }
                    else
                    {
                        sel.IsChecked = true;
                    }
                }
            }
            else
            {
                Selections = new ObservableCollection<DataPoint>();
            }
            // Bindings in the XAML resolve against this view model, which holds the same Domains
            // and Selections instances as the fields.
            this.DataContext = new DataPointSelectorViewModel(Domains, Selections);
        }

        /// <summary>
        /// The checkbox Tag carries its DataPoint. The Contains test keeps a point from being
        /// listed twice when a box is ticked again or was ticked at start.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var point = (sender as CheckBox).Tag as DataPoint;
            if (point != null && !Selections.Contains(point))
            {
                Selections.Add(point);
            }
        }

        /// <summary>
        /// Remove does nothing if the point is not listed, so unticking something never added is
        /// harmless.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            var point = (sender as CheckBox).Tag as DataPoint;
            if (point != null)
            {
                Selections.Remove(point);
            }
        }

        /// <summary>
        /// Resets the path state, then looks up the point and walks its Parent chain up to the
        /// root. The list is reversed so PointsToExpand runs root first and leaf last. A null or
        /// empty name only clears the state. Model must already be set.
        /// </summary>
        public void SelectPoint(String pointName)
        {
            // Replaced on every call, so a Loaded event that fires late for an earlier selection
            // can no longer match an old path.
            PointsToExpand = new List<PointItem>();
            PointItems = new Dictionary<DataPoint, PointItem>();
            if (!String.IsNullOrEmpty(pointName))
            {
                var point = Model.LookupPoint(pointName);
                while (point != null)
                {
                    // Example: for a point C with parent B and top-level point A, the list is
                    // built as C, B, A and then reversed to A, B, C.
                    var item = new PointItem() { Point = point };
                    PointsToExpand.Add(item);
                    PointItems[point] = item;
                    point = point.Parent as DataPoint;
                }
                PointsToExpand.Reverse();
                // Select points from root to leaf
                ExpandToNextPointItem();
            }
        }

        /// <summary>
        /// Gets the tree view item representing a data point by telling its parent
        /// tree view to expand. If the parent tree item isn't there yet, recursively
        /// call GetTreeItem.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private TreeViewItem GetTreeItem(DataPoint point)
        {
            // Returns null when the point is not on the current path or its parent's container is
            // not there yet. Expanding the parent still asks WPF to create the children, whose
            // Loaded events are handled by TreeViewItem_Loaded.
            TreeViewItem item = null;
            TreeViewItem parentItem = null;
            PointItem pointItem = null;
            if (PointItems.TryGetValue(point, out pointItem))
            {
                // A top-level point hangs under its domain, whose container is created directly by
                // TVPoints.
                if (point.Parent == null)
                {
                    parentItem = TVPoints.ItemContainerGenerator.ContainerFromItem(point.Domain) as TreeViewItem;
                }
                else
                {
                    // A nested point can only be reached through the container already recorded
                    // for its parent in PointItems.
                    PointItem parentPointItem = null;
                    if (PointItems.TryGetValue(point.Parent as DataPoint, out parentPointItem))
                    {
                        parentItem = parentPointItem.Item;
                    }
                }
                // ContainerFromItem gives null while the parent is collapsed or its children have
                // not been generated yet.
                item = parentItem?.ItemContainerGenerator.ContainerFromItem(point) as TreeViewItem;
                pointItem.Item = item;
                if (parentItem != null)
                {
                    parentItem.IsExpanded = true;
                }
            }
            return item;
        }

        /// <summary>
        /// Gets a TreeViewItem expanded from the root down to the next point item stored
        /// in PointsToExpand
        /// </summary>
        /// <returns></returns>
        public TreeViewItem ExpandToNextPointItem()
        {
            // Walks the path from root to leaf, filling in missing containers, and stops at the
            // first level whose container cannot be reached yet. TreeViewItem_Loaded continues the
            // walk once the missing items load. The local item is never assigned, so the method
            // returns null.
            TreeViewItem item = null;
            if (PointsToExpand.Count > 0)
            {
                TreeViewItem parentItem = null;
                for (int i = 0; i < PointsToExpand.Count; i++)
                {
                    parentItem = PointsToExpand[i].Item;
                    // Levels that already have a container are reused without another lookup.
                    if (parentItem == null)
                    {
                        parentItem = GetTreeItem(PointsToExpand[i].Point);
                    }
                    if (parentItem == null)
                    {
                        break;
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Path lookup from each point to its PointItem. It is null until SelectPoint runs, and
        /// TreeViewItem_Loaded checks for that.
        /// </summary>
        private Dictionary<DataPoint, PointItem> PointItems;
        /// <summary>
        /// The SelectPoint path in order from root to leaf.
        /// </summary>
        private List<PointItem> PointsToExpand;
        /// <summary>
        /// The user's current choices. The same instance is shared with the view model and returned
        /// by GetSelectedPoints.
        /// </summary>
        private ObservableCollection<DataPoint> Selections;
        /// <summary>
        /// Either the model's BindableDomains or null. Used to tick and untick domain checkboxes.
        /// </summary>
        private ObservableCollection<DataDomain> Domains;
        /// <summary>
        /// Set by SetOwnerThread. The Loaded handler and EditPattern call into it.
        /// </summary>
        private ThreadClass OwnerThread;
        /// <summary>
        /// Used by SelectPoint to find a point by its name.
        /// </summary>
        private DataModel<DataPoint> Model;

        /// <summary>
        /// Handles Loaded for every tree item. Only items whose DataPoint is on the current
        /// SelectPoint path are acted on: their container is recorded, they are expanded if they
        /// have children so the next level loads, and they are scrolled into view.
        /// </summary>
        private void TreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            var item = sender as TreeViewItem;
            // The Header holds the bound item. Domain items are not DataPoints and fail this cast,
            // so they are skipped.
            var point = item.Header as DataPoint;
            PointItem pointItem;
            if (point != null && PointItems != null && PointItems.TryGetValue(point, out pointItem))
            {
                pointItem.Item = item;     // load item.

                if (point.Children != null && point.Children.Count > 0)
                {
                    item.IsExpanded = true;
                }

                item.BringIntoView();
            }
        }

        /// <summary>
        /// Example: a domain named Plant gives whatever MakePattern returns for "Plant:.+", meaning
        /// every point in that domain. The checked and unchecked handlers and the remove button all
        /// rely on building the same string.
        /// </summary>
        private string DomainPattern(string domain)
        {
            return DataPoint.MakePattern(domain + ":.+");
        }

        /// <summary>
        /// Adds the domain's pattern entry unless one with the same Name is already listed, so
        /// ticking twice or ticking at start does not make a duplicate.
        /// </summary>
        private void Domain_Checked(object sender, RoutedEventArgs e)
        {
            var domain = (sender as CheckBox).Tag as DataDomain;
            if (domain != null)
            {
                string pattern = DomainPattern(domain.Name);
                if (!Selections.Any(x => x.Name == pattern))
                {
                    var point = new DataPoint(pattern);
                    Selections.Add(point);
                }
            }
        }

        /// <summary>
        /// Removes only the first entry whose Name matches the domain pattern.
        /// </summary>
        private void Domain_Unchecked(object sender, RoutedEventArgs e)
        {
            var domain = (sender as CheckBox).Tag as DataDomain;
            if (domain != null)
            {
                string pattern = DomainPattern(domain.Name);
                var point = Selections.FirstOrDefault(x => x.Name == pattern);
                if (point != null)
                {
                    Selections.Remove(point);
                }
            }
        }

        /// <summary>
        /// Expands the tree to every point that is selected in the list, not only the ones just
        /// added. Pattern entries are DataPoints too and are passed on as well.
        /// </summary>
        private void LVSelections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var view = sender as ListView;
            foreach (DataPoint point in view.SelectedItems)
            {
                ExpandTreeToPoint(point);
            }
        }

        /// <summary>
        /// One step of a tree expansion. CurrentPoint is the point to expand, or null for the
        /// domain level, and TargetPoint is the point being revealed.
        /// </summary>
        private class DelayedExpansion
        {
            public TreeViewItem Item;
            public DataPoint TargetPoint;
            public DataPoint CurrentPoint;

            public DelayedExpansion(TreeViewItem item, DataPoint target, DataPoint current)
            {
                Item = item;
                TargetPoint = target;
                CurrentPoint = current;
            }
        }

        /// <summary>
        /// Work queue shared by ExpandTreeRecursive, which fills it, and ExpandTreeToPoint, which
        /// drains it. It is emptied at the end of every expansion.
        /// </summary>
        private List<DelayedExpansion> DelayedExpansionList = new List<DelayedExpansion>();

        /// <summary>
        /// Traverses all the way down to "point", returning the last expanded TreeViewItem. It may return null
        /// if ancestor points haven't been constructed by the TreeView because they are hidden
        /// in a collapsed TreeViewItem. In that case, this function adds the items to a list to be expanded 
        /// by ExpandDelayedExpansion which handles the TreeViewItem.Loaded event.
        /// </summary>
        /// <param name="point"></param>
        private TreeViewItem ExpandTreeRecursive(DataPoint point, DataPoint target)
        {
            // The recursion reaches the null parent above the top-level point first, so entries
            // are queued from the top down: the domain step, then each ancestor, then the point
            // itself. The returned item is never assigned, so the result is always null.
            TreeViewItem item = null;
            if (point != null)
            {
                ExpandTreeRecursive(point.Parent as DataPoint, target);
                DelayedExpansionList.Add(new DelayedExpansion(null, target, point));
            }
            else
            {
                DelayedExpansionList.Add(new DelayedExpansion(null, target, null));
            }
            return item;
        }

        /// <summary>
        /// Attempts to expand a point, and the parent point to construct the tree items,
        /// required to get to the point. This function won't work if point itself can't
        /// be constructed, because the parent tree view item has been collapsed.
        /// </summary>
        /// <param name="point"></param>
        private bool ExpandDelayedExpansion(DelayedExpansion expansion)
        {
            // Finds the container for this step. At the domain level it asks TVPoints for the
            // target's domain, and below that it asks the container stored by the step before.
            // Returns true only when it had to expand a collapsed item.
            TreeViewItem item = null;
            bool result = false;
            if (expansion.CurrentPoint == null)
            {
                item = TVPoints.ItemContainerGenerator.ContainerFromItem(expansion.TargetPoint.Domain) as TreeViewItem;
            }
            else if (expansion.CurrentPoint.ParentTreeViewItem != null)
            {
                item = expansion.CurrentPoint.ParentTreeViewItem.ItemContainerGenerator.ContainerFromItem(expansion.CurrentPoint) as TreeViewItem;
            }
            if (item != null)
            {
                if (DelayedExpansionList.Count > 0)
                {
                    // The current step has already been taken off the queue, so index 0 is the
                    // next, deeper step. Handing it this container lets it find its own item. That
                    // next step always holds a point, because only the first queued step has none.
                    DelayedExpansionList[0].CurrentPoint.ParentTreeViewItem = item;
                }
                item.BringIntoView();
                if (!item.IsExpanded)
                {
                    item.IsExpanded = true;
                    // UpdateLayout makes the newly expanded item create its child containers now,
                    // so the next step's ContainerFromItem can find them within the same loop.
                    item.UpdateLayout();
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Expands the treeview at the specified point. Adds points to a list to expand 
        /// in Tree_Loaded event handler.
        /// </summary>
        /// <param name="point"></param>
        private void ExpandTreeToPoint(DataPoint point)
        {
            // Recursively expand tree
            ExpandTreeRecursive(point, point);
            // ToArray takes a snapshot, so removing from the live list while looping does not
            // disturb the loop.
            foreach (DelayedExpansion expansion in DelayedExpansionList.ToArray())
            {
                DelayedExpansionList.RemoveAt(0);
                ExpandDelayedExpansion(expansion);
            }
            DelayedExpansionList.Clear();
        }

        /// <summary>
        /// Removes every selected list entry, unticks it and, for a domain pattern, its domain
        /// checkbox, then selects the entry now at the lowest index removed so the user keeps a
        /// nearby selection.
        /// </summary>
        private void BRemovePoint_Click(object sender, RoutedEventArgs e)
        {
            var selectedItems = new List<DataPoint>(LVSelections.SelectedItems.Cast<DataPoint>());
            if (selectedItems.Count > 0)
            {
                // Starts past the end so any index found is lower. Example: with A, B, C, D and B
                // and D selected, B is at 1, then D is at 2 after B is gone. firstIndex stays 1,
                // and C is selected from A, C.
                int firstIndex = Selections.Count;
                foreach (var item in selectedItems)
                {
                    int index = Selections.IndexOf(item);
                    if (index < firstIndex)
                    {
                        firstIndex = index;
                    }
                    item.IsChecked = false;
                    // Uncheck box if we are removing a domain
                    string domainName;
                    if (DataPoint.NameIsDomainPattern(item.FullName, out domainName))
                    {
                        var startDomain = Domains.FirstOrDefault(x => x.Name == domainName);
                        if (startDomain != null)
                        {
                            startDomain.IsChecked = false;
                        }
                    }
                    Selections.Remove(item);
                }

                if (Selections.Count > 0)
                {
                    // When the removed entries were at the end, the index is moved back to the new
                    // last entry. Example: removing C from A, B, C gives index 2, which becomes 1,
                    // so B is selected.
                    if (firstIndex >= Selections.Count)
                    {
                        firstIndex = Selections.Count - 1;
                    }
                    LVSelections.SelectedItem = Selections[firstIndex];
                }
            }
        }

        /// <summary>
        /// Edits a regex pattern
        /// </summary>
        /// <returns></returns>
        private string EditPattern(string pattern)
        {
            // Opens the stored text without its pattern markers and puts them back with
            // MakePattern after editing. Returns null if the dialog is cancelled, which callers
            // treat as no change.
            pattern = DataPoint.TrimPattern(pattern);
            var dialog = new Valrotia.Wpf.TextPromptDialog(this, OwnerThread._("Enter Pattern"), OwnerThread._("Regex pattern"), pattern, "addPatternDialog",
                                                         OwnerThread._("Enter a pattern using .NET regex format"), "");
            if (dialog.ShowDialog() == true)
            {
                var newPattern = dialog.Text;
                pattern = DataPoint.MakePattern(newPattern);
            }
            else
            {
                pattern = null;
            }
            return pattern;
        }

        private void BAddPattern_Click(object sender, RoutedEventArgs e)
        {
            // Offers a pattern that matches any name in any domain as the starting text.
            string pattern = EditPattern(@".+:.+");
            if (!String.IsNullOrEmpty(pattern))
            {
                // Patterns are added as new DataPoint entries built from the pattern string, the
                // same way domain patterns are.
                Selections.Add(new DataPoint(pattern));
            }
        }

        private void BEditPattern_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when exactly one pattern entry is selected. Plain points cannot be edited
            // here.
            var selectedItems = new List<DataPoint>(LVSelections.SelectedItems.Cast<DataPoint>());
            if (selectedItems.Count == 1)
            {
                if (DataPoint.NameIsPattern(selectedItems[0].Name))
                {
                    int index = Selections.IndexOf(selectedItems[0]);
                    string pattern = EditPattern(selectedItems[0].Name);
                    if (!String.IsNullOrEmpty(pattern))
                    {
                        // Replaces the entry at the same index, so the edited pattern stays where
                        // it was in the list.
                        Selections.RemoveAt(index);
                        var point = new DataPoint(pattern);
                        Selections.Insert(index, point);
                        SelectedPoint = point;
                    }
                }
            }
        }

        /// <summary>
        /// Reports tree clicks through TreeSelection only when SingleClickSelect is on and
        /// MultiSelection is off. Selecting a domain is not a DataPoint and is ignored.
        /// </summary>
        private void TVPoints_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var point = e.NewValue as DataPoint;
            if (SingleClickSelect && !MultiSelection && point != null)
            {
                TreeSelection = point;
            }
        }
    }

    /// <summary>
    /// Carries the points to map to handlers. Handlers answer by setting AlternateNames, which
    /// FireNameMappingRequired returns.
    /// </summary>
    public class NameMappingEventArgs
    {
        public IEnumerable<DataPoint> Points;
        public IEnumerable<string> AlternateNames;

        public NameMappingEventArgs(IEnumerable<DataPoint> points)
        {
            Points = points;
        }
    }

    /// <summary>
    /// DataContext for the selector's XAML. It holds the selector's own Domains and Selections
    /// collections, not copies, so changes made in code show up in the bound views.
    /// </summary>
    public class DataPointSelectorViewModel : DependencyObject
    {
        public static readonly DependencyProperty DomainsProperty =
            DependencyProperty.Register("Domains", typeof(ObservableCollection<DataDomain>), typeof(DataPointSelectorViewModel));

        public ObservableCollection<DataDomain> Domains
        {
            get { return (ObservableCollection<DataDomain>)GetValue(DomainsProperty); }
            set { SetValue(DomainsProperty, value); }
        }

        public static readonly DependencyProperty SelectionsProperty =
            DependencyProperty.Register("Selections", typeof(ObservableCollection<DataPoint>), typeof(DataPointSelectorViewModel));

        public ObservableCollection<DataPoint> Selections
        {
            get { return (ObservableCollection<DataPoint>)GetValue(SelectionsProperty); }
            set { SetValue(SelectionsProperty, value); }
        }

        public DataPointSelectorViewModel(ObservableCollection<DataDomain> domains, ObservableCollection<DataPoint> selections)
        {
            Domains = domains;
            Selections = selections;
        }
    }

    /// <summary>
    /// Tree node with bindable name, short name, children and check state, plus plain references to
    /// its parent point, parent domain and parent tree item.
    /// </summary>
    public class SelectorPointModel : DependencyObject
    {
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(String), typeof(SelectorPointModel));

        public String Name
        {
            get { return (String)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public static readonly DependencyProperty ChildrenProperty =
            DependencyProperty.Register("Children", typeof(ObservableCollection<SelectorPointModel>), typeof(SelectorPointModel));

        public ObservableCollection<SelectorPointModel> Children
        {
            get { return (ObservableCollection<SelectorPointModel>)GetValue(ChildrenProperty); }
            set { SetValue(ChildrenProperty, value); }
        }

        public static readonly DependencyProperty ShortNameProperty =
            DependencyProperty.Register("ShortName", typeof(String), typeof(SelectorPointModel));

        public String ShortName
        {
            get { return (String)GetValue(ShortNameProperty); }
            set { SetValue(ShortNameProperty, value); }
        }

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(SelectorPointModel));

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public SelectorPointModel ParentPoint;
        public SelectorDomainModel ParentDomain;
        public TreeViewItem ParentTreeViewItem;

        /// <summary>
        /// Children starts empty so SelectorDomainModel.AddChild can add to it without a null
        /// check.
        /// </summary>
        public SelectorPointModel()
        {
            Children = new ObservableCollection<SelectorPointModel>();
        }
    }

    /// <summary>
    /// Domain root that keeps the visible child tree in Children and a flat lookup of every point
    /// added under it, by Name, in AllChildren.
    /// </summary>
    public class SelectorDomainModel : DependencyObject
    {
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(String), typeof(DataDomain));

        public String Name
        {
            get { return (String)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public static readonly DependencyProperty ChildrenProperty =
            DependencyProperty.Register("Children", typeof(ObservableCollection<SelectorPointModel>), typeof(SelectorDomainModel));

        public ObservableCollection<SelectorPointModel> Children
        {
            get { return (ObservableCollection<SelectorPointModel>)GetValue(ChildrenProperty); }
            set { SetValue(ChildrenProperty, value); }
        }
        
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(SelectorDomainModel));

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Collection of all children for searching, so we don't have to keep references
        /// to FullName. That would chew up a lot of memory. The children
        /// collection is used for UI purposes only.
        /// </summary>
        private Dictionary<String, SelectorPointModel> AllChildren;

        public SelectorDomainModel()
        {
            Children = new ObservableCollection<SelectorPointModel>();
            AllChildren = new Dictionary<String, SelectorPointModel>();
        }

        /// <summary>
        /// Links the child to its parent and this domain. It goes in Children when parentPoint is
        /// null, otherwise under the parent point. Names must be unique within the domain, because
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        public void AddChild(SelectorPointModel parentPoint, SelectorPointModel child)
        {
            child.ParentPoint = parentPoint;
            child.ParentDomain = this;
            if (parentPoint == null)
            {
                Children.Add(child);
            }
            else
            {
                parentPoint.Children.Add(child);
            }
            AllChildren.Add(child.Name, child);
        }

        /// <summary>
        /// Looks a point up by its Name anywhere in this domain's tree. Returns null when the name
        /// was never added.
        /// </summary>
        public SelectorPointModel FindPoint(String name)
        {
            if (AllChildren.ContainsKey(name))
            {
                return AllChildren[name];
            }
            return null;
        }
    }

    /// <summary>
    /// Chooses between checkbox and plain templates for tree items. Each call finds the hosting
    /// DataPointSelector in the visual tree and reads its current settings.
    /// </summary>
    public class TreeViewItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DomainTemplate { get; set; }
        public DataTemplate CheckedDomainTemplate { get; set; }
        public DataTemplate PointTemplate { get; set; }
        public DataTemplate CheckedPointTemplate { get; set; }
        public bool UsePointCheckboxes { get; set; } = true;
        public bool UseDomainCheckboxes { get; set; }
        public DataPointSelector Parent { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var point = item as DataPoint;
            DependencyObject parent = container;
            bool allowDomainSelection = false;
            // Climbs visual parents until a DataPointSelector is found. If there is none, parent
            // ends up null and the defaults below are used.
            while (parent != null && !(parent is DataPointSelector))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            if (parent != null)
            {
                Parent = parent as DataPointSelector;
                allowDomainSelection = Parent.AllowDomainSelection;
                // Copied into the property on each call, so the last selector found decides the
                // value for later calls that find no selector.
                UsePointCheckboxes = Parent.ShowPointCheckboxes;
            }
            // Any item that is not a DataPoint is treated as a domain.
            if (point != null)
            {
                return UsePointCheckboxes ? CheckedPointTemplate :  PointTemplate;
            }
            else
            {
                return allowDomainSelection ? CheckedDomainTemplate : DomainTemplate;
            }
        }
    }
            
    /// <summary>
    /// Provides a converter for GridColumn width, that returns either 0(proper range minium) or a defined width
    /// </summary>
    public class ColumnWidthToZeroConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Turns a bool into a column width: false gives 0.0 and true gives the converter parameter
        /// as a double. Example: with parameter "120", true gives 120.0. The value must be a bool
        /// or the cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool show = (bool)value;
            if(show)
                return System.Convert.ToDouble(parameter);
            return 0.0;
        }

        /// <summary>
        /// One-way only. Binding back from the target throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
