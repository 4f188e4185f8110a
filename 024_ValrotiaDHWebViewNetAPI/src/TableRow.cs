/*
 * Stores one table row as an observable list of cell values, indexed by column position. The
 * owning TableData's column list resolves column names and decides how wide a new row starts.
 */
using System.Collections.ObjectModel;
namespace Valrotia.DHWebViewNetAPI
{
    public class TableRow : ObservableCollection<object>
    {
        /// <summary>
        /// The owning table supplies column lookups, column defaults and the column comparison used
        /// in Equals.
        /// </summary>
        private TableData Data;

        /// <summary>
        /// Adds one DefaultValue per column that exists at construction time. A later change to the
        /// table's columns does not resize existing rows.
        /// </summary>
        public TableRow(TableData data)
        {
            Data = data;
            foreach (TableColumn column in Data.Columns)
            {
                Add(column.DefaultValue());
            }
        }

        public bool ContainsColumn(string name)
        {
            return Data.GetColumnIndex(name) != -1;
        }

        /// <summary>
        /// Resolves the name through GetColumnIndex, so a column name wins and a numeric string
        /// falls back to a position: row["1"] reaches index 1 unless a column is named "1". An
        /// unknown name throws IndexOutOfRangeException on both get and set.
        /// </summary>
        public object this[string name]
        {
            get
            {
                int idx = Data.GetColumnIndex(name);
                if (idx != -1)
                    return this[idx];
                else
                    throw new System.IndexOutOfRangeException(string.Format("Column name {0} not found.", name));
            }
            set
            {
                int idx = Data.GetColumnIndex(name);
                if (idx != -1)
                    this[idx] = value;
                else
                    throw new System.IndexOutOfRangeException(string.Format("Column name {0} not found.", name));
            }
        }

        /// <summary>
        /// Two rows are equal when they have the same count, equal columns and equal cells at each
        /// index; null cells are equal to each other. GetHashCode stays the reference
        /// hash, so equal rows may hash differently.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (Data == null || Data.Columns == null)
                return false;

            TableRow row = obj as TableRow;
            if (row == null || row.Data == null || row.Data.Columns == null)
                return false;

            if (this.Count != row.Count)
                return false;

            if (Data.Columns.Count == row.Data.Columns.Count)
            {
                int c = Data.Columns.Count;
                for (int idx = 0; idx < c; ++idx)
                {
                    if (!Data.Columns[idx].Equals(row.Data.Columns[idx]))
                        return false;
                    if (!object.Equals(this[idx], row[idx]))
                        return false;
                }
                c = Data.Columns.Count;
                for (int idx = 0; idx < c; ++idx)
                {
                    if (!object.Equals(this[idx], row[idx]))
                        return false;
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            if (Data == null || Data.Columns == null || Data.Columns.Count == 0)
                return "Empty";
            // Shows the column count and the first cell. For example, a row of a two-column table
            // whose first column is Item holding "1" prints "2 columns: Item = 1".
            return string.Format("{0} columns: {1} = {2}", Data.Columns.Count, Data.Columns[0].Name, this[0]);
        }
    }
}
