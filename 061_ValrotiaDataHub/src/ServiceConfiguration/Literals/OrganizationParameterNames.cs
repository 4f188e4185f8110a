/*
 * Organization-level parameter names: web view init parameter, service type and service region.
 */
namespace Valrotia.DataHub.ServiceConfiguration.Literals {
	public static class OrganizationParameterNames {
        public const string WebViewOrgInitParam = "WebViewOrgInitParam";

        /// <summary>
        /// ServiceType and ServiceRegion are PascalCase here, while the CloudServiceConfiguration
        /// query parameters use lowercase "servicetype" and "serviceregion".
        /// </summary>
        public const string ServiceType = "ServiceType";

        public const string ServiceRegion = "ServiceRegion";
    }
}
