// Stand-in for the hub core's settings database: each plugin has its own SQLite file,
// <install>/config/<plugin name>.db, opened, queried and closed through the native functions
// that the bridge in 060_Valrotia calls (OpenSettingsDatabase, QuerySettingsDatabase,
// CloseSettingsDatabase). The handle given to the bridge is a GCHandle to the connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace DataHub
{
    public unsafe partial class Host
    {
        static void* OpenSettingsDatabase(CDataHubPluginClass* plugin)
        {
            HostPlugin hp;
            lock (Plugins)
            {
                hp = Plugins[plugin->Id];
            }
            string file = Path.Combine(hp.Plugin.m_ConfigDir, hp.Plugin.m_PluginName + ".db");
            // Without pooling the file is really closed on close, and a file removed meanwhile is
            // made anew on the next open.
            SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString());
            connection.Open();
            // The plugins' SQL quotes some strings with double quotes, as SQLite takes them by default;
            // this build of SQLite has that turned off.
            int enabled;
            raw.sqlite3_db_config(connection.Handle, raw.SQLITE_DBCONFIG_DQS_DML, 1, out enabled);
            return (void*)GCHandle.ToIntPtr(GCHandle.Alloc(connection));
        }

        static void CloseSettingsDatabase(CDataHubPluginClass* plugin, void* db)
        {
            GCHandle handle = GCHandle.FromIntPtr((IntPtr)db);
            ((SqliteConnection)handle.Target).Dispose();
            handle.Free();
        }

        /// <summary>
        /// Integers come back as int, and as bool in a column declared boolean; NULL as null.
        /// </summary>
        static int QuerySettingsDatabase(CDataHubPluginClass* plugin, void* db, string sql, out string[] columns, out string[] types,
            out List<object[]> rows, out int lastInsertRowId, out string error)
        {
            columns = new string[0];
            types = new string[0];
            rows = new List<object[]>();
            lastInsertRowId = 0;
            error = null;
            if (db == null) {
                error = "the settings database is not open";
                return raw.SQLITE_MISUSE;
            }
            SqliteConnection connection = (SqliteConnection)GCHandle.FromIntPtr((IntPtr)db).Target;
            try
            {
                using (SqliteCommand command = new SqliteCommand(sql, connection))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    int[] ordinals = Enumerable.Range(0, reader.FieldCount).ToArray();
                    string[] names = ordinals.Select(reader.GetDataTypeName).ToArray();
                    columns = ordinals.Select(reader.GetName).ToArray();
                    types = names;
                    while (reader.Read()) {
                        rows.Add(ordinals.Select(i => Value(reader.GetValue(i), names[i])).ToArray());
                    }
                }
                lastInsertRowId = (int)raw.sqlite3_last_insert_rowid(connection.Handle);
                return raw.SQLITE_OK;
            }
            catch (SqliteException e)
            {
                error = e.Message;
                return e.SqliteErrorCode;
            }
        }

        static object Value(object value, string type)
        {
            if (value is long) {
                return string.Equals(type, "boolean", StringComparison.OrdinalIgnoreCase) ? (object)((long)value != 0) : (int)(long)value;
            }
            return value is DBNull ? null : value;
        }
    }
}
