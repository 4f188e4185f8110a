using Valrotia;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// The security database worker of this plugin: the Security plugin's worker
    /// (Plugin_Security.SecurityThread), which builds the tables and default users, groups and
    /// permissions, runs the resets and opens the permission editor. This plugin's argument
    /// (SecurityThreadArg with its SecurityInitializeType, whose values are the same bits) is
    /// handed on in that worker's form. This plugin keeps the permissions on web pages and
    /// controls in a category of their own, Web (see PermissionMapHelpers and
    /// DataSelector.GetEffectivePermissionsByUserName); the worker's WebView category holds them,
    /// so they are moved there, with their grants, each time the database is built.
    /// </summary>
    public class SecurityThread : Plugin_Security.SecurityThread
    {
        const string WebPermissionNames = "'CreatePage', 'EditPage', 'ViewPage', 'SavePage', 'DeletePage', 'CreateControl', 'SaveControl', 'DeleteControl', "
            + "'ViewOtherOwnerPage', 'EditOtherOwnerPage', 'SaveOtherOwnerPage', 'DeleteOtherOwnerPage', 'EditOtherOwnerControl', 'SaveOtherOwnerControl', 'DeleteOtherOwnerControl'";
        const string WebViewCategory = "(select ID from PermissionCategories where CatName = 'WebView')";
        const string WebCategory = "(select ID from PermissionCategories where CatName = 'Web')";

        public override void Run()
        {
            SecurityThreadArg arg = Argument as SecurityThreadArg;
            Argument = new Plugin_Security.SecurityThreadArg(arg.Plugin, arg.InitOnly, (Plugin_Security.SecurityInitializeType)(int)arg.InitType);
            base.Run();
        }

        protected override void InitializeDatabase(bool clearGroups)
        {
            base.InitializeDatabase(clearGroups);

            SQLiteDatabaseBase db = Plugin.OpenSettingsDatabase();
            if (db == null)
                return;
            db.Query("insert into PermissionCategories (CatName, Description) select 'Web', 'Permissions for web pages and controls' "
                + "where not exists (select ID from PermissionCategories where CatName = 'Web')");
            // The worker adds its own copies again on each start; those of names already moved go.
            string added = "CategoryID = " + WebViewCategory + " and PermName in (" + WebPermissionNames + ") and PermName in (select PermName from PermissionTypes where CategoryID = " + WebCategory + ")";
            db.Query("delete from GroupPermissions where PermissionID in (select ID from PermissionTypes where " + added + ")");
            db.Query("delete from PermissionTypes where " + added);
            db.Query("update PermissionTypes set CategoryID = " + WebCategory + " where CategoryID = " + WebViewCategory + " and PermName in (" + WebPermissionNames + ")");
            db.Close();
        }
    }
}
