/*
 * Method-name keys for the current user's own service. They cover reading service info, accepting
 * or rejecting the agreement, reading and changing the configuration, controlling or terminating
 * the service, and listing permitted data domains.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class MyServiceConfiguration {
		public const string GetServiceInfo = "getserviceinfo";

		public const string AcceptServiceAgreement = "acceptserviceagreement";
		
		public const string RejectServiceAgreement = "rejectserviceagreement";

		public const string GetMyServiceConfiguration = "getmyserviceconfiguration";
		
		public const string HasMyServiceEverBeenActivated = "hasmyserviceeverbeenactivated";
		
		/// <summary>
		/// Assessing a proposed change and applying it use two distinct keys, so a client can
		/// assess a change before it sends the update.
		/// </summary>
		public const string AssessMyServiceConfigurationProposedChange = "assessmyserviceconfigurationproposedchange";
		
		public const string UpdateMyServiceConfiguration = "updatemyserviceconfiguration";
		
		public const string ControlMyServiceConfiguration = "controlmyserviceconfiguration";
		
		/// <summary>
		/// ControlMyServiceConfiguration and ControlMyService are separate keys with different
		/// values.
		/// </summary>
		public const string ControlMyService = "controlmyservice";
		
		public const string TerminateMyService = "terminatemyservice";

		public const string GetMyPermittedDataDomains = "getmypermitteddatadomains";
	}
}
