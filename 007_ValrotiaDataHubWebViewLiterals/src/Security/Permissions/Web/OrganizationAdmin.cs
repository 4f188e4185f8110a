namespace Valrotia.DataHubWebView.Literals.Security.Permissions.Web
{
    /// <summary>
    /// Literals that correspond to permission mask names in Valrotia DataHub's security system.
    /// </summary>
    public static class OrganizationAdmin
    { 
        // Organization permissions
        public const string AdministerOrganization = "WebAdmin_AdministerOrganization";
        
        // Project permissions
        public const string AdministerOrganizationProjects = "WebAdmin_AdministerOrganizationProjects";
        
        // User permissions
        public const string AdministerOrganizationUsers = "WebAdmin_AdministerOrganizationUsers";
        
        // Data permissions
        public const string AdministerOrganizationDataDomains = "WebAdmin_AdministerOrganizationDataDomains";

        // Special user permissions
        public const string ResetOrganizationUserPassword = "WebAdmin_ResetOrganizationUserPassword"; // Global
        /// <summary>
        /// The trailing comments mark these two as Global, unlike the other organization
        /// permissions.
        /// </summary>
        public const string ShutdownOrganizationUser = "WebAdmin_ShutdownOrganizationUser"; // Global
    }
}
