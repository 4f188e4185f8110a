namespace Valrotia.DataHubWebView.Literals.Security.Permissions.DataHub
{
    // Literals that correspond to permissions on Admin in Valrotia DataHub's security system.
    public static class Admin
    {
        // No data context needed, for now.
        public const string AccessAllOrganizations = "AccessAllOrganizations";
        /// <summary>
        /// These names must match the permission names in the DataHub security system exactly,
        /// because lookups compare by string.
        /// </summary>
        public const string AccessAllCloudConfig = "AccessAllCloudConfig";
        public const string AdministerConfigFiles = "AdministerConfigFiles";
    }
}
