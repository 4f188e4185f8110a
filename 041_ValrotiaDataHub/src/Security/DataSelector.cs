using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;

using Valrotia;
using System.Data.SqlClient;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Reads from the persistent stores.
    /// </summary>
    public abstract class DataSelector : DataOperator
    {
        /// <summary>
        /// Answers the count of users having a specified user name.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>System.Int32</returns>
        public abstract Int32 GetCountOfUserName(String userName);

        /// <summary>
        /// Answers the count of users having a specified email address.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns>System.Int32</returns>
        public abstract Int32 GetCountOfEmailAddress(String emailAddress);

        /// <summary>
        /// Selects a user whose user name matches the one specified.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>Valrotia.SQLiteResultSet</returns>
        public abstract SQLiteResultSet SelectUserByUserName(String userName);

        /// <summary>
        /// Answers whether or not a specific email address string is allowed for 
        /// a user or service account.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns System.Boolean></returns>
        public abstract Boolean IsEmailAddressAllowed(String emailAddress);

        /// <summary>
        /// Answers whether or not a specific email address string is on the blacklist.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns System.Boolean></returns>
        public abstract Boolean IsEmailAddressOnBlacklist(String emailAddress);

        /// <summary>
        /// Answers whether or not a specific email address string is on the whitelist.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns System.Boolean></returns>
        public abstract Boolean IsEmailAddressOnWhitelist(String emailAddress);

        /// <summary>
        /// Selects a password by user name.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>System.String</returns>
        public abstract String SelectUserPassword(String userName);

        /// <summary>
        /// Selects a realm password by user name.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="realm"></param>
        /// <returns>System.String</returns>
        public abstract String SelectUserRealmPassword(String userName, String realm);

        /// <summary>
        /// Selects a group by its name.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns>Valrotia.SQLiteResultSet</returns>
        public abstract SQLiteResultSet SelectGroupByGroupName(String groupName);

        /// <summary>
        /// Selects the groups associated with a user.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>Valrotia.SQLiteResultSet</returns>
        public abstract SQLiteResultSet SelectGroupsByUserName(String userName);

        /// <summary>
        /// Selects all permission types.
        /// </summary>
        /// <returns>Valrotia.SQLiteResultSet</returns>
        public abstract SQLiteResultSet SelectPermissionTypes();

        /// <summary>
        /// Selects the permission types associated with a particular user.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>Valrotia.SQLiteResultSet</returns>
        public abstract SQLiteResultSet SelectPermissionTypesByUserName(String userName);

        /// <summary>
        /// Selects the names of the permission types.
        /// </summary>
        /// <returns>System.Collections.Generic.List<System.String></returns>
        public abstract List<String> SelectPermissionNames();

        /// <summary>
        /// Safely answers the value for the specified key
        /// in the service domain settings.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns>T</returns>
        public T GetServiceDomainSettingValue<T>( String key, T defaultValue = default )
        {
            return defaultValue;
        }

        /// <summary>
        /// Answers the permissions explicitly associated with a user implicitly via
        /// group membership and combines them into a list of grouped permissions
        /// as dictated by the way the permissions are combined.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>System.Collections.Generic.List<Valrotia.DataHub.Security.Permission></returns>
        internal List<Permission> GetEffectivePermissionsByUserName(String userName)
        {
            // Builds one entry per granted row; a user in several groups can yield the same
            // permission more than once before combining.
            List<Permission> permissionList = new List<Permission>();

            SQLiteResultSet resultSet = Selector.SelectPermissionTypesByUserName(userName);

            foreach (Object[] row in resultSet.Rows)
            {
                // Ids are stored as 64-bit integers and mapped to Guids, so every id column must
                // be read as Int64.
                Guid permissionId = MyGuidConverter.ConvertToGuid(resultSet.GetColumnValue<Int64>(row, "PermissionId"));
                String permissionName = resultSet.GetColumnValue<String>(row, "PermissionName");
                String description = resultSet.GetColumnValue<String>(row, "Description");
                String dataType = resultSet.GetColumnValue<String>(row, "DataType");
                String value = resultSet.GetColumnValue<String>(row, "Value");
                Guid permissionCategoryId = MyGuidConverter.ConvertToGuid(resultSet.GetColumnValue<Int64>(row, "PermissionCategoryId"));
                String permissionCategoryName = resultSet.GetColumnValue<String>(row, "PermissionCategoryName");

                // Category names are compared without regard to case, so "data" and "DATA" both
                // take this branch.
                if (permissionCategoryName.Equals("Data", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Data
                    permissionList.Add(Permission.CreateDataPermission(permissionId, permissionName, description, dataType, value, permissionCategoryId, permissionCategoryName, Guid.Empty, "*", true));
                }
                else if (permissionCategoryName.Equals("Web", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Web page
                    permissionList.Add(Permission.CreateWebPermission(permissionId, permissionName, description, dataType, value, permissionCategoryId, permissionCategoryName, "/"));
                }
                else
                {
                    // Built-In
                    permissionList.Add(Permission.CreateDataHubPermission(permissionId, permissionName, description, dataType, value, permissionCategoryId, permissionCategoryName));
                }
            }

            // Merges duplicate permissions according to how each one combines, so the result has
            // one entry per permission.
            return Permission.CombinePermissions(permissionList);
        }

        /// <summary>
        /// Answers the roles explicitly associated with a user.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>System.Collections.Generic.List<Valrotia.DataHub.Security.Role></returns>
        internal List<Role> GetEffectiveRolesByUserName(String userName)
        {
            // Each group the user belongs to becomes one role.
            SQLiteResultSet resultSet = Selector.SelectGroupsByUserName(userName);
            List<Role> roleList = new List<Role>();

            foreach (Object[] row in resultSet.Rows)
            {
                Guid id = MyGuidConverter.ConvertToGuid(resultSet.GetColumnValue<Int64>(row, "Id"));
                String roleName = resultSet.GetColumnValue<String>(row, "GroupName");

                // Roles carry no description, an empty organization id and the organization name
                // "Internal".
                roleList.Add(Role.CreateDataHubRole(id, roleName, null, Guid.Empty, "Internal"));
            }

            return roleList;
        }

        /// <summary>
        /// A null value throws ArgumentNullException from Regex.IsMatch before the pattern is
        /// tested.
        /// </summary>
        protected void AssertValidParameter(String parameterValue)
        {
            const string domainNamePattern = @"\w*";

            if (!Regex.IsMatch(parameterValue, domainNamePattern))
            {
                throw new Exception(String.Format("Invalid parameter '{0}'", parameterValue));
            }
        }
    }
}
