/*
 * Reads users, groups and permissions from DataOperator.RemoteConfig as SQLite result sets and
 * maps each row onto a model object by reflection, then assembles them into a
 * SecurityConfiguration. SetConfiguration compares an incoming configuration against the one
 * GetConfiguration builds from storage at that moment. It removes groups and users whose IDs are
 * gone, writes new ones through AddOrUpdate calls, then queues an auth reload command on the
 * plugin's main line. SQLiteToList wraps a result set in a SecurityTableModel and calls
 * SQLiteToType once per row, which copies each column into the property of the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Valrotia;
using Valrotia.DataHub.Security;
using IO.Swagger.config.Models;
using IO.Swagger.config.Modules;
using Nancy;


namespace Plugin_Nancy.Modules.Security
{
    public class ConcreteSecurityService : SecurityService
    {
        public SecurityConfiguration GetConfiguration(NancyContext context)
        {
            var allUsers = DataOperator.RemoteConfig.GetAllUsers();
            var users = SQLiteToList<SecurityUser>(allUsers);

            foreach (var user in users)
            {
                // Memberships are queried one user at a time, so N users cost N queries on top of
                // GetAllUsers.
                var allUserGroupMemberships = DataOperator.RemoteConfig.GetUserGroupMemberships(user.ID);
                user.Groups = SQLiteToList<SecurityUserGroupMembership>(allUserGroupMemberships);
            }

            var allGroups = DataOperator.RemoteConfig.GetAllGroups();
            var groups = SQLiteToList<SecurityGroup>(allGroups);

            foreach (var group in groups)
            {
                // Permissions are likewise fetched per group, one query for each group returned
                // above.
                var groupPermissions = DataOperator.RemoteConfig.GetGroupPermissions(group.ID);
                group.Permissions = SQLiteToList<SecurityGroupPermission>(groupPermissions);
            }

            var allPerms = DataOperator.RemoteConfig.GetAllPermissions();
            var permissions = SQLiteToList<SecurityPermission>(allPerms);

            return SecurityConfiguration.Builder()
                .Users(users)
                .Groups(groups)
                .Permissions(permissions)
                .Build();
        }

        public ApiResponse SetConfiguration(NancyContext context, SecurityConfiguration body)
        {
            // The current state is reloaded from storage on each call, so the comparison uses what
            // RemoteConfig holds now, not what the client last fetched.
            var current = GetConfiguration(context);
            // Removal matches by ID only, so a current entry whose ID appears anywhere in the body
            // is kept. Addition keeps each body entry for which == holds against no current entry,
            // and each one kept is written through AddOrUpdate.
            var groupsToRemove = current.Groups.Where(x => !body.Groups.Any(y => y.ID == x.ID)).ToList();
            var groupsToAdd = body.Groups.Where(x => !current.Groups.Any(y => x == y)).ToList();
            var usersToRemove = current.Users.Where(x => !body.Users.Any(y => y.ID == x.ID)).ToList();
            var usersToAdd = body.Users.Where(x => !current.Users.Any(y => x == y)).ToList();

            foreach (var group in groupsToRemove)
            {
                DataOperator.RemoteConfig.RemoveGroup(group.ID);
            }

            foreach (var user in usersToRemove)
            {
                DataOperator.RemoteConfig.RemoveUser(user.ID);
            }

            foreach (var group in groupsToAdd)
            {
                // Only permissions with IsSelected true are sent, as PermissionIDs;
                // IsSelected.Value throws InvalidOperationException if a permission arrives with
                // IsSelected null.
                var permissions = group.Permissions.Where(p => p.IsSelected.Value).Select(p => p.PermissionID).ToList();
                DataOperator.RemoteConfig.AddOrUpdateGroup(group.ID, group.GroupName, permissions);
            }

            foreach (var user in usersToAdd)
            {
                // Group membership is sent by GroupName, not ID, and a null IsSelected throws just
                // as it does for permissions.
                var groups = user.Groups.Where(g => g.IsSelected.Value).Select(g => g.GroupName).ToList();
                DataOperator.RemoteConfig.AddOrUpdateUser(user.ID, user.UserName, user.Password, groups);
            }

            // If SecurityManagerHelper is null or its PluginClass is not a Valrotia.PluginClass,
            // pc is null, no reload is queued, and the response still reports success.
            var pc = Valrotia.DataHub.ManagerAccessor.SecurityManagerHelper?.PluginClass as Valrotia.PluginClass;
            pc?.RunInMainlineAsync(() =>
            {
                pc.DataHubCommand("(authreload)");
            });

            return ApiResponse.Builder()
                              .Code(ErrorCode.None)
                              .Build();
        }

        /// <summary>
        /// Columns with no public property of the same name are skipped. For a Nullable&lt;T&gt;
        /// property the value is converted to T, so a long 5 for an int? property becomes int 5
        /// before SetValue. A value Convert.ChangeType cannot convert throws and ends the whole
        /// list build.
        /// </summary>
        private T SQLiteToType<T>(SecurityTableModel result, SecurityDataRow row) where T : new()
        {
            T item = new T();

            foreach (SecurityTableColumn column in result.Columns)
            {
                string colName = column.Name;
                object value = row[colName];

                PropertyInfo prop = item.GetType().GetProperty(colName);
                if (prop != null)
                {
                    Type t = prop.PropertyType;
                    if (Nullable.GetUnderlyingType(t) != null)
                    {
                        t = Nullable.GetUnderlyingType(t);
                    }

                    value = Convert.ChangeType(value, t);
                    prop.SetValue(item, value);
                }

            }

            return item;
        }

        private List<T> SQLiteToList<T>(SQLiteResultSet resultSet) where T: new()
        {
            // Rows are mapped in the order the table model yields them, one new T per row.
            var result = new SecurityTableModel(resultSet);
            var list = new List<T>();

            foreach (var row in result.Rows)
            {
                T item = SQLiteToType<T>(result, row);
                list.Add(item);
            }

            return list;
        }

        public ApiResponse ResetDatabase(NancyContext context)
        {
            return ApiResponse.Builder().Code(ErrorCode.None).Message("OK").Build();
        }

        public ApiResponse ResetDefaults(NancyContext context)
        {
            return ApiResponse.Builder().Code(ErrorCode.None).Message("OK").Build();
        }
    }
}
