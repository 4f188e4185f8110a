/*
 * Provides DSN listing, a connection test and table and column lookups through System.Data.Odbc
 * and the registry, instead of raw odbc32 calls. DSN names are the value names under the ODBC Data
 * Sources key, read from the machine hive and then the current-user hive. Each database method
 * builds its connection string with ConnString, opens an OdbcConnection inside a using block, and
 * reads either a schema collection or a reader's field names. GetDbInt and GetDbString from
 * NativeOdbcWrapper absorb null or unconvertible schema values.
 */
using IO.Swagger.config.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;

namespace Plugin_Nancy.Modules
{
    public static class OdbcWrapper {
        /// <summary>
        /// Any failure opening or reading the key, including a missing key (OpenSubKey returns
        /// null), yields an empty list. Only OutOfMemoryException is rethrown.
        /// </summary>
        static System.Collections.Generic.List<System.String> ListODBCsources(RegistryKey fetchFrom) {
            System.Collections.Generic.List<System.String> dsns = new System.Collections.Generic.List<System.String>();

            try {
                string[] names = fetchFrom.OpenSubKey(@"Software\ODBC\odbc.ini\ODBC Data Sources").GetValueNames();
                if (names != null)
                    dsns.AddRange(names);
            }
            catch(System.OutOfMemoryException) {
                throw;
            }
            catch(Exception) {

            }
            return dsns;
        }

        /// <summary>
        /// Machine-wide names come first, then per-user names; duplicates are kept.
        /// </summary>
        public static System.Collections.Generic.List<System.String> ListODBCsources() {
            System.Collections.Generic.List<System.String> dsns = new System.Collections.Generic.List<System.String>();
            
            dsns.AddRange(ListODBCsources(Registry.LocalMachine));
            dsns.AddRange(ListODBCsources(Registry.CurrentUser));
            return dsns;
        }

        /// <summary>
        /// Any exception from Open is swallowed and the status stays "Not connected". "Could not
        /// connect to DSN" is returned only when Open returns without the state being Open.
        /// </summary>
        public static string GetDsnStatus(string dsn, string username, string password) {
            string conString = ConnString(dsn,username, password);
            string status = "Not connected";
            using (OdbcConnection aConnection = new OdbcConnection(conString)) {
                try {
                    aConnection.Open();
                    if(aConnection.State == ConnectionState.Open) {
                        status= "Connected";
                    } else {
                        status= "Could not connect to DSN";
                    }
                }
                catch (Exception) {
                }
            }
            return status;
        }

        /// <summary>
        /// Unlike GetDsnStatus, a failed Open throws to the caller. Each row of the driver's Tables
        /// schema collection contributes its TABLE_NAME, and a DBNull name becomes an empty string.
        /// </summary>
        public static System.Collections.Generic.List<System.String> ListTables(string dsn, string username, string password) {
            
            List<string> results = new List<string>();
            string conString = ConnString(dsn,username,password);
            using (OdbcConnection aConnection = new OdbcConnection(conString)) {
                aConnection.Open();
                DataTable schemaTable = aConnection.GetSchema("Tables");

                foreach (DataRow row in schemaTable.Rows) {
                    results.Add(NativeOdbcWrapper.GetDbString(row["TABLE_NAME"]));
                }
            }
            return results;
        }

        /// <summary>
        /// Passing true makes AppendKeyValuePair use ODBC quoting rules. uid and pwd are added only
        /// when both are non-empty, so a user name with an empty password is dropped too: dsn
        /// "Plant", user "op", password "" gives just the dsn pair.
        /// </summary>
        static private string ConnString(string dsn, string username, string password) {
            System.Text.StringBuilder ret = new System.Text.StringBuilder();
            System.Data.Common.DbConnectionStringBuilder.AppendKeyValuePair(ret, "dsn", dsn, true);
            if(!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password)) {
                System.Data.Common.DbConnectionStringBuilder.AppendKeyValuePair(ret, "uid", username, true);
                System.Data.Common.DbConnectionStringBuilder.AppendKeyValuePair(ret, "pwd", password, true);
            }
            return ret.ToString();
        }

        /// <summary>
        /// Learns the column names of a query by executing it. Length, type and type name are fixed
        /// at 0, 0 and "" because only the names are read.
        /// </summary>
        public static System.Collections.Generic.List<ColumnSchema> GetQueryColumns(string query, string dsn, string username, string password) {
            System.Collections.Generic.List<ColumnSchema> results = new System.Collections.Generic.List<ColumnSchema>();
            string conString = ConnString(dsn,username,password);
            using (OdbcConnection aConnection = new OdbcConnection(conString)) {
                aConnection.Open();
                OdbcCommand cmd = aConnection.CreateCommand();
                cmd.CommandText = query;
                // SingleRow asks the provider for at most one row, since only FieldCount and
                // GetName are used.
                OdbcDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
                for(int i=0;i<reader.FieldCount;++i) {
                    results.Add(ColumnSchema.Builder()
                        .Colname(reader.GetName(i))
                        .Collength(0)
                        .Coltype(0)
                        .Coltypename("")
                        .Build());
                }
                aConnection.Close();
            }

            return results;
        }

        /// <summary>
        /// The third restriction value is the table name; the null catalog and schema restrictions
        /// match any.
        /// </summary>
        public static System.Collections.Generic.List<ColumnSchema> GetTableColumns(string tableName, string dsn, string username, string password) {
            System.Collections.Generic.List<ColumnSchema> results = new System.Collections.Generic.List<ColumnSchema>();
            string conString = ConnString(dsn,username,password);
            using (OdbcConnection aConnection = new OdbcConnection(conString)) {
                aConnection.Open();

                DataTable schemaTable = aConnection.GetSchema("Columns", new string[] { null, null, tableName });

                foreach (DataRow row in schemaTable.Rows) {
                    // Starts from a default-built schema and then overwrites each field from the
                    // schema row, with DBNull becoming 0 or "".
                    ColumnSchema m_ColumnSchema = ColumnSchema.Builder().Build();
                    m_ColumnSchema.Collength = NativeOdbcWrapper.GetDbInt(row["COLUMN_SIZE"]);
                    m_ColumnSchema.Colname = NativeOdbcWrapper.GetDbString(row["COLUMN_NAME"]);
                    m_ColumnSchema.Coltype = NativeOdbcWrapper.GetDbInt(row["DATA_TYPE"]);
                    m_ColumnSchema.Coltypename = NativeOdbcWrapper.GetDbString(row["TYPE_NAME"]);
                    m_ColumnSchema.IsKey = false;

                    results.Add(m_ColumnSchema);
                }
                aConnection.Close();
            }
            return results;
        }
    }
}
