/*
 * Wraps a TableRow as an object whose given columns become properties, copying each column's value
 * once at construction and using the column default when reading it fails. The indexer reads and
 * writes the wrapped row directly, and equality, hashing and text all defer to that row.
 */
using System;
using System.ComponentModel;
using System.Reflection.Emit;
using Valrotia.DHWebViewNetAPI;
using Scripting.SSharp.Runtime;

namespace Valrotia.DHWebViewNetAPI
{
    /// <summary>
    /// This is a special object that is used to expose table contents as usable properties.
    /// </summary>
    public class TableDynamicRow : CustomTypeHelper<TableDynamicRow>
    {
        protected TableRow Row;

        public TableDynamicRow(CustomPropertyCollection columns, TableRow row)
        {
            this.SetProperties(columns);
            foreach (CustomPropertyInfoHelper column in columns)
            {
                try
                {
                    this.SetPropertyValue(column.Name, row[column.Name]);
                }
                catch
                {
                    // Any exception while reading a column leaves that property at its default
                    // instead of failing construction.
                    this.SetPropertyValue(column.Name, column.DefaultValue);
                }
            }
            Row = row;
        }

        [Promote(true)]
        public object this[string name]
        {
            // Reads the live row, so it can differ from property values copied at construction.
            get { return Row[name]; }

            set { Row[name] = value; }
        }

        public override bool Equals(object obj)
        {
            if (obj is TableDynamicRow)
            {
                return Row.Equals((obj as TableDynamicRow).Row);
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Row.GetHashCode();
        }

        public override string ToString()
        {
            return Row.ToString();
        }
    }
}
