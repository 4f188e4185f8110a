/*
 * Holds report category names, where "All" sits beside the specific categories
 * ProvisioningIntegrity and Testing.
 */
namespace Valrotia.DataHub.Security.Literals.Reporting {
    public static class Categories {
        public const string
            All = "All",
            ProvisioningIntegrity = "ProvisioningIntegrity",
            Testing = "Testing";
    }
}
