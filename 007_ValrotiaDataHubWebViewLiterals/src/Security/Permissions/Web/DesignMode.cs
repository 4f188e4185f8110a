/*
 * Names design mode permissions for creating, saving, deleting and editing pages and controls,
 * with each value being the member name prefixed by WebDesignMode_. Save, delete and edit come
 * with OtherOwner variants, which are separate strings for acting on items that belong to another
 * owner, so an ownership check picks between the plain name and the OtherOwner name.
 */
namespace Valrotia.DataHubWebView.Literals.Security.Permissions.Web
{
    /// <summary>
    /// Literals that correspond to permission mask names in Valrotia DataHub's security system.
    /// </summary>
    public static class DesignMode
    {
        // Create 
        public const string CreateControl = "WebDesignMode_CreateControl";
        public const string CreatePage = "WebDesignMode_CreatePage";

        // Save 
        public const string SaveControl = "WebDesignMode_SaveControl";
        public const string SavePage = "WebDesignMode_SavePage";
        public const string SaveOtherOwnerControl = "WebDesignMode_SaveOtherOwnerControl";
        public const string SaveOtherOwnerPage = "WebDesignMode_SaveOtherOwnerPage";

        // Delete 
        public const string DeleteControl = "WebDesignMode_DeleteControl";
        public const string DeletePage = "WebDesignMode_DeletePage";
        public const string DeleteOtherOwnerControl = "WebDesignMode_DeleteOtherOwnerControl";
        public const string DeleteOtherOwnerPage = "WebDesignMode_DeleteOtherOwnerPage";

        // Edit
        public const string EditPage = "WebDesignMode_EditPage";
        public const string EditOtherOwnerPage = "WebDesignMode_EditOtherOwnerPage";
        public const string EditOtherOwnerControl = "WebDesignMode_EditOtherOwnerControl";
    }
}
