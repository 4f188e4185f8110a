using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataHub;
using Microsoft.Data.Sqlite;
using Plugin_Security;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The Security plugin started by the host stand-in on a fresh settings database
    /// (config/Security.db), its config dialog and permission editor under Xvfb.
    /// </summary>
    public class SecurityTests : IDisposable
    {
        const string AdminHash = "21232f297a57a5a743894a0e4a801fc3"; // MD5 of "admin"

        readonly Host host = new Host { Out = TextWriter.Null };
        PluginClass plugin;

        static string DbFile
        {
            get { return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(PluginClass).Assembly.Location)), "config", "Security.db"); }
        }

        public SecurityTests()
        {
            File.Delete(DbFile);
        }

        public void Dispose()
        {
            foreach (PermissionEditor editor in Application.OpenForms.OfType<PermissionEditor>().ToArray()) {
                host.OnThread(editor.PluginThread, editor.Close);
            }
            host.Dispose();
        }

        static List<object[]> Rows(string sql, params object[] values)
        {
            using (SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DbFile, Pooling = false }.ToString()))
            {
                connection.Open();
                SqliteCommand command = new SqliteCommand(sql, connection);
                for (int i = 0; i < values.Length; i++) {
                    command.Parameters.AddWithValue("$" + i, values[i]);
                }
                List<object[]> rows = new List<object[]>();
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
                return rows;
            }
        }

        static string[] Column(string sql, params object[] values)
        {
            return Rows(sql, values).Select(r => Convert.ToString(r[0])).ToArray();
        }

        static string Password(string user)
        {
            return Column("select Password from Users where UserName = $0", user).Single();
        }

        static string[] Permissions(string group)
        {
            return Column("select pc.CatName || ':' || pt.PermName || '=' || gp.Value from GroupPermissions gp join Groups g on g.ID = gp.GroupID"
                + " join PermissionTypes pt on pt.ID = gp.PermissionID join PermissionCategories pc on pc.ID = pt.CategoryID where g.GroupName = $0 order by 1", group);
        }

        /// <summary>
        /// Each worker that initialises or resets the database, and each closing editor, asks
        /// the hub to reload its authorisation.
        /// </summary>
        int Reloads()
        {
            lock (host.Messages)
            {
                return host.Messages.Count(m => m == "hub command: (authreload)");
            }
        }

        void Start()
        {
            plugin = host.Load("Plugin_Security.SecurityMain");
            Assert.True(Wait.Until(() => Reloads() == 1));
        }

        void Click(string button)
        {
            Form dialog = host.OpenConfig(plugin);
            host.OnMain(() => ((Button)dialog.Controls.Find(button, true)[0]).PerformClick());
        }

        static T Open<T>() where T : Form
        {
            T form = null;
            Assert.True(Wait.Until(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => !f.IsDisposed)) != null && form.IsHandleCreated));
            return form;
        }

        PermissionEditor OpenEditor()
        {
            Click("BConfigure");
            PermissionEditor editor = Open<PermissionEditor>();
            Assert.True(Wait.Until(() => editor.HttpRealmGrid.TableModel != null));
            return editor;
        }

        void Close(PermissionEditor editor)
        {
            int reloads = Reloads();
            host.OnThread(editor.PluginThread, () => editor.ButtonApply.PerformClick());
            Assert.True(Wait.Until(() => Reloads() == reloads + 1));
        }

        static int RowOf(SecurityDataGrid grid, Func<SecurityDataRow, bool> match)
        {
            return Enumerable.Range(0, grid.Rows.Count).First(i => grid.GetModelRow(i) != null && !grid.GetModelRow(i).IsSeparator && match(grid.GetModelRow(i)));
        }

        [Fact]
        public void FirstStartCreatesTheDefaultUsersGroupsAndPermissions()
        {
            Start();
            Assert.Equal(new[] { "Anonymous", "TCP", "DDE", "OPC", "Mirror", "admin" }, Column("select UserName from Users order by ID"));
            Assert.Equal(AdminHash, Password("admin"));
            Assert.Equal(new[] { "BasicConnectivity", "HTTPUser", "WebView" }, Column("select g.GroupName from Groups g join UserGroups ug on ug.GroupID = g.ID"
                + " join Users u on u.ID = ug.UserID where u.UserName = $0 order by 1", "admin"));
            Assert.Equal(new[] { "Connection:Connect=1", "Data:ChangeModel=1", "Data:CreateDomain=1", "Data:CreatePoint=1", "Data:Force=1", "Data:HistoryRead=1", "Data:Read=1", "Data:Write=1" },
                Permissions("BasicConnectivity"));
            Assert.Equal(new[] { "HTTP:Connect=1" }, Permissions("HTTPUser"));
            Assert.Equal(22, Permissions("WebView").Count(p => p.StartsWith("WebView:")));
        }

        [Fact]
        public void RestartMovesAPermissionOfAnOldStoreKeepingItsGrants()
        {
            Start();
            Rows("update PermissionTypes set CategoryID = (select ID from PermissionCategories where CatName = $0) where PermName = $1", "Connection", "Read");
            host.Unload(plugin);
            plugin = host.Load("Plugin_Security.SecurityMain");
            Assert.True(Wait.Until(() => Reloads() == 2));
            Assert.Contains("Data:Read=1", Permissions("BasicConnectivity"));
            Assert.Single(Column("select ID from PermissionTypes where PermName = $0", "Read"));
        }

        [Fact]
        public void ResetDefaultsRestoresTheBuiltInUsersAndGroupsAndKeepsAddedOnes()
        {
            Start();
            Rows("update Users set Password = $0 where UserName = $1", "x", "admin");
            Rows("delete from GroupPermissions");
            Rows("insert into Users (UserName) values ($0)", "bob");
            Click("BResetDefaults");
            Assert.True(Wait.Until(() => Reloads() == 2));
            Assert.Equal(AdminHash, Password("admin"));
            Assert.Equal(8, Permissions("BasicConnectivity").Length);
            Assert.Single(Column("select ID from Users where UserName = $0", "bob"));
        }

        [Fact]
        public void ResetDatabaseStartsAgainFromTheDefaults()
        {
            Start();
            Rows("insert into Users (UserName) values ($0)", "bob");
            Rows("insert into Groups (GroupName) values ($0)", "Operators");
            Click("BResetDatabase");
            Assert.True(Wait.Until(() => Reloads() == 2));
            Assert.Equal(new[] { "Anonymous", "TCP", "DDE", "OPC", "Mirror", "admin" }, Column("select UserName from Users order by ID"));
            Assert.Equal(new[] { "BasicConnectivity", "WebView", "HTTPUser" }, Column("select GroupName from Groups order by ID"));
        }

        [Fact]
        public void PermissionEditorSavesATickedPermissionWithItsTypesDefault()
        {
            Start();
            PermissionEditor editor = OpenEditor();
            object shown = null;
            host.OnThread(editor.PluginThread, () => {
                SecurityDataGrid groups = editor.GroupsGroupGrid, permissions = editor.GroupsPermissionsGrid;
                groups.CurrentCell = groups.Rows[RowOf(groups, r => (string)r["GroupName"] == "HTTPUser")].Cells["GroupName"];
                DataGridViewCell select = permissions.Rows[RowOf(permissions, r => (string)r["CatName"] == "Data" && (string)r["PermName"] == "Read")].Cells["Select"];
                permissions.CurrentCell = select;
                select.Value = true;
                shown = permissions.GetModelRow(select.RowIndex)["Value"];
            });
            Assert.Equal(new[] { "Data:Read=1", "HTTP:Connect=1" }, Permissions("HTTPUser"));
            Assert.Equal("true", shown);
            Close(editor);
        }

        /// <summary>
        /// A tick as a click makes it: the cell in edit mode takes the value, then is left.
        /// </summary>
        [Fact]
        public void GroupTickedInTheEditorStaysWhenTheCellIsLeft()
        {
            Start();
            PermissionEditor editor = OpenEditor();
            host.OnThread(editor.PluginThread, () => {
                SecurityDataGrid users = editor.UsersUserGrid, groups = editor.UsersGroupGrid;
                users.CurrentCell = users.Rows[RowOf(users, r => (string)r["UserName"] == "Anonymous")].Cells["UserName"];
                DataGridViewCell select = groups.Rows[RowOf(groups, r => (string)r["GroupName"] == "WebView")].Cells["Select"];
                groups.CurrentCell = select;
                groups.BeginEdit(false);
                select.Value = true;
                groups.CurrentCell = groups.Rows[select.RowIndex].Cells["GroupName"];
            });
            Close(editor);
            Assert.Equal(new[] { "BasicConnectivity", "HTTPUser", "WebView" }, Column("select g.GroupName from Groups g join UserGroups ug on ug.GroupID = g.ID"
                + " join Users u on u.ID = ug.UserID where u.UserName = $0 order by 1", "Anonymous"));
        }

        [Fact]
        public void PasswordSetInTheEditorIsStoredAsItsHash()
        {
            Start();
            PermissionEditor editor = OpenEditor();
            editor.BeginInvoke(new Action(() => {
                SecurityDataGrid users = editor.UsersUserGrid;
                DataGridViewCellEventArgs click = new DataGridViewCellEventArgs(users.TableModel.PasswordIndex, RowOf(users, r => (string)r["UserName"] == "admin"));
                typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(users, new object[] { click });
            }));
            PasswordEditor dialog = Open<PasswordEditor>();
            dialog.Invoke(new Action(() => {
                dialog.Password.Text = "secret";
                dialog.ButtonOK.PerformClick();
            }));
            Assert.True(Wait.Until(() => Password("admin") == "5ebe2294ecd0e0f08eab7690d2a6ee69")); // MD5 of "secret"

        }

        [Fact]
        public void AUserNameThatExistsIsRefused()
        {
            Start();
            PermissionEditor editor = OpenEditor();
            SQLiteDatabaseBase db = plugin.OpenSettingsDatabase();
            host.OnThread(editor.PluginThread, () => {
                SecurityDataGrid users = editor.UsersUserGrid;
                SecurityDataRow row = new SecurityDataRow(users.TableModel, new object[users.TableModel.Columns.Count]) { IsNew = true };
                row["UserName"] = "admin";
                users.UpdateOrInsertRow(db, null, row);
            });
            db.Close();
            Assert.Single(Column("select ID from Users where UserName = $0", "admin"));
        }

        [Fact]
        public void APasswordGivenToARowIsKeptOnlyAsItsHash()
        {
            SQLiteResultSet users = new SQLiteResultSet { NCols = 2, ColumnNames = new[] { "UserName", "Password" }, ColumnTypeNames = new[] { "varchar", "varchar" },
                Rows = new List<object[]> { new object[] { "bob", null } } };
            SecurityDataRow row = new SecurityTableModel(users, null) { PasswordIndex = 1 }.Rows[0];
            row.Password = "admin";
            Assert.Equal(AdminHash, row["Password"]);
            row.Password = 5;
            Assert.Null(row["Password"]);
        }
    }
}
