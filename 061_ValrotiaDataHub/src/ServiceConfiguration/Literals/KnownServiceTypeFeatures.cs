/*
 * Names of service type features, each value equal to its member name. They group by prefix: Can
 * for permitted actions and choices, Requires for dedicated hosting, Allow for billing methods,
 * Show for registration steps, plus MaximumUserAccounts, SupportsWildcardDataDomainPattern and
 * FreeTrialDays.
 */
namespace Valrotia.DataHub.ServiceConfiguration.Literals {
	public static class KnownServiceTypeFeatures {
		public const string CanChangeConfiguration = "CanChangeConfiguration";

		/// <summary>
		/// Downgrade and upgrade to index are two separate feature names.
		/// </summary>
		public const string CanDowngradeToIndex = "CanDowngradeToIndex";
		
		public const string CanUpgradeToIndex = "CanUpgradeToIndex";

		/// <summary>
		/// Activate/deactivate and start/stop form two separate feature pairs.
		/// </summary>
		public const string CanActivate = "CanActivate";

		public const string CanDeactivate = "CanDeactivate";

		public const string CanStart = "CanStart";

		public const string CanStop = "CanStop";

		public const string CanSelectOrganizationName = "CanSelectOrganizationName";

		public const string CanSelectShortName = "CanSelectShortName";

		public const string CanSelectRegion = "CanSelectRegion";

		public const string CanChangeStartupType = "CanChangeStartupType";

		public const string CanChangeUseSSL = "CanChangeUseSSL";

		public const string CanViewTcpPorts = "CanViewTcpPorts";

		/// <summary>
		/// A dedicated DataHub and a dedicated server are separate requirements.
		/// </summary>
		public const string RequiresDedicatedDataHub = "RequiresDedicatedDataHub";

		public const string RequiresDedicatedServer = "RequiresDedicatedServer";

		public const string MaximumUserAccounts = "MaximumUserAccounts";

		public const string SupportsWildcardDataDomainPattern = "SupportsWildcardDataDomainPattern";

		public const string FreeTrialDays = "FreeTrialDays";

		/// <summary>
		/// Credit card and invoice billing are allowed by separate features.
		/// </summary>
		public const string AllowCreditCardBilling = "AllowCreditCardBilling";

		public const string AllowInvoiceBilling = "AllowInvoiceBilling";

		public const string ShowServiceTypeSelectionDuringRegistration = "ShowServiceTypeSelectionDuringRegistration";

		public const string ShowBillingSetupDuringRegistration = "ShowBillingSetupDuringRegistration";
	}
}
