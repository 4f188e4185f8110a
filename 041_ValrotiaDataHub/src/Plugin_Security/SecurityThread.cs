/*
 * Creates, repairs and optionally resets the plugin's SQLite permission tables, or opens a
 * permission editor, depending on the thread argument. Run reads a SecurityThreadArg: in
 * initialize-only mode it patches stored defaults, applies the reset flags, validates the schema
 * and default rows, sends "(authreload)" to the hub and ends itself. Otherwise it validates
 * without forcing group resets and shows a PermissionEditor bound to the plugin and this thread.
 * Database helpers either open their own connection through Plugin.OpenSettingsDatabase or share
 * the one ValidateSettingsDatabase passes down. They build SQL text with String.Format and
 * sqlEscape, and report failures to the hub log instead of throwing.
 */
using System;
using System.Threading;
using System.Security.Cryptography;
using Valrotia;
using DataHubPlugin;

namespace Plugin_Security
{
	/// <summary>
	/// Argument must hold a SecurityThreadArg before Run, because Run casts it with "as" and reads
	/// its members straight away.
	/// </summary>
	public class SecurityThread : Valrotia.ThreadClass
	{
		/// <summary>
		/// Set from the thread argument in Run; database helpers open their connection through it,
		/// so it must be set before any of them runs.
		/// </summary>
		public SecurityMain Plugin;
		/// <summary>
		/// True selects the initialize-and-exit path in Run; false selects the editor path.
		/// </summary>
		public bool InitializeOnly;
		/// <summary>
		/// Group names whose GroupPermissions rows ResetAllGroupPermissions deletes and which
		/// initDefaultGroupPermissions creates with addGroup.
		/// </summary>
		private string[] defaultGroups;
		/// <summary>
		/// User names that ResetAllUserGroups deletes and initDefaultUsers recreates when they are
		/// missing.
		/// </summary>
		private string[] defaultUsers;

		/// <summary>
		/// Event handler for thread completion
		/// </summary>
		public event EventHandler Terminating;

		public override void Run()
		{
			base.Run();
			Thread.CurrentThread.SetApartmentState(ApartmentState.STA);
			SecurityThreadArg args=this.Argument as SecurityThreadArg;
			this.Plugin=args.Plugin;
			this.InitializeOnly=args.InitOnly;
			// The reset flags are tested bitwise, so several can be combined; for example
			// ResetGroups|ResetUsers runs both deletes and passes true to
			// ValidateSettingsDatabase.
			SecurityInitializeType i=args.InitType;
			if(this.InitializeOnly)
			{
				this.UpdateConfigSettings();
				// The order matters: tables are dropped or rows deleted first, and
				// ValidateSettingsDatabase then recreates whatever tables and default rows are
				// missing.
				if((i & SecurityInitializeType.ResetAll)!=0) this.ResetAllPermissions();
				if((i & SecurityInitializeType.ResetGroups)!=0) this.ResetAllGroupPermissions();
				if((i & SecurityInitializeType.ResetUsers)!=0) this.ResetAllUserGroups();
				this.ValidateSettingsDatabase((i & SecurityInitializeType.ResetGroups)!=0);
				// Sent only after every helper has closed its connection, so the hub is told once
				// all writes are finished.
				this.DataHubCommand("(authreload)");
				this.SelfTerminate();
			} 
			else 
			{
				// Passing false keeps existing group permissions; only missing tables, categories,
				// permission types and default users are added before the editor opens.
				this.ValidateSettingsDatabase(false);
				PermissionEditor dlgEdit=new PermissionEditor();
				dlgEdit.Plugin=this.Plugin;
				dlgEdit.PluginThread=this;
				dlgEdit.Show();
			}
		}


		/// <summary>
		/// Subscribers to Terminating are notified before the base class runs its own termination.
		/// </summary>
		public override void OnTerminate()
		{
			if(this.Terminating!=null) this.Terminating(this,new EventArgs());
			base.OnTerminate ();
		}

		/// <summary>
		/// Errors are only logged through the hub; callers go on with the next statement.
		/// </summary>
		private void reportError(string msg)
		{
			this.DataHubLog(msg);
		}

		#region Database handling

		/// <summary>
		/// Doubles each single quote so the value stays inside a quoted SQL literal, e.g. O'Brien
		/// becomes O''Brien; null is passed through unchanged.
		/// </summary>
		private static string sqlEscape(string value)
		{
			return value==null ? null : value.Replace("'","''");
		}

		/// <summary>
		/// Rewrites permission types whose stored default is '0': boolean ones become 'true' and
		/// DateTime ones become '2100-01-01'. Integer types are left alone. It runs only on the
		/// initialize path, before any reset.
		/// </summary>
		private void UpdateConfigSettings()
		{
			SQLiteDatabaseBase conn = this.Plugin.OpenSettingsDatabase();
			// Like every helper that opens its own connection, it does nothing and logs nothing
			// when the database cannot be opened.
			if(conn==null) return;
			this.DoQuery(conn,"update PermissionTypes set DefaultValue = 'true' where DefaultValue = '0' and DataType = 'boolean'");
			this.DoQuery(conn,"update PermissionTypes set DefaultValue = '2100-01-01' where DefaultValue = '0' and DataType = 'DateTime'");
			conn.Close();
		}
		/// <summary>
		/// Returns the result even when it carries an error code, so callers can still inspect it;
		/// a null result is logged as "no result" and returned as null.
		/// </summary>
		private SQLiteResultSet DoQuery(SQLiteDatabaseBase conn,string sql)
		{
			SQLiteResultSet result=null;
			result=conn.Query(sql);
			if(result==null)
			{
				this.reportError("Error during database query: no result");
			}
			else if(result.ErrorCode != 0) 
			{
				this.reportError("Error during database query: " + result.ErrorCode + ": " + result.ErrorMessage);
			}
			return result;
		}

		/// <summary>
		/// Drops the six permission tables but keeps HttpRealms and UserRealms. A failing drop,
		/// such as a missing table, is logged and the remaining drops still run.
		/// </summary>
		private void ResetAllPermissions()
		{
			SQLiteDatabaseBase conn = this.Plugin.OpenSettingsDatabase();
			if(conn==null) return;
			this.DoQuery(conn,"drop table Groups");
			this.DoQuery(conn,"drop table Users");
			this.DoQuery(conn,"drop table PermissionTypes");
			this.DoQuery(conn,"drop table PermissionCategories");
			this.DoQuery(conn,"drop table UserGroups");
			this.DoQuery(conn,"drop table GroupPermissions");
			conn.Close();
		}	
		/// <summary>
		/// Removes the permission rows of each default group, matching the name through Groups; the
		/// Groups rows themselves are kept.
		/// </summary>
		private void ResetAllGroupPermissions()
		{
			SQLiteDatabaseBase conn = this.Plugin.OpenSettingsDatabase();
			if(conn==null) return;
			foreach(string group in this.defaultGroups)
			{
				this.DoQuery(conn,String.Format("delete from GroupPermissions where exists (select ID from Groups where Groups.ID = GroupPermissions.GroupID and Groups.GroupName = '{0}')",sqlEscape(group)));
			}
			conn.Close();
		}
		private void ResetAllUserGroups()
		{
			SQLiteDatabaseBase conn = this.Plugin.OpenSettingsDatabase();
			if(conn==null) return;
			foreach(string user in this.defaultUsers)
			{
				// The links must be deleted before the user row, because the subquery finds the
				// user's ID through Users.
				this.DoQuery(conn,String.Format("delete from UserGroups where exists ( select ID from Users where Users.ID = UserGroups.UserID and Users.UserName = '{0}')",sqlEscape(user)));
				this.DoQuery(conn,String.Format("delete from Users where UserName = '{0}'",sqlEscape(user)));
			}
			conn.Close();
		}	

		/// <summary>
		/// Creates any missing tables, then refreshes categories and permission types, then sets
		/// default group permissions, then default users. Permission types must exist before group
		/// permissions are read from them, and groups must exist before users are linked to them.
		/// Group defaults are applied when Groups is empty or when fForceResetGroups is true.
		/// </summary>
		private void ValidateSettingsDatabase(bool fForceResetGroups)
		{
			SQLiteDatabaseBase conn = this.Plugin.OpenSettingsDatabase();
			if(conn==null) return;
			// With synchronous OFF, SQLite does not wait for disk flushes, which speeds up the
			// many small writes that follow. It runs through conn.Query, so its result is not
			// logged.
			conn.Query("PRAGMA synchronous=OFF");
				////////////////////////////////////
			//CREATE PERMISSION TABLE STRUCTURES
			this.DoQuery(conn,"create table if not exists Users (ID INTEGER PRIMARY KEY AUTOINCREMENT, UserName varchar UNIQUE, Password varchar, IsSpecial boolean DEFAULT 0, LoginCount integer DEFAULT 0, LastLogin DateTime DEFAULT '2100-01-01')");
			this.DoQuery(conn,"create table if not exists Groups (ID INTEGER PRIMARY KEY AUTOINCREMENT, GroupName varchar UNIQUE)");
			this.DoQuery(conn,"create table if not exists PermissionTypes (ID INTEGER PRIMARY KEY AUTOINCREMENT, CategoryID integer, PermName varchar, DataType varchar, DefaultValue varchar, CombineType varchar, Description varchar)");
			// ON CONFLICT REPLACE makes a second insert of the same CatName replace the existing
			// row instead of failing.
			this.DoQuery(conn,"create table if not exists PermissionCategories (ID INTEGER PRIMARY KEY AUTOINCREMENT, CatName varchar UNIQUE ON CONFLICT REPLACE, Description varchar)");
			this.DoQuery(conn,"create table if not exists UserGroups (ID INTEGER PRIMARY KEY AUTOINCREMENT, UserID integer, GroupID integer)");
			this.DoQuery(conn,"create table if not exists GroupPermissions (ID INTEGER PRIMARY KEY AUTOINCREMENT, GroupID integer, PermissionID integer, Value varchar)");
			this.DoQuery(conn,"create table if not exists HttpRealms (ID INTEGER PRIMARY KEY AUTOINCREMENT, Realm varchar)");
			this.DoQuery(conn,"create table if not exists UserRealms (ID INTEGER PRIMARY KEY AUTOINCREMENT, UserID integer, RealmID integer, Password varchar)");
			//GET USER RECORDS, AND PERMISSION RECORDS
			conn.Query("select * from Users");
			// The row count is taken before any defaults are written, so zero rows identifies a
			// fresh or dropped Groups table.
			SQLiteResultSet s=conn.Query("select * from Groups");
			this.initTablePermissions(conn);
			if(s.Rows.Count==0)
			{
				//INITIALIZE DEFAULT GROUP-PERMISSION ASSOCIATIONS
				this.initDefaultGroupPermissions(conn);
			} 
			else if(fForceResetGroups)
			{
				this.initDefaultGroupPermissions(conn);
			}
			//INITIALIZE DEFAULT USERS
			this.initDefaultUsers(conn);
			conn.Close();
		}
		/// <summary>
		/// Returns the first column of the first row, or -1 when the query returns null or no rows.
		/// Callers treat any value of 0 or less as "not found"; e.g. an ID lookup that finds row 3
		/// returns 3.
		/// </summary>
		private int getTableRelationship(SQLiteDatabaseBase conn,string sql)
		{
			SQLiteResultSet r=this.DoQuery(conn,sql);
			if(r!=null && r.Rows.Count>0) return (int)r.Rows[0][0];
			return -1;
		}
		/// <summary>
		/// Repeats the null and error-code checks of DoQuery on a result the caller already holds.
		/// </summary>
		private void logResultError(SQLiteResultSet r)
		{
			if(r==null)
			{
				this.reportError("Error during database query: no result");
			}
			else if(r.ErrorCode != 0) 
			{
				this.reportError("Error during database query: " + r.ErrorCode + ": " + r.ErrorMessage);
			}
		}
		/// <summary>
		/// Upserts by name: inserts the category when it is missing, otherwise updates only its
		/// description.
		/// </summary>
		private void addCategory(SQLiteDatabaseBase conn,string categoryName,string description)
		{
			SQLiteResultSet r;
			int categoryID=this.getTableRelationship(conn,String.Format("select ID from PermissionCategories where CatName = '{0}'",sqlEscape(categoryName)));
			if(categoryID<=0)
			{
				r=this.DoQuery(conn,String.Format("insert into PermissionCategories (CatName, Description) values ('{0}', '{1}')",sqlEscape(categoryName),sqlEscape(description)));
			} 
			else 
			{
				r=this.DoQuery(conn,String.Format("update PermissionCategories set Description = '{1}' where ID = {0}",categoryID,sqlEscape(description)));
			}

			logResultError(r);
		}
		/// <summary>
		/// The integer default is stored as its decimal text, so 1 becomes "1" and 0 becomes "0".
		/// </summary>
		private void addPermission(SQLiteDatabaseBase conn,string categoryName,string permName,string dataType,int defValue,string combineType,string description)
		{
			this.addPermission(conn,categoryName,permName,dataType,defValue.ToString(),combineType,description);
		}
		/// <summary>
		/// Upserts by PermName within one category, so "Connect" exists as separate rows under
		/// Connection, HTTP and WebView. If the category is missing, nothing is written and nothing
		/// is logged.
		/// </summary>
		private void addPermission(SQLiteDatabaseBase conn,string categoryName,string permName,string dataType,string defValue,string combineType,string description)
		{
			SQLiteResultSet r;
			int categoryID=this.getTableRelationship(conn,String.Format("select ID from PermissionCategories where CatName = '{0}'",sqlEscape(categoryName)));
			if(categoryID>0)
			{
				int permID=this.getTableRelationship(conn,String.Format("select ID from PermissionTypes where PermName = '{0}' and CategoryID = {1}",sqlEscape(permName),categoryID));
				if(permID<=0)
				{
					r=this.DoQuery(conn,String.Format("insert into PermissionTypes (CategoryID, PermName, DataType, DefaultValue, CombineType, Description) values ({0}, '{1}', '{2}', '{3}', '{4}', '{5}')",categoryID,sqlEscape(permName),sqlEscape(dataType),sqlEscape(defValue),sqlEscape(combineType),sqlEscape(description)));
				} 
				else 
				{
					r=this.DoQuery(conn,String.Format("update PermissionTypes set Description = '{0}', DataType = '{1}', DefaultValue = '{2}', CombineType = '{3}' where ID = {4}",sqlEscape(description),sqlEscape(dataType),sqlEscape(defValue),sqlEscape(combineType),permID));
				}
				logResultError(r);
			}
		}

		//Group methods
		private void addGroup(SQLiteDatabaseBase conn,string groupName)
		{
			// Inserts the group only when its name is not found; an existing group is left
			// unchanged.
			int groupID=this.getTableRelationship(conn,String.Format("select ID from Groups where GroupName = '{0}'",sqlEscape(groupName)));
			if(groupID<=0)
			{
				SQLiteResultSet r=this.DoQuery(conn,String.Format("insert into Groups (GroupName) values ('{0}')",sqlEscape(groupName)));
				logResultError(r);
			}
		}	

		/// <summary>
		/// When fValue is true, the user row is created if missing (its ID is taken from
		/// LastInsertRowID) and the link is added if missing. When fValue is false, only an
		/// existing link is deleted and the user row stays. A missing group is only logged.
		/// </summary>
		private void setUserGroup(SQLiteDatabaseBase conn,string userName,string groupName,bool fValue)
		{
			SQLiteResultSet r;
			int userID=this.getTableRelationship(conn,String.Format("select ID from Users where UserName = '{0}'",sqlEscape(userName)));
			int groupID=this.getTableRelationship(conn,String.Format("select ID from Groups where GroupName = '{0}'",sqlEscape(groupName)));
			if(groupID>0)
			{
				if(userID<=0)
				{
					if(fValue)
					{
						r=this.DoQuery(conn,String.Format("insert into Users (UserName) values ('{0}')",sqlEscape(userName)));
						logResultError(r);
						userID=r.LastInsertRowID;
					}
				}
				int linkID=this.getTableRelationship(conn,String.Format("select ID from UserGroups where UserID = {0} and GroupID = {1}",userID,groupID));
				if(linkID<=0)
				{
					if(fValue)
					{
						r=this.DoQuery(conn,String.Format("insert into UserGroups (UserID, GroupID) values ({0}, {1})",userID,groupID));
						logResultError(r);
					}
				}
				if(linkID>0 && !fValue)
				{
					r=this.DoQuery(conn,String.Format("delete from UserGroups where ID = {0}",linkID));
					logResultError(r);
				}
			} 
			else 
			{
				this.reportError("Attempt to add user " + userName + " to non-existent group " + groupName);
			}
		}
		/// <summary>
		/// Checks group, category and permission in that order, logging and returning at the first
		/// one missing. It then inserts or updates the value, which is written as the text of the
		/// integer, e.g. 1 becomes '1'.
		/// </summary>
		private void setGroupPerm(SQLiteDatabaseBase conn,string groupName,string catName,string name,int value)
		{
			SQLiteResultSet r;
			int groupID=this.getTableRelationship(conn,String.Format("select ID from Groups where GroupName = '{0}'",sqlEscape(groupName)));
			int catID=this.getTableRelationship(conn,String.Format("select ID from PermissionCategories where CatName = '{0}'",sqlEscape(catName)));
			if(groupID<=0)
			{
				this.reportError("Attempt to add permission (" + catName + ":" + name + ") to non-existent group " + groupName);
				return;
			}
			else if(catID<=0)
			{
				this.reportError("Attempt to add permission " + name + " to group " + groupName + " in non-existent category " + catName);
				return;
			}
			int permID=this.getTableRelationship(conn,String.Format("select ID from PermissionTypes where PermName = '{0}' and CategoryID = {1}",sqlEscape(name),catID));
			if(permID<=0)
			{
				this.reportError("Attempt to add non-existent permission (" + catName + ":" + name + ") to group " + groupName);
				return;
			}
			// "select *" still yields the row ID, because ID is the first column of
			// GroupPermissions.
			int permValueID=this.getTableRelationship(conn,String.Format("select * from GroupPermissions where PermissionID = {0} and GroupID = {1}",permID,groupID));
			if(permValueID<=0)
			{
				r=this.DoQuery(conn,String.Format("insert into GroupPermissions (GroupID,PermissionID,Value) values ({0},{1},'{2}')",groupID,permID,value));
				logResultError(r);
			} 
			else 
			{
				r=this.DoQuery(conn,String.Format("update GroupPermissions set Value = '{1}' where ID = {0}",permValueID,value));
			}			
			logResultError(r);
		}
		/// <summary>
		/// Updates by user name; if no such user exists, no row changes.
		/// </summary>
		private void setUserSpecial(SQLiteDatabaseBase conn,string userName,int special)
		{
			this.DoQuery(conn,String.Format("update Users set IsSpecial = {0} where UserName = '{1}'",special,sqlEscape(userName)));
		}
		private void setUserPassword(SQLiteDatabaseBase conn,string userName,string value)
		{
			this.DoQuery(conn,String.Format("update Users set Password = '{0}' where UserName = '{1}'",sqlEscape(value),sqlEscape(userName)));
		}
		//initializer methods
		private void initDefaultUsers(SQLiteDatabaseBase conn)
		{
			// i counts the default users found so far, in list order. A missing admin is not
			// recreated when an earlier listed default user already exists; e.g. with Anonymous
			// found first, i is 1 and admin is skipped.
			int i=0;
			foreach(string user in this.defaultUsers)
			{
				SQLiteResultSet r=this.DoQuery(conn,String.Format("select * from Users where UserName = '{0}'",sqlEscape(user)));
				i+=r.Rows.Count;
				if(r.Rows.Count==0 && user.Equals("admin",StringComparison.InvariantCultureIgnoreCase) && i>0)
				{
					//skip the admin setup if another default user already exists
				}
				else if(r.Rows.Count==0)
				{
					//default user is missing, add it back
					setUserGroup(conn,user,"BasicConnectivity",true);
					//user anonymous has HTTPUser by default
					if(user.Equals("Anonymous",StringComparison.InvariantCultureIgnoreCase))
					{
						setUserGroup(conn,user,"HTTPUser",true);
					}
					if(user.Equals("admin",StringComparison.InvariantCultureIgnoreCase))
					{
						setUserGroup(conn,user,"HTTPUser",true);
						setUserGroup(conn,user,"WebView",true);
						// The admin password is stored in the form produced by
						// SecurityDataRow.EncodePassword, not as plain text.
						setUserPassword(conn,user,SecurityDataRow.EncodePassword("admin"));
					}
				}
				// Every default user except admin is marked IsSpecial = 1 on each validation,
				// whether it was just created or already existed.
				if(!user.Equals("admin",StringComparison.InvariantCultureIgnoreCase))
				{
					setUserSpecial(conn,user,1);
				}
			}
		}
		/// <summary>
		/// Creates the default groups, then grants value 1 to each permission by category.
		/// Connection permissions other than Shutdown, UserAdmin, ConfigAdmin, DeletePoint and
		/// LoadConfig go to BasicConnectivity, all WebView permissions go to WebView, and HTTP
		/// permissions go to HTTPUser. Restrictions get no grants.
		/// </summary>
		private void initDefaultGroupPermissions(SQLiteDatabaseBase conn)
		{
			SQLiteResultSet r=this.DoQuery(conn,"select c.CatName, p.PermName from PermissionTypes p, PermissionCategories c where p.CategoryID = c.ID ");
			foreach(string s in this.defaultGroups)
			{
				this.addGroup(conn,s);
			}
			foreach(object[] row in r.Rows)
			{
				string cat=(string)row[0];
				string perm=(string)row[1];
				// Category names are compared ignoring case, but the excluded permission names are
				// compared exactly.
				if(cat.Equals("Connection",StringComparison.InvariantCultureIgnoreCase) && perm!="Shutdown" && perm!="UserAdmin" && perm!="ConfigAdmin" && perm!="DeletePoint" && perm!="LoadConfig")
				{
					this.setGroupPerm(conn,"BasicConnectivity",cat,perm,1);
				}
				if(cat.Equals("WebView",StringComparison.InvariantCultureIgnoreCase))
				{
					this.setGroupPerm(conn,"WebView",cat,perm,1);
				}
				if(cat.Equals("HTTP",StringComparison.InvariantCultureIgnoreCase))
				{
					this.setGroupPerm(conn,"HTTPUser",cat,perm,1);
				}
			}
		}
		/// <summary>
		/// Runs on every validation, so descriptions, data types, defaults and combine types
		/// written here overwrite the stored values. Categories are added first because
		/// addPermission skips permissions whose category is unknown.
		/// </summary>
		private void initTablePermissions(SQLiteDatabaseBase conn)
		{
			this.addCategory(conn,"Connection","Permissions for normal client connections");
			this.addCategory(conn,"Restrictions","Limits on normal client connections");
			this.addCategory(conn,"HTTP","Permissions for HTTP access");
			this.addCategory(conn,"WebView","Permissions for access via WebView");
			//Connection
			this.addPermission(conn,"Connection","Connect","boolean",1,"AnyTrue","User can connect as a client via TCP, OPC and DDE");
			this.addPermission(conn,"Connection","Read","boolean",1,"AnyTrue","User can read and register data points");
			this.addPermission(conn,"Connection","Write","boolean",1,"AnyTrue","User can write to an existing writable point");
			this.addPermission(conn,"Connection","Force","boolean",1,"AnyTrue","User can write to a read-only point");
			this.addPermission(conn,"Connection","CreatePoint","boolean",1,"AnyTrue","User can create a new point in an existing domain");
			this.addPermission(conn,"Connection","DeletePoint","boolean",1,"AnyTrue","User can delete an existing point");
			this.addPermission(conn,"Connection","CreateDomain","boolean",1,"AnyTrue","User can create a new domain");
			this.addPermission(conn,"Connection","ChangeModel","boolean",1,"AnyTrue","User can modify the data hierarchy");
			this.addPermission(conn,"Connection","LoadConfig","boolean",1,"AnyTrue","User can load a configuration file");
			this.addPermission(conn,"Connection","UserAdmin","boolean",1,"AnyTrue","User can remotely administer other user configuration");
			this.addPermission(conn,"Connection","ConfigAdmin","boolean",1,"AnyTrue","User can remotely administer the application");
			this.addPermission(conn,"Connection","Shutdown","boolean",1,"AnyTrue","User can remotely terminate the application");
			//Restrictions
			this.addPermission(conn,"Restrictions","LimitConcurrentLogins","boolean",1,"AnyFalse","User is allowed only a limited number of concurrent logins (not implemented)");
			this.addPermission(conn,"Restrictions","LimitTotalLogins","boolean",1,"AnyFalse","User is allowed to log in only a limited number of times in total (not implemented)");
			this.addPermission(conn,"Restrictions","Expires","boolean",1,"AnyFalse","User account expires on a specified date (not implemented)");
			// Integer limits are stored with default "0"; UpdateConfigSettings leaves them alone
			// because it rewrites only boolean and DateTime defaults.
			this.addPermission(conn,"Restrictions","MaxLoginLimit","integer",0,"Highest","The maximum number of times that a user may log in");
			this.addPermission(conn,"Restrictions","ConcurrentLoginLimit","integer",0,"Highest","The maximum number of concurrent logins the user may have");
			// Uses the string overload, so the date text is stored exactly as given.
			this.addPermission(conn,"Restrictions","ExpiryDate","DateTime","2100-01-01","Highest","The date on which the user account expires (YYYY-MM-DD)");
			//HTTP
			this.addPermission(conn,"HTTP","Connect","boolean",1,"AnyTrue","User can make an authenticated HTTP connection");
			//WebView
			this.addPermission(conn,"WebView","Connect","boolean",1,"AnyTrue","User can make a live data connection from a WebView client");
			this.addPermission(conn,"WebView","CreatePage","boolean",1,"AnyTrue","User can create a new page");
			this.addPermission(conn,"WebView","CreateControl","boolean",1,"AnyTrue","User can create a new control (not implemented)");
			this.addPermission(conn,"WebView","SavePage","boolean",1,"AnyTrue","User can save a page that he has created");
			this.addPermission(conn,"WebView","SaveControl","boolean",1,"AnyTrue","User can save a control that he has created (not implemented)");
			this.addPermission(conn,"WebView","DeletePage","boolean",1,"AnyTrue","User can delete a page that he has created (not implemented)");
			this.addPermission(conn,"WebView","DeleteControl","boolean",1,"AnyTrue","User can delete a control that he has created (not implemented)");
			this.addPermission(conn,"WebView","ViewPage","boolean",1,"AnyTrue","User can view a page that he has created");
			this.addPermission(conn,"WebView","EditPage","boolean",1,"AnyTrue","User can edit a page that he has created");
			this.addPermission(conn,"WebView","ViewOtherOwnerPage","boolean",1,"AnyTrue","User can view a page that another user has created");
			this.addPermission(conn,"WebView","EditOtherOwnerPage","boolean",1,"AnyTrue","User can edit a page that another user has created");
			this.addPermission(conn,"WebView","SaveOtherOwnerPage","boolean",1,"AnyTrue","User can save a page that another user has created");
			this.addPermission(conn,"WebView","DeleteOtherOwnerPage","boolean",1,"AnyTrue","User can delete a page that another user has created (not implemented)");
			this.addPermission(conn,"WebView","EditOtherOwnerControl","boolean",1,"AnyTrue","User can edit a control that another user has created (not implemented)");
			this.addPermission(conn,"WebView","SaveOtherOwnerControl","boolean",1,"AnyTrue","User can save a control that another user has created (not implemented)");
			this.addPermission(conn,"WebView","DeleteOtherOwnerControl","boolean",1,"AnyTrue","User can delete a control that another user has created (not implemented)");
			this.addPermission(conn,"WebView","ViewOnlineHelp","boolean",1,"AnyTrue","User can view the WebView online help");
			this.addPermission(conn,"WebView","BrowseInternet","boolean",1,"AnyTrue","User can follow links to browse the Internet");
			this.addPermission(conn,"WebView","ChangeTheme","boolean",1,"AnyTrue","User can change the application theme colors (not implemented)");
			this.addPermission(conn,"WebView","ChangeOptions","boolean",1,"AnyTrue","User can change application options");
			this.addPermission(conn,"WebView","Troubleshoot","boolean",1,"AnyTrue","User can access troubleshooting information and functions");
			this.addPermission(conn,"WebView","ConfigureTraceSettings","boolean",1,"AnyTrue","User can change the trace log settings");
		}

		#endregion
	}
}
