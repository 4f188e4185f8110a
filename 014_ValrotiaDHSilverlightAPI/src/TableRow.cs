namespace Valrotia.DHSilverlightAPI
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;

    /// <summary>
    /// This class represents a single row or record of the TableData class.
    /// </summary>
    public class TableRow : ObservableCollection<object>
    {
        /// <summary>
        /// Cell i belongs to Data.Columns[i]; the owning table supplies names and order.
        /// </summary>
        private TableData Data;

        public TableRow(TableData data)
        {
            Data = data;
        }

        /// <summary>
        /// This method checks if the column name passed in is present in this row.
        /// </summary>
        /// <param name="name">The name of the column to search for.</param>
        /// <returns>True if this row has a column with the specified name; otherwise False.</returns>
        public bool ContainsColumn(string name)
        {
            return Data.GetColumnIndex(name) != -1;
        }

        /// <summary>
        /// This method returns the cell value for a named column.
        /// </summary>
        /// <param name="name">The name of the column.</param>
        /// <returns>The value in this row's column with the specified name.</returns>
        public object this[string name]
        {
            get
            {
                int index = Data.GetColumnIndex(name);
                // An unknown name throws IndexOutOfRangeException rather than returning null.
                if (index != -1)
                    return this[index];
                else
                    throw new System.IndexOutOfRangeException("Column name " + name + " not found.");
            }
            set
            {
                int index;
                // The loop body runs exactly once.
                do
                {
                    index = Data.GetColumnIndex(name);
                    if (index == -1)
                        throw new System.IndexOutOfRangeException("Column name " + name + " not found.");
                    // The index must already be below Count, so the row must hold that many cells;
                    // replacing raises CollectionChanged.
                    this[index] = value;
                } while (false);
            }
        }

        /// <summary>
        /// This method overrides equals method for the TableRow class.
        /// </summary>
        /// <param name="obj">obj is the object to be compared with TableRow instance.</param>
        public override bool Equals(object obj)
        {
            // A row without a table or columns is never equal to anything, not even itself.
            if ((object)Data == null)
                return false;

            if ((object)Data.Columns == null)
                return false;

            int i;
            TableRow table;

            table = obj as TableRow;

            if ((object)table == null)
                return false;

            if ((object)table.Data == null)
                return false;

            if ((object)table.Data.Columns == null)
                return false;

            if (Count != table.Count ||
                Data.Columns.Count != table.Data.Columns.Count)
            {
                return false;
            }

            for (i = 0; i < Data.Columns.Count; i++)
            {
                // Column schemas must match position by position, not just by name.
                if (!Data.Columns[i].Equals(table.Data.Columns[i])) return false;
                // object.Equals handles null cells and compares boxed numbers by value.
                if (!object.Equals(this[i], table[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// This method overrides GetHashCode() method for TableRow class.
        /// </summary>
        public override int GetHashCode()
        {
            // Only cell values are hashed, so rows that Equals accepts always hash alike.
            int hash = 17;
            if ((object)Data == null || (object)Data.Columns == null)
                return hash;
            // Cells [1, 2]: 17*31+1 = 528, then 528*31+2 = 16370; overflow wraps silently.
            for (int i = 0; i < Data.Columns.Count && i < Count; i++)
                hash = unchecked(hash * 31 + (this[i] == null ? 0 : this[i].GetHashCode()));
            return hash;
        }

        /// <summary>
        /// This method overrides ToString() method for TableRow class.
        /// </summary>
        public override string ToString()
        {
            if ((object)Data == null || Data.Columns == null || Data.Columns.Count == 0)
                return "Empty";
            // Shows only the first column, e.g. "3 columns: Id = 7"; the row must hold at least
            // one cell.
            return string.Format("{0} columns: {1} = {2}", Data.Columns.Count, Data.Columns[0].Name, this[0]);
        }
    }
}
