/*
 * Reads and edits users, groups and group permissions in the security database by building SQL
 * text and passing it to SecurityDatabase.Instance.Query. The read methods return whole result
 * sets, while the edit methods first look up existing rows with the small single-value helpers at
 * the end, then insert, update or delete. Ids arrive as strings and go into the SQL through
 * SqlText.Number; names and passwords go through SqlText.Quote. Group and user saves then bring
 * the link tables in line with the list the caller passes.
 */
using System;
using System.Runtime.Remoting;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// MarshalByRefObjects in DataHub must derive from DataOperator in order to get the correct lifetime (indefinite) and sponsor.
    /// (Activation parameters fed to the base classses do not get into the registration. We need our sponsor.)
    /// </summary>
    public class RemoteConfig : DataOperator
    {
        //this gets the data into dataset for sqlite based
        public Valrotia.SQLiteResultSet GetAllUsers()
        {
            string query = @"select * from Users";
            return SecurityDatabase.Instance.Query(query);
        }
        //this gets the data into dataset for sqlite based
        public Valrotia.SQLiteResultSet GetAllGroups()
        {
            string query = @"select * from Groups";
            return SecurityDatabase.Instance.Query(query);
        }

        //this gets the data into dataset for sqlite based
        public Valrotia.SQLiteResultSet GetAllPermissions()
        {
            string query = @"select pt.*, pc.ID as CategoryID, pc.Catname from PermissionTypes pt, PermissionCategories pc where pt.CategoryID = pc.ID";
            return SecurityDatabase.Instance.Query(query);
        }
        /// <summary>
        /// Returns one row for every group, with IsSelected holding the count of UserGroups rows
        /// linking this user to it, so 0 means not a member; the user id is repeated on each row as
        /// UserID.
        /// </summary>
        public Valrotia.SQLiteResultSet GetUserGroupMemberships(string userId)
        {
            string query = @"select g.ID as GroupID, g.GroupName, " + SqlText.Number(userId) + @" as UserID,
                    (select count(*) from Users u, UserGroups ug 
                        where u.ID = " + SqlText.Number(userId) + @" 
                        and ug.UserID = u.ID 
                        and ug.GroupID = g.ID) as IsSelected 
                from Groups g";
            return SecurityDatabase.Instance.Query(query);
        }
        /// <summary>
        /// Same shape as GetUserGroupMemberships but for permissions: every permission type with
        /// its category name, the group id repeated, and IsSelected counting the GroupPermissions
        /// rows for that pair.
        /// </summary>
        public Valrotia.SQLiteResultSet GetGroupPermissions(string groupId)
        {
            string query = @"SELECT pt.ID as PermissionID, pt.CategoryID, pt.PermName, pt.CombineType, pt.DataType, pt.Description, pc.CatName, " + SqlText.Number(groupId) + @" as GroupID,
                    (select count(*) from GroupPermissions gp 
                        where gp.PermissionID = pt.ID 
                        and gp.GroupID = " + SqlText.Number(groupId) + @") as IsSelected 
                from PermissionTypes pt, PermissionCategories pc 
                where pt.CategoryID = pc.ID";
            return SecurityDatabase.Instance.Query(query);
        }
        public void RemoveGroup(string groupId)
        {
            // Link rows are deleted first and the group row last, so no UserGroups or
            // GroupPermissions row is left pointing at a removed group id.
            string query = "delete from UserGroups where GroupID = " + SqlText.Number(groupId);
            SecurityDatabase.Instance.Query(query);
            query = "delete from GroupPermissions where GroupID = " + SqlText.Number(groupId);
            SecurityDatabase.Instance.Query(query);
            query = "delete from Groups where ID = " + SqlText.Number(groupId);
            SecurityDatabase.Instance.Query(query);
        }


        public void RemoveUser(string userId)
        {
            // Memberships go before the user row for the same reason as in RemoveGroup;
            // GroupPermissions is not touched because its rows belong to groups.
            string query = "delete from UserGroups where UserID = " + SqlText.Number(userId);
            SecurityDatabase.Instance.Query(query);

            query = "delete from Users where ID = " + SqlText.Number(userId);
            SecurityDatabase.Instance.Query(query);
        }
        public void AddOrUpdateGroup(string groupId, string groupName, List<string> permissionIds)
        {
            // A null name means no group has this id, so the call becomes a create; the new id is
            // then read back by name, which relies on the duplicate check keeping group names
            // unique.
            var oldName = GetOneString($"select GroupName from Groups where ID = '{SqlText.Quote(groupId)}'");
            if( oldName == null )
            {
                var isDuplicate = GetOneString($"select GroupName from Groups where GroupName = '{SqlText.Quote(groupName)}'");
                if( isDuplicate == null )
                {
                    SecurityDatabase.Instance.Query($"insert into Groups (GroupName) values ('{SqlText.Quote(groupName)}')");
                    groupId = GetOneString($"select ID from Groups where GroupName = '{SqlText.Quote(groupName)}'");
                }
                else
                {
                    throw new InvalidOperationException("A group with this name already exists.");
                }
            }
            else if( oldName != groupName )
            {
                SecurityDatabase.Instance.Query($"update Groups set GroupName = '{SqlText.Quote(groupName)}' where ID = {SqlText.Number(groupId)}");
            }

            var permList = GetOneColumn($"select PermissionID from GroupPermissions where GroupID = {SqlText.Number(groupId)}");
            if( permList != null )
            {
                var stringPermList = permList.Select(x => x.ToString());
                // Ids are compared as strings: stored 1, 2, 3 against requested 2, 3, 4 gives
                // removeThese = 1 and addThese = 4, and 2 and 3 are left untouched. Except also
                // drops repeats in the requested list.
                var removeThese = stringPermList.Except(permissionIds);
                var addThese = permissionIds.Except(stringPermList);
                if( removeThese.Count() > 0 )
                {
                    var permissionList = string.Join(",", removeThese.Select(x => $"'{SqlText.Quote(x)}'"));
                    SecurityDatabase.Instance.Query($"delete from GroupPermissions where GroupID = {SqlText.Number(groupId)} and PermissionID in ({permissionList})");
                }

                foreach( var p in addThese )
                {
                    SecurityDatabase.Instance.Query($"insert into GroupPermissions (GroupID, PermissionID, Value) values ({SqlText.Number(groupId)},{SqlText.Number(p)},1)");
                }
            }
        }
        public void AddOrUpdateUser(string userId, string userName, string password, List<string> groupNames)
        {
            // As in AddOrUpdateGroup, a missing name means create; here the duplicate check
            // ignores case, matching the collate nocase lookups on user names.
            var oldName = GetOneString($"select UserName from Users where ID = '{SqlText.Quote(userId)}'");
            if( oldName == null )
            {
                var duplicate = GetOneString($"select UserName from Users where UserName = '{SqlText.Quote(userName)}' collate nocase");
                if( duplicate == null )
                {
                    SecurityDatabase.Instance.Query($"insert into Users (UserName,Password) values ('{SqlText.Quote(userName)}','{SqlText.Quote(password)}')");
                    userId = GetOneString($"select ID from Users where UserName = '{SqlText.Quote(userName)}' collate nocase");
                }
                else
                {
                    throw new InvalidOperationException("A user with this name already exists.");
                }
            }
            else
            {
                // An existing user has both name and password overwritten on every save, so
                // callers pass the current password when it is not being changed.
                SecurityDatabase.Instance.Query($"update Users set UserName = '{SqlText.Quote(userName)}', Password = '{SqlText.Quote(password)}' where ID = {SqlText.Number(userId)}");
            }

            var groups = GetOneColumn($"select g.GroupName from Groups g, UserGroups ug where ug.UserID = {SqlText.Number(userId)} and ug.GroupID = g.ID");
            if( groups != null )
            {
                var stringGroupList = groups.Select(x => x.ToString());
                // Memberships are compared by group name rather than id, and Except compares with
                // case, so "Admins" and "admins" count as different names.
                var removeThese = stringGroupList.Except(groupNames);
                var addThese = groupNames.Except(stringGroupList);
                if( removeThese.Count() > 0 )
                {
                    var groupList = string.Join(",", removeThese.Select(x => $"'{SqlText.Quote(x)}'"));
                    // Names are mapped back to group ids in a subquery, so a name with no matching
                    // group removes nothing.
                    SecurityDatabase.Instance.Query($"delete from UserGroups where UserID = {SqlText.Number(userId)} and GroupID in (select ID from Groups where GroupName in ({groupList}))");
                }

                foreach( var group in addThese )
                {
                    SecurityDatabase.Instance.Query($"insert into UserGroups (UserID, GroupID) values ({SqlText.Number(userId)}, (select ID from Groups where GroupName = '{SqlText.Quote(group)}'))");
                }
            }
        }

        int GetOneInt(string query)
        {
            var obj = GetOneObject(query);
            if( obj != null )
            {
                return Convert.ToInt32(obj);
            }
            return -1;
        }

        /// <summary>
        /// Returns the first cell as text, or null when the query gives no rows or no result set;
        /// callers read null as "not found".
        /// </summary>
        string GetOneString(string query)
        {
            var obj = GetOneObject(query);
            if( obj != null )
            {
                return Convert.ToString(obj);
            }
            return null;
        }

        object GetOneObject(string query)
        {
            var rs = SecurityDatabase.Instance.Query(query);
            if( rs != null && rs.Rows.Count > 0 )
            {
                return rs.Rows[0][0];
            }
            return null;
        }

        /// <summary>
        /// Collects the first column of every row, and hands back an empty list rather than null
        /// when nothing matches.
        /// </summary>
        IEnumerable<object> GetOneColumn(string query)
        {
            var items = new List<object>();
            var rs = SecurityDatabase.Instance.Query(query);
            if( rs != null && rs.Rows.Count > 0 )
            {
                items = rs.Rows.Select(x => x[0]).ToList();
            }
            return items;
        }
    }

}
