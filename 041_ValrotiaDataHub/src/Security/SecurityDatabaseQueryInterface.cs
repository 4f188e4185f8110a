namespace Valrotia.DataHub.Security
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Diagnostics;
   using System.Data;
   using System.Reflection;


   /// <summary>
   /// Exception raised by the security database query interface.
   /// </summary>
   public class DatabaseQueryInterfaceException : Exception
   {
      public DatabaseQueryInterfaceException() : base()
      {
      }

      public DatabaseQueryInterfaceException(string message)
         : base(message)
      {
      }

      /// <summary>
      /// The message carries the Guid in its standard string form.
      /// </summary>
      public DatabaseQueryInterfaceException(string tableName, Guid id)
         : base(string.Format("No match found in '{0}' table for id '{1}'.", tableName, id.ToString()))
      {
      }
   }

   /// <summary>
   /// Database query interface which maps result sets onto the
   /// Valrotia.DataHub.Security.Serialization namespaced containers.
   /// </summary>
   public static class SecurityDatabaseQueryInterface
   {
      public enum TypedPropertyDataTypes
      {
         Any,
         Text,
         Name,
         NameNoSpaces,
         NameNoSpacesMin3,
         DataDomainPattern,
         EmailAddress,
         IpAddress,
         PostalCode,
         Country
      }

      #region Serialized Types Helpers
      /// <summary>
      /// Built once on first lookup and keyed by type name, ignoring case.
      /// </summary>
      static IDictionary<string, Type> m_SerializedTypes;

      /// <summary>
      /// Creates an object of the given type T and loads it
      /// with the values from the DataRow, matching columns to properties by name.
      /// Integer columns are narrowed to int properties, and integer id columns
      /// are mapped to Guid properties.
      /// </summary>
      internal static T CreateSerializedObject<T>(DataRow dr)
      {
         if ( dr != null ) {
            // T needs a public parameterless constructor. Activator throws otherwise.
            T entity = (T)Activator.CreateInstance(typeof(T));
            foreach ( DataColumn dc in dr.Table.Columns ) {
               // Property names are matched case-sensitively. Columns with no matching property
               // are skipped, and DBNull values leave the property at its default.
               PropertyInfo pi = typeof(T).GetProperty(dc.ColumnName);
               if ( pi != null && dr[dc] != DBNull.Value )
               {
                  // Convert.ToInt32 throws OverflowException when the long is outside the int
                  // range.
                  if ( dr[dc] is long && pi.PropertyType == typeof(int) )
                  {
                     pi.GetSetMethod().Invoke(entity, new object[] { Convert.ToInt32(dr[dc]) });
                  }
                  else if ( (dr[dc] is int || dr[dc] is long) && pi.PropertyType == typeof(Guid) )
                  {
                     // Map Id column to Guid property
                     pi.GetSetMethod().Invoke(entity, new object[] { MyGuidConverter.ConvertToGuid(Convert.ToInt64(dr[dc])) });
                  }
                  else
                  {
                     // Every other value is passed as is. Invoke throws if its type does not fit
                     // the property.
                     pi.GetSetMethod().Invoke(entity, new object[] { dr[dc] });
                  }
               }

            }
            return entity;
         }
         return default(T);
      }

      /// <summary>
      /// Provides a one-liner conversion for the given result set row to the given object T.
      /// The values are copied into a separate DataTable and DataRow, so the result set
      /// itself is not changed.
      /// 
      /// Useful with an SQLite select statement returning one record.
      /// </summary>
      internal static T CreateSerializedObject<T>(SQLiteResultSet rs, int row)
      {
         // A row at or past NRows returns default(T). A negative row copies nothing and yields an
         // object with every property at its default.
         if ( row < rs.NRows )
         {
            DataTable dt = new DataTable();
            for (int i=0; i<rs.NCols; i++)
            {
               dt.Columns.Add(rs.ColumnNames[i], SecurityDatabaseQueryInterface.GetTypeFromSQLiteColumnTypeName(rs.ColumnTypeNames[i]));
            }
            DataRow newRow = dt.NewRow();
            // The new table has no primary key, so every column is copied whatever
            // updatePrimaryKey says.
            CopyResultSetValuesToDataRow(rs, row, newRow, true);
            return SecurityDatabaseQueryInterface.CreateSerializedObject<T>(newRow);
         }
         return default(T);
      }

      private static Type GetTypeFromSQLiteColumnTypeName(string columnTypeName)
      {
         // The match ignores case, so "INTEGER" maps to int. Any unlisted type name maps to
         // object.
         switch ( columnTypeName.ToLowerInvariant() )
         {
            case "boolean": return typeof(System.Boolean);
            case "datetime": return typeof(System.DateTime);
            case "varchar": return typeof(string);
            case "integer": return typeof(int);
            default: return typeof(object);
         }
      }
      internal static void CopyResultSetValuesToDataRow(SQLiteResultSet rs, int row, DataRow dr, bool updatePrimaryKey)
      {
         if (rs != null && row >= 0 && dr != null)
         {
            for ( int i = 0; i < rs.NCols; i++ )
            {
               string colName = rs.ColumnNames[i];
               object val = rs.Rows[row][i];

               // dr's table must contain a column for every result-set column name. A missing
               // column gives null here, and IsPrimaryKeyColumn then throws.
               DataColumn dc = dr.Table.Columns[colName];
               // Key columns are left untouched unless updatePrimaryKey is set, so refreshing an
               // existing row keeps its key.
               if ( !IsPrimaryKeyColumn(dc) || updatePrimaryKey )
               {
                  if ( val == null )
                  {
                     // null value conversion falls in the DBNull assignment
                     if ( dc.AllowDBNull )
                        dr[dc] = DBNull.Value;
                  }
                  else
                  {
                     dr[dc] = val;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Return true if the given column is a member of the composite primary key
      /// </summary>
      private static bool IsPrimaryKeyColumn(DataColumn dc)
      {
         bool fret = false;
         // A table with no primary key returns false.
         foreach ( DataColumn dcSrch in dc.Table.PrimaryKey )
         {
            fret = dc.Equals(dcSrch);
            if ( fret )
            {
               break;
            }
         }
         return fret;
      }

      /// <summary>
      /// Return the serialized object type for the given table name.
      /// Uses reflection through this assembly to return the type
      /// if it is in the Valrotia.DataHub.Security.Serialization namespace.
      /// </summary>
      private static Type GetSerializedObjectType(string tableName)
      {
         if ( m_SerializedTypes == null )
         {
            // populate the dictionary based on reflection
            m_SerializedTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            var exportedTypes = Assembly.GetExecutingAssembly().GetExportedTypes();
            foreach ( var type in exportedTypes )
            {
               // Only public types in Organization's namespace are included. Two type names
               // differing only in case would make Add throw.
               if ( type.Namespace == typeof(Serialization.Organization).Namespace )
               {
                  m_SerializedTypes.Add(type.Name, type);
               }
            }
         }

         if ( m_SerializedTypes.ContainsKey(tableName) )
         {
            return m_SerializedTypes[tableName];
         }

         return null;
      }

      /// <summary>
      /// Open-coded lookup of the generic list type for the given tableName.
      /// Will return null if the type could not be resolved by reflection.
      /// </summary>
      // ReSharper disable once UnusedMember.Local
      private static Type GetSerializedObjectItemsType(string tableName)
      {
         var genType = GetSerializedObjectType(tableName);
         if ( genType != null )
         {
            // DeclaredOnly ignores an inherited Items property. For example, List<Foo> gives Foo.
            var prop = genType.GetProperty("Items", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if ( prop == null || !prop.PropertyType.IsGenericType )
            {
               return null;
            }
            return prop.PropertyType.GetGenericArguments()[0];
         }
         return null;
      }


      /// <summary>
      /// Collects the Guid values of the named property from each item.
      /// </summary>
      public static List<Guid> GetIdList<T>(List<T> items, string propertyName)
      {
         List<Guid> ids = new List<Guid>();
         PropertyInfo pi = typeof(T).GetProperty(propertyName);
         if ( pi != null )
         {
            foreach ( T item in items )
            {
               // The property must be a Guid, or the cast throws. An unknown property name returns
               // an empty list.
               ids.Add((Guid)pi.GetGetMethod().Invoke(item,null));
            }
         }

         return ids;
      }

      /// <summary>
      /// Returns the caller method name from the stack.
      /// </summary>
      private static string GetMethodName()
      {
         MethodBase method = null;
         try
         {
            StackTrace stackTrace = new StackTrace();
            // Frame 0 is this method and frame 1 is its caller. Any failure here yields
            // "<unknown>".
            method = stackTrace.GetFrame(1).GetMethod();
         }
         catch { }
         return (method != null) ? method.Name : "<unknown>";
      }

      #endregion

      //
      // START STATIC ACCESSOR CLASSES
      //

      /// <summary>
      /// Static accessor class for the Organization table
      /// </summary>
      public static class Organization
      {
         /// <summary>
         /// Query the underlying database for the entry specified by the given
         /// organization name.
         /// </summary>
         /// <param name="organizationName"></param>
         public static Serialization.Organization Get(string organizationName)
         {
            Serialization.Organization it = null;
            return it;
         }

        
      }
   }
}
