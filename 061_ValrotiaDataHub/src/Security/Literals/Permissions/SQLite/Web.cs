/*
 * Holds page and control permission names whose members mirror those of Permissions.Web.DesignMode
 * and Permissions.Web.RunMode. The values here are bare member names without the "WebDesignMode_"
 * or "WebRunMode_" prefix, so a value from this set never equals its counterpart in the other.
 */
namespace Valrotia.DataHub.Security.Literals.Permissions.SQLite {
    public static class Web {
        public const string
            CreateControl = "CreateControl",
            CreatePage = "CreatePage",
            CreateMobilePage = "CreateMobilePage",
            DeleteControl = "DeleteControl",
            DeleteOtherOwnerControl = "DeleteOtherOwnerControl",
            DeletePage = "DeletePage",
            DeleteOtherOwnerPage = "DeleteOtherOwnerPage",
            EditOtherOwnerControl = "EditOtherOwnerControl",
            EditPage = "EditPage",
            EditOtherOwnerPage = "EditOtherOwnerPage",
            SaveControl = "SaveControl",
            SaveOtherOwnerControl = "SaveOtherOwnerControl",
            SavePage = "SavePage",
            SaveOtherOwnerPage = "SaveOtherOwnerPage",
            ViewPage = "ViewPage",
            ViewOtherOwnerPage = "ViewOtherOwnerPage";
    }
}
