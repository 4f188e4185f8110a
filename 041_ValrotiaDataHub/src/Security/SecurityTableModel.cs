/*
 * Builds an editable, bindable table from an SQLite result set. Each result column becomes a
 * SecurityTableColumn, and each result row becomes a SecurityDataRow in Rows. When a group column
 * is named, a separator row is inserted before each run of rows that share a group value. GetList
 * hands Rows to data-binding consumers. SecurityDataRow looks up columns through the name indexer,
 * so both classes rely on every column's Index matching its data position.
 */
namespace Valrotia.DataHub.Security
{
   using System.Collections.Generic;
   using System.ComponentModel;


   public class SecurityTableModel : IListSource
   {
      #region Properties
      public List<SecurityTableColumn> Columns { get; private set; }

      public BindingList<SecurityDataRow> Rows { get; private set; }

      /// <summary>
      /// If set, grouping occurs
      /// </summary>
      public string GroupColumnName { get; set; }
      #endregion
      #region Fields
      /// <summary>
      /// -1 means there is no password column; SecurityDataRow touches the password slot only when
      /// this is at least 0 and inside its data.
      /// </summary>
      public int PasswordIndex = -1;
      #endregion
      #region ctor
      public SecurityTableModel(Valrotia.SQLiteResultSet dataset, string groupColName = null)
      {
         Columns = new List<SecurityTableColumn>();
         Rows = new BindingList<SecurityDataRow>();
         Rows.AllowNew = true;
         Rows.AllowEdit = true;
         Rows.AllowRemove = true;
         GroupColumnName = groupColName;

         int groupColumnIndex = -1;

         // construct Columns
         int col = 0;
         foreach (string name in dataset.ColumnNames)
         {
            SecurityTableColumn sqtc = new SecurityTableColumn(name, dataset.ColumnTypeNames[col]);
            // The match is exact and case-sensitive. If two columns share the name, the later one
            // wins.
            if (!string.IsNullOrEmpty(GroupColumnName) && name.Equals(GroupColumnName))
            {
               groupColumnIndex = col;
            }
            Columns.Add(sqtc);
            // SecurityDataRow's string indexer reads Data at this Index, so it must equal the
            // column's position in the result set.
            sqtc.Index = col;
            col++;
         }

         // now construct Rows
         string lastGroup = null;
         foreach (object[] vals in dataset.Rows)
         {
            if (groupColumnIndex != -1)
            {
               string groupname = vals[groupColumnIndex] as string;
               // A separator appears only when the value changes. For example, groups A, A, B, A
               // produce separators A, B, A. Null or empty values leave lastGroup as it was.
               if (!string.IsNullOrEmpty(groupname) && !groupname.Equals(lastGroup))
               {
                  // Sizing the array to Columns.Count passes SecurityDataRow's count check. Every
                  // cell except the group cell stays null.
                  SecurityDataRow groupRow = new SecurityDataRow(this, new object[Columns.Count]);
                  groupRow.Data[groupColumnIndex] = groupname;

                  lastGroup = groupname;

                  // create a separator row
                  groupRow.IsSeparator = true;

                  this.Rows.Add(groupRow);
               }
            }

            // SecurityDataRow throws if a row's value count differs from Columns.Count.
            Rows.Add(new SecurityDataRow(this, vals));
         }
      }
      #endregion


      /// <summary>
      /// Find the given column name and return the first matching column.
      /// No error condition or check.  Simple find-first technique.
      /// </summary>
      public SecurityTableColumn this[string name]
      {
         get
         {
            foreach (SecurityTableColumn sqTableCol in Columns)
            {
               // The match is case-sensitive and returns the first hit, or null if none matches.
               // SecurityDataRow checks for null.
               if (sqTableCol.ColumnHeader.Equals(name))
               {
                  return sqTableCol;
               }
            }
            return null;
         }
      }

      #region IListSource implementation
      public bool ContainsListCollection { get { return false; } }
      public System.Collections.IList GetList()
      {
         return this.Rows;
      }
      #endregion
   }
}
