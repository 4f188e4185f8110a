using System;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Writes security data through SQL statements run on the shared security database.
    /// </summary>
    public class DataUpdater_SQLite : DataUpdater
    {
        /// <summary>
        /// Updates the login information for the specified user.
        /// </summary>
        /// <param name="userName"></param>
        public override void UpdateUserLoginInformation(String userName)
        {
            // Increments the login count and stamps local time. The name match ignores case, as it
            // does on sign-in lookups.
            String query = String.Format(
                "UPDATE [Users] SET LoginCount = LoginCount + 1, LastLogin = datetime('now', 'localtime') WHERE [UserName] = '{0}' COLLATE NOCASE;", SqlText.Quote(userName));

            SecurityDatabase.Instance.Query(query);
        }

        /// <summary>
        /// Either updates the row corrsesponding to the given user's password with the value provided,
        /// or creates a new password record for that user.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="evidence"></param>
        /// <returns System.Boolean></returns>
        internal override Boolean UpsertUserPassword(String userName, String evidence)
        {
            // Only an existing user row is changed. When no name matches, nothing is written and
            // the read-back below fails.
            String query = String.Format(
                "UPDATE [Users] SET Password = '{1}' WHERE [UserName] = '{0}' COLLATE NOCASE;", SqlText.Quote(userName), SqlText.Quote(evidence));

            SecurityDatabase.Instance.Query(query);


            // Success is judged by reading the stored value back. With no row or several
            // case-variant rows, the read gives null and this is false.
            return Selector.SelectUserPassword(userName) == evidence;
        }

    }
}
