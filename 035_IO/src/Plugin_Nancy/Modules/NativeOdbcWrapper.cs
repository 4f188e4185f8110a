/*
 * Works with the ODBC driver manager through direct P/Invoke calls into odbc32.dll, to list data
 * source names, test whether a DSN accepts a login, and read a table's column metadata. Three
 * nested disposable wrappers are stacked in a fixed order: an environment handle set to ODBC 3
 * behaviour, a connection handle allocated under it and connected, and a statement handle
 * allocated under that connection. Each wrapper checks the IsValid of its parent and does nothing
 * if the parent failed. The public methods open them in nested using blocks, so disposal runs
 * statement, connection, then environment. Rows come back as string arrays that GetDbInt and
 * GetDbString convert without throwing.
 */
using IO.Swagger.config.Models;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Plugin_Nancy.Modules
{
    /// <summary>
    /// Calls odbc32.dll directly through P/Invoke. Each handle wrapper frees only a handle it
    /// allocated.
    /// </summary>
    public static class NativeOdbcWrapper {

        #region ODBC constants

        /// <summary>
        /// Direction values for SQLDataSources: FIRST restarts the enumeration and NEXT continues
        /// it.
        /// </summary>
        private const short SQL_FETCH_NEXT = 1;
        private const short SQL_FETCH_FIRST = 2;
        // Fetch user data sources only
        private const short SQL_FETCH_FIRST_USER = 31;
        // Fetch system data sources only
        private const short SQL_FETCH_FIRST_SYSTEM = 32;

        /// <summary>
        /// Handle type codes for SQLAllocHandle and SQLFreeHandle; the nested wrappers use ENV, DBC
        /// and STMT.
        /// </summary>
        private const ushort SQL_HANDLE_ENV = 1;
        private const ushort SQL_HANDLE_DBC = 2;
        private const ushort SQL_HANDLE_STMT = 3;
        private const ushort SQL_HANDLE_DESC = 4;

        /// <summary>
        /// Attribute and value that SQLSetEnvAttr uses to request ODBC 3 behaviour. The value
        /// travels as an integer packed into the IntPtr, not as a pointer to one.
        /// </summary>
        private const int SQL_ATTR_ODBC_VERSION = 200;
        private const int SQL_OV_ODBC3 = 3;

        /// <summary>
        /// Success accepts both of these codes; the wrappers' IsValid checks accept only
        /// SQL_SUCCESS, except ImportedOdbcConnection, which uses Success.
        /// </summary>
        private const short SQL_SUCCESS = 0;
        private const short SQL_SUCCESS_WITH_INFO = 1;

        /// <summary>
        /// Length argument meaning the string is null-terminated, so the driver manager measures it
        /// itself.
        /// </summary>
        private const short SQL_NTS = -3;

        /// <summary>
        /// Option codes for SQLFreeStmt.
        /// </summary>
        private const int SQL_CLOSE = 0;
        private const int SQL_DROP = 1;
        private const int SQL_UNBIND = 2;
        private const int SQL_RESET_PARAMS = 3;

        /// <summary>
        /// C target type codes for SQLGetData; ResultSet reads every value as SQL_C_CHAR.
        /// </summary>
        private const int SQL_C_CHAR = 1;
        private const int SQL_C_LONG = 4;
        private const int SQL_C_SHORT = 5;
        private const int SQL_C_FLOAT = 7;
        private const int SQL_C_DOUBLE = 8;

        #endregion // ODBC constants

        #region imports from odbc32.dll


        /// <summary>
        /// Each call returns one DSN in ServerName and its driver description in Driver; the ref
        /// lengths receive the full length of each value.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        public static extern short SQLDataSources(
            IntPtr EnvHandle, short Direction, StringBuilder ServerName, short ServerNameBufferLenIn,
            ref short ServerNameBufferLenOut, System.Text.StringBuilder Driver, short DriverBufferLenIn,
            ref short DriverBufferLenOut);
        [DllImport("odbc32.dll")]
        public static extern short SQLAllocEnv(ref IntPtr EnvHandle);

        /// <summary>
        /// Allocates an environment, connection or statement handle depending on handleType.
        /// InputHandle is the parent (IntPtr.Zero for an environment), and the new handle is
        /// written through the ref parameter.
        /// </summary>
        [DllImport("odbc32.dll")]
        public static extern short SQLAllocHandle(ushort handleType, IntPtr InputHandle, ref IntPtr EnvHandle);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLFreeEnv(IntPtr EnvironmentHandle);
        [DllImport("odbc32.dll", SetLastError = true)]
        private static extern short SQLSetEnvAttr(IntPtr envHandle, int attribute, IntPtr attrValue, int stringLength);

        /// <summary>
        /// Connects by DSN, user name and password, each passed with an explicit length.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLConnect(
            IntPtr connectionHandle, string serverName, short nameLength1, string userName, short nameLength2,
            string authentication, short nameLength3);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLDisconnect(IntPtr connectionHandle);
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLAllocConnect(IntPtr EnvironmentHandle, out IntPtr ConnectionHandle);
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLFreeHandle(ushort HandleType, IntPtr InputHandle);
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLTables(
            IntPtr StatementHandle, string CatalogName, short NameLength1, string SchemaName, short NameLength2,
            string TableName, short NameLength3, string TableType, short NameLength4);
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLFreeStmt(IntPtr StatementHandle, ushort Option);

        [DllImport("odbc32.dll")]
        private static extern short SQLFetch(IntPtr StatementHandle);

        /// <summary>
        /// BufferLength is pointer-sized to match the SQLLEN parameter; StrLen_or_Ind receives the
        /// data length or a null indicator.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLGetData(
            IntPtr StatementHandle, ushort ColumnNumber, short TargetType, StringBuilder TargetValue, IntPtr BufferLength,
            out IntPtr StrLen_or_Ind);

        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLNumResultCols(IntPtr StatementHandle, out short ColCount);

        /// <summary>
        /// Produces a result set that describes the columns of the matching tables. Under the ODBC
        /// rules, a null catalog, schema or column argument passed with SQL_NTS does not restrict
        /// that part.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        private static extern short SQLColumns(
            IntPtr StatementHandle, string CatalogName, short NameLength1, string SchemaName, short NameLength2,
            string TableName, short NameLength3, string ColumnName, short NameLength4);

        #endregion // imports from odbc32.dll

        /// <summary>
        /// Accepts SQL_SUCCESS_WITH_INFO as well. The OdbcEnv and OdbcStatement IsValid properties
        /// below compare against SQL_SUCCESS alone.
        /// </summary>
        public static bool Success(int retcode) {
            return retcode == SQL_SUCCESS || retcode == SQL_SUCCESS_WITH_INFO;
        }

        /// <summary>
        /// Reads column metadata for tableName through the native stack. If allocation, connection
        /// or the SQLColumns call fails, the list comes back empty instead of the method throwing.
        /// </summary>
        public static System.Collections.Generic.List<ColumnSchema> GetTableColumns2(string tableName, string dsn, string username, string password) {
            System.Collections.Generic.List<ColumnSchema> results = new System.Collections.Generic.List<ColumnSchema>();
            using (OdbcEnv hEnv = new OdbcEnv()) {
                using (ImportedOdbcConnection conn = new ImportedOdbcConnection(hEnv, dsn, username, password)) {
                    using (OdbcStatement odbcStmt = new OdbcStatement(conn)) {
                        if (odbcStmt.IsValid) {
                            // Only the table name filters the result. The statement wrapper
                            // converts to its handle through its implicit IntPtr operator.
                            short connectionResult = SQLColumns((IntPtr)odbcStmt, null, SQL_NTS, null, SQL_NTS, tableName, SQL_NTS, null, SQL_NTS);
                            if (Success(connectionResult)) {
                                // row[n] holds column n of the SQLColumns result as ODBC numbers
                                // it: 4 is COLUMN_NAME, 5 DATA_TYPE, 6 TYPE_NAME, 7 COLUMN_SIZE.
                                string[][] resultBatch = odbcStmt.ResultSet();
                                foreach (string[] row in resultBatch) {
                                    ColumnSchema m_ColumnSchema = new ColumnSchema();
                                    // Numeric columns arrive as text, so GetDbInt parses them;
                                    // text it can't parse becomes 0.
                                    m_ColumnSchema.Collength = NativeOdbcWrapper.GetDbInt(row[7]);
                                    m_ColumnSchema.Colname = row[4];
                                    m_ColumnSchema.Coltype = NativeOdbcWrapper.GetDbInt(row[5]);
                                    m_ColumnSchema.Coltypename = row[6];
                                    // Key membership is not read from the catalog here, so every
                                    // column gets IsKey false.
                                    m_ColumnSchema.IsKey = false;

                                    results.Add(m_ColumnSchema);
                                }
                            }
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Converts with Convert.ToInt32. DBNull, and any value whose conversion throws, gives 0:
        /// "12" gives 12, "abc" gives 0, "12.5" gives 0.
        /// </summary>
        public static int GetDbInt(object value) {
            try {
                if (!(value is DBNull)) {
                    return Convert.ToInt32(value);
                }
            }
            catch { }
            return 0;
        }
        /// <summary>
        /// Same pattern as GetDbInt: DBNull or a failed conversion gives string.Empty.
        /// </summary>
        public static string GetDbString(object value) {
            try {
                if (!(value is DBNull)) {
                    return Convert.ToString(value);
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Returns "Connected" only when allocating the environment handle returns SQL_SUCCESS and
        /// allocating the connection handle and SQLConnect both succeed.
        /// </summary>
        public static string GetDsnStatus(string dsn, string username, string password)
        {
            string status = "Not connected";
            using (OdbcEnv hEnv = new OdbcEnv())
            {
                using (ImportedOdbcConnection conn = new ImportedOdbcConnection(hEnv, dsn, username, password))
                {
                    // A failed environment leaves the connection's result code at -1, which also
                    // lands here as "Could not connect to DSN". The initial "Not connected" is
                    // overwritten on every path that reaches this point.
                    if(conn.IsValid)
                    {
                        status = "Connected";
                    }
                    else {
                        status = "Could not connect to DSN";
                    }
                    
                }
            }

            return status;
        }

        /// <summary>
        /// System DSNs come first, then user DSNs. A name defined in both scopes appears twice.
        /// </summary>
        public static System.Collections.Generic.List<string> ListODBCsources()
        {
            System.Collections.Generic.List<string> ret = new System.Collections.Generic.List<string>();
            ret.AddRange(ListODBCsources(SQL_FETCH_FIRST_SYSTEM));
            ret.AddRange(ListODBCsources(SQL_FETCH_FIRST_USER));
            return ret;
        }

        /// <summary>
        /// Walks one scope of the driver manager's DSN list. The first call passes fetchFrom and
        /// every later call passes SQL_FETCH_NEXT. The loop ends at the first return that is not
        /// exactly SQL_SUCCESS, such as SQL_NO_DATA after the last entry.
        /// </summary>
        public static System.Collections.Generic.List<string> ListODBCsources(short fetchFrom)
        {
            System.Collections.Generic.List<string> dsns = new System.Collections.Generic.List<string>();
            using (OdbcEnv hEnv = new OdbcEnv())
            {
                if (hEnv.IsValid)
                {
                    short result;
                    // 1024-character buffers whose Capacity is passed as each buffer length.
                    StringBuilder src = new StringBuilder(1024);
                    StringBuilder desc = new StringBuilder(1024);
                    short src_capacity = 0;
                    short desc_capacity = 0;
                    short first = fetchFrom;

                    while ((result = SQLDataSources(hEnv, first, src, (short)src.Capacity,
                               ref src_capacity, desc, (short)desc.Capacity, ref desc_capacity)) == SQL_SUCCESS)
                    {
                        // Switching to NEXT after the first call is required; repeating fetchFrom
                        // would restart the list and return the same first entry forever.
                        first = SQL_FETCH_NEXT;
                        dsns.Add(src.ToString());
                    }
                }
            }
            return dsns;
        }

        /// <summary>
        /// Owns one environment handle. IsValid requires SQLAllocHandle to have returned exactly
        /// SQL_SUCCESS.
        /// </summary>
        private class OdbcEnv : IDisposable
        {
            private IntPtr Env;

            public bool IsValid
            {
                get { return ResultCode == SQL_SUCCESS; }
            }

            /// <summary>
            /// Stays -1 until the constructor stores the allocation result.
            /// </summary>
            private short ResultCode = -1;

            public OdbcEnv()
            {
                ResultCode = SQLAllocHandle(SQL_HANDLE_ENV, IntPtr.Zero, ref Env);
                // ODBC 3 requires SQL_ATTR_ODBC_VERSION to be set before a connection handle is
                // allocated from this environment. The return value of this call is not checked.
                SQLSetEnvAttr(Env, SQL_ATTR_ODBC_VERSION, (IntPtr)SQL_OV_ODBC3, 0);
            }

            public void Dispose()
            {
                // Frees the handle only if allocation succeeded.
                if (IsValid)
                {
                    SQLFreeEnv(Env);
                }
            }

            /// <summary>
            /// Lets the wrapper be passed directly to imports that take an IntPtr, such as
            /// SQLDataSources and SQLAllocHandle.
            /// </summary>
            public static implicit operator IntPtr(OdbcEnv env)
            {
                return env.Env;
            }

        }
        /// <summary>
        /// IsValid becomes true only after both SQLAllocHandle and SQLConnect succeed.
        /// </summary>
        private class ImportedOdbcConnection : IDisposable
        {
            /// <summary>
            /// Stays IntPtr.Zero if the environment was invalid or allocation never ran.
            /// </summary>
            private IntPtr Connection;

            public bool IsValid
            {
                get { return Success(ResultCode); }
            }
            private short ResultCode = -1;

            public ImportedOdbcConnection(OdbcEnv env, string dsn, string username, string password)
            {
                // With an invalid environment nothing is allocated and ResultCode stays -1.
                if (env.IsValid)
                {
                    ResultCode = SQLAllocHandle(SQL_HANDLE_DBC, env, ref Connection);
                    if (Success(ResultCode))
                    {
                        // Overwrites the allocation result, so afterwards IsValid reflects the
                        // login rather than the allocation.
                        ResultCode = Connect(dsn, username, password);
                    }
                }
            }

            /// <summary>
            /// ODBC requires a connected handle to be disconnected before it is freed. Disconnect
            /// runs only after a successful connect; the handle is freed whenever one was
            /// allocated, even if the connect failed.
            /// </summary>
            public void Dispose()
            {
                if (IsValid)
                {
                    SQLDisconnect(Connection);
                }
                if (Connection != IntPtr.Zero)
                {
                    SQLFreeHandle(SQL_HANDLE_DBC, Connection);
                }
            }

            public static implicit operator IntPtr(ImportedOdbcConnection conn)
            {
                return conn.Connection;
            }

            /// <summary>
            /// dsn, username and password must be non-null because their Length is read. The
            /// lengths are .NET character counts.
            /// </summary>
            public short Connect(string dsn, string username, string password)
            {
                return SQLConnect(
                    Connection,
                    dsn, (short)dsn.Length,
                    username, (short)username.Length,
                    password, (short)password.Length);
            }

            public void Disconnect()
            {

            }

        }

        /// <summary>
        /// Owns one statement handle allocated under a connected ImportedOdbcConnection. IsValid
        /// requires exactly SQL_SUCCESS, and only a valid handle is freed.
        /// </summary>
        private class OdbcStatement : IDisposable
        {
            private IntPtr Statement;
            public bool IsValid
            {
                get { return ResultCode == SQL_SUCCESS; }
            }
            private short ResultCode = -1;

            public OdbcStatement(ImportedOdbcConnection conn)
            {
                if (conn.IsValid)
                {
                    ResultCode = SQLAllocHandle(SQL_HANDLE_STMT, conn, ref Statement);
                }
            }

            public void Dispose()
            {
                if (IsValid)
                {
                    SQLFreeHandle(SQL_HANDLE_STMT, Statement);
                }
            }

            public static implicit operator IntPtr(OdbcStatement e)
            {
                return e.Statement;
            }

            /// <summary>
            /// Reads every column of every row as text (SQL_C_CHAR) into a 1024-char buffer. Rows
            /// are read until SQLFetch stops succeeding, and column numbering starts at 0.
            /// </summary>
            public string[][] ResultSet()
            {
                short colCount;
                // The column count sets the size of every row array.
                SQLNumResultCols(this, out colCount);
                IntPtr StrLen_or_IndPtr;

                List<string[]> results = new List<string[]>();
                // SQLFetch returns SQL_NO_DATA after the last row, which ends the loop.
                while (Success(SQLFetch(this)))
                {
                    string[] row = new string[colCount];
                    for (ushort col = 0; col < colCount; col++)
                    {
                        // Each value gets its own 1024-character buffer and is stored at the index
                        // equal to the column number passed to SQLGetData.
                        StringBuilder sb = new StringBuilder(1024);
                        IntPtr BufferLength = (IntPtr)1024;
                        SQLGetData(this, col, SQL_C_CHAR, sb, BufferLength, out StrLen_or_IndPtr);
                        row[col] = sb.ToString();
                    }
                    results.Add(row);
                }
                return results.ToArray();
            }
        }

    }

}
