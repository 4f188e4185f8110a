/*
 * A tabbed Windows Forms dialog for editing users, groups, group permissions and HTTP realms held
 * in the plugin's settings database, shown through six SecurityDataGrid controls. On Load it
 * translates its texts, opens the database, and gives each grid its SQL templates, visible columns
 * and event handlers; then it restores window and splitter geometry from the current user's
 * registry hive. Selecting a user or group runs queries that tick checkbox rows in the grids
 * beside it. Ticking, editing or deleting rows writes straight to the Users, Groups, UserGroups,
 * GroupPermissions, HttpRealms and UserRealms tables through the shared Database field. On close
 * the dialog closes that database, sends a command to the hub, saves column widths and layout, and
 * ends the plugin thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Valrotia;


namespace Plugin_Security
{
	/// <summary>
	/// Summary description for PermissionEditor.
	/// </summary>
	public class PermissionEditor : Form
	{

		/// <summary>
		/// The creator must assign this before the form is shown, because the Load handler uses it
		/// for translation and the close handler uses it to send "(authreload)" and to terminate.
		/// </summary>
		public SecurityThread PluginThread;		// plugin thread class - not form
		/// <summary>
		/// The creator must also assign this before showing the form; Load uses it to open the
		/// settings database and to set the window icon.
		/// </summary>
		public PluginClass Plugin;				// plugin class that owns the thread, not the form
		/// <summary>
		/// Null until OpenDatabase runs during Load; every handler after that shares this one
		/// connection, and FormClosed closes it.
		/// </summary>
		private SecurityDatabase Database;		// our settings database
	
		private System.ComponentModel.IContainer components;	// required member for designer

		// form controls
		private TabControl tabControl1;
		public TabPage TabUsers;
		public SecurityDataGrid UsersUserGrid;
		public SecurityDataGrid UsersGroupGrid;
		public SecurityDataGrid UsersPermissionsGrid;
		private SplitContainer splitContainer1;
		private SplitContainer splitContainer2;
		public Label LabelUserGroups;
		public Label LabelUser;
		public Label LabelUserPermissions;
		public TabPage TabGroups;
		public Label LabelGroup;
		public SecurityDataGrid GroupsGroupGrid;
		private SplitContainer splitContainer3;
		public SecurityDataGrid GroupsPermissionsGrid;
		public Label LabelGroupPermissions;
		public Button ButtonApply;
		public TabPage TabRealms;
		public SecurityDataGrid HttpRealmGrid;
		private Label label1;


		/// <summary>
		/// Builds the controls only; the grids are configured later in the Load handler, after the
		/// creator has had a chance to set PluginThread and Plugin.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PermissionEditor ()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Load += new EventHandler(PermissionEditor_Load);
			FormClosed += new FormClosedEventHandler(PermissionEditor_FormClosed);
		}


		/// <summary>
		/// Teardown runs in this order: close the database, send "(authreload)" through the plugin
		/// thread, save column widths for five of the grids, save window geometry, and call
		/// SelfTerminate last.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PermissionEditor_FormClosed (object sender, FormClosedEventArgs e)
		{
			// Database stays null if Load never ran, so the Close call is guarded.
			if (Database != null)
			{
				Database.Close();
			}

			PluginThread.DataHubCommand("(authreload)");

			UsersUserGrid.SaveColumnWidths();
			UsersGroupGrid.SaveColumnWidths();
			UsersPermissionsGrid.SaveColumnWidths();
			GroupsGroupGrid.SaveColumnWidths();
			GroupsPermissionsGrid.SaveColumnWidths();

			SaveWindowPos();

			PluginThread.SelfTerminate();
		}


		/// <summary>
		/// Geometry is written as one "Left,Top,Width,Height" string, for example "100,50,683,583",
		/// and each splitter distance as a decimal string, because RestoreWindowPos only accepts
		/// string values. CreateSubKey creates the key if it does not exist yet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveWindowPos ()
		{
			// save our extents
			Microsoft.Win32.RegistryKey key =
				Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
					@"Software\Valrotia\Valrotia DataHub");
			if (key != null)
			{
				key.SetValue("AuthWindowSize", String.Format("{0},{1},{2},{3}",
					Left, Top, Width, Height));

				key.SetValue("AuthUserSplit1",
					splitContainer1.SplitterDistance.ToString());
				key.SetValue("AuthUserSplit2",
					splitContainer2.SplitterDistance.ToString());
				key.SetValue("AuthGroupSplit1",
					splitContainer3.SplitterDistance.ToString());

				key.Close();
			}
		}


		/// <summary>
		/// The key is opened read-only, and it is null on a first run; in that case the designer's
		/// size and the splitter distances of 221, 146 and 221 stay in place.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RestoreWindowPos ()
		{
			// restore our extents
			Microsoft.Win32.RegistryKey key =
				Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
				@"Software\Valrotia\Valrotia DataHub");
			if (key != null)
			{
				// window size
				object value = key.GetValue("AuthWindowSize");
				if (value is string)
				{
					string str = value as string;
					// Splitting on both comma and space means "100, 50, 683, 583" gives seven
					// parts, with empty ones between each comma and space, so the length test
					// rejects it; only the exact format that SaveWindowPos writes gives four
					// parts.
					string[] split = str.Split(new char[] { ',', ' ' });
					if (split.Length == 4)
					{
						int i;
						// Each part is parsed on its own, so one bad number leaves only that
						// property unchanged.
						if (int.TryParse(split[0], out i))
							Left = i;
						if (int.TryParse(split[1], out i))
							Top = i;
						if (int.TryParse(split[2], out i))
							Width = i;
						if (int.TryParse(split[3], out i))
							Height = i;
					}
				}

				// splitter sizes
				int splitDist;
				value = key.GetValue("AuthUserSplit1");
				// The value must be a registry string that parses as an int; any other kind of
				// value is skipped and the designer distance is kept.
				if ((value is string) && (int.TryParse((string) value, out splitDist)))
					splitContainer1.SplitterDistance = splitDist;

				value = key.GetValue("AuthUserSplit2");
				if ((value is string) && (int.TryParse((string) value, out splitDist)))
					splitContainer2.SplitterDistance = splitDist;

				value = key.GetValue("AuthGroupSplit1");
				if ((value is string) && (int.TryParse((string) value, out splitDist)))
					splitContainer3.SplitterDistance = splitDist;

				key.Close();
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TranslateControlTexts ()
		{
			PluginThread.TranslateFormText(this);
		}


		/// <summary>
		/// Translation runs before the grids are filled, and geometry is restored after
		/// OpenDatabase. OpenDatabase's error path calls Close, which would still be followed by
		/// the geometry and icon steps here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PermissionEditor_Load (object sender, EventArgs e)
		{
			// Removing a fresh delegate works because delegates compare equal by target and
			// method, so this handler runs only on the first Load.
			Load -= new EventHandler(PermissionEditor_Load);

			TranslateControlTexts();

			OpenDatabase();
			RestoreWindowPos();

			Plugin.SetWindowIcon(this);
		}


		/// <summary>
		/// The dependent grids are configured before the grids whose selection drives them.
		/// UsersGroupGrid and UsersPermissionsGrid come before UsersUserGrid, and
		/// GroupsPermissionsGrid comes before GroupsGroupGrid. A selection handler reached while
		/// the user or group grid is filled then finds its targets already set up.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OpenDatabase ()
		{
			Database = new SecurityDatabase(Plugin.OpenSettingsDatabase());
			if (Database != null)
			{
				TabUsers_GroupGrid_Open(Database);
				TabUsers_PermissionsGrid_Open(Database);
				TabUsers_Open(Database);
				TabGroups_PermissionsGrid_Open(Database);
				TabGroup_Open(Database);
				HttpRealm_Open(Database);		

				return;
			}

			MessageBox.Show("Could not open settings database", "Database error");
			Close();
		}


		/// <summary>
		/// The templates are filled by position from ArgumentColumns: {0} UserName, {1} Password,
		/// {2} LoginCount, {3} ID. The delete template uses only {3}. Passwords cannot be typed
		/// into the grid; they change through the dialog opened by UsersGrid_CellClick.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabUsers_Open (SecurityDatabase database)
		{
			UsersUserGrid.QueryString = "select * from Users";
			UsersUserGrid.InsertString = "insert into Users (UserName, Password, LoginCount) values ('{0}', '{1}', {2:D})";
			UsersUserGrid.UpdateString = "update Users set UserName = '{0}', Password = '{1}', LoginCount = {2:D} where ID = {3:D}";
			UsersUserGrid.DeleteString = "delete from Users where ID = {3:D}";
			UsersUserGrid.ArgumentColumns = new List<string> { "UserName", "Password", "LoginCount", "ID" };
			UsersUserGrid.EditableColumns = new List<string> { "UserName", "LoginCount" };			
			UsersUserGrid.HiddenColumns = new List<string> { "ID", "LastLogin", "IsSpecial" };			
			// Handlers are attached before the first UpdateFromDatabase, so the completion handler
			// can already lock special rows on the first fill.
			UsersUserGrid.DataRowChanged += new SecurityDataGrid.DataRowChangedDelegate(TabUsers_DataRowChanged);
			UsersUserGrid.DataRowDeleting += new SecurityDataGrid.DataRowChangedDelegate(TabUsers_DataRowDeleting);
			UsersUserGrid.DataRowSelected += new SecurityDataGrid.DataRowChangedDelegate(TabUsers_DataRowSelected);
			UsersUserGrid.CellClick += new DataGridViewCellEventHandler(UsersGrid_CellClick);
			UsersUserGrid.CellBeginEdit += new DataGridViewCellCancelEventHandler(UsersUserGrid_CellBeginEdit);
			UsersUserGrid.CellEndEdit += new DataGridViewCellEventHandler(UsersUserGrid_CellEndEdit);
			UsersUserGrid.UpdateFromDatabaseComplete += new EventHandler(UsersUserGrid_UpdateFromDatabaseComplete);
			UsersUserGrid.UpdateFromDatabase(database);
			// The registry entry name is set after the fill and just before RestoreColumnWidths
			// reads it.
			UsersUserGrid.RegistryColumnEntry = "AuthUserUserCols";
			UsersUserGrid.RestoreColumnWidths();
		}

		/// <summary>
		/// Once a cell of a new row holds a value, the row stops counting as new. This switches on
		/// the username lock in CellBeginEdit and the password dialog in CellClick.
		/// </summary>
		void UsersUserGrid_CellEndEdit (object sender, DataGridViewCellEventArgs e)
		{
			SecurityDataRow row = UsersUserGrid.GetModelRow(e.RowIndex);
			if ((row != null) && (row[e.ColumnIndex] != null))
			{
				row.IsNew = false;
			}
		}

		/// <summary>
		/// Finds which model column holds UserName and cancels edits to that column on saved rows
		/// whose name is set, so an existing user cannot be renamed in the grid. This assumes model
		/// column indexes match grid column indexes.
		/// </summary>
		void UsersUserGrid_CellBeginEdit (object sender, DataGridViewCellCancelEventArgs e)
		{
			SecurityDataRow row = UsersUserGrid.GetModelRow(e.RowIndex);
			int usernameColumn = -1;
			if ((row != null) && (!row.IsNew))
			{
				for (int i = 0; i < row.Data.Count; i++)
				{
					// The == here compares object references, so it matches the element that is
					// the same object returned by row["UserName"]; the first such element wins.
					if (row.Data[i] == row["UserName"])
					{
						usernameColumn = i;
						break;
					}
				}
				if ((usernameColumn == e.ColumnIndex) && (row["UserName"] != null))
				{
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Reacts only to clicks in the password column of a saved user. It loads every realm name
		/// and this user's realm names, then shows PasswordEditor. On OK it rewrites the user's
		/// realm links and the stored password, then reloads the grid.
		/// </summary>
		void UsersGrid_CellClick (object sender, DataGridViewCellEventArgs e)
		{
			if (UsersUserGrid.TableModel.PasswordIndex == e.ColumnIndex)
			{
				SecurityDataRow userRow = UsersUserGrid.GetModelRow(e.RowIndex);
				if ((userRow != null) && (!userRow.IsNew))
				{
					// These casts assume a saved row has a non-null UserName, ID and LoginCount.
					string username = (string) userRow["UserName"];
					int userid = (int) userRow["ID"];
					int loginCount = (int) userRow["LoginCount"];

					List<string> allRealmNames = new List<string>();
					List<string> userRealmNames = new List<string>();

					// get all realm names
					Valrotia.SQLiteResultSet realmResults = Database.Query(
						string.Format("select Realm from HttpRealms"));

					// get realms from this user
					Valrotia.SQLiteResultSet userRealmResults = Database.Query(
						string.Format(
						"select r.Realm from HttpRealms r, " +
						"Users u inner join UserRealms ur on ur.UserID = u.ID " +
						"where u.ID = ur.UserID and r.ID = ur.RealmID and u.UserName = \"{0}\"", 
						EscapeSql(username, "\"")));

					// convert to string lists
					foreach (object[] row in (List<object[]>) realmResults.Rows)
					{
						// Column 0 is the only selected column, Realm.
						allRealmNames.Add((string) row[0]);
					}
					foreach (object[] row in (List<object[]>) userRealmResults.Rows)
					{
						userRealmNames.Add((string) row[0]);
					}

					// bring up a dialog to edit the password and realms
					PasswordEditor pwd = new PasswordEditor();
					pwd.PluginThread = PluginThread;
					pwd.PasswordInfo = new PasswordInfo(username, allRealmNames, userRealmNames);
					// Nothing is written unless the dialog returns OK, so Cancel leaves both the
					// realm links and the password unchanged.
					if (pwd.ShowDialog() == DialogResult.OK)
					{
						// remove them all
						Database.Query(string.Format(
							"delete from UserRealms where UserID = {0}", userid));

						// re-add them according to the dialog box results
						foreach (HttpRealmSelection selection in pwd.PasswordInfo.Realms)
						{
							Valrotia.SQLiteResultSet result = Database.Query(
								string.Format("select ID from HttpRealms where Realm = \"{0}\"", 
								EscapeSql(selection.Realm, "\"")));

							// A realm that no longer exists returns no rows and is skipped, so no
							// link is written for it.
							if (result.NRows > 0)
							{
								int realmId = (int) ((List<object[]>) result.Rows)[0][0];
								// Each realm link stores its own encoded string. For user ann,
								// realm web and password pw, the encoded input is "ann:web:pw".
								string realmPassword = SecurityDataRow.EncodePassword(username + ":" + selection.Realm + ":" + pwd.PasswordInfo.Password);

								Database.Query(string.Format(
									"insert into UserRealms (UserID, RealmID, Password) values ({0}, {1}, \"{2}\")", 
									userid, realmId, EscapeSql(realmPassword, "\"")));

							}
						}							

						// The Users row gets the password encoded on its own, without the username
						// and realm prefix.
						string plainPassword = SecurityDataRow.EncodePassword(pwd.PasswordInfo.Password);
						// The arguments follow the grid's {0}..{3} order. Single quotes are
						// doubled because the template wraps text in single quotes; for example
						// O'Neil becomes O''Neil.
						Database.Query(string.Format(UsersUserGrid.UpdateString, EscapeSql(username, "'"), EscapeSql(plainPassword, "'"), 
							loginCount, userid));

						UsersUserGrid.UpdateFromDatabase(Database);
					}
				}
			}
		}


		/// <summary>
		/// After every reload, any row whose IsSpecial value is a boxed true becomes read-only. A
		/// non-bool value, such as an integer 1, does not count.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UsersUserGrid_UpdateFromDatabaseComplete (object sender, EventArgs eventArgs)
		{
			foreach (DataGridViewRow row in UsersUserGrid.Rows)
			{
				SecurityDataRow userRow = UsersUserGrid.GetModelRow(row.Index);
				if (userRow != null)
				{
					object val = userRow["IsSpecial"];
					if ((val is bool) && ((bool) val == true))
					{
						row.ReadOnly = true;
					}
				}
			}
		}


		/// <summary>
		/// Ticks the group rows that the selected user belongs to, then reloads the
		/// effective-permissions grid. It does nothing when no user is selected, that is when the
		/// ID is -1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateUserAndGroup ()
		{
			int userid = GetCurrentSelectedUserID();

			if (userid != -1)
			{
				string query = "select g.ID, g.GroupName" +
								" from Groups g, Users u" +
								" INNER JOIN UserGroups ug ON ug.GroupID = g.ID and ug.UserID = u.ID where u.ID={0}";		// which ID' s do we want checked in the next box
				Valrotia.SQLiteResultSet grp = Database.Query(string.Format(query, userid));
				List<object> allSelected = new List<object>();
				foreach (object[] row in (List<object[]>) grp.Rows)
				{
					// List.Contains uses Equals, so boxed group IDs match by value as long as both
					// sides are the same numeric type.
					allSelected.Add(row[0]);
				}
				foreach (SecurityDataRow row in UsersGroupGrid.TableModel.Rows)
				{
					row.IsSelected = allSelected.Contains(row["ID"]);
				}
				UsersGroupGrid.Invalidate();

				// Column widths are restored only on the first fill, the one that creates the
				// columns; later reloads keep widths the user has changed.
				bool shouldRestoreWidths = (UsersPermissionsGrid.Columns.Count == 0);
				UsersPermissionsGrid.UpdateFromDatabase(Database);
				if (shouldRestoreWidths)
				{
					UsersPermissionsGrid.RestoreColumnWidths();
				}
			}
		}


		/// <summary>
		/// New rows have no ID yet, so there is nothing to look up for them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabUsers_DataRowSelected (object sender, DataRowChangedEventArgs eventArgs)
		{
			if (!eventArgs.DataRow.IsNew)
			{
				UpdateUserAndGroup();
			}
		}


		/// <summary>
		/// Positional arguments are {0} GroupName and {1} ID; both the update and delete templates
		/// key on {1}.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabGroup_Open (SecurityDatabase database)
		{
			GroupsGroupGrid.QueryString = "select * from Groups";
			GroupsGroupGrid.InsertString = "insert into Groups (GroupName) values ('{0}')";
			GroupsGroupGrid.UpdateString = "update Groups set GroupName = '{0}' where ID = {1}";
			GroupsGroupGrid.DeleteString = "delete from Groups where ID = {1:D}";
			GroupsGroupGrid.ArgumentColumns = new List<string>{"GroupName", "ID"};			// the columns given to InsertString and UpdateString
			GroupsGroupGrid.EditableColumns = new List<string> {"GroupName"};			
			GroupsGroupGrid.HiddenColumns = new List<string> {"ID"};			
			GroupsGroupGrid.DataRowChanged += new SecurityDataGrid.DataRowChangedDelegate(GroupsGroupGrid_DataRowChanged);
			GroupsGroupGrid.DataRowDeleting += new SecurityDataGrid.DataRowChangedDelegate(GroupsGroupGrid_DataRowDeleting);
			GroupsGroupGrid.DataRowSelected += new SecurityDataGrid.DataRowChangedDelegate(GroupsGroupGrid_DataRowSelected);
			GroupsGroupGrid.RegistryColumnEntry = "AuthGroupGroupCols";
			GroupsGroupGrid.UpdateFromDatabase(database);
			GroupsGroupGrid.RestoreColumnWidths();
		}

		/// <summary>
		/// For a saved group, loads its GroupPermissions joined to permission metadata. It then
		/// ticks each matching row in GroupsPermissionsGrid and copies in the stored value,
		/// clearing both on every other row.
		/// </summary>
		void GroupsGroupGrid_DataRowSelected (object sender, DataRowChangedEventArgs eventArgs)
		{
			if (!eventArgs.DataRow.IsNew)
			{
				string query = "select pt.ID, gp.Value, pt.DataType, g.GroupName, pc.CatName, pt.PermName, pt.CombineType" +
								"    from Groups g" +
								"    INNER JOIN GroupPermissions gp ON gp.GroupID = g.ID" +
								"    INNER JOIN PermissionTypes pt ON pt.ID = gp.PermissionID" +
								"    JOIN PermissionCategories pc ON pc.ID = pt.CategoryID where g.ID='{0}'";		// which ID' s do we want checked in the next box
				Valrotia.SQLiteResultSet grp = Database.Query(string.Format(query, GetCurrentSelectedGroupID()));
				Dictionary<int, object[]> allSelected = new Dictionary<int, object[]>();
				foreach (object[] row in (List<object[]>) grp.Rows)
				{
					allSelected.Add((int) row[0], row);
				}
				foreach (SecurityDataRow row in GroupsPermissionsGrid.TableModel.Rows)
				{
					// A row whose ID is not an int is treated as unticked.
					row.IsSelected = (row["ID"] is int) && allSelected.ContainsKey((int) row["ID"]);
					if (row.IsSelected)
					{
						int permissionID = (int) row["ID"];
						// Index 1 of the query row is gp.Value, the second selected column.
						row["Value"] = allSelected[permissionID][1];
					}
					else
					{
						row["Value"] = null;
					}
				}
				GroupsPermissionsGrid.Invalidate();
			}
		}


		/// <summary>
		/// Lists every permission type, with a null Value placeholder, under category headings
		/// taken from CatName. Ticks and values come from GroupsGroupGrid_DataRowSelected. The
		/// change handler is attached after the first fill.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabGroups_PermissionsGrid_Open (SecurityDatabase database)
		{
			GroupsPermissionsGrid.QueryString = "select pc.CatName, pt.PermName, pt.ID, pt.CombineType, pt.DataType, null as Value, pt.Description" +
								"     from PermissionTypes pt" +
								"     JOIN PermissionCategories pc ON pc.ID = pt.CategoryID";
			GroupsPermissionsGrid.GroupColumnName = "CatName";
			GroupsPermissionsGrid.EditableColumns = new List<string> {"Value"};
			GroupsPermissionsGrid.HiddenColumns = new List<string> {"ID", "CatName"};
			GroupsPermissionsGrid.HaveSelectColumn = true;
			GroupsPermissionsGrid.UpdateFromDatabase(database);
			GroupsPermissionsGrid.RegistryColumnEntry = "AuthGroupPermCols";
			GroupsPermissionsGrid.RestoreColumnWidths();
			GroupsPermissionsGrid.DataRowChanged += new SecurityDataGrid.DataRowChangedDelegate(GroupsPermissionsGrid_DataRowChanged);
		}


		//===========================================================
		// Open HTTP Realms tab

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HttpRealm_Open (SecurityDatabase database)
		{
			// Only new realms can be named. Existing rows are locked by
			// HttpRealmGrid_CellBeginEdit and removed through DataRowDeleting.
			HttpRealmGrid.QueryString = "select ID, Realm from HttpRealms";
			HttpRealmGrid.EditableColumns = new List<string> {"Realm"};			
			HttpRealmGrid.HiddenColumns = new List<string> {"ID"};			
			HttpRealmGrid.UpdateFromDatabase(database);
			HttpRealmGrid.RegistryColumnEntry = "AuthHttpRealmCols";
			HttpRealmGrid.RestoreColumnWidths();
			HttpRealmGrid.DataRowChanged += new SecurityDataGrid.DataRowChangedDelegate(HttpRealmGrid_DataRowChanged);
			HttpRealmGrid.DataRowDeleting += new SecurityDataGrid.DataRowChangedDelegate(HttpRealmGrid_DataRowDeleting);	
			HttpRealmGrid.CellBeginEdit += new DataGridViewCellCancelEventHandler(HttpRealmGrid_CellBeginEdit);
		}

		/// <summary>
		/// A saved realm's name cannot be edited; a renamed realm would no longer match the name
		/// encoded into its UserRealms passwords.
		/// </summary>
		void HttpRealmGrid_CellBeginEdit (object sender, DataGridViewCellCancelEventArgs e)
		{
			SecurityDataRow row = HttpRealmGrid.GetModelRow(e.RowIndex);
			if ((row != null) && (!row.IsNew))
			{
				e.Cancel = true;
			}
		}


		/// <summary>
		/// Cancel is false only when the user confirms. On confirm, the deletion itself is done by
		/// HttpRealmGrid_DataRowChanged, which removes rows only when the row's IsSelected is
		/// false.
		/// </summary>
		void HttpRealmGrid_DataRowDeleting (object sender, DataRowChangedEventArgs e)
		{
			string realm = (string) e.DataRow["Realm"];
			if (MessageBox.Show(PluginThread._("Are you sure you want to delete HTTP realm: ") + realm, 
				PluginThread._("Delete HTTP Realm"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				HttpRealmGrid_DataRowChanged(sender, e);
				e.Cancel = false;
			}
			else
			{
				e.Cancel = true;
			}
		}


		/// <summary>
		/// A row with an int ID is an existing realm, and one without is a new entry. Whatever the
		/// branch, the grid is reloaded afterwards so it shows what is stored.
		/// </summary>
		void HttpRealmGrid_DataRowChanged (object sender, DataRowChangedEventArgs e)
		{
			int realmID = (e.DataRow["ID"] is int) ? ((int) e.DataRow["ID"]) : -1;
			string realm = (string) e.DataRow["Realm"];

			if (realmID != -1)
			{
				if (!e.DataRow.IsSelected)
				{
					// need to remove realm from the user_realms
					Database.Query(string.Format("delete from UserRealms where RealmID = {0}",
						realmID));
					Database.Query(string.Format("delete from HttpRealms where ID = {0}",
						realmID));
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(realm))
				{
					// Quote characters are refused because the name is placed inside a
					// double-quoted literal without escaping.
					if (realm.Contains("\"") || realm.Contains("'"))
					{
						MessageBox.Show("Realm cannot contain double-quote or single-quote characters.",
							"Illegal realm name");
					}
					else
					{
						Database.Query(string.Format("insert into HttpRealms (Realm) values (\"{0}\")",
							realm));
					}
				}
			}
			HttpRealmGrid.UpdateFromDatabase(Database);
		}


		/// <summary>
		/// A checkbox list of all groups for the Users tab. Ticks are set by UpdateUserAndGroup,
		/// and toggling one writes UserGroups through UsersGroupGrid_DataRowChanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabUsers_GroupGrid_Open (SecurityDatabase database)
		{
			UsersGroupGrid.QueryString = "select * from Groups";
			UsersGroupGrid.HaveSelectColumn = true;
			UsersGroupGrid.HiddenColumns = new List<string>{"ID"};
			UsersGroupGrid.UpdateFromDatabase(database);
			UsersGroupGrid.AutoResizeColumns();
			UsersGroupGrid.RegistryColumnEntry = "AuthUserGroupCols";
			UsersGroupGrid.RestoreColumnWidths();
			UsersGroupGrid.DataRowChanged +=
				new SecurityDataGrid.DataRowChangedDelegate(UsersGroupGrid_DataRowChanged);
		}


		/// <summary>
		/// Adds or removes one UserGroups link for the selected user, then reloads the effective
		/// permissions. With no user selected, nothing is written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UsersGroupGrid_DataRowChanged (object sender, DataRowChangedEventArgs eventArgs)
		{
			int userid = GetCurrentSelectedUserID();
			int groupid = (int) eventArgs.DataRow["ID"];

			if (userid != -1)
			{
				if (!eventArgs.DataRow.IsSelected)
				{
					Database.Query(string.Format(
						"delete from UserGroups where UserID = {0} and GroupID = {1}", userid, groupid));
				}
				else
				{
					Database.Query(string.Format(
						"insert into UserGroups (UserID, GroupID) values ({0},{1})", userid, groupid));
				}
				UsersPermissionsGrid.UpdateFromDatabase(Database);
			}
		}


		/// <summary>
		/// {0} stays in the query text; UsersPermissionsGrid_DataSetRequested fills it with the
		/// selected user's ID. DISTINCT collapses identical rows that come from two groups granting
		/// the same permission and value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabUsers_PermissionsGrid_Open (SecurityDatabase database)
		{
			// UserName, CatName, PermName, CombineType, DataType, Value
			UsersPermissionsGrid.QueryString = "select distinct u.UserName, pc.CatName, pt.PermName, pt.CombineType, pt.DataType, gp.Value" +
								" from Users u" +
								"    INNER JOIN UserGroups ug ON ug.UserID = u.ID" +
								"    INNER JOIN GroupPermissions gp ON gp.GroupID = ug.GroupID" +
								"    INNER JOIN PermissionTypes pt ON pt.ID = gp.PermissionID" +
								"    JOIN PermissionCategories pc ON pc.ID = pt.CategoryID where u.ID={0} order by pc.CatName, pt.PermName ";
			UsersPermissionsGrid.GroupColumnName = "CatName";
			UsersPermissionsGrid.HiddenColumns = new List<string> {"UserName", "GroupName", "CombineType", "DataType", "CatName"};
			// Through this hook the grid gets its rows from the handler instead of running
			// QueryString itself.
			UsersPermissionsGrid.DataSetRequested += new SecurityDataGrid.DataSetRequestedDelegate(UsersPermissionsGrid_DataSetRequested);
			UsersPermissionsGrid.RegistryColumnEntry = "AuthUserPermCols";
			UsersPermissionsGrid.AutoResizeColumns();
			UsersPermissionsGrid.RestoreColumnWidths();
		}


		/// <summary>
		/// With no user selected, ResultSet is not assigned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UsersPermissionsGrid_DataSetRequested (object sender, DataSetRequestedEventArgs eventArgs)
		{
			int userid = GetCurrentSelectedUserID();
			if (userid != -1)
			{
				eventArgs.ResultSet = Database.Query(string.Format(eventArgs.QueryString, userid));
			}
		}


		/// <summary>
		/// Cancel starts true, so any early return keeps the row. A non-null IsSpecial is cast to
		/// bool, and a true value blocks deletion.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabUsers_DataRowDeleting (object sender, DataRowChangedEventArgs eventArgs)
		{
			object isSpecial = eventArgs.DataRow["IsSpecial"];
			eventArgs.Cancel = true;
			if ((isSpecial != null) && ((bool) eventArgs.DataRow["IsSpecial"]))
			{
				MessageBox.Show("Special records cannot be deleted", "Invalid Operation");
				return;
			}

			if (MessageBox.Show(PluginThread._("Are you sure you want to delete user: ") + 
				eventArgs.DataRow["UserName"].ToString(), 
				PluginThread._("Delete User"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				SecurityDataGrid grid = sender as SecurityDataGrid;
				int currentRowIndex = grid.CurrentRow.Index;
				// After the Users row goes, its UserGroups links are removed. The grid is then
				// reloaded and the selection handler re-run for the new current row, so the group
				// and permission grids follow it.
				grid.DeleteDatabaseRow(Database, eventArgs.GridRow, eventArgs.DataRow);

				// remove in-betweeen table entries
				Database.Query(string.Format("delete from UserGroups where UserID = {0}", 
					eventArgs.DataRow["ID"]));

				grid.UpdateFromDatabase(Database);

				if (grid.CurrentRow != null)
				{
					TabUsers_DataRowSelected(grid, new DataRowChangedEventArgs(
						grid.CurrentRow, grid.GetModelRow(grid.CurrentRow.Index)));
				}

				eventArgs.Cancel = false;
				return;
			}

			eventArgs.Cancel = true;
		}


		/// <summary>
		/// grid.CurrentRow is read before the confirmation box, so a current row is needed here. On
		/// confirm it removes the group, its GroupPermissions and UserGroups links, and refreshes
		/// both group grids.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GroupsGroupGrid_DataRowDeleting (object sender, DataRowChangedEventArgs eventArgs)
		{
			SecurityDataGrid grid = sender as SecurityDataGrid;
			int currentRowIndex = grid.CurrentRow.Index;
			
			if (MessageBox.Show(PluginThread._("Are you sure you want to delete group: ") + 
				eventArgs.DataRow["GroupName"].ToString(), 
				PluginThread._("Delete Group"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				grid.DeleteDatabaseRow(Database, eventArgs.GridRow, eventArgs.DataRow);

				// remove in-betweeen table entries
				Database.Query(string.Format("delete from GroupPermissions where GroupID = {0}", 
					eventArgs.DataRow["ID"]));
				Database.Query(string.Format("delete from UserGroups where GroupID = {0}", 
					eventArgs.DataRow["ID"]));

				grid.UpdateFromDatabase(Database);

				if (grid.CurrentRow != null)
				{
					// Re-applies the permission ticks for whichever group is now current after the
					// reload.
					GroupsGroupGrid_DataRowSelected(grid, 
						new DataRowChangedEventArgs(grid.CurrentRow, grid.GetModelRow(grid.CurrentRow.Index)));
				}

				UsersGroupGrid.UpdateFromDatabase(Database);

				eventArgs.Cancel = false;
				return;
			}

			eventArgs.Cancel = true;
		}


		/// <summary>
		/// Writes the row through the grid's insert or update templates and reloads. Nothing
		/// happens before Load has opened the database.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabUsers_DataRowChanged (object sender, DataRowChangedEventArgs eventArgs)
		{
			SecurityDataGrid grid = sender as SecurityDataGrid;

			if (Database != null)
			{
				grid.UpdateOrInsertRow(Database, eventArgs.GridRow, eventArgs.DataRow);
				grid.UpdateFromDatabase(Database);
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GroupsGroupGrid_DataRowChanged (object sender, DataRowChangedEventArgs eventArgs)
		{
			SecurityDataGrid grid = sender as SecurityDataGrid;

			if (Database != null)
			{
				// IsNew is read before the write and reload. Only a new group requires the Users
				// tab group list to be refilled and its ticks re-applied.
				bool isNew = eventArgs.DataRow.IsNew;

				grid.UpdateOrInsertRow(Database, eventArgs.GridRow, eventArgs.DataRow);
				grid.UpdateFromDatabase(Database);

				if (isNew)
				{
					UsersGroupGrid.UpdateFromDatabase(Database);
					UpdateUserAndGroup();
				}
			}
		}


		/// <summary>
		/// Unticking removes the group's link and clears Value. Ticking updates an existing link,
		/// or inserts a new one using the edited value. If that value is null, the insert falls
		/// back to PermissionTypes.DefaultValue and shows the stored value in the cell.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GroupsPermissionsGrid_DataRowChanged (object sender, DataRowChangedEventArgs eventArgs)
		{
			int groupid = GetCurrentSelectedGroupID();
			int permID = (eventArgs.DataRow["ID"] is int) ? ((int) eventArgs.DataRow["ID"]) : -1;

			if ((groupid != -1) && (permID != -1))
			{
				// This must be a string, because Sql_FormatValue calls Equals on it.
				object dataType = eventArgs.DataRow["DataType"];	// e.g. string, integer, boolean, datetime
				object val = eventArgs.DataRow["Value"];
				if (!eventArgs.DataRow.IsSelected)
				{
					Database.Query(string.Format(
						"delete from GroupPermissions where GroupID = {0} and PermissionID = {1}", groupid, permID));
					eventArgs.DataRow["Value"] = null;
				}
				else
				{
					Valrotia.SQLiteResultSet result = Database.Query(string.Format(
						"select * from GroupPermissions where GroupID = {0} and PermissionID = {1}", groupid, permID));

					if (((List<object[]>) result.Rows).Count > 0)
					{
						Database.Query(string.Format(
							"update GroupPermissions set Value = {2} where GroupID = {0} and PermissionID = {1}",
							groupid, permID, Sql_FormatValue(val, dataType)));
					}
					else
					{
						if (val == null)
						{
							// need to use the default
							result = Database.Query(string.Format("select DefaultValue, DataType from PermissionTypes where ID = {0}",
								permID));
							if (((List<object[]>) result.Rows).Count > 0)
							{
								// Column 0 is DefaultValue; if the permission type has no row, val
								// stays null and is formatted as null.
								val = ((List<object[]>) result.Rows)[0][0];
							}
						}
						Database.Query(string.Format(
							"insert into GroupPermissions (GroupID, PermissionID, Value) values ({0},{1},{2})", 
							groupid, permID, Sql_FormatValue(val, dataType)));
						eventArgs.DataRow["Value"] = val;
					}
				}
			}
		}


		/// <summary>
		/// Returns -1 when there is no current row, no model, or no model row at that index.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetCurrentSelectedGroupID ()
		{
			if ((GroupsGroupGrid.CurrentRow != null) && (GroupsGroupGrid.TableModel != null))
			{
				int i = GroupsGroupGrid.CurrentRow.Index;
				SecurityDataRow row = GroupsGroupGrid.GetModelRow(i);
				if (row != null)
				{
					return (int) row["ID"];
				}
			}

			return -1;
		}


		/// <summary>
		/// Returns the same -1 result as GetCurrentSelectedGroupID for no selection; callers use -1
		/// to skip their database writes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int GetCurrentSelectedUserID ()
		{
			if ((UsersUserGrid.CurrentRow != null) && (UsersUserGrid.TableModel != null))
			{
				int i = UsersUserGrid.CurrentRow.Index;
				SecurityDataRow row = UsersUserGrid.GetModelRow(i);
				if (row != null)
				{
					return (int) row["ID"];
				}
			}

			return -1;
		}


		/// <summary>
		/// Returns null instead of -1 for the same no-selection cases.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetCurrentSelectedUserName ()
		{
			if ((UsersUserGrid.CurrentRow != null) && (UsersUserGrid.TableModel != null))
			{
				int i = UsersUserGrid.CurrentRow.Index;
				SecurityDataRow row = UsersUserGrid.GetModelRow(i);
				if (row != null)
				{
					return (string) row["UserName"];
				}
			}

			return null;
		}

		// Double the given quote character so a value can sit inside a quoted SQL literal
		private static string EscapeSql (string value, string quote)
		{
			// Null passes through; string.Format then renders it as empty text.
			if (value == null)
				return null;
			// Doubling the quote, for example O'Neil becoming O''Neil, keeps the value inside one
			// SQL literal.
			return value.Replace(quote, quote + quote);
		}

		// Convenience to turn an object generically into a string to insert
		// into the database
		[MethodImpl(MethodImplOptions.NoInlining)]
		string Sql_FormatValue(object val, object dataType)
		{
			// The type name is matched ignoring case, and only string values are read as text; any
			// other kind of value is read as null here.
			string strVal = dataType as string;
			string str = val as string;

			// handle strings
			if (strVal.Equals("string", StringComparison.InvariantCultureIgnoreCase))
			{
				// A null string becomes an empty literal, not SQL NULL.
				if (str == null) 
					return "''";
				return "'" + EscapeSql(str, "'") + "'";
			}
			else
			if (strVal.Equals("boolean", StringComparison.InvariantCultureIgnoreCase))
			{
				// bool.TryParse accepts "true" or "false" in any case. Otherwise "1", "t" or "T"
				// counts as true, so "yes" gives 0 and "T" gives 1. A null or non-string value
				// gives 0.
				bool v = false;
				if ((str != null) && (!bool.TryParse(str, out v)))
				{
					if ((str.Equals("1")) || (str.Equals("t", StringComparison.InvariantCultureIgnoreCase)))
						v = true;
				}
				return (v) ? "1" : "0";
			}
			else
			if (strVal.Equals("datetime", StringComparison.InvariantCultureIgnoreCase))
			{
				// Date-times are stored as quoted text, with no parsing or reformatting.
				if (str == null) 
					return "''";
				return "'" + EscapeSql(str, "'") + "'";
			}

			// Other types with a value are written unquoted with ToString, e.g. 5 becomes 5;
			// text values and non-numeric strings are quoted, e.g. abc becomes 'abc'.
			if (val != null)
			{
				double d;
				// Parsing uses the invariant culture. For example, "3.5" under integer is returned
				// bare as 3.5, "1,5" fails and becomes '1,5', and "42" under text is still quoted
				// as '42'.
				if ((str != null) && (strVal.Equals("text", StringComparison.InvariantCultureIgnoreCase) ||
					!double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out d)))
					return "'" + EscapeSql(str, "'") + "'";
				return val.ToString();
			}

			// Null integers are stored as 0, and a null of any unrecognised type also falls
			// through to 0.
			if (strVal.Equals("integer", StringComparison.InvariantCultureIgnoreCase))
				return "0";
			// A null text value yields an empty quoted literal.
			if (strVal.Equals("text", StringComparison.InvariantCultureIgnoreCase))
				return "''";

			return "0";
		}


		/// <summary>
		/// Edits are already written to the database as they happen, so this only closes the form,
		/// which triggers the save and reload steps in FormClosed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ButtonApply_Click (object sender, EventArgs e)
		{
			Close();
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose( bool disposing )
		{
			// Releases designer-created components only on an explicit dispose; the database
			// itself is closed in the FormClosed handler.
			if( disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.TabUsers = new System.Windows.Forms.TabPage();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.UsersUserGrid = new Plugin_Security.SecurityDataGrid();
			this.LabelUser = new System.Windows.Forms.Label();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.UsersGroupGrid = new Plugin_Security.SecurityDataGrid();
			this.LabelUserGroups = new System.Windows.Forms.Label();
			this.UsersPermissionsGrid = new Plugin_Security.SecurityDataGrid();
			this.LabelUserPermissions = new System.Windows.Forms.Label();
			this.TabGroups = new System.Windows.Forms.TabPage();
			this.splitContainer3 = new System.Windows.Forms.SplitContainer();
			this.LabelGroup = new System.Windows.Forms.Label();
			this.GroupsGroupGrid = new Plugin_Security.SecurityDataGrid();
			this.GroupsPermissionsGrid = new Plugin_Security.SecurityDataGrid();
			this.LabelGroupPermissions = new System.Windows.Forms.Label();
			this.TabRealms = new System.Windows.Forms.TabPage();
			this.HttpRealmGrid = new Plugin_Security.SecurityDataGrid();
			this.label1 = new System.Windows.Forms.Label();
			this.ButtonApply = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.TabUsers.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.UsersUserGrid)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.UsersGroupGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.UsersPermissionsGrid)).BeginInit();
			this.TabGroups.SuspendLayout();
			this.splitContainer3.Panel1.SuspendLayout();
			this.splitContainer3.Panel2.SuspendLayout();
			this.splitContainer3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.GroupsGroupGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GroupsPermissionsGrid)).BeginInit();
			this.TabRealms.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.HttpRealmGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.TabUsers);
			this.tabControl1.Controls.Add(this.TabGroups);
			this.tabControl1.Controls.Add(this.TabRealms);
			this.tabControl1.Location = new System.Drawing.Point(3, 2);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(679, 546);
			this.tabControl1.TabIndex = 0;
			// 
			// TabUsers
			// 
			this.TabUsers.Controls.Add(this.splitContainer1);
			this.TabUsers.Location = new System.Drawing.Point(4, 22);
			this.TabUsers.Name = "TabUsers";
			this.TabUsers.Padding = new System.Windows.Forms.Padding(3);
			this.TabUsers.Size = new System.Drawing.Size(671, 520);
			this.TabUsers.TabIndex = 0;
			this.TabUsers.Text = "Users";
			this.TabUsers.UseVisualStyleBackColor = true;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Location = new System.Drawing.Point(3, 3);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.UsersUserGrid);
			this.splitContainer1.Panel1.Controls.Add(this.LabelUser);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer1.Size = new System.Drawing.Size(665, 514);
			this.splitContainer1.SplitterDistance = 221;
			this.splitContainer1.TabIndex = 5;
			// 
			// UsersUserGrid
			// 
			this.UsersUserGrid.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(237)))), ((int)(((byte)(207)))));
			this.UsersUserGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.UsersUserGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UsersUserGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.UsersUserGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.UsersUserGrid.Location = new System.Drawing.Point(3, 16);
			this.UsersUserGrid.MultiSelect = false;
			this.UsersUserGrid.Name = "UsersUserGrid";
			this.UsersUserGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.UsersUserGrid.Size = new System.Drawing.Size(215, 498);
			this.UsersUserGrid.TabIndex = 3;
			// 
			// LabelUser
			// 
			this.LabelUser.AutoSize = true;
			this.LabelUser.Location = new System.Drawing.Point(3, 0);
			this.LabelUser.Name = "LabelUser";
			this.LabelUser.Size = new System.Drawing.Size(29, 13);
			this.LabelUser.TabIndex = 1;
			this.LabelUser.Text = "User";
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.UsersGroupGrid);
			this.splitContainer2.Panel1.Controls.Add(this.LabelUserGroups);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.UsersPermissionsGrid);
			this.splitContainer2.Panel2.Controls.Add(this.LabelUserPermissions);
			this.splitContainer2.Size = new System.Drawing.Size(440, 514);
			this.splitContainer2.SplitterDistance = 146;
			this.splitContainer2.TabIndex = 0;
			// 
			// UsersGroupGrid
			// 
			this.UsersGroupGrid.AllowUserToAddRows = false;
			this.UsersGroupGrid.AllowUserToDeleteRows = false;
			this.UsersGroupGrid.AllowUserToResizeRows = false;
			dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(237)))), ((int)(((byte)(207)))));
			this.UsersGroupGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
			this.UsersGroupGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UsersGroupGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.UsersGroupGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.UsersGroupGrid.Location = new System.Drawing.Point(3, 16);
			this.UsersGroupGrid.MultiSelect = false;
			this.UsersGroupGrid.Name = "UsersGroupGrid";
			this.UsersGroupGrid.RowHeadersVisible = false;
			this.UsersGroupGrid.Size = new System.Drawing.Size(140, 498);
			this.UsersGroupGrid.TabIndex = 0;
			// 
			// LabelUserGroups
			// 
			this.LabelUserGroups.AutoSize = true;
			this.LabelUserGroups.Location = new System.Drawing.Point(0, 0);
			this.LabelUserGroups.Name = "LabelUserGroups";
			this.LabelUserGroups.Size = new System.Drawing.Size(101, 13);
			this.LabelUserGroups.TabIndex = 2;
			this.LabelUserGroups.Text = "Group Memberships";
			// 
			// UsersPermissionsGrid
			// 
			this.UsersPermissionsGrid.AllowUserToAddRows = false;
			this.UsersPermissionsGrid.AllowUserToDeleteRows = false;
			this.UsersPermissionsGrid.AllowUserToResizeRows = false;
			dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(237)))), ((int)(((byte)(207)))));
			this.UsersPermissionsGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
			this.UsersPermissionsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UsersPermissionsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.UsersPermissionsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.UsersPermissionsGrid.Location = new System.Drawing.Point(3, 16);
			this.UsersPermissionsGrid.MultiSelect = false;
			this.UsersPermissionsGrid.Name = "UsersPermissionsGrid";
			this.UsersPermissionsGrid.RowHeadersVisible = false;
			this.UsersPermissionsGrid.Size = new System.Drawing.Size(283, 498);
			this.UsersPermissionsGrid.TabIndex = 1;
			// 
			// LabelUserPermissions
			// 
			this.LabelUserPermissions.AutoSize = true;
			this.LabelUserPermissions.Location = new System.Drawing.Point(3, 0);
			this.LabelUserPermissions.Name = "LabelUserPermissions";
			this.LabelUserPermissions.Size = new System.Drawing.Size(107, 13);
			this.LabelUserPermissions.TabIndex = 4;
			this.LabelUserPermissions.Text = "Effective Permissions";
			// 
			// TabGroups
			// 
			this.TabGroups.Controls.Add(this.splitContainer3);
			this.TabGroups.Location = new System.Drawing.Point(4, 22);
			this.TabGroups.Name = "TabGroups";
			this.TabGroups.Padding = new System.Windows.Forms.Padding(3);
			this.TabGroups.Size = new System.Drawing.Size(671, 520);
			this.TabGroups.TabIndex = 1;
			this.TabGroups.Text = "Groups";
			this.TabGroups.UseVisualStyleBackColor = true;
			// 
			// splitContainer3
			// 
			this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer3.Location = new System.Drawing.Point(3, 3);
			this.splitContainer3.Name = "splitContainer3";
			// 
			// splitContainer3.Panel1
			// 
			this.splitContainer3.Panel1.Controls.Add(this.LabelGroup);
			this.splitContainer3.Panel1.Controls.Add(this.GroupsGroupGrid);
			// 
			// splitContainer3.Panel2
			// 
			this.splitContainer3.Panel2.Controls.Add(this.GroupsPermissionsGrid);
			this.splitContainer3.Panel2.Controls.Add(this.LabelGroupPermissions);
			this.splitContainer3.Size = new System.Drawing.Size(665, 514);
			this.splitContainer3.SplitterDistance = 221;
			this.splitContainer3.TabIndex = 0;
			// 
			// LabelGroup
			// 
			this.LabelGroup.AutoSize = true;
			this.LabelGroup.Location = new System.Drawing.Point(3, 0);
			this.LabelGroup.Name = "LabelGroup";
			this.LabelGroup.Size = new System.Drawing.Size(36, 13);
			this.LabelGroup.TabIndex = 5;
			this.LabelGroup.Text = "Group";
			// 
			// GroupsGroupGrid
			// 
			dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(237)))), ((int)(((byte)(207)))));
			this.GroupsGroupGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
			this.GroupsGroupGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.GroupsGroupGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.GroupsGroupGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.GroupsGroupGrid.Location = new System.Drawing.Point(3, 16);
			this.GroupsGroupGrid.MultiSelect = false;
			this.GroupsGroupGrid.Name = "GroupsGroupGrid";
			this.GroupsGroupGrid.Size = new System.Drawing.Size(215, 498);
			this.GroupsGroupGrid.TabIndex = 4;
			// 
			// GroupsPermissionsGrid
			// 
			this.GroupsPermissionsGrid.AllowUserToAddRows = false;
			this.GroupsPermissionsGrid.AllowUserToDeleteRows = false;
			this.GroupsPermissionsGrid.AllowUserToResizeRows = false;
			dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(237)))), ((int)(((byte)(207)))));
			this.GroupsPermissionsGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
			this.GroupsPermissionsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.GroupsPermissionsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.GroupsPermissionsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.GroupsPermissionsGrid.Location = new System.Drawing.Point(3, 16);
			this.GroupsPermissionsGrid.MultiSelect = false;
			this.GroupsPermissionsGrid.Name = "GroupsPermissionsGrid";
			this.GroupsPermissionsGrid.RowHeadersVisible = false;
			this.GroupsPermissionsGrid.Size = new System.Drawing.Size(433, 498);
			this.GroupsPermissionsGrid.TabIndex = 7;
			// 
			// LabelGroupPermissions
			// 
			this.LabelGroupPermissions.AutoSize = true;
			this.LabelGroupPermissions.Location = new System.Drawing.Point(3, 0);
			this.LabelGroupPermissions.Name = "LabelGroupPermissions";
			this.LabelGroupPermissions.Size = new System.Drawing.Size(62, 13);
			this.LabelGroupPermissions.TabIndex = 6;
			this.LabelGroupPermissions.Text = "Permissions";
			// 
			// TabRealms
			// 
			this.TabRealms.Controls.Add(this.HttpRealmGrid);
			this.TabRealms.Controls.Add(this.label1);
			this.TabRealms.Location = new System.Drawing.Point(4, 22);
			this.TabRealms.Name = "TabRealms";
			this.TabRealms.Padding = new System.Windows.Forms.Padding(3);
			this.TabRealms.Size = new System.Drawing.Size(671, 520);
			this.TabRealms.TabIndex = 2;
			this.TabRealms.Text = "HTTP Realms";
			this.TabRealms.UseVisualStyleBackColor = true;
			// 
			// HttpRealmGrid
			// 
			dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(237)))), ((int)(((byte)(207)))));
			this.HttpRealmGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle6;
			this.HttpRealmGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.HttpRealmGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.HttpRealmGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.HttpRealmGrid.Location = new System.Drawing.Point(6, 19);
			this.HttpRealmGrid.Name = "HttpRealmGrid";
			this.HttpRealmGrid.Size = new System.Drawing.Size(658, 498);
			this.HttpRealmGrid.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(69, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "HTTP Realm";
			// 
			// ButtonApply
			// 
			this.ButtonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ButtonApply.Location = new System.Drawing.Point(558, 554);
			this.ButtonApply.Name = "ButtonApply";
			this.ButtonApply.Size = new System.Drawing.Size(120, 23);
			this.ButtonApply.TabIndex = 1;
			this.ButtonApply.Text = "Apply and Close";
			this.ButtonApply.UseVisualStyleBackColor = true;
			this.ButtonApply.Click += new System.EventHandler(this.ButtonApply_Click);
			// 
			// PermissionEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(683, 583);
			this.Controls.Add(this.ButtonApply);
			this.Controls.Add(this.tabControl1);
			this.Name = "PermissionEditor";
			this.Text = "Edit Permissions";
			this.tabControl1.ResumeLayout(false);
			this.TabUsers.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.UsersUserGrid)).EndInit();
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel1.PerformLayout();
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.Panel2.PerformLayout();
			this.splitContainer2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.UsersGroupGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.UsersPermissionsGrid)).EndInit();
			this.TabGroups.ResumeLayout(false);
			this.splitContainer3.Panel1.ResumeLayout(false);
			this.splitContainer3.Panel1.PerformLayout();
			this.splitContainer3.Panel2.ResumeLayout(false);
			this.splitContainer3.Panel2.PerformLayout();
			this.splitContainer3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.GroupsGroupGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GroupsPermissionsGrid)).EndInit();
			this.TabRealms.ResumeLayout(false);
			this.TabRealms.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.HttpRealmGrid)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	
	}




}
