using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data;

using Valrotia;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Reads from the persistent stores.
    /// </summary>
    public class DataSelector_SQLite : DataSelector
    {
        /// <summary>
        /// Answers the count of users having a specified user name.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>System.Int32</returns>
        public override Int32 GetCountOfUserName(String userName)
        {
            AssertValidParameter(userName);

            // COLLATE NOCASE counts "Admin" and "admin" as the same name.
            String query = String.Format(
                "SELECT COUNT(*) FROM [Users] WHERE [UserName] = '{0}' COLLATE NOCASE;", SqlText.Quote(userName));

            SQLiteResultSet resultSet = SecurityDatabase.Instance.Query(query);
            // An empty result counts as zero. Convert accepts whatever numeric type the count
            // arrives as.
            return resultSet.NRows > 0 ? Convert.ToInt32(resultSet.Rows[0][0]) : 0;
        }

        /// <summary>
        /// Answers the count of users having a specified email address.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns>System.Int32</returns>
        public override Int32 GetCountOfEmailAddress(String emailAddress)
        {
            return 0;
        }

        /// <summary>
        /// Selects a user whose user name matches the one specified.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>Valrotia.SQLiteResultSet</returns>
        public override SQLiteResultSet SelectUserByUserName(String userName)
        {
            // Special users map to organization 0, "Internal"; all others map to 1, "Local". The
            // name match ignores case.
            String query = string.Format(
                "SELECT [ID] AS 'Id', UserName, IsSpecial, LoginCount, LastLogin, CASE WHEN IsSpecial=1 THEN 0 ELSE 1 END AS 'OrganizationId', CASE WHEN IsSpecial=1 THEN 'Internal' ELSE 'Local' END AS 'OrganizationName' FROM [Users] WHERE [UserName] = '{0}' COLLATE NOCASE;", SqlText.Quote(userName));

            // Returns null when no database instance exists.
            return SecurityDatabase.Instance?.Query(query);
        }

        /// <summary>
        /// Answers whether or not a specific email address string is allowed for 
        /// a user or service account.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns System.Boolean></returns>
        public override Boolean IsEmailAddressAllowed(String emailAddress)
        {
            // A listed address is allowed; any other unless it is barred.
            return IsEmailAddressOnWhitelist(emailAddress) || !IsEmailAddressOnBlacklist(emailAddress);
        }

        /// <summary>
        /// Answers whether or not a specific email address string is on the blacklist.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns System.Boolean></returns>
        public override Boolean IsEmailAddressOnBlacklist(String emailAddress)
        {
            return false;
        }

        /// <summary>
        /// Answers whether or not a specific email address string is on the whitelist.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns System.Boolean></returns>
        public override Boolean IsEmailAddressOnWhitelist(String emailAddress)
        {
            return false;
        }

        /// <summary>
        /// Selects a password by user name.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>System.String</returns>
        public override String SelectUserPassword(String userName)
        {
            String query = string.Format(
                "SELECT [Password] FROM [Users] WHERE [UserName] = '{0}' COLLATE NOCASE;",
                SqlText.Quote(userName));

            SQLiteResultSet resultSet = SecurityDatabase.Instance.Query(query);

            // Zero rows, several case-variant matches, or a missing result set all give null.
            if (resultSet?.NRows != 1)
            {
                return null;
            }
            // A stored value that is not a string also comes back as null.
            return resultSet.Rows[0][0] as String;
        }

        /// <summary>
        /// Selects a realm password by user name.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="realm"></param>
        /// <returns>System.String</returns>
        public override String SelectUserRealmPassword(String userName, String realm)
        {
            // COLLATE NOCASE binds only to the Realm comparison, so the user name must match case
            // exactly here.
            String query = string.Format("SELECT [Password] FROM [UserRealms] INNER JOIN [Users] ON [Users].[ID] = [UserRealms].[UserID] INNER JOIN [HttpRealms] ON [HttpRealms].[ID] = [UserRealms].[RealmID] WHERE [UserName] = '{0}' AND [Realm] = '{1}' COLLATE NOCASE;",
                SqlText.Quote(userName),
                SqlText.Quote(realm));

            SQLiteResultSet resultSet = SecurityDatabase.Instance.Query(query);

            if (resultSet?.NRows != 1)
            {
                return null;
            }
            return resultSet.Rows[0][0] as String;
        }

        /// <summary>
        /// Selects a group by its name.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns>Valrotia.SQLiteResultSet</returns>
        public override SQLiteResultSet SelectGroupByGroupName(String groupName)
        {
            // The group name match is case-sensitive, unlike the user name lookups.
            String query =
                "SELECT [ID] AS 'Id', GroupName FROM Groups WHERE [GroupName] = '" + SqlText.Quote(groupName) + "';";

            return SecurityDatabase.Instance.Query(query);
        }

        /// <summary>
        /// Selects the groups associated with a user.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>Valrotia.SQLiteResultSet</returns>
        public override SQLiteResultSet SelectGroupsByUserName(String userName)
        {
            // DISTINCT returns a group only once even if the membership row is repeated; results
            // are ordered by group name.
            String query =
                "SELECT DISTINCT Groups.ID AS 'Id', Groups.GroupName FROM Groups INNER JOIN UserGroups ON UserGroups.GroupID = Groups.ID INNER JOIN Users ON Users.ID = UserGroups.UserID WHERE Users.UserName = '" + SqlText.Quote(userName) + "' ORDER BY Groups.GroupName";

            return SecurityDatabase.Instance.Query(query);
        }

        /// <summary>
        /// Selects all permission types.
        /// </summary>
        /// <returns>Valrotia.SQLiteResultSet</returns>
        public override SQLiteResultSet SelectPermissionTypes()
        {
            String query =
                "SELECT P.ID AS 'Id', P.PermName AS 'PermissionName', P.DataType, P.DefaultValue, P.CombineType, P.Description, PC.ID AS PermissionCategoryId, PC.CatName AS PermissionCategoryName FROM PermissionTypes P INNER JOIN PermissionCategories PC ON PC.ID = P.CategoryID;";

            return SecurityDatabase.Instance.Query(query);
        }

        /// <summary>
        /// Selects the names of the permission types.
        /// </summary>
        /// <returns>System.Collections.Generic.List<System.String></returns>
        public override List<String> SelectPermissionNames()
        {
            List<String> list = new List<String>();

            // Ordering by ID keeps the list in creation order from call to call.
            String query = "SELECT PermName AS 'PermissionName' FROM PermissionTypes ORDER BY [ID]";

            SQLiteResultSet resultSet = SecurityDatabase.Instance.Query(query);
            foreach (Object[] row in resultSet.Rows)
            {
                list.Add(row[0] as String);
            }

            return list;
        }

        /// <summary>
        /// Selects the permission types associated with a particular user.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns>Valrotia.SQLiteResultSet</returns>
        public override SQLiteResultSet SelectPermissionTypesByUserName(String userName)
        {
            AssertValidParameter(userName);

            // The aliases must match the column names read in GetEffectivePermissionsByUserName.
            // There is one row per group grant, so a permission held through two groups appears
            // twice.
            String query =
                "SELECT P.ID AS 'PermissionId', P.PermName AS 'PermissionName', P.Description, P.DataType, GP.Value, P.CategoryID AS 'PermissionCategoryId', PC.CatName AS 'PermissionCategoryName' FROM Users U INNER JOIN UserGroups UG ON UG.UserID = U.ID INNER JOIN GroupPermissions GP ON GP.GroupID = UG.GroupID INNER JOIN PermissionTypes P ON P.ID = GP.PermissionID INNER JOIN PermissionCategories PC ON PC.ID = P.CategoryID WHERE U.UserName = '" + SqlText.Quote(userName) + "'";

            return SecurityDatabase.Instance.Query(query);
        }

        public DbParameter CreateTableTypeParameter<T>(String typeName, String name, IEnumerable<T> value)
        {
            // A structured parameter sends the values as one SQL Server table-valued argument.
            DbParameter parameter = new SqlParameter()
            {
                ParameterName = name,
                SqlDbType = SqlDbType.Structured,
                Value = this.CreateDataTable<T>(value),
            };

            return parameter;
        }

        private DataTable CreateDataTable<T>(IEnumerable<T> data)
        {
            // The table and column are named after T; for Int32 this gives table "Int32TableType"
            // with column "Int32Column".
            DataTable table = new DataTable(typeof(T).Name + "TableType");
            table.Columns.Add(typeof(T).Name + "Column", typeof(T));

            foreach (T value in data)
            {
                // Each value becomes one single-column row, in the order the sequence yields it.
                table.Rows.Add(new object[] { value });
            }

            return table;
        }
    }
}
