/*
 * Method-name keys for service administration. They cover service domains, type features, regions,
 * hosts, DataHub instances, organization service configurations, provisioning summary and
 * diagnostic reports. Hosts and DataHub instances each get the same five-key pattern: list, get
 * one, create, update, delete, plus a Control key.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class ServiceAdministration {
		public const string GetServiceDomains = "getservicedomains";

		public const string GetServiceTypeFeatures = "getservicetypefeatures";
		
		public const string GetServiceRegions = "getserviceregions";

		/// <summary>
		/// GetHosts and GetHost keep the plural/singular split used across these classes: the
		/// plural lists, the singular returns one item.
		/// </summary>
		public const string GetHosts = "gethosts";
		
		public const string GetHost = "gethost";
		
		public const string CreateHost = "createhost";
		
		public const string UpdateHost = "updatehost";
		
		public const string DeleteHost = "deletehost";
		
		public const string ControlHost = "controlhost";
		
		public const string GetDataHubInstances = "getdatahubinstances";
		
		public const string GetDataHubInstance = "getdatahubinstance";
		
		public const string CreateDataHubInstance = "createdatahubinstance";
		
		public const string UpdateDataHubInstance = "updatedatahubinstance";
		
		public const string DeleteDataHubInstance = "deletedatahubinstance";
		
		public const string ControlDataHubInstance = "controldatahubinstance";
		
		/// <summary>
		/// UpdateServiceConfiguration carries no "Organization" in its name, unlike the get and
		/// control keys beside it.
		/// </summary>
		public const string GetServiceConfigurations = "getserviceconfigurations";
		
		public const string GetOrganizationServiceConfiguration = "getorganizationserviceconfiguration";
		
		public const string UpdateServiceConfiguration = "updateserviceconfiguration";
		
		public const string ControlOrganizationServiceConfiguration = "controlorganizationserviceconfiguration";

		public const string GetProvisioningSummary = "getprovisioningsummary";

		/// <summary>
		/// The diagnostic values add "serviceadministration" inside the string, so they differ from
		/// the member names. For example, GetDiagnosticReports maps to
		/// "getserviceadministrationdiagnosticreports".
		/// </summary>
		public const string GetDiagnosticReports = "getserviceadministrationdiagnosticreports";

		public const string ExecuteSummaryDiagnosticReport = "executeserviceadministrationsummarydiagnosticreport";

		public const string ExecuteDiagnosticReport = "executeserviceadministrationdiagnosticreport";
	}
}
