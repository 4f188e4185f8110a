using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Plugin_Security
{
    // Implement IListSource to allow us programmatically attach an object to the "DataSource" property of a .NET datagrid.
    // This enables user data editing and resizing columns
    public class SecurityTableModel : IListSource
    {
        public List<SecurityTableColumn> Columns { get; private set; }
        public BindingList<SecurityDataRow> Rows { get; private set; }
        public string GroupColumnName { get; set; }

        /// <summary>
        /// Linear search by header, case-sensitive, first match; null when no column has that
        /// header.
        /// </summary>
        public SecurityTableColumn this[string name] { get { foreach (var c in this.Columns) { if (c.ColumnHeader.Equals(name)) { return c; } } return null; } }

        // Build a column per result column and a row per result row. With a group column, a
        // separator row holding the group's name goes before each new group.
        public SecurityTableModel(Valrotia.SQLiteResultSet dataset, string groupColumnName)
        {
            this.Columns = new List<SecurityTableColumn>();
            this.Rows = new BindingList<SecurityDataRow>();
            this.GroupColumnName = groupColumnName;
            for (int i = 0; i < dataset.NCols; i++)
            {
                string name = dataset.ColumnNames[i];
                this.Columns.Add(new SecurityTableColumn { ColumnHeader = name, Name = name, TypeName = dataset.ColumnTypeNames[i], DataType = DataTypeOf(dataset.ColumnTypeNames[i]), Index = i });
            }
            // Only the previous group is compared, so rows must arrive sorted by the group column;
            // a group that reappears later gets a second separator.
            SecurityTableColumn group = string.IsNullOrEmpty(groupColumnName) ? null : this[groupColumnName];
            string lastGroup = null;
            foreach (object[] values in dataset.Rows)
            {
                // A group value that is empty or not a string adds no separator and keeps
                // lastGroup, so the row stays under the previous separator.
                string groupName = (group != null) ? values[group.Index] as string : null;
                if (!string.IsNullOrEmpty(groupName) && groupName != lastGroup)
                {
                    // The separator is built at full column width so the width check passes; every
                    // cell is null except the group name.
                    SecurityDataRow separator = new SecurityDataRow(this, new object[this.Columns.Count]);
                    separator[group.Index] = groupName;
                    separator.IsSeparator = true;
                    this.Rows.Add(separator);
                    lastGroup = groupName;
                }
                // The row constructor throws if a result row's width differs from the column
                // count.
                this.Rows.Add(new SecurityDataRow(this, values));
            }
        }

        // SQLite integers are 64 bits wide
        private static Type DataTypeOf(string typename)
        {
            if ("integer".Equals(typename, StringComparison.InvariantCultureIgnoreCase))
                return typeof(Int64);
            if ("boolean".Equals(typename, StringComparison.InvariantCultureIgnoreCase))
                return typeof(Boolean);
            // Any other type name, null included, maps to String.
            return typeof(String);
        }

        /// <summary>
        /// False makes the grid bind to GetList directly.
        /// </summary>
        public bool ContainsListCollection { get { return false; } }

        public IList GetList()
        {
            // This returns the live BindingList, so adding or removing rows updates the bound
            // grid.
            return this.Rows;
        }

        // Index into the edit's columns to determine which one is the password column
        public int PasswordIndex;
    }
}
