/*
 * Shows the result of a SQLite query in a DataGridView, grouped under collapsible separator rows,
 * and writes row edits back to the database through composite-format SQL strings.
 * UpdateFromDatabase gets a result set from a DataSetRequested subscriber or by running
 * QueryString, wraps it in a SecurityTableModel keyed by GroupColumnName, and hands it to
 * FillGridWithData, which builds the columns on its first call and binds the model through a
 * BindingSource. Grid event handlers are detached while filling and reattached afterwards, and
 * turn grid activity into DataRowChanged, DataRowDeleting and DataRowSelected events carrying the
 * model row at the same index as the grid row. InsertRow, UpdateRow and DeleteDatabaseRow fill
 * their format strings with the row's ArgumentColumns values. Column widths persist as a
 * comma-separated per-user registry value named by RegistryColumnEntry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Valrotia;
using Valrotia.Systems;
using Valrotia.Utilities;
using System.Drawing.Drawing2D;
using Microsoft.Win32;

namespace Plugin_Security
{
    public partial class SecurityDataGrid : DataGridView
    {
        /// <summary>
        /// Handlers receive the grid as sender and args pairing a grid row with the model row at
        /// the same index.
        /// </summary>
        public delegate void DataRowChangedDelegate(object grid, DataRowChangedEventArgs e);
        /// <summary>
        /// A DataSetRequested subscriber can set args.ResultSet to supply the data instead of the
        /// grid running QueryString itself.
        /// </summary>
        public delegate void DataSetRequestedDelegate(object grid, DataSetRequestedEventArgs e);

        public event DataRowChangedDelegate DataRowChanged;
        public event DataRowChangedDelegate DataRowDeleting;
        public event DataRowChangedDelegate DataRowSelected;
        public event DataSetRequestedDelegate DataSetRequested;
        public event EventHandler UpdateFromDatabaseComplete;

        /// <summary>
        /// Every handler indexes TableModel.Rows with grid row indices, so TableModel must be set
        /// before the event handlers are attached by FillGridWithData.
        /// </summary>
        public SQLiteResultSet DataSet;
        public SecurityTableModel TableModel;

        public List<string> EditableColumns;
        /// <summary>
        /// The order of ArgumentColumns fixes the placeholder numbers: the first name fills {0},
        /// the second {1}, and so on, in InsertString, UpdateString and DeleteString.
        /// </summary>
        public List<string> ArgumentColumns;
        /// <summary>
        /// Names of model columns that are created but set invisible during the first layout.
        /// </summary>
        public List<string> HiddenColumns;

        /// <summary>
        /// When true, the first layout adds a checkbox column named "Select", bound to IsSelected,
        /// ahead of the model's columns.
        /// </summary>
        public bool HaveSelectColumn;
        public string QueryString;
        public string UpdateString;
        public string InsertString;
        public string DeleteString;

        /// <summary>
        /// An empty or null entry name turns off both saving and restoring of column widths.
        /// </summary>
        public string RegistryColumnEntry;
        /// <summary>
        /// Rows sharing a value in this column form one group, and that value is the text drawn on
        /// the group's separator row.
        /// </summary>
        public string GroupColumnName;

        /// <summary>
        /// Created only during the first layout; later fills reuse it and just replace its
        /// DataSource.
        /// </summary>
        private BindingSource model;
        /// <summary>
        /// Stays true until the first FillGridWithData finishes, so columns are built only once; a
        /// later model with different columns is shown with the original column layout.
        /// </summary>
        private bool _DoingLayout = true;
        /// <summary>
        /// Set while filling so the change handlers do not report values written by the grid
        /// itself.
        /// </summary>
        private bool _UpdatingFromData = false;

        public SecurityDataGrid()
            : base()
        {
            // No grid event handlers are attached here; they are first attached at the end of
            // FillGridWithData.
            _DoingLayout = true;
            InitializeComponent();

            // Created empty so Contains and iteration work even if a caller never fills them.
            EditableColumns = new List<string>();
            ArgumentColumns = new List<string>();
            HiddenColumns = new List<string>();
        }

        public void UpdateFromDatabase(SQLiteDatabaseBase db)
        {
            // Cleared first so a previous result is not reused when no subscriber supplies one.
            DataSet = null;

            if (DataSetRequested != null)
            {
                DataSetRequestedEventArgs args = new DataSetRequestedEventArgs(QueryString);
                DataSetRequested(this, args);
                DataSet = args.ResultSet;
            }

            // Also reached when a subscriber leaves ResultSet null; Query then shows a message on
            // failure but still returns whatever it got.
            if (DataSet == null)
            {
                DataSet = Query(db, QueryString);
            }
            TableModel = new SecurityTableModel(DataSet, GroupColumnName);
            FillGridWithData(TableModel);

            if (UpdateFromDatabaseComplete != null) UpdateFromDatabaseComplete(this, new EventArgs());
        }

        /// <summary>
        /// Finds a grid column by exact, case-sensitive name, returning null when none matches.
        /// </summary>
        private DataGridViewColumn this[string colname]
        {
            get
            {
                foreach (DataGridViewColumn c in Columns)
                    if (c.Name.Equals(colname)) return c;
                return null;
            }
        }

        /// <summary>
        /// Returns null instead of throwing for any index outside the model, for example -1 when no
        /// row is current.
        /// </summary>
        public SecurityDataRow GetModelRow(int indx)
        {
            if (TableModel == null || TableModel.Rows == null || indx >= TableModel.Rows.Count || indx < 0)
                return null;
            return TableModel.Rows[indx];
        }

        public SecurityTableColumn GetModelColumn(int indx)
        {
            if (TableModel == null || TableModel.Columns == null || indx >= TableModel.Columns.Count || indx < 0)
                return null;
            return TableModel.Columns[indx];
        }

        void ReportError(string s)
        {
            MessageBox.Show(s);
        }

        /// <summary>
        /// Shows a message box when the result is null or carries a nonzero ErrorCode, yet returns
        /// the result either way, so callers must check it themselves.
        /// </summary>
        private SQLiteResultSet Query(SQLiteDatabaseBase db, string queryString)
        {
            SQLiteResultSet set = null;

            set = null;
            set = db.Query(queryString);
            if (set == null)
            {
                ReportError("Error during database query");
            }
            else if (set.ErrorCode != 0)
            {
                ReportError("Error during database query: " + set.ErrorCode + ": " + set.ErrorMessage);
            }
            return set;
        }

        private SQLiteResultSet AQuery(SQLiteDatabaseBase db, string queryString)
        {
            return Query(db, queryString);
        }

        /// <summary>
        /// Removal with new delegate instances works because delegates compare equal by target and
        /// method; callers must alternate false and true, since two calls with true would attach
        /// every handler twice.
        /// </summary>
        private void HandleEvents(bool on)
        {
            if (on)
            {
                // Add in hooks for the events we need to monitor.
                this.CurrentCellDirtyStateChanged += new EventHandler(grid_CurrentCellDirtyStateChanged);
                this.CellValueChanged += new DataGridViewCellEventHandler(grid_CellValueChanged);

                this.RowsAdded += new DataGridViewRowsAddedEventHandler(OnRowsAdded);
                this.RowsRemoved += new DataGridViewRowsRemovedEventHandler(OnRowsRemoved);

                this.KeyDown += new KeyEventHandler(grid_KeyDown);
                this.CurrentCellChanged += new EventHandler(grid_CurrentChanged);
                this.RowPrePaint += new DataGridViewRowPrePaintEventHandler(grid_RowPrePaint);
                this.MouseDown += new MouseEventHandler(grid_MouseDown);
            }
            else
            {
                CurrentCellDirtyStateChanged -= new EventHandler(grid_CurrentCellDirtyStateChanged);
                this.CellValueChanged -= new DataGridViewCellEventHandler(grid_CellValueChanged);

                this.RowsAdded -= new DataGridViewRowsAddedEventHandler(OnRowsAdded);
                this.RowsRemoved -= new DataGridViewRowsRemovedEventHandler(OnRowsRemoved);

                this.KeyDown -= new KeyEventHandler(grid_KeyDown);
                this.CurrentCellChanged -= new EventHandler(grid_CurrentChanged);
                this.RowPrePaint -= new DataGridViewRowPrePaintEventHandler(grid_RowPrePaint);
                this.MouseDown -= new MouseEventHandler(grid_MouseDown);
            }
        }

        /// <summary>
        /// Finds the row under the pointer by testing each row's display rectangle; rows not on
        /// screen have an empty rectangle and never match.
        /// </summary>
        void grid_MouseDown(object sender, MouseEventArgs e)
        {
            // Look for clicks on separator rows
            int indx = -1;
            foreach (DataGridViewRow grow in Rows)
            {
                Rectangle r = GetRowDisplayRectangle(grow.Index, true);
                if (r.Contains(e.Location))
                {
                    indx = grow.Index;
                }
            }
            // Only left clicks on rows that have a model row count; a grid row beyond the model,
            // such as the new-row line, is ignored.
            if (indx != -1
                && indx < TableModel.Rows.Count
                && e.Button == MouseButtons.Left)
            {
                SecurityDataRow datarow = TableModel.Rows[indx];

                if (datarow.IsSeparator)
                {
                    datarow.IsExpanded = !datarow.IsExpanded;
                    foreach (DataGridViewRow grow in Rows)
                    {
                        if (grow.Index != indx)
                        {
                            // The current cell is cleared from any other row so that rows about to
                            // be hidden do not hold it, since the grid cannot hide the row
                            // containing the current cell.
                            if (CurrentCell != null && grow.Index == CurrentCell.RowIndex)
                                CurrentCell = null;
                            string groupname = grow.Cells[GroupColumnName].Value as string;
                            // Only rows whose group value matches the separator's are shown or
                            // hidden; the separator itself is skipped by the index check and stays
                            // visible.
                            if (groupname != null && groupname.Equals(datarow[GroupColumnName]))
                            {
                                grow.Visible = datarow.IsExpanded;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Separator rows are drawn entirely here and marked Handled so the grid skips its own
        /// painting for them; all other rows are painted normally.
        /// </summary>
        private void grid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            e.Handled = false;
            if (TableModel.Rows.Count > e.RowIndex)
            {
                SecurityDataRow c = TableModel.Rows[e.RowIndex];
                if (c.IsSeparator)
                {
                    DataGridViewRow row = Rows[e.RowIndex];
                    DataGridViewCellStyle bgstyle = row.DefaultCellStyle;

                    bgstyle.BackColor = Color.FromArgb(0xff, 0xcb, 0xe6, 0xff);
                    bgstyle.Font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold);
                    bgstyle.ForeColor = Color.DarkBlue;
                    // Matching selection colours to the normal ones keeps a selected separator
                    // looking unselected, and the read-only cells below stop it from being edited.
                    bgstyle.SelectionBackColor = bgstyle.BackColor;
                    bgstyle.SelectionForeColor = bgstyle.ForeColor;

                    foreach (DataGridViewCell datacell in row.Cells)
                        datacell.ReadOnly = true;

                    e.Graphics.FillRectangle(new SolidBrush(bgstyle.BackColor), e.RowBounds);

                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    // The expander circle is inset by 3 pixels on every side; for a row 22 pixels
                    // high it is a 16 by 16 circle at X+3, Y+3.
                    int yoffset = 3;
                    Rectangle r = new Rectangle(e.RowBounds.X + yoffset, e.RowBounds.Y + yoffset, e.RowBounds.Height - yoffset * 2, e.RowBounds.Height - yoffset * 2);
                    GraphicsPath p = new GraphicsPath();
                    p.AddEllipse(r);
                    PathGradientBrush brush = new PathGradientBrush(p);

                    brush.CenterColor = Color.White;
                    brush.SurroundColors = new Color[] { Color.LightBlue };

                    e.Graphics.FillPath(brush, p);
                    e.Graphics.DrawPath(new Pen(Color.SteelBlue, 1), p);
                    e.Graphics.DrawRectangle(new Pen(Color.SteelBlue, 1), e.RowBounds);

                    Pen linepen = new Pen(Color.DarkBlue);

                    float x = r.X;
                    float y = r.Y;
                    float w = r.Width;
                    float h = r.Height;
                    linepen.Width = 2;
                    // The horizontal bar is always drawn and the vertical one only while
                    // collapsed, giving a minus or a plus; with a 16 pixel circle the bar runs
                    // from x+4 to x+12 at y+8.
                    e.Graphics.DrawLine(linepen, x + w / 4, y + h / 2, x + w * 3 / 4, y + h / 2);
                    if (!c.IsExpanded)
                        e.Graphics.DrawLine(linepen, x + w / 2, y + h / 4, x + w / 2, y + h * 3 / 4);

                    StringFormat format = new StringFormat();
                    Font font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
                    font = new Font(bgstyle.Font, FontStyle.Bold);
                    format.LineAlignment = StringAlignment.Center;

                    SolidBrush tbrush = new SolidBrush(Color.DarkBlue);


                    // Text starts 5 pixels right of the circle and runs to the row's right edge;
                    // with the 16 pixel circle r.X becomes X+24 and the width RowBounds.Width-24.
                    r.X += r.Width + 5;
                    r.Width = e.RowBounds.Width - (r.X - e.RowBounds.X);
                    e.Graphics.DrawString(c[GroupColumnName] as string, font, tbrush, r, format);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Also called directly at the end of FillGridWithData so listeners see the current row
        /// after a reload.
        /// </summary>
        private void grid_CurrentChanged(object sender, EventArgs e)
        {
            if (CurrentRow != null)
            {
                SecurityDataRow r = TableModel.Rows[CurrentRow.Index];
                if (DataRowSelected != null)
                {
                    DataRowSelected(this, new DataRowChangedEventArgs(CurrentRow, r));
                }
            }
        }

        /// <summary>
        /// Delete only raises DataRowDeleting and marks the key handled so the grid does not
        /// process it further; removing the row is up to the subscriber.
        /// </summary>
        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Delete && AllowUserToDeleteRows && DataRowDeleting != null && CurrentRow != null)
            {
                SecurityDataRow r = TableModel.Rows[CurrentRow.Index];
                DataRowChangedEventArgs args = new DataRowChangedEventArgs(CurrentRow, r);
                DataRowDeleting(this, args);
                e.Handled = true;
            }
        }

        private void OnRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
        }

        /// <summary>
        /// When the reported start equals the model's row count, the rows were appended at the end,
        /// so the range is moved back by RowCount: with 10 model rows, RowIndex 10 and RowCount 1
        /// initialize row 9, while RowIndex 3 and RowCount 2 give rows 3 and 4.
        /// </summary>
        private void OnRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            int beg = e.RowIndex, end = e.RowIndex + e.RowCount;

            if (e.RowIndex == TableModel.Rows.Count)
            {
                beg = e.RowIndex - e.RowCount;
                end = e.RowIndex;
            }
            if (beg >= 0)
            {
                for (int i = beg; i < end; i++)
                {
                    object[] vals = new object[TableModel.Columns.Count];
                    // Only rows still flagged as new are initialized, each with one null value per
                    // model column.
                    if (TableModel.Rows[i].IsNew)
                    {
                        TableModel.Rows[i].Initialize(TableModel, vals);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fresh model from the result set, replacing TableModel, and fills the grid from
        /// it.
        /// </summary>
        public void FillGridWithData(SQLiteResultSet rs)
        {
            TableModel = new SecurityTableModel(rs, GroupColumnName);
            FillGridWithData(TableModel);
        }

        public void FillGridWithData(SecurityTableModel datamodel)
        {
            try
            {
                _UpdatingFromData = true;
                HandleEvents(false);

                if (_DoingLayout)
                {
                    int cnt = datamodel.Columns.Count;
                    bool isselect = HaveSelectColumn;

                    AutoGenerateColumns = false;
                    if (HaveSelectColumn)
                    {
                        DataGridViewColumn c = new DataGridViewCheckBoxColumn();
                        c.Name = "Select";
                        c.HeaderText = c.Name;
                        SelectionMode = DataGridViewSelectionMode.CellSelect;
                        Columns.Add(c);
                        c.DataPropertyName = "IsSelected";
                        c.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                    }
                    int index = 0;
                    foreach (SecurityTableColumn col in datamodel.Columns)
                    {
                        DataGridViewColumn acol = null;
                        // The column type is taken from the first row's value: a bool gives a
                        // checkbox column, anything else a text column, and with no rows every
                        // column is text.
                        if (datamodel.Rows.Count > 0 && datamodel.Rows[0][index] is bool)
                        {
                            acol = new DataGridViewCheckBoxColumn();
                        }
                        if (acol == null)
                        {
                            acol = new DataGridViewTextBoxColumn();
                        }
                        acol.Name = col.Name;
                        acol.HeaderText = col.ColumnHeader;
                        // Columns bind by position to properties named Item0, Item1 and so on of
                        // the bound rows, except a column named Password, which binds to a
                        // property named Password.
                        acol.DataPropertyName = "Item" + index;
                        if (acol.Name.Equals("Password"))
                        {
                            acol.DataPropertyName = "Password";
                        }
                        Columns.Add(acol);
                        if (HiddenColumns.Contains(col.Name))
                        {
                            acol.Visible = false;
                        }
                        index++;
                    }
                    model = new BindingSource();
                    
                    
                }
                // Every call rebinds the same BindingSource to the new model; the grid's own
                // DataSource is set only during the first layout.
                model.DataSource = datamodel;
                datamodel.GroupColumnName = GroupColumnName;
                // When the model has a Password column its index is recorded on the model.
                SecurityTableColumn stcol = datamodel["Password"];
                if (stcol != null)
                    datamodel.PasswordIndex = stcol.Index;
                if (_DoingLayout)
                {
                    DataSource = model;
                    // Widths are restored after the columns exist, so the saved list applies in
                    // column order, the Select column included when present.
                    RestoreColumnWidths();
                }
                _DoingLayout = false;

                // The last visible column takes up the remaining width but never shrinks below 50
                // pixels.
                DataGridViewColumn lastcol = Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                lastcol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                lastcol.MinimumWidth = 50;
            }
            finally
            {
                // Done in finally so handlers are reattached and listeners refreshed even when
                // filling throws.
                _UpdatingFromData = false;
                HandleEvents(true);
                // Force dependent panes to update.
                OnCurrentCellChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Reports edits by the model row of the current row, not the row given in e.
        /// </summary>
        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!_UpdatingFromData)
            {
                SecurityDataRow r = TableModel.Rows[CurrentRow.Index];
                if (DataRowChanged != null)
                {
                    DataRowChanged(this, new DataRowChangedEventArgs(CurrentRow, r));
                }
            }
        }

        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (!_UpdatingFromData)
            {
                SecurityDataRow r = TableModel.Rows[CurrentRow.Index];
                // Checkbox cells are committed as soon as they turn dirty, so a toggle raises
                // CellValueChanged at once instead of waiting until the user leaves the cell.
                if (CurrentCell.ValueType == typeof(System.Boolean))
                {
                    if (!CommitEdit(DataGridViewDataErrorContexts.Commit))
                        MessageBox.Show("Commit failed");
                }
            }
        }

        /// <summary>
        /// Sets ReadOnly on every grid column whose name matches exactly.
        /// </summary>
        private void SetEditable(string colname, bool onoff)
        {
            SecurityTableColumn col = TableModel[colname];

            foreach (DataGridViewColumn c in Columns)
            {
                if (c.Name.Equals(colname))
                {
                    c.ReadOnly = !onoff;
                }
            }
        }

        private object[] ArgumentsFromRow(SecurityDataRow row)
        {
            object[] args = new object[ArgumentColumns.Count];
            int index = 0;
            SecurityTableColumn col;
            foreach (string colname in ArgumentColumns)
            {
                args[index] = row[colname];
                // Null values become a default by column type: 0 for UInt64, false for Boolean, an
                // empty string otherwise, while DateTime stays null, which string.Format writes as
                // empty text.
                if (args[index] == null)
                {
                    col = TableModel[colname];
                    if (col.DataType == typeof(System.UInt64))
                        args[index] = 0;
                    else if (col.DataType == typeof(System.Boolean))
                        args[index] = false;
                    else if(col.DataType == typeof(System.DateTime))
                        args[index] = null;
                    else
                        args[index] = string.Empty;
                }
                index++;
            }
            return args;
        }

        /// <summary>
        /// Doubles single quotes in string arguments, so it's becomes it''s; other values are left
        /// alone, and the array passed in is changed and returned.
        /// </summary>
        private static object[] EscapeArguments(object[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string s = args[i] as string;
                if (s != null)
                    args[i] = s.Replace("'", "''");
            }
            return args;
        }

        /// <summary>
        /// Success needs a non-null result with ErrorCode 0; unlike Query, no message box is shown
        /// on failure.
        /// </summary>
        public bool InsertRow(SQLiteDatabaseBase db, SecurityDataRow row)
        {
            bool success = false;
            object[] args = EscapeArguments(ArgumentsFromRow(row));
            string query = string.Format(InsertString, args);
            SQLiteResultSet result = db.Query(query);
            if (result != null && result.ErrorCode == 0)
                success = true;
            return success;
        }

        public bool UpdateRow(SQLiteDatabaseBase db, SecurityDataRow row)
        {
            bool success = false;
            object[] args = EscapeArguments(ArgumentsFromRow(row));
            string query = string.Format(UpdateString, args);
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
            if (row.IsNew)
            {
                success = InsertRow(db, row);
                if (success)
                    row.IsNew = false;
            }
            else
                success = UpdateRow(db, row);
            return success;
        }

        /// <summary>
        /// Requires at least one model row, since row 0 decides each column's type; null values in
        /// string columns stay null and are written by string.Format as empty text.
        /// </summary>
        public bool DeleteDatabaseRow(SQLiteDatabaseBase db, DataGridViewRow gridrow, SecurityDataRow row)
        {
            bool success = false;
            object[] args = new object[ArgumentColumns.Count];
            SecurityDataRow nulldata = TableModel.Rows[0]; // This is an empty row
            int index = 0;
            foreach (string colname in ArgumentColumns)
            {
                args[index] = row[colname];
                if (!(nulldata[colname] is string) && args[index] == null)
                    args[index] = 0; // Not a string, so probably a number.
                index++;
            }

            string query = string.Format(DeleteString, EscapeArguments(args));
            SQLiteResultSet result = db.Query(query);
            if (result != null && result.ErrorCode == 0)
                success = true;
            return success;
        }

        /// <summary>
        /// Saves the width of every column, hidden ones included, in column order, for example
        /// "40,120,100"; CreateSubKey creates the key if it does not exist.
        /// </summary>
        public void SaveColumnWidths()
        {
            if (string.IsNullOrEmpty(RegistryColumnEntry))
                return;
            string[] widths = new string[Columns.Count];
            int index = 0;
            foreach (DataGridViewColumn col in Columns)
            {
                widths[index++] = col.Width.ToString();
            }

            RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Valrotia\Valrotia DataHub");
            if (key != null)
            {
                key.SetValue(RegistryColumnEntry, string.Join(",", widths));
                key.Close();
            }
        }

        /// <summary>
        /// Returns 100 for "auto", "*", unparsable text or a non-string; a number is parsed with
        /// the current culture and converted to the nearest integer, so "87.6" gives 88.
        /// </summary>
        int ColumnValueFromObject(object o)
        {
            int value = 100;
            if (o is string)
            {
                string s = o as string;
                if (s.Equals("auto", StringComparison.InvariantCultureIgnoreCase))
                    return value;
                if (s.Equals("*"))
                    return value;
                double dblval;
                if (double.TryParse(s, out dblval))
                    return Convert.ToInt32(dblval);
            }
            return value;
        }

        /// <summary>
        /// Entries beyond the column count are ignored, columns beyond the list keep their width,
        /// and an empty entry, as between a comma and a space, counts as a column and gets 100.
        /// </summary>
        public void RestoreColumnWidths()
        {
            if (string.IsNullOrEmpty(RegistryColumnEntry))
                return;
            RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Valrotia\Valrotia DataHub");
            if (key != null)
            {
                Object o = key.GetValue(RegistryColumnEntry);
                if (o is string)
                {
                    string[] widths = (o as string).Split(new char[] { ',', ' ' });
                    int index = 0;
                    foreach (string w in widths)
                    {
                        if (Columns.Count > index && w != null)
                        {
                            Columns[index].Width = ColumnValueFromObject(w);
                        }
                        index++;
                    }
                }
                key.Close();
            }
        }

        /// <summary>
        /// Painting is left to the base grid; separator rows are drawn in grid_RowPrePaint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
    }
}
