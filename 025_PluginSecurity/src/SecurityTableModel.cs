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

        public SecurityTableColumn this[string name] { get { foreach (var c in this.Columns) { if (c.ColumnHeader.Equals(name)) { return c; } } return null; } }

        public bool ContainsListCollection { get { return true; } }

        public IList GetList()
        {
            return this.Rows;
        }

        // Index into the edit's columns to determine which one is the password column
        public int PasswordIndex;
    }
}
