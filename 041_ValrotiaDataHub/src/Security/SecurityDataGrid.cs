/*
 * Shows one query's rows in a Windows Forms grid bound to a SecurityTableModel, and turns user
 * actions into events and formatted SQL statements. UpdateFromDatabase gets a result set, first
 * from DataSetRequested subscribers and otherwise by running QueryString. FillGridWithData then
 * builds the grid columns and binding source on the first call only; later calls just swap the
 * model. Grid row indexes are used directly as TableModel.Rows indexes, so grid and model rows
 * have to stay in the same order. Insert, update and delete format InsertString, UpdateString and
 * DeleteString with the row's values for ArgumentColumns, in that order. Column widths are kept as
 * a comma-separated string under the current user's registry hive.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.ComponentModel;
using Microsoft.Win32;
using Valrotia;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// DataGridView that displays and edits the tables of the security database.
    /// </summary>
    public class SecurityDataGrid : DataGridView
    {
        public delegate void DataRowChangedDelegate(object grid, DataRowChangedEventArgs e);
        public delegate void DataSetRequestedDelegate(object grid, DataSetRequestedEventArgs e);
        /// <summary>
        /// Raised when a cell value changes outside a fill, carrying the current grid row and its
        /// model row.
        /// </summary>
        public event DataRowChangedDelegate DataRowChanged;
        /// <summary>
        /// Raised when the key with code 46 is pressed, user deletion is allowed and a row is
        /// current; nothing here removes the row from the grid or the database.
        /// </summary>
        public event DataRowChangedDelegate DataRowDeleting;
        /// <summary>
        /// Raised whenever the current cell moves to a row, and once more at the end of every fill.
        /// </summary>
        public event DataRowChangedDelegate DataRowSelected;
        /// <summary>
        /// Gives subscribers the first chance to supply the result set for QueryString; a null
        /// ResultSet falls back to running the query.
        /// </summary>
        public event DataSetRequestedDelegate DataSetRequested;

        /// <summary>
        /// Result set last loaded by UpdateFromDatabase; it can hold a result whose ErrorCode is
        /// nonzero.
        /// </summary>
        public SQLiteResultSet DataSet;
        /// <summary>
        /// Model whose Rows line up index for index with the grid rows; replaced on every fill.
        /// </summary>
        public SecurityTableModel TableModel;

        /// <summary>
        /// Names of model columns left writable; every other model column is made read-only on the
        /// first fill.
        /// </summary>
        public List<string> EditableColumns;
        /// <summary>
        /// Model column names whose values, in this order, fill the {0}, {1}, ... placeholders of
        /// the insert, update and delete strings.
        /// </summary>
        public List<string> ArgumentColumns;
        /// <summary>
        /// Model columns that are created but hidden on the first fill.
        /// </summary>
        public List<string> HiddenColumns;
        /// <summary>
        /// When set before the first fill, adds a leading check box column bound to IsSelected,
        /// which moves every model column one grid position to the right.
        /// </summary>
        public bool HaveSelectColumn;

        /// <summary>
        /// Query run by UpdateFromDatabase when no DataSetRequested subscriber supplies a result.
        /// </summary>
        public string QueryString;
        /// <summary>
        /// Composite format strings for String.Format with the escaped argument values; e.g. a
        /// string containing ({0}, '{1}') with arguments 5 and it's yields (5, 'it''s').
        /// </summary>
        public string UpdateString;
        public string InsertString;
        public string DeleteString;

        /// <summary>
        /// Registry value name for the saved column widths; null or empty turns both saving and
        /// restoring off.
        /// </summary>
        public string RegistryColumnEntry = null;
        /// <summary>
        /// Model column whose value groups rows under separator rows; used for collapsing groups
        /// and for separator captions.
        /// </summary>
        public String GroupColumnName = null;

        /// <summary>
        /// Created once on the first fill; later fills only replace its DataSource, so the grid
        /// keeps its columns.
        /// </summary>
        BindingSource bindingSource;
        /// <summary>
        /// True while a fill runs, so the value-change handlers do not report changes made by the
        /// fill itself.
        /// </summary>
        bool IsRefreshing;
        /// <summary>
        /// Makes column creation, binding and read-only setup happen only on the first fill.
        /// </summary>
        bool IsFirstDisplay = true;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Raised at the end of UpdateFromDatabase, after the grid has been refilled.
        /// </summary>
        public event EventHandler UpdateFromDatabaseComplete;

        #region Constructor and initialization functions and methods

        /// <summary>
        /// The column name lists start empty so callers can add names before the first fill.
        /// </summary>
        public SecurityDataGrid()
        {
            InitializeComponent();

            EditableColumns = new List<string>();
            ArgumentColumns = new List<string>();
            HiddenColumns = new List<string>();
        }

        /// <summary>
        /// Refresh the datagrid display by populating it with the given record set.
        /// </summary>
        /// <param name="db"></param>
        public void UpdateFromDatabase(SQLiteDatabaseBase db)
        {
            // Cleared so that a result from an earlier call never survives when the event supplies
            // nothing.
            DataSet = null;
            if (DataSetRequested != null) {
                DataSetRequestedEventArgs args = new DataSetRequestedEventArgs(this.QueryString);
                DataSetRequested(this, args);
                DataSet = args.ResultSet;
            }
            // Query shows a message box on failure and can return null, which is then passed on to
            // the model as is.
            if (DataSet == null)
                DataSet = Query(db, QueryString);
            // A new model on every call; after the first fill it is rebound to the existing
            // columns rather than rebuilding them.
            TableModel = new SecurityTableModel(DataSet, GroupColumnName);
            FillGridWithData(TableModel);
            if (this.UpdateFromDatabaseComplete != null)
                UpdateFromDatabaseComplete(this, new EventArgs());
        }

        /// <summary>
        /// Assign the editable property to model columns that are listed in the EditableColumns property.
        /// Should be called after the each cell is added to the DataGridView control.
        /// </summary>
        void AssignEditableColumns()
        {
            // Grid columns are matched to model columns by name; model columns with no grid column
            // are skipped.
            foreach (SecurityTableColumn modcol in this.TableModel.Columns) {
                DataGridViewColumn col = this[modcol];
                if (col != null)
                    col.ReadOnly = (!EditableColumns.Contains(modcol.Name));

            }
        }

        /// <summary>
        ///  Return the datagrid column for the named column, or null if not present.
        /// </summary>
        /// <param name="colname">Name of column</param>
        /// <returns>Datagrid column or null</returns>
        DataGridViewColumn this[String colname]
        {
            get
            {
                // Linear, case-sensitive search on column Name; the first match wins.
                foreach (DataGridViewColumn col in this.Columns)
                    if (col.Name.Equals(colname))
                        return col;
                return null;
            }
        }

        DataGridViewColumn this[SecurityTableColumn tablecol]
        {
            get { return this[tablecol.Name]; }
        }

        public SecurityDataRow GetModelRow(int indx)
        {
            // A missing model or an out-of-range index returns null instead of throwing, so grid
            // indexes such as -1 can be passed directly.
            if (TableModel == null || TableModel.Rows == null || indx >= TableModel.Rows.Count
                || indx < 0)
                return null;
            return TableModel.Rows[indx];
        }

        public SecurityTableColumn GetModelColumn(int indx)
        {
            if (TableModel == null || TableModel.Columns == null || indx >= TableModel.Columns.Count
                || indx < 0)
                return null;
            return TableModel.Columns[indx];
        }


        #endregion

        #region Database access functions and methods

        void SayError(string errmsg)
        {
            MessageBox.Show(errmsg);
        }

        /// <summary>
        /// Run query, displaying an error box in the case of a query error
        /// </summary>
        /// <param name="query">The query string</param>
        /// <returns>A valid record set (or null for an error)</returns>
        SQLiteResultSet Query(SQLiteDatabaseBase db, String query)
        {
            SQLiteResultSet rs = null;
            // No exception handling here: a null result and a nonzero ErrorCode are both shown in
            // a message box and still returned to the caller.
            rs = db.Query(query);
            if (rs == null)
                SayError("Error during database query");
            else if (rs.ErrorCode != 0)
                SayError("Error during database query: " + rs.ErrorCode + ": " + rs.ErrorMessage);
            return rs;
        }

        SQLiteResultSet SingleQuery(SQLiteDatabaseBase db, String query)
        {
            SQLiteResultSet rs = null;

            rs = Query(db, query);
            return rs;
        }
        #endregion

        #region Event handlers
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Attaches or detaches all eight handlers together. A fill detaches them first, so
        /// rebinding does not run selection, row-add or paint logic on a half-built grid. Detaching
        /// with a new delegate works because delegate equality compares the target and the method.
        /// </summary>
        void EnableEvents(bool enabled)
        {
            if (enabled) {
                this.CurrentCellDirtyStateChanged += new EventHandler(SecurityDataGrid_CurrentCellDirtyStateChanged);
                this.CellValueChanged += new DataGridViewCellEventHandler(SecurityDataGrid_CellValueChanged);
                this.RowsAdded += new DataGridViewRowsAddedEventHandler(SecurityDataGrid_RowsAdded);
                this.RowsRemoved += new DataGridViewRowsRemovedEventHandler(SecurityDataGrid_RowsRemoved);
                this.KeyDown += new KeyEventHandler(SecurityDataGrid_KeyDown);
                this.CurrentCellChanged += new EventHandler(SecurityDataGrid_CurrentCellChanged);
                this.RowPrePaint += new DataGridViewRowPrePaintEventHandler(SecurityDataGrid_RowPrePaint);
                // Separator toggling runs on mouse down, not on click.
                this.MouseDown += new MouseEventHandler(SecurityDataGrid_MouseClick);
            } else {
                this.CurrentCellDirtyStateChanged -= new EventHandler(SecurityDataGrid_CurrentCellDirtyStateChanged);
                this.CellValueChanged -= new DataGridViewCellEventHandler(SecurityDataGrid_CellValueChanged);
                this.RowsAdded -= new DataGridViewRowsAddedEventHandler(SecurityDataGrid_RowsAdded);
                this.RowsRemoved -= new DataGridViewRowsRemovedEventHandler(SecurityDataGrid_RowsRemoved);
                this.KeyDown -= new KeyEventHandler(SecurityDataGrid_KeyDown);
                this.CurrentCellChanged -= new EventHandler(SecurityDataGrid_CurrentCellChanged);
                this.RowPrePaint -= new DataGridViewRowPrePaintEventHandler(SecurityDataGrid_RowPrePaint);
                this.MouseDown -= new MouseEventHandler(SecurityDataGrid_MouseClick);
            }
        }

        void SecurityDataGrid_MouseClick(object sender, MouseEventArgs e)
        {
            // Find which row the user clicked on
            int clickedRow = -1;
            // Every row's display rectangle is tested, with partly shown rows included; rows that
            // are not displayed get an empty rectangle and never match.
            foreach (DataGridViewRow r in this.Rows) {
                // Get the bounding rectangle of the row
                Rectangle rowRectangle = this.GetRowDisplayRectangle(r.Index, true);

                // See if this row bounds the row that was clicked
                if (rowRectangle.Contains(e.Location))
                    clickedRow = r.Index;
            }

            // Only a left button press on a row that also exists in the model acts; grid rows past
            // the model's row count are ignored.
            if (clickedRow != -1 && clickedRow < TableModel.Rows.Count && e.Button == MouseButtons.Left) {
                SecurityDataRow clickedModelRow = TableModel.Rows[clickedRow];

                if (clickedModelRow.IsSeparator) {
                    // It was a separator, we need to change its visibility
                    clickedModelRow.IsExpanded = !clickedModelRow.IsExpanded;

                    // And then change the visibility of the rows that belong to it
                    foreach (DataGridViewRow r in this.Rows) {
                        if (r.Index != clickedRow) {
                            // We also need to make sure that the current row is not this row when we 
                            // set it invisible, as a current row can't be invisible!
                            if (this.CurrentCell != null && r.Index == this.CurrentCell.RowIndex)
                                this.CurrentCell = null;

                            // Finally, we change the visibility of this row if its group column 
                            // matches the separator group column.
                            string group = r.Cells[GroupColumnName].Value as string;
                            // Rows with a null or non-string group cell are never hidden, and
                            // matching is exact and case-sensitive; e.g. collapsing the separator
                            // for group Admins hides every other row whose group cell is Admins.
                            if (group != null && group.Equals(clickedModelRow[GroupColumnName]))
                                r.Visible = clickedModelRow.IsExpanded;
                        }
                    }
                }
            }
        }

        void SecurityDataGrid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Left false for ordinary rows so that the grid paints them itself.
            e.Handled = false;
            // Grid rows beyond the model's row count are painted normally.
            if (this.TableModel.Rows.Count > e.RowIndex) {
                SecurityDataRow modelrow = TableModel.Rows[e.RowIndex];
                // Separator rows are drawn entirely here and e.Handled is set, so the grid's own
                // cell painting is skipped for them.
                if (modelrow.IsSeparator) {
                    DataGridViewRow gridrow = Rows[e.RowIndex];
                    DataGridViewCellStyle rowstyle = gridrow.DefaultCellStyle;
                    rowstyle.BackColor = Color.FromArgb(255, 203, 230, 255);
                    rowstyle.Font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold);
                    rowstyle.ForeColor = Color.DarkBlue;
                    // Selection colours are set to match the normal ones, so a selected separator
                    // looks the same as an unselected one.
                    rowstyle.SelectionBackColor = rowstyle.BackColor;
                    rowstyle.SelectionForeColor = rowstyle.ForeColor;
                    // Disable editing in an entire group row
                    foreach (DataGridViewCell c in gridrow.Cells)
                        c.ReadOnly = true;
                    e.Graphics.FillRectangle(new SolidBrush(rowstyle.BackColor), e.RowBounds);
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    int mar = 3;
                    // The square holding the expander circle has side RowBounds.Height - 6 and is
                    // inset 3 pixels from the row's top-left corner; e.g. a 22-pixel row gives a
                    // 16-pixel circle at (X+3, Y+3).
                    Rectangle rect = new Rectangle(e.RowBounds.X + mar, e.RowBounds.Y + mar,
                                                   e.RowBounds.Height - mar * 2, e.RowBounds.Height - mar * 2);
                    GraphicsPath path = new GraphicsPath();
                    path.AddEllipse(rect);
                    PathGradientBrush pbrush = new PathGradientBrush(path);
                    pbrush.CenterColor = Color.White;
                    pbrush.SurroundColors = new Color[] { Color.LightBlue };
                    e.Graphics.FillPath(pbrush, path);
                    e.Graphics.DrawPath(new Pen(Color.SteelBlue, 1), path);
                    e.Graphics.DrawRectangle(new Pen(Color.SteelBlue, 1), e.RowBounds);
                    Pen marks = new Pen(Color.DarkBlue);
                    // 1 + and 2 -
                    // caculate the rect
                    float x = rect.X;
                    float y = rect.Y;
                    float w = rect.Width;
                    float h = rect.Height;
                    // draw the mark
                    marks.Width = 2;
                    // Horizontal bar across the middle half of the circle, e.g. from x+4 to x+12
                    // for a 16-pixel circle; the vertical bar added below turns it into a plus
                    // while the group is collapsed.
                    e.Graphics.DrawLine(marks, x + w / 4, y + h / 2, x + w * 3 / 4, y + h / 2);
                    if (!modelrow.IsExpanded)
                        e.Graphics.DrawLine(marks, x + w / 2, y + h / 4, x + w / 2, y + h * 3 / 4);
                    StringFormat sf = new StringFormat();
                    Font font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
                    font = new Font(rowstyle.Font, FontStyle.Bold);
                    sf.LineAlignment = StringAlignment.Center;
                    SolidBrush brush = new SolidBrush(Color.DarkBlue);
                    // The caption starts 5 pixels to the right of the circle and runs to the row's
                    // right edge; in the 22-pixel example it starts at X+24 with width
                    // RowBounds.Width - 24.
                    rect.X += rect.Width + 5;
                    rect.Width = e.RowBounds.Width - (rect.X - e.RowBounds.X);
                    // The caption is the separator row's value in GroupColumnName, vertically
                    // centred by the line alignment.
                    e.Graphics.DrawString(modelrow[GroupColumnName] as String, font, brush, rect, sf);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// The model row is looked up by the current grid row's index; a fill calls this at its
        /// end, so subscribers see the selection again after a reload.
        /// </summary>
        void SecurityDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            if (this.CurrentRow != null) {
                SecurityDataRow modelrow = this.TableModel.Rows[this.CurrentRow.Index];

                if (this.DataRowSelected != null)
                    DataRowSelected(this, new DataRowChangedEventArgs(this.CurrentRow, modelrow));
            }
        }

        void SecurityDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // e.Handled is set only when a DataRowDeleting subscriber exists and a row is current;
            // otherwise the key passes through untouched.
            if (e.KeyValue == 46 && this.AllowUserToDeleteRows) {
                if (this.DataRowDeleting != null && this.CurrentRow != null) {
                    SecurityDataRow modelrow = this.TableModel.Rows[this.CurrentRow.Index];
                    DataRowChangedEventArgs args = new DataRowChangedEventArgs(this.CurrentRow, modelrow);

                    this.DataRowDeleting(this, args);
                    e.Handled = true;
                }
            }
        }

        void SecurityDataGrid_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
        }

        void SecurityDataGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            int indx, last;

            // Added rows are taken either as ending at the model's row count or as starting at
            // e.RowIndex; e.g. with 10 model rows, RowIndex 10 and RowCount 2 covers rows 8 and 9,
            // while RowIndex 4 and RowCount 2 covers rows 4 and 5.
            if (e.RowIndex == TableModel.Rows.Count) {
                indx = e.RowIndex - e.RowCount;
                last = e.RowIndex;
            } else {
                indx = e.RowIndex;
                last = e.RowIndex + e.RowCount;
            }
            // A negative start, when RowCount is larger than RowIndex, skips all initialisation.
            if (indx >= 0) {
                for (int i = indx; i < last; i++) {
                    Object[] items = new Object[TableModel.Columns.Count];
                    // Only rows flagged IsNew are initialised, each with an array of nulls, one
                    // per model column; rows that already hold data are left alone.
                    if (TableModel.Rows[i].IsNew)
                        TableModel.Rows[i].Initialize(this.TableModel, items);
                }
            }
        }

        #endregion

        #region Gridview model functions and methods
        /// <summary>
        /// Builds a fresh model from a result set and then takes the same binding path as
        /// UpdateFromDatabase.
        /// </summary>
        public void FillGridWithData(SQLiteResultSet rs)
        {
            this.TableModel = new SecurityTableModel(rs, this.GroupColumnName);
            FillGridWithData(this.TableModel);
        }
        public void FillGridWithData(SecurityTableModel datamodel)
        {
            // Handlers stay off and IsRefreshing stays set for the whole fill; the finally block
            // restores both and raises CurrentCellChanged even if the fill throws.
            try {
                this.IsRefreshing = true;
                this.EnableEvents(false);
                // Columns are built only on the first fill, from that model's columns; later fills
                // keep these columns and only rebind the data.
                if (this.IsFirstDisplay) {
                    this.AutoGenerateColumns = false;
                    if (this.HaveSelectColumn) {
                        DataGridViewColumn col = new DataGridViewCheckBoxColumn();
                        col.Name = "Select";
                        col.HeaderText = col.Name;
                        this.SelectionMode = DataGridViewSelectionMode.CellSelect;
                        this.Columns.Add(col);
                        col.DataPropertyName = "IsSelected";
                        col.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                    }
                    int indx = 0;
                    foreach (SecurityTableColumn mcolumn in datamodel.Columns) {
                        DataGridViewColumn col = null;
                        // The column type comes from the first row's value: a bool makes a check
                        // box column, while anything else, or a model with no rows, makes a text
                        // box column.
                        if (datamodel.Rows.Count > 0 && datamodel.Rows[0][indx] is bool) {
                            col = new DataGridViewCheckBoxColumn();
                        }
                        if (col == null)
                            col = new DataGridViewTextBoxColumn();

                        col.Name = mcolumn.Name;
                        col.HeaderText = mcolumn.ColumnHeader;
                        // Binds to the row property named Item plus the model index, e.g. the
                        // third model column binds to Item2, whatever grid position the column
                        // ends up in.
                        col.DataPropertyName = "Item" + indx.ToString();
                        if (col.Name.Equals("Password"))
                            col.DataPropertyName = "Password";
                        this.Columns.Add(col);
                        if (this.HiddenColumns.Contains(mcolumn.Name))
                            col.Visible = false;
                        indx++;
                    }
                    this.bindingSource = new BindingSource();
                }
                // Every fill swaps the model under the same binding source, so the grid refreshes
                // without recreating its columns.
                this.bindingSource.DataSource = datamodel;
                datamodel.GroupColumnName = this.GroupColumnName;

                // The Password column's index is recorded on the model only when the model has
                // such a column.
                SecurityTableColumn passcol = datamodel["Password"];
                if (passcol != null)
                    datamodel.PasswordIndex = passcol.Index;
                // DataSource and the read-only flags are set once; AssignEditableColumns needs the
                // columns to be added already.
                if (this.IsFirstDisplay) {
                    this.DataSource = this.bindingSource;
                    this.AssignEditableColumns();
                }

                // This seems the most aesthetic compromise between the autosize column mode
                // and the desire for users to have control over grid column widths

                this.IsFirstDisplay = false;
                // The last visible column fills the remaining width with a 50-pixel minimum;
                // finding no visible column is reported as an unreadable database.
                DataGridViewColumn lastcol = this.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                if (lastcol != null) {
                    lastcol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    lastcol.MinimumWidth = 50;
                } else
                    MessageBox.Show("Could not read the security database.  Is it corrupted on disk?", "Security database error");
            } finally {
                this.IsRefreshing = false;
                this.EnableEvents(true);
                this.OnCurrentCellChanged(new EventArgs());
            }
        }
        #endregion

        #region DataGrid event handlers
        void SecurityDataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignored during a fill; otherwise the row holding the current cell is reported, not
            // e.RowIndex.
            if (!this.IsRefreshing) {
                SecurityDataRow modelrow = this.TableModel.Rows[this.CurrentRow.Index];

                if (this.DataRowChanged != null)
                    DataRowChanged(this, new DataRowChangedEventArgs(this.CurrentRow, modelrow));
            }
        }

        void SecurityDataGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (!this.IsRefreshing) {
                SecurityDataRow modelrow = TableModel.Rows[this.CurrentRow.Index];
                // Check box edits are committed at once, so CellValueChanged fires on the click
                // itself instead of after the cell loses focus.
                if (this.CurrentCell.ValueType == typeof(Boolean)) {
                    if (!this.CommitEdit(DataGridViewDataErrorContexts.Commit)) {
                        MessageBox.Show("Commit failed");
                    }
                }
            }
        }

        #endregion

        #region User input functions and methods
        void EnableEditing(String column, bool enabled)
        {
            SecurityTableColumn c = TableModel[column];
            // Sets ReadOnly on every grid column whose name matches exactly.
            foreach (DataGridViewColumn col in Columns)
                if (col.Name.Equals(column))
                    col.ReadOnly = !enabled;
        }

        /// <summary>
        /// Return an array of objects whose statements correspond in order to the items in
        ///  the ArgumentColumns collection.  If the item is null, assume we don't want the
        ///  default DBNull.Value and instead substitute an appropriate value based on the 
        ///  column type (0 for integer, false for boolean, null for string, empty string otherwise.)
        /// </summary>
        /// <param name="row">The data row containing the data</param>
        /// <returns>The array of objects</returns>
        Object[] GetArgumentValues(SecurityDataRow row)
        {
            Object[] items = new Object[ArgumentColumns.Count];
            SecurityTableColumn col;
            int indx = 0;
            foreach (String arg in ArgumentColumns) {
                // Values are read from the row by column name in ArgumentColumns order, so item 0
                // fills {0} in the statement strings.
                items[indx] = row[arg];
                if (items[indx] == null) {
                    // E.g. a null int column becomes 0 and a null bool becomes false; a null
                    // string column stays null, which String.Format writes as an empty string.
                    col = TableModel[arg];
                    if (col.DataType == typeof(int))
                        items[indx] = 0;
                    else if (col.DataType == typeof(bool))
                        items[indx] = false;
                    else if (col.DataType == typeof(String))
                        items[indx] = null;
                    else
                        items[indx] = string.Empty;
                }
                indx++;
            }
            return items;
        }

        /// <summary>
        /// Double the single quotes in string arguments so they stay inside their SQL literals.
        /// </summary>
        static Object[] EscapeArguments(Object[] items)
        {
            // Only string items change, e.g. it's becomes it''s; numbers, bools and nulls pass
            // through, and the array is changed in place and returned.
            for (int i = 0; i < items.Length; i++) {
                String s = items[i] as String;
                if (s != null)
                    items[i] = s.Replace("'", "''");
            }
            return items;
        }

        public bool InsertRow(SQLiteDatabaseBase db, SecurityDataRow row)
        {
            bool success = false;

            Object[] items = EscapeArguments(GetArgumentValues(row));

            // String.Format throws FormatException if InsertString has a placeholder index at or
            // beyond the number of ArgumentColumns.
            String query = String.Format(this.InsertString, items);
            SQLiteResultSet result = db.Query(query);
            // Success means a result came back with ErrorCode 0; unlike Query, a failure here
            // shows no message box.
            if (result != null && result.ErrorCode == 0)
                success = true;
            return success;
        }

        public bool UpdateRow(SQLiteDatabaseBase db, SecurityDataRow row)
        {
            bool success = false;

            Object[] items = EscapeArguments(GetArgumentValues(row));

            String query = String.Format(this.UpdateString, items);
            SQLiteResultSet result = db.Query(query);
            if (result != null && result.ErrorCode == 0)
                success = true;
            return success;
        }

        public bool UpdateOrInsertRow(SQLiteDatabaseBase db, DataGridViewRow gridrow, SecurityDataRow row)
        {
            bool success;

            // IsNew is cleared only after a successful insert, so a failed insert is tried as an
            // insert again next time.
            if (row.IsNew) {
                success = this.InsertRow(db, row);
                if (success)
                    row.IsNew = false;
            } else
                success = this.UpdateRow(db, row);

            return success;
        }

        public bool DeleteDatabaseRow(SQLiteDatabaseBase db, DataGridViewRow gridrow, SecurityDataRow row)
        {
            bool success = false;

            Object[] items = new Object[ArgumentColumns.Count];
            // The first model row is the type sample: for a column whose value there is not a
            // string, a null argument becomes 0, while string columns keep null.
            SecurityDataRow typecheck = TableModel.Rows[0];
            int indx = 0;

            foreach (String arg in ArgumentColumns) {
                items[indx] = row[arg];
                if (!(typecheck[arg] is String)) {
                    if (items[indx] == null) {
                        items[indx] = 0;
                    }
                }
                indx++;
            }

            // Escaped in the same way as inserts and updates, then formatted into DeleteString.
            String query = String.Format(this.DeleteString, EscapeArguments(items));
            SQLiteResultSet result = db.Query(query);
            if (result != null && result.ErrorCode == 0)
                success = true;
            return success;
        }


        public void SaveColumnWidths()
        {
            if (!String.IsNullOrEmpty(RegistryColumnEntry)) {
                // Widths of all grid columns, hidden and select columns included, in column order,
                // e.g. 40,120,300.
                String[] widths = new String[Columns.Count];
                int indx = 0;
                foreach (DataGridViewColumn col in Columns) {
                    widths[indx++] = col.Width.ToString();
                }
                // CreateSubKey opens the key, or creates it when it is absent.
                RegistryKey rkey = Registry.CurrentUser.CreateSubKey("Software\\Valrotia\\Valrotia DataHub");
                if (rkey != null) {
                    rkey.SetValue(RegistryColumnEntry, String.Join(",", widths));
                    rkey.Close();
                }
            }
        }

        int DataGridViewLengthOf(Object spec)
        {
            // Turns a saved width into pixels: numeric text is rounded to an int, e.g. 120.6 gives
            // 121, while auto, * and text that does not parse all give 100.
            if (spec is String) {
                String s = (String)spec;
                if (s.Equals("auto", StringComparison.InvariantCultureIgnoreCase))
                    return 100;
                if (s.Equals("*"))
                    return 100;
                double d;
                if (Double.TryParse(s, out d))
                    return Convert.ToInt32(d);
            }
            return 100;
        }


        public void RestoreColumnWidths()
        {
            if (!String.IsNullOrEmpty(RegistryColumnEntry)) {
                RegistryKey rkey = Registry.CurrentUser.OpenSubKey("Software\\Valrotia\\Valrotia DataHub");
                if (rkey != null) {
                    Object value = rkey.GetValue(RegistryColumnEntry);
                    if (value is String) {
                        // Widths are applied by position; saved entries beyond the column count
                        // are ignored, and columns with no entry keep their width.
                        String[] widths = ((String)value).Split(new char[] { ',', ' ' });
                        int indx = 0;
                        foreach (String width in widths) {
                            if (Columns.Count > indx && width != null)
                                Columns[indx].Width = DataGridViewLengthOf(width);
                            indx++;
                        }
                    }
                    rkey.Close();
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The container created in InitializeComponent is disposed before the base grid.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            components = new Container();
        }
    }
}
