/*
 * Authenticates OPC UA users and groups against a settings database reached through the static
 * OpenSettingsDatabase callback, and keeps a per-session map of identity tokens. Each database
 * method opens its own connection through that callback and closes it in a finally block, so the
 * callback must be assigned before any of them run; only Validate checks it for null. Certificate
 * users are stored under a "subject[thumbprint]" name, and passwords are compared as lowercase MD5
 * hex strings built by ConvertToMd5. GetGroupNames first runs UpdateGroups, which rebuilds the
 * plugin configuration's user groups and access levels from the database tables. Expired
 * certificates are not moved directly; they are described as delete/add command pairs appended to
 * a caller's list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Valrotia;
using Opc.Ua;
using Opc.Ua.Configuration;

namespace Plugin_OPCUA
{
    /// <summary>
    /// It manages authenticate to DataHub Service and UA Server Service.
    /// </summary>
    public class UserIdentityManager
    {
        /// <summary>
        /// This is the name of the built-in Opc user.
        /// </summary>
        public const string OpcUser = "OPC";

        /// <summary>
        /// Gets or sets the callback for authenticate DataHub Service.
        /// </summary>
        /// <value>The callback for authenticate DataHub Service</value>
        public static OpenSettingDatabaseCallback OpenSettingsDatabase { get; set; }

        /// <summary>
        /// UserToken by session, used for accounting.
        /// </summary>
        private IDictionary<Opc.Ua.NodeId, object> ActiveSessions { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Plugin_OPCUA.UserIdentityManager"/> class.
        /// </summary>
        public UserIdentityManager()
        {
            // Starts empty; ActiveSession fills it and CloseSession removes entries, keyed by
            // session NodeId so one session holds at most one token.
            ActiveSessions = new Dictionary<Opc.Ua.NodeId, object>();
        }

        /// <summary>
        /// Adds the user to the database using the certificate.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        public void AddUser(X509Certificate2 certificate)
        {
            // A null certificate is ignored, so nothing is written to the database.
            if (certificate == null)
            {
                return;
            }

            // The name is the subject name followed by the thumbprint in brackets, e.g. subject
            // "CN=Client" with thumbprint "AB12" gives "CN=Client[AB12]"; DeleteUser builds the
            // same string, so both formats must stay identical for a later delete to find the row.
            string username = string.Format("{0}[{1}]", certificate.SubjectName.Name, certificate.Thumbprint);

            AddUser(username);
        }

        /// <summary>
        /// Add UserInfo and UserGroup to setting database
        /// </summary>
        /// <param name="username">user name include domain and password</param>
        public void AddUser(string username)
        {
            SQLiteDatabaseBase settings = null;
            try
            {
                // A fresh connection per call; the finally block closes it even if a query throws.
                settings = OpenSettingsDatabase();

                // Column 0 of Users is read as the numeric ID and column 1 as the user name.
                var usersQuery = settings.Query("select * from Users");
                bool add = false;
                int lastId = 0;
                // One pass both finds the highest ID and checks for an existing name; breaking
                // early on a match is fine because no insert follows in that case.
                for (int i = 0; i < usersQuery.Rows.Count; i++)
                {
                    int id = System.Convert.ToInt32(usersQuery.Rows[i][0]);
                    if (lastId < id)
                    {
                        lastId = id;
                    }
                    // Exact, case-sensitive comparison, unlike the collate nocase lookups in
                    // DeleteUser, Authenticate and the login count methods.
                    if (usersQuery.Rows[i][1] != null
                        && username == usersQuery.Rows[i][1].ToString())
                    {
                        add = true;
                        break;
                    }
                }
                // add is true only when the name was already found, so this branch runs for new
                // names only and calling AddUser twice with one name leaves one row.
                if (add == false)
                {
                    // The new ID is one above the highest existing ID, e.g. IDs 1, 3 and 7 give 8;
                    // an empty table gives 1.
                    lastId++;
                    // The name goes through EscapeSql; the remaining columns get fixed values: an
                    // empty password field, two zeros and a far-future date.
                    string sqlStr = "insert into Users values(" + lastId + ",'" + EscapeSql(username) + "','',0,0,'2100-01-01');";
                    settings.Query(sqlStr);

                    // Runs while this method's connection is still open, since AddUserGroups opens
                    // a second connection through the same callback.
                    AddUserGroups(lastId, 1);//default All Brower Group;
                }
            }
            finally
            {
                if (settings != null)
                {
                    settings.Close();
                }
            }
        }

        /// <summary>
        /// Add user's groups into UserGroups Table of setting database
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="goupId"></param>
        private void AddUserGroups(int userId, int goupId)
        {
            SQLiteDatabaseBase settings = null;
            try
            {
                settings = OpenSettingsDatabase();

                // Column 1 of UserGroups is compared with the user ID and column 2 with the group
                // ID, both as strings.
                var groupsQuery = settings.Query("select * from UserGroups");
                bool add = false;
                int lastId = 0;
                // Same pattern as AddUser: track the highest ID and stop on an existing (user,
                // group) pair so the same link is not inserted twice.
                for (int i = 0; i < groupsQuery.Rows.Count; i++)
                {
                    int id = System.Convert.ToInt32(groupsQuery.Rows[i][0]);
                    if (lastId < id)
                    {
                        lastId = id;
                    }
                    if (groupsQuery.Rows[i][1] != null
                        && userId.ToString() == groupsQuery.Rows[i][1].ToString()
                        && groupsQuery.Rows[i][2] != null
                        && goupId.ToString() == groupsQuery.Rows[i][2].ToString())
                    {
                        add = true;
                        break;
                    }

                }
                if (add == false)
                {
                    // The ID is the maximum plus one, e.g. rows with IDs 2 and 5 give 6.
                    lastId++;
                    string sqlStr = "insert into UserGroups values(" + lastId + "," + userId + "," + goupId + ");";
                    settings.Query(sqlStr);

                }
            }
            finally
            {
                if (settings != null)
                {
                    settings.Close();
                }
            }
        }

        /// <summary>
        /// Deletes the user with the specified certificate.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        public void DeleteUser(X509Certificate2 certificate)
        {
            // Builds the same "subject[thumbprint]" name as AddUser, so a certificate added
            // earlier is found here.
            string username = string.Format("{0}[{1}]", certificate.SubjectName.Name, certificate.Thumbprint);

            DeleteUser(username);
        }

        /// <summary>
        /// Deletes the user with the specified user name.
        /// </summary>
        /// <param name="username">The user name.</param>
        public void DeleteUser(string username)
        {
            SQLiteDatabaseBase settings = null;
            try
            {
                settings = OpenSettingsDatabase();
                // The match is case-insensitive, so "opc" and "OPC" select the same rows, and
                // every matching row is deleted below.
                string sqlQuery = "select * from Users where UserName='" + EscapeSql(username) + "' collate nocase;";
                var resultSet = settings.Query(sqlQuery);
                // Nothing matched; the finally block still closes the connection.
                if (resultSet.Rows.Count == 0)
                {
                    return;
                }
                for (int i = 0; i < resultSet.Rows.Count; i++)
                {
                    int userId = 0;
                    // Rows whose ID is null or not an integer are skipped instead of failing the
                    // whole delete.
                    if (resultSet.Rows[i][0] != null
                        && int.TryParse(resultSet.Rows[i][0].ToString(), out userId))
                    {
                        // Group links are removed before the user row, so no UserGroups entry is
                        // left pointing at a deleted user ID.
                        settings.Query("delete from UserGroups where UserID=" + userId + ";");
                        settings.Query("delete from Users where ID=" + userId + ";");
                    }
                }
            }
            finally
            {
                if (settings != null)
                {
                    settings.Close();
                }
            }
        }


        /// <summary>
        /// Validate user name and password.
        /// </summary>
        /// <param name="token">User identity token.</param>
        /// <returns></returns>
        public bool Validate(Opc.Ua.UserNameIdentityToken token)
        {
            // Fails when there is neither a decrypted password nor raw password bytes.
            if (string.IsNullOrEmpty(token.DecryptedPassword) && token.Password == null)
            {
                return false;
            }

            // The decrypted password takes precedence; only when it is null are the raw Password
            // bytes decoded as UTF-8.
            string clearPassword = token.DecryptedPassword ?? Encoding.UTF8.GetString(token.Password);
            return Validate(token.UserName, clearPassword);
        }

        /// <summary>
        /// let username as location parameter instead of domain\username to validate.
        /// </summary>
        /// <param name="name">user name</param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool Validate(string name, string password)
        {
            // A null or empty name or password fails before any hashing or database access.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                return false;
            }
            // The hash is the lowercase MD5 hex of the UTF-8 password, so it matches only stored
            // passwords kept in that same form.
            string password_hash = ConvertToMd5(password, Encoding.UTF8);
            // The one place that checks the callback before use.
            if (OpenSettingsDatabase == null)
            {
                Utils.Trace(Utils.TraceMasks.Error, "setting error : DataHubAuthenticate is null");
                return false;
            }
            else
            {
                // Authenticate compares the name case-insensitively and the hash as given.
                return Authenticate(name, password_hash);
            }
        }

        /// <summary>
        /// Gets thier DataHub Group names. 
        /// If the specified user is a member of the group, that group will be returned.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="name">The name of the user.</param>
        /// <returns>
        /// If the specified user is a member of the group, that group will be returned.
        /// Othewise, null will be returned.
        /// </returns>
        public string[] GetGroupNames(OpcUaConfiguration configuration,string name)
        {
            SQLiteDatabaseBase settings = null;
            try
            {
                // Changes the caller's configuration: its UserGroups list is refreshed from the
                // database before the lookup.
                UpdateGroups(configuration);

                settings = OpenSettingsDatabase();
                // The nested query walks Users to UserGroups to Groups: user IDs by name
                // (case-insensitive), then their group IDs, then those groups' names.
                var groupQuery = settings.Query(@" 
select GroupName from Groups 
 where ID in(
  select GroupID from UserGroups
   where UserID in(
    select ID from Users where UserName='" + EscapeSql(name) + "' collate nocase)" + ");");
                // No groups gives null rather than an empty array, so callers must test for null.
                if (groupQuery.Rows.Count > 0)
                {
                    return groupQuery.Rows.Select(x => x[0].ToString()).ToArray();
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                if (settings != null)
                {
                    settings.Close();
                }
            }
        }


        /// <summary>
        /// Reject all expired certificates from Trusted store and Application store, move to Rejected store.
        /// </summary>
        /// <param name="secConfig">The security configuration.</param>
        /// <param name="finishedTime">The finished time.</param>
        /// <param name="commands">Change the certificates commands</param>
        public void VerifyExpiredCertificate(SecurityConfiguration secConfig, System.DateTime finishedTime, ref IList<Opc.Ua.Configuration.CertificateCommand> commands)
        {
            // Without a configuration the error is logged and commands is left unchanged.
            if (secConfig == null)
            {
                Utils.Trace(Utils.TraceMasks.Error, "Security configuration is null.");
                return;
            }

            // The trusted peer and trusted issuer stores are each scanned, and expired
            // certificates from both are directed to the same rejected store.
            VerifyExpiredCertificate(secConfig.TrustedPeerCertificates.StoreType, secConfig.TrustedPeerCertificates.StorePath, secConfig.RejectedCertificateStore.StoreType, secConfig.RejectedCertificateStore.StorePath, finishedTime, ref commands);
            VerifyExpiredCertificate(secConfig.TrustedIssuerCertificates.StoreType, secConfig.TrustedIssuerCertificates.StorePath, secConfig.RejectedCertificateStore.StoreType, secConfig.RejectedCertificateStore.StorePath, finishedTime, ref commands);
        }

        /// <summary>
        /// Move to expired certificates form one store to other store.
        /// </summary>
        /// <param name="storeType">Type of the store.</param>
        /// <param name="storePath">The store path.</param>
        /// <param name="rejectedStoreType">Type of the rejected store.</param>
        /// <param name="rejectedStorePath">The rejected store path.</param>
        /// <param name="finishedTime">The finished time.</param>
        /// <param name="commands">The commands.</param>
        public void VerifyExpiredCertificate(string storeType, string storePath, string rejectedStoreType, string rejectedStorePath, System.DateTime finishedTime, ref IList<Opc.Ua.Configuration.CertificateCommand> commands)
        {
            var store1 = new Opc.Ua.CertificateStoreIdentifier()
            {
                StoreType = storeType,
                StorePath = storePath,
            };
            // The source store is opened only to enumerate; it is closed after the commands are
            // built.
            var store1Entity = store1.OpenStore();
            List<X509Certificate2> expiredCerts = new List<X509Certificate2>();

            foreach (var cert in store1Entity.Enumerate())
            {
                // Expired means NotAfter is earlier than finishedTime; a certificate ending
                // exactly at finishedTime is kept.
                if (cert.NotAfter < finishedTime)
                {
                    // Skips duplicates from the enumeration, using X509Certificate2 equality.
                    if (!expiredCerts.Contains(cert))
                    {
                        expiredCerts.Add(cert);
                    }
                }
            }
            var store2 = new Opc.Ua.CertificateStoreIdentifier()
            {
                StoreType = rejectedStoreType,
                StorePath = rejectedStorePath,
            };
            var store2Entity = store2.OpenStore();

            // Each expired certificate yields a Delete from the source store followed by an Add to
            // the rejected store, both carrying the raw certificate bytes; no store is changed
            // here, the caller applies the list.
            foreach (var cert in expiredCerts)
            {
                var psd = new Opc.Ua.Configuration.CertificateCommand()
                {
                    CommandAction = Opc.Ua.Configuration.CertificateCommandAction.Delete,
                    CertificateRawData = cert.RawData,
                    StoreId = new Opc.Ua.Configuration.CertificateStoreId(store1.StoreType, store1.StorePath)
                };

                var ept = new Opc.Ua.Configuration.CertificateCommand()
                {
                    CommandAction = Opc.Ua.Configuration.CertificateCommandAction.Add,
                    CertificateRawData = cert.RawData,
                    StoreId = new Opc.Ua.Configuration.CertificateStoreId(store2.StoreType, store2.StorePath)
                };
                // commands must already hold a list; entries are appended, so commands from the
                // peer store scan stay ahead of those from the issuer store.
                commands.Add(psd);
                commands.Add(ept);

                Utils.Trace(Utils.TraceMasks.Information, "The certificate moved to RejectedStore. Thumbprint={0}, SubjectName={1}, NotUntil={2}",
                    cert.Thumbprint, cert.SubjectName.Name, cert.NotAfter);
            }

            store1Entity.Close();

            Utils.Trace(Utils.TraceMasks.OperationDetail, "Verify the certificates. StoreType={0}, StorePath={1}",
                storeType, storePath);
        }

        /// <summary>
        /// Convert To Md5 encoding string
        /// </summary>
        /// <param name="srcStr"></param>
        /// <param name="enc">Encoding</param>
        /// <returns></returns>
        public static string ConvertToMd5(string srcStr, Encoding enc)
        {
            // MD5 yields 16 bytes, written below as 32 lowercase hex characters.
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] bteArray = enc.GetBytes(srcStr);
            byte[] bteResult = md5.ComputeHash(bteArray);

            StringBuilder buf = new StringBuilder();
            foreach (byte b in bteResult)
            {
                // "x2" keeps the leading zero, e.g. byte 10 becomes "0a" not "a", so each byte is
                // two characters.
                buf.Append(b.ToString("x2"));
            }
            return buf.ToString();
        }

        /// <summary>
        /// Authenticate User
        /// </summary>
        /// <param name="username">user name</param>
        /// <param name="password_hash">password</param>
        /// <returns></returns>
        public bool Authenticate(string username, string password_hash)
        {
            SQLiteDatabaseBase settings = null;
            bool result = false;
            try
            {
                settings = OpenSettingsDatabase();
                // Succeeds only when exactly one row matches both name and hash; zero rows or
                // duplicate user rows both give false.
                result = settings.Query("select * from Users where UserName='" + EscapeSql(username) + "' collate nocase and Password='" + EscapeSql(password_hash) + "';").Rows.Count == 1
                    ;
            }
            finally
            {
                if (settings != null)
                {
                    settings.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Active user session. It stores UserToken and NodeId into ActiveSessions dictionary
        /// </summary>
        /// <param name="sessionId">NodeId of the session</param>
        /// <param name="token">UserToken</param>
        /// <param name="name">user name</param>
        public void ActiveSession(Opc.Ua.NodeId sessionId, object token, string name)
        {
            // A reused session ID first has its old entry removed, so the new token replaces it.
            if (ActiveSessions.ContainsKey(sessionId))
            {
                CloseSession(sessionId);
            }

            // Stored as object so user name and X.509 tokens both fit; CloseSession tells them
            // apart by type.
            ActiveSessions[sessionId] = token;

            // update accounting.
            IncrementLoginCount(name);
        }

        /// <summary>
        /// Closes the session.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        public void CloseSession(Opc.Ua.NodeId sessionId)
        {
            // An unknown session ID is ignored, so a second close of the same ID does nothing.
            if (!ActiveSessions.ContainsKey(sessionId))
            {
                return;
            }

            object token = ActiveSessions[sessionId];

            // Removed before the token type is checked, so the entry is gone whatever kind of
            // token it held.
            ActiveSessions.Remove(sessionId);

            if (token is Opc.Ua.UserNameIdentityToken)
            {
                return;
            }

            Opc.Ua.X509IdentityToken x509Token = token as Opc.Ua.X509IdentityToken;

            if (x509Token != null)
            {
                string username = string.Format("{0}[{1}]", x509Token.Certificate.SubjectName.Name, x509Token.Certificate.Thumbprint);
                return;
            }
        }

        /// <summary>
        /// Increase the login count of User
        /// </summary>
        /// <param name="username">user name</param>
        public void IncrementLoginCount(string username)
        {
            SQLiteDatabaseBase settings = null;
            try
            {
                settings = OpenSettingsDatabase();
                var resultSet = settings.Query("select * from Users where UserName='" + EscapeSql(username) + "' collate nocase;");
                // Updated only when exactly one row matches; no row or duplicate rows leave counts
                // untouched.
                if (resultSet.Rows.Count == 1)
                {
                    var userId = resultSet.Rows[0][0];
                    // Column 4 of Users holds the login count.
                    int loginCount = System.Convert.ToInt32(resultSet.Rows[0][4]);
                    // A negative stored value is reset before incrementing, e.g. -3 becomes 1, not
                    // -2.
                    if (loginCount < 0) loginCount = 0;
                    loginCount++;
                    settings.Query("update Users set LoginCount = " + loginCount + " where ID = " + (userId != null ? userId.ToString() : null) + ";");
                }
            }
            finally
            {
                if (settings != null)
                {
                    settings.Close();
                }
            }
        }

        /// <summary>
        /// Decrease the login count of User
        /// </summary>
        /// <param name="username"></param>
        public void DecrementLoginCount(string username)
        {
            SQLiteDatabaseBase settings = null;
            try
            {
                settings = OpenSettingsDatabase();
                var resultSet = settings.Query("select * from Users where UserName='" + EscapeSql(username) + "' collate nocase;");
                if (resultSet.Rows.Count == 1)
                {
                    var userId = resultSet.Rows[0][0];
                    int loginCount = System.Convert.ToInt32(resultSet.Rows[0][4]);
                    // Decrement then clamp, so the count does not drop below zero: 0 stays 0 and 3
                    // becomes 2.
                    loginCount--;
                    if (loginCount < 0) loginCount = 0;
                    settings.Query("update Users set LoginCount = " + loginCount + " where ID = " + (userId != null ? userId.ToString() : null) + ";");
                }
            }
            finally
            {
                if (settings != null)
                {
                    settings.Close();
                }
            }
        }

        /// <summary>
        /// Update Groups based on DataHub Groups table
        /// </summary>
        public void UpdateGroups(OpcUaConfiguration pluginConfig)
        {
            SQLiteDatabaseBase settings = null;
            try
            {
                settings = OpenSettingsDatabase();
                List<OpcUaUserGroup> removeList = new List<OpcUaUserGroup>();
                // First pass collects configured groups with no row of that name in Groups;
                // removal waits until after the loop because a list cannot change during foreach.
                foreach (var g in pluginConfig.OpcUaServer.UserGroups)
                {
                    var groupQuery = settings.Query("select * from Groups where GroupName='" + EscapeSql(g.GroupName) + "';");
                    if (groupQuery.Rows.Count == 0)
                    {
                        removeList.Add(g);
                    }
                }
                foreach (var r in removeList)
                {
                    pluginConfig.OpcUaServer.UserGroups.Remove(r);
                }

                // Second pass adds a configured group for each named database group not yet
                // present, taking the ID from column 0 and setting AllBrowse; existing groups keep
                // their configured IDs.
                var allGroupsQuery = settings.Query("select * from Groups;");
                foreach (var row in allGroupsQuery.Rows)
                {
                    if (row[1] != null)
                    {
                        var groupName = row[1].ToString();
                        if (!ContainsGroup(pluginConfig, groupName))
                        {
                            OpcUaUserGroup group = new OpcUaUserGroup() { Id = System.Convert.ToInt32(row[0]), GroupName = groupName, AllBrowse = true };
                            pluginConfig.OpcUaServer.UserGroups.Add(group);
                        }
                    }
                }
                // Third pass rebuilds every group's access levels, so a permission removed in the
                // database disappears here too.
                for (int i = 0; i < pluginConfig.OpcUaServer.UserGroups.Count; i++)
                {
                    OpcUaUserGroup group = pluginConfig.OpcUaServer.UserGroups[i];
                    // The reset is needed because the switch below only ORs bits in.
                    group.AccessLevels = 0;
                    var permissionQuery = settings.Query("select * from GroupPermissions where GroupID=" + group.Id + ";");
                    foreach (var row in permissionQuery.Rows)
                    {
                        // Column 2 of GroupPermissions is the permission type ID, looked up in
                        // PermissionTypes, whose column 2 holds the name.
                        var permissionID = System.Convert.ToInt32(row[2]);
                        var permissonTypeQuery = settings.Query("select * from PermissionTypes where ID=" + permissionID + ";");
                        if (permissonTypeQuery.Rows.Count == 1)
                        {
                            var permission = permissonTypeQuery.Rows[0][2].ToString();
                            // A group with Read and Write rows ends with CurrentRead,
                            // CurrentWrite, StatusWrite and TimestampWrite; unrecognized names add
                            // nothing.
                            switch (permission)
                            {
                                case "Read":
                                    group.AccessLevels |= AccessLevels.CurrentRead;
                                    break;
                                case "Write":
                                    group.AccessLevels |= (AccessLevels.CurrentWrite | AccessLevels.StatusWrite | AccessLevels.TimestampWrite);
                                    break;
                                case "HistoryRead":
                                    group.AccessLevels |= AccessLevels.HistoryRead;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (settings != null)
                {
                    settings.Close();
                }
            }
        }


        private bool ContainsGroup(OpcUaConfiguration pluginConfig, string groupName)
        {
            // Exact, case-sensitive name match, the same comparison the first pass of UpdateGroups
            // uses in SQL.
            return pluginConfig.OpcUaServer.UserGroups.FirstOrDefault(group => group.GroupName == groupName) != null;
        }

        /// <summary>
        /// Initialize Database for HistoryRead support.
        /// </summary>
        public void InitializeDbPermissionType()
        {
            SQLiteDatabaseBase settings = null;
            try
            {
                // With maxTry 10 and a post-decrement test, the category query runs at most 11
                // times, sleeping 100 ms after each failure.
                int maxTry = 10;
                int categoryId = -1;
                settings = OpenSettingsDatabase();

                SQLiteResultSet result;
                do
                {
                    result = settings.Query("select ID from PermissionCategories where CatName='Data'");
                    // categoryId stays -1 if every attempt fails.
                    if (result.ErrorCode == 0) categoryId = System.Convert.ToInt32(result.Rows[0][0]);
                    else System.Threading.Thread.Sleep(100);

                    if (result.ErrorCode == 0)
                    {
                        break;
                    }
                } while (maxTry-- > 0);

                // Looks for an existing HistoryRead type in the Data category, so repeated calls
                // insert it only once.
                result = settings.Query(string.Format("select * from PermissionTypes where PermName = 'HistoryRead' and CategoryID = {0}", 
                    categoryId));
                // Inserts only when this query succeeded and returned no rows.
                if (result.NRows == 0 && result.ErrorCode == 0)
                {
                    // CreateNewId returns -1 only for a null database, which the id > 0 test then
                    // blocks.
                    int id = CreateNewId(settings, "PermissionTypes");
                    if (id > 0)
                    {
                        settings.Query(string.Format(
                            @"insert into PermissionTypes (ID,CategoryID,PermName,DataType,DefaultValue,CombineType,Description)
                          values({0},{1},'HistoryRead','boolean',1,'AnyTrue','{2}')",
                       id, categoryId, "User can read historical values"));
                    }
                }
            }
            finally
            {
                if (settings != null)
                {
                    settings.Close();
                }
            }
        }

        /// <summary>
        /// Create a new id for Permission type.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private int CreateNewId(SQLiteDatabaseBase settings, string tableName)
        {
            // The next ID is the table's row count plus one, e.g. 5 rows give 6; -1 means no
            // database was given.
            int id = -1;
            if (settings == null)
            {
                return id;
            }

            // get the next unique id.
            id = settings.Query(string.Format("select * from {0}", tableName)).NRows + 1;
            return id;
        }

        /// <summary>
        /// Escapes a text value for use inside a quoted SQL literal.
        /// </summary>
        /// <param name="value">The text value.</param>
        /// <returns>The escaped value.</returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the text stays inside its quoted literal, e.g. O'Neil
            // becomes O''Neil; null returns null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Key which used by DES.
        /// </summary>
        internal static string DesKey
        {
            get { return m_strKey; }
        }

        /// <summary>
        /// Initialization Vector which used by DES
        /// </summary>
        internal static string DesIv
        {
            get { return m_strIV; }
        }
        private static string m_strKey = "DES_KEY1";
        private static string m_strIV = "IV_1";

        /// <summary>
        /// Delegate method for open the setting database.
        /// </summary>
        /// <returns>Return the database.</returns>
        public delegate SQLiteDatabaseBase OpenSettingDatabaseCallback();
    }
}
