/*
 * Seeds and maintains the plugin's SQLite security settings database and, outside initialize-only
 * mode, opens the permission editor on this thread. Run reads a SecurityThreadArg; in
 * initialize-only mode it patches default values, applies requested resets, rebuilds schema and
 * seed data through InitializeDatabase, sends (authreload) to the hub and ends the thread.
 * InitializeDatabase creates tables, upserts categories and permission types, grants them to the
 * seed groups, then creates the seed users, each step looking up rows the previous one made. The
 * seed helpers share the caller's connection and build SQL text with EscapeSql doubling single
 * quotes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using Valrotia;

namespace Plugin_Security
{
    /// <summary>
    /// Runs either as a one-shot database initializer or as the host thread of a PermissionEditor,
    /// chosen by the argument passed to the thread.
    /// </summary>
    public class SecurityThread : ThreadClass
    {
        /// <summary>
        /// Set from the thread argument at the start of Run; every database helper opens its
        /// connection through it, so it must be set before any of them is called.
        /// </summary>
        public PluginClass Plugin;
        /// <summary>
        /// Also copied from the thread argument in Run; true means the thread only prepares the
        /// database and then terminates without showing a form.
        /// </summary>
        public bool InitializeOnly;
        /// <summary>
        /// Seed groups: CreateInitialPermissions creates these three and grants them permissions,
        /// and ClearGroups removes the permission rows of exactly these names.
        /// </summary>
        string[] BasicAndWebViewGroupName = new string[] { "BasicConnectivity", "WebView", "HTTPUser" };
        /// <summary>
        /// Seed users handled by CreateInitialUsers and ClearUsers. The order matters there: admin
        /// is last, so by the time it is reached the running count already covers every other name
        /// in the list.
        /// </summary>
        string[] BasicUserName = new string[] { "Anonymous", "TCP", "DDE", "OPC", "Mirror", "admin" };

        public SecurityThread()
        {
        }

        public override void Run()
        {
            // The base class runs first so that Argument and the thread services used below are
            // ready.
            base.Run();

            // The editor window needs a single-threaded apartment. This is set at the start of
            // Run, before any form is created on this thread; a thread that is one already is left as it is.
            if (System.Threading.Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA)
                System.Threading.Thread.CurrentThread.SetApartmentState(System.Threading.ApartmentState.STA);

            // Argument must be a SecurityThreadArg; the as-cast yields null for anything else and
            // the next line would then throw.
            SecurityThreadArg arg = Argument as SecurityThreadArg;
            Plugin = arg.Plugin;
            InitializeOnly = arg.InitOnly;
            // A flags value: several reset bits can be set together, and each one below is tested
            // independently.
            SecurityInitializeType resetType = arg.InitType;

            if (InitializeOnly == true)
            {
                // Default values are patched before any reset so that the upserts in
                // InitializeDatabase start from normalized rows.
                FixNullDefaults();
                // With ResetAll the six security tables are dropped, so InitializeDatabase
                // recreates them empty and, finding no groups, reseeds everything.
                if ((resetType & SecurityInitializeType.ResetAll) != 0)
                {
                    ClearComplete();
                }
                // With ResetGroups only the seed groups' permission rows are removed; passing true
                // to InitializeDatabase below makes it regrant them even though the Groups table
                // is not empty.
                if ((resetType & SecurityInitializeType.ResetGroups) != 0)
                {
                    ClearGroups();
                }
                // With ResetUsers the seed users and their memberships are deleted;
                // CreateInitialUsers inside InitializeDatabase then finds them missing and
                // recreates them.
                if ((resetType & SecurityInitializeType.ResetUsers) != 0)
                {
                    ClearUsers();
                }

                InitializeDatabase((resetType & SecurityInitializeType.ResetGroups) != 0);
                // Sends the command to the hub once the database writes are finished, then ends
                // this thread since no form is shown in this mode.
                DataHubCommand("(authreload)");
                SelfTerminate();
            }
            else
            {
                // The editor path never resets anything; it only makes sure the schema and seed
                // rows exist before the form reads them.
                InitializeDatabase(false);

                // The form gets both the plugin and this thread so it can reach the database and
                // subscribe to Terminating.
                PermissionEditor edit = new PermissionEditor();
                edit.Plugin = Plugin;
                edit.PluginThread = this;
                edit.Show();
            }
        }

        //Event that Windows.Forms can tie into, when the thread is terminating
        public event EventHandler Terminating;
        /// <summary>
        /// Raises Terminating before the base termination runs, so subscribers such as the editor
        /// form can react while the thread is still alive.
        /// </summary>
        public override void OnTerminate()
        {
            if (Terminating != null)
                Terminating(this, new EventArgs());
            base.OnTerminate();
        }
        /// <summary>
        /// Single wrapper around the hub log, used by every error path in this class.
        /// </summary>
        private void LogToDataHub(string message)
        {
            DataHubLog(message);
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Brien
        /// becomes O''Brien. Null stays null, which String.Format then writes as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Rewrites a stored default of '0' on boolean types to 'true' and on DateTime types to
        /// '2100-01-01'; integer types keep '0'. Uses its own connection and closes it.
        /// </summary>
        private void FixNullDefaults()
        {
            SQLiteDatabaseBase Database = Plugin.OpenSettingsDatabase();
            if (Database != null)
            {
                Database.Query("update PermissionTypes set DefaultValue = 'true' where DefaultValue = '0' and DataType = 'boolean'");
                Database.Query("update PermissionTypes set DefaultValue = '2100-01-01' where DefaultValue = '0' and DataType = 'DateTime'");
                Database.Close();
            }
        }
        /// <summary>
        /// Runs the statement and logs a missing result (with the SQL text) or a nonzero error
        /// code; the result is returned either way, so callers may receive null or an errored set.
        /// </summary>
        private SQLiteResultSet SqlQuery(SQLiteDatabaseBase db, String sql)
        {
            SQLiteResultSet results = null;
            results = db.Query(sql);
            if (results == null)
            {
                LogToDataHub("Error during database query: no result: " + sql);

            }
            else if (results.ErrorCode != 0)
            {
                LogToDataHub("Error during database query: " + results.ErrorCode + ": " +
                    results.ErrorMessage);
            }
            return results;
        }
        /// <summary>
        /// Drops six of the eight tables InitializeDatabase creates; HttpRealms and UserRealms are
        /// left intact. A table that does not exist only produces a logged error.
        /// </summary>
        private void ClearComplete()
        {
            SQLiteDatabaseBase db = Plugin.OpenSettingsDatabase();
            if (db != null)
            {
                SqlQuery(db, "drop table Groups");
                SqlQuery(db, "drop table Users");
                SqlQuery(db, "drop table PermissionTypes");
                SqlQuery(db, "drop table PermissionCategories");
                SqlQuery(db, "drop table UserGroups");
                SqlQuery(db, "drop table GroupPermissions");
                db.Close();
            }
        }
        /// <summary>
        /// Deletes only the GroupPermissions rows whose GroupID belongs to a seed group name; the
        /// Groups rows themselves stay, so their IDs are kept for memberships.
        /// </summary>
        private void ClearGroups()
        {
            SQLiteDatabaseBase db = Plugin.OpenSettingsDatabase();
            if (db != null)
            {
                foreach (string name in BasicAndWebViewGroupName)
                {
                    // The correlated EXISTS matches a permission row when its GroupID points at a
                    // group with this name.
                    SqlQuery(db, String.Format("delete from GroupPermissions where exists (select ID from Groups where Groups.ID = GroupPermissions.GroupID and Groups.GroupName = '{0}')", EscapeSql(name)));
                }
                db.Close();
            }

        }
        /// <summary>
        /// For each seed user name, removes its memberships and then its Users row.
        /// </summary>
        private void ClearUsers()
        {
            SQLiteDatabaseBase db = Plugin.OpenSettingsDatabase();
            if (db != null)
            {
                foreach (string uname in BasicUserName)
                {
                    // Memberships go first because this subquery locates the user through the
                    // Users table; deleting the Users row first would leave the membership rows
                    // unmatched.
                    SqlQuery(db, String.Format("delete from UserGroups where exists (" +
                        " select ID from Users where Users.ID = UserGroups.UserID and Users.UserName = '{0}')"
                        , EscapeSql(uname)));
                    SqlQuery(db, String.Format("delete from Users where UserName = '{0}'", EscapeSql(uname)));
                }
                db.Close();
            }
        }


        /// <summary>
        /// Opens its own connection and does nothing if none is available. Order matters:
        /// permission types must exist before CreateInitialPermissions reads them, and groups must
        /// exist before CreateInitialUsers puts users into them.
        /// </summary>
        protected virtual void InitializeDatabase(bool clearGroups)
        {
            SQLiteDatabaseBase Database = Plugin.OpenSettingsDatabase();
            if (Database == null)
                return;

            // Lets SQLite skip waiting for disk syncs on this connection while the many small
            // writes below run.
            Database.Query("PRAGMA synchronous=OFF");

            // Every table uses create if not exists, so on an existing database these statements
            // leave data untouched and only fill in absent tables.
            SqlQuery(Database, "create table if not exists Users " +
                "(ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "UserName varchar UNIQUE, " +
                "Password varchar, " +
                "IsSpecial boolean DEFAULT 0, " +
                "LoginCount integer DEFAULT 0, " +
                "LastLogin DateTime DEFAULT '2100-01-01')");
            SqlQuery(Database, "create table if not exists Groups (" +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "GroupName varchar UNIQUE)");
            SqlQuery(Database, "create table if not exists PermissionTypes (" +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "CategoryID integer, " +
                "PermName varchar, " +
                "DataType varchar, " +
                "DefaultValue varchar, " +
                "CombineType varchar, " +
                "Description varchar)");
            // CatName is unique with ON CONFLICT REPLACE, which is why AddPermissionCategory
            // updates an existing row instead of inserting again.
            SqlQuery(Database, "create table if not exists PermissionCategories (" +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "CatName varchar UNIQUE ON CONFLICT REPLACE, " +
                "Description varchar)");
            SqlQuery(Database, "create table if not exists UserGroups (" +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "UserID integer, " +
                "GroupID integer)");
            SqlQuery(Database, "create table if not exists GroupPermissions (" +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "GroupID integer, " +
                "PermissionID integer, " +
                "Value varchar)");
            SqlQuery(Database, "create table if not exists HttpRealms (" +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "Realm varchar)");
            SqlQuery(Database, "create table if not exists UserRealms (" +
                "ID INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "UserID integer, " +
                "RealmID integer, " +
                "Password varchar)");

            Database.Query("select * from Users");

            // The group count is read before seeding; an empty Groups table marks a fresh database
            // whose groups and grants must be created.
            Valrotia.SQLiteResultSet ExistingGroups = Database.Query("select * from Groups");

            // Permission categories and types are upserted on every run, so descriptions and
            // defaults in the database follow the values listed in CreatePermissionTypes.
            CreatePermissionTypes(Database);

            // Grants are only seeded on a fresh database or after ResetGroups; otherwise
            // permissions edited since then are left alone.
            if (ExistingGroups.Rows.Count == 0)
            {
                CreateInitialPermissions(Database);
            }
            else if (clearGroups == true)
            {   // Repopulate the permissions that were cleared
                CreateInitialPermissions(Database);
            }

            // Runs every time; existing seed users are not recreated, but the non-admin ones get
            // IsSpecial set to 1 again.
            CreateInitialUsers(Database);

            Database.Close();
        }
        /// <summary>
        /// Returns the first column of the first row as an int, or -1 when there is no result or no
        /// row. Callers treat any value of 0 or less as not found; AUTOINCREMENT IDs start at 1.
        /// </summary>
        private int QueryInt(SQLiteDatabaseBase db, String sql)
        {
            SQLiteResultSet results = SqlQuery(db, sql);
            if (results != null)
            {
                if (results.Rows.Count > 0)
                {
                    return System.Convert.ToInt32(results.Rows[0][0]);
                }
            }
            return -1;
        }
        /// <summary>
        /// Logs the same conditions as SqlQuery but without the SQL text, for callers that hold a
        /// result set.
        /// </summary>
        private void CheckResult(Valrotia.SQLiteResultSet results)
        {
            if (results == null)
            {
                LogToDataHub("Error during database query: no result");
            }
            else if (results.ErrorCode != 0)
            {
                LogToDataHub("Error during database query: " + results.ErrorCode + ": " +
                    results.ErrorMessage);
            }
        }
        /// <summary>
        /// Insert or update keyed on CatName. Updating in place keeps the ID that
        /// PermissionTypes.CategoryID refers to, whereas an insert that hit the unique name would
        /// replace the row under a new ID.
        /// </summary>
        private void AddPermissionCategory(SQLiteDatabaseBase db, string name, string description)
        {
            Valrotia.SQLiteResultSet results;
            int id = QueryInt(db, String.Format("select ID from PermissionCategories where CatName = '{0}'", EscapeSql(name)));
            if (id <= 0)
            {
                results = SqlQuery(db, String.Format("insert into PermissionCategories (CatName, Description) values ('{0}', '{1}')",
                    EscapeSql(name), EscapeSql(description)));
            }
            else
            {
                results = SqlQuery(db, String.Format("update PermissionCategories set Description = '{0}' where ID = {1}",
                    EscapeSql(description), id));
            }
            CheckResult(results);
        }
        /// <summary>
        /// Integer defaults are stored as text, e.g. 1 becomes "1" and 0 becomes "0", then handled
        /// by the string overload.
        /// </summary>
        private void AddPermissionType(SQLiteDatabaseBase db, string categoryName, string name, string dataType, int defaultValue, string combineType, string description)
        {
            AddPermissionType(db, categoryName, name, dataType, defaultValue.ToString(), combineType, description);
        }
        /// <summary>
        /// Upserts a type keyed on name within its category. If the category is not found nothing
        /// happens and nothing is logged, so categories must be added first.
        /// </summary>
        private void AddPermissionType(SQLiteDatabaseBase db, string categoryName, string name, string dataType, string defaultValue, string combineType, string description)
        {
            int catID = QueryInt(db, String.Format("select ID from PermissionCategories where CatName = '{0}'", EscapeSql(categoryName)));
            if (catID > 0)
            {
                Valrotia.SQLiteResultSet results;

                // The same name may exist in several categories, e.g. Connect under Connection,
                // HTTP and WebView, so the lookup includes CategoryID.
                int id = QueryInt(db, String.Format("select ID from PermissionTypes where PermName = '{0}' and CategoryID = {1}",
                    EscapeSql(name), catID));
                if (id <= 0)
                {
                    results = SqlQuery(db, String.Format("insert into PermissionTypes (CategoryID, PermName, DataType, DefaultValue, CombineType, Description)" +
                        " values ({0}, '{1}', '{2}', '{3}', '{4}', '{5}')", catID, EscapeSql(name), EscapeSql(dataType), EscapeSql(defaultValue), EscapeSql(combineType), EscapeSql(description)));

                }
                else
                {
                    results = SqlQuery(db, String.Format("update PermissionTypes set Description = '{0}', DataType = '{1}', DefaultValue = '{2}', CombineType = '{3}' where ID = {4}",
                        EscapeSql(description), EscapeSql(dataType), EscapeSql(defaultValue), EscapeSql(combineType), id));

                }
                CheckResult(results);
            }
        }
        /// <summary>
        /// Moves a permission type to another category and renames it, only when a row with oldName
        /// is found under oldCategory and newCategory exists; otherwise nothing changes. For
        /// example, a Read row under Connection gets the Data category's ID and keeps its own ID
        /// and its group grants.
        /// </summary>
        private void MovePermissionType(SQLiteDatabaseBase db, string oldCategory, string oldName, string newCategory, string newName)
        {
            // The query returns four columns, but QueryNullableInt reads column 0, the permission
            // type's ID.
            int? PermId = QueryNullableInt(db, "select pt.ID, pt.PermName, pt.CategoryID, pc.CatName from PermissionTypes pt, PermissionCategories pc\r\n" +
                "                  where pc.ID = pt.CategoryID and pt.PermName = '" + EscapeSql(oldName) + "' and pc.CatName = '" + EscapeSql(oldCategory) + "'");

            int? CatId = QueryNullableInt(db, "select pc.ID from PermissionCategories pc where pc.CatName = '" + EscapeSql(newCategory) + "'");

            if (PermId.HasValue == true && CatId.HasValue == true)
            {
                db.Query(String.Format("update PermissionTypes set CategoryID = {0}, PermName = '{1}' where ID = {2}", CatId.Value, EscapeSql(newName), PermId.Value));
            }

        }
        /// <summary>
        /// Returns the value at the given row and column, or null when the result has no more than
        /// row rows. Unlike QueryInt it uses db.Query directly, so nothing is logged.
        /// </summary>
        private int? QueryNullableInt(SQLiteDatabaseBase db, string sql, int row = 0, int col = 0)
        {
            int? result = null;
            Valrotia.SQLiteResultSet rs = db.Query(sql);
            if (rs.NRows > row)
            {
                result = System.Convert.ToInt32(rs.Rows[row][col]);
            }

            return result;
        }
        /// <summary>
        /// Inserts the group only when no group of that name exists, so repeated seeding keeps a
        /// single row per name.
        /// </summary>
        private void AddGroup(SQLiteDatabaseBase db, string groupName)
        {
            int id = QueryInt(db, "select ID from Groups where GroupName = '" + EscapeSql(groupName) + "'");
            if (id <= 0)
            {
                Valrotia.SQLiteResultSet results = SqlQuery(db, String.Format("insert into Groups (GroupName) values ('{0}')", EscapeSql(groupName)));
                CheckResult(results);
            }
        }
        /// <summary>
        /// Adds or removes one membership. When adding, a missing user is created first with only a
        /// name, so this is also how seed users come into existence; nothing happens if the group
        /// is not found except a log entry.
        /// </summary>
        private void SetUserInGroup(SQLiteDatabaseBase db, string userName, string groupName, bool newState)
        {
            Valrotia.SQLiteResultSet results;
            int user_id = QueryInt(db, "select ID from Users where UserName = '" + EscapeSql(userName) + "'");
            int group_id = QueryInt(db, "select ID from Groups where GroupName = '" + EscapeSql(groupName) + "'");
            if (group_id > 0)
            {
                if (user_id <= 0 && newState == true)
                {
                    results = SqlQuery(db, String.Format("insert into Users (UserName) values ('{0}')", EscapeSql(userName)));
                    CheckResult(results);
                    // The new row's ID is used directly for the membership insert below, avoiding
                    // a second lookup by name.
                    user_id = results.LastInsertRowID;
                }
                // When removing a user that does not exist, user_id is -1 here, so no membership
                // is found and nothing is deleted.
                int usergroup_id = QueryInt(db, "select ID from UserGroups where UserID = " + user_id + " and GroupID = " + group_id);
                if (usergroup_id <= 0 && newState == true)
                {
                    results = SqlQuery(db, "insert into UserGroups (UserID, GroupID) values (" + user_id + ", " + group_id + ")");
                    CheckResult(results);
                }
                else if (usergroup_id > 0 && newState == false)
                {
                    results = SqlQuery(db, "delete from UserGroups where ID = " + usergroup_id);
                    CheckResult(results);
                }
            }
            else
            {
                LogToDataHub("Attempt to add user " + userName + " to non-existent group " + groupName);
            }
        }
        /// <summary>
        /// Sets a group's value for one permission, found by category and name. Missing group,
        /// category or permission each log a message and return before any write.
        /// </summary>
        private void SetPermissionOnGroup(SQLiteDatabaseBase db, string groupName, string category, string permName, int value)
        {
            Valrotia.SQLiteResultSet results;
            int group_id = QueryInt(db, "select ID from Groups where GroupName = '" + EscapeSql(groupName) + "'");
            int cat_id = QueryInt(db, "select ID from PermissionCategories where CatName = '" + EscapeSql(category) + "'");
            if (group_id <= 0)
            {
                LogToDataHub("Attempt to add permission (" + category + ":" + permName + ") to non-existent group " + groupName);
                return;
            }
            else if (cat_id <= 0)
            {
                LogToDataHub("Attempt to add permission " + permName + " to group " + groupName + " in non-existent category " + category);
                return;
            }
            else
            {
                int perm_id = QueryInt(db, "select ID from PermissionTypes where PermName = '" + EscapeSql(permName) + "' and CategoryID = " + cat_id);
                if (perm_id <= 0)
                {
                    LogToDataHub("Attempt to add non-existent permission (" + category + ":" + permName + ") to group " + groupName);
                    return;
                }

                // select * works here because ID is the first column of GroupPermissions, which is
                // what QueryInt reads.
                int currval_id = QueryInt(db, "select * from GroupPermissions where PermissionID = " + perm_id + " and GroupID = " + group_id);
                if (currval_id <= 0)
                {
                    // The value is written as quoted text, e.g. 1 is stored as '1', matching the
                    // varchar Value column.
                    results = SqlQuery(db, String.Format("insert into GroupPermissions (GroupID,PermissionID,Value) values ({0},{1},'{2}')", group_id, perm_id, value));
                    CheckResult(results);
                }
                else
                {
                    results = SqlQuery(db, String.Format("update GroupPermissions set Value = '{0}' where ID = {1}", value, currval_id));
                }
                CheckResult(results);
            }
        }
        /// <summary>
        /// Updates only; if the user name does not exist no row changes.
        /// </summary>
        private void SetUserSpecial(SQLiteDatabaseBase db, string userName, int value)
        {
            SqlQuery(db, "update Users set IsSpecial = " + value + " where UserName = '" + EscapeSql(userName) + "'");
        }
        /// <summary>
        /// Expects an already encoded password and stores it as given; like SetUserSpecial it
        /// changes nothing for an unknown name.
        /// </summary>
        private void SetUserPassword(SQLiteDatabaseBase db, string userName, string passwordEncoded)
        {
            SqlQuery(db, "update Users set Password = '" + EscapeSql(passwordEncoded) + "' where UserName = '" + EscapeSql(userName) + "'");
        }
        /// <summary>
        /// Creates each missing seed user through SetUserInGroup and marks every seed user except
        /// admin as special. Users that already exist keep their groups and password.
        /// </summary>
        private void CreateInitialUsers(SQLiteDatabaseBase db)
        {
            int userCount = 0;
            foreach (string uname in BasicUserName)
            {
                Valrotia.SQLiteResultSet results = SqlQuery(db, "select * from Users where UserName = '" + EscapeSql(uname) + "'");
                // userCount sums the rows found for all names so far. Traced: on a fresh database
                // it stays 0 through all six names; if TCP already existed it is 1 by the time
                // admin is reached.
                userCount += results.Rows.Count;

                if (results.Rows.Count == 0)
                {
                    // admin is created only when none of the names before it were found. With TCP
                    // already present, a missing admin is not recreated; on a fresh database it
                    // is.
                    if (!(uname.ToLower().CompareTo("admin") == 0 && userCount > 0))
                    {
                        // Every new seed user joins BasicConnectivity; this call also creates the
                        // Users row.
                        SetUserInGroup(db, uname, "BasicConnectivity", true);
                        if (uname.Equals("Anonymous", StringComparison.InvariantCultureIgnoreCase))
                        {
                            SetUserInGroup(db, uname, "HTTPUser", true);
                        }
                        // A new admin also joins HTTPUser and WebView and gets an encoded default
                        // password from SecurityDataRow.EncodePassword.
                        if (uname.ToLower().CompareTo("admin") == 0)
                        {
                            SetUserInGroup(db, uname, "HTTPUser", true);
                            SetUserInGroup(db, uname, "WebView", true);
                            SetUserPassword(db, uname, SecurityDataRow.EncodePassword("admin"));
                        }
                    }
                }
                // Applied even to users that already existed, so IsSpecial is reset to 1 on each
                // initialization for all names except admin.
                if (uname.ToLower().CompareTo("admin") != 0)
                {
                    SetUserSpecial(db, uname, 1);
                }
            }
        }

        /// <summary>
        /// Reads every permission with its category name, then grants value 1 by category:
        /// Connection and Data go to BasicConnectivity, WebView to WebView and HTTP to HTTPUser.
        /// Admin and Restrictions permissions are granted to no group here.
        /// </summary>
        private void CreateInitialPermissions(SQLiteDatabaseBase db)
        {
            Valrotia.SQLiteResultSet results = SqlQuery(db, "select c.CatName, p.PermName" +
                " from PermissionTypes p, PermissionCategories c where p.CategoryID = c.ID ");

            // Groups are created before any grant because SetPermissionOnGroup looks each group up
            // by name and skips missing ones.
            foreach (string group in BasicAndWebViewGroupName)
            {
                AddGroup(db, group);
            }


            foreach (object[] row in results.Rows)
            {
                String name = (string)row[0];
                String dataItem = (string)row[1];

                // Category names are compared in lower case, so e.g. a stored Connection matches
                // connection.
                if (name.ToLower().CompareTo("connection") == 0 || name.ToLower().CompareTo("data") == 0)
                {
                    // These five names are kept out of BasicConnectivity even if one of them is
                    // still found under Connection or Data.
                    if (dataItem != "Shutdown" && dataItem != "UserAdmin" && dataItem != "ConfigAdmin"
                        && dataItem != "DeletePoint" && dataItem != "LoadConfig")

                    {
                        SetPermissionOnGroup(db, "BasicConnectivity", name, dataItem, 1);
                    }
                }

                if (name.ToLower().CompareTo("webview") == 0)
                {
                    SetPermissionOnGroup(db, "WebView", name, dataItem, 1);
                }
                if (name.ToLower().CompareTo("http") == 0)
                {
                    SetPermissionOnGroup(db, "HTTPUser", name, dataItem, 1);
                }
            }
        }
        /// <summary>
        /// Defines the full permission catalog. Categories come first because every type and move
        /// looks its category up by name.
        /// </summary>
        private void CreatePermissionTypes(SQLiteDatabaseBase db)
        {
            AddPermissionCategory(db, "Admin", "Permissions for administrative users");
            AddPermissionCategory(db, "Connection", "Permissions for normal client connections");
            AddPermissionCategory(db, "Data", "Permissions for access to data points");
            AddPermissionCategory(db, "Restrictions", "Limits on normal client connections");
            AddPermissionCategory(db, "HTTP", "Permissions for HTTP access");
            AddPermissionCategory(db, "WebView", "Permissions for access via WebView");


            // Connect stays in Connection; the other client permissions are moved out of
            // Connection below.
            AddPermissionType(db, "Connection", "Connect", "boolean", 1, "AnyTrue", "User can connect as a client via TCP, OPC and DDE");

            // The moves run before the Data and Admin upserts, so a moved row is found there and
            // updated rather than a second row being inserted.
            MovePermissionType(db, "Connection", "Read", "Data", "Read");
            MovePermissionType(db, "Connection", "Write", "Data", "Write");
            MovePermissionType(db, "Connection", "Force", "Data", "Force");
            MovePermissionType(db, "Connection", "CreatePoint", "Data", "CreatePoint");
            MovePermissionType(db, "Connection", "CreateDomain", "Data", "CreateDomain");
            MovePermissionType(db, "Connection", "ChangeModel", "Data", "ChangeModel");
            // Two source names map to HistoryRead, so a row named either way ends up under Data as
            // HistoryRead.
            MovePermissionType(db, "Connection", "History Read", "Data", "HistoryRead");
            MovePermissionType(db, "Connection", "HistoryRead", "Data", "HistoryRead");
            MovePermissionType(db, "Connection", "DeletePoint", "Admin", "DeletePoint");
            MovePermissionType(db, "Connection", "LoadConfig", "Admin", "LoadConfig");
            MovePermissionType(db, "Connection", "UserAdmin", "Admin", "UserAdmin");
            MovePermissionType(db, "Connection", "ConfigAdmin", "Admin", "ConfigAdmin");
            MovePermissionType(db, "Connection", "Shutdown", "Admin", "Shutdown");

            // All boolean types here use default 1 and AnyTrue as their combine type.
            AddPermissionType(db, "Data", "Read", "boolean", 1, "AnyTrue", "User can read and register data points");
            AddPermissionType(db, "Data", "Write", "boolean", 1, "AnyTrue", "User can write to an existing writable point");
            AddPermissionType(db, "Data", "Force", "boolean", 1, "AnyTrue", "User can write to a read-only point");
            AddPermissionType(db, "Data", "CreatePoint", "boolean", 1, "AnyTrue", "User can create a new point in an existing domain");
            AddPermissionType(db, "Data", "CreateDomain", "boolean", 1, "AnyTrue", "User can create a new domain");
            AddPermissionType(db, "Data", "ChangeModel", "boolean", 1, "AnyTrue", "User can modify the data hierarchy");
            AddPermissionType(db, "Data", "HistoryRead", "boolean", 1, "AnyTrue", "User can read historical values");

            AddPermissionType(db, "Admin", "DeletePoint", "boolean", 1, "AnyTrue", "User can delete an existing point");
            AddPermissionType(db, "Admin", "LoadConfig", "boolean", 1, "AnyTrue", "User can load a configuration file");
            AddPermissionType(db, "Admin", "UserAdmin", "boolean", 1, "AnyTrue", "User can remotely administer other user configuration");
            AddPermissionType(db, "Admin", "ConfigAdmin", "boolean", 1, "AnyTrue", "User can remotely administer the application");
            AddPermissionType(db, "Admin", "Shutdown", "boolean", 1, "AnyTrue", "User can remotely terminate the application");

            // Restrictions use AnyFalse for the boolean flags and Highest for the limits; the
            // integer limits default to "0" and the expiry date to "2100-01-01".
            AddPermissionType(db, "Restrictions", "LimitConcurrentLogins", "boolean", 1, "AnyFalse", "User is allowed only a limited number of concurrent logins (not implemented)");
            AddPermissionType(db, "Restrictions", "LimitTotalLogins", "boolean", 1, "AnyFalse", "User is allowed to log in only a limited number of times in total (not implemented)");
            AddPermissionType(db, "Restrictions", "Expires", "boolean", 1, "AnyFalse", "User account expires on a specified date (not implemented)");
            AddPermissionType(db, "Restrictions", "MaxLoginLimit", "integer", 0, "Highest", "The maximum number of times that a user may log in");
            AddPermissionType(db, "Restrictions", "ConcurrentLoginLimit", "integer", 0, "Highest", "The maximum number of concurrent logins the user may have");
            AddPermissionType(db, "Restrictions", "ExpiryDate", "DateTime", "2100-01-01", "Highest", "The date on which the user account expires (YYYY-MM-DD)");

            // Same name as the Connection and WebView Connect types, but a separate row because
            // the lookup is per category.
            AddPermissionType(db, "HTTP", "Connect", "boolean", 1, "AnyTrue", "User can make an authenticated HTTP connection");

            // WebView permissions are all granted to the WebView group when grants are seeded,
            // including those described as not implemented.
            AddPermissionType(db, "WebView", "Connect", "boolean", 1, "AnyTrue", "User can make a live data connection from a WebView client");
            AddPermissionType(db, "WebView", "CreatePage", "boolean", 1, "AnyTrue", "User can create a new page");
            AddPermissionType(db, "WebView", "CreateControl", "boolean", 1, "AnyTrue", "User can create a new control (not implemented)");
            AddPermissionType(db, "WebView", "SavePage", "boolean", 1, "AnyTrue", "User can save a page that he has created");
            AddPermissionType(db, "WebView", "SaveControl", "boolean", 1, "AnyTrue", "User can save a control that he has created (not implemented)");
            AddPermissionType(db, "WebView", "DeletePage", "boolean", 1, "AnyTrue", "User can delete a page that he has created (not implemented)");
            AddPermissionType(db, "WebView", "DeleteControl", "boolean", 1, "AnyTrue", "User can delete a control that he has created (not implemented)");

            AddPermissionType(db, "WebView", "ViewPage", "boolean", 1, "AnyTrue", "User can view a page that he has created");
            AddPermissionType(db, "WebView", "EditPage", "boolean", 1, "AnyTrue", "User can edit a page that he has created");

            AddPermissionType(db, "WebView", "ViewOtherOwnerPage", "boolean", 1, "AnyTrue", "User can view a page that another user has created");
            AddPermissionType(db, "WebView", "EditOtherOwnerPage", "boolean", 1, "AnyTrue", "User can edit a page that another user has created");
            AddPermissionType(db, "WebView", "SaveOtherOwnerPage", "boolean", 1, "AnyTrue", "User can save a page that another user has created");
            AddPermissionType(db, "WebView", "DeleteOtherOwnerPage", "boolean", 1, "AnyTrue", "User can delete a page that another user has created (not implemented)");

            AddPermissionType(db, "WebView", "EditOtherOwnerControl", "boolean", 1, "AnyTrue", "User can edit a control that another user has created (not implemented)");
            AddPermissionType(db, "WebView", "SaveOtherOwnerControl", "boolean", 1, "AnyTrue", "User can save a control that another user has created (not implemented)");
            AddPermissionType(db, "WebView", "DeleteOtherOwnerControl", "boolean", 1, "AnyTrue", "User can delete a control that another user has created (not implemented)");

            AddPermissionType(db, "WebView", "ViewOnlineHelp", "boolean", 1, "AnyTrue", "User can view the WebView online help");
            AddPermissionType(db, "WebView", "BrowseInternet", "boolean", 1, "AnyTrue", "User can follow links to browse the Internet");
            AddPermissionType(db, "WebView", "ChangeTheme", "boolean", 1, "AnyTrue", "User can change the application theme colors (not implemented)");
            AddPermissionType(db, "WebView", "ChangeOptions", "boolean", 1, "AnyTrue", "User can change application options");
            AddPermissionType(db, "WebView", "Troubleshoot", "boolean", 1, "AnyTrue", "User can access troubleshooting information and functions");
            AddPermissionType(db, "WebView", "ConfigureTraceSettings", "boolean", 1, "AnyTrue", "User can change the trace log settings");

        }

    }
}
