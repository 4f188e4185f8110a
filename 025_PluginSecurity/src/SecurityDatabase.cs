/*
 * Wraps a SQLite database connection, runs queries and shows any query error in a message box.
 * After a successful query it normalizes value columns: when the result has a "DataType" column
 * plus a "Value" column (or else "DefaultValue"), every non-empty boolean-typed value is rewritten
 * as "true" or "false". Close releases the connection and drops the reference, and the implicit
 * cast exposes the wrapped database.
 */
using System;
using System.Windows.Forms;
using Valrotia;

namespace Plugin_Security
{
    // A wrapper around the connection to the database
    public class SecurityDatabase
    {
        SQLiteDatabaseBase db;

        public SecurityDatabase(SQLiteDatabaseBase db)
        {
            this.db = db;
        }

        // Look through a result set's column name list and find the column with the outname given, return that column's index
        private int FindColumnIndex(SQLiteResultSet result, String outname)
        {
            int i = 0;
            foreach (var c in result.ColumnNames)
            {
                if (c.Equals(outname))
                    return i;
                i++;
            }
            // Returns -1 when no column name matches exactly; the comparison is case-sensitive.
            return -1;
        }

        public SQLiteResultSet Query(string sqlquery)
        {
            SQLiteResultSet result = this.db.Query(sqlquery);

            if (result.ErrorCode != 0)
            {
                MessageBox.Show(result.ErrorMessage, "Database Query Error");
                // A failed result is returned as is, skipping the boolean normalization below.
                return result;
            }

            int valueindex = this.FindColumnIndex(result, "Value");
            int typeindex = this.FindColumnIndex(result, "DataType");
            // "Value" wins when both exist; "DefaultValue" is only used when "Value" is absent.
            if (valueindex == -1)
                valueindex = this.FindColumnIndex(result, "DefaultValue");

            if (valueindex != -1 && typeindex != -1)
            {
                foreach (object[] items in result.Rows)
                {
                    string type = items[typeindex] as string;
                    string value = items[valueindex] as string;

                    // Rows with an empty type or value are left untouched.
                    if (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(value))
                    {
                        if (type.Equals("boolean", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // For example "T", "1" and "YES" become "true", while "0", "no" and
                            // "2" become "false".
                            if (value.Equals("true", StringComparison.InvariantCultureIgnoreCase) || value.Equals("t", StringComparison.InvariantCultureIgnoreCase) || value.Equals("1") || value.Equals("yes", StringComparison.InvariantCultureIgnoreCase))
                                value = "true";
                            else
                                value = "false";
                        }
                        // Rows are changed in place, so callers see the normalized strings in
                        // result.Rows.
                        items[valueindex] = value;
                    }
                }
            }

            return result;
        }

        public void Close()
        {
            if (this.db != null)
                ((SQLiteDatabaseBase)this.db).Close();
            // Clearing the field makes a second Close call do nothing.
            this.db = null;
        }

        // Implicit cast back to the SQLiteDatabase
        public static implicit operator SQLiteDatabaseBase(SecurityDatabase s) { return s.db; }
    }
}
