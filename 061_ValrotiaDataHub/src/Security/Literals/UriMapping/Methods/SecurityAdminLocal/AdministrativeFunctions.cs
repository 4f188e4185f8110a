namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	/// <summary>
	/// Method names for local administrative functions, service domain settings and organization
	/// billing state. Every value is lower case, like the other method names.
	/// </summary>
	public static class AdministrativeFunctions {
		public const string GetAdministrativeFunctions = "getadministrativefunctions";

		public const string ExecuteAdministrativeFunction = "executeadministrativefunction";

		public const string GetAllServiceDomainSettings = "getallservicedomainsettings";

		public const string GetServiceDomainSetting = "getservicedomainsetting";

		/// <summary>
		/// This POST request method allows clients to set a particular ServiceDomainSetting in binary
		/// .DataHubSetting format to append the specified configuration and reference in the
		/// appropriate trusted Service share.
		/// </summary>
		public const string SetServiceDomainSetting = "setservicedomainsetting";

		/// <summary>
		/// The five SetOrganizationBilling names share one prefix and each sets one billing field.
		/// </summary>
		public const string SetOrganizationBillingStarted = "setorganizationbillingstarted";

		public const string SetOrganizationBillingProcessing = "setorganizationbillingprocessing";

		public const string SetOrganizationBillingPaymentMethod = "setorganizationbillingpaymentmethod";

		public const string SetOrganizationBillingFrequency = "setorganizationbillingfrequency";

		public const string SetOrganizationBillingPeriodEnd = "setorganizationbillingperiodend";

		public const string ClearCachedServiceTypeInfo = "clearcachedservicetypeinfo";

		public const string ClearCachedServiceAgreementHtml = "clearcachedserviceagreementhtml";

		public const string GetListOfRestrictedCountries = "getlistofrestrictedcountries";
	}
}
