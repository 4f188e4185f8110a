namespace Valrotia.DataHubWebView.Controls
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows;
    using System.Windows.Input;
    using DHWebViewNetAPI = Valrotia.DHWebViewNetAPI;
    using System.Windows.Data;
    using System.Collections.Generic;
    using Valrotia.DataHubWebView;

    /// <summary>
    /// Interaction logic for DHDataTable.xaml
    /// </summary>
    public class DHDataTable : DataGrid
    {
        /// <summary>
        /// Using a DependencyProperty as the backing store for Value. This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(DHDataTable), new PropertyMetadata(null, ValueChanged));

        /// <summary>
        /// Using a DependencyProperty as the backing store for SelectedColumn. This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty SelectedColumnProperty =
            DependencyProperty.Register("SelectedColumn", typeof(string), typeof(DHDataTable), new PropertyMetadata(null, SelectedColumnChanged));

        /// <summary>
        /// Using a DependencyProperty as the backing store for SelectedValue. This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(object), typeof(DHDataTable), new PropertyMetadata(null, SelectedValueChanged));

        /// <summary>
        /// Matches the ODBC SQL_BIT type code; columns of this type are shown as checkboxes.
        /// </summary>
        private static int SQL_BIT = -7;

        /// <summary>
        /// Gets the data.
        /// </summary>
        public DHWebViewNetAPI.TableData Data { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DHDataTable"/> class.
        /// </summary>
        public DHDataTable()
            : base()
        {
            // Rows are recycled under virtualization. Handlers are added on load and removed on
            // unload, so a reused row never carries duplicate handlers.
            this.LoadingRow += new EventHandler<DataGridRowEventArgs>(this.DHDataTable_LoadingRow);
            this.UnloadingRow += new EventHandler<DataGridRowEventArgs>(this.DHDataGrid_UnloadingRow);
            // Columns are built from the TableData schema in ChangeDataColumns.
            this.AutoGenerateColumns = false;

            this.CurrentCellChanged += new EventHandler<EventArgs>(this.DHDataTable_CurrentCellChanged);
            this.SelectionChanged += DHDataTable_SelectionChanged;
        }

        void DHDataTable_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        private void DHDataTable_CurrentCellChanged(object sender, EventArgs e)
        {
            // SelectedColumn and SelectedValue both become null when there is no row, no current
            // column, or a header that isn't a column of the row.
            DHWebViewNetAPI.TableRow row = this.SelectedItem as DHWebViewNetAPI.TableRow;
            if (row != null && this.CurrentColumn != null)
            {
                // The header text was set from the column name in ChangeDataColumns, so it doubles
                // as the row lookup key.
                if (row.ContainsColumn(this.CurrentColumn.Header as string))
                {
                    this.SelectedColumn = this.CurrentColumn.Header as string;
                    this.SelectedValue = row[this.SelectedColumn];
                }
                else
                {
                    this.SelectedColumn = null;
                    this.SelectedValue = null;
                }
            }
            else
            {
                this.SelectedColumn = null;
                this.SelectedValue = null;
            }
        }

        /// <summary>
        /// Handles the UnloadingRow event of the DGResults control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.DataGridRowEventArgs"/> instance containing the event data.</param>
        private void DHDataGrid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Clears the recycled container's link to the old row.
            e.Row.DataContext = null;
            e.Row.MouseLeftButtonUp -= this.Row_MouseLeftButtonUp;
            e.Row.MouseLeftButtonDown -= this.Row_MouseLeftButtonDown;
        }

        /// <summary>
        /// Handles the LoadingRow event of the DGResults control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.DataGridRowEventArgs"/> instance containing the event data.</param>
        private void DHDataTable_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.MouseLeftButtonUp += new MouseButtonEventHandler(this.Row_MouseLeftButtonUp);
            e.Row.MouseLeftButtonDown += new MouseButtonEventHandler(this.Row_MouseLeftButtonDown);
        }

        /// <summary>
        /// Occurs when [row selected].
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> RowSelected;

        /// <summary>
        /// Handles the MouseLeftButtonDown event of the Row control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Row_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Fires only when the button is released over the row that is currently selected.
            if (this.RowSelected != null && this.SelectedItem == (sender as DataGridRow).DataContext)
            {
                List<object> addedItems = new List<object>();
                foreach (var item in this.SelectedItems)
                {
                    addedItems.Add(item);
                }

                // AddedItems is a snapshot of all selected items; RemovedItems carries the row
                // container that was clicked, not a data item.
                SelectionChangedEventArgs selectionChanged = new SelectionChangedEventArgs(
                    Selector.SelectionChangedEvent,
                    addedItems,
                    new List<object>() { sender });

                this.RowSelected(this, selectionChanged);
            }
        }

        private void ChangeDataColumns(DHWebViewNetAPI.ObservableCollectionWithHold<DHWebViewNetAPI.TableColumn> columns)
        {
            int count = 0;
            foreach (DHWebViewNetAPI.TableColumn column in columns)
            {
                DataGridBoundColumn gridColumn;

                // A column at the same position is reused when its kind still fits, so an existing
                // column object keeps its own state.
                DataGridBoundColumn existingColumn = (this.Columns.Count > count) ? (this.Columns[count] as DataGridBoundColumn) : null;

                // A column is treated as boolean if it is ODBC bit or its type name contains
                // "bool" in any case, such as "Boolean".
                if (column.OdbcType == SQL_BIT || column.TypeName.IndexOf("bool", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    if (existingColumn == null || !(existingColumn is DataGridCheckBoxColumn))
                    {
                        gridColumn = new DataGridCheckBoxColumn();
                    }
                    else
                    {
                        gridColumn = existingColumn;
                    }
                }
                else
                {
                    if (existingColumn == null || !(existingColumn is DataGridTextColumn))
                    {
                        gridColumn = new DataGridTextColumn();
                    }
                    else
                    {
                        gridColumn = existingColumn;
                    }
                }

                gridColumn.Header = column.Name;
                // Binds by position through the row indexer ("[0]", "[1]", and so on), so grid
                // column order must match row value order.
                gridColumn.Binding = new Binding("[" + count.ToString() + "]");
                gridColumn.CanUserReorder = true;
                gridColumn.CanUserResize = true;
                gridColumn.CanUserSort = true;
                gridColumn.IsReadOnly = true;

                if (this.Columns.Count > count)
                {
                    // Only replaces the column when it is a different object.
                    if (this.Columns[count] != gridColumn)
                    {
                        this.Columns[count] = gridColumn;
                    }
                }
                else
                {
                    this.Columns.Add(gridColumn);
                }

                count++;
            }

            // Drops columns beyond the new schema, so 5 old columns and 3 new ones leave 3.
            while (this.Columns.Count > count)
            {
                // Remove extra columns
                this.Columns.RemoveAt(this.Columns.Count - 1);
            }

            // Every call subscribes again, so RemoveDataEvents must run before the next call, as
            // columns_HoldChanged does.
            columns.HoldChanged += new EventHandler<DHWebViewNetAPI.CollectionHoldChangedEventArgs>(columns_HoldChanged);
        }

        private void RemoveDataEvents(DHWebViewNetAPI.TableData data)
        {
            if (data != null)
            {
                data.Columns.HoldChanged -= new EventHandler<DHWebViewNetAPI.CollectionHoldChangedEventArgs>(columns_HoldChanged);
            }
        }

        private void columns_HoldChanged(object sender, DHWebViewNetAPI.CollectionHoldChangedEventArgs e)
        {
            DHWebViewNetAPI.TableData data = this.Value as DHWebViewNetAPI.TableData;
            // While changes are held, selection is cleared; on release, the column set is rebuilt
            // from the current schema.
            if (e.IsHeld)
            {
                this.SelectedIndex = -1;
            }
            else if (!e.IsHeld && data != null)
            {
                this.RemoveDataEvents(data);
                this.ChangeDataColumns(data.Columns);
            }
        }

        private void ChangeDataSource(DHWebViewNetAPI.TableData data)
        {
            this.Data = data;
            // Clearing first means a new data source always gets fresh columns; reuse only happens
            // on hold release.
            this.Columns.Clear();
            // The previous view is disposed before being replaced.
            if (this.ItemsSource is PagedCollectionView)
            {
                (this.ItemsSource as PagedCollectionView).Dispose();
            }

            this.ItemsSource = null;
            if (data != null)
            {
                // Re-add trigger event
                this.ChangeDataColumns(data.Columns);

                var grid = new PagedCollectionView(data, false, false);
                // The filter is attached only if the view supports filtering.
                grid.Filter = (grid != null && grid.CanFilter) ? new Predicate<object>(FilterByValue) : null;
                this.ItemsSource = grid;
            }
        }

        private bool FilterByValue(object row)
        {
            // Keeps every table row; the table is generic, so no column value is assumed.
            return row != null;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value
        {
            get
            {
                return this.GetValue(ValueProperty);
            }

            set
            {
                this.SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Defines the optional callback for a change to <see cref="P:DataHubWebView.Controls.DHDataTable.Value"/>.
        /// </summary>
        /// <param name="sender">The first element this property applies to.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void ValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dataTable = sender as DHDataTable;
            var newData = e.NewValue as DHWebViewNetAPI.TableData;
            var oldData = e.OldValue as DHWebViewNetAPI.TableData;
            // Detaches from the old data before binding the new, so its hold events no longer
            // rebuild these columns.
            dataTable.RemoveDataEvents(oldData);
            dataTable.ChangeDataSource(newData);
        }

        /// <summary>
        /// Gets or sets the selected column.
        /// </summary>
        /// <value>
        /// The selected column.
        /// </value>
        public string SelectedColumn
        {
            get
            {
                return (string)this.GetValue(SelectedColumnProperty);
            }

            set
            {
                this.SetValue(SelectedColumnProperty, value);
            }
        }

        /// <summary>
        /// Defines the optional callback for a change to <see cref="P:DataHubWebView.Controls.DHDataTable.SelectedColumn"/>.
        /// </summary>
        /// <param name="sender">The first element this property applies to.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void SelectedColumnChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets the selected column value.
        /// </summary>
        /// <value>
        /// The selected value.
        /// </value>
        public object SelectedValue
        {
            get
            {
                return this.GetValue(SelectedValueProperty);
            }

            set
            {
                this.SetValue(SelectedValueProperty, value);
            }
        }

        /// <summary>
        /// Defines the optional callback for a change to <see cref="P:DataHubWebView.Controls.DHDataTable.SelectedValue"/>.
        /// </summary>
        /// <param name="sender">The first element this property applies to.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void SelectedValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
