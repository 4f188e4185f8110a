/*
 * Builds lookup tables between cloud permission names and local category:name permission strings,
 * then uses the reverse tables to turn a set of local permissions into cloud permissions.
 * InitializePermissionMap fills three pairs of forward and reverse maps (general, data and web)
 * and a list of local strings that have no cloud match, all keyed through
 * GetCategoryPermissionString. In the shown code the maps are filled only there, so it must run
 * before ConvertSqliteToCloud can find anything. ConvertSqliteToCloud checks each local permission
 * against all three reverse maps, makes one copy per matched cloud name, drops duplicates, and
 * logs strings that match nothing and are not listed as unused. ParseCategoryPermissionString
 * splits the joined form that GetCategoryPermissionString builds.
 */
namespace Valrotia.DataHub.Security
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using static ManagerAccessor;

    internal static class PermissionMapHelpers
    {
        /// <summary>
        /// Cloud to SQLite Permission Map
        /// NOTE: This is a one-to-many mapping since not all cloud permissions
        /// resolve directly to one SQLite permission. For instance, WebView_RunMode
        /// can change both web permissions (ViewPage) and data permissions. This can 
        /// be further complicated by the hidden web path needed for converting back 
        /// to SQLite permissions.
        /// </summary>
        public static DictionaryList<string, string> CloudToSqlitePermissionMap = new DictionaryList<string, string>();
        /// <summary>
        /// Reverse of CloudToSqlitePermissionMap, keyed by the joined local string. One local
        /// string can collect several cloud names, and the conversion reads them back with GetAll
        /// and loops over each. For example, Web:ViewPage is added for both WebView_RunMode and
        /// WebView_RunMode_ChangeData.
        /// </summary>
        public static DictionaryList<string, string> SqliteToCloudPermissionMap = new DictionaryList<string, string>();

        /// <summary>
        /// Data pair, filled by AddDataPermission. Every entry in the setup uses the Data category,
        /// and ConvertSqliteToCloud gives each match the type Data.
        /// </summary>
        public static DictionaryList<string, string> CloudToSqliteDataPermissionMap = new DictionaryList<string, string>();
        public static DictionaryList<string, string> SqliteToCloudDataPermissionMap = new DictionaryList<string, string>();

        /// <summary>
        /// Web pair, filled by AddWebPermission. Its keys overlap with the general pair
        /// (Web:ViewPage, Web:EditPage, HTTP:Connect), so one local permission can match both
        /// tables and produce copies from each.
        /// </summary>
        public static DictionaryList<string, string> CloudToSqliteWebPermissionMap = new DictionaryList<string, string>();
        public static DictionaryList<string, string> SqliteToCloudWebPermissionMap = new DictionaryList<string, string>();

        /// <summary>
        /// Local strings that are expected to have no cloud counterpart. ConvertSqliteToCloud uses
        /// this list only to suppress its "could not locate" warning for them.
        /// </summary>
        public static List<String> UnusedSqlitePermissions = new List<string>();

        #region Maps
        /// <summary>
        /// Fills every table above through the Add helpers. Each call appends, so running this a
        /// second time adds every entry again; the unused list is a plain List and would then hold
        /// duplicates.
        /// </summary>
        internal static void InitializePermissionMap()
        {

            #region DataHub Service
            // Category Connection joins to Connection:Connect, while the next line joins to
            // HTTP:Connect. The same HTTP:Connect key is also added to the web tables for
            // WebContent_Read.
            AddPermission("Connect", "Connection", "Connect");
            AddPermission("ConnectOverHttp", "HTTP", "Connect");
            #endregion

            #region Admin App
            AddPermission("Shutdown", "Admin", "Shutdown");
            AddPermission("AdministerConfigFiles", "Admin", "ConfigAdmin");
            // Two cloud names share Admin:ConfigAdmin, so converting that one local permission
            // produces both of them.
            AddPermission("RemoteConfig_Connect", "Admin", "ConfigAdmin");

            AddPermission("DeletePoint", "Admin", "DeletePoint");

            // All five user-management cloud permissions map onto Admin:UserAdmin, so a single
            // local UserAdmin grant expands into all five on conversion.
            AddPermission("CreateUser", "Admin", "UserAdmin");
            AddPermission("ModifyUser", "Admin", "UserAdmin");
            AddPermission("DeleteUser", "Admin", "UserAdmin");
            AddPermission("ResetUserPassword", "Admin", "UserAdmin");
            AddPermission("ShutdownUser", "Admin", "UserAdmin");
            AddUnusedSQLitePermission("Admin", "LoadConfig");
            #endregion

            #region WebView
            AddPermission("WebView_Connect", "WebView", "Connect");
            // These WebView entries go into the general tables even though some use the Web
            // category. As a result, Web:EditPage and Web:ViewPage also match the web tables
            // filled further down.
            AddPermission("WebView_DesignMode", "Web", "EditPage");
            AddPermission("WebView_DesignMode_ChangeOptions", "WebView", "ChangeOptions");
            AddPermission("WebView_DesignMode_Troubleshoot", "WebView", "Troubleshoot");
            AddPermission("WebView_RunMode", "Web", "ViewPage");
            AddPermission("WebView_RunMode_BrowseInternet", "WebView", "BrowseInternet");
            // Second general mapping to Web:ViewPage. Together with the two web mappings below, a
            // local Web:ViewPage turns into four cloud permissions.
            AddPermission("WebView_RunMode_ChangeData", "Web", "ViewPage");
            AddUnusedSQLitePermission("WebView", "ChangeTheme");
            AddUnusedSQLitePermission("WebView", "ConfigureTraceSettings");
            AddUnusedSQLitePermission("WebView", "ViewOnlineHelp");
            #endregion

            #region Logins Limits
            AddPermission("LimitConcurrentLogins", "Restrictions", "LimitConcurrentLogins");
            AddPermission("ConcurrentLoginLimit", "Restrictions", "ConcurrentLoginLimit");
            AddPermission("LimitTotalLogins", "Restrictions", "LimitTotalLogins");
            AddPermission("MaxLoginLimit", "Restrictions", "MaxLoginLimit");
            AddUnusedSQLitePermission("Restrictions", "Expires");
            AddUnusedSQLitePermission("Restrictions", "ExpiryDate");
            #endregion

            #region Data

            AddDataPermission("ReadPoint", "Data", "Read");
            AddDataPermission("HistoryRead", "Data", "HistoryRead");
            AddDataPermission("WritePoint", "Data", "Write");
            AddDataPermission("CreatePoint", "Data", "CreatePoint");
            AddDataPermission("ChangeModel", "Data", "ChangeModel");
            AddDataPermission("ForceWritePoint", "Data", "Force");
            AddDataPermission("CreateDomain", "Data", "CreateDomain");

            #endregion

            #region Web

            // CreateProject and WebDesignMode_CreatePage share Web:CreatePage, and several upload
            // permissions share Web:SavePage, so these keys each fan out to many cloud names.
            AddWebPermission("CreateProject", "Web", "CreatePage");
            AddWebPermission("DeleteProject", "Web", "DeletePage");
            AddWebPermission("WebDesignMode_CreateControl", "Web", "CreateControl");
            AddWebPermission("WebDesignMode_CreatePage", "Web", "CreatePage");
            AddWebPermission("WebDesignMode_CreateMobilePage", "Web", "CreateMobilePage");
            AddWebPermission("WebDesignMode_SaveControl", "Web", "SaveControl");
            AddWebPermission("WebDesignMode_SavePage", "Web", "SavePage");
            AddWebPermission("WebDesignMode_SaveOtherOwnerControl", "Web", "SaveOtherOwnerControl");
            AddWebPermission("WebDesignMode_SaveOtherOwnerPage", "Web", "SaveOtherOwnerPage");
            AddWebPermission("WebDesignMode_DeleteControl", "Web", "DeleteControl");
            AddWebPermission("WebDesignMode_DeletePage", "Web", "DeletePage");
            AddWebPermission("WebDesignMode_DeleteOtherOwnerControl", "Web", "DeleteOtherOwnerControl");
            AddWebPermission("WebDesignMode_DeleteOtherOwnerPage", "Web", "DeleteOtherOwnerPage");
            AddWebPermission("WebDesignMode_EditPage", "Web", "EditPage");
            AddWebPermission("WebDesignMode_EditOtherOwnerControl", "Web", "EditOtherOwnerControl");
            AddWebPermission("WebDesignMode_EditOtherOwnerPage", "Web", "EditOtherOwnerPage");
            AddWebPermission("WebRunMode_ChangeData", "Web", "ViewPage");
            AddWebPermission("WebRunMode_ViewPage", "Web", "ViewPage");
            AddWebPermission("WebRunMode_ViewOtherOwnerPage", "Web", "ViewOtherOwnerPage");
            // The only web entry outside the Web category, so a local HTTP:Connect matches both
            // here and in the general tables.
            AddWebPermission("WebContent_Read", "HTTP", "Connect");
            AddWebPermission("WebContent_UploadPage", "Web", "SavePage");
            AddWebPermission("WebContent_UploadControl", "Web", "SaveControl");
            AddWebPermission("WebContent_UploadControlAssembly", "Web", "SaveControl");
            AddWebPermission("WebContent_UploadImage", "Web", "SavePage");
            AddWebPermission("WebContent_UploadMedia", "Web", "SavePage");
            AddWebPermission("WebContent_UploadHtml", "Web", "SavePage");
            AddWebPermission("WebContent_UploadJavascript", "Web", "SavePage");
            AddWebPermission("WebContent_UploadWebViewScript", "Web", "SavePage"); 

            #endregion
        }
        #endregion

        /// <summary>
        /// Joins the category and name, then records the pair in both directions so that either
        /// side can be looked up. The data and web helpers below do the same for their own pair of
        /// maps.
        /// </summary>
        private static void AddPermission(string cloudPermission, string dhCategory, string dhName)
        {
            String sqlitePermissionString = GetCategoryPermissionString(dhCategory, dhName);
            CloudToSqlitePermissionMap.Add(cloudPermission, sqlitePermissionString);
            SqliteToCloudPermissionMap.Add(sqlitePermissionString, cloudPermission);
        }

        private static void AddDataPermission(string cloudPermission, string dhCategory, string dhName)
        {
            String sqlitePermissionString = GetCategoryPermissionString(dhCategory, dhName);
            CloudToSqliteDataPermissionMap.Add(cloudPermission, sqlitePermissionString);
            SqliteToCloudDataPermissionMap.Add(sqlitePermissionString, cloudPermission);
        }

        private static void AddWebPermission(string cloudPermission, string dhCategory, string dhName)
        {
            String sqlitePermissionString = GetCategoryPermissionString(dhCategory, dhName);
            CloudToSqliteWebPermissionMap.Add(cloudPermission, sqlitePermissionString);
            SqliteToCloudWebPermissionMap.Add(sqlitePermissionString, cloudPermission);
        }

        /// <summary>
        /// Only records the joined string and makes no map entry. Converting this string therefore
        /// yields nothing and logs no warning.
        /// </summary>
        private static void AddUnusedSQLitePermission(string dhCategory, string dhName)
        {
            String sqlitePermissionString = GetCategoryPermissionString(dhCategory, dhName);
            UnusedSqlitePermissions.Add(sqlitePermissionString);
        }

        /// <summary>
        /// Returns an empty list for null input. The output is ordered by PermissionType, Category
        /// and Name, so the result order does not depend on the input order.
        /// </summary>
        public static List<Permission> ConvertSqliteToCloud(IEnumerable<Permission> sqlitePermissions)
        {
            var result = new List<Permission>();
            if (sqlitePermissions != null)
            {
                // Web paths are gathered first because local permissions of another type that
                // match the web tables need a path to attach to. Those permissions take every
                // distinct path found here.
                List<String> webPaths = sqlitePermissions.Where(x => x.PermissionType == "Web").Select(x => x.WebPath).Distinct().ToList();
                if (webPaths.Count() == 0)
                {
                    // With no Web-type input, the cleaned root path is used, so web copies still
                    // carry a path.
                    webPaths.Add(PathHelper.CleanWebPath("/"));
                }
                else if (webPaths.Count() > 1)
                {
                    // More than one path is only logged. Processing continues, and the web loop
                    // below emits one copy per path.
                    LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warn, "ConvertSqliteToCloud: There should only be a single webPath!");
                }

                foreach (Permission sqlitePermission in sqlitePermissions.Cast<Permission>())
                {
                    var currentCategoryPermission = sqlitePermission.CategoryPermissionString;
                    // Set by any of the three lookups, so it stays false only when no table knows
                    // this string.
                    bool anyConverted = false;

                    #region DataHub permissions

                    if (SqliteToCloudPermissionMap.ContainsKey(currentCategoryPermission))
                    {
                        anyConverted = true;
                        foreach (string cloudPermissionName in SqliteToCloudPermissionMap.GetAll(currentCategoryPermission))
                        {
                            // Each match becomes a copy with the cloud name and type DataHub, and
                            // its note records the source type and string. The Any/Equals scan
                            // stops a cloud permission produced by several local ones from
                            // appearing twice.
                            Permission copy = sqlitePermission.CopyWithNewProperties(cloudPermissionName, "DataHub", String.Format("Mapped from [{0}] {1}", sqlitePermission.PermissionType, currentCategoryPermission));
                            if (!result.Any(x => x.Equals(copy)))
                            {
                                result.Add(copy);
                            }
                        }
                    }

                    #endregion

                    #region Data permissions

                    if (SqliteToCloudDataPermissionMap.ContainsKey(currentCategoryPermission))
                    {
                        anyConverted = true;
                        foreach (string cloudPermissionName in SqliteToCloudDataPermissionMap.GetAll(currentCategoryPermission))
                        {
                            Permission copy = sqlitePermission.CopyWithNewProperties(cloudPermissionName, "Data", String.Format("Mapped from [{0}] {1}", sqlitePermission.PermissionType, currentCategoryPermission));
                            if (!result.Any(x => x.Equals(copy)))
                            {
                                result.Add(copy);
                            }
                        }
                    }

                    #endregion

                    #region Web permissions

                    if (SqliteToCloudWebPermissionMap.ContainsKey(currentCategoryPermission))
                    {
                        anyConverted = true;
                        foreach (string cloudPermissionName in SqliteToCloudWebPermissionMap.GetAll(currentCategoryPermission))
                        {
                            // A Web-type source keeps its own path and passes null as the type.
                            // Any other source gets type Web and one copy per collected path. For
                            // example, a local HTTP:Connect that is not Web-typed, with two paths
                            // collected, gives two WebContent_Read copies.
                            if (sqlitePermission.PermissionType == "Web")
                            {
                                Permission copy = sqlitePermission.CopyWithNewProperties(cloudPermissionName, null, string.Format("Mapped from [{0}] {1}", sqlitePermission.PermissionType, currentCategoryPermission));
                                if (!result.Any(x => x.Equals(copy)))
                                {
                                    result.Add(copy);
                                }
                            }
                            else
                            {
                                foreach (var webPath in webPaths)
                                {
                                    Permission copy = sqlitePermission.CopyWithNewProperties(cloudPermissionName, "Web", String.Format("Mapped from [{0}] {1}", sqlitePermission.PermissionType, currentCategoryPermission), webPath);
                                    if (!result.Any(x => x.Equals(copy)))
                                    {
                                        result.Add(copy);
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                    // Strings listed by AddUnusedSQLitePermission are skipped here, so only
                    // unknown permissions are warned about. Unmatched permissions are left out of
                    // the result either way.
                    if (!anyConverted && !UnusedSqlitePermissions.Contains(currentCategoryPermission))
                    {
                        LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Warn, string.Format("Security: Could not locate cloud permission for local permission: {0}", currentCategoryPermission));
                    }
                }
            }

            return result
                .OrderBy(p => p.PermissionType)
                .ThenBy(p => p.Category)
                .ThenBy(p => p.Name)
                .ToList();
        }

        /// <summary>
        /// Splits at the first colon only. Web:EditPage gives [Web, EditPage], a:b:c gives [a,
        /// b:c], and a string with no colon gives an empty category with the whole string as the
        /// name. A null argument throws at IndexOf.
        /// </summary>
        public static string[] ParseCategoryPermissionString(String permissionString)
        {
            String permissionName = permissionString;
            String category = String.Empty;

            int firstDivider = permissionString.IndexOf(":");
            if (firstDivider != -1)
            {
                category = permissionString.Substring(0, firstDivider);
                permissionName = permissionString.Substring(firstDivider + 1);
            }

            return new String[] { category, permissionName };
        }

        /// <summary>
        /// A null or empty category returns the bare name, so ("", Connect) gives Connect.
        /// Otherwise the result is category:name, as in Admin:UserAdmin, which the parser above
        /// splits back apart.
        /// </summary>
        public static string GetCategoryPermissionString(string category, string permission)
        {
            return string.IsNullOrEmpty(category)
                ? permission
                : string.Format("{0}:{1}", category, permission);
        }
    }
}
