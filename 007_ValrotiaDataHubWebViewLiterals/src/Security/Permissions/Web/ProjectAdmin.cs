namespace Valrotia.DataHubWebView.Literals.Security.Permissions.Web
{
    /// <summary>
    /// Literals that correspond to permission mask names in Valrotia DataHub's security system.
    /// </summary>
    public static class ProjectAdmin
    {
        // Project permissions
        public const string CreateProject = "WebAdmin_CreateProject";
        /// <summary>
        /// All values start with WebAdmin_, the same as the organization admin permissions in this
        /// namespace, so the names must stay different across both classes.
        /// </summary>
        public const string DeleteProject = "WebAdmin_DeleteProject";
        public const string AssignProjectAdmin = "WebAdmin_AssignProjectAdmin";
        public const string AdministerProject = "WebAdmin_AdministerProject";

        // Role permissions
        public const string AdministerProjectRoles = "WebAdmin_AdministerProjectRoles";

        // User permissions
        public const string AdministerProjectUsers = "WebAdmin_AdministerProjectUsers";

        // Data permissions
        public const string AdministerProjectDataDomains = "WebAdmin_AdministerProjectDataDomains";

        // Special user permissions
        public const string ResetProjectUserPassword = "WebAdmin_ResetProjectUserPassword";
        /// <summary>
        /// This matches ShutdownOrganizationUser, but applies within a project.
        /// </summary>
        public const string ShutdownProjectUser = "WebAdmin_ShutdownProjectUser";
    }
}
