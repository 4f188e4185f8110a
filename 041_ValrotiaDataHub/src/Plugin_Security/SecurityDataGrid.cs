/*
 * Loads a SQLite query into a SecurityTableModel, shows it through a BindingSource, and draws
 * group separator rows as headers that can be expanded or collapsed. UpdateFromDatabase first lets
 * a DataSetRequested subscriber supply the result set, falls back to running QueryString, then
 * builds the model and hands it to FillGridWithData. That method creates the columns only on its
 * first call and only rebinds on later calls. While it fills, the grid's handlers are detached and
 * _doNotApplyColumnStuff is set, so changes made by binding raise none of this class's events.
 * Edits, selection changes and key deletes are reported through events, and callers write back
 * with InsertRow, UpdateRow or DeleteDatabaseRow, which fill the SQL templates from
 * ArgumentColumns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Valrotia;

namespace Plugin_Security
{
    /// <summary>
    /// Handlers look up TableModel.Rows by grid row index, so grid rows and model rows are expected
    /// to stay in the same order and count.
    /// </summary>
    public class SecurityDataGrid : DataGridView
    {
        public delegate void DataRowChangedDelegate(object grid, DataRowChangedEventArgs e);
        public delegate void DataSetRequestedDelegate(object grid, DataSetRequestedEventArgs e);
        /// <summary>
        /// Result set from the last UpdateFromDatabase; it stays null if neither the event nor the
        /// query produced one.
        /// </summary>
        public SQLiteResultSet DataSet;
        public SecurityTableModel TableModel;

        public List<string> EditableColumns;
        /// <summary>
        /// Order matters: the value of the i-th name fills placeholder {i} of InsertString,
        /// UpdateString and DeleteString.
        /// </summary>
        public List<string> ArgumentColumns;
        /// <summary>
        /// Matched by exact name against model column names, and only when the columns are created
        /// on the first fill.
        /// </summary>
        public List<string> HiddenColumns;
        /// <summary>
        /// When set, the first fill adds a leading "Select" check box column bound to IsSelected,
        /// so grid column indices run one ahead of model column indices.
        /// </summary>
        public bool HaveSelectColumn;

        /// <summary>
        /// Composite format strings for string.Format; each placeholder takes a value prepared from
        /// ArgumentColumns.
        /// </summary>
        public string QueryString;
        public string UpdateString;
        public string InsertString;
        public string DeleteString;
        /// <summary>
        /// Registry value name for the saved widths; when null or empty, widths are neither saved
        /// nor restored.
        /// </summary>
        public string RegistryColumnEntry;
        /// <summary>
        /// Column whose value links rows to their separator row; expanding and collapsing compare
        /// this column's cell text.
        /// </summary>
        public string GroupColumnName;

        BindingSource bs;
        /// <summary>
        /// True until the first fill completes; it gates creating columns, the BindingSource,
        /// binding and restoring widths.
        /// </summary>
        bool showSelectAllColumns = true;
        /// <summary>
        /// Set during FillGridWithData so CellValueChanged and dirty-state handlers ignore changes
        /// made by binding.
        /// </summary>
        bool _doNotApplyColumnStuff;
        private System.ComponentModel.IContainer components;

        public event DataRowChangedDelegate DataRowChanged;
        public event DataRowChangedDelegate DataRowDeleting;
        public event DataRowChangedDelegate DataRowSelected;
        public event DataSetRequestedDelegate DataSetRequested;
        public event EventHandler UpdateFromDatabaseComplete;

        public SecurityDataGrid()
            : base()
        {
            InitializeComponent();

            EditableColumns = new List<string>();
            ArgumentColumns = new List<string>();
            HiddenColumns = new List<string>();
        }

        /// <summary>
        /// A subscriber that sets ResultSet replaces the query; otherwise QueryString runs on db,
        /// and either way the grid is rebuilt and UpdateFromDatabaseComplete is raised last.
        /// </summary>
        public void UpdateFromDatabase(SQLiteDatabaseBase db)
        {
            // Cleared first so a set from an earlier load is never reused when the subscriber
            // leaves ResultSet null.
            DataSet = null;
   
            if (DataSetRequested != null)
            {
                DataSetRequestedEventArgs e = new DataSetRequestedEventArgs(QueryString);
                DataSetRequested(this, e);
                DataSet = e.ResultSet;
            }

            if (DataSet == null)
            {
                DataSet = PerformQuery(db, QueryString);
            }
            TableModel = new SecurityTableModel(DataSet, GroupColumnName);
            FillGridWithData(TableModel);
            if (UpdateFromDatabaseComplete != null)
            {
                UpdateFromDatabaseComplete(this, new EventArgs());
            }
        }

        #region Properties
        /// <summary>
        /// Linear, case-sensitive search by column Name; returns null when no column matches.
        /// </summary>
        private DataGridViewColumn this[string colname]
        {
            get
            {
                foreach (DataGridViewColumn col in Columns)
                {
                    if (col.Name.Equals(colname))
                    {
                        return col;
                    }
                }
                return null;
            }
        }

        private DataGridViewColumn this[SecurityTableColumn tablecol]
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Returns null instead of throwing before any load or when out of range; with 5 model
        /// rows, index 5 or -1 gives null.
        /// </summary>
        public SecurityDataRow GetModelRow(int indx)
        {
            if (TableModel == null || TableModel.Rows == null || indx >= TableModel.Rows.Count || indx < 0)
            {
                return null;
            }
            return TableModel.Rows[indx];
        }

        /// <summary>
        /// Same bounds rule as GetModelRow, applied to the model's columns.
        /// </summary>
        public SecurityTableColumn GetModelColumn(int indx)
        {
            if (TableModel == null || TableModel.Columns == null || indx >= TableModel.Columns.Count || indx < 0)
            {
                return null;
            }
            return TableModel.Columns[indx];            
        }
        #endregion
        #region Private Functions
        #region Debug
        private void DebugMessage(string s)
        {
            MessageBox.Show(s);
        }
        #endregion
        /// <summary>
        /// A null result or a non-zero ErrorCode shows a message box, but the result is returned
        /// unchanged, so callers may receive a failed set.
        /// </summary>
        private SQLiteResultSet PerformQuery(SQLiteDatabaseBase db, string query)
        {
            SQLiteResultSet rs = null;
            rs = db.Query(query);
            if (rs != null) {
                if (rs.ErrorCode != 0)
                {
                    DebugMessage("Error during database query: " + rs.ErrorCode + ": " + rs.ErrorMessage);
                }
            }
            else
            {
                DebugMessage("Error during database query: no result");
            }
            return rs;
        }

        private SQLiteResultSet FillGridWithDataSetInt(SQLiteDatabaseBase db, string query)
        {
            SQLiteResultSet rs = null;
            rs = PerformQuery(db, query);
            return rs;
        }
        
        /// <summary>
        /// FillGridWithData calls this with false and then true, so handlers never stack; removing
        /// with new delegate instances works because delegates compare by target and method, and
        /// removing an absent handler does nothing.
        /// </summary>
        private void AddEventHandlers(bool turnon)
        {
            if (turnon) {
                CurrentCellDirtyStateChanged += new EventHandler(OnShowCelCombobox);
                
                CellValueChanged += new DataGridViewCellEventHandler(OnCellValueChanged);
                RowsAdded += new DataGridViewRowsAddedEventHandler(OnRowAdded);
                RowsRemoved += new DataGridViewRowsRemovedEventHandler(OnRowsRemoved);
                KeyDown += new KeyEventHandler(SecurityDataGrid_KeyDown);
                CurrentCellChanged += new EventHandler(SecumlataGrid_CurrentChanged);
                RowPrePaint += new DataGridViewRowPrePaintEventHandler(SecurityDataGrid_RowPrePaint);
                MouseDown += new MouseEventHandler(SecurityDataGrid_MouseDown);
            }
            else {
                CurrentCellDirtyStateChanged -= new EventHandler(OnShowCelCombobox);
                CellValueChanged -= new DataGridViewCellEventHandler(OnCellValueChanged);
                RowsAdded -= new DataGridViewRowsAddedEventHandler(OnRowAdded);
                RowsRemoved -= new DataGridViewRowsRemovedEventHandler(OnRowsRemoved);
                KeyDown -= new KeyEventHandler(SecurityDataGrid_KeyDown);
                CurrentCellChanged -= new EventHandler(SecumlataGrid_CurrentChanged);
                RowPrePaint -= new DataGridViewRowPrePaintEventHandler(SecurityDataGrid_RowPrePaint);
                MouseDown -= new MouseEventHandler(SecurityDataGrid_MouseDown);
            }
        }

        /// <summary>
        /// Left-click hit test: every row's displayed rectangle is checked and the last one
        /// containing the point wins; clicking a separator flips IsExpanded and shows or hides the
        /// rows of its group.
        /// </summary>
        void SecurityDataGrid_MouseDown(object sender, MouseEventArgs e)
        {
            int indx = -1;
            foreach (DataGridViewRow row in Rows)
            {
                Rectangle r = GetRowDisplayRectangle(row.Index, true);
                if (r.Contains(e.Location))
                {
                    indx = row.Index;
                }
            }

            if (indx != -1 && indx < TableModel.Rows.Count && e.Button == MouseButtons.Left)
            { 
                SecurityDataRow dataRow = TableModel.Rows[indx];
                if (dataRow.IsSeparator)
                {
                    dataRow.IsExpanded = !dataRow.IsExpanded;
                    foreach (DataGridViewRow otherRow in Rows)
                    {
                        if (otherRow.Index != indx)
                        {
                            // DataGridView refuses to hide the row holding the current cell, so
                            // the current cell is cleared before that row's visibility changes.
                            if (CurrentCell != null && otherRow.Index == CurrentCell.RowIndex)
                            {
                                CurrentCell = null;
                            }
                            // The grid must have a column named GroupColumnName; rows whose cell
                            // is not a string are never hidden or shown, and the separator itself
                            // is skipped by the index check.
                            string str = otherRow.Cells[GroupColumnName].Value as string;
                            if (str != null && str.Equals(dataRow[GroupColumnName] as string))
                            {
                               otherRow.Visible = dataRow.IsExpanded;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Separator rows are drawn entirely here and Handled stops default painting; other rows,
        /// and grid rows beyond the model such as the new-row line, paint normally.
        /// </summary>
        void SecurityDataGrid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            e.Handled = false;

            if (TableModel.Rows.Count <= e.RowIndex) { }
            else
            {
                SecurityDataRow dataRow = TableModel.Rows[e.RowIndex];
                if (dataRow.IsSeparator)
                {
                    DataGridViewRow row = Rows[e.RowIndex];
                    DataGridViewCellStyle cellStyle = row.DefaultCellStyle;

                    // Selection colours equal the normal ones so a selected separator looks
                    // unchanged, and its cells become read-only.
                    cellStyle.BackColor = Color.FromArgb(255, 203, 230, 255);
                    cellStyle.Font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold);
                    cellStyle.ForeColor = Color.DarkBlue;
                    cellStyle.SelectionBackColor = cellStyle.BackColor;
                    cellStyle.SelectionForeColor = cellStyle.ForeColor;

                    foreach (DataGridViewCell cel in row.Cells)
                    {
                        cel.ReadOnly = true;
                    }

                    e.Graphics.FillRectangle(new SolidBrush(cellStyle.BackColor), e.RowBounds);
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


                    int width = 3;
                    // A square inset 3 pixels with side row height minus 6; a 22-pixel row gives a
                    // 16 by 16 circle at X+3, Y+3.
                    Rectangle r = new Rectangle(e.RowBounds.X + width, e.RowBounds.Y + width, e.RowBounds.Height - 2 * width, e.RowBounds.Height - 2 * width);

                    System.Drawing.Drawing2D.GraphicsPath pp = new System.Drawing.Drawing2D.GraphicsPath();
                    pp.AddEllipse(r);
                    System.Drawing.Drawing2D.PathGradientBrush brush = new System.Drawing.Drawing2D.PathGradientBrush(pp);
                    brush.CenterColor = Color.White;
                    brush.SurroundColors = new Color[] { Color.LightBlue };
                    e.Graphics.FillPath(brush, pp);

                    e.Graphics.DrawPath(new Pen(Color.SteelBlue, 1), pp);
                    e.Graphics.DrawRectangle(new Pen(Color.SteelBlue, 1), e.RowBounds);

                    Pen pen = new Pen(Color.DarkBlue);
                    float x = r.X;
                    float y = r.Y;
                    float w = r.Width;
                    float h = r.Height;
                    pen.Width = 2;
                    // The horizontal bar spans the middle half of the circle; the vertical bar is
                    // added only when collapsed, turning the minus into a plus.
                    e.Graphics.DrawLine(pen, x + w / 4, y + h / 2, x + w * 3 / 4, y + h / 2);
                    if (!dataRow.IsExpanded)
                    {
                        e.Graphics.DrawLine(pen, x + w / 2, y + h / 4, x + w / 2, y + h * 3 / 4);
                    }

                    StringFormat format = new StringFormat();
                    Font font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
                    // Text uses the bold form of the separator's cell-style font set above.
                    font = new Font(cellStyle.Font, FontStyle.Bold);

                    format.LineAlignment = StringAlignment.Center;
                    SolidBrush textBrush = new SolidBrush(Color.DarkBlue);

                    // The text box starts 5 pixels right of the circle and runs to the row's right
                    // edge; with 22-pixel rows it starts at X+24 and is 24 pixels narrower than
                    // the row.
                    r.X += r.Width + 5;
                    r.Width = e.RowBounds.Width - (r.X - e.RowBounds.X);

                    e.Graphics.DrawString(dataRow[GroupColumnName] as string, font, textBrush, r, format);

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Reports the model row at the same index as the new current grid row; nothing is raised
        /// when there is no current row.
        /// </summary>
        void SecumlataGrid_CurrentChanged(object sender, EventArgs e)
        {
            if (CurrentRow != null)
            {
                SecurityDataRow dataRow = TableModel.Rows[CurrentRow.Index];
                if (DataRowSelected != null)
                {
                    DataRowSelected(this, (new DataRowChangedEventArgs(CurrentRow, dataRow)));
                }
            }
        }

        void SecurityDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Key value 46 with deletion allowed and a subscriber present: the subscriber is told,
            // and Handled stops the grid from going on to remove the row itself.
            if (e.KeyValue == 46 && AllowUserToDeleteRows && DataRowDeleting != null && CurrentRow != null)
            {
                SecurityDataRow dataRow = TableModel.Rows[CurrentRow.Index];
                DataRowChangedEventArgs e1 = new DataRowChangedEventArgs(CurrentRow, dataRow);

                DataRowDeleting(this, e1);
                e.Handled = true;
            }
        }

        void OnRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        { }

        /// <summary>
        /// Marks model rows for grid rows that were added, calling Initialize with an array sized
        /// to the model's column count for each row flagged IsNew.
        /// </summary>
        void OnRowAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            int startRow = e.RowIndex;
            int endRow = e.RowIndex + e.RowCount;
            // When the added index equals the model row count, the range is taken to end there:
            // with 10 model rows, RowIndex 10 and RowCount 1 check row 9; otherwise RowIndex 3 and
            // RowCount 2 check rows 3 and 4.
            if (e.RowIndex == TableModel.Rows.Count)
            {
                startRow = e.RowIndex - e.RowCount;
                endRow = e.RowIndex;
            }
            if (startRow >= 0)
            {
                for (int i = startRow; i < endRow; ++i)
                {
                    object[] rowValues = new object[TableModel.Columns.Count];
                    if (TableModel.Rows[i].IsNew)
                    {
                        TableModel.Rows[i].Initialize(TableModel, rowValues);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the model straight from a result set, bypassing DataSetRequested and QueryString.
        /// </summary>
        public void FillGridWithData(SQLiteResultSet rs)
        {
            TableModel = new SecurityTableModel(rs, GroupColumnName);
            FillGridWithData(TableModel);
        }
        
        #region DataGrid methods
        /// <summary>
        /// The first call creates columns, a BindingSource and the binding; later calls only swap
        /// the BindingSource's data source, so the column layout from the first model is kept.
        /// </summary>
        public void FillGridWithData(SecurityTableModel datamodel)
        {
            try
            {
                _doNotApplyColumnStuff = true;
                AddEventHandlers(false);

                if (showSelectAllColumns)
                {
                    int cnt = datamodel.Columns.Count;
                    AutoGenerateColumns = false;
                    DataGridViewColumn column;
                    if (HaveSelectColumn)
                    {
                        column = new DataGridViewCheckBoxColumn();
                        column.Name = "Select";
                        column.HeaderText = column.Name;
                        // With a Select column the grid switches to cell selection.
                        SelectionMode = DataGridViewSelectionMode.CellSelect;
                        Columns.Add(column);
                        column.DataPropertyName = "IsSelected";
                        column.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                    }
                    int j = 0;
                    foreach(SecurityTableColumn col in datamodel.Columns)
                    {
                        column = null;
                        // A column's type comes from the first row's value at the same index: a
                        // bool gives a check box column, and an empty model makes every column a
                        // text box.
                        if (datamodel.Rows.Count > 0 && datamodel.Rows[0][j] is bool)
                        {
                            column = new DataGridViewCheckBoxColumn();
                        }
                        if (column == null)
                        {
                            column = new DataGridViewTextBoxColumn();
                        }
                        column.Name = col.Name;
                        column.HeaderText = col.ColumnHeader;
                        // Binds to the row property "Item" followed by the model index, so the
                        // third model column binds to Item2; the Password column binds to a
                        // property named Password.
                        column.DataPropertyName = "Item" + j;
                        if (column.Name.Equals("Password"))
                        {
                            column.DataPropertyName = "Password";
                        }
                        Columns.Add(column);
                        if(HiddenColumns.Contains(col.Name))
                        {
                            column.Visible = false;
                        }
                        j++;
                    }
                    // Created once; later fills reuse it.
                    bs = new BindingSource();
                }
                bs.DataSource = datamodel;
                datamodel.GroupColumnName = GroupColumnName;

                // PasswordIndex is refreshed on every fill whenever the model has a Password
                // column.
                SecurityTableColumn col1 = datamodel["Password"];
                if (col1 != null)
                {
                    datamodel.PasswordIndex = col1.Index;
                }
                if (showSelectAllColumns)
                {
                    DataSource = bs;
                    // Widths are restored after the columns exist, so saved widths match columns
                    // by position.
                    RestoreColumnWidths();
                }
                showSelectAllColumns = false;

                // The last visible column in display order (Mono's Columns.GetLastColumn finds none).
                DataGridViewColumn col2 = Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Last();
                // The last visible column fills the remaining width and never shrinks below 50
                // pixels.
                col2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                col2.MinimumWidth = 50;
            }
            finally
            {
                // In the finally block, so the flag is cleared and handlers come back even if
                // filling throws.
                _doNotApplyColumnStuff = false;
                AddEventHandlers(true);
                // Raises CurrentCellChanged so DataRowSelected reports the current row after each
                // reload.
                OnCurrentCellChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Raises DataRowChanged for user edits only, passing the current row rather than the row
        /// in e.
        /// </summary>
        void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!_doNotApplyColumnStuff)
            {
                // A tick counts once, with the value it committed: its check box ends the edit
                // here, so that leaving the cell does not commit the box's editing value again.
                if (IsCurrentCellInEditMode && CurrentCell is DataGridViewCheckBoxCell && CurrentCellAddress == new Point(e.ColumnIndex, e.RowIndex))
                {
                    CancelEdit();
                }
                SecurityDataRow dataRow = TableModel.Rows[CurrentRow.Index];
                if (DataRowChanged != null)
                {
                    DataRowChanged(this, (new DataRowChangedEventArgs(CurrentRow, dataRow)));
                }
            }
        }
        /// <summary>
        /// Commits a dirty Boolean cell at once so a tick raises CellValueChanged without the user
        /// leaving the cell; a failed commit shows a message box.
        /// </summary>
        void OnShowCelCombobox(object sender, EventArgs e)
        {
            if (_doNotApplyColumnStuff)
            {
                return;
            }

            SecurityDataRow dataRow = TableModel.Rows[CurrentRow.Index];
            if (CurrentCell.ValueType == typeof(System.Boolean))
            {
               // turn on checkboxes
                if (!CommitEdit(DataGridViewDataErrorContexts.Commit))
                {
                    MessageBox.Show("Commit failed");
                }
            }
        }

        /// <summary>
        /// Sets ReadOnly on every grid column with this exact name, so bEdit true makes it
        /// editable.
        /// </summary>
        private void EnableColumn(string colName, bool bEdit)
        {
            SecurityTableColumn col = TableModel[colName];
            foreach (DataGridViewColumn c in Columns)
            {
                if (c.Name.Equals(colName))
                {
                    c.ReadOnly = !bEdit;
                }
            }
        }

        /// <summary>
        /// Doubles each single quote in strings, so it's becomes it''s; values of other types are
        /// returned as they are.
        /// </summary>
        private static object EscapeSqlText(object value)
        {
            string s = value as string;
            if (s != null)
            {
                return s.Replace("'", "''");
            }
            return value;
        }

        /// <summary>
        /// One value per ArgumentColumns entry, in order; a null is replaced by a default from the
        /// model column's DataType, then text is quote-doubled.
        /// </summary>
        private object[] PrepareArguments(SecurityDataRow dataRow)
        {
            object[] rowValues = new object[ArgumentColumns.Count];
            SecurityTableColumn tableCol;
            int i = 0;
            foreach (string colName in ArgumentColumns)
            {
                rowValues[i] = dataRow[colName];
                if (rowValues[i] == null)
                {
                    tableCol = TableModel[colName];
                    if (tableCol.DataType == typeof(System.Int64))
                    {
                        // Int64 gives 0, Boolean gives false, DBNull stays null, and every other
                        // type gives an empty string.
                        rowValues[i] = 0;
                    }
                    else if (tableCol.DataType == typeof(System.Boolean))
                    {
                        rowValues[i] = false;
                    }
                    else if (tableCol.DataType == typeof(System.DBNull))
                    {
                        // A null argument formats as an empty string in string.Format.
                        rowValues[i] = null;
                    }
                    else
                    {
                        rowValues[i] = string.Empty;
                    }
                }
                rowValues[i] = EscapeSqlText(rowValues[i]);
                i++;
            }
            return rowValues;
        }

        /// <summary>
        /// True only when the query returns a set whose ErrorCode is 0; unlike PerformQuery it
        /// shows no message.
        /// </summary>
        public bool InsertRow(SQLiteDatabaseBase db, SecurityDataRow row)
        {
            bool b = false;
            object[] rowValues = PrepareArguments(row);
            string query = string.Format(InsertString, rowValues);
            SQLiteResultSet result = db.Query(query);
            if (result != null && result.ErrorCode == 0)
            {
                b = true;
            }

            return b;
        }

        public bool UpdateRow(SQLiteDatabaseBase db, SecurityDataRow row)
        {
            bool b = false;
            object[] rowValues = PrepareArguments(row);
            string query = string.Format(UpdateString, rowValues);

            SQLiteResultSet result = db.Query(query);
            if (result != null && result.ErrorCode == 0)
            {
                b = true;
            }
            return b;
        }

        /// <summary>
        /// IsNew picks INSERT or UPDATE; it is cleared only after a successful insert, so a failed
        /// insert is tried as an insert again next time.
        /// </summary>
        public bool UpdateOrInsertRow(SQLiteDatabaseBase db, DataGridViewRow gridrow, SecurityDataRow row)
        {
            bool b;
            if (row.IsNew)
            {
                b = InsertRow(db, row);
                if (b)
                {
                    row.IsNew = false;
                }
            }
            else
            {
                b = UpdateRow(db, row);
            }
            return b;
        }

        /// <summary>
        /// Builds arguments without PrepareArguments' defaults; the model's first row serves as the
        /// type sample, and a null in a column whose first-row value is not a string becomes 0, so
        /// TableModel.Rows[0] must exist.
        /// </summary>
        public bool DeleteDatabaseRow(SQLiteDatabaseBase db, DataGridViewRow gridrow, SecurityDataRow row)
        {
            bool b = false;
            object[] rowValues = new object[ArgumentColumns.Count];
            SecurityDataRow emptyRow = TableModel.Rows[0];
            int i = 0;
            foreach (string key in ArgumentColumns)
            {
                rowValues[i] = EscapeSqlText(row[key]);
                if (!(emptyRow[key] is string) && rowValues[i] == null)
                {
                    rowValues[i] = 0;
                }
                i++;
            }
            string query = string.Format(DeleteString, rowValues);
            SQLiteResultSet result = db.Query(query);
            if (result != null && result.ErrorCode == 0)
            {
                b = true;
            }
            return b;
        }
        #endregion

        #region Column Width Persistence
        /// <summary>
        /// Saves every column's width, hidden and Select columns included, in Columns order as one
        /// comma-joined string such as "120,80,200" under the current user's key, created if
        /// absent.
        /// </summary>
        public void SaveColumnWidths()
        {
            if (!string.IsNullOrEmpty(RegistryColumnEntry))
            {
                string[] widths = new string[Columns.Count];
                int i = 0;
                foreach (DataGridViewColumn col in Columns)
                {
                    widths[i++] = col.Width.ToString();
                }
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Valrotia\Valrotia DataHub");
                if (key != null)
                {
                    key.SetValue(RegistryColumnEntry, String.Join(",", widths));
                    key.Close();
                }
            }
        }

        /// <summary>
        /// "auto", "*", text that fails Double.TryParse in the current culture, and non-strings all
        /// give 100; numbers round through Convert.ToInt32, so "80.6" gives 81 and "80.5" gives 80.
        /// </summary>
        private int ParseStringAsWidth(object s)
        {
            double value;
            int def = 100;
            if (s is String)
            {
                string ss = (String)s;
                if (ss.Equals("auto", StringComparison.InvariantCultureIgnoreCase))
                {
                    return def;
                }
                else if (ss.Equals("*"))
                {
                    return def;
                }
                else if (Double.TryParse(ss, out value))
                {
                    return Convert.ToInt32(value);
                }
            }
            return def;
        }

        /// <summary>
        /// Applies saved widths by position; extra entries are ignored and columns without an entry
        /// keep their width, and a value that is not a string or a missing key leaves all widths
        /// unchanged.
        /// </summary>
        public void RestoreColumnWidths()
        {
            if (!string.IsNullOrEmpty(RegistryColumnEntry))
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Valrotia\Valrotia DataHub");
                if (key != null)
                {
                    object o = key.GetValue(RegistryColumnEntry);
                    if (o is string)
                    {
                        string[] widths = (o as string).Split(new char[] { ',', ' ' });
                        int i = 0;
                        foreach (string width in widths)
                        {
                            if (Columns.Count > i && width != null)
                            {
                                Columns[i].Width = ParseStringAsWidth(width);
                            }
                            i++;
                        }
                    }
                    key.Close();
                }
            }
        }
        #endregion

        #region Drawing
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Disposes the component container before the base grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
