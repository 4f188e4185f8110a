using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using Valrotia.DataHubWebView.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Input;

namespace Valrotia.DataHubWebView
{
    // Inside the namespace, so DataHubAPI is the WebView API and not the namespace Valrotia.DataHubAPI.
    using Valrotia.DHSilverlightAPI;

    /// <summary>
    /// A point selector property editor, This property editor is used by 
    /// point selector control.
    /// </summary>
    /// <remarks>
    /// Note: This is a core part of the DataHubWebView and should NOT be modified in any way. This would surely break the framework.
    /// To extend, simply copy this code to a new folder and namespace.
    /// </remarks>
    [PropertyEditorType("pointselector")]
    public class PointSelectorPropertyEditor : ExpandedPropertyEditor, IPropertyEditorParameterAwareness
    {
        /// <summary>
        /// Template parts are found by name in OnApplyTemplate; every handler below assumes they
        /// are set, so none of them may run before the template is applied.
        /// </summary>
        CheckBox UsePachubeDataCheckBox;
        AutoCompleteBox NameLookupAutoCompleteBox;
        DataGrid SelectedPointsDataGrid;
        DataGridColumn IsActiveDataGridColumn;
        DataGridColumn IdDataGridColumn;
        DataGridColumn ValueDataGridColumn;
        DataGridColumn MinimumDataGridColumn;
        DataGridColumn MaximumDataGridColumn;
        DataGridColumn LatitudeDataGridColumn;
        DataGridColumn LongitudeDataGridColumn;
        DataGridColumn LabelDataGridColumn;
        DataGridColumn ColorDataGridColumn;
        /// <summary>
        /// Holds the committed points taken from the parameter value; the grid never edits this
        /// collection directly, only clones of its items.
        /// </summary>
        ObservableCollection<IChartablePoint> SelectedPoints;
        /// <summary>
        /// Working copies shown in the grid; edits here reach SelectedPoints and the parameter only
        /// through OK or Apply, so Cancel simply drops them.
        /// </summary>
        ObservableCollection<IChartablePoint> SelectedPointsInDataGrid;
        Button AddButton;
        Button RemoveButton;
        Button MoveUpButton;
        Button MoveDownButton;
        bool m_IsReadOnly;
        Parameter m_Parameter;
        /// <summary>
        /// Stays at the all-zero Color unless a DefaultColor parameter is found on the host
        /// control.
        /// </summary>
        Color m_DefaultColor;

        /// <summary>
        /// OnApplyTemplate.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base template must be applied first so the named parts below can be looked up; a
            // renamed part in the template makes its field null and the next line throws.
            base.OnApplyTemplate();

            UsePachubeDataCheckBox = GetTemplateChild("UsePachubeDataCheckBox") as CheckBox;
            UsePachubeDataCheckBox.Checked += UsePachubeDataCheckBox_CheckedOrUnchecked;
            UsePachubeDataCheckBox.Unchecked += UsePachubeDataCheckBox_CheckedOrUnchecked;

            NameLookupAutoCompleteBox = GetTemplateChild("NameLookupAutoCompleteBox") as AutoCompleteBox;
            NameLookupAutoCompleteBox.Populating += NameLookupAutoCompleteBox_Populating;
            // Uses the read-only flag as it was when the template was applied; IsReadOnly itself
            // does not touch the lookup box later.
            NameLookupAutoCompleteBox.IsEnabled = !m_IsReadOnly;
            NameLookupAutoCompleteBox.GotFocus += NameLookupAutoCompleteBox_GotFocus;
            NameLookupAutoCompleteBox.LostFocus += NameLookupAutoCompleteBox_LostFocus;
            NameLookupAutoCompleteBox.KeyUp += NameLookupAutoCompleteBox_KeyUp;
            NameLookupAutoCompleteBox.DropDownClosed += NameLookupAutoCompleteBox_DropDownClosed;

            SelectedPointsDataGrid = GetTemplateChild("SelectedPointsDataGrid") as DataGrid;
            SelectedPointsDataGrid.SelectionChanged += SelectedPointsDataGrid_SelectionChanged;
            SelectedPointsDataGrid.Loaded += SelectedPointsDataGrid_Loaded;
            SelectedPointsDataGrid.LoadingRow += SelectedPointsDataGrid_LoadingRow;

            IsActiveDataGridColumn = GetTemplateChild("IsActiveDataGridColumn") as DataGridColumn;
            IdDataGridColumn = GetTemplateChild("IdDataGridColumn") as DataGridColumn;
            ValueDataGridColumn = GetTemplateChild("ValueDataGridColumn") as DataGridColumn;
            MinimumDataGridColumn = GetTemplateChild("MinimumDataGridColumn") as DataGridColumn;
            MaximumDataGridColumn = GetTemplateChild("MaximumDataGridColumn") as DataGridColumn;
            LatitudeDataGridColumn = GetTemplateChild("LatitudeDataGridColumn") as DataGridColumn;
            LongitudeDataGridColumn = GetTemplateChild("LongitudeDataGridColumn") as DataGridColumn;
            LabelDataGridColumn = GetTemplateChild("LabelDataGridColumn") as DataGridColumn;
            ColorDataGridColumn = GetTemplateChild("ColorDataGridColumn") as DataGridColumn;

            AddButton = GetTemplateChild("AddButton") as Button;
            AddButton.Click += AddButton_Click;
            // Add stays off until the lookup box holds a selected item, see
            // CheckForValidPointName.
            AddButton.IsEnabled = false;

            RemoveButton = GetTemplateChild("RemoveButton") as Button;
            RemoveButton.Click += RemoveButton_Click;
            RemoveButton.IsEnabled = false;

            MoveUpButton = GetTemplateChild("MoveUpButton") as Button;
            MoveUpButton.Click += MoveUpButton_Click;
            MoveUpButton.IsEnabled = false;

            MoveDownButton = GetTemplateChild("MoveDownButton") as Button;
            MoveDownButton.Click += MoveDownButton_Click;
            MoveDownButton.IsEnabled = false;

            // Wiring must be complete before binding is requested, because binding can raise
            // Value_Changed and run UpdateEditorControls against these parts.
            FireBindingRequested(this);
        }

        #region IPropertyEditorParameterAwareness Members

        /// <summary>
        /// IPropertyEditorParameterAwareness Parameter.
        /// </summary>
        Parameter IPropertyEditorParameterAwareness.Parameter
        {
            get { return m_Parameter; }
            set
            {
                m_Parameter = value;

                // Only an ObservableCollection of points is taken; any other value leaves
                // SelectedPoints as it was, which may be null or a collection from an earlier
                // parameter.
                if (m_Parameter != null && m_Parameter.Value is ObservableCollection<IChartablePoint>)
                    SelectedPoints = m_Parameter.Value as ObservableCollection<IChartablePoint>;

                // Runs on every parameter assignment, so a DefaultColor on the new host replaces
                // the earlier default; without one the previous colour is kept.
                InitializeDefaultColor();
            }
        }

        /// <summary>
        /// IPropertyEditorParameterAwareness BindNormally.
        /// </summary>
        bool IPropertyEditorParameterAwareness.BindNormally
        {
            get { return true; }
        }

        #endregion IPropertyEditorParameterAwareness Members

        #region PointSelectorPropertyEditor Members

        /// <summary>
        /// InitializationString.
        /// </summary>
        public override string InitializationString { get { return null; } set { ;} }

        /// <summary>
        /// IsReadOnly.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return m_IsReadOnly; }
            set
            {
                m_IsReadOnly = value;

                // The grid is used as a marker that the template is applied; before that the
                // buttons are null, and the flag is only stored for OnApplyTemplate.
                if (SelectedPointsDataGrid != null)
                {
                    AddButton.IsEnabled = !m_IsReadOnly;
                    RemoveButton.IsEnabled = !m_IsReadOnly;
                    MoveUpButton.IsEnabled = !m_IsReadOnly;
                    MoveDownButton.IsEnabled = !m_IsReadOnly;

                    // Cancel stays usable even when read-only so the editor can always be closed
                    // without saving.
                    CancelButton.IsEnabled = true;
                    ApplyButton.IsEnabled = !m_IsReadOnly;
                    OKButton.IsEnabled = !m_IsReadOnly;
                }
            }
        }

        /// <summary>
        /// Value_Changed.
        /// </summary>
        public override void Value_Changed()
        {
            UpdateEditorControls();
        }
        #endregion PointSelectorPropertyEditor Members

        #region PointSelectorPropertyEditor Common Events

        /// <summary>
        /// Populating event handler of the name lookup AutoCompleteBox.
        /// </summary>
        /// <param name="sender">The AutoCompleteBox.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>
        /// When attempting to load a lot of pachube feeds, the datahub will populate the client 
        /// with more than 23,000 values.  We want to stop that kind of overflow when the filter is still
        /// blank.
        /// </remarks>
        private void NameLookupAutoCompleteBox_Populating(object sender, PopulatingEventArgs e)
        {
            List<string> filteredNames = (sender as AutoCompleteBox).ItemsSource as List<string>;
            // Cancels the lookup when more than 500 names contain the typed text, for example when
            // the filter is still empty and every name matches. The match is case-sensitive and
            // ignores the box's own filter mode.
            if (filteredNames != null && filteredNames.Count(s=>s.Contains(e.Parameter)) > 500)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// GotFocus event handler of the name lookup AutoCompleteBox.
        /// </summary>
        /// <param name="sender">The AutoCompleteBox.</param>
        /// <param name="e">Event arguments.</param>
        private void NameLookupAutoCompleteBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// LostFocus event handler of the name lookup AutoCompleteBox.
        /// </summary>
        /// <param name="sender">The AutoCompleteBox.</param>
        /// <param name="e">Event arguments.</param>
        private void NameLookupAutoCompleteBox_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckForValidPointName();
        }

        /// <summary>
        /// KeyUp event handler of the name lookup AutoCompleteBox.
        /// </summary>
        /// <param name="sender">The AutoCompleteBox.</param>
        /// <param name="e">Event arguments.</param>
        private void NameLookupAutoCompleteBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                CheckForValidPointName();
        }

        /// <summary>
        /// DropDownClosed event handler of the name lookup AutoCompleteBox.
        /// </summary>
        /// <param name="sender">The AutoCompleteBox.</param>
        /// <param name="e">Event arguments.</param>
        private void NameLookupAutoCompleteBox_DropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // Closing the drop-down without a choice leaves Add as it is; only a real selection
            // re-checks it.
            if (NameLookupAutoCompleteBox.SelectedItem != null)
                CheckForValidPointName();
        }

        /// <summary>
        /// Checks for a valid chartable point name in the name lookup AutoCompleteBox.
        /// </summary>
        private void CheckForValidPointName()
        {
            // Add depends on SelectedItem, not on the typed text, so text typed without picking a
            // listed name cannot be added.
            AddButton.IsEnabled = NameLookupAutoCompleteBox.SelectedItem != null;
        }

        /// <summary>
        /// Checked - Unchecked event handler of the UsePachubeData CheckBox.
        /// </summary>
        /// <param name="sender">The CheckBox.</param>
        /// <param name="e">Event arguments.</param>
        private void UsePachubeDataCheckBox_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            // The name list must be rebuilt because the checkbox decides which points are listed.
            SetNameLookupItemSource(true);
        }

        /// <summary>
        /// SelectionChanged event handler of the SelectedPointsDataGrid DataGrid.
        /// </summary>
        /// <param name="sender">The DataGrid.</param>
        /// <param name="e">Event arguments.</param>
        private void SelectedPointsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RemoveButton.IsEnabled = SelectedPointsDataGrid.SelectedItem != null;
            MoveUpButton.IsEnabled = SelectedPointsDataGrid.SelectedItem != null && SelectedPointsDataGrid.SelectedIndex > 0;
            // Move down needs a row after the selected one; this compares the grid position with
            // the working collection count, which matches as long as the grid shows that
            // collection unfiltered.
            MoveDownButton.IsEnabled = SelectedPointsDataGrid.SelectedItem != null && SelectedPointsDataGrid.SelectedIndex < SelectedPointsInDataGrid.Count - 1;
        }

        /// <summary>
        /// Loaded event handler of the SelectedPointsDataGrid DataGrid.
        /// </summary>
        /// <param name="sender">The DataGrid.</param>
        /// <param name="e">Event arguments.</param>
        private void SelectedPointsDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// LoadingRow event handler of the SelectedPointsDataGrid DataGrid.
        /// </summary>
        /// <param name="sender">The DataGrid.</param>
        /// <param name="e">Event arguments.</param>
        private void SelectedPointsDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The cell content is read again after ApplyTemplate because before the row template
            // is applied it may not exist yet.
            FrameworkElement colorPropertyEditor = ColorDataGridColumn.GetCellContent(e.Row);

            e.Row.ApplyTemplate();

            // Rows are recycled, so handlers are removed before being added to avoid attaching the
            // same handler twice to one colour editor.
            colorPropertyEditor = ColorDataGridColumn.GetCellContent(e.Row);

            if (colorPropertyEditor is ColorListPropertyEditor)
            {
                (colorPropertyEditor as ColorListPropertyEditor).BindingRequested -= ColorListPropertyEditor_BindingRequested;
                (colorPropertyEditor as ColorListPropertyEditor).BindingRequested += ColorListPropertyEditor_BindingRequested;
                (colorPropertyEditor as ColorListPropertyEditor).ValueUpdated -= ColorListPropertyEditor_ValueUpdated;
                (colorPropertyEditor as ColorListPropertyEditor).ValueUpdated += ColorListPropertyEditor_ValueUpdated;
            }
        }

        /// <summary>
        /// This event handler supports the ColorListPropertyEditor color selector.
        /// </summary>
        /// <param name="sender">The ColorListPropertyEditor which is bound in a DataGrid.</param>
        /// <param name="e">Event arguments.</param>
        private void ColorListPropertyEditor_BindingRequested(object sender, EventArgs e)
        {
            ColorListPropertyEditor colorListPropertyEditor = sender as ColorListPropertyEditor;

            if (colorListPropertyEditor != null)
            {
                // The colour editor must sit directly in a DataGridCell; the cell's DataContext is
                // the row's point, and any other layout leaves the editor unbound.
                DataGridCell dataGridCell = colorListPropertyEditor.Parent as DataGridCell;

                if (dataGridCell != null)
                {
                    if (dataGridCell.DataContext is IChartablePoint)
                    {
                        colorListPropertyEditor.Value = (dataGridCell.DataContext as IChartablePoint).Color;
                    }
                }
            }
        }

        /// <summary>
        /// ValueUpdated event handler of the ColorListPropertyEditor.
        /// </summary>
        /// <param name="sender">The ColorListPropertyEditor which is bound in a DataGrid.</param>
        /// <param name="e">Event arguments.</param>
        private void ColorListPropertyEditor_ValueUpdated(object sender, ValueUpdatedEventArgs e)
        {
            ColorListPropertyEditor colorListPropertyEditor = sender as ColorListPropertyEditor;

            if (colorListPropertyEditor != null)
            {
                // Only real Color values are written back; null or another type leaves the point's
                // colour untouched.
                if (colorListPropertyEditor.Value is System.Windows.Media.Color)
                {
                    DataGridCell dataGridCell = colorListPropertyEditor.Parent as DataGridCell;

                    if (dataGridCell != null)
                    {
                        if (dataGridCell.DataContext is IChartablePoint)
                        {
                            (dataGridCell.DataContext as IChartablePoint).Color = (Color)colorListPropertyEditor.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Click event handler of the AddButton Button.  Adds a new chartable point to
        /// the SelectedPointsDataGrid DataGrid control.
        /// </summary>
        /// <param name="sender">The Button.</param>
        /// <param name="e">Event arguments.</param>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            #region create a new chartable point

            // Built from the typed text rather than SelectedItem; Create may return null, in which
            // case nothing is added but the checkbox state is still refreshed.
            IChartablePoint cp = ChartablePoint.Create(NameLookupAutoCompleteBox.Text);

            #endregion

            if (cp != null)
            {
                cp.Color = m_DefaultColor;

                // New points go to the end: one above the current largest SortIndex, or 1 in an
                // empty list. With indexes 1, 2, 5 the new point gets 6.
                cp.SortIndex = SelectedPointsInDataGrid.Count > 0 ? (SelectedPointsInDataGrid).Max(p => p.SortIndex) + 1 : 1;

                SelectedPointsInDataGrid.Add(cp);

                SelectedPointsDataGrid.SelectedItem = cp;
            }

            // The Pachube choice is locked while any point is listed, so the list never mixes the
            // two sources through this editor.
            UsePachubeDataCheckBox.IsEnabled = !(SelectedPointsInDataGrid.Count > 0);
        }

        /// <summary>
        /// Click event handler of the RemoveButton Button.  Removes the currently selected
        /// IChartablePoint by calling the Remove method of the SelectedPointsDataGrid DataGrid's ItemsSource
        /// as well as the SelectedPointsDataGrid.ItemsSource.  Updates the remove enabled state 
        /// of this PointSelectorPropertyEditor instance.
        /// </summary>
        /// <param name="sender">The Button.</param>
        /// <param name="e">Event arguments.</param>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPointsDataGrid.SelectedItem != null && SelectedPointsDataGrid.SelectedItem is IChartablePoint)
            {
                int currentSelectedIndex = SelectedPointsDataGrid.SelectedIndex;

                IChartablePoint cp = SelectedPointsDataGrid.SelectedItem as IChartablePoint;

                SelectedPointsInDataGrid.Remove(cp);

                // Selects the row above the removed one; removing the first row gives -1, which
                // clears the selection and disables the row buttons.
                SelectedPointsDataGrid.SelectedIndex = currentSelectedIndex - 1;
            }

            UsePachubeDataCheckBox.IsEnabled = !(SelectedPointsInDataGrid.Count > 0);
        }

        /// <summary>
        /// Click event handler of the MoveUpButton Button.
        /// </summary>
        /// <param name="sender">The Button.</param>
        /// <param name="e">Event arguments.</param>
        private void MoveUpButton_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPointsDataGrid.SelectedItem != null)
            {
                if (SelectedPointsDataGrid.SelectedIndex >= 0)
                {
                    int selectedSortIndex = (SelectedPointsDataGrid.SelectedItem as IChartablePoint).SortIndex;

                    // Finds the neighbour with the largest SortIndex below the selected one;
                    // swapping with it works even when the indexes have gaps, for example 1, 4, 9.
                    IChartablePoint p = (from cp in SelectedPointsInDataGrid orderby cp.SortIndex where cp.SortIndex < selectedSortIndex select cp).LastOrDefault();

                    if (p != null)
                    {
                        IChartablePoint c = SelectedPointsDataGrid.SelectedItem as IChartablePoint;

                        c.SortIndex = p.SortIndex;
                        // Swapping values rather than renumbering keeps every other SortIndex
                        // unchanged; equal indexes on two points would make this a no-op.
                        p.SortIndex = selectedSortIndex;

                        // The grid's sorted view does not re-sort on property changes, so it is
                        // rebuilt to show the new order.
                        SetSelectedPointsDataGridItemsSource();
                    }
                }
            }
        }

        /// <summary>
        /// Click event handler of the MoveDownButton Button.
        /// </summary>
        /// <param name="sender">The Button.</param>
        /// <param name="e">Event arguments.</param>
        private void MoveDownButton_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPointsDataGrid.SelectedItem != null)
            {
                if (SelectedPointsDataGrid.SelectedIndex >= 0)
                {
                    int selectedSortIndex = (SelectedPointsDataGrid.SelectedItem as IChartablePoint).SortIndex;

                    // Mirror of move up: the nearest neighbour with a larger SortIndex, or null
                    // when the selected point is already last.
                    IChartablePoint p = (from cp in SelectedPointsInDataGrid orderby cp.SortIndex where cp.SortIndex > selectedSortIndex select cp).FirstOrDefault();

                    if (p != null)
                    {
                        IChartablePoint c = SelectedPointsDataGrid.SelectedItem as IChartablePoint;

                        c.SortIndex = p.SortIndex;
                        p.SortIndex = selectedSortIndex;

                        SetSelectedPointsDataGridItemsSource();
                    }
                }
            }
        }
        #endregion PointSelectorPropertyEditor Common Events

        /// <summary>
        /// GetValueFromEditor.
        /// </summary>
        /// <returns></returns>
        protected override object GetValueFromEditor()
        {
            // Returns null because the value reaches the parameter only through
            // SaveChangesToSelectedPoints, never through the base class's value reading.
            return null;
        }

        /// <summary>
        /// GetValueControl.
        /// </summary>
        /// <returns></returns>
        public override FrameworkElement GetValueControl()
        {
            return SelectedPointsDataGrid;
        }

        /// <summary>
        /// SetInitialFocus.
        /// </summary>
        public override void SetInitialFocus()
        {
            if (NameLookupAutoCompleteBox != null)
                NameLookupAutoCompleteBox.Focus();
        }

        #region PointSelectorPropertyEditor Private Methods

        /// <summary>
        /// Sets the ItemsSource of the name lookup AutoCompleteBox.  If the refresh parameter
        /// is true, the ItemsSource collection will be refreshed with a call to DataHubAPI.getPointList()
        /// if, for some reason, that collection has changed. 
        /// </summary>
        /// <param name="refresh">Flag indicating whether to refresh the name lookup item source collection.</param>
        private void SetNameLookupItemSource(bool refresh = false)
        {
            if (NameLookupAutoCompleteBox != null)
            {
                // If the ItemSource is null or a refresh is required,
                // we'll reinitialize our AutoCompleteBox
                if (NameLookupAutoCompleteBox.ItemsSource == null || refresh)
                {
                    // Takes the whole point dictionary every time a rebuild is asked for, so names
                    // added since the last rebuild show up.
                    Dictionary<string, DataHubPoint> points = DataHubAPI.getPointList();

                    List<string> itemSourcePoints = null;

                    // A Pachube name must start with "Pachube:", contain exactly one dot, and not
                    // end in one of the feed metadata suffixes, so only data values are offered.
                    // For example "Pachube:A.Temp" is kept and "Pachube:A.Url" is dropped.
                    if (UsePachubeDataCheckBox.IsChecked.HasValue && UsePachubeDataCheckBox.IsChecked.Value)
                    {
                        // list only pachube points
                        itemSourcePoints = (from p in points
                                      where
                                        p.Key.StartsWith("Pachube:")
                                        &&
                                        p.Key.IndexOf(".") >= 0
                                        &&
                                        p.Key.IndexOf(".") == p.Key.LastIndexOf(".")
                                        &&
                                        !p.Key.EndsWith(".Latitude")
                                        &&
                                        !p.Key.EndsWith(".Longitude")
                                        &&
                                        !p.Key.EndsWith(".Url")
                                        &&
                                        !p.Key.EndsWith(".FeedId")
                                        &&
                                        !p.Key.EndsWith(".DataStreamId")
                                      select p.Key).ToList();
                    }
                    else
                    {
                        // list all points
                        itemSourcePoints = (from p in points
                                      select p.Key).ToList();
                    }

                    // Plain names are listed; the populating limit above relies on this being a
                    // List of string.
                    NameLookupAutoCompleteBox.ItemsSource = itemSourcePoints;
                }

                // AutoCompleteBox strange behavior requires this bit of code
                CheckForValidPointName();
            }
        }

        /// <summary>
        /// If using the point selector within an extended slide-in editor, updates our editor's 
        /// controls after being unbound by the framework.  This is the case when editing the properties
        /// of a child point selector of a parent like the chart control.
        /// </summary>
        private void UpdateEditorControls()
        {
            if (SelectedPointsDataGrid != null)
            {
                // Without refresh the name list is built only the first time; later calls keep the
                // existing list.
                SetNameLookupItemSource();

                // A fresh working set is built every time the value changes, dropping any unsaved
                // grid edits.
                SelectedPointsInDataGrid = new ObservableCollection<IChartablePoint>();

                // if our SelectedPointsCollection is not null, we would have been
                // unbound by the framework.  We need to update the displayed values
                // in our editor.
                if (SelectedPoints != null)
                {
                    foreach (var p in SelectedPoints)
                    {
                        // Clones keep grid edits away from the committed points until OK or Apply.
                        var cp = p.Clone();

                        SelectedPointsInDataGrid.Add(cp);
                    }
                }

                int index = 0;

                // Renumbers from 1 in the current order so the Max-plus-one and swap logic start
                // from gapless indexes; for example 3, 7, 10 become 1, 2, 3.
                foreach (var cp in SelectedPointsInDataGrid.OrderBy(p => p.SortIndex))
                {
                    index++;
                    cp.SortIndex = index;
                }

                SetSelectedPointsDataGridItemsSource();

                // for existing points, we are unable to use pachube data so make sure
                // that the control's state is set appropriately
                UsePachubeDataCheckBox.IsEnabled = !(SelectedPointsInDataGrid.Count > 0);

                // existing points decide whether pachube data is in use
                if (SelectedPointsInDataGrid.Count > 0)
                {
                    // Shows the checkbox as checked only when every point is a Pachube point; this
                    // also rebuilds the name list through its Checked or Unchecked handler when
                    // the state changes.
                    UsePachubeDataCheckBox.IsChecked = SelectedPointsInDataGrid.All(cp => cp.OriginalPointName.StartsWith("Pachube:"));
                }
            }
        }

        /// <summary>
        /// Sets the ItemsSource of the SelectedPointsDataGrid DataGrid.  
        /// </summary>
        private void SetSelectedPointsDataGridItemsSource()
        {
            // In order for the DataGrid to update selections, we need to first capture the selected
            // item, set the ItemsSource and restore the selection.
            var selItem = SelectedPointsDataGrid.SelectedItem;

            CollectionViewSource cvs = new CollectionViewSource();
            cvs.Source = SelectedPointsInDataGrid;
            // Sorting is by the SortIndex property name; renaming that property breaks the order
            // without a compile error.
            cvs.SortDescriptions.Add(new System.ComponentModel.SortDescription("SortIndex", System.ComponentModel.ListSortDirection.Ascending));

            SelectedPointsDataGrid.ItemsSource = cvs.View;

            // Works because the view wraps the same point objects, so the stored item is still
            // found.
            SelectedPointsDataGrid.SelectedItem = selItem;
        }

        /// <summary>
        /// Re-initializes and sets the SelectedPoints collection from the SelectedPointsInDataGrid
        /// collection.  When the OK or Apply button is clicked, we want the changes applied to the
        /// underlying IChartablePoint objects, but not until those buttons are actually clicked.
        /// </summary>
        private void SaveChangesToSelectedPoints()
        {
            // reinitialize our local points collection
            SelectedPoints = new ObservableCollection<IChartablePoint>();

            // update the SortIndex fields of the IChartablePoint objects
            // before saving
            int index = 0;
            foreach (var p in SelectedPointsInDataGrid.OrderBy(cp => cp.SortIndex))
            {
                index++;

                // The grid keeps its own copies, so further edits after Apply do not leak into the
                // saved value until the next Apply.
                var cp = p.Clone();

                cp.SortIndex = index;

                SelectedPoints.Add(cp);
            }
            // apply the changes to the value of the parameter containing the items
            // we're setting.
            m_Parameter.Value = SelectedPoints;
        }

        /// <summary>
        /// Initializes the default color variable using any information we can find about it.
        /// </summary>
        private void InitializeDefaultColor()
        {
            // Color parameter could have been passed to us
            if (m_Parameter != null)
            {
                if (m_Parameter.Parent != null)
                {
                    // The parent's parent is the editable object config; DefaultColor is read from
                    // the control hosted in that object's container, and any missing link keeps
                    // the current default.
                    EditableObjectConfig eo = m_Parameter.Parent.Parent;

                    if (eo != null)
                    {
                        if (eo.DynamicElement != null)
                        {
                            if (eo.DynamicElement.ControlContainer != null)
                            {
                                UserControl container = eo.DynamicElement.ControlContainer.Content as UserControl;

                                if (container != null)
                                {
                                    Control co = container.Content as Control;

                                    if (co != null)
                                    {
                                        Parameter p = eo.GetParameter(co, "DefaultColor");

                                        if (p != null)
                                        {
                                            // Only a real Color is taken, so a missing or
                                            // differently typed value keeps the previous default.
                                            if (p.Value is Color)
                                                m_DefaultColor = (Color)p.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Click event handler of the OK button.  Saves the changes and dismisses the editor.
        /// </summary>
        /// <param name="sender">The Button.</param>
        /// <param name="e">Event arguments.</param>
        protected override void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Saving happens before dismissal so the new value is in place when the editor closes.
            SaveChangesToSelectedPoints();

            FireExpandedEditorDismissed(this);
        }

        /// <summary>
        /// Click event handler of the Apply button.  Saves the changes.
        /// </summary>
        /// <param name="sender">The Button.</param>
        /// <param name="e">Event arguments.</param>
        protected override void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            // Apply saves but keeps the editor open and the grid's working copies unchanged.
            SaveChangesToSelectedPoints();
        }

        #endregion PointSelectorPropertyEditor Private Methods
    }
}
