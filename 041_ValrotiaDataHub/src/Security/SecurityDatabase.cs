namespace Valrotia.DataHub.Security
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Text;
   using System.Threading;   // need this for ReaderWriterLock
   using Valrotia;
   using static Valrotia.DataHub.ManagerAccessor;
   using System.Security.Cryptography;

   using GroupList = System.Collections.Generic.List<string>;
   using SQLiteResultSetValueList = System.Collections.Generic.List<string>;

   /// <summary>
   /// The dll wrapper around the SQLiteDatabaseBase. 
   /// Provides safe operation with writer/reader locks
   /// </summary>
   public class SecurityDatabase
   {
      private SQLiteDatabaseBase DB;
      /// <summary>
      /// One lock per instance serializes writers against readers across QueryInternal calls.
      /// </summary>
      private ReaderWriterLock DatabaseLock = new ReaderWriterLock();

      internal static SecurityDatabase Instance { get; private set; }
      public bool IsReady { get; private set; }

      public SecurityDatabase(SQLiteDatabaseBase db)
      {
         DB = db;
         IsReady = true;
      }

      /// <summary>
      /// The previous instance is closed unless the same instance is passed again. Passing null
      /// closes the current instance and clears it.
      /// </summary>
      public static void SetInstance(SecurityDatabase instance)
      {
         if (instance != Instance)
         {
            if (Instance != null)
            {
               Instance.Close();
            }
         }
         Instance = instance;
      }

      /// <summary>
      /// Locate the given column name in the resultset rs and return the column index.
      /// Returns -1 if the column name is not found.
      /// </summary>
      private int GetColumnID(SQLiteResultSet rs, string colname)
      {
         int cid = 0;
         foreach (string name in rs.ColumnNames)
         {
            if (name.Equals(colname))
            {
               return cid;
            }
            cid++;
         }
         return -1;
      }

      private SQLiteResultSet QueryInternal(string sqlquery, bool? isWrite = null)
      {
         // declarations
         SQLiteResultSet resultset = null;
         // Both lock waits are limited to 30 s (30 * 1000 ms).
         int lockTimeoutMS = 30 * 1000;

         // Without an explicit flag, a query takes the writer lock if its text contains insert,
         // update, delete or create anywhere, in any case. This includes matches inside names or
         // literals, such as "createdAt".
         if (!isWrite.HasValue)
         {
            isWrite = isWrite = (sqlquery.IndexOf("insert", StringComparison.InvariantCultureIgnoreCase) != -1
               || sqlquery.IndexOf("update", StringComparison.InvariantCultureIgnoreCase) != -1
               || sqlquery.IndexOf("delete", StringComparison.InvariantCultureIgnoreCase) != -1
               || sqlquery.IndexOf("create", StringComparison.InvariantCultureIgnoreCase) != -1);
         }

         // The plugin opens its database on the hub's main thread, which may itself be waiting for
         // this lock; so the database is opened before the lock is taken.
         using (SQLiteDatabaseBase sqdb = SecurityManager.InternalInstance.Plugin.OpenSettingsDatabase())
         try
         {
            // On timeout, ReaderWriterLock throws ApplicationException. The exception reaches the
            // caller after the finally block runs.
            if (isWrite.Value)
            {
               DatabaseLock.AcquireWriterLock(lockTimeoutMS);
            }
            else
            {
               DatabaseLock.AcquireReaderLock(lockTimeoutMS);
            }

            if (DatabaseLock.IsReaderLockHeld || DatabaseLock.IsWriterLockHeld)
            {
               // The query runs against the database opened above, not against DB.
               resultset = sqdb.Query(sqlquery);

               // A nonzero ErrorCode is only logged. The result set is still returned.
               if (resultset.ErrorCode != 0)
               {
                  LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, resultset.ErrorMessage);
               }
            }
            else
            {
               LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, string.Format("Could not acquire the SQLite database {0} lock", isWrite.Value ? "write" : "read"));
               // At most the first 200 characters of the query are logged.
               LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Error, string.Format("Database transaction failed: {0}", sqlquery.Substring(0, Math.Min(200, sqlquery.Length))));
            }
         }
         finally
         {
            // Releases whichever lock this thread holds, checking the writer lock first.
            if (DatabaseLock.IsWriterLockHeld)
            {
               DatabaseLock.ReleaseWriterLock();
            }
            else if (DatabaseLock.IsReaderLockHeld)
            {
               DatabaseLock.ReleaseReaderLock();
            }
         }

         return resultset;
      }

      public SQLiteResultSet Query(string sql)
      {
         SQLiteResultSet resultset = null;
         resultset = QueryInternal(sql);
         return resultset;
      }

      /// <summary>
      /// Helper method to scan a return record set. If a BOOL type column is found then it
      /// adjusts the  returned value to be 'true' or 'false' for the web console.
      /// Uses SQLite naming standards.
      /// </summary>
      /// <param name="resultset"></param>
      public SQLiteResultSet AdjustPermissionTypeValues(SQLiteResultSet resultset)
      {
         // Both a DataType column and a Value column are required, with DefaultValue as the
         // fallback for Value. Rows are changed in place and the same instance is returned.
         int dtypeCIdx = GetColumnID(resultset, "DataType");
         int valueCIdx = GetColumnID(resultset, "Value");

         if (valueCIdx == -1)
         {
            valueCIdx = GetColumnID(resultset, "DefaultValue");
         }

         if (valueCIdx != -1 && dtypeCIdx != -1)
         {
            foreach (object[] row in resultset.Rows)
            {
               string datatype = row[dtypeCIdx] as string;
               string value = row[valueCIdx] as string;

               if (!string.IsNullOrEmpty(datatype) && !string.IsNullOrEmpty(value))
               {
                  if (datatype.Equals("boolean", StringComparison.InvariantCultureIgnoreCase))
                  {
                     // "true", "t", "yes" (any case) and "1" become "true". Every other non-empty
                     // value becomes "false". Null or empty values and non-boolean rows are left
                     // as they are.
                     if (value.Equals("true", StringComparison.InvariantCultureIgnoreCase)
                        || value.Equals("t", StringComparison.InvariantCultureIgnoreCase)
                        || value.Equals("1")
                        || value.Equals("yes", StringComparison.InvariantCultureIgnoreCase))
                     {
                        value = "true";
                     }
                     else
                     {
                        value = "false";
                     }
                  }
                  row[valueCIdx] = value;
               }
            }
         }

         return resultset;
      }

      /// <summary>
      /// Close the internal database
      /// </summary>
      public void Close()
      {
         if (DB != null)
         {
            DB.Close();
         }
         // Clearing DB makes a second Close a no-op. After that, the implicit conversion yields
         // null.
         DB = null;
      }

      /// <summary>
      /// Public method for getting the SQLite database wrapped by this object.
      /// </summary>
      public static implicit operator SQLiteDatabaseBase(SecurityDatabase sdb)
      {
         // sdb must not be null.
         return sdb.DB;
      }

      /// <summary>
      /// Update the given user's password metadata.
      /// Insert a new row if the user does not exist.
      /// Otherwise the value is over-ridden for the given user.
      /// (i.e. Upsert)
      /// </summary>   
      /// <param name="userName"></param>
      /// <param name="password"></param>
      internal bool SetUserPassword(string userName, string password)
      {
         return DataOperator.Updater.UpsertUserPassword(userName, password);
      }
      internal bool ComparePassword(IDataHubIdentity identity, string evidence)
      {
         if (identity == null || evidence == null)
         {
            return false;
         }

         string storedPassword = DataOperator.Selector.SelectUserPassword(identity.UserName);
         // An exact match with the stored string succeeds before any hashing is attempted.
         if (evidence == storedPassword)
         {
            return true;
         }

         // else attempt MD5 conversion
         byte[] hashBytes = MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(evidence));
         // The hex comparison ignores case, so a stored uppercase hash also matches.
         return ByteArrayToString(hashBytes).Equals(storedPassword, StringComparison.InvariantCultureIgnoreCase);
      }

      /// <summary>
      /// Yes, this could have been an extension method
      /// http://stackoverflow.com/questions/623104/byte-to-hex-string/14331140#14331140
      /// </summary>
      private string ByteArrayToString(byte[] ba)
      {
         // Two lowercase hex digits per byte. For example, {0x0A, 0xFF} gives "0aff".
         StringBuilder hex = new StringBuilder(ba.Length * 2);
         foreach (byte b in ba)
            hex.AppendFormat("{0:x2}", b);
         return hex.ToString();
      }

      /// <summary>
      /// Returns true if a password is stored for the given identity.
      /// Virtual so that derived database types may override it.
      /// </summary>
      internal virtual bool IsCredentialEvidenceSet(IDataHubIdentity identity, string authenticationFactor = "OpenId")
      {
         // authenticationFactor is not used here. A stored value that is whitespace-only counts as
         // no password.
         return identity != null && !string.IsNullOrWhiteSpace(DataOperator.Selector.SelectUserPassword(identity.UserName));
      }
   }
}
