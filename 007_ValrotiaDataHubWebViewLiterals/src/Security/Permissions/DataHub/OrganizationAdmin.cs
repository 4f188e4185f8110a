/*
 * Lists DataHub permission names for organization administration, grouped by what they govern:
 * cloud config, organizations, groups, projects, users, data permissions and billing. Each value
 * equals its member name, with no prefix, except ReseteUserPassword, whose value is
 * ResetUserPassword.
 */
namespace Valrotia.DataHubWebView.Literals.Security.Permissions.DataHub
{
    /// <summary>
    /// Literals that correspond to permission mask names in Valrotia DataHub's security system.
    /// </summary>
    public static class OrganizationAdmin
    { 
        // Cloud config permissions
        public const string AdminCloudConfig = "AdminCloudConfig";
        public const string ViewCloudConfig = "ViewCloudConfig";
        public const string ViewAllSecuritySettings = "ViewAllSecuritySettings";

        // Organization permissions
        public const string ViewOrganization = "ViewOrganization";
        /// <summary>
        /// Create, Modify and Delete for each object type are separate strings, so any permission
        /// check must name the exact one it needs.
        /// </summary>
        public const string CreateOrganization = "CreateOrganization";
        public const string ModifyOrganization = "ModifyOrganization";
        public const string DeleteOrganization = "DeleteOrganization";

        // Group permissions
        public const string ViewGroup = "ViewGroup";
        public const string CreateGroup = "CreateGroup";
        public const string ModifyGroup = "ModifyGroup";
        public const string DeleteGroup = "DeleteGroup";

        // Project permissions
        public const string ViewProject = "ViewProject";
        public const string CreateProject = "CreateProject";
        public const string ModifyProject = "ModifyProject";
        public const string DeleteProject = "DeleteProject";

        // User permissions
        public const string ViewUser = "ViewUser";
        public const string CreateUser = "CreateUser";
        public const string ModifyUser = "ModifyUser";
        /// <summary>
        /// The member name is ReseteUserPassword, but the permission string is ResetUserPassword;
        /// code refers to the member, while the security system sees the value.
        /// </summary>
        public const string ReseteUserPassword = "ResetUserPassword";
        public const string ShutdownUser = "ShutdownUser";
        public const string DeleteUser = "DeleteUser";

        // Misc data permissions
        public const string AssignDataPermissions = "AssignDataPermissions";

        // Billing
        public const string ViewBilling = "ViewBilling";
        public const string AdminBilling = "AdminBilling";
    }
}
